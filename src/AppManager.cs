using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The app root and owner of the save data. UserInfo (items, options, records, cooking, missions,
/// events) is loaded when the instance is made and written with UserInfoSave; the sync account
/// (UserSystem) is kept apart with UserSystemSave, so a cloud copy of UserInfo never replaces it.
/// Both are stored through DataManager's encrypted prefs files. Changes of coin, star and language
/// are announced to the app-event callbacks.
/// </summary>
public class AppManager : UnitySingleton<AppManager>
{
    private const string UserInfoKey = "UserInfo";
    private const string UserSystemKey = "UserSystem";

    // The deck every player owns from the start (CARD_DECK_KIND.BASIC).
    private const int BasicCardDeck = (int)CARD_DECK_KIND.BASIC;

    private const int LocalNotiId = 1;
    // The reminder comes one day after it is turned on.
    private const int LocalNotiTime = 24 * 60 * 60;

    private static event Action<AppEventType> _appEvent;
    private static AppLanguage _language;

    private bool _showProgress;
    private UIPopupBase _progressPopup;

    public UserInfoData UserInfo { get; private set; }
    public UserSystemData UserSystem { get; private set; }

    public UserItemData UserItem => UserInfo.item;
    public UserOptionData UserOption => UserInfo.option;
    public UserPlayData UserPlay => UserInfo.playData;
    public UserCookData UserCook => UserInfo.cookData;
    public UserMainMissionData UserMission => UserInfo.mainMission;
    public UserDailyMissionData UserDailyMission => UserInfo.dailyMission;
    public UserEventData UserEvent => UserInfo.eventData;

    public DateTime Now => DateTime.Now;
    public DateTime NowUTC => DateTime.UtcNow;

    /// <summary>
    /// Time.time at the last play-time count (UserMainMissionData.SetAppRunningTime).
    /// </summary>
    public float AppRunningTime { get; set; }

    public bool _isIphoneX = false;
    // True until the first lobby entry after launch has run.
    public bool _isFirstCallLobby = true;
    // Set when the first daily missions are made, so the mission popup shows once for them.
    public bool _isFirstCallDailyMission = false;
    public string MarketUrl { get; private set; }
    public string _ageofsolitaireUrl = "https://apps.example/details?id=com.example.ageofsolitaire";

    #region App

    protected override void Init()
    {
        AppRunningTime = Time.time;

        UserInfoLoad();

        string systemJson = DataManager.GetPrefsDataString(UserSystemKey);
        UserSystem = systemJson != null ? JsonHelper.DeserializeObject<UserSystemData>(systemJson) : new UserSystemData();

        SetUserSoundVolume();
    }

    /// <summary>
    /// The language of every text; LanguageCode is its column in the text tables. Setting it makes
    /// every UILocaleText read its text again and sends FontChange.
    /// </summary>
    public static AppLanguage Language
    {
        get { return _language; }
        set
        {
            _language = value;
            UILocaleText.OnAppFontChangeEvent();
            AppEventMessage(AppEventType.FontChange);
        }
    }

    public static int LanguageCode => (int)_language;

    public static void AddAppEventCallabck(Action<AppEventType> callback)
    {
        _appEvent += callback;
    }

    public static void RemoveAppEventCallback(Action<AppEventType> callback)
    {
        _appEvent -= callback;
    }

    public static void AppEventMessage(AppEventType eventType)
    {
        if (_appEvent != null)
        {
            _appEvent(eventType);
        }
    }

    public static void SetTimeScale(float timeScale)
    {
        Time.timeScale = timeScale;
    }

    public static bool IsNetworkConnected()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// True shows the progress popup (UIPopupProgress, which the back key does not close) until it
    /// is set false again.
    /// </summary>
    public bool ShowProgress
    {
        get { return _showProgress; }
        set
        {
            // Set first: the popup's loops run while this reads true.
            _showProgress = value;
            if (value && _progressPopup == null)
            {
                _progressPopup = UIPopupBase.Push("ui_popup_progress");
                _progressPopup.IsKeyBackUsed = false;
            }
            else if (!value && _progressPopup != null)
            {
                UIPopupBase.Pop(_progressPopup);
                _progressPopup = null;
            }
        }
    }

    public void SetMarketUrl(string url)
    {
        MarketUrl = url;
    }

    public void SetFirstCallLobby()
    {
        _isFirstCallLobby = false;
    }

    public void SetFirstDailyMissionCall(bool value)
    {
        _isFirstCallDailyMission = value;
    }

    public float DeviceDiagonalSizeInInches()
    {
        float width = Screen.width / Screen.dpi;
        float height = Screen.height / Screen.dpi;
        return Mathf.Sqrt(width * width + height * height);
    }

    #endregion

    #region Save data

    public void UserInfoSave()
    {
        DataManager.SetPrefsDataString(UserInfoKey, JsonHelper.SerializeObject(UserInfo));
    }

    public void UserSystemSave()
    {
        DataManager.SetPrefsDataString(UserSystemKey, JsonHelper.SerializeObject(UserSystem));
    }

    private void UserInfoLoad()
    {
        string json = DataManager.GetPrefsDataString(UserInfoKey);
        UserInfoLoadData(json != null ? JsonHelper.DeserializeObject<UserInfoData>(json) : new UserInfoData());
    }

    /// <summary>
    /// Makes data the user data (a saved or cloud copy). Blocks it lacks get a new player's
    /// values: no coins, stars or items (the tutorial gives the first items), the basic deck,
    /// English, tutorialIndex 0 so the tutorial runs.
    /// </summary>
    public void UserInfoLoadData(UserInfoData data)
    {
        if (data.item == null)
        {
            data.item = new UserItemData { cardOwnDeck = new List<int> { BasicCardDeck }, currentCardDeck = BasicCardDeck };
        }
        if (data.option == null)
        {
            data.option = new UserOptionData { language = AppLanguage.ENG };
        }
        if (data.playData == null)
        {
            data.playData = new UserPlayData();
        }
        if (data.cookData == null)
        {
            data.cookData = new UserCookData();
        }
        if (data.mainMission == null)
        {
            data.mainMission = new UserMainMissionData();
        }
        if (data.dailyMission == null)
        {
            data.dailyMission = new UserDailyMissionData();
        }
        if (data.eventData == null)
        {
            data.eventData = new UserEventData();
        }
        data.version = Application.version;

        UserInfo = data;
        _language = data.option.language;
    }

    /// <summary>
    /// Reads the saved user data again after a cloud restore and brings what depends on it up to
    /// date: cooking progress, missions, the deck buff, sound volumes, card position and the coin
    /// and star displays.
    /// </summary>
    public void ReloadUserDataSync()
    {
        UserInfoLoad();

        DataManager dataManager = UnitySingleton<DataManager>.Instance;
        dataManager.CookUserDataApply(UserCook);
        UserMission.SyncMainMission();
        SetUserCardBuffData();
        Language = UserOption.language;
        // The loaded options the settings popup applies at once.
        SetUserSoundVolume();
        UnitySingleton<CardManager>.Instance.SwitchCardPos();

        AppEventMessage(AppEventType.CoinChange);
        AppEventMessage(AppEventType.StarChange);
    }

    #endregion

    #region Items

    /// <summary>
    /// isEvent false leaves the display to the caller (it animates the count itself).
    /// </summary>
    public void SetCoinAdd(int coin, bool isEvent = true)
    {
        UserItem.coin = Mathf.Max(UserItem.coin + coin, 0);
        if (isEvent)
        {
            AppEventMessage(AppEventType.CoinChange);
        }
    }

    public void SetStarAdd(int star, bool isEvent = true)
    {
        UserItem.star = Mathf.Max(UserItem.star + star, 0);
        if (isEvent)
        {
            AppEventMessage(AppEventType.StarChange);
        }
    }

    /// <summary>
    /// With no count one hint is used; a count adds that many. The same for undo and shuffle.
    /// </summary>
    public void SetHintItem(int count = -1)
    {
        UserItem.hint = Mathf.Max(UserItem.hint + count, 0);
    }

    public void SetUndoItem(int count = -1)
    {
        UserItem.undo = Mathf.Max(UserItem.undo + count, 0);
    }

    public void SetShuffleItem(int count = -1)
    {
        UserItem.shuffle = Mathf.Max(UserItem.shuffle + count, 0);
    }

    public void SetNoAdsItem(bool value)
    {
        UserOption.hasNoAdsItem = value;
    }

    public void SetAdsSkipItem(bool value)
    {
        UserOption.hasAdsSkip = value;
    }

    /// <summary>
    /// Daily reward coins grow with the highest unlocked store: store 1 gets the first remote
    /// value, store 5 and above the last.
    /// </summary>
    public int GetDailyRewardCoin()
    {
        int[] rewardCoin = UnitySingleton<FirebaseDatabaseManager>.Instance._dailyRewardCoin;
        int index = Mathf.Clamp(UnitySingleton<DataManager>.Instance.GetCookStoreUnlockMaxID() - 1, 0, rewardCoin.Length - 1);
        return rewardCoin[index];
    }

    public void SetDailyRewardTime(long ticks)
    {
        UserPlay.dailyRewardTime = ticks;
    }

    #endregion

    #region Card deck

    public bool IsOwnCard(int sid)
    {
        return UserItem.cardOwnDeck.Contains(sid);
    }

    public void PurchaseCardDeckId(int sid, bool isEquip)
    {
        if (!IsOwnCard(sid))
        {
            UserItem.cardOwnDeck.Add(sid);
        }
        if (isEquip)
        {
            SetEquipCardDeckId(sid);
        }
    }

    public void SetEquipCardDeckId(int sid)
    {
        UserItem.currentCardDeck = sid;
        SetUserCardBuffData();
    }

    /// <summary>
    /// Applies the equipped deck's buff. The only buff kind is SALE_MENU and no deck in the card
    /// table carries one, so cooking menus are sold at full price.
    /// </summary>
    public void SetUserCardBuffData()
    {
        UnitySingleton<DataManager>.Instance.SetCookMenuSale(0);
    }

    #endregion

    #region Records

    /// <summary>
    /// Records a finished game of time seconds: play time always, and for a win the win count,
    /// best time and average time. Times are stored as TimeSpan ticks.
    /// </summary>
    public void SetGameRecord(int time, bool win = false)
    {
        long ticks = TimeSpan.FromSeconds(time).Ticks;
        UserPlay.totalGameTime += ticks;
        if (!win)
        {
            return;
        }

        UserPlay.winGameCount++;
        if (UserPlay.bestWinTime == 0 || ticks < UserPlay.bestWinTime)
        {
            UserPlay.bestWinTime = ticks;
        }
        UserPlay.avgWinTime += (ticks - UserPlay.avgWinTime) / UserPlay.winGameCount;
    }

    public long GetAvgWinTime()
    {
        return UserPlay.avgWinTime;
    }

    /// <summary>
    /// Counts a started game, in the total and in today's graph entry.
    /// </summary>
    public void SetTotalGameCount()
    {
        UserPlay.totalGameCount++;
        InitGraphData();
        UserPlay.playCountGraph[0].count++;
    }

    /// <summary>
    /// Makes playCountGraph the last seven days, today first (UIPopupRecord draws entry 6 in the
    /// first slot): saved days keep their counts, days with no games get 0.
    /// </summary>
    public void InitGraphData()
    {
        List<PlayCountGraph> saved = UserPlay.playCountGraph ?? new List<PlayCountGraph>();
        List<PlayCountGraph> days = new List<PlayCountGraph>();
        DateTime today = Now.Date;
        for (int i = 0; i < 7; i++)
        {
            long day = today.AddDays(-i).Ticks;
            PlayCountGraph entry = saved.Find(graph => graph._dateTime == day);
            days.Add(entry ?? new PlayCountGraph { _dateTime = day });
        }
        UserPlay.playCountGraph = days;
    }

    public void SetBestCoinCount(int coin)
    {
        UserPlay.bestCoinCount = Mathf.Max(UserPlay.bestCoinCount, coin);
    }

    public void SetWinningStreak(int count)
    {
        UserPlay.winningStreak += count;
        UserPlay.bestWinningStreak = Mathf.Max(UserPlay.bestWinningStreak, UserPlay.winningStreak);
    }

    public void InitWinningStreak()
    {
        UserPlay.winningStreak = 0;
    }

    /// <summary>
    /// The streak bonus for the gauge. A streak pays the bonus of its earlier wins (streak - 1, as
    /// UIResult counts): 10% from 0, 5% more at each threshold of DataManager._winningStreakRange.
    /// _nextStreak is the streak that reaches the next threshold and _amount the way there.
    /// </summary>
    public WINNINGSTREAK_DATA GetWinningStreakPercent()
    {
        int[] range = UnitySingleton<DataManager>.Instance._winningStreakRange;
        int count = Mathf.Max(UserPlay.winningStreak - 1, 0);
        int step = 0;
        while (step + 1 < range.Length && range[step + 1] <= count)
        {
            step++;
        }
        int next = Mathf.Min(step + 1, range.Length - 1);

        WINNINGSTREAK_DATA data = new WINNINGSTREAK_DATA();
        data._currentStreak = UserPlay.winningStreak;
        data._currentPercent = 10 + 5 * step;
        data._nextStreak = range[next] + 1;
        data._nextPercent = 10 + 5 * next;
        data._amount = next == step ? 1f : (float)(count - range[step]) / (range[next] - range[step]);
        return data;
    }

    /// <summary>
    /// The review popup may open until the player has reviewed or refused, at most once a day:
    /// each time it may, the next chance moves a day on ("later" saves nothing else).
    /// </summary>
    public bool CanOpenReview()
    {
        if (UserPlay.isReviewComplete || Now.Ticks < UserPlay.reviewOpenTime)
        {
            return false;
        }

        UserPlay.reviewOpenTime = Now.AddDays(1).Ticks;
        UserInfoSave();
        return true;
    }

    public void SetReviewCoplete()
    {
        UserPlay.isReviewComplete = true;
    }

    /// <summary>
    /// Marks the tutorial done.
    /// </summary>
    public void SetTutorialIndex()
    {
        UserPlay.tutorialIndex = 1;
    }

    #endregion

    #region Options

    public void SwitchGameMode(GameMode mode)
    {
        UserOption.game_mode = mode;
    }

    public void SetCardPos(CardPos pos)
    {
        UserOption.card_pos = pos;
    }

    public void SwitchBgm()
    {
        UserOption.bgm = !UserOption.bgm;
        SetUserSoundVolume();
    }

    public void SwitchEffect()
    {
        UserOption.effect = !UserOption.effect;
        SetUserSoundVolume();
    }

    /// <summary>
    /// Music and effects play at full volume when on and silent when off.
    /// </summary>
    public void SetUserSoundVolume()
    {
        SoundManager soundManager = UnitySingleton<SoundManager>.Instance;
        soundManager.UserVolumeBGM = UserOption.bgm ? 1f : 0f;
        soundManager.UserVolumeETF = UserOption.effect ? 1f : 0f;
    }

    /// <summary>
    /// On schedules the reminder to play; off cancels it.
    /// </summary>
    public void SetLocalNoti(bool isOn)
    {
        LocalNotiManager localNotiManager = UnitySingleton<LocalNotiManager>.Instance;
        if (isOn)
        {
            DataManager dataManager = UnitySingleton<DataManager>.Instance;
            localNotiManager.SetLocalNotification(dataManager.GetGameText("app_name"), dataManager.GetGameText("startgame"), LocalNotiTime, LocalNotiId);
        }
        else
        {
            localNotiManager.CancelNotificationId(LocalNotiId);
        }
    }

    /// <summary>
    /// Cloud save is in use once the player has linked an account (UIPopupPlatform).
    /// </summary>
    public bool IsDataSyncPlatformUsed()
    {
        return UserSystem.syncPlatform != PLATFORM_KIND.NONE && !string.IsNullOrEmpty(UserSystem.syncID);
    }

    #endregion
}
