using System;
using System.Collections.Generic;

/// <summary>
/// Gathering state of the world's resources: what each resource object has left, and which ones
/// are gone.
/// </summary>
public class ResourceManager
{
    readonly Dictionary<int, ResourcesTemplateAction> actions = new Dictionary<int, ResourcesTemplateAction>();
    List<ResourceDespawed> despawned = new List<ResourceDespawed>();

    public ResourcesTemplateAction GetResourceCount(int uniqueId, ResourcesTemplate template)
    {
        ResourcesTemplateAction action;
        if (!actions.TryGetValue(uniqueId, out action))
            actions[uniqueId] = action = template.action.Clone();
        return action;
    }

    /// <summary>
    /// One hit: the damage wears down the current gather's hp; true when that gather is done.
    /// </summary>
    public bool DoAction(ResourcesTemplateAction action, string name, float damage)
    {
        if (action.count <= 0)
            return false;
        action.hp -= damage;
        if (action.hp > 0)
            return false;
        action.count--;
        action.hp = Array.Find(ParseObjects.instance.resources.Resources, r => r.name == name).action.hp;
        return true;
    }

    // Each gather gives the resource's items once, whatever the damage.
    public static RouletteAwards AddItem(ResourcesTemplate template, float damage)
    {
        var awards = new RouletteAwards();
        foreach (var item in template.items)
            awards.items.Add(new ShopTemplateActionsItems(item.name, item.count));
        return awards;
    }

    /// <summary>
    /// A resource with no gathers left leaves the world.
    /// </summary>
    public bool CheckDespawn(int uniqueId, ResourcesTemplateAction action, ResourcesTemplate template)
    {
        if (action.count > 0)
            return false;
        actions.Remove(uniqueId);
        despawned.Add(new ResourceDespawed { id = uniqueId, time = MyNetworkTime.Instance.GetTimeUTC() });
        Events.instance.Raise(new EventResourceDespawn { objectUniqueId = uniqueId });
        return true;
    }

    public IEnumerable<ResourceDespawed> GetDespawed()
    {
        return despawned;
    }

    // A loaded game's gathered resources leave the freshly loaded world too.
    public void SetDespawed(List<ResourceDespawed> list)
    {
        despawned = new List<ResourceDespawed>(list ?? new List<ResourceDespawed>());
        foreach (var resource in despawned)
            Events.instance.Raise(new EventResourceDespawn { objectUniqueId = resource.id });
    }
}

public class EventResourceDespawn : GameEvent
{
    public int objectUniqueId;
}
