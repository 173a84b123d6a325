using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// All item templates (ParseObjects.instance.items), read from an XML TextAsset with root
/// item_templates: repeated item elements and one properties element.
/// </summary>
[XmlType("item_templates")]
public class ItemCollection
{
    [XmlElement("item")]
    public ItemTemplate[] Items = new ItemTemplate[0];

    [XmlElement("properties")]
    public ItemGlobalProperties Properties = new ItemGlobalProperties();

    public static ItemCollection LoadFromTextAsset(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        XmlSerializer serializer = new XmlSerializer(typeof(ItemCollection), new XmlRootAttribute("item_templates"));
        return serializer.Deserialize(new StringReader(asset.text)) as ItemCollection;
    }

    /// <summary>
    /// Null when no item has that id or name.
    /// </summary>
    public ItemTemplate GetTemplate(int itemId)
    {
        return Array.Find(Items, r => r.itemId == itemId);
    }

    public ItemTemplate GetTemplate(string itemName)
    {
        return Array.Find(Items, r => r.itemName == itemName);
    }
}
