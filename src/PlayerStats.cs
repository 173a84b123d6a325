using System;
using System.Collections.Generic;

/// <summary>
/// The player's current stats. Maxima, attack, defense, speed and range are the defaults plus the
/// equipped items' bonuses; HP, food and oxygen are the current amounts.
/// </summary>
public class PlayerStats
{
    public XmlSerializableDictionary<StatEnum, float> playerStats = new XmlSerializableDictionary<StatEnum, float>();

    public PlayerStats()
    {
        SetStats(new Dictionary<StatEnum, float>());
        playerStats[StatEnum.HP] = playerStats[StatEnum.MAX_HP];
        playerStats[StatEnum.FOOD] = playerStats[StatEnum.MAX_FOOD];
        playerStats[StatEnum.OXYGEN] = playerStats[StatEnum.MAX_OXYGEN];
    }

    // Saved values replace the defaults; a stat missing from the save keeps its default.
    public PlayerStats(XmlSerializableDictionary<StatEnum, float> stats) : this()
    {
        foreach (var stat in stats)
            playerStats[stat.Key] = stat.Value;
    }

    static float Base(StatEnum stat)
    {
        DefaultCollection d = ParseObjects.instance.defaultValue;
        switch (stat)
        {
            case StatEnum.MAX_HP: return d.DEFAULT_HP;
            case StatEnum.MAX_FOOD: return d.DEFAULT_FOOD;
            case StatEnum.MAX_OXYGEN: return d.DEFAULT_OXYGEN;
            case StatEnum.ATTACK: return d.DEFAULT_ATTACK;
            case StatEnum.DEFENSE: return d.DEFAULT_DEFENSE;
            case StatEnum.SPEED: return d.DEFAULT_ATTACK_SPEED;
            case StatEnum.RANGE: return d.DEFAULT_ATTACK_RANGE;
        }
        return 0;
    }

    public float GetStatValue(StatEnum stat)
    {
        float value;
        playerStats.TryGetValue(stat, out value);
        return value;
    }

    public void SetStatValue(StatEnum stat, float value)
    {
        playerStats[stat] = value;
    }

    /// <summary>
    /// The sum of each stat over the items; only stats some item has are in the result.
    /// </summary>
    public Dictionary<StatEnum, float> CalculateStats(List<PlayerItemsTemplate> items)
    {
        var result = new Dictionary<StatEnum, float>();
        foreach (var item in items)
            foreach (StatEnum stat in Enum.GetValues(typeof(StatEnum)))
            {
                float value = item.itemInfo.getStatValue(stat);
                if (value == 0)
                    continue;
                float sum;
                result.TryGetValue(stat, out sum);
                result[stat] = sum + value;
            }
        return result;
    }

    /// <summary>
    /// Every stat but the current HP, food and oxygen becomes its default plus the bonus.
    /// </summary>
    public void SetStats(Dictionary<StatEnum, float> bonus)
    {
        foreach (StatEnum stat in Enum.GetValues(typeof(StatEnum)))
        {
            if (stat == StatEnum.HP || stat == StatEnum.FOOD || stat == StatEnum.OXYGEN)
                continue;
            float value;
            bonus.TryGetValue(stat, out value);
            playerStats[stat] = Base(stat) + value;
        }
    }
}
