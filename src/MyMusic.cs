using UnityEngine;

/// <summary>
/// Background music switch. No audio plays here: the changes are printed.
/// </summary>
public static class MyMusic
{
    public static float volume = 1f;
    public static bool stopped;

    public static void stopAll()
    {
        stopped = true;
        Debug.Log("Music: stopped");
    }

    public static void resumeAll()
    {
        stopped = false;
        Debug.Log("Music: resumed");
    }
}
