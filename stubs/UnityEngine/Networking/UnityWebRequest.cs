// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest and DownloadHandlerAssetBundle:
// headless there is no network, so a request is done at once with an error and no content.
namespace UnityEngine.Networking
{
	public class UnityWebRequest : System.IDisposable
	{
		private bool _sent;

		private UnityWebRequest()
		{
		}

		public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
		{
			return new UnityWebRequest();
		}

		public AsyncOperation Send()
		{
			_sent = true;
			return new AsyncOperation { isDone = true, progress = 1f };
		}

		public bool isError { get { return _sent; } }
		public string error { get { return _sent ? "Cannot connect to destination host" : null; } }
		public float downloadProgress { get { return 0f; } }

		public void Dispose()
		{
		}
	}

	public static class DownloadHandlerAssetBundle
	{
		public static AssetBundle GetContent(UnityWebRequest www) { return null; }
	}
}
