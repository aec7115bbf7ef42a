using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Wraps ironSource rewarded video, interstitial and banner ads, and hands the rewarded result to
/// one pending callback.
/// </summary>
public class AdsManager : UnitySingleton<AdsManager>
{
	public static string appKey;
	Action<bool> _action;
	bool _isRewarded = false;

	public bool _isFullBannerShow {get; private set;} = false;
	public bool _isAdShow {get; set;} = false;
	public bool _isAdPlayng {get; private set;} = false;
	bool _isBannerInit = false;
	bool _callPosManager = false;
	bool _isBannerShowingNow = false;
	
	IEnumerator _delayLoadBanner;
	float _fullBannerDelay = 0;
	IEnumerator _waitCompleteAdsProc;

	protected override void Init()
	{
		// nothing
	}

	void Start()
	{
		_fullBannerDelay = Time.time;

		appKey = "YOUR_IRONSOURCE_APP_KEY";

		IronSource.Agent.setAdaptersDebug(false);
		IronSource.Agent.reportAppStarted();
		IronSourceConfig.Instance.setClientSideCallbacks(true);
		IronSource.Agent.validateIntegration();
		IronSource.Agent.init(appKey);

		#region Interstitial API Events 전면배너 API 이벤트
		// Add Interstitial Events 전면배너 광고이벤트 추가 
		IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
		IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
		IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
		IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailEvent;
		IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
		IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
		IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
		IronSourceEvents.onInterstitialAdRewardedEvent += InterstitialAdRewardedEvent;
		#endregion


		#region Rewarded Video API Events 보상형 광고 영상 API 이벤트
		// Add Rewarded Video Events 보상형 광고 영상 이벤트 추가 
		IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
		IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
		IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
		IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
		IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
		IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
		IronSourceEvents.onRewardedVideoAdClickedEvent += RewardedVideoAdClickedEvent;
		#endregion

		#region Banner API Events 배너광고를 위한 이벤트

		// Add Banner Events 배너광고를 위한 이벤트
		IronSourceEvents.onBannerAdLoadedEvent += BannerAdLoadedEvent;
		IronSourceEvents.onBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;
		IronSourceEvents.onBannerAdClickedEvent += BannerAdClickedEvent;
		IronSourceEvents.onBannerAdScreenPresentedEvent += BannerAdScreenPresentedEvent;
		IronSourceEvents.onBannerAdScreenDismissedEvent += BannerAdScreenDismissedEvent;
		IronSourceEvents.onBannerAdLeftApplicationEvent += BannerAdLeftApplicationEvent;
		#endregion
	}

	void OnApplicationPause(bool isPaused)
    {
        IronSource.Agent.onApplicationPause(isPaused);
    }

	public bool ShowAds(Action<bool> action)
	{
		// Only one callback is held at a time; a second ShowAds call replaces the first before it
		// is answered.
		this._action = action;
        this._isRewarded = false;

		// 오프라인 상태일때
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.Ok);
			popup.popupTween = UIPopupTween.Tween;
			popup.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
			popup.PopupText = UnitySingleton<DataManager>.Instance.GetGameText("checkinternet");

			popup.onPopupMessage = (_popupBase) =>
			{
				UIPopupBase.Pop(_popupBase);
			};

