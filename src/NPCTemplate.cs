using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// An animal of the npcs file: its fight stats, how it is tamed (tame.count of tame.item, e.g.
/// 50 DodoEgg; an animal with count 0 cannot be tamed), its colours and what killing it gives.
/// </summary>
[XmlType("npc")]
public class NPCTemplate
{
    [XmlAttribute("id")]
    public int npc_id;

    [XmlAttribute("name")]
    public string name = string.Empty;

    [XmlAttribute("take")]
    public NPCTakeEnum take;

    [XmlElement("stats")]
    public NPCTemplateStats stats = new NPCTemplateStats();

    [XmlElement("tame")]
    public NPCTemplateTame tame = new NPCTemplateTame();

    /// <summary>
    /// The award for a kill.
    /// </summary>
    [XmlElement("add_item")]
    public List<ResourceAddItem> items = new List<ResourceAddItem>();

    public string GetNameLocalization()
    {
        return Localization.GetText("#" + name);
    }

    public Sprite GetIcon()
    {
        return MyLoad.GetIcon(name);
    }

    public Sprite GetColorSkin(NPCColorEnum color)
    {
        return MyLoad.sprite("skins/" + name + "_" + color);
    }

    /// <summary>
    /// Gold for the colour; 0 for a colour the animal does not list.
    /// </summary>
    public int GetColorCost(NPCColorEnum color)
    {
        var c = Array.Find(tame.colors, r => r.color == color);
        return c == null ? 0 : c.cost;
    }
}
