using UnityEngine;

/// <summary>
/// The bag a dead player left; id is its key in MyPlayer.dropBox. It goes once emptied.
/// </summary>
public class DropboxController : MonoBehaviour
{
    public int id;

    void Awake()
    {
        Events.instance.AddListener<EventDropItemDestroy>(OnDestroyBox);
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<EventDropItemDestroy>(OnDestroyBox);
    }

    void OnDestroyBox(EventDropItemDestroy e)
    {
        if (e.id == id)
        {
            Destroy(gameObject);
        }
    }
}
