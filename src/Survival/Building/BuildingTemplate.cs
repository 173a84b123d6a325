using System.Xml.Serialization;

namespace Survival.Building
{
    /// <summary>
    /// A placed building: the item it was built from, where it stands and its heading.
    /// </summary>
    public class BuildingTemplate
    {
        [XmlAttribute("item_id")]
        public int itemId;

        [XmlElement("position")]
        public SerializableVector3 position;

        [XmlAttribute("heading")]
        public int heading;
    }
}
