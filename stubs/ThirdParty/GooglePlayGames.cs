// Stand-in for the Google Play Games plugin: activation only keeps its configuration; sign-in goes through Social.localUser, which answers false.
// The remaining types are only named by the plugin's own files copied into src (IClientImpl.cs, Com/Google).
namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;
		static PlayGamesPlatform instance;

		public PlayGamesClientConfiguration configuration;

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			instance = new PlayGamesPlatform { configuration = configuration };
		}

		public static PlayGamesPlatform Activate()
		{
			return instance ?? (instance = new PlayGamesPlatform());
		}
	}

	public interface TokenClient { }
}

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public bool EnableSavedGames;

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

	public enum CommonStatusCodes { }

	public class PlayerStats { }
}

namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration { }
}

namespace Com.Google.Android.Gms.Common.Api
{
	public class Status { }

	public class PendingResult<R> { }

	public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class PlayerStats { }

	public class Stats_LoadPlayerStatsResultObject { }
}
