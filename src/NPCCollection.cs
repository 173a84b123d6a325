/*
 * Reads the animal list from an XML TextAsset under Resources, whose root is npcs and which holds
 * repeated npc elements. Then finds a template by name or by id; each lookup returns the first
 * match, or null.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("npcs")]
public class NPCCollection
{
    [XmlElement("npc")]
    public NPCTemplate[] NPCs = new NPCTemplate[0];

    public static NPCCollection LoadFromTextAsset(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        XmlSerializer serializer = new XmlSerializer(typeof(NPCCollection), new XmlRootAttribute("npcs"));
        return serializer.Deserialize(new StringReader(asset.text)) as NPCCollection;
    }

    /// <summary>
    /// Null when no animal has that name or id (an animal object's typeId).
    /// </summary>
    public NPCTemplate GetTemplateByName(string name)
    {
        return Array.Find(NPCs, r => r.name == name);
    }

    public NPCTemplate GetTemplate(int npcId)
    {
        // Array.Find stops at the first match, so when an id appears twice the earlier animal is
        // returned.
        return Array.Find(NPCs, r => r.npc_id == npcId);
    }
}
