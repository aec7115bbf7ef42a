// Stand-in for Unity's UnityEngine.Social and UnityEngine.SocialPlatforms (the Play Games path): no
// game service here. Sign-in succeeds as one local player (id "local-player") when the network is up
// and fails when it is not (a signed-in player stays signed in); score reports answer whether the
// player is signed in; the leaderboard and achievement screens show nothing. Callbacks come on the
// main loop at the start of the next frame. Signed out again on Headless.OnReset.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);

		bool authenticated { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static readonly LocalPlayer _localUser = new LocalPlayer();

		static Social()
		{
			Headless.OnReset += () => _localUser.authenticated = false;
		}

		public static ILocalUser localUser
		{
			get { return _localUser; }
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			bool signedIn = _localUser.authenticated;
			Headless.Post(() => callback(signedIn));
		}

		public static void ShowLeaderboardUI() { }

		public static void ShowAchievementsUI() { }

		sealed class LocalPlayer : ILocalUser
		{
			public bool authenticated { get; set; }

			public string id
			{
				get { return authenticated ? "local-player" : "0"; }
			}

			public void Authenticate(Action<bool> callback)
			{
				Headless.Post(() =>
				{
					authenticated = authenticated || Headless.InternetReachable;
					callback(authenticated);
				});
			}
		}
	}
}
