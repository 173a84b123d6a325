using UnityEngine;

/// <summary>
/// Parts of a pet model the rider needs: the saddle point and the camera offset while riding.
/// </summary>
public class PetComponentManager : MonoBehaviour
{
    public Transform ridePositions;
    public Vector3 CameraOffset = new Vector3(0, 1.5f, -6f);
}
