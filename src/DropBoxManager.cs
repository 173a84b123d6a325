using System.Collections.Generic;

/// <summary>
/// The drop boxes lying in the world, by the id of their world object.
/// </summary>
public class DropBoxManager
{
    public XmlSerializableDictionary<int, DropBox> boxs = new XmlSerializableDictionary<int, DropBox>();

    public DropBox Get(int id)
    {
        DropBox box;
        boxs.TryGetValue(id, out box);
        return box;
    }

    // An emptied box is destroyed.
    public void CheckDestroy(DropBox box)
    {
        if (box.items.Count > 0)
            return;
        foreach (var pair in boxs)
            if (pair.Value == box)
            {
                boxs.Remove(pair.Key);
                Events.instance.Raise(new EventDropItemDestroy { id = pair.Key });
                return;
            }
    }

    public void Clear()
    {
        foreach (int id in new List<int>(boxs.Keys))
            Events.instance.Raise(new EventDropItemDestroy { id = id });
        boxs = new XmlSerializableDictionary<int, DropBox>();
    }

    // Puts the loaded boxes into the world.
    public void Load()
    {
        if (boxs == null)
            boxs = new XmlSerializableDictionary<int, DropBox>();
        foreach (var pair in boxs)
            Events.instance.Raise(new EventDropBoxSpawn { id = pair.Key, box = pair.Value });
    }
}

public class EventDropItemDestroy : GameEvent
{
    public int id;
}

public class EventDropBoxSpawn : GameEvent
{
    public int id;
    public DropBox box;
}
