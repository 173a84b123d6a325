using System;
using System.Xml.Serialization;

public abstract class ShopTemplateAction
{
    // названия полей всегда должны быть name и amount, чтобы не было проблем со стрингами
    [XmlAttribute("name")]
    public string name;

    /// <summary>
    /// Note that the XML attribute is named int_number.
    /// </summary>
    [XmlAttribute("int_number")]
    public int IntervalNumber;

    /// <summary>
    /// Stays 0 when the attribute is absent.
    /// </summary>
    [XmlAttribute("weight")]
    public float Weight;

    /// <summary>
    /// Not marked with any XML attribute, so it maps to an element named Bonus.
    /// </summary>
    public bool Bonus;

    protected ShopTemplateAction()
    {
    }

    protected ShopTemplateAction(string name, bool bonus = false)
    {
        this.name = name;
        this.Bonus = bonus;
    }
}

#region items

/// <summary>
/// Shop item template actions ('add item') from ShopCollection
/// </summary>
[XmlType("add_item")]
public class ShopTemplateActionsItems : ShopTemplateAction
{
    [XmlAttribute("amount")]
    public int amount = 1;

    [XmlAttribute("in_stock")]
    public int InStock;

    /// <summary>
    /// NonSerialized has no effect on XmlSerializer; the field is private, so it is skipped anyway.
    /// </summary>
    [NonSerialized] private ItemTemplate _itemInfo;

    public ShopTemplateActionsItems()
    {
    }

    public ShopTemplateActionsItems(string name, int amount, bool bonus = false) : base(name, bonus)
    {
        this.amount = amount;
    }

    /// <summary>
    /// Looked up once and cached; a miss returns null and is retried on the next access.
    /// </summary>
    public ItemTemplate itemInfo
    {
        get
        {
            if (_itemInfo == null)
            {
                _itemInfo = ParseObjects.instance.items.GetTemplate(name);
            }
            return _itemInfo;
        }
        set { _itemInfo = value; }
    }

    #region operator
    public override string ToString()
    {
        return string.Format("{0} {1} {2}", name, amount, Weight);
    }
    #endregion operator
}
#endregion items

#region money

/// <summary>
/// Shop item template actions ('add money') from ShopCollection
/// </summary>
[XmlType("add_money")]
public class ShopTemplateActionsMoney : ShopTemplateAction
{
    // альтернативная валюта за монеты
    [XmlAttribute("currency")]
    public Currency currency;

    [XmlAttribute("amount")]
    public int amount;

    [XmlAttribute("in_stock")]
    public int InStock;

    public ShopTemplateActionsMoney()
    {
    }

    public ShopTemplateActionsMoney(string name, Currency currency, int amount, bool bonus = false) : base(name, bonus)
    {
        this.currency = currency;
        this.amount = amount;
    }

    #region operator

    public override string ToString()
    {
        return string.Format("{0} {1} {2} {3}", name, currency, amount, Weight);
    }
    #endregion operator
}
#endregion money

#region pet

/// <summary>
/// Shop item template actions ('add pet') from ShopCollection
/// </summary>
[XmlType("add_pet")]
public class ShopTemplateActionsPet : ShopTemplateAction
{
    [XmlAttribute("color")]
    public NPCColorEnum color;

    [XmlAttribute("in_stock")]
    public int InStock;

    public ShopTemplateActionsPet()
    {

    }
    public ShopTemplateActionsPet(string name, NPCColorEnum color, bool bonus = false) : base(name, bonus)
    {
        this.color = color;
    }
}
#endregion pet

#region special

/// <summary>
/// Shop item template actions ('add special') from ShopCollection, это всякая спецухаа
/// например mysteryshop , активация банеров и прочее
/// </summary>
[XmlType("add_special")]
public class ShopTemplateActionsSpecial : ShopTemplateAction
{
    [XmlAttribute("special")]
    public string special;

    [XmlAttribute("is_active")]
    public bool is_active;
}
#endregion special
