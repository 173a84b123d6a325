/// <summary>
/// The game's start-up: Init loads the data collections, starts the analytics session and the ads.
/// pause is set while an ad or the share screen covers the game; fullMenu while a full-screen menu
/// is open.
/// </summary>
public class MApplication
{
    public static bool pause;
    public static bool fullMenu;

    static MApplication _instance;
    public static MApplication instance { get { return _instance ?? (_instance = new MApplication()); } }

    public void Init()
    {
        ParseObjects.instance.LoadCollections();
        MyAnalytics.StartSession();
        MyAppodeal.instance.Init();
    }
}
