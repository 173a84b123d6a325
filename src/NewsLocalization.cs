using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The news texts in the current language, read once from Resources/News/&lt;Lang&gt;.xml
/// (&lt;texts&gt;&lt;text key="#Key"&gt;text&lt;/text&gt;...); Clear drops them so that the next
/// read takes the new language. A key with no text gives the key itself.
/// </summary>
public static class NewsLocalization
{
    static Dictionary<string, string> texts;

    public static string GetText(string key)
    {
        if (texts == null)
        {
            texts = new Dictionary<string, string>();
            var asset = Resources.Load<TextAsset>("News/" + Localization.instance.Lang);
            if (asset != null)
                foreach (var text in XDocument.Parse(asset.text).Root.Elements("text"))
                    texts[(string)text.Attribute("key")] = text.Value;
        }
        string value;
        return key != null && texts.TryGetValue(key, out value) ? value : key;
    }

    public static void Clear()
    {
        texts = null;
    }
}
