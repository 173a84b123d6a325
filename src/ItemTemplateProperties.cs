/*
 * An item's properties element; is_for_use stays false unless the attribute sets it.
 */
using System.Xml.Serialization;

public class ItemTemplateProperties
{
    [XmlAttribute("is_for_use")]
    public bool is_for_use;
}
