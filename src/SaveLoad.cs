/// <summary>
/// What a save slot shows before it is loaded: the statistics saved in it.
/// </summary>
public class SaveLoad
{
    public SavePlayerStatistic statistic;

    /// <summary>
    /// Seconds played.
    /// </summary>
    public long GetStatisticTime()
    {
        return statistic.time;
    }
}
