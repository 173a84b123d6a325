using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The game's texts in the chosen language, read from Resources/localization/&lt;Lang&gt;.xml
/// (&lt;texts&gt;&lt;text key="#Key"&gt;text&lt;/text&gt;...). A key with no text gives the key itself.
/// </summary>
public class Localization
{
    /// <summary>
    /// The languages there are texts for; PlayerPrefs "Language" keeps the chosen one's index.
    /// </summary>
    public static readonly string[] languages = { "English", "Russian" };

    static Localization _instance;
    public static Localization instance { get { return _instance ?? (_instance = new Localization()); } }

    public string Lang { get; private set; }

    Dictionary<string, string> texts = new Dictionary<string, string>();

    Localization()
    {
        Load(languages[Mathf.Clamp(PlayerPrefs.GetInt("Language", 0), 0, languages.Length - 1)]);
    }

    void Load(string lang)
    {
        Lang = lang;
        texts.Clear();
        var asset = Resources.Load<TextAsset>("localization/" + lang);
        foreach (var text in XDocument.Parse(asset.text).Root.Elements("text"))
            texts[(string)text.Attribute("key")] = text.Value;
    }

    public static string GetText(string key)
    {
        return instance.getTextByKey(key);
    }

    public string getTextByKey(string key)
    {
        string text;
        return key != null && texts.TryGetValue(key, out text) ? text : key;
    }

    /// <summary>
    /// Switches to lang (one of languages), keeps the choice when save is set, and raises
    /// EventSetLang so that shown texts are redrawn.
    /// </summary>
    public void SetLanguage(string lang, bool save)
    {
        if (Array.IndexOf(languages, lang) < 0)
            return;
        Load(lang);
        if (save)
        {
            PlayerPrefs.SetInt("Language", Array.IndexOf(languages, lang));
            PlayerPrefs.Save();
        }
        Events.instance.Raise(new EventSetLang());
    }
}
