using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The news shipped with the game, read from an XML TextAsset with root news_list: its shelf life
/// in days and repeated news elements.
/// </summary>
[XmlType("news_list")]
public class NewsCollection
{
    [XmlAttribute("shelf_life")]
    public int shelfLife;

    [XmlElement("news")]
    public List<News> news = new List<News>();

    public static NewsCollection LoadFromTextAsset(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        XmlSerializer serializer = new XmlSerializer(typeof(NewsCollection), new XmlRootAttribute("news_list"));
        return serializer.Deserialize(new StringReader(asset.text)) as NewsCollection;
    }
}
