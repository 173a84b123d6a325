using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Makes product_item_count of the item recipe_name from the ingredients. type is a craft tab
/// (RecipeCollection.types) or, for recipes made only at a station, the station's name.
/// </summary>
[XmlType("recipe")]
public class RecipeTemplate
{
    [XmlAttribute("name")]
    public string recipe_name = string.Empty;

    [XmlAttribute("type")]
    public string type = string.Empty;

    /// <summary>
    /// The station (an item name such as Firecamp) the recipe needs; empty for none.
    /// </summary>
    [XmlAttribute("craft_place")]
    public string craft_place = string.Empty;

    [XmlAttribute("count")]
    public int product_item_count = 1;

    [XmlElement("ingredient")]
    public Ingredients[] ingredient = new Ingredients[0];

    public Sprite GetIcon()
    {
        return MyLoad.GetIcon(recipe_name);
    }
}
