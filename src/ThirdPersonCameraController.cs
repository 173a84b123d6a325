using UnityEngine;

/// <summary>
/// The camera rig: stands on a pivot of the player (its rotation space), turns with a finger drag
/// on the free part of the screen and holds the camera at an offset from the pivot.
/// </summary>
public class ThirdPersonCameraController : MonoBehaviour
{
    public Transform m_cam;
    public Transform rotationSpace;
    public CameraSettings settings;
    public ToucheInputDelta touch = new ToucheInputDelta();
    public Vector3 defaultOffset = new Vector3(0, 0.5f, -4f);
    public float minPitch = -40f;
    public float maxPitch = 70f;

    public bool nowRotate;
    public float yaw;
    public float pitch = 10f;
    /// <summary>
    /// Set while the menu view or its start rotation drives the rig; a drag does not turn it then.
    /// </summary>
    public bool locked;

    Transform _defaultRotationSpace;
    Vector3 _offset;

    void Awake()
    {
        _defaultRotationSpace = rotationSpace;
        _offset = defaultOffset;
    }

    void Start()
    {
        touch.Init();
    }

    /// <summary>
    /// Pointer down on the rotate area.
    /// </summary>
    public void TouchStart()
    {
        touch.TouchStart();
        nowRotate = touch.isTouch;
    }

    /// <summary>
    /// Pointer up on the rotate area.
    /// </summary>
    public void TouchEnd()
    {
        touch.TouchEnd();
        nowRotate = false;
    }

    public void SetRotationSpace(Transform space)
    {
        rotationSpace = space;
    }

    public void ResetRotationSpace()
    {
        rotationSpace = _defaultRotationSpace;
    }

    public void SetCameraOffset(Vector3 offset)
    {
        _offset = offset;
    }

    public void ResetCameraOffset()
    {
        _offset = defaultOffset;
    }

    void Update()
    {
        if (!locked && nowRotate)
        {
            Vector2 delta = touch.GetTouchDelta() * MyGameManager.cameraSesitivity;
            yaw += delta.x;
            pitch = Mathf.Clamp(pitch - delta.y, minPitch, maxPitch);
        }
    }

    // After the player has moved this frame.
    void LateUpdate()
    {
        if (rotationSpace == null)
            return;
        transform.position = rotationSpace.position;
        transform.rotation = Quaternion.Euler(pitch, yaw, 0);
        m_cam.localPosition = _offset;
        m_cam.localRotation = Quaternion.identity;
    }
}
