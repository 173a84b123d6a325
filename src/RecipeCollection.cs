using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("recipes")]
public class RecipeCollection
{
    /// <summary>
    /// The craft screen's tabs, in the order of PanelCraft.toggleGroup (index 1 is the weapons tab).
    /// </summary>
    public static readonly string[] types = { "Tools", "Weapons", "Clothes", "Buildings" };

    [XmlElement("recipe")]
    public RecipeTemplate[] Recipes = new RecipeTemplate[0];

    public static RecipeCollection LoadFromTextAsset(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        XmlSerializer serializer = new XmlSerializer(typeof(RecipeCollection), new XmlRootAttribute("recipes"));
        return serializer.Deserialize(new StringReader(asset.text)) as RecipeCollection;
    }

    public static bool IsStaticTypes(string type)
    {
        return Array.IndexOf(types, type) >= 0;
    }

    /// <summary>
    /// The recipe that makes the item; null if none does.
    /// </summary>
    public RecipeTemplate GetRecipe(string itemName)
    {
        return Array.Find(Recipes, r => r.recipe_name == itemName);
    }

    /// <summary>
    /// At a station (craftPlace not empty) every recipe made there; otherwise the recipes of the
    /// tab, including those that need a station.
    /// </summary>
    public List<RecipeTemplate> GetRecipeTemplate(string craftPlace, string type)
    {
        if (craftPlace != string.Empty)
            return new List<RecipeTemplate>(Array.FindAll(Recipes, r => r.craft_place == craftPlace));
        return new List<RecipeTemplate>(Array.FindAll(Recipes, r => r.type == type));
    }
}
