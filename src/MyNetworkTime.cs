using System;
using UnityEngine;

/// <summary>
/// The game's clock for timed purchases and timers: the UTC time at start plus the time the game
/// has run since.
/// </summary>
public class MyNetworkTime
{
    static MyNetworkTime _instance;
    public static MyNetworkTime Instance { get { return _instance ?? (_instance = new MyNetworkTime()); } }

    readonly DateTime start = DateTime.UtcNow.AddSeconds(-Time.unscaledTime);

    public DateTime GetTimeUTC()
    {
        return start.AddSeconds(Time.unscaledTime);
    }
}
