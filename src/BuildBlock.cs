using UnityEngine;

/// <summary>
/// A placed building block; typeId is the building's item id.
/// </summary>
public class BuildBlock : MonoBehaviour
{
    public int typeId;
}
