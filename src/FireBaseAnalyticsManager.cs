/*
 * Sends events to Firebase Analytics, holding the custom event and parameter name strings used
 * elsewhere. FirebaseAnalyticeInit runs once per instance: it enables collection, records "Google"
 * as the sign-up method user property and logs a login event. The other methods are thin wrappers
 * around FirebaseAnalytics.LogEvent and SetUserId.
 */
using Firebase.Analytics;
using UnityEngine;

public class FireBaseAnalyticsManager : UnitySingleton<FireBaseAnalyticsManager>
{
	private bool _isInit;

	/// <summary>
	/// Parameter keys; the _event fields below are event names. All are readonly so callers share
	/// one spelling.
	/// </summary>
	public readonly string _parameterInappItem = "inapp_item";

	public readonly string _parameterLoginKind = "login_kind";

	public readonly string _parameterScreenKind = "screen_kind";

	public readonly string _parameterButtonKind = "button_kind";

	public readonly string _parameterTierUp = "tier_up";

	public readonly string _parameterWave = "wave";

	public readonly string _eventScreen = "screen";

	public readonly string _eventButton = "button_click";

	public readonly string _eventAdCoin = "ad_coin";

	public readonly string _eventAdMeat = "ad_meat";

	public readonly string _eventFreeCoin = "free_coin";

	public readonly string _eventWaveClear = "wave_clear";

	public readonly string _eventContinueGameAd = "game_continueAd";

	public readonly string _eventContinueGameMeat = "game_continueMeat";

	public readonly string _eventInstantItem = "instant_item";

	protected override void Init()
	{
	}

	public void FirebaseAnalyticeInit()
	{
		if (!_isInit)
		{
			FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
			FirebaseAnalytics.SetUserProperty(FirebaseAnalytics.UserPropertySignUpMethod, "Google");
			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
			_isInit = true;
		}
	}

	public void SendSignUpLog(string item, string value)
	{
		// Logs the standard sign-up event with one parameter named item and valued value.
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSignUp, item, value);
	}

	public void SendScreenLog(string item, string value)
	{
		// Logs the custom "screen" event, where item is the parameter name and value the screen.
		FirebaseAnalytics.LogEvent(_eventScreen, item, value);
	}

	public void SendLog(string eventName, Parameter[] param)
	{
		FirebaseAnalytics.LogEvent(eventName, param);
	}

	/// <summary>
	/// Builds four parameters: item id under the custom in-app key, transaction id, currency and
	/// numeric value, and logs them as the standard add-payment-info event rather than a purchase
	/// event.
	/// </summary>
	public void SetPurchaseLog(string itemId, double value, string currency, string transactionId)
	{
		Parameter[] parameters = new Parameter[4]
		{
			new Parameter(_parameterInappItem, itemId),
			new Parameter(FirebaseAnalytics.ParameterTransactionId, transactionId),
			new Parameter(FirebaseAnalytics.ParameterCurrency, currency),
			new Parameter(FirebaseAnalytics.ParameterValue, value)
		};
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventAddPaymentInfo, parameters);
	}

	public void SetUserId(string id)
	{
		FirebaseAnalytics.SetUserId(id);
	}

}
