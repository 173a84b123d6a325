using UnityEngine;

/// <summary>
/// A sound effect. No audio plays here: play() prints the sound's name.
/// </summary>
public class MySound
{
    public static float volume = 1f;

    public string name;

    public MySound(string name)
    {
        this.name = name;
    }

    public void play()
    {
        if (volume > 0)
            Debug.Log("Sound: " + name);
    }
}
