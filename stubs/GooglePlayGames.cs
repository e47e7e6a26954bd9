// Stand-in for the Google Play Games plug-in, written from its callers in the game code; it only records that it was configured.
namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;

        public static PlayGamesClientConfiguration Configuration { get; private set; }

        public static bool Activated { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Configuration = configuration;
        }

        /// <summary>
        /// Only sets Activated here; the real plug-in also makes itself Unity's Social.Active
        /// platform.
        /// </summary>
        public static void Activate()
        {
            Activated = true;
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool SavedGamesEnabled { get; private set; }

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
                return new PlayGamesClientConfiguration { SavedGamesEnabled = savedGames };
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
}

namespace GoogleMobileAds.Api
{
}
