// Stand-in for Unity's UnityEngine.Application, RuntimePlatform and NetworkReachability (members used
// only): an Android player whose save folder and network state are settings of the host (Headless).
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string _persistentDataPath;

		public static string persistentDataPath
		{
			get
			{
				// The device's app folder is there whenever it is asked for, even after the app deleted it.
				SetPersistentDataPath(_persistentDataPath ?? "save");
				return _persistentDataPath;
			}
		}

		public static NetworkReachability internetReachability
		{
			get { return Headless.InternetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static string identifier { get { return "com.headless.solitaire"; } }

		public static string version { get { return "1.0.0"; } }

		public static bool isPlaying { get { return true; } }

		public static void Quit() { Headless.QuitRequested = true; }

		// Nothing is opened; the url is kept in Headless.LastOpenedURL.
		public static void OpenURL(string url)
		{
			Headless.LastOpenedURL = url;
			Debug.Log("OpenURL " + url);
		}

		internal static void SetPersistentDataPath(string path)
		{
			_persistentDataPath = Path.GetFullPath(path);
			Directory.CreateDirectory(_persistentDataPath);
		}
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2,
	}
}
