/*
 * An XML ingredient element: an item name and a count, which is 1 when absent.
 */
using System.Xml.Serialization;

[XmlType("ingredient")]
public class Ingredients
{
    [XmlAttribute("name")]
    public string item_name = string.Empty;

    [XmlAttribute("count")]
    public int item_count = 1;
}
