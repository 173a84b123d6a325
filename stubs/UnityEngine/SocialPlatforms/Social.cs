// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms) as activated by Google Play Games: a local player that signs in.
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static readonly LocalUser localUser = new LocalUser();

        public static void ShowLeaderboardUI()
        {
            // Prints the scores instead of showing the platform's leaderboard screen.
            Console.WriteLine("[gpgs] leaderboards UI: " + string.Join(", ", PlayGamesPlatform.scores.Select(s => s.Key + "=" + s.Value)));
        }

        public static void ShowAchievementsUI()
        {
            Console.WriteLine("[gpgs] achievements UI: " + string.Join(", ", PlayGamesPlatform.achievements.Values.Select(a => a.id + "=" + a.percentCompleted + "%" + (a.completed ? " completed" : ""))));
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Console.WriteLine("[gpgs] LoadAchievements " + PlayGamesPlatform.achievements.Count);
            callback(PlayGamesPlatform.achievements.Values.ToArray<IAchievement>());
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            // Always signs in and reports true, while a real platform can fail or ask the user.
            authenticated = true;
            Console.WriteLine("[gpgs] Authenticate: signed in");
            callback(true);
        }
    }

    public interface IAchievement
    {
        string id { get; }
        bool completed { get; }
        double percentCompleted { get; }
    }

    public class Achievement : IAchievement
    {
        public string id { get; set; }
        public bool completed { get; set; }
        public double percentCompleted { get; set; }
        public int currentSteps;
        // 0 for a one-off achievement; an incremental one is complete at this many steps.
        public int totalSteps;
    }

    public class Score
    {
        public long value;
    }
}
