/*
 * Keeps the placed buildings by world object id and turns each add, removal and load into an
 * EventBuildingSpawn or EventBuildingDespawn for listeners to act on. Despawn records are only
 * stored and handed back. Load spawns whatever SetBuildings last gave.
 */
using System.Collections.Generic;
using Survival.Building;
using UnityEngine;

/// <summary>
/// The buildings the player has placed, by the id of their world object, with the region's
/// despawn records.
/// </summary>
public class BuildingManager
{
    XmlSerializableDictionary<int, BuildingTemplate> buildings = new XmlSerializableDictionary<int, BuildingTemplate>();
    List<ResourceDespawed> despawned = new List<ResourceDespawed>();

    public void BuildingSpawn(int buildingId, int clickObjectId, Vector3 pos, int heading)
    {
        // Assigning by index replaces any building already under this id.
        buildings[clickObjectId] = new BuildingTemplate { itemId = buildingId, position = pos, heading = heading };
        Events.instance.Raise(new EventBuildingSpawn { id = clickObjectId, building = buildings[clickObjectId] });
    }

    public void BuildingDespawn(int buildingId)
    {
        // An unknown id removes nothing, but the event is still raised.
        buildings.Remove(buildingId);
        Events.instance.Raise(new EventBuildingDespawn { id = buildingId });
    }

    // The item the building was made from.
    public int GetTemplate(int buildingId)
    {
        // An unknown id throws KeyNotFoundException.
        return buildings[buildingId].itemId;
    }

    public void Clear()
    {
        // The keys are copied first because BuildingDespawn removes entries during the loop.
        foreach (int id in new List<int>(buildings.Keys))
            BuildingDespawn(id);
    }

    public void SetDespawed(List<ResourceDespawed> list)
    {
        despawned = new List<ResourceDespawed>(list);
    }

    public IEnumerable<ResourceDespawed> GetDespawed()
    {
        return despawned;
    }

    public void SetBuildings(XmlSerializableDictionary<int, BuildingTemplate> list)
    {
        // Null becomes an empty dictionary, so Clear and Load still work.
        buildings = list ?? new XmlSerializableDictionary<int, BuildingTemplate>();
    }

    public XmlSerializableDictionary<int, BuildingTemplate> GetBuildings()
    {
        // This is the live dictionary, not a copy.
        return buildings;
    }

    // Puts the loaded buildings into the world.
    public void Load()
    {
        foreach (var pair in buildings)
            Events.instance.Raise(new EventBuildingSpawn { id = pair.Key, building = pair.Value });
    }
}

public class EventBuildingSpawn : GameEvent
{
    public int id;
    public BuildingTemplate building;
}

public class EventBuildingDespawn : GameEvent
{
    public int id;
}
