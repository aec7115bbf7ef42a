// Stand-in for Unity's UnityEngine.AssetBundle, AssetBundleRequest and Caching: headless, no bundle
// format is read, so loading a bundle gives null (Unity's answer for data that is not a bundle)
// and the download cache is always empty.
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		private AssetBundle()
		{
		}

		public static AssetBundle LoadFromFile(string path) { return null; }
		public static AssetBundle LoadFromMemory(byte[] binary) { return null; }

		public Object mainAsset { get { return null; } }
		public bool Contains(string name) { return false; }
		public Object LoadAsset(string name) { return null; }
		public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest { isDone = true, progress = 1f }; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get { return null; } }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
		public static bool IsVersionCached(string url, int version) { return false; }
		public static bool MarkAsUsed(string url, int version) { return false; }
	}
}
