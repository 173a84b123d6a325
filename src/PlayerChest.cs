using UnityEngine;

/// <summary>
/// A chest building; buildingId is its key in MyPlayer.playerChest.
/// </summary>
public class PlayerChest : MonoBehaviour
{
    public int buildingId;

    /// <summary>
    /// Shows the chest's content in the loot panel; a chest never opened before starts empty.
    /// </summary>
    public void Open()
    {
        var boxs = MyPlayer.instance.playerChest.boxs;
        if (!boxs.ContainsKey(buildingId))
        {
            boxs[buildingId] = new DropBox();
        }
        WorldEvents.LootOpenBox(boxs[buildingId]);
    }
}
