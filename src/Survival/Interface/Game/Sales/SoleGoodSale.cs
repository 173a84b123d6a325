using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    /// <summary>
    /// One shop template in a group sale, by its name.
    /// </summary>
    public class SoleGoodSale
    {
        [XmlAttribute("shop_name")]
        public string ShopName;
    }
}
