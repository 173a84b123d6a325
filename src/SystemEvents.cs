/// <summary>
/// Static shortcuts that raise the system's events through Events.instance.
/// </summary>
public static class SystemEvents
{
    /// <summary>
    /// Raised after each sign-in attempt; listeners read GPGSLogin.authenticated for the result.
    /// </summary>
    public static void GPGSLogin(bool authenticated)
    {
        Events.instance.Raise(new EventGPGSLogin());
    }
}
