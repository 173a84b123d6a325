using UnityEngine;

/// <summary>
/// Keeps the view distance chosen in the settings on the camera.
/// </summary>
public class AverageFPS : MonoBehaviour
{
    public CameraClipLayer cameraClipLayer;

    void Start()
    {
        ApplyDistance();
    }

    public void SetCameraDistance(int distance)
    {
        MyGameManager.cameraDistance = distance;
        ApplyDistance();
    }

    void ApplyDistance()
    {
        cameraClipLayer.distance = MyGameManager.cameraDistance;
        if (!cameraClipLayer.underwater)
        {
            cameraClipLayer.DefaultClipLayer();
        }
    }
}
