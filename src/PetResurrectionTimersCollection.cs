using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Survival;

/// <summary>
/// The pets' revive timers, one list per save slot (0..2). Saved with the slot's files as
/// data/pet_timers.xml. PetTimerChecker keeps the object it found at start, so a loaded game's
/// timers are put into that object's Timers rather than replacing it.
/// </summary>
[XmlType("pet_timers")]
public class PetResurrectionTimersCollection
{
    public const int SLOTS = 3;

    [XmlIgnore]
    public List<PetRessurectionTimer>[] Timers { get; set; }

    /// <summary>
    /// Timers as the file holds them (XmlSerializer cannot read an array of lists).
    /// </summary>
    [XmlArray("slots")]
    [XmlArrayItem("slot")]
    public PetRessurectionTimer[][] Slots
    {
        get { return Timers == null ? null : Array.ConvertAll(Timers, l => l.ToArray()); }
        set { Timers = value == null ? null : Array.ConvertAll(value, a => new List<PetRessurectionTimer>(a)); }
    }

    /// <summary>
    /// The current slot's timers, or empty lists when it has none.
    /// </summary>
    public static PetResurrectionTimersCollection LoadFromPersistentData()
    {
        var serializer = LoadSaveHelper.Serializer(typeof(PetResurrectionTimersCollection), "pet_timers");
        string path;
        var timers = LoadSaveHelper.CheckCurrentAndOld("data/pet_timers", out path, serializer)
            ? LoadSaveHelper.Load<PetResurrectionTimersCollection>(path)
            : null;
        timers = timers ?? new PetResurrectionTimersCollection();
        if (timers.Timers == null || timers.Timers.Length < SLOTS)
        {
            timers.Timers = new List<PetRessurectionTimer>[SLOTS];
        }
        for (int i = 0; i < SLOTS; i++)
        {
            timers.Timers[i] = timers.Timers[i] ?? new List<PetRessurectionTimer>();
        }
        return timers;
    }

    public static void SaveCurrentTimers(PetResurrectionTimersCollection timers)
    {
        LoadSaveHelper.SaveWithBackup("pet_timers", timers, "data/pet_timers");
    }
}
