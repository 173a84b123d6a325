/*
 * Describes one shop offer: its price, currency, type and flags from XML attributes, plus arrays
 * of item, money, pet and special actions from child elements. The display getters branch on the
 * number of add_item entries. With exactly one, the name, icon, description and count come from
 * that item's ItemTemplate in ParseObjects.instance.items; otherwise they come from properties.
 * CanAddInOfferList and IsSpeсialActive read Balance flags to decide whether the offer is shown or
 * marked active.
 */
using UnityEngine;
using System.Xml.Serialization;
using Logger = SurvivalTools.Logger;

[XmlType("shop_template")]
public class ShopTemplate
{
    [XmlAttribute("name")]
    public string name = string.Empty;

    [XmlAttribute("category")]
    public ShopCategory Category;
    [XmlAttribute("type")]
    public ShopItemType type;

    [XmlAttribute("currency")]
    public Currency currency;

    [XmlAttribute("conduct")]
    public Conduct conduct;

    /// <summary>
    /// SavePurchases.CheckActive adds this many minutes to the last purchase time and treats the
    /// offer as active until then.
    /// </summary>
    [XmlAttribute("time")]
    public float time;

    [XmlAttribute("cost")]
    public float cost;

    /// <summary>
    /// Templates with this flag are left out of the ShopCollection type queries except in debug
    /// builds.
    /// </summary>
    [XmlAttribute("isIgnore")]
    public bool isIgnore;

    [XmlAttribute("isnoads")]
    public bool isNoAds;

    [XmlAttribute("iseggmap")]
    public bool isEggMap;

    [XmlAttribute("ribbon")]
    public RibbonType ribbon;

    //визуальные параметры шаблона
    public ShopTemplateProperties properties = new ShopTemplateProperties();

    // добавляемый предмет с игрока
    [XmlElement("add_item")]
    public ShopTemplateActionsItems[] items = new ShopTemplateActionsItems[0];

    // добавление или удаление монет/золота
    [XmlElement("add_money")]
    public ShopTemplateActionsMoney[] money = new ShopTemplateActionsMoney[0];

    // добавляемый питомец
    [XmlElement("add_pet")]
    public ShopTemplateActionsPet[] pet = new ShopTemplateActionsPet[0];

    // добавляемая спец возможность
    [XmlElement("add_special")]
    public ShopTemplateActionsSpecial[] special = new ShopTemplateActionsSpecial[0];



    /// <summary>
    /// Loads shop art from the UI/Shop resource folder, while GetIcon goes through MyLoad.GetIcon.
    /// </summary>
    public Sprite GetShopIcon()
    {
        return MyLoad.sprite("UI/Shop/" + properties.icon);
    }

    public Sprite GetIcon()
    {

        // Exactly one add_item entry means the offer is shown as that item; zero or several
        // entries use the template's own properties.
        if (items.Length == 1)
        {
            ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(items[0].name);
            // Gives null when the item name matches no item template.
            return itemTemplate != null ? itemTemplate.GetIcon() : null;
        }
        else
            return MyLoad.GetIcon(properties.icon);
    }

    public string GetName()
    {
        if (items.Length == 1)
        {
            ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(items[0].name);
            return itemTemplate.GetNameLocalization();
        }
        else
            return Localization.GetText(properties.name);
    }

    /// <summary>
    /// Branches the same way as GetName but returns the raw item name or key, without localization.
    /// </summary>
    public string GetNameNotLocalization()
    {
        if (items.Length == 1)
        {
            ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(items[0].name);
            return itemTemplate.itemName;
        }
        else
            return properties.name;
    }


    public string GetDescription()
    {
        if (items.Length == 1)
        {
            ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(items[0].name);
            return itemTemplate.GetDescriptionLocalization();
        }
        else
            return Localization.GetText(properties.description);
    }

    public string GetItemDescription()
    {
        if (items.Length == 1)
        {
            ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(items[0].name);
            // Equipment shows its stats followed by its durability instead of the description
            // text.
            if (itemTemplate.is_for_equip)
            {
                string res = string.Empty;
                res += itemTemplate.GetStatsLocalization();
                res += itemTemplate.GetDurabilityLocalization();
                return res;
            }
            else
                return itemTemplate.GetDescriptionLocalization();
        }
        else
            return Localization.GetText(properties.description);
    }

    /// <summary>
    /// For example, a single add_item of amount 10 gives 10, while two entries give 1, counting the
    /// offer as one unit.
    /// </summary>
    public int GetCount()
    {
        if (items.Length == 1)
            return items[0].amount;
        else
            return 1;
    }

    public int GetItemsCount()
    {
        return items.Length;
    }

    // проверка условий показа
    public bool CanAddInOfferList()
    {
        // An egg-map offer is hidden once Balance.eggMap is set or the egg collection is complete;
        // every other offer passes.
        if (isEggMap)
        {
            if (Balance.eggMap || CollectingController.instance.NasatoceratopsEgg.IsComplete())
                return false;
        }

        return true;
    }

    public bool IsSpeсialActive()
    {
        // isNoAds is checked before isEggMap, and an offer with neither flag always returns false.
        if (isNoAds) return Balance.noAds;
        else if (isEggMap) return Balance.eggMap;
        else return false;
    }
}
