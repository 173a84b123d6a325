/// <summary>
/// The menu's sound effects; each plays through MySound, which prints it.
/// </summary>
public static class MenuSound
{
    public static void TakeScreenshot()
    {
        new MySound("TakeScreenshot").play();
    }
}
