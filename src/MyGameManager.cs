using UnityEngine;

/// <summary>
/// The player's settings, each kept in PlayerPrefs under its own name.
/// </summary>
public static class MyGameManager
{
    public const int MinCameraSesitivity = 1;
    public const int MaxCameraSesitivity = 10;
    public const int MinCameraDistance = 100;
    public const int MaxCameraDistance = 500;

    public static float musicVolume
    {
        get { return PlayerPrefs.GetFloat("musicVolume", 1f); }
        set { PlayerPrefs.SetFloat("musicVolume", value); }
    }

    public static float soundVolume
    {
        get { return PlayerPrefs.GetFloat("soundVolume", 1f); }
        set { PlayerPrefs.SetFloat("soundVolume", value); }
    }

    public static int cameraSesitivity
    {
        get { return PlayerPrefs.GetInt("cameraSesitivity", 5); }
        set { PlayerPrefs.SetInt("cameraSesitivity", value); }
    }

    /// <summary>
    /// The camera's view distance on land.
    /// </summary>
    public static float cameraDistance
    {
        get { return PlayerPrefs.GetFloat("cameraDistance", 300f); }
        set { PlayerPrefs.SetFloat("cameraDistance", value); }
    }

    public static bool autoTarget
    {
        get { return PlayerPrefs.GetInt("autoTarget", 1) == 1; }
        set { PlayerPrefs.SetInt("autoTarget", value ? 1 : 0); }
    }

    /// <summary>
    /// 0 energy saving, 1 normal, 2 shadows.
    /// </summary>
    public static int qualityLevel
    {
        get { return PlayerPrefs.GetInt("qualityLevel", 1); }
        set { PlayerPrefs.SetInt("qualityLevel", value); }
    }

    /// <summary>
    /// True until the first play's begin (and complete) has been reported.
    /// </summary>
    public static bool firstLaunchBegin
    {
        get { return PlayerPrefs.GetInt("firstLaunchBegin", 1) == 1; }
        set { PlayerPrefs.SetInt("firstLaunchBegin", value ? 1 : 0); }
    }

    public static bool firstLaunchComplete
    {
        get { return PlayerPrefs.GetInt("firstLaunchComplete", 1) == 1; }
        set { PlayerPrefs.SetInt("firstLaunchComplete", value ? 1 : 0); }
    }
}
