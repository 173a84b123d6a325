/// <summary>
/// Thin wrapper over the Firebase Analytics SDK; collection can be switched only after Init.
/// </summary>
public static class FirebaseAnalytics
{
    private static bool isInit;

    public static void Init()
    {
        isInit = true;
    }

    public static void SetEnabled(bool value)
    {
        if (!isInit)
            return;

        Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(value);
    }
}
