// Stand-in for Unity's UnityEngine.SystemInfo: describes the headless host machine.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel { get { return "Headless"; } }
		public static string operatingSystem { get { return System.Environment.OSVersion.ToString(); } }
		public static string deviceUniqueIdentifier { get { return "headless-" + System.Environment.MachineName; } }
	}
}
