// Stand-in for the Google Play Games plug-in's PlayGamesPlatform and PlayGamesClientConfiguration
// (the plug-in is not available here). The game configures and activates it, then signs in and
// reports achievements through UnityEngine.Social, which here is a local service: sign-in succeeds
// as a local user.
namespace GooglePlayGames.BasicApi {
	public class PlayGamesClientConfiguration {
		public class Builder {
			public PlayGamesClientConfiguration Build() {
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames {
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform {
		static PlayGamesClientConfiguration configuration;

		public static bool DebugLogEnabled { get; set; }
		// The active platform once Activate has run, else null.
		public static PlayGamesPlatform Instance { get; private set; }

		public PlayGamesClientConfiguration Configuration { get; private set; }

		public static void InitializeInstance(PlayGamesClientConfiguration config) {
			configuration = config;
		}

		// Makes this the platform behind UnityEngine.Social.
		public static PlayGamesPlatform Activate() {
			if (Instance == null)
				Instance = new PlayGamesPlatform();
			Instance.Configuration = configuration != null ? configuration : new PlayGamesClientConfiguration.Builder().Build();
			return Instance;
		}
	}
}
