/*
 * Loads every shop template from an XML resource rooted at "shop_templates" and offers lookups
 * over them. The type queries skip templates marked isIgnore unless BuildSettings.isDebug is set.
 * The item lookups are built on those queries, so outside debug builds GetTemplateWithItem and
 * HasItem never see ignored templates. GetTemplate by name and GetTemplatesFrom search the whole
 * array, ignored entries included.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using Logger = SurvivalTools.Logger;
using System;

[XmlType("shop_templates")]
public class ShopCollection
{
    /// <summary>
    /// Each shop_template element sits directly under the root, with no wrapping list element.
    /// </summary>
    [XmlElement("shop_template")]
    public ShopTemplate[] Templates;

    #region static

    public static ShopCollection LoadFromTextAsset(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        XmlSerializer serializer = new XmlSerializer(typeof(ShopCollection), new XmlRootAttribute("shop_templates"));
        return serializer.Deserialize(new StringReader(asset.text)) as ShopCollection;
    }

    #endregion static

    #region public methods

    /// <summary>
    /// Keeps file order, and a debug build also includes templates marked isIgnore.
    /// </summary>
    public List<ShopTemplate> GetTemplatesType(ShopItemType type)
    {
        List<ShopTemplate> result = new List<ShopTemplate>();
        foreach (var r in Templates)
        {
            if (r.type == type)
            {
                if (BuildSettings.isDebug || !r.isIgnore)
                {
                    result.Add(r);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Narrows the type list to an exact category match; for example, ITEM plus one category
    /// returns only the ITEM templates in that category.
    /// </summary>
    public List<ShopTemplate> GetTemplatesType(ShopItemType type, ShopCategory category)
    {
        return GetTemplatesType(type).FindAll(r => r.Category.CompareTo(category) == 0);
    }

    /// <summary>
    /// Unlike the type queries, this returns templates marked isIgnore too.
    /// </summary>
    public ShopTemplate[] GetTemplatesFrom(Currency currency)
    {
        return Array.FindAll(Templates, match => match.currency == currency);
    }

    /// <summary>
    /// Returns the first template whose name matches exactly, or null if none does.
    /// </summary>
    public ShopTemplate GetTemplate(string name)
    {
        return System.Array.Find(Templates, item => item.name == name);
    }

    /// <summary>
    /// Scans the visible ITEM templates, and the add_item entries inside each, in file order. It
    /// returns the first template that has any entry with this name, or null.
    /// </summary>
    public ShopTemplate GetTemplateWithItem(string item_name)
    {
        List<ShopTemplate> templates = GetTemplatesType(ShopItemType.ITEM);
        for (int i = 0, cnt = templates.Count; i < cnt; i++)
        {
            for (int j = 0, _cnt = templates[i].items.Length; j < _cnt; j++)
            {
                // String.CompareTo compares by the current culture, unlike the ordinal == used in
                // GetTemplate.
                if (templates[i].items[j].name.CompareTo(item_name) == 0) return templates[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first ITEM template that grants at least minCount of the item, in file order.
    /// </summary>
    public ShopTemplate GetTemplateWithItemCount(string item_name, int minCount)
    {
        List<ShopTemplate> templates = GetTemplatesType(ShopItemType.ITEM);
        for (int i = 0, cnt = templates.Count; i < cnt; i++)
        {
            for (int j = 0, _cnt = templates[i].items.Length; j < _cnt; j++)
            {
                // For example, with minCount 5 an entry of amount 3 is passed over, so a later
                // template granting 10 of the same item can be returned.
                if (templates[i].items[j].name.CompareTo(item_name) == 0 && templates[i].items[j].amount >= minCount) return templates[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Follows the same visibility rule as GetTemplateWithItem, so an item offered only by ignored
    /// templates counts as absent outside debug builds.
    /// </summary>
    public bool HasItem(string item_name)
    {
        return GetTemplateWithItem(item_name) != null;
    }

    public void PrintArray()
    {
        // Logs the total count, then one line per template with its name, type, cost and icon.
        Debug.Log("ShopCollection Count:" + Templates.Length);
        foreach (var r in Templates)
        {
            string print = string.Empty;
            print += " name " + r.name;
            print += " type " + r.type;
            print += " cost " + r.cost;
            print += " icon " + r.properties.icon;
            Debug.Log(print);
        }
    }

    #endregion public methods
}
