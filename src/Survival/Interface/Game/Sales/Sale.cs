using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    /// <summary>
    /// A running sale; the kinds below say what it changes (price or amount, by category or by good).
    /// </summary>
    [XmlInclude(typeof(CategoryBonusSale)), XmlInclude(typeof(CategoryDiscountSale)),
     XmlInclude(typeof(GroupBonusGoodSale)), XmlInclude(typeof(GroupDiscountGoodSale))]
    public abstract class Sale
    {
    }
}
