/*
 * The replacement price for one named template; GetCurrentCostAmount charges it instead of
 * template.cost.
 */
using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    public class SoleDiscountGoodSale : SoleGoodSale
    {
        [XmlAttribute("new_cost")]
        public int ShopNewCost;
    }
}
