using System.Collections.Generic;
using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    /// <summary>
    /// Extra items on each listed shop template.
    /// </summary>
    public class GroupBonusGoodSale : Sale
    {
        [XmlElement("good")]
        public List<SoleBonusGoodSale> SaleGoods = new List<SoleBonusGoodSale>();
    }
}
