/// <summary>
/// The player's counters; SavePlayerStatistic copies every field both ways.
/// </summary>
public class PlayerStatistic
{
    public long time;
    public int daysCount;
    public int Deads;
    public int Kills;
    public int Builds;
    public int CraftItem;
    public float GetDamage;
    public int ShootCount;
    /// <summary>
    /// Kills per typeId; each AddKills raises both this entry and the Kills total.
    /// </summary>
    public XmlSerializableDictionary<int, int> KillsDict = new XmlSerializableDictionary<int, int>();
    public XmlSerializableDictionary<string, int> CreateDict = new XmlSerializableDictionary<string, int>();
    public XmlSerializableDictionary<int, int> ResourcesDict = new XmlSerializableDictionary<int, int>();

    public void AddCreateDict(string itemName, int count)
    {
        int old;
        // A missing key leaves old at 0, so a first add of 4 stores 4 and a later add of 2 makes
        // 6.
        CreateDict.TryGetValue(itemName, out old);
        CreateDict[itemName] = old + count;
    }

    public void AddCraftItem(string itemName, int count)
    {
        // Only the total grows; itemName is not recorded here, unlike in AddCreateDict.
        CraftItem += count;
    }

    public void AddResources(int typeId)
    {
        int old;
        ResourcesDict.TryGetValue(typeId, out old);
        // Counts one per call, whatever amount the gather gave.
        ResourcesDict[typeId] = old + 1;
    }

    public void AddKills(int typeId)
    {
        Kills++;
        int old;
        KillsDict.TryGetValue(typeId, out old);
        KillsDict[typeId] = old + 1;
    }

    public void AddBuilds()
    {
        Builds++;
    }

    public void AddDamage(float damage)
    {
        GetDamage += damage;
    }

    public void AddDeads()
    {
        Deads++;
    }

    public void AddShoot()
    {
        ShootCount++;
    }
}
