using System.Xml.Serialization;

/// <summary>
/// count of the item name, given for a gather or a kill.
/// </summary>
public class ResourceAddItem
{
    [XmlAttribute("name")]
    public string name = string.Empty;

    [XmlAttribute("count")]
    public int count = 1;
}
