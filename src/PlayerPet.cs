/// <summary>
/// The pet that follows the player. Its HP lives in the pet collection; an empty PlayerPet (no
/// template) means no pet is out.
/// </summary>
public class PlayerPet
{
    public NPCTemplate template;
    public NPCColorEnum color;
    public bool isRiding { get; set; }

    public bool IsInit
    {
        get { return template != null; }
    }

    public int id
    {
        get { return IsInit ? template.npc_id : -1; }
    }

    /// <summary>
    /// At 0 HP the pet dies: EventTamePetDie starts its revive timer and it leaves the world.
    /// </summary>
    public void AddHP(float value)
    {
        if (!IsInit)
            return;
        PlayerPetCollection collection = MyPlayer.instance.petCollection;
        float hp = UnityEngine.Mathf.Clamp(collection.GetHP(template.name) + value, 0, template.stats.max_hp);
        collection.SetHP(template.name, hp);
        WorldEvents.UpdateHP();
        if (hp <= 0)
        {
            Events.instance.Raise(new EventTamePetDie { Template = template });
            PetRemove();
        }
    }

    // Brings the pet into the world if it is alive.
    public void Load()
    {
        if (IsInit && !MyPlayer.instance.petCollection.isDie(template.name))
            Events.instance.Raise(new EventPetCall { pet = this });
    }

    public void PetRemove()
    {
        if (!IsInit)
            return;
        Events.instance.Raise(new EventPetRemove());
        isRiding = false;
        template = null;
    }
}

public class EventTamePetDie : GameEvent { public NPCTemplate Template; }
public class EventPetCall : GameEvent { public PlayerPet pet; }
public class EventPetRemove : GameEvent { }
