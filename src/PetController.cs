using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// A called pet: follows the player and stops STOPPING_DISTANCE away; while ridden it moves by the
/// joystick instead.
/// </summary>
public class PetController : MonoBehaviour
{
    public PetComponentManager componentManager;
    public float STOPPING_DISTANCE = 3f;
    public float speed = 6f;
    public bool IsGround { get; set; } = true;

    bool _riding;

    public void UpdateRiding()
    {
        _riding = MyPlayer.instance.pet.isRiding;
    }

    /// <summary>
    /// Levels the body after a flight or a slope.
    /// </summary>
    public void ResetRotationX()
    {
        transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
    }

    /// <summary>
    /// Brings a pet left off the ground back beside the player.
    /// </summary>
    public void Warp()
    {
        Transform player = SceneIsland.instance.player;
        transform.position = player.position - player.forward * STOPPING_DISTANCE;
        IsGround = true;
    }

    void Update()
    {
        Vector3 move;
        if (_riding)
        {
            Transform cam = SceneIsland.instance.cameraController.m_cam;
            move = cam.forward * CrossPlatformInputManager.GetAxis("Vertical") + cam.right * CrossPlatformInputManager.GetAxis("Horizontal");
            move.y = 0;
        }
        else
        {
            move = SceneIsland.instance.player.position - transform.position;
            move.y = 0;
            if (move.magnitude <= STOPPING_DISTANCE)
                return;
            move.Normalize();
        }
        if (move.sqrMagnitude < 0.01f)
            return;
        transform.rotation = Quaternion.LookRotation(move);
        transform.position += move * speed * Time.deltaTime;
    }
}
