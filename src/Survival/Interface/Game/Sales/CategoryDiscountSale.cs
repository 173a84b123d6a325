using System.Collections.Generic;
using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    /// <summary>
    /// Lower prices in the listed shop categories.
    /// </summary>
    public class CategoryDiscountSale : Sale
    {
        [XmlElement("category")]
        public List<CategoryDiscountSaleParams> CategoriesSale = new List<CategoryDiscountSaleParams>();
    }
}
