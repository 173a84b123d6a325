using System;
using System.Xml.Serialization;

/// <summary>
/// A dead pet's revive time (UTC).
/// </summary>
[XmlType("timer")]
public class PetRessurectionTimer
{
    [XmlAttribute("end_time")]
    public DateTime EndTime;

    [XmlAttribute("name")]
    public string DinoName;
}
