// Stand-in for Google Play Games (legacy plugin) PlayGamesPlatform: a local player's leaderboard scores and achievements kept in memory.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public partial class PlayGamesPlatform
    {
        /// <summary>
        /// Setting this changes nothing in this stub; in the plugin it turns on the plugin's debug
        /// logging.
        /// </summary>
        public static bool DebugLogEnabled;

        static PlayGamesPlatform instance;

        /// <summary>Leaderboard id → the local player's score (held by this process; tests may seed it).</summary>
        public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        /// <summary>Achievement id → its progress (tests may seed it).</summary>
        public static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                    instance = new PlayGamesPlatform();
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            Console.WriteLine("[gpgs] InitializeInstance savedGames=" + config.EnableSavedGames);
        }

        public static void Activate()
        {
            Console.WriteLine("[gpgs] Activate");
        }

        /// <summary>
        /// Start, rowCount, collection and timeSpan are only printed, never applied, and a
        /// leaderboard id that was never seeded gives a player score of 0.
        /// </summary>
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            long value;
            scores.TryGetValue(leaderboardId, out value);
            Console.WriteLine("[gpgs] LoadScores " + leaderboardId + " " + start + " " + collection + " " + timeSpan + " → " + value);
            callback(new LeaderboardScoreData { PlayerScore = new Score { value = value } });
        }

        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
        {
            Achievement achievement;
            if (!achievements.TryGetValue(achievementId, out achievement))
                achievements[achievementId] = achievement = new Achievement { id = achievementId };
            achievement.currentSteps += steps;
            if (achievement.totalSteps > 0)
            {
                achievement.percentCompleted = Math.Min(100d, 100d * achievement.currentSteps / achievement.totalSteps);
                achievement.completed = achievement.currentSteps >= achievement.totalSteps;
            }
            Console.WriteLine("[gpgs] IncrementAchievement " + achievementId + " +" + steps + " = " + achievement.currentSteps);
            callback(true);
        }
    }
}
