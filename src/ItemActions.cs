using System.Xml.Serialization;

/// <summary>
/// A stat and its amount: an effect of using an item, or a stat that equipping it gives.
/// </summary>
public class ItemActions
{
    [XmlAttribute("stat")]
    public StatEnum stat;

    [XmlAttribute("value")]
    public float value;
}
