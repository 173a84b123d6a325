// Stand-in for Google Play Games (legacy plugin) GooglePlayGames.BasicApi: client configuration, leaderboard query options and results.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            bool savedGames;

            public Builder EnableSavedGames()
            {
                savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { EnableSavedGames = savedGames };
            }
        }
    }

    /// <summary>
    /// Only the member in use is kept, with the plugin's value; the plugin also offers TopScores.
    /// </summary>
    public enum LeaderboardStart
    {
        PlayerCentered = 2
    }

    public enum LeaderboardCollection
    {
        Public = 1
    }

    public enum LeaderboardTimeSpan
    {
        AllTime = 3
    }

    public class LeaderboardScoreData
    {
        public Score PlayerScore;
    }
}
