using System;
using System.Xml.Serialization;

/// <summary>
/// Item kinds grouped in named lists, each with a factor: which kinds count as armor (they wear
/// when hit) and the factor on bare attack when a non-matching tool is held.
/// </summary>
public class ItemGlobalProperties
{
    [XmlElement("list")]
    public ItemGlobalPropertiesList[] lists = new ItemGlobalPropertiesList[0];

    public bool ContainsInList(ItemGlobalPropertiesListType listType, WeaponType type)
    {
        var list = Array.Find(lists, r => r.type == listType);
        return list != null && Array.IndexOf(list.types, type) >= 0;
    }

    /// <summary>
    /// 1 for a list that is not in the file.
    /// </summary>
    public float GetK(ItemGlobalPropertiesListType listType)
    {
        var list = Array.Find(lists, r => r.type == listType);
        return list == null ? 1 : list.k;
    }
}

public enum ItemGlobalPropertiesListType
{
    armor,
    weapon
}
