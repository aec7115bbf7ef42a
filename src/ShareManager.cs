/*
 * Shares text and an image to Facebook, Instagram or Twitter on Android. Each share method stores
 * the caller's callback and source, then checks with the PackageManager that the target app is
 * installed. If it is, the method starts the share and immediately credits and saves the daily
 * mission; if not, it calls back (false, 1). Instagram posting results arrive through
 * OnPostingCompleteAction, and the generic share intent callback is ignored. The event
 * subscriptions made in Init are removed in OnDestroy.
 */
using SA.Common.Pattern;
using System;
using UnityEngine;

public class ShareManager : UnitySingleton<ShareManager> {

    /// <summary>
    /// Callback arguments are success and a code, where 1 means the target app is not installed and
    /// 0 covers every other result.
    /// </summary>
    private Action<bool, int> _action;

    private SHARE_CALL _shareCall;

    private const string _facebookPackage = "com.facebook.katana";
    private const string _twitterPackage = "com.twitter.android";
    private const string _instaPackage = "com.instagram.android";

    protected override void Init()
    {
        AndroidInstagramManager.OnPostingCompleteAction += OnPostingCompleteAction;
        AndroidSocialGate.OnShareIntentCallback += OnShareIntentAction;
    }

    /// <summary>
    /// Adds 1 to the fourth, fifth or sixth daily counter for MENU, TOWER or STAT; any other source
    /// only saves.
    /// </summary>
    private void DailyMissionShareCheck()
    {
        switch(_shareCall)
        {
            case SHARE_CALL.MENU:
                UnitySingleton<AppManager>.Instance.UserDailyMission.UpdateDailyMission2(0, 0, 0, 1, 0, 0, 0, 0, 0);
                break;
            case SHARE_CALL.TOWER:
                UnitySingleton<AppManager>.Instance.UserDailyMission.UpdateDailyMission2(0, 0, 0, 0, 1, 0, 0, 0, 0);
                break;
            case SHARE_CALL.STAT:
                UnitySingleton<AppManager>.Instance.UserDailyMission.UpdateDailyMission2(0, 0, 0, 0, 0, 1, 0, 0, 0);
                break;
        }
        UnitySingleton<AppManager>.Instance.UserInfoSave();
    }

    public void FacebookShare(string title, string content, Texture2D texture, Action<bool, int> action, SHARE_CALL shareCall)
    {
        _shareCall = shareCall;
        _action = action;
        if (IsAppInstalled(_facebookPackage))
        {
            // The mission is credited as soon as the intent starts, not when the post is
            // confirmed.
            AndroidSocialGate.StartShareIntent(title, content, texture, "facebook.katana");
            DailyMissionShareCheck();
        }
        else
            _action(false, 1);
    }

    public void InstarShare(Texture2D texture, string content, Action<bool, int> action, SHARE_CALL shareCall)
    {
        _shareCall = shareCall;
        _action = action;
        if (IsAppInstalled(_instaPackage))
        {
            Singleton<AndroidInstagramManager>.Instance.Share(texture, content);
            DailyMissionShareCheck();
        }
        else
            _action(false, 1);
    }

    public void TwitterShare(string title, string content, Texture2D texture, Action<bool, int> action, SHARE_CALL shareCall)
    {
        _shareCall = shareCall;
        _action = action;
        // Twitter posts get a download line placed before the content.
        content = string.Format("Download : {0}\n{1}", "https://download.example/app", content);
        if(IsAppInstalled(_twitterPackage))
        {
            AndroidSocialGate.StartShareIntent(title, content, texture, "twi");
            DailyMissionShareCheck();
        }
        else
            _action(false, 1);
    }

    private void OnShareIntentAction(bool value, string str)
    {
    }

    /// <summary>
    /// Only Instagram reports a result here, so the Facebook and Twitter callbacks are invoked only
    /// on the not-installed path.
    /// </summary>
    private void OnPostingCompleteAction(InstagramPostResult result)
    {
        switch (result)
        {
            case InstagramPostResult.NO_ERROR:
                _action(true, 0);
                break;
            case InstagramPostResult.APP_NOT_INSTALLED:
                _action(false, 1);
                break;
            default:
                _action(false, 0);
                break;
        }
    }

    /// <summary>
    /// getLaunchIntentForPackage returns null when the package has no launchable activity, and a
    /// Java exception is treated the same way, as not installed.
    /// </summary>
    private bool IsAppInstalled(string package)
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject activity = null;
        try
        {
            activity = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", package);
        }
        catch (Exception)
        {
        }
       
        return activity == null ? false : true;
    }

    private void OnDestroy()
    {
        AndroidInstagramManager.OnPostingCompleteAction -= OnPostingCompleteAction;
        AndroidSocialGate.OnShareIntentCallback -= OnShareIntentAction;
    }
}
