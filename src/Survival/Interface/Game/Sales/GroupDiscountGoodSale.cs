using System.Collections.Generic;
using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    /// <summary>
    /// A new price on each listed shop template.
    /// </summary>
    public class GroupDiscountGoodSale : Sale
    {
        [XmlElement("good")]
        public List<SoleDiscountGoodSale> SaleGoods = new List<SoleDiscountGoodSale>();
    }
}
