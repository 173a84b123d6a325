using UnityEngine;

/// <summary>
/// The camera's far clip: the view distance on land, a short one underwater.
/// </summary>
public class CameraClipLayer : MonoBehaviour
{
    public Camera cam;
    public float distance = 300f;
    public float underwaterDistance = 30f;
    public bool underwater;

    public void UnderwaterClipLayer()
    {
        underwater = true;
        cam.farClipPlane = underwaterDistance;
    }

    public void DefaultClipLayer()
    {
        underwater = false;
        cam.farClipPlane = distance;
    }
}
