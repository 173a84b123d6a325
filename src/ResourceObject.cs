using UnityEngine;

/// <summary>
/// A gatherable resource in the world (tree, stone, bush); its typeId picks the resources template.
/// </summary>
public class ResourceObject : UniqueObject
{
    /// <summary>
    /// The highlight shell shown while the resource is selected.
    /// </summary>
    public GameObject outline;

    void Awake()
    {
        Events.instance.AddListener<EventResourceDespawn>(OnDespawn);
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<EventResourceDespawn>(OnDespawn);
    }

    void OnDespawn(EventResourceDespawn e)
    {
        if (e.objectUniqueId == uniqueId)
        {
            gameObject.SetActive(false);
        }
    }

    public void OutlineObject()
    {
        if (outline != null)
        {
            outline.SetActive(true);
        }
    }

    public void DeOutlineObject()
    {
        if (outline != null)
        {
            outline.SetActive(false);
        }
    }
}
