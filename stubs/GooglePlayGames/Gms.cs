// Stand-in for the Google Play services JNI binding types (namespace Com.Google.Android.Gms.*) that
// the plugin fragments in src/Com/** name. Nothing calls them: empty types, only so those files compile.
namespace Com.Google.Android.Gms.Common.Api
{
	public sealed class Status { }

	public sealed class GoogleApiClient { }

	public interface PendingResult<R> { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public sealed class Stats_LoadPlayerStatsResultObject { }

	public sealed class PlayerStats { }
}
