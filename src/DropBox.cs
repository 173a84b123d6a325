using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// A box of items: dropped on the ground at position, or a player's chest.
/// </summary>
public class DropBox
{
    [XmlElement("position")]
    public SerializableVector3 position;

    [XmlElement("items")]
    public List<SavePlayerItems> items = new List<SavePlayerItems>();
}
