using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

/// <summary>
/// Saved form of the pet collection (pets_data.xml); both directions copy the pets.
/// </summary>
[XmlType("player_pets_collection")]
public class SavePlayerPetCollection
{
    [XmlElement("pet")] public List<SavePlayerPet> pets = new List<SavePlayerPet>();

    public SavePlayerPetCollection()
    {
    }

    public SavePlayerPetCollection(PlayerPetCollection collection)
    {
        pets = collection.pets.Select(p => p.Copy()).ToList();
    }

    public PlayerPetCollection GetCollection()
    {
        return new PlayerPetCollection { pets = pets.Select(p => p.Copy()).ToList() };
    }
}
