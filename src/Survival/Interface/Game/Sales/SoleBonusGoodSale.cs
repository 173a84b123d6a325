/*
 * The extra item count for one named template; GetCurrentCostAmount returns it unchanged.
 */
using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    public class SoleBonusGoodSale : SoleGoodSale
    {
        [XmlAttribute("add_amount")]
        public int AddItemsAmount;
    }
}
