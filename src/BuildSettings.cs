using System;
using Stubs;

/// <summary>
/// The build's configuration, read from the settings Market, IsFree, IsDebug and AppodealAppKey.
/// </summary>
public static class BuildSettings
{
    public static TargetMarket Market { get { return (TargetMarket)Enum.Parse(typeof(TargetMarket), StandInSettings.Get("Market", "GOOGLE"), true); } }

    public static bool isFree { get { return bool.Parse(StandInSettings.Get("IsFree", "true")); } }

    public static bool isDebug { get { return bool.Parse(StandInSettings.Get("IsDebug", "false")); } }

    public static string AppodealAppKey { get { return StandInSettings.Get("AppodealAppKey", "placeholder-appodeal-app-key"); } }
}
