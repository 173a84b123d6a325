/// <summary>
/// The dinosaur guide's texts in the current language. Nothing in this build reads the guide, so
/// there is no cache to drop when the language changes.
/// </summary>
public static class DinoBase
{
    public static void Clear()
    {
    }
}
