/*
 * Loads per-scene settings from an XML resource rooted at "scene_templates" and looks them up by
 * scene name. GetScene returns the first exact match or null, and IsResource is true only for
 * listed names. ToString joins each template's text with newlines.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using Logger = SurvivalTools.Logger;
using System;

[XmlType("scene_templates")]
public class SceneCollection
{
    [XmlElement("scene_template")]
    public SceneTemplate[] Scenes = new SceneTemplate[0];

    #region static

    public static SceneCollection LoadFromTextAsset(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        XmlSerializer serializer = new XmlSerializer(typeof(SceneCollection), new XmlRootAttribute("scene_templates"));
        return serializer.Deserialize(new StringReader(asset.text)) as SceneCollection;
    }

    #endregion static

    public SceneTemplate GetScene(string SceneName)
    {
        // CompareTo is culture-sensitive, and a scene listed twice resolves to its first entry.
        return Array.Find(Scenes, r => r.name.CompareTo(SceneName) == 0);
    }

    public bool IsResource(string SceneName)
    {
        return GetScene(SceneName) != null;
    }

    public override string ToString()
    {
        string result = string.Empty;
        foreach (var r in Scenes)
        {
            result += r.ToString() + "\n";
        }
        return result;
    }
}
