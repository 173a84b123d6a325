/*
 * Display data for a shop template, read from a "properties" element. Each value is an XML
 * attribute, and the strings are empty when the attribute is absent.
 */
using UnityEngine;
using System.Xml.Serialization;
using Logger = SurvivalTools.Logger;

/// <summary>
/// Shop item template properties from ShopCollection
/// </summary>
[XmlType("properties")]
public class ShopTemplateProperties
{
    [XmlAttribute("type_view")]
    public TypeView view;

    [XmlAttribute("icon")]
    public string icon = string.Empty;

    [XmlAttribute("name")]
    public string name = string.Empty;

    [XmlAttribute("text")]
    public string text = string.Empty;

    [XmlAttribute("description")]
    public string description = string.Empty;
}
