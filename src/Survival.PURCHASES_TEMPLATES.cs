/*
 * One purchase record: the shop template name and its time, both stored as XML attributes.
 */
using UnityEngine;
using System.Xml.Serialization;
using Logger = SurvivalTools.Logger;
using System;

[XmlType("purchase")]
public class PurchaseTemplate
{
    [XmlAttribute("name")]
    public string name = string.Empty;
    [XmlAttribute("datetime")]
    public DateTime dateTime = DateTime.MinValue;
}
