using UnityEngine;

/// <summary>
/// Picks the music track; the choice is printed.
/// </summary>
public class MusicController
{
    static MusicController _instance;
    public static MusicController instance
    {
        get { return _instance ?? (_instance = new MusicController()); }
    }

    public string musicType = "NORMAL";

    public void SetMusicTypeBATTLE()
    {
        if (musicType == "BATTLE")
            return;
        musicType = "BATTLE";
        Debug.Log("Music: BATTLE");
    }
}
