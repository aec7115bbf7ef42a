// Stand-in for the ironSource mediation SDK (global namespace): no ad network here. After init a
// rewarded video is available (onRewardedVideoAvailabilityChangedEvent(true) on the next frame);
// showing it raises opened, rewarded and closed on the following frames. loadInterstitial makes an
// interstitial ready on the next frame (onInterstitialAdReadyEvent); showing it raises opened, show
// succeeded and closed on the following frames and it is not ready again until loaded. Showing what
// is not available raises the show-failed event. Banners do nothing. Events and ad state are cleared
// on Headless.OnReset.
using System;
using System.Reflection;
using UnityEngine;

public sealed class IronSource
{
	static readonly IronSource _agent = new IronSource();

	public static IronSource Agent
	{
		get { return _agent; }
	}

	public void setAdaptersDebug(bool enabled) { }

	public void reportAppStarted() { }

	public void validateIntegration() { }

	public void onApplicationPause(bool isPaused) { }

	public void init(string appKey)
	{
		IronSourceEvents.Init();
	}

	public bool isRewardedVideoAvailable()
	{
		return IronSourceEvents.rewardedAvailable;
	}

	public void showRewardedVideo()
	{
		IronSourceEvents.ShowRewardedVideo();
	}

	public void loadInterstitial()
	{
		IronSourceEvents.LoadInterstitial();
	}

	public bool isInterstitialReady()
	{
		return IronSourceEvents.interstitialReady;
	}

	public void showInterstitial()
	{
		IronSourceEvents.ShowInterstitial();
	}

	// The banner size and position enums are the game's own (src/DataNames.cs), hence Enum here.
	public void loadBanner(Enum size, Enum position) { }

	public void displayBanner() { }

	public void hideBanner() { }
}

public sealed class IronSourceConfig
{
	static readonly IronSourceConfig _instance = new IronSourceConfig();

	public static IronSourceConfig Instance
	{
		get { return _instance; }
	}

	public void setClientSideCallbacks(bool status) { }
}

public sealed class IronSourceError { }

public sealed class IronSourcePlacement { }

public static class IronSourceEvents
{
	internal static bool rewardedAvailable;
	internal static bool interstitialReady;
	static bool _interstitialLoading;

	static IronSourceEvents()
	{
		Headless.OnReset += () =>
		{
			rewardedAvailable = interstitialReady = _interstitialLoading = false;
			foreach (FieldInfo field in typeof(IronSourceEvents).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			{
				if (typeof(Delegate).IsAssignableFrom(field.FieldType)) field.SetValue(null, null);
			}
		};
	}

	public static event Action onInterstitialAdReadyEvent;
	public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
	public static event Action onInterstitialAdShowSucceededEvent;
	public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
	public static event Action onInterstitialAdClickedEvent;
	public static event Action onInterstitialAdOpenedEvent;
	public static event Action onInterstitialAdClosedEvent;
	public static event Action onInterstitialAdRewardedEvent;

	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static event Action onRewardedVideoAdStartedEvent;
	public static event Action onRewardedVideoAdEndedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdClickedEvent;

	public static event Action onBannerAdLoadedEvent;
	public static event Action<IronSourceError> onBannerAdLoadFailedEvent;
	public static event Action onBannerAdClickedEvent;
	public static event Action onBannerAdScreenPresentedEvent;
	public static event Action onBannerAdScreenDismissedEvent;
	public static event Action onBannerAdLeftApplicationEvent;

	// Runs the steps one per frame, starting at the next frame.
	static void Chain(params Action[] steps)
	{
		Chain(steps, 0);
	}

	static void Chain(Action[] steps, int index)
	{
		if (index < steps.Length)
		{
			Headless.Post(() =>
			{
				steps[index]();
				Chain(steps, index + 1);
			});
		}
	}

	internal static void Init()
	{
		Chain(() =>
		{
			rewardedAvailable = true;
			onRewardedVideoAvailabilityChangedEvent?.Invoke(true);
		});
	}

	internal static void ShowRewardedVideo()
	{
		if (!rewardedAvailable)
		{
			Chain(() => onRewardedVideoAdShowFailedEvent?.Invoke(new IronSourceError()));
			return;
		}
		Chain(() => onRewardedVideoAdOpenedEvent?.Invoke(),
			() => onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement()),
			() => onRewardedVideoAdClosedEvent?.Invoke());
	}

	internal static void LoadInterstitial()
	{
		if (interstitialReady || _interstitialLoading) return;
		_interstitialLoading = true;
		Chain(() =>
		{
			_interstitialLoading = false;
			interstitialReady = true;
			onInterstitialAdReadyEvent?.Invoke();
		});
	}

	internal static void ShowInterstitial()
	{
		if (!interstitialReady)
		{
			Chain(() => onInterstitialAdShowFailedEvent?.Invoke(new IronSourceError()));
			return;
		}
		interstitialReady = false;
		Chain(() => onInterstitialAdOpenedEvent?.Invoke(),
			() => onInterstitialAdShowSucceededEvent?.Invoke(),
			() => onInterstitialAdClosedEvent?.Invoke());
	}
}
