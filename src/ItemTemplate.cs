using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// One item of the items file (Resources/data/items.xml). Texts come from Localization under
/// "#" + itemName and "#" + itemName + "_desc"; the icon from Resources icon/ + itemName.
/// </summary>
[XmlType("item")]
public class ItemTemplate
{
    [XmlAttribute("id")]
    public int itemId;

    [XmlAttribute("name")]
    public string itemName = string.Empty;

    [XmlAttribute("type")]
    public WeaponType type;

    [XmlAttribute("slot")]
    public EquipedSlot slot;

    [XmlAttribute("max_stack")]
    public int max_stack = 1;

    /// <summary>
    /// 0 means the item never wears out.
    /// </summary>
    [XmlAttribute("durability")]
    public int durability;

    [XmlAttribute("is_for_equip")]
    public bool is_for_equip;

    [XmlAttribute("for_shooting")]
    public bool forShooting;

    [XmlElement("properties")]
    public ItemTemplateProperties properties = new ItemTemplateProperties();

    /// <summary>
    /// What using the item does, e.g. FOOD +20.
    /// </summary>
    [XmlElement("action")]
    public List<ItemActions> actions = new List<ItemActions>();

    /// <summary>
    /// What equipping the item adds, e.g. ATTACK 10.
    /// </summary>
    [XmlElement("stat")]
    public List<ItemActions> stats = new List<ItemActions>();

    public float getStatValue(StatEnum stat)
    {
        var s = stats.Find(r => r.stat == stat);
        return s == null ? 0 : s.value;
    }

    public Sprite GetIcon()
    {
        return MyLoad.GetIcon(itemName);
    }

    public string GetNameLocalization()
    {
        return Localization.GetText("#" + itemName);
    }

    public string GetDescriptionLocalization()
    {
        return Localization.GetText("#" + itemName + "_desc");
    }

    /// <summary>
    /// One line per stat, e.g. "Attack: 10".
    /// </summary>
    public string GetStatsLocalization()
    {
        string result = string.Empty;
        foreach (var s in stats)
            result += Localization.GetText("#Stat_" + s.stat) + ": " + s.value + "\n";
        return result;
    }

    public string GetDurabilityLocalization()
    {
        return durability > 0 ? Localization.GetText("#Durability") + ": " + durability + "\n" : string.Empty;
    }

    public string GetInfoLocalization()
    {
        return is_for_equip ? GetStatsLocalization() + GetDurabilityLocalization() : GetDescriptionLocalization();
    }
}
