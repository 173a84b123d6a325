/*
 * An animal's fight stats, read from the max_hp and attack attributes of its stats element.
 */
using System.Xml.Serialization;

public class NPCTemplateStats
{
    [XmlAttribute("max_hp")]
    public float max_hp;

    [XmlAttribute("attack")]
    public float attack;
}
