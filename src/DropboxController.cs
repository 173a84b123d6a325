using UnityEngine;

/// <summary>
/// A bag of dropped items in the world; id is its key in MyPlayer.dropBox. It goes once emptied.
/// </summary>
public class DropboxController : MonoBehaviour
{
    public int id;

    // The box's world object: what PanelInteraction selects (tag, collider, aim point) at its position.
    public static void Spawn(EventDropBoxSpawn e)
    {
        var box = new GameObject("DropBox", typeof(BoxCollider));
        box.tag = "DropboxController";
        box.layer = LayerMask.NameToLayer("Buildings");
        box.transform.position = (Vector3)e.box.position;
        box.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        var target = new GameObject("TargetObject").transform;
        target.SetParent(box.transform, false);
        target.localPosition = new Vector3(0, 0.5f, 0);
        box.AddComponent<DropboxController>().id = e.id;
    }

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
