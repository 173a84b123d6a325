using System.Xml.Serialization;

/// <summary>
/// One stack in the inventory. The save file keeps the item's id (attribute item_id); itemInfo is
/// looked up from it in ParseObjects.instance.items.
/// </summary>
public class PlayerItemsTemplate
{
    [XmlAttribute("object_id")]
    public int itemObjectId;

    [XmlAttribute("count")]
    public int itemCount;

    [XmlAttribute("durability")]
    public int itemDurability;

    [XmlAttribute("equipped")]
    public bool isEquipped;

    [XmlIgnore]
    public ItemTemplate itemInfo;

    [XmlAttribute("item_id")]
    public int itemId
    {
        get { return itemInfo == null ? 0 : itemInfo.itemId; }
        set { itemInfo = ParseObjects.instance.items.GetTemplate(value); }
    }

    /// <summary>
    /// Unequipped stacks before equipped ones, smaller before larger: the order in which stacks
    /// are used up.
    /// </summary>
    public int CompareTo(PlayerItemsTemplate other)
    {
        if (isEquipped != other.isEquipped)
            return isEquipped ? 1 : -1;
        return itemCount.CompareTo(other.itemCount);
    }
}
