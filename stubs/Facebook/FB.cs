// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): no Facebook here. Init answers
// at once on the next frame; login succeeds as one local player (user id "local-player") when the
// network is up and fails with an error when it is not; the Graph API answers "/me" with that player
// and accepts posts. Callbacks come on the main loop at the start of the next frame. The login lasts
// until LogOut or Headless.OnReset.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST }

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult { }

	public interface IGraphResult : IResult { }

	public sealed class AccessToken
	{
		internal AccessToken(string userId, string tokenString)
		{
			UserId = userId;
			TokenString = tokenString;
		}

		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; private set; }

		public string TokenString { get; private set; }
	}

	public static class FB
	{
		const string LocalUserId = "local-player";
		const string LocalUserName = "Local Player";

		static FB()
		{
			Headless.OnReset += () => AccessToken.CurrentAccessToken = null;
		}

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			Headless.Post(() => onInitComplete());
		}

		public static void ActivateApp() { }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Headless.Post(() =>
			{
				Result result = new Result();
				if (Headless.InternetReachable)
				{
					AccessToken.CurrentAccessToken = new AccessToken(LocalUserId, "local-access-token");
					result.ResultDictionary["user_id"] = LocalUserId;
				}
				else
				{
					result.Error = "The network is not reachable.";
				}
				callback(result);
			});
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData = null)
		{
			Headless.Post(() =>
			{
				Result result = new Result();
				if (!Headless.InternetReachable || !IsLoggedIn || !query.StartsWith("/me"))
				{
					result.Error = !Headless.InternetReachable ? "The network is not reachable." : !IsLoggedIn ? "No access token." : "Unknown path.";
				}
				else if (method == HttpMethod.GET)
				{
					result.ResultDictionary["id"] = LocalUserId;
					result.ResultDictionary["name"] = LocalUserName;
				}
				else
				{
					result.ResultDictionary["success"] = true;
				}
				if (callback != null)
				{
					callback(result);
				}
			});
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		sealed class Result : ILoginResult, IGraphResult
		{
			public string Error { get; set; }

			public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
		}
	}
}
