using System.Xml.Serialization;

/// <summary>
/// count items named item tame the animal, resurrect of them revive it at once, or it revives by
/// itself ResTime seconds after it dies.
/// </summary>
public class NPCTemplateTame
{
    [XmlAttribute("count")]
    public int count;

    [XmlAttribute("resurrect")]
    public int resurrect;

    [XmlAttribute("item")]
    public string item = string.Empty;

    [XmlAttribute("res_time")]
    public int ResTime;

    [XmlElement("color")]
    public NPCTemplateTameColor[] colors = new NPCTemplateTameColor[0];
}
