using UnityEngine;

/// <summary>
/// A placed building, made from the prefab prefab/Buildings/{item name}: typeId is its item id, id
/// its key in MyPlayer.buildings (and a chest's in MyPlayer.playerChest). It goes when its building
/// is despawned.
/// </summary>
public class BuildBlock : MonoBehaviour
{
    public int typeId;
    public int id;

    public static void Spawn(EventBuildingSpawn e)
    {
        var item = ParseObjects.instance.items.GetTemplate(e.building.itemId);
        var block = Instantiate(Resources.Load<GameObject>("prefab/Buildings/" + item.itemName)).AddComponent<BuildBlock>();
        block.transform.position = (Vector3)e.building.position;
        block.transform.rotation = Quaternion.Euler(0, e.building.heading, 0);
        block.typeId = item.itemId;
        block.id = e.id;
        var chest = block.GetComponent<PlayerChest>();
        if (chest != null)
            chest.buildingId = e.id;
    }

    void Awake()
    {
        Events.instance.AddListener<EventBuildingDespawn>(OnDespawn);
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<EventBuildingDespawn>(OnDespawn);
    }

    void OnDespawn(EventBuildingDespawn e)
    {
        if (e.id == id)
            Destroy(gameObject);
    }
}
