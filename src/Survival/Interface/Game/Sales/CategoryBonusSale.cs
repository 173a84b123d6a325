using System.Collections.Generic;
using System.Xml.Serialization;

namespace Survival.Interface.Game.Sales
{
    /// <summary>
    /// More goods for the same price in the listed shop categories.
    /// </summary>
    public class CategoryBonusSale : Sale
    {
        [XmlElement("category")]
        public List<CategoryBonusSaleParams> CategoriesSale = new List<CategoryBonusSaleParams>();
    }
}
