/*
 * Deserializes the resources table from an XML text asset and finds a template by its id.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("resources")]
public class ResourcesCollection
{
    [XmlElement("resource")]
    public ResourcesTemplate[] Resources = new ResourcesTemplate[0];

    public static ResourcesCollection LoadFromTextAsset(string path)
    {
        // UnityEngine is written out because the Resources field hides the Resources class here.
        TextAsset asset = UnityEngine.Resources.Load<TextAsset>(path);
        XmlSerializer serializer = new XmlSerializer(typeof(ResourcesCollection), new XmlRootAttribute("resources"));
        return serializer.Deserialize(new StringReader(asset.text)) as ResourcesCollection;
    }

    /// <summary>
    /// Null when no resource has that id.
    /// </summary>
    public ResourcesTemplate GetResource(int typeId)
    {
        return Array.Find(Resources, r => r.id == typeId);
    }
}
