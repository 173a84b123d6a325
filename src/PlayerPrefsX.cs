using UnityEngine;

/// <summary>
/// A long kept in PlayerPrefs as two ints, key_lowBits and key_highBits.
/// </summary>
public static class PlayerPrefsX
{
    public static long GetLong(string key, long defaultValue)
    {
        if (!PlayerPrefs.HasKey(key + "_lowBits"))
            return defaultValue;
        return ((long)PlayerPrefs.GetInt(key + "_highBits") << 32) | (uint)PlayerPrefs.GetInt(key + "_lowBits");
    }

    public static void SetLong(string key, long value)
    {
        PlayerPrefs.SetInt(key + "_lowBits", (int)value);
        PlayerPrefs.SetInt(key + "_highBits", (int)(value >> 32));
    }
}
