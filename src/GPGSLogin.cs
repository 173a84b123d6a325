/*
 * Wraps Google Play Games behind static members and keeps several player counters in PlayerPrefs
 * under "GPGS" keys. Start runs Init on every market except AMAZON. Init configures and activates
 * the platform and then logs in. After a successful login, the callback can pull the player's
 * leaderboard scores and achievement progress to raise the local counters. It then raises
 * SystemEvents.GPGSLogin. The show-UI methods and IncrementAchievement act only while the local
 * user is authenticated.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Linq;
using System.Collections.Generic;
using Survival;
using Survival.Building;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GPGSLogin : MonoBehaviour
{
    #region Data

    /// <summary>
    /// Gates the extra log lines in the result callbacks and in IncrementAchievement. It starts
    /// false.
    /// </summary>
    static bool isLoging = false;

    #region Public

    /// <summary>
    /// Read live from Social.localUser on each access rather than cached, so it reflects the
    /// platform's current sign-in state.
    /// </summary>
    public static bool authenticated { get { return Social.localUser.authenticated; } }

    /// <summary>
    /// Each counter setter writes and flushes PlayerPrefs at once, then calls its matching Update
    /// hook. A value raised by a leaderboard load goes through the same path.
    /// </summary>
    public static int Deads
    {
        get { return PlayerPrefs.GetInt("GPGSDeads", 0); }
        set
        {
            PlayerPrefs.SetInt("GPGSDeads", value);
            PlayerPrefs.Save();
            UpdateDeads();
        }
    }

    public static int Kills
    {
        get { return PlayerPrefs.GetInt("GPGSKills", 0); }
        set
        {
            PlayerPrefs.SetInt("GPGSKills", value);
            PlayerPrefs.Save();
            UpdateKills();
            UpdateAchivmentKills();
        }
    }

    public static int Builds
    {
        get { return PlayerPrefs.GetInt("GPGSBuilds", 0); }
        set
        {
            PlayerPrefs.SetInt("GPGSBuilds", value);
            PlayerPrefs.Save();
            UpdateBuilds();
        }
    }

    public static int CraftItem
    {
        get { return PlayerPrefs.GetInt("GPGSCraftItem", 0); }
        set
        {
            PlayerPrefs.SetInt("GPGSCraftItem", value);
            PlayerPrefs.Save();
            UpdateCraftItem();
        }
    }

    /// <summary>
    /// Stored as a long through PlayerPrefsX, unlike the other counters, which use PlayerPrefs
    /// ints.
    /// </summary>
    public static long TimeM
    {
        get { return PlayerPrefsX.GetLong("GPGSTimeM", 0); }
        set
        {
            PlayerPrefsX.SetLong("GPGSTimeM", value);
            PlayerPrefs.Save();
            UpdateTime();
        }
    }

    public static int Day
    {
        get { return PlayerPrefs.GetInt("GPGSDay", 0); }
        set
        {
            PlayerPrefs.SetInt("GPGSDay", value);
            PlayerPrefs.Save();
            UpdateDay();
            UpdateAchivmentDay();
        }
    }

    public static int LaunchGame
    {
        get { return PlayerPrefs.GetInt("GPGSLaunchGame", 0); }
        set
        {
        }
    }

    public static int TameAnimals
    {
        get { return PlayerPrefs.GetInt("GPGSTameAnimals", 0); }
        set
        {
        }
    }

    public static int TameAnimalsId
    {
        get { return PlayerPrefs.GetInt("GPGSTameAnimalsId", 0); }
        set
        {
        }
    }

    public static int BuyItem
    {
        get { return PlayerPrefs.GetInt("GPGSBuyItem", 0); }
        set
        {
        }
    }

    public static int ShootCount
    {
        get { return PlayerPrefs.GetInt("GPGSShootCount", 0); }
        set
        {
        }
    }
    #endregion

    #endregion

    private void Start()
    {
        if (BuildSettings.Market != TargetMarket.AMAZON) Init();
    }

    #region Test

    public void BtnShowLeaderboardUI()
    {
        ShowLeaderboardUI();
    }

    public void BtnShowAchivmentUI()
    {
        ShowAchivmentUI();
    }

    #endregion

    #region INIT

    /// <summary>
    /// InitializeInstance must run before Activate so the saved-games configuration applies.
    /// Activate installs Play Games as Social.Active, which is what routes the Social.* calls in
    /// this class to Google Play.
    /// </summary>
    private static void Init()
    {
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();

        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        GooglePlayGames.PlayGamesPlatform.Activate();
        Login();
    }

    #endregion

    #region Authenticate

    public static void Login()
    {
        MyDebug.Log("GPGS Login");
        MyAppodeal.SetShow(true);
        Social.localUser.Authenticate(AuthenticateCallBack);
    }

    /// <summary>
    /// A failed login still raises SystemEvents.GPGSLogin, with false, so listeners hear both
    /// outcomes. The score and achievement loads run only while the stored LaunchGame count is 0.
    /// </summary>
    private static void AuthenticateCallBack(bool authenticated)
    {
        if (authenticated)
        {
            if (LaunchGame == 0)
            {
                LoadLeaderboards();
                LoadAchivments();
            }

            LaunchGame++;
        }

        SystemEvents.GPGSLogin(authenticated);
    }

    #endregion

    #region Leaderboard
    /// <summary>
    /// When not signed in, this starts a login and returns without showing anything, so the caller
    /// must ask again after authentication succeeds.
    /// </summary>
    public static void ShowLeaderboardUI()
    {
        MyDebug.Log("GPGS ShowLeaderboardUI");

        if (!authenticated)
        {
            Login();
            return;
        }

        WorldEvents.EventStartLoading();
        MyAppodeal.SetShow(true);
        Social.ShowLeaderboardUI();
    }

    private static void UpdateDeads()
    {
        if (!authenticated) return;
    }

    private static void UpdateKills()
    {
        if (!authenticated) return;
    }

    private static void UpdateBuilds()
    {
        if (!authenticated) return;
    }

    private static void UpdateCraftItem()
    {
        if (!authenticated) return;
    }

    private static void UpdateTime()
    {
        if (!authenticated) return;
    }

    private static void UpdateDay()
    {
        if (!authenticated) return;
    }

    private static void UpdateLeaderboardCallBack(bool result)
    {
        if (isLoging) MyDebug.Log("Leaderboard ReportScore is " + result);
    }

    #region Loads


    /// <summary>
    /// Starts six independent asynchronous requests whose callbacks may arrive in any order. Each
    /// callback touches only its own counter key.
    /// </summary>
    static void LoadLeaderboards()
    {
        LoadDeads();
        LoadKills();
        LoadBuilds();
        LoadCraftItem();
        LoadTimeM();
        LoadDay();
    }

    static void LoadDeads()
    {
        // Each load asks for one player-centred all-time score and writes it back through the
        // setter when the server has one above the local value, which is never lowered.
        GooglePlayGames.PlayGamesPlatform.Instance.LoadScores("YOUR_LEADERBOARD_DEADS_ID", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, data => { if (data.PlayerScore != null && data.PlayerScore.value > Deads) Deads = (int)data.PlayerScore.value; });
    }

    static void LoadKills()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.LoadScores("YOUR_LEADERBOARD_KILLS_ID", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, data => { if (data.PlayerScore != null && data.PlayerScore.value > Kills) Kills = (int)data.PlayerScore.value; });
    }

    static void LoadBuilds()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.LoadScores("YOUR_LEADERBOARD_BUILDS_ID", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, data => { if (data.PlayerScore != null && data.PlayerScore.value > Builds) Builds = (int)data.PlayerScore.value; });
    }

    static void LoadCraftItem()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.LoadScores("YOUR_LEADERBOARD_CRAFT_ITEM_ID", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, data => { if (data.PlayerScore != null && data.PlayerScore.value > CraftItem) CraftItem = (int)data.PlayerScore.value; });
    }

    static void LoadTimeM()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.LoadScores("YOUR_LEADERBOARD_PLAYING_TIME_ID", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, data => { if (data.PlayerScore != null && data.PlayerScore.value > TimeM) TimeM = (int)data.PlayerScore.value; });
    }

    static void LoadDay()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.LoadScores("YOUR_LEADERBOARD_DAYS_ID", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, data => { if (data.PlayerScore != null && data.PlayerScore.value > Day) Day = (int)data.PlayerScore.value; });
    }
    #endregion

    #endregion

    #region Achivments

    #region Show

    /// <summary>
    /// Follows the same pattern as ShowLeaderboardUI: if the user is not authenticated, it logs in
    /// and returns; otherwise it shows the platform's achievements screen.
    /// </summary>
    public static void ShowAchivmentUI()
    {
        MyDebug.Log("GPGS ShowAchivmentUI");

        if (!authenticated)
        {
            Login();
            return;
        }

        WorldEvents.EventStartLoading();
        MyAppodeal.SetShow(true);

        Social.ShowAchievementsUI();
    }

    #endregion

    private static void UpdateAchivmentLaunchGame()
    {
    }

    public static void NewTameAnimals(int id)
    {
    }

    private static void UpdateAchivmentTameAnimals()
    {
    }

    private static void UpdateAchivmentTameAnimalsId()
    {
    }

    private static void UpdateAchivmentBuyItem()
    {
    }

    private static void UpdateAchivmentKills()
    {
    }

    private static void UpdateAchivmentDay()
    {
    }

    public static void UpdateAchivmentResourcesTypeCount(int type, int count)
    {
        // Logs through UnityEngine.Debug directly, whatever the value of isLoging.
        UnityEngine.Debug.Log("UpdateAchivmentResourcesTypeCount " + type + " " + count);
    }

    private static void Collect5LayingEggsReward()
    {
    }

    private static void Collect15LayingEggsReward()
    {
    }

    private static void Collect30LayingEggsReward()
    {
    }

    private static void Collect50LayingEggsReward()
    {
    }

    public static void UpdateAchivmentKillsTypeCount(int type, int count)
    {
    }

    public static void UpdateAchivmentCreateItem(Dictionary<string, int> CreateDict)
    {
    }

     public static void UpdateAchivmentGetDamage()
    {
    }

    public static void UpdateAchivmentBuilder(Vector3 pos)
    {
    }

    private static void UpdateAchivmentShootCount()
    {
    }

    public static void UpdateAchivmentKillsThisBow()
    {
    }

    public static void UpdateAchivmentSetSavePoint()
    {
    }

    #region Function

    private static void ReportProgress(string achievementId, string achievementName)
    {
    }

    /// <summary>
    /// Sends the platform only the whole steps gained since the last confirmed report, kept per
    /// achievement under "IncrementAchievement_" plus the id. Steps above maxStep are clamped
    /// first. For example, with maxStep 10, stored 3 and steps 7.6, it sends int(4.6) = 4 and
    /// stores 7.6 on success. With steps 12 and stored 6, steps becomes 10, it sends 4, runs
    /// RewardAction and stores 10. Any later call then yields 0 and returns, so the reward cannot
    /// fire twice.
    /// </summary>
    private static void IncrementAchievement(string achievementId, float steps, float maxStep, string achievementName, System.Action RewardAction = null)
    {
        if (isLoging) MyDebug.Log("IncrementAchievement " + achievementName + " " + achievementId + " " + steps + " " + maxStep);

        if (!authenticated) return;

        if (steps > maxStep) steps = maxStep;

        string key = "IncrementAchievement_" + achievementId;
        float oldStep = PlayerPrefs.GetFloat(key, 0);

        int newStep = (int)(steps - oldStep);

        if (newStep <= 0) return;
        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(achievementId, newStep, (bool result) =>
        {
            if (isLoging) MyDebug.Log("Achivment IncrementAchievement is " + result);
            if (result)
            {
                if (steps == maxStep && RewardAction != null) RewardAction();
                // Stored only after the platform confirms. After a failed call the old value
                // stays, and the next call resends the whole gap.
                PlayerPrefs.SetFloat(key, steps);
                PlayerPrefs.Save();
            }
        });
    }

    /// <summary>
    /// Returns the recorded count for name capped at max, or 0 when the key is absent; for example
    /// {"Axe":7} with max 5 gives 5. CreateDict must not be null.
    /// </summary>
    private static int GetCountCreateItem(Dictionary<string, int> CreateDict, string name, int max)
    {
        if (CreateDict.ContainsKey(name)) return Mathf.Min(CreateDict[name], max);
        return 0;
    }

    private static bool FindBlockIds(List<BuildBlock> blocks, int id)
    {
        return FindBlockIds(blocks, new int[] { id });
    }

    /// <summary>
    /// True only when every id matches at least one block's typeId; for example, ids {2,5} with
    /// blocks of types 2 and 3 give false. An empty ids array gives true.
    /// </summary>
    private static bool FindBlockIds(List<BuildBlock> blocks, int[] ids)
    {
        foreach (var id in ids)
            if (blocks.Find(block => block.typeId == id) == null)
                return false;
        return true;
    }
    #endregion

    #region Loads

    /// <summary>
    /// Converts each achievement's platform state into a local counter and only ever raises a
    /// counter, never lowers it. Ids not listed in the switch are ignored.
    /// </summary>
    static void LoadAchivments()
    {
        Social.LoadAchievements((IAchievement[] data) =>
        {
            foreach (IAchievement achievement in data)
            {
                int count = 0;
                switch (achievement.id)
                {
                    case "YOUR_ACHIEVEMENT_ID_1":
                        if (achievement.completed && LaunchGame < 1) LaunchGame = 1;
                        break;
                    case "YOUR_ACHIEVEMENT_ID_2":
                        if (achievement.completed && LaunchGame < 2) LaunchGame = 2;
                        break;
                    case "YOUR_ACHIEVEMENT_ID_3":
                        if (achievement.completed && TameAnimals < 1) TameAnimals = 1;
                        break;
                    case "YOUR_ACHIEVEMENT_ID_4":
                        // Turns the percentage into whole units of a 5-step goal, truncating: 60%
                        // gives 3, and 99% gives int(4.95) = 4.
                        count = (int)(achievement.percentCompleted / 100d * 5);
                        if (TameAnimals < count) TameAnimals = count;
                        break;
                    case "YOUR_ACHIEVEMENT_ID_5":
                        // Same as above with a 15-step goal, so 50% gives int(7.5) = 7.
                        count = (int)(achievement.percentCompleted / 100d * 15);
                        if (TameAnimalsId < count) TameAnimalsId = count;
                        break;
                    case "YOUR_ACHIEVEMENT_ID_6":
                        if (achievement.completed && BuyItem < 1) BuyItem = 1;
                        break;
                }
            }
        });
    }

    #endregion


    #endregion

}
