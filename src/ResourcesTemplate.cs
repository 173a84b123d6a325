using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// A resource of the resources file, matched by id with a resource object's typeId. type is the
/// tool that gathers it (Hand: none). With type_hp hp a gather needs action.hp damage; with count
/// every hit gathers. After action.count gathers the resource despawns. Each gather gives items.
/// </summary>
[XmlType("resource")]
public class ResourcesTemplate
{
    [XmlAttribute("id")]
    public int id;

    [XmlAttribute("name")]
    public string name = string.Empty;

    [XmlAttribute("type")]
    public WeaponType type;

    [XmlAttribute("type_hp")]
    public ResourcesTypeHP type_hp;

    [XmlElement("action")]
    public ResourcesTemplateAction action = new ResourcesTemplateAction();

    [XmlElement("add_item")]
    public List<ResourceAddItem> items = new List<ResourceAddItem>();
}

public enum ResourcesTypeHP
{
    hp,
    count
}
