/*
 * Wraps Unity's Social API with Google Play Games as its backend. InitSocialManager activates the
 * platform once, and later Social calls route to it. Sign-in is attempted only when a network is
 * reachable. The leaderboard and achievement screens sign in first and open themselves after a
 * successful sign-in. Score reports and achievement increments are skipped without notice when
 * offline or signed out.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;

using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SocialManager : UnitySingleton<SocialManager> {

    public const string GOOGLE_LEADERBOARD_BEST_COIN = "YOUR_LEADERBOARD_ID_BEST_COIN";
    public const string GOOGLE_LEADERBOARD_BEST_WINNING_STREAK = "YOUR_LEADERBOARD_ID_BEST_WINNING_STREAK";

    public const string IOS_LEADERBOARD_BEST_COIN = "bestCoin";
    public const string IOS_LEADERBOARD_BEST_WINNING_STREAK = "winsInarow";

    private bool _isInit;

    public bool IsLogin
    {
        get
        {
            return Social.localUser.authenticated;
        }
    }

    public string UserID
    {
        get
        {
            return Social.localUser.id;
        }
    }

    protected override void Init()
    {
    }

    /// <summary>
    /// The _isInit guard keeps repeated calls from reinitializing the platform.
    /// </summary>
    public void InitSocialManager()
    {
        if (_isInit)
            return;

        PlayGameInit();

        _isInit = true;
    }

    private void PlayGameInit()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = false;
        // Activate makes PlayGamesPlatform the Social.Active platform, which IsLogin, SignIn and
        // ReportScore rely on.
        PlayGamesPlatform.Activate();
    }

    private void GamcenterInit()
    {
    }

    public void SignIn(Action<bool> action)
    {
        // With no carrier or local network, the callback gets false at once and no authentication
        // is attempted.
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaCarrierDataNetwork:
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                break;
            default:
                action(false);
                return;
        }

        Social.localUser.Authenticate(action);
    }

    public void ShowLeaderBoard()
    {
        if(!IsLogin)
        {
            // After a successful sign-in IsLogin is true, so the retry opens the UI instead of
            // signing in again. A failed sign-in shows nothing.
            SignIn((bool value) =>
            {
                if (value)
                    ShowLeaderBoard();
            });
            return;
        }

        Social.ShowLeaderboardUI();
    }

    public void ShowAchivement()
    {
        if (!IsLogin)
        {
            SignIn((bool value) =>
            {
                if (value)
                    ShowAchivement();
            });
            return;
        }

        Social.ShowAchievementsUI();
    }

    /// <summary>
    /// The score is sent only when online and signed in, and its success result is ignored.
    /// </summary>
    public void ReportScore(long score, string leaderBoardId)
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaCarrierDataNetwork:
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                break;
            default:
                return;
        }

        string string_GLB_id = leaderBoardId;
        if (IsLogin)
        {
            Social.ReportScore(score, string_GLB_id, (success) =>
            {
            });
        }
    }

    /// <summary>
    /// When not signed in, the callback is never invoked.
    /// </summary>
    public void IncrementAchievement(string achieveId, int step, Action<bool> action)
    {
        if (IsLogin)
        {
            PlayGamesPlatform.Instance.IncrementAchievement(achieveId, step, action);
        }
    }

    public void UnlockAchievement(int id, double step, Action<bool> action)
    {
    }

    public void UnlockAchievement(int id, Action<bool> action)
    {
    }

    public void IncrementAchievement(int id, double progress, Action<bool> action)
    {
    }
}
