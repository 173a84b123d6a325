/*
 * An extra scene with the quality levels it applies to, stored as a comma-separated attribute.
 * ConvertQualityLevels must run before ContainQualityLevel, because only it fills the int array
 * from the string.
 */
using System;

using UnityEngine;
using System.Xml.Serialization;
using Logger = SurvivalTools.Logger;

[XmlType("additional_scene")]
public class AdditionalScene
{
    [XmlAttribute("name")]
    public string name = string.Empty;

    [XmlAttribute("quality_levels_string")]
    public string quality_levels_string = string.Empty;

    public int[] quality_levels = new int[0];

    public void ConvertQualityLevels()
    {
        // For example, "0,2,3" gives {0, 2, 3}. Every part must parse as an int, or int.Parse
        // throws.
        var arr = quality_levels_string.Split(',');
        quality_levels = new int[arr.Length];
        for (int i = 0; i < arr.Length; i++)
        {
            quality_levels[i] = int.Parse(arr[i]);
        }
    }

    public bool ContainQualityLevel(int level)
    {
        for (int i = 0; i < quality_levels.Length; i++)
        {
            if (quality_levels[i] == level)
                return true;
        }
        return false;
    }
}
