using UnityEngine;

/// <summary>
/// Sprites from Resources: icons of items, animals and currencies under icon/.
/// </summary>
public static class MyLoad
{
    public static Sprite sprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    public static Sprite GetIcon(string name)
    {
        return sprite("icon/" + name);
    }

    public static Sprite GetIcon(Currency currency)
    {
        return sprite("icon/" + currency);
    }
}
