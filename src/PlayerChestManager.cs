using System.Linq;

/// <summary>
/// The contents of the player's chests, by the chest building's id.
/// </summary>
public class PlayerChestManager
{
    public XmlSerializableDictionary<int, DropBox> boxs = new XmlSerializableDictionary<int, DropBox>();

    public int GetItemsCount(int buildingId)
    {
        DropBox box;
        return boxs.TryGetValue(buildingId, out box) ? box.items.Sum(i => i.itemCount) : 0;
    }
}
