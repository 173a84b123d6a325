using UnityEngine;

/// <summary>
/// Base of every world object the player can act on: uniqueId tells it apart, typeId names its
/// template.
/// </summary>
public class UniqueObject : MonoBehaviour
{
    public int uniqueId;
    public int typeId;

    // Null for objects that are not resources.
    public ResourceObject ResourceObject
    {
        get { return this as ResourceObject; }
    }
}
