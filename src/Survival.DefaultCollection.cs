/*
 * Holds global gameplay tuning numbers read from an XML text resource whose root element is named
 * "default". LoadFromTextAsset reads the text of a Resources asset and passes it to LoadFromText,
 * which deserializes it into the public fields. ToString lists most of the fields, one per line,
 * for logging.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using Logger = SurvivalTools.Logger;

[XmlType("default")]
public class DefaultCollection
{
    /// <summary>
    /// Each public float is read from a child element with the same name, and any element missing
    /// from the XML leaves its field at 0.
    /// </summary>
    public float ArmorK;
    public float WeaponK;
    
    public float DEFAULT_HP;
    public float DEFAULT_FOOD;    
    public float DEFAULT_OXYGEN;

    public float DEFAULT_ATTACK;
    public float DEFAULT_ATTACK_SPEED;
    public float DEFAULT_ATTACK_RANGE;
    public float DEFAULT_ATTACK_RANGE_WATER_KOEFF;
    public float DEFAULT_DEFENSE;

    public float RESOURCE_COLLECT_SPEED;
    public float NPC_ATTACK_DELAY;

    public float ADS_TIMER; //dont show ad to reward first time
    public float ADS_TIMER_SHOW;

    public float SAVE_INTERVAL; //seconds
    public float SAVE_TRASH_INTERVAL;//seconds

    #region static
    /// <summary>
    /// The path is relative to a Resources folder and is given without the file extension.
    /// </summary>
    public static DefaultCollection LoadFromTextAsset(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);

        return LoadFromText(asset.text);
    }

    public static DefaultCollection LoadFromText(string text)
    {
        // The root is named explicitly, so the document's top element must be "default". The `as`
        // cast gives null instead of throwing if the result has another type.
        XmlSerializer serializer = new XmlSerializer(typeof(DefaultCollection), new XmlRootAttribute("default"));
        return serializer.Deserialize(new StringReader(text)) as DefaultCollection;
    }

    #endregion static


    public override string ToString()
    {
        string result = "DefaultCollection: ";
        result += " ArmorK: " + ArmorK + "\n";
        result += " WeaponK: " + WeaponK + "\n";

        result += " DEFAULT_HP: " + DEFAULT_HP + "\n";
        result += " DEFAULT_FOOD: " + DEFAULT_FOOD + "\n";

        result += " DEFAULT_ATTACK: " + DEFAULT_ATTACK + "\n";
        result += " DEFAULT_ATTACK_SPEED: " + DEFAULT_ATTACK_SPEED + "\n";
        result += " DEFAULT_ATTACK_RANGE: " + DEFAULT_ATTACK_RANGE + "\n";
        result += " DEFAULT_DEFENSE: " + DEFAULT_DEFENSE + "\n";

        result += " RESOURCE_COLLECT_SPEED: " + RESOURCE_COLLECT_SPEED + "\n";
        result += " NPC_ATTACK_DELAY: " + NPC_ATTACK_DELAY + "\n";

        result += " ADS_TIMER: " + ADS_TIMER + "\n";
        result += " ADS_TIMER_SHOW: " + ADS_TIMER_SHOW + "\n";
        return result;
    }
}
