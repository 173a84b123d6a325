using System.Collections.Generic;

/// <summary>
/// The tamed pets with their HP and bought colours. Every change is copied into
/// ParseObjects.instance.Pets for the save manager.
/// </summary>
public class PlayerPetCollection
{
    public List<SavePlayerPet> pets = new List<SavePlayerPet>();

    SavePlayerPet Get(string name)
    {
        return pets.Find(p => p.name == name);
    }

    public bool isTame(string name)
    {
        return Get(name) != null;
    }

    public float GetHP(string name)
    {
        SavePlayerPet pet = Get(name);
        return pet == null ? 0 : pet.hp;
    }

    public bool isDie(string name)
    {
        return isTame(name) && GetHP(name) <= 0;
    }

    public void SetHP(string name, float hp)
    {
        Get(name).hp = hp;
        Save();
    }

    public void BuyPet(NPCTemplate template, NPCColorEnum color)
    {
        if (isTame(template.name))
            return;
        pets.Add(new SavePlayerPet { name = template.name, color = color, hp = template.stats.max_hp });
        Save();
    }

    public void Resurrect(NPCTemplate template)
    {
        if (template != null && isTame(template.name))
            SetHP(template.name, template.stats.max_hp);
    }

    public bool isBuyColor(string name, NPCColorEnum color)
    {
        SavePlayerPet pet = Get(name);
        return color == NPCColorEnum.NORMAL || (pet != null && pet.colors.Contains(color));
    }

    public void BuyColor(string name, NPCColorEnum color)
    {
        SavePlayerPet pet = Get(name);
        if (pet == null || isBuyColor(name, color))
            return;
        pet.colors.Add(color);
        Save();
    }

    /// <summary>
    /// Sends away the pet that is out and makes this one MyPlayer.pet, in the given colour if it
    /// was bought, else in the pet's own.
    /// </summary>
    public void CallPet(string name, NPCColorEnum color)
    {
        SavePlayerPet pet = Get(name);
        if (pet == null || pet.hp <= 0)
            return;
        if (isBuyColor(name, color))
            pet.color = color;
        Save();
        MyPlayer.instance.pet.PetRemove();
        MyPlayer.instance.pet = pet.GetPet();
        MyPlayer.instance.pet.Load();
    }

    void Save()
    {
        ParseObjects.instance.Pets.PetCollection = new SavePlayerPetCollection(this);
    }
}
