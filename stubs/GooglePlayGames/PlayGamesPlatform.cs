// Stands in for Google Play Games sign-in (GooglePlayGames.PlayGamesPlatform, BasicApi.PlayGamesClientConfiguration): plain; the player is the engine stand-in's Social.localUser.
namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration config)
		{
		}

		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		// No Google session is held here; Social.localUser keeps its state.
		public void SignOut()
		{
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}
