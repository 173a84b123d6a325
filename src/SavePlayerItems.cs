using System.Xml.Serialization;

/// <summary>
/// Items given, dropped or kept in a box: itemCount of the item, with the durability of a single
/// equippable one.
/// </summary>
public class SavePlayerItems
{
    [XmlAttribute("id")]
    public int itemTemplateId;

    [XmlAttribute("name")]
    public string itemName;

    [XmlAttribute("count")]
    public int itemCount;

    [XmlAttribute("durability")]
    public int itemDurability;
}
