using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The camera's menu view: the rig faces the player from the front, and on start it turns round
/// behind the player before the game takes control.
/// </summary>
public class CameraSettings : MonoBehaviour
{
    public ThirdPersonCameraController controller;
    public Transform player;
    /// <summary>
    /// Yaw of the menu view relative to the player's facing.
    /// </summary>
    public float startYaw = 180f;
    public float startPitch = 5f;
    public float rotationTime = 1.5f;

    public void SetStartPos()
    {
        StopAllCoroutines();
        controller.locked = true;
        controller.yaw = player.rotation.eulerAngles.y + startYaw;
        controller.pitch = startPitch;
    }

    public void StartRotation(Action onComplete)
    {
        StopAllCoroutines();
        StartCoroutine(Rotate(onComplete));
    }

    IEnumerator Rotate(Action onComplete)
    {
        float fromYaw = controller.yaw, fromPitch = controller.pitch;
        float toYaw = player.rotation.eulerAngles.y, toPitch = 10f;
        for (float t = 0; t < rotationTime; t += Time.deltaTime)
        {
            controller.yaw = Mathf.Lerp(fromYaw, toYaw, t / rotationTime);
            controller.pitch = Mathf.Lerp(fromPitch, toPitch, t / rotationTime);
            yield return null;
        }
        controller.yaw = toYaw;
        controller.pitch = toPitch;
        controller.locked = false;
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
