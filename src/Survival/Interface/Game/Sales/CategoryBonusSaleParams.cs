using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    public class CategoryBonusSaleParams : CategorySaleParams
    {
        /// <summary>
        /// The amount is multiplied by this (1.5 gives half as much again), at least one more.
        /// </summary>
        [XmlAttribute("quantity_coef")]
        public float SaleQuantityCoef = 1f;
    }
}
