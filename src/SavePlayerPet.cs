using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Saved form of a pet: the pet that is out (in temp.xml) and each tamed pet of the collection.
/// </summary>
[XmlType("player_pet")]
public class SavePlayerPet
{
    [XmlAttribute("name")] public string name;
    [XmlAttribute("color")] public NPCColorEnum color;
    [XmlAttribute("hp")] public float hp;
    [XmlElement("bought_color")] public List<NPCColorEnum> colors = new List<NPCColorEnum>();

    public SavePlayerPet()
    {
    }

    public SavePlayerPet(PlayerPet pet)
    {
        if (pet.IsInit)
            name = pet.template.name;
        color = pet.color;
    }

    public PlayerPet GetPet()
    {
        var pet = new PlayerPet { color = color };
        if (!string.IsNullOrEmpty(name))
            pet.template = ParseObjects.instance.npcs.GetTemplateByName(name);
        return pet;
    }

    public SavePlayerPet Copy()
    {
        return new SavePlayerPet { name = name, color = color, hp = hp, colors = new List<NPCColorEnum>(colors) };
    }
}
