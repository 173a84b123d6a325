/*
 * WriteXml and ReadXml are the two halves of one layout and must change together. Clone runs both
 * through a string to copy the dictionary. The key and value serializers are built once for each
 * closed generic type and shared by all its instances.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

/// <summary>
/// A dictionary that XmlSerializer can write: one item element per entry, with key and value
/// elements inside.
/// </summary>
public class XmlSerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
{
    /// <summary>
    /// The root names key and value replace the types' own element names, so the layout is the same
    /// whatever TKey and TValue are.
    /// </summary>
    static readonly XmlSerializer keySerializer = new XmlSerializer(typeof(TKey), new XmlRootAttribute("key"));
    static readonly XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue), new XmlRootAttribute("value"));
    /// <summary>
    /// An empty namespace list keeps xmlns declarations off each key and value element.
    /// </summary>
    static readonly XmlSerializerNamespaces noNamespaces = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });

    public XmlSchema GetSchema()
    {
        return null;
    }

    public void ReadXml(XmlReader reader)
    {
        // An empty wrapper such as <dict/> has no end tag, so after stepping past it there is
        // nothing left to read, and ReadEndElement would fail.
        bool empty = reader.IsEmptyElement;
        reader.Read();
        if (empty)
            return;
        // The loop runs while the next content node is an element. The wrapper's end tag stops it.
        while (reader.MoveToContent() == XmlNodeType.Element)
        {
            reader.ReadStartElement("item");
            var key = (TKey)keySerializer.Deserialize(reader);
            var value = (TValue)valueSerializer.Deserialize(reader);
            reader.ReadEndElement();
            // The indexer lets a later duplicate key overwrite an earlier one, where Add would
            // throw.
            this[key] = value;
        }
        reader.ReadEndElement();
    }

    public void WriteXml(XmlWriter writer)
    {
        foreach (var pair in this)
        {
            writer.WriteStartElement("item");
            keySerializer.Serialize(writer, pair.Key, noNamespaces);
            valueSerializer.Serialize(writer, pair.Value, noNamespaces);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// A deep copy (through XML), so later changes to the entries do not reach it.
    /// </summary>
    public XmlSerializableDictionary<TKey, TValue> Clone()
    {
        var serializer = new XmlSerializer(typeof(XmlSerializableDictionary<TKey, TValue>));
        var text = new StringWriter();
        serializer.Serialize(text, this);
        return (XmlSerializableDictionary<TKey, TValue>)serializer.Deserialize(new StringReader(text.ToString()));
    }
}
