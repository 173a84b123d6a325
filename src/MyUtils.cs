using UnityEngine;

public static class MyUtils
{
    /// <summary>
    /// Signed angle in degrees from dirA to dirB around axis (both projected on the plane across
    /// it), with the sign of Transform.Rotate: forward to right around up is +90.
    /// </summary>
    public static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
    {
        dirA = Vector3.ProjectOnPlane(dirA, axis);
        dirB = Vector3.ProjectOnPlane(dirB, axis);
        return Mathf.Atan2(Vector3.Dot(axis.normalized, Vector3.Cross(dirA, dirB)), Vector3.Dot(dirA, dirB)) * Mathf.Rad2Deg;
    }
}
