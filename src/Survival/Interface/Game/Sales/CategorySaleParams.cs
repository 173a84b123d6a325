/*
 * GetCurrentCostAmount matches this against template.Category, and the first matching entry wins.
 */
using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    public class CategorySaleParams
    {
        [XmlAttribute("category")]
        public ShopCategory SaleCategory { get; set; }
    }
}
