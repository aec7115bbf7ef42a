// Stand-in for the Adjust SDK (namespace com.adjust.sdk): attribution and revenue events are
// accepted and dropped; nothing is sent or read back.
namespace com.adjust.sdk
{
	public sealed class AdjustEvent
	{
		public AdjustEvent(string eventToken) { }

		public void setRevenue(double amount, string currency) { }
	}

	public static class Adjust
	{
		public static void trackEvent(AdjustEvent adjustEvent) { }
	}
}
