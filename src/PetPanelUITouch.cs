/*
 * Turns a one-finger drag on this UI element into a spin of CurrentPet about the vertical axis.
 * OnPointerDown records the finger whose touch began in that frame, along with its position. While
 * the pointer stays down and a pet is set, Update asks GetTouchDelta for that finger's movement
 * since the last reading and adds the x part to an accumulated angle. OnPointerUp ends tracking.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PetPanelUITouch : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private bool onPointerDown;
    /// <summary>
    /// Accumulated yaw in degrees. Only x is used, and it is kept across drags rather than reset on
    /// pointer up.
    /// </summary>
    private Vector2 rotationAngle;
    public Transform CurrentPet;
    private float rotationSensitivity = 1;
    private Vector2 lastPosition;
    /// <summary>
    /// Finger id of the tracked touch. The value -1 means none; it matches no touch, so deltas stay
    /// zero.
    /// </summary>
    private int touchId = -1;

    void Update()
    {
        if (onPointerDown && CurrentPet)
        {
            if (Input.touchCount > 0)
            {
                // Compares against the newest touch in the list, which is not necessarily the
                // tracked finger.
                if (lastPosition != Input.GetTouch(Input.touchCount - 1).position)
                {
                    Debug.Log( lastPosition + " " + Input.GetTouch(Input.touchCount - 1).position);
                    var delta = GetTouchDelta();
                    // Sensitivity is applied here and again in GetDelta. With the default of 1, a
                    // 30 px rightward drag adds 30 to the angle.
                    rotationAngle.x += delta.x * rotationSensitivity;
                    // Sets the rotation absolutely from the accumulated angle about -up, so it
                    // replaces any rotation set elsewhere, such as the 135° start that
                    // PanelPetTame gives.
                    CurrentPet.rotation = Quaternion.AngleAxis(rotationAngle.x, -Vector3.up);
                }
            }
        }
    }
    
  

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onPointerDown) return;
        onPointerDown = true;
        touchId = -1;

        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                touchId = touch.fingerId;
                lastPosition = touch.position;
                break;
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        onPointerDown = false;
        lastPosition = new Vector2(0,0);
        touchId = -1;
    }

    private float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }

    public Vector2 GetTouchDelta()
    {
        if (!onPointerDown) return Vector2.zero;

        var touchDelta = Vector2.zero;
        foreach (var touch in Input.touches)
        {
            if (touch.fingerId != touchId) continue;
            // Only Moved or Stationary touches give a delta; Ended or Canceled touches leave it at
            // zero.
            if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
            {
                touchDelta = GetDelta(touch.position);
                break;
            }
        }

        return touchDelta;
    }


    private Vector2 GetDelta(Vector2 newPos)
    {
        var delta = newPos - lastPosition;

        delta *= rotationSensitivity;
        // Stores the new position so that the next delta is measured from here.
        lastPosition = newPos;
        return delta;
    }
}
