using System.Xml.Serialization;

/// <summary>
/// How much a resource yields: count gathers of hp damage each. A resource object's remaining
/// share is kept in a copy (Clone).
/// </summary>
public class ResourcesTemplateAction
{
    [XmlAttribute("count")]
    public int count = 1;

    [XmlAttribute("hp")]
    public float hp = 1;

    public ResourcesTemplateAction Clone()
    {
        return (ResourcesTemplateAction)MemberwiseClone();
    }
}
