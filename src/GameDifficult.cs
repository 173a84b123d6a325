/*
 * XML-serializable holder that stores one Difficult value as a "difficult" attribute.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlType ("difficult")]
public class GameDifficult
{
	[XmlAttribute ("difficult")]
	public Difficult difficult;
}
