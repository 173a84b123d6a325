using System;
using System.Globalization;
using System.Xml.Serialization;

/// <summary>
/// One news item of Resources/News/news.xml: its name and text (NewsLocalization keys), picture
/// and link. A dated item stays on the news list for the list's shelf life; an undated one always.
/// </summary>
[XmlType("news")]
public class News
{
    [XmlAttribute("name")]
    public string name;

    [XmlAttribute("text")]
    public string text;

    [XmlAttribute("image")]
    public string image;

    [XmlAttribute("date")]
    public string date;

    [XmlAttribute("link")]
    public string Link;

    public bool OnShelf(int shelfLife)
    {
        return string.IsNullOrEmpty(date) || DateTime.Parse(date, CultureInfo.InvariantCulture).AddDays(shelfLife) >= MyNetworkTime.Instance.GetTimeUTC();
    }
}
