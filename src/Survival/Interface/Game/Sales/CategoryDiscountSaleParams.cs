using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    public class CategoryDiscountSaleParams : CategorySaleParams
    {
        /// <summary>
        /// The part of the price kept: 0.7 is 30% off.
        /// </summary>
        [XmlAttribute("cost_coef")]
        public float SaleCostCoef = 1f;
    }
}
