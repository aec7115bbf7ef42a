// Stand-in for the Google Play Games plugin (namespaces GooglePlayGames, GooglePlayGames.BasicApi,
// GooglePlayGames.Native.PInvoke): activation is accepted, sign-in goes through the stand-in
// UnityEngine.Social (one local player), achievement increments answer on the next frame with whether
// the player is signed in. The remaining types only let src/GooglePlayGames/GPGCallback.cs compile.
using System;
using UnityEngine;

namespace GooglePlayGames
{
	public sealed class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform _instance = new PlayGamesPlatform();

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get { return _instance; }
		}

		public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { }

		public static PlayGamesPlatform Activate()
		{
			return _instance;
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			bool signedIn = Social.localUser.authenticated;
			Headless.Post(() => callback(signedIn));
		}
	}

	public interface TokenClient { }
}

namespace GooglePlayGames.BasicApi
{
	public sealed class PlayGamesClientConfiguration
	{
		public sealed class Builder
		{
			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}

	public enum CommonStatusCodes { Success }

	public sealed class PlayerStats { }
}

namespace GooglePlayGames.Native.PInvoke
{
	public sealed class PlatformConfiguration { }
}
