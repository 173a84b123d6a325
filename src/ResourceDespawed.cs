using System;
using System.Xml.Serialization;

/// <summary>
/// A resource, animal or building object (id) gone from the world since time (UTC).
/// </summary>
public class ResourceDespawed
{
    [XmlAttribute("id")]
    public int id;

    [XmlAttribute("time")]
    public DateTime time;
}
