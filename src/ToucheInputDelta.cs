/*
 * Serializable helper that follows one finger from touch-down and turns its movement into a
 * per-call look delta. TouchStart latches the first touch in the Began phase and its position.
 * GetTouchDelta returns the movement since the previous reading, scaled by sensitivity, and
 * TouchEnd releases the finger. Init must run first, with mainCanvas assigned, to set the scaling
 * factors. If no touch began when TouchStart ran, the delta stays zero until TouchEnd.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ToucheInputDelta
{
    private static Vector2 Zero = Vector2.zero;

    public bool isTouch = false;

    private float mouseSensity;
    public RectTransform mainCanvas;

    private Vector2 lastPosition;

    private int touchId = -1;
    private float divs = 1;

    public void Init(float relativeMouseSencity = 200)
    {
        divs = Screen.height * 1f / (Screen.width * 1f);
        // With the default 200 and a canvas 1080 wide, a 100-pixel horizontal move gives 100 * 200
        // / 1080 ≈ 18.5; vertical deltas are also multiplied by divs, which is screen height over
        // width.
        mouseSensity = relativeMouseSencity / mainCanvas.sizeDelta.x;
    }

    public void TouchStart()
    {
        if (isTouch) { return; }

        isTouch = true;
        touchId = -1;
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {   // ищем новое
                touchId = touch.fingerId;
                lastPosition = touch.position;
                break;
            }
        }
    }
    public void TouchEnd()
    {
        isTouch = false;
        touchId = -1;
    }
    public Vector2 GetTouchDelta()
    {
        if (!isTouch)
        {
            return Zero;
        }

        Vector2 res = Zero;
        foreach (Touch touch in Input.touches)
        {
            if (touch.fingerId == touchId)
            {   // ищем то что запускали
                if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    res = GetDelta(touch.position);
                    break;
                }
            }
        }

        return res;
    }

    private Vector2 GetDelta(Vector2 newPos)
    {
        Vector2 res = newPos - lastPosition;
        res *= mouseSensity;

        lastPosition = newPos;
        res.y *= divs;

        return res;
    }
}