			// When offline the callback is answered false at once, and no ad is requested.
			this._action(false);
			this._action = null;
			return false;
		}

		_isAdShow = true;
		_isAdPlayng = true;
		UnitySingleton<AppManager>.Instance.ShowProgress = true;
		IronSource.Agent.showRewardedVideo();

		return true;
	}

	#region RewardedVideo_Callback_functions

	//Invoked when the RewardedVideo ad view has opened.
	//Your Activity will lose focus. Please avoid performing heavy 
	//tasks till the video is closed.
	void RewardedVideoAdOpenedEvent ()
	{
		UnitySingleton<SoundManager>.Instance.VolumeAudio = 0;
	}

	void RewardedVideoAdRewardedEvent (IronSourcePlacement ssp)
	{
		_isRewarded = true;
	}

	//Invoked when the RewardedVideo ad view is about to be closed.
	//Your activity will now regain its focus.
	void RewardedVideoAdClosedEvent ()
	{
		UnitySingleton<SoundManager>.Instance.VolumeAudio = 1;
		// _isAdShow stays true after closing; only the playing flag is cleared.
		_isAdShow = true;
		_isAdPlayng = false;
		// The rewarded callback can arrive after the close callback, so the result waits up to
		// about one second of real time for it before deciding.
		_waitCompleteAdsProc = WaitCompleteAdsProc();
		StartCoroutine(_waitCompleteAdsProc);
	}

	IEnumerator WaitCompleteAdsProc()
	{
		float fs = 0;
		while(!_isRewarded && fs <= 1f)
		{
			// Unscaled time keeps this wait running even if the game's time scale is zero.
			fs += Time.unscaledDeltaTime;
			yield return null;
		}

		if(_isRewarded)
		{
			// 보상 성공
			UnitySingleton<AppManager>.Instance.UserMission.UpdateCount(3,1);
			UnitySingleton<AppManager>.Instance.UserInfoSave();
		}


		// The callback is cleared once answered so a later failure event cannot call it a second
		// time.
		if(_action != null)
		{
			_action(_isRewarded);
			_action = null;
		}
		_isRewarded = false;
		_waitCompleteAdsProc = null;
		UnitySingleton<AppManager>.Instance.ShowProgress = false;

		// This daily mission count and save run for every closed rewarded ad, whether or not it
		// paid out.
		UnitySingleton<AppManager>.Instance.UserDailyMission.UpdateDailyMission2(1,0,0,0,0,0,0,0,0);
		UnitySingleton<AppManager>.Instance.UserInfoSave();
	}

	//Invoked when the RewardedVideo ad started playing.
	void RewardedVideoAdStartedEvent ()
	{
		UnitySingleton<SoundManager>.Instance.VolumeAudio = 0;
	}

	void RewardedVideoAdEndedEvent ()
	{
	}

	void RewardedVideoAdShowFailedEvent (IronSourceError error)
	{
		UnitySingleton<AppManager>.Instance.ShowProgress = false;
		if(_action != null)
		{
			_action(false);
			_action = null;
		}
		UnitySingleton<SoundManager>.Instance.VolumeAudio = 1;
	}

	void RewardedVideoAdClickedEvent (IronSourcePlacement ssp)
	{
	}

	#endregion

	public bool GetAdReady()
	{
		return IronSource.Agent.isRewardedVideoAvailable();
	}

	#region FullBanner
	private void RewardedVideoAvailabilityChangedEvent(bool canShowAd)
	{
	}

	public bool ShowFullBanner()
	{
		if(UnitySingleton<AppManager>.Instance.UserOption.hasNoAdsItem) return false;
		// Interstitials are spaced by a remote-config delay measured from app start or from the
		// last shown one.
		if(Time.time - _fullBannerDelay < UnitySingleton<FirebaseDatabaseManager>.Instance._fullBannerDelay) return false;

		bool _isLoaded = IronSource.Agent.isInterstitialReady();
		if (_isLoaded)
		{
			_isFullBannerShow = true;
			_isAdShow = true;
			_isAdPlayng = true;
			_fullBannerDelay = Time.time;
			IronSource.Agent.showInterstitial();
			return true;
		}
		else
		{
			// If nothing is loaded the call only starts a load, so a later call can succeed.
			IronSource.Agent.loadInterstitial();
			return false;
		}
	}

	public void FullBannerInit()
	{
		IronSource.Agent.loadInterstitial();
	}

	// 전면형 광고 관련 _callbackfunction

	/************* Interstitial AdsAPI *************/
	/**
	 * Invoked when the interstitial ad was loaded succesfully.
	 */
	void InterstitialAdReadyEvent()
	{
	}
	/**
	 *	Invoked when the ad fails to load.
	 */
	void InterstitialAdLoadFailedEvent(IronSourceError error)
	{
		// Reloads straight away after every load failure, with no delay between attempts.
		IronSource.Agent.loadInterstitial();
	}

	void InterstitialAdShowSucceededEvent ()
	{
	}

	/**
	 * Invoked when Interstitial Ad attempt to show but failed.
	 */
	void InterstitialAdShowFailEvent(IronSourceError error)
	{
		IronSource.Agent.loadInterstitial();
	}

	/**
	 * Invoked when the end user clicked on the interstitial ad, for supported networks only.
	 */
	 void InterstitialAdClickedEvent()
	{
	}
	/**
	 * Invoked when the ad was opened and is shown on the screen.
	 */
	void InterstitialAdOpenedEvent()
	{
		UnitySingleton<SoundManager>.Instance.VolumeAudio = 0;
		
	}

	/**
	 * Invoked when the ad is closed and the user is about to return to the application.
	 */
	void InterstitialAdClosedEvent()
	{
		//load interstitial
		IronSource.Agent.loadInterstitial();
		_isFullBannerShow = false;
		_isAdPlayng = false;
		UnitySingleton<SoundManager>.Instance.VolumeAudio = 1;
	}

	void InterstitialAdRewardedEvent ()
	{		
	}
	#endregion

	public void BannerInit()
	{
		// Runs only once; players with the no-ads item are marked done without loading any banner.
		if(_isBannerInit) return;
		if(UnitySingleton<AppManager>.Instance.UserOption.hasNoAdsItem)
		{
			_isBannerInit = true;
			return;
		}

		// Devices over 6.5 inches get the smart banner, smaller ones the standard size.
		if(UnitySingleton<AppManager>.Instance.DeviceDiagonalSizeInInches() > 6.5f)
		{
			IronSource.Agent.loadBanner(IronSourceBannerSize.SMART_BANNER, IronSourceBannerPosition.TOP);
			// Loaded hidden; BannerAdLoadedEvent shows it only once _callPosManager is set.
			IronSource.Agent.hideBanner();
		}
		else
		{
			IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, IronSourceBannerPosition.TOP);
			IronSource.Agent.hideBanner();
		}

		_isBannerInit = true;
	}

	#region Banner Ad

	//Invoked once the banner has loaded
	void BannerAdLoadedEvent()
	{
		// Shows the banner only once, and never to players with the no-ads item.
		if(_callPosManager && !_isBannerShowingNow && !UnitySingleton<AppManager>.Instance.UserOption.hasNoAdsItem)
		{
			IronSource.Agent.displayBanner();
			_isBannerShowingNow = true;
		}

		if(_delayLoadBanner != null)
		{
			StopCoroutine(_delayLoadBanner);
			_delayLoadBanner = null;
		}
	}
	//Invoked when the banner loading process has failed.
	void BannerAdLoadFailedEvent(IronSourceError error)
	{
        // Only one delayed retry is pending at a time, so repeated failures do not stack up
        // retries.
        if (_delayLoadBanner == null)
        {
            _delayLoadBanner = DelayLoadBanner();
            StartCoroutine(_delayLoadBanner);
        }
    }
	// Invoked when end user clicks on the banner ad
	void BannerAdClickedEvent()
	{
	}
	//Notifies the presentation of a full screen content following user click
	void BannerAdScreenPresentedEvent()
	{
	}
	//Notifies the presented screen has been dismissed
	void BannerAdScreenDismissedEvent()
	{
	}
	//Invoked when the user leaves the app
	void BannerAdLeftApplicationEvent()
	{
	}

	void _bannerView_OnAdOpening(object sender, EventArgs e)
	{
		_isBannerShowingNow = true;
	}

	IEnumerator DelayLoadBanner()
	{
		float fs = 0;
		// Scaled time, so this 30 second wait stops while the game's time scale is zero.
		while(fs < 30)
		{
			fs += UnityEngine.Time.deltaTime;
			yield return null;
		}
		_delayLoadBanner = null;
		if(UnitySingleton<AppManager>.Instance.DeviceDiagonalSizeInInches() > 6.5f)
		{
			IronSource.Agent.loadBanner(IronSourceBannerSize.SMART_BANNER, IronSourceBannerPosition.TOP);
		}
		else
		{
			IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, IronSourceBannerPosition.TOP);
		}
	}


	#endregion
}
