/// <summary>
/// A checked "as": true with the cast value when from is a T, false (to null) otherwise or for null.
/// </summary>
public static class CastHelper
{
    public static bool Cast<T>(object from, out T to) where T : class
    {
        to = from as T;
        return to != null;
    }
}
