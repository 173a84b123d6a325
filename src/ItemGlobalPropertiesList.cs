/*
 * One list element under properties in the items file: its type, a factor k that is 1 when absent,
 * and weapon_type children.
 */
using System.Xml.Serialization;

public class ItemGlobalPropertiesList
{
    [XmlAttribute("type")]
    public ItemGlobalPropertiesListType type;

    [XmlAttribute("k")]
    public float k = 1;

    [XmlElement("weapon_type")]
    public WeaponType[] types = new WeaponType[0];
}
