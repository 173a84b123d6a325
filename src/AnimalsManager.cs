/*
 * Keeps fight state per animal by its unique id, made on the first hit from the template's max HP
 * and dropped by Remove. Remove also records the kill with network time and raises
 * EventAnimalDespawn; SetDespawed replays that event for a loaded kill list, so those animals
 * vanish again.
 */
using System.Collections.Generic;

/// <summary>
/// The wounded animals of the world and the ones killed.
/// </summary>
public class AnimalsManager
{
    readonly Dictionary<int, AttackAnimal> animals = new Dictionary<int, AttackAnimal>();
    List<ResourceDespawed> despawned = new List<ResourceDespawed>();

    /// <summary>
    /// Later calls with the same uniqueId return the stored entry whatever typeId is; an unknown
    /// template returns null and stores nothing.
    /// </summary>
    public AttackAnimal GetAnimal(int uniqueId, int typeId)
    {
        AttackAnimal animal;
        if (animals.TryGetValue(uniqueId, out animal))
            return animal;
        NPCTemplate template = ParseObjects.instance.npcs.GetTemplate(typeId);
        if (template == null)
            return null;
        return animals[uniqueId] = new AttackAnimal { template = template, hp = template.stats.max_hp };
    }

    // True when the hit kills the animal.
    public bool Attack(AttackAnimal animal, float damage, string itemName)
    {
        animal.hp -= damage;
        // HP never goes below zero: hp 5 and damage 8 leave 0, which counts as a kill.
        if (animal.hp < 0)
            animal.hp = 0;
        return animal.hp <= 0;
    }

    public void Remove(int uniqueId)
    {
        animals.Remove(uniqueId);
        despawned.Add(new ResourceDespawed { id = uniqueId, time = MyNetworkTime.Instance.GetTimeUTC() });
        Events.instance.Raise(new EventAnimalDespawn { objectUniqueId = uniqueId });
    }

    public static RouletteAwards AddItem(NPCTemplate template)
    {
        var awards = new RouletteAwards();
        // One award entry for each template item, with that item's count.
        foreach (var item in template.items)
            awards.items.Add(new ShopTemplateActionsItems(item.name, item.count));
        return awards;
    }

    // Nothing beyond the kind's own award is given per animal.
    public RouletteAwards AddItem(AttackAnimal animal)
    {
        return new RouletteAwards();
    }

    public IEnumerable<ResourceDespawed> GetDespawed()
    {
        return despawned;
    }

    // A loaded game's killed animals leave the freshly loaded world too.
    public void SetDespawed(List<ResourceDespawed> list)
    {
        // Copied, so later Removes never change the caller's list; null becomes empty.
        despawned = new List<ResourceDespawed>(list ?? new List<ResourceDespawed>());
        foreach (var animal in despawned)
            Events.instance.Raise(new EventAnimalDespawn { objectUniqueId = animal.id });
    }
}

/// <summary>
/// AnimalObject deactivates itself when objectUniqueId matches its uniqueId.
/// </summary>
public class EventAnimalDespawn : GameEvent
{
    public int objectUniqueId;
}
