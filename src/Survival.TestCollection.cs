/*
 * Boolean toggles read from an XML resource rooted at "test". Each bool comes from a child element
 * with the same name and stays false when that element is absent. ToString returns only a fixed
 * label.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("test")]
public class TestCollection
{
    public bool DAILY_REWARD;

    public bool ATTACKED_DINO;
    public bool ATTACKED_PLAYER;
    public bool ATTACKED_RESOURCE;
    public bool DURABILITY_ITEM;
    public bool PLAYER_STATS;

    #region static
    public static TestCollection LoadFromTextAsset(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        XmlSerializer serializer = new XmlSerializer(typeof(TestCollection), new XmlRootAttribute("test"));
        return serializer.Deserialize(new StringReader(asset.text)) as TestCollection;
    }
    #endregion static


    public override string ToString()
    {
        return "TestCollection: ";
    }

}
