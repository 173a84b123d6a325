/*
 * One colour an animal can be tamed in, read from the attributes of a color element.
 */
using System.Xml.Serialization;

public class NPCTemplateTameColor
{
    [XmlAttribute("color")]
    public NPCColorEnum color;

    /// <summary>
    /// Gold.
    /// </summary>
    [XmlAttribute("cost")]
    public int cost;
}
