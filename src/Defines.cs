/*
 * Holds the serializable row types read from exported game tables and the player save data written
 * as JSON, along with the daily mission logic that lives on the save data. Cook stores and menus
 * form unlock chains through unlockTarget references. A store is unlocked once its target store is
 * clear, and it is clear once it is unlocked and every menu in its non-null menuDataList is clear;
 * both results are cached in private flags once reached. InitDailyMission rolls a new mission set
 * when the stored midnight deadline passes, by calling NewMission, which sets the level, loads
 * targets from the DataManager table, resets progress, draws three missions and saves.
 * UpdateDailyMission and UpdateDailyMission2 then add clamped progress, and CanRewardDailyMission
 * counts the completed active missions.
 */
using System.Collections.Generic;
using ApiProtocol.Enums.Game;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class ExportCookStore
{
    /// <summary>
    /// The public fields are filled from the exported table; the JsonIgnore members are wired up or
    /// computed at runtime and are not part of the JSON.
    /// </summary>
    public int sid;
    public string text_id;
    public int unlock_id;
    public int restar;
    public int retime;
    public string res;
    public string clerk;

    [JsonIgnore]
    public ExportCookStore unlockTarget;
    [JsonIgnore]
    public List<ExportCookMenu> menuDataList;

    /// <summary>
    /// Looked up again from the cook text table by text_id on every access.
    /// </summary>
    [JsonIgnore] public string Name => UnitySingleton<DataManager>.Instance.GetCookText(text_id);
    /// <summary>
    /// A locked store is never clear. Once every menu reports clear, the result is cached in
    /// isClear and later reads return true without checking the menus, so clearing a menu flag
    /// afterwards does not make the store un-clear. An empty but non-null list counts as clear
    /// because the loop finds no uncleared menu, while a null list counts as not clear.
    /// </summary>
    [JsonIgnore] public bool IsClear
    {
        get
        {
            if (false == IsUnlock)
            {
                return false;
            }

            if (isClear)
            {
                return true;
            }

            if (menuDataList != null)
            {
                for (int i = 0; i < menuDataList.Count; i++)
                {
                    if (false == menuDataList[i].IsClear)
                    {
                        return false;
                    }
                }
                isClear = true;
                return true;
            }

            return false;
        }
    }
    /// <summary>
    /// Unlock state is sticky: once isUnlock is true the getter returns true at once. A store with
    /// no unlockTarget is unlocked and cached immediately; otherwise it mirrors the target's
    /// IsClear, which itself requires the target to be unlocked, so the check walks back along the
    /// chain until it reaches a cached or root store. The setter can force the cached value either
    /// way.
    /// </summary>
    [JsonIgnore] public bool IsUnlock 
    {
        get
        {
            if (isUnlock)
            {
                return true;
            }

            if (null == unlockTarget)
            {
                isUnlock = true;
                return true;
            }
            isUnlock = unlockTarget.IsClear;
            return isUnlock;
        }

        set => isUnlock = value;
    }
    [JsonIgnore] public int MenuCount => null != menuDataList ? menuDataList.Count : 0;
    /// <summary>
    /// Recounts cleared menus on every read without caching; a null list gives 0.
    /// </summary>
    [JsonIgnore] public int MenuClearCount
    {
        get
        {
            int result = 0;
            if (menuDataList != null)
            {
                for (int i = 0; i < menuDataList.Count; i++)
                {
                    if (menuDataList[i].IsClear)
                    {
                        result++;
                    }
                }
            }

            return result;
        }
    }
    /// <summary>
    /// Scans from the end, so it returns the last unlocked menu in list order: with menus A and B
    /// unlocked and C locked it returns B. It returns null when the list is null or no menu is
    /// unlocked.
    /// </summary>
    [JsonIgnore] public ExportCookMenu CurrentCookMenu
    {
        get
        {
            if (menuDataList != null)
            {
                for (int i = menuDataList.Count - 1; i >= 0; i--)
                {
                    var cookMenu = menuDataList[i];
                    if (cookMenu.IsUnlock)
                    {
                        return cookMenu;
                    }
                }
            }

            return null;
        }
    }

    /// <summary>
    /// isClear is set to true only by the IsClear getter, while isUnlock can also be written
    /// through the IsUnlock setter; Unity serializes both through SerializeField.
    /// </summary>
    [SerializeField] bool isClear;
    [SerializeField] bool isUnlock;
}

[System.Serializable]
public class ExportCookMenu
{
    /// <summary>
    /// mid identifies the menu; Prev and Next look up neighbours by mid minus or plus one, so they
    /// depend on menu ids being consecutive.
    /// </summary>
    public int mid;
    public int sid;
    public string text_id;
    public string desc_id;
    public int unlock_id;
    public int cost;
    public string res_icon;
    public string res_detail;

    /// <summary>
    /// The menu that must be cleared before this one unlocks; null means this menu is unlocked from
    /// the start.
    /// </summary>
    [JsonIgnore]
    public ExportCookMenu unlockTarget;

    [SerializeField] bool isClear;
    [SerializeField] bool isUnlock;

    public static int AllMenuSalePercent { get; private set; }
    [JsonIgnore] public ExportCookMenu Prev => UnitySingleton<DataManager>.Instance.GetCookMenuById(mid - 1);
    [JsonIgnore] public ExportCookMenu Next => UnitySingleton<DataManager>.Instance.GetCookMenuById(mid + 1);
    [JsonIgnore] public string Name => UnitySingleton<DataManager>.Instance.GetCookText(text_id);
    [JsonIgnore] public string Description => UnitySingleton<DataManager>.Instance.GetCookText(desc_id);
    /// <summary>
    /// Unlike the store, a menu's clear state is only the stored flag set by callers; the store
    /// derives its own clear state from these flags.
    /// </summary>
    [JsonIgnore] public bool IsClear { get => isClear; set => isClear = value; }
    /// <summary>
    /// Follows the same sticky rule as ExportCookStore.IsUnlock: a cached true stays true, a null
    /// unlockTarget unlocks at once, and otherwise the state mirrors the target menu's IsClear.
    /// </summary>
    [JsonIgnore] public bool IsUnlock
    {
        get
        {
            if (isUnlock)
            {
                return true;
            }

            if (null == unlockTarget)
            {
                isUnlock = true;
                return true;
            }

            isUnlock = unlockTarget.IsClear;
            return isUnlock;
        }

        set => isUnlock = value;
    }

    /// <summary>
    /// Treats DataManager.CookMenuSalePercent as a whole-number percentage off cost and rounds the
    /// discount to the nearest integer. For example, cost 1000 at 15 gives a discount of 150 and a
    /// final cost of 850, and cost 333 at 10 gives 33.3, rounded to 33, for 300. A rate of zero or
    /// below returns cost unchanged.
    /// </summary>
    public int FinalCost
    {
        get
        {
            //상점 & 구독제 할인율 모두 적용되는 최종 금액 
            var currentCost = cost;

            var finalRate = DataManager.CookMenuSalePercent;
            if (finalRate > 0)
            {
                var cost_sale = finalRate * 0.01f;
                return currentCost - Mathf.RoundToInt(currentCost * cost_sale);
            }

            return currentCost;
        }
    }

}

[System.Serializable]
public class ExportCookGuest
{
    public enum GenderType
    {
        None,
        Male,
        Female,
    }

    public int id;
    public string name;
    public int gender;
    public string res;
}

[System.Serializable]
public class ExportCookGuestTalk
{
    public enum TalkState
    {
        None,
        Touch,
        Enter,
        Order,
        Exit,
        Max
    }

    public int id;
    public TalkState state;
    public List<string> text;

    /// <summary>
    /// Indexes the per-language list by AppManager.LanguageCode, so the list needs an entry at
    /// every code the app can report; a shorter list makes the List indexer throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public string Text
    {
        get
        {
            return text[AppManager.LanguageCode];
        }
    }
}

[System.Serializable]
public class ExportCookReward
{
    public enum ItemType
    {
        None,
        Hint,
        Undo,
        Shuffle,
        Star,
    }

    public int id;
    public int gid;
    public ItemType item;
    public int count;
    public int rate;
}
[System.Serializable]
public class ExportAttendReward
{
    public enum RewardType
    {
        None,        //보상 없음
        Coin,        //코인
        Star,        //스타    
        Hint,        //힌트  
        Undo,        //되돌리기
        Shuffle,     //셔플
        ItemSet,     //아이템세트
        CardDeck,    //카드덱
    }

    public int id;
    public int gid;
    public int day;
    public RewardType reward;

    public int count;
    public int tid;
}

[System.Serializable]
public class ExportCardDeck
{
    public int sid;
    public string text_id;
    public CARD_COST_KIND costkind;
    public int cost;
    public CARD_EFFECT_KIND kind;
    public int effect;
}

[System.Serializable]
public class ExportCardDeckProperty
{
    public int sid;
    public int rr;
    public int rg;
    public int rb;
    public int br;
    public int bg;
    public int bb;
    public float px;
    public float py;
    public int x;
    public int y;
    public int number;
    public int acard;
    public int nindex;
    public float tenposx;
}

[System.Serializable]
public class ExportCardDeckText
{
    public int sid;
    public string Name;
    public string Desc;
}

[System.Serializable]
public class ExportCardReward
{
    public int id;
    public int sid;
}

[System.Serializable]
public class ExportMainMission
{
    public int category;
    public int id;
    public int count;
    public int reward;
}

[System.Serializable]
public class ExportMainMissionText
{
    public int category;
    public string Name;
}

[System.Serializable]
public class ExportDailyMission
{
    public int id;
    /// <summary>
    /// Targets per mission level. SetLevelData reads level[_dailyMissionLevel], so each row needs
    /// an entry for every level up to 3, the highest level SetDailyMissionLevel allows.
    /// </summary>
    public List<int> level;
}

[System.Serializable]
public class ExportDailyReward
{
    public int id;
    public int count;
    public int rate;
}

[System.Serializable]
public class ExportIAB
{
    public int id;
    public float price;
    public int count;
}

[System.Serializable]
public class ExportIABInfo
{
    public int id;
    public string Desc;
}

[System.Serializable]
public class ExportGameText
{
    public string id;
    public List<string> text;
}

[System.Serializable]
public class ExportCookText
{
    public string id;
    public List<string> text;
}

[System.Serializable]
public class ExportTutorial
{
    public int category;
    public int round;
    public int playable;
    public int item;
}

[System.Serializable]
public class ExportTutorialText
{
    public int category;
    public string Desc;
}

[System.Serializable]
public class ErrorInfo
{
    public bool success;
    public int code;
    public string msg;
}

[System.Serializable]
public class ResultInfo : ErrorInfo
{
    /// <summary>
    /// Equals the constructor's default error_code, so a ResultInfo built with no arguments reports
    /// success together with this code.
    /// </summary>
    public const int ERROR_STATUS_OK = 0;
    public ResultInfo(bool is_success = true, int error_code = 0, string error_msg = null, byte[] bytes = null)
    {
        this.success = is_success;
        this.code = error_code;
        this.msg = error_msg;
        this.Bytes = bytes;
	}

    public byte[] Bytes { get; set; }
    /// <summary>
    /// Decodes Bytes as UTF-8 on each access; Bytes must be set first, since Encoding.GetString
    /// throws on null.
    /// </summary>
    public string Text => System.Text.Encoding.UTF8.GetString(this.Bytes);
}
[System.Serializable]
public class FtpUserResult
{
    public bool is_complete;
    public bool is_success;
    public FtpClient ftpClient;
	public UserInfoData userInfo;
	public string ftpPath;
}

[System.Serializable]
public class UserSystemData
{
    /// <summary>
    /// JsonProperty fixes the JSON keys to short codes. The C# fields can be renamed without
    /// changing saved data, but changing a key means existing saves no longer fill that field.
    /// </summary>
    [JsonProperty("US0")] public PLATFORM_KIND syncPlatform;
    [JsonProperty("US1")] public string syncID;
}

[System.Serializable]
public class UserInfoData
{
    /// <summary>
    /// Each section of the save is a nested object under its own key. If a save lacks a key, that
    /// section stays null after deserialization.
    /// </summary>
    [JsonProperty("U0")] public string version;
    [JsonProperty("U1")] public UserItemData item;
    [JsonProperty("U2")] public UserOptionData option;
    [JsonProperty("U3")] public UserPlayData playData;
    [JsonProperty("U4")] public UserCookData cookData;
    [JsonProperty("U5")] public UserMainMissionData mainMission;
    [JsonProperty("U6")] public UserDailyMissionData dailyMission;
    [JsonProperty("U7")] public UserEventData eventData;

    /// <summary>
    /// Parses the saved version string with System.Version, which expects dotted numeric parts such
    /// as 1.2.3 and throws when the string is null or malformed.
    /// </summary>
    public System.Version GetVersion()
    {
        return new System.Version(version);
    }
}

[System.Serializable]
public class UserItemData
{
    [JsonProperty("I0")] public int coin;
    [JsonProperty("I1")] public int star;
    [JsonProperty("I2")] public int hint;
    [JsonProperty("I3")] public int undo;
    [JsonProperty("I4")] public int shuffle;

    [JsonProperty("I5")] public List<int> cardOwnDeck;
    [JsonProperty("I6")] public int currentCardDeck;
}


[System.Serializable]
public class UserOptionData
{
    /// <summary>
    /// These defaults apply to a new object. They also survive deserialization when a save lacks O1
    /// or O2, because Json.NET only overwrites fields whose keys are present.
    /// </summary>
    [JsonProperty("O1")] public bool bgm = true;
	[JsonProperty("O2")] public bool effect = true;
	[JsonProperty("O3")] public AppLanguage language;
    [JsonProperty("O4")] public CardPos card_pos;
    [JsonProperty("O5")] public GameMode game_mode;
    /// <summary>
    /// Read by NewMission: when set, mission value 6 is left out of the pool for the third pick.
    /// </summary>
    [JsonProperty("O6")] public bool hasNoAdsItem; //광고 제거 유무
    [JsonProperty("O7")] public bool isLocalNotiOn; 
    [JsonProperty("O8")] public bool hasAdsSkip; //광고 시청 모드
}

[System.Serializable]
public class UserPlayData
{
    //위닝스트릭
    [JsonProperty("P1")] public int winningStreak; //현재 위닝스트릭
    [JsonProperty("P2")] public int bestWinningStreak; //최고기록 위닝스트릭
    //게임진행
    [JsonProperty("P3")] public int totalGameCount; //게임 시작수
    [JsonProperty("P4")] public int winGameCount; //카드 게임중 승리수
    //코인기록
    [JsonProperty("P5")] public int bestCoinCount; //최고기록 코인량
    //게임시간
    [JsonProperty("P6")] public long totalGameTime; //총 게임 플레이시간
    [JsonProperty("P7")] public long bestWinTime; //최고 승리 시간
    [JsonProperty("P8")] public long avgWinTime; //평균 승리 시간
    /// <summary>
    /// P10 is declared before P9; reading saves depends only on the keys, not on field order.
    /// </summary>
    [JsonProperty("P10")] public List<PlayCountGraph> playCountGraph;
    [JsonProperty("P9")] public long dailyRewardTime; // 일일 보상 시간
    [JsonProperty("P11")] public bool isReviewComplete;
    [JsonProperty("P12")] public long reviewOpenTime;
    [JsonProperty("P13")] public int tutorialIndex;
}

/// <summary>
/// Keeps three parallel groups per mission. A bool marks it as one of today's picks, a _desc field
/// holds the target from the level table, and a _current field holds progress that the update
/// methods clamp to that target. These fields have no JsonProperty, so they serialize under their
/// own names.
/// </summary>
[System.Serializable]
public class UserDailyMissionData
{
    //데일리 타임
    public long _dailyMissionTime;
    //데일리 전체
    public bool _dailyCoin;
    public bool _dailyContinueWin;
    public bool _dailyTimeAttack;
    public bool _dailyWinsInARow;
    public bool _dailyGetStar;
    public bool _dailyComboRun;
    public bool _dailyAds;
    public bool _dailyGamePlay;
    public bool _dailyMenuOpen;
    public bool _dailyMenuShare;
    public bool _dailyTowerShare;
    public bool _dailyStatShare;
    public bool _dailyShuffleUse;
    public bool _dailyHintUse;
    public bool _dailyUndoUse;
    //미션 레벨 Description
    public int _descDailyCoin;
    public int _descDailyContinueWin;
    public int _descDailyTimeAttack;
    public int _descDailyWinsInARow;
    public int _descDailyGetStar;
    public int _descDailyComboRun;
    public int _descDailyAds;
    public int _descDailyGamePlay;
    public int _descDailyMenuOpen;
    public int _descDailyMenuShare;
    public int _descDailyTowerShare;
    public int _descDailyStatShare;
    public int _descDailyShuffleUse;
    public int _descDailyHintUse;
    public int _descDailyUndoUse;
    //현재 진행 횟수
    public int _currentDailyCoin;
    public int _currentDailyContinueWin;
    public int _currentDailyTimeAttack;
    public int _currentDailyWinsInARow;
    public int _currentDailyGetStar;
    public int _currentDailyComboRun;
    public int _currentDailyAds;
    public int _currentDailyGamePlay;
    public int _currentDailyMenuOpen;
    public int _currentDailyMenuShare;
    public int _currentDailyTowerShare;
    public int _currentDailyStatShare;
    public int _currentDailyShuffleUse;
    public int _currentDailyHintUse;
    public int _currentDailyUndoUse;
    //위닝스트릭 마지막 수
    public int _dailyMissionWinningStreakPoint;
    //미션 보상 수령유무
    public bool _isGetRewardDailyMission;
    //미션 레벨
    public int _dailyMissionLevel;

    /// <summary>
    /// Caps the level at 3 so SetLevelData never reads past level[3]; values below the cap pass
    /// through unchanged. NewMission passes GetCookStoreUnlockMaxID() minus one, so 2 becomes 1 and
    /// 6 becomes 3.
    /// </summary>
    public void SetDailyMissionLevel(int value)
    {
        value = Mathf.Min(value,3);
        _dailyMissionLevel = value;
    }
    public void SetGetRewardDailyMission(bool value)
    {
        _isGetRewardDailyMission = value;
    }
    public void SetDailyMissionTime(long time)
    {
        _dailyMissionTime = time;
    }
    public void SetDailyCoin(bool value)
    {
        _dailyCoin = value;
    }
    public void SetDailyContinueWin(bool value)
    {
        _dailyContinueWin = value;
    }
    public void SetDailyTimeAttack(bool value)
    {
        _dailyTimeAttack = value;
    }
    public void SetDailyWinsInARow(bool value)
    {
        _dailyWinsInARow = value;
    }
    public void SetDailyGetStar(bool value)
    {
        _dailyGetStar = value;
    }
    public void SetDailyComboRun(bool value)
    {
        _dailyComboRun = value;
    }
    public void SetDailyAds(bool value)
    {
        _dailyAds = value;
    }
    public void SetDailyGamePlay(bool value)
    {
        _dailyGamePlay = value;
    }
    public void SetDailyMenuOpen(bool value)
    {
        _dailyMenuOpen = value;
    }
    public void SetDailyMenuShare(bool value)
    {
        _dailyMenuShare = value;
    }
    public void SetDailyTowerShare(bool value)
    {
        _dailyTowerShare = value;
    }
    public void SetDailyStatShare(bool value)
    {
        _dailyStatShare = value;
    }    
    public void SetDailyShuffle(bool value)
    {
        _dailyShuffleUse = value;
    }
    public void SetDailyHint(bool value)
    {
        _dailyHintUse = value;
    }
    public void SetDailyUndo(bool value)
    {
        _dailyUndoUse = value;
    }
    public void SetCurrentDailyCoin(int value)
    {
        _currentDailyCoin = value;
    }
    public void SetCurrentDailyContinueWin(int value)
    {
        _currentDailyContinueWin = value;
    }
    public void SetCurrentDailyTimeAttack(int value)
    {
        _currentDailyTimeAttack = value;
    }
    public void SetCurrentDailyWinsInARow(int value)
    {
        _currentDailyWinsInARow = value;
    }
    public void SetCurrentDailyGetStar(int value)
    {
        _currentDailyGetStar = value;
    }
    public void SetCurrentDailyComboRun(int value)
    {
        _currentDailyComboRun = value;
    }
    public void SetCurrentDailyAds(int value)
    {
        _currentDailyAds = value;
    }
    public void SetCurrentDailyGamePlay(int value)
    {
        _currentDailyGamePlay = value;
    }
    public void SetCurrentDailyMenuOpen(int value)
    {
        _currentDailyMenuOpen = value;
    }
    public void SetCurrentDailyMenuShare(int value)
    {
        _currentDailyMenuShare = value;
    }
    public void SetCurrentDailyTowerShare(int value)
    {
        _currentDailyTowerShare = value;
    }
    public void SetCurrentDailyStatShare(int value)
    {
        _currentDailyStatShare = value;
    }
    public void SetCurrentDailyShuffle(int value)
    {
        _currentDailyShuffleUse = value;
    }
    public void SetCurrentDailyHint(int value)
    {
        _currentDailyHintUse = value;
    }
    public void SetCurrentDailyUndo(int value)
    {
        _currentDailyUndoUse = value;
    }
    public void SetDescDailyCoin(int value)
    {
        _descDailyCoin = value;
    }
    public void SetDescDailyContinueWin(int value)
    {
        _descDailyContinueWin = value;
    }
    public void SetDescDailyTimeAttack(int value)
    {
        _descDailyTimeAttack = value;
    }
    public void SetDescDailyWinsInARow(int value)
    {
        _descDailyWinsInARow = value;
    }
    public void SetDescDailyGetStar(int value)
    {
        _descDailyGetStar = value;
    }
    public void SetDescDailyComboRun(int value)
    {
        _descDailyComboRun = value;
    }
    public void SetDescDailyAds(int value)
    {
        _descDailyAds = value;
    }
    public void SetDescDailyGamePlay(int value)
    {
        _descDailyGamePlay = value;
    }
    public void SetDescDailyMenuOpen(int value)
    {
        _descDailyMenuOpen = value;
    }
    public void SetDescDailyMenuShare(int value)
    {
        _descDailyMenuShare = value;
    }
    public void SetDescDailyTowerShare(int value)
    {
        _descDailyTowerShare = value;
    }
    public void SetDescDailyStatShare(int value)
    {
        _descDailyStatShare = value;
    }
    public void SetDescDailyShuffle(int value)
    {
        _descDailyShuffleUse = value;
    }
    public void SetDescDailyHint(int value)
    {
        _descDailyHintUse = value;
    }
    public void SetDescDailyUndo(int value)
    {
        _descDailyUndoUse = value;
    }
    /// <summary>
    /// Always records the point, but copies it into progress only while progress is below the
    /// target. With a target of 5, current 3 and value 4 give current 4, and current 3 and value 1
    /// give 1. Once current reaches 5, later values leave it unchanged.
    /// </summary>
    public void SetDailyWiningStreakPoint(int value)
    {
        _dailyMissionWinningStreakPoint = value;
        if (_currentDailyWinsInARow < _descDailyWinsInARow)
        {
            _currentDailyWinsInARow = value;
        }
    }
    /// <summary>
    /// Resets today's picks, all progress, the streak point and the reward-taken flag. It keeps
    /// _dailyMissionLevel, _dailyMissionTime and the _desc targets, which is why NewMission can
    /// load the targets before calling it.
    /// </summary>
    public void InitDailyMissionValue()
    {
        _dailyCoin = false;
        _dailyContinueWin = false;
        _dailyTimeAttack = false;
        _dailyWinsInARow = false;
        _dailyGetStar = false;
        _dailyComboRun = false;
        _dailyAds = false;
        _dailyGamePlay = false;
        _dailyMenuOpen = false;
        _dailyMenuShare = false;
        _dailyTowerShare = false;
        _dailyStatShare = false;
        _dailyShuffleUse = false;
        _dailyHintUse = false;
        _dailyUndoUse = false;
        _currentDailyCoin = 0;
        _currentDailyContinueWin = 0;
        _currentDailyTimeAttack = 0;
        _currentDailyWinsInARow = 0;
        _currentDailyGetStar = 0;
        _currentDailyComboRun = 0;
        _currentDailyAds = 0;
        _currentDailyGamePlay = 0;
        _currentDailyMenuOpen = 0;
        _currentDailyMenuShare = 0;
        _currentDailyTowerShare = 0;
        _currentDailyStatShare = 0;
        _currentDailyShuffleUse = 0;
        _currentDailyHintUse = 0;
        _currentDailyUndoUse = 0;
        _dailyMissionWinningStreakPoint = 0;
        _isGetRewardDailyMission = false;
    }
    /// <summary>
    /// Rolls a new mission set when none exists (time zero) or when the current time has passed the
    /// stored deadline, then moves the deadline to the next midnight; it returns true only when it
    /// rolled. For example, at 14:30 on day D the deadline becomes 00:00 on day D+1, and calls
    /// before then return false. Both branches do the same work.
    /// </summary>
    public bool InitDailyMission()
    {
        //현재 시간
        var currentTime = UnitySingleton<AppManager>.Instance.Now;
        //초기화 x
        if (0 == _dailyMissionTime)
        {
            // Adding a day and then rebuilding the DateTime from year, month and day drops the
            // time of day, which leaves midnight at the start of the following day.
            currentTime = currentTime.AddDays(1);//다음날 12시로 설정
            //0시0분으로 설정
            currentTime = new System.DateTime(currentTime.Year, currentTime.Month, currentTime.Day);
            SetDailyMissionTime(currentTime.Ticks);
            NewMission();
            return true;
        }
        //날짜가 변경 되었다
        if (currentTime.Ticks > _dailyMissionTime)
        {
            currentTime = currentTime.AddDays(1);//다음날 12시로 설정
            //0시0분으로 설정
            currentTime = new System.DateTime(currentTime.Year, currentTime.Month, currentTime.Day);
            SetDailyMissionTime(currentTime.Ticks);
            NewMission();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Order matters here. The level must be set before SetLevelData indexes the level lists, and
    /// InitDailyMissionValue runs after the targets are loaded because it clears only the flags and
    /// the progress. The final save comes after SetLevelData's own save.
    /// </summary>
    public void NewMission()
    {
        //미션 레벨설정
        this.SetDailyMissionLevel(UnitySingleton<DataManager>.Instance.GetCookStoreUnlockMaxID() - 1);
        //미션 레벨 데이터 가져오기
        this.SetLevelData();
        //데일리 미션 초기화
        this.InitDailyMissionValue();
        //미션 리스트
        var contents = new List<int>(6);
        // The first two picks come from values 0 to 5 and the third from values 6 to 14, so each
        // set has two missions from the first group and one from the second. Value 6 is left out
        // of the second pool when the no-ads option is set, which leaves 8 choices instead of 9.
        var contents2 = new List<int>(9);
        //미션 전체 초기화
        for (int i = 0; i < 6; i++)
        {
            contents.Add(i);
        }
        for (int i = 6; i < 15; i++)
        {
            if (i == 6 && UnitySingleton<AppManager>.Instance.UserOption.hasNoAdsItem)
            {
                continue;
            }
            contents2.Add(i);
        }
        // Each pick removes its value from its pool, so the two picks from the first pool always
        // differ. Random.Range with int arguments excludes the upper bound, so index stays inside
        // the pool.
        int index = 0;
        //3개의 미션을 뽑는다          
        for (int count = 0; count < 3; count++)
        {
            //서로다른 컨텐츠로 만들어주기 위해서 난수를 2번으로 나눈다
            //profit과 life의 밸런스 조절 
            if (count < 2)
            {
                //리스트 크기 내에서 램덤으로 지정
                index = UnityEngine.Random.Range(0, contents.Count);
                // Casts the pool value to DAILY_MISSION, and the matching setter marks that
                // mission as active for today.
                switch ((DAILY_MISSION)contents[index])
                {
                    case DAILY_MISSION.GET_COIN: SetDailyCoin(true); break;
                    case DAILY_MISSION.CONTINUE_WIN: SetDailyContinueWin(true); break;
                    case DAILY_MISSION.TIMEATTACK: SetDailyTimeAttack(true); break;
                    case DAILY_MISSION.WINS_IN_A_ROW: SetDailyWinsInARow(true); break;
                    case DAILY_MISSION.GET_STAR: SetDailyGetStar(true); break;
                    case DAILY_MISSION.COMBO_RUN: SetDailyComboRun(true); break;
                    case DAILY_MISSION.SHOW_ADS: SetDailyAds(true); break;
                    case DAILY_MISSION.GAMEPLAY: SetDailyGamePlay(true); break;
                    case DAILY_MISSION.MENUOPEN: SetDailyMenuOpen(true); break;
                    case DAILY_MISSION.MENUSHARE: SetDailyMenuShare(true); break;
                    case DAILY_MISSION.TOWERSHARE: SetDailyTowerShare(true); break;
                    case DAILY_MISSION.STATSHARE: SetDailyStatShare(true); break;
                    case DAILY_MISSION.SHUFFLE_USE: SetDailyShuffle(true); break;
                    case DAILY_MISSION.HINT_USE: SetDailyHint(true); break;
                    case DAILY_MISSION.UNDO_USE: SetDailyUndo(true); break;
                }
                contents.RemoveAt(index);
            }
            else
            {
                //리스트 크기 내에서 램덤으로 지정
                index = UnityEngine.Random.Range(0, contents2.Count);
                switch ((DAILY_MISSION)contents2[index])
                {
                    case DAILY_MISSION.GET_COIN: SetDailyCoin(true); break;
                    case DAILY_MISSION.CONTINUE_WIN: SetDailyContinueWin(true); break;
                    case DAILY_MISSION.TIMEATTACK: SetDailyTimeAttack(true); break;
                    case DAILY_MISSION.WINS_IN_A_ROW: SetDailyWinsInARow(true); break;
                    case DAILY_MISSION.GET_STAR: SetDailyGetStar(true); break;
                    case DAILY_MISSION.COMBO_RUN: SetDailyComboRun(true); break;
                    case DAILY_MISSION.SHOW_ADS: SetDailyAds(true); break;
                    case DAILY_MISSION.GAMEPLAY: SetDailyGamePlay(true); break;
                    case DAILY_MISSION.MENUOPEN: SetDailyMenuOpen(true); break;
                    case DAILY_MISSION.MENUSHARE: SetDailyMenuShare(true); break;
                    case DAILY_MISSION.TOWERSHARE: SetDailyTowerShare(true); break;
                    case DAILY_MISSION.STATSHARE: SetDailyStatShare(true); break;
                    case DAILY_MISSION.SHUFFLE_USE: SetDailyShuffle(true); break;
                    case DAILY_MISSION.HINT_USE: SetDailyHint(true); break;
                    case DAILY_MISSION.UNDO_USE: SetDailyUndo(true); break;
                }
                contents2.RemoveAt(index);
            }
        }
        // Persists the new picks and the reset progress; the targets were already saved inside
        // SetLevelData.
        UnitySingleton<AppManager>.Instance.UserInfoSave();
    }
    /// <summary>
    /// Copies each table row's target for the current level into the matching _desc field, chosen
    /// by row id; ids outside 0 to 14 are ignored. For example, at level 2 a coin row with levels
    /// 100, 200, 300 and 400 sets _descDailyCoin to 300. A level list shorter than
    /// _dailyMissionLevel plus one throws ArgumentOutOfRangeException.
    /// </summary>
    public void SetLevelData()
    {
        //미션 레벨 데이터 가져오기
        List<ExportDailyMission> missionData = UnitySingleton<DataManager>.Instance.ExportDailyMission;
        //미션 수 만큼 순회한다
        for (int i = 0; i < missionData.Count; i++)
        {
            switch (missionData[i].id)
            {
                case 0://코인 획득 미션
                    SetDescDailyCoin(missionData[i].level[_dailyMissionLevel]);
                    break;
                case 1://연승 획득 미션
                    SetDescDailyContinueWin(missionData[i].level[_dailyMissionLevel]);
                    break;
                case 2://타임어택 미션
                    SetDescDailyTimeAttack(missionData[i].level[_dailyMissionLevel]);
                    break;
                case 3://위닝스트릭 미션
                    SetDescDailyWinsInARow(missionData[i].level[_dailyMissionLevel]);
                    break;
                case 4://스타 획득 미션
                    SetDescDailyGetStar(missionData[i].level[_dailyMissionLevel]);
                    break;
                case 5://콤보 획득 미션
                    SetDescDailyComboRun(missionData[i].level[_dailyMissionLevel]);
                    break;
                case 6://보상형 광고 보기 미션                    
                    SetDescDailyAds(missionData[i].level[_dailyMissionLevel]);
                    break;
                case 7://게임 플레이 미션
                    SetDescDailyGamePlay(missionData[i].level[_dailyMissionLevel]);
                    break;
                case 8://메뉴 구매 메뉴창 오픈
                    SetDescDailyMenuOpen(missionData[i].level[_dailyMissionLevel]);
                    break;
                case 9://메뉴 구매 공유 완료
                    SetDescDailyMenuShare(missionData[i].level[_dailyMissionLevel]);
                    break;
                case 10://대전모드 공유 완료
                    SetDescDailyTowerShare(missionData[i].level[_dailyMissionLevel]);
                    break;
                case 11://통계페이지 공유 완료
                    SetDescDailyStatShare(missionData[i].level[_dailyMissionLevel]);
                    break;
                case 12://아이템 사용 미션 셔플 사용 횟수
                    SetDescDailyShuffle(missionData[i].level[_dailyMissionLevel]);
                    break;
                case 13://아이템 사용 미션 힌트 사용 횟수
                    SetDescDailyHint(missionData[i].level[_dailyMissionLevel]);
                    break;
                case 14://아이템 사용 미션 되돌리기 사용 횟수
                    SetDescDailyUndo(missionData[i].level[_dailyMissionLevel]);
                    break;
            }
        }

        UnitySingleton<AppManager>.Instance.UserInfoSave();

    }
    /// <summary>
    /// Counts the active missions whose progress has reached the target, and returns true when at
    /// least three are done and the reward has not been taken. Time attack is judged against a
    /// fixed count of 3 instead of its _desc value, because UpdateDailyMission uses
    /// _descDailyTimeAttack as the time limit that a play time is compared against.
    /// </summary>
    public bool CanRewardDailyMission()
    {
        //완료한 미션 수
        int factCount = 0;

        if (_dailyCoin)
        {
            if (_currentDailyCoin >= _descDailyCoin)
            {
                factCount++;
            }
        }
        if (_dailyContinueWin)
        {
            if (_currentDailyContinueWin >= _descDailyContinueWin)
            {
                factCount++;
            }
        }
        if (_dailyTimeAttack)
        {
            if (_currentDailyTimeAttack >= 3)
            {
                factCount++;
            }
        }
        if (_dailyWinsInARow)
        {
            if (_currentDailyWinsInARow >= _descDailyWinsInARow)
            {
                factCount++;
            }
        }
        if (_dailyGetStar)
        {
            if (_currentDailyGetStar >= _descDailyGetStar)
            {
                factCount++;
            }
        }
        if (_dailyComboRun)
        {
            if (_currentDailyComboRun >= _descDailyComboRun)
            {
                factCount++;
            }
        }
        if (_dailyAds)
        {
            if (_currentDailyAds >= _descDailyAds)
            {
                factCount++;
            }
        }
        if (_dailyGamePlay)
        {
            if (_currentDailyGamePlay >= _descDailyGamePlay)
            {
                factCount++;
            }
        }
        if (_dailyMenuOpen)
        {
            if (_currentDailyMenuOpen >= _descDailyMenuOpen)
            {
                factCount++;
            }
        }
        if (_dailyMenuShare)
        {
            if (_currentDailyMenuShare >= _descDailyMenuShare)
            {
                factCount++;
            }
        }
        if (_dailyTowerShare)
        {
            if (_currentDailyTowerShare >= _descDailyTowerShare)
            {
                factCount++;
            }
        }
        if (_dailyStatShare)
        {
            if (_currentDailyStatShare >= _descDailyStatShare)
            {
                factCount++;
            }
        }
        if (_dailyShuffleUse)
        {
            if (_currentDailyShuffleUse >= _descDailyShuffleUse)
            {
                factCount++;
            }
        }
        if (_dailyHintUse)
        {
            if (_currentDailyHintUse >= _descDailyHintUse)
            {
                factCount++;
            }
        }
        if (_dailyUndoUse)
        {
            if (_currentDailyUndoUse >= _descDailyUndoUse)
            {
                factCount++;
            }
        }
        //완료수가 3이상인가
        if (factCount >= 3)
        {
            //보상을 받지 않았는가
            if (!_isGetRewardDailyMission)
            {
                return true;
            }
        }
        return false;
    }

    //보상 광고, 신규 구매관련 파라미터
    public void UpdateDailyMission2(int ads = 0, int gamePlay = 0, int menuOpen = 0, int menuShare = 0, int towerShare = 0, int statShare = 0, int shuffleUse = 0, int hintUse = 0, int undoUse = 0)
    {
        //미션 보상을 받았으면 콜하지 않음
        if (_isGetRewardDailyMission)
        {
            return;
        }
        if (ads > 0)
        {
            if (_dailyAds)
            {
                var calc = Mathf.Min(_currentDailyAds + ads, _descDailyAds);
                SetCurrentDailyAds(calc);
            }
        }
        if (gamePlay > 0)
        {
            if (_dailyGamePlay)
            {
                var calc = Mathf.Min(_currentDailyGamePlay + gamePlay, _descDailyGamePlay);
                SetCurrentDailyGamePlay(calc);
            }
        }
        if (menuOpen > 0)
        {
            if (_dailyMenuOpen)
            {
                var calc = Mathf.Min(_currentDailyMenuOpen + menuOpen, _descDailyMenuOpen);
                SetCurrentDailyMenuOpen(calc);
            }
        }
        if (menuShare > 0)
        {
            if (_dailyMenuShare)
            {
                var calc = Mathf.Min(_currentDailyMenuShare + menuShare, _descDailyMenuShare);
                SetCurrentDailyMenuShare(calc);
            }
        }
        if (towerShare > 0)
        {
            if (_dailyTowerShare)
            {
                var calc = Mathf.Min(_currentDailyTowerShare + towerShare, _descDailyTowerShare);
                SetCurrentDailyTowerShare(calc);
            }
        }
        if (statShare > 0)
        {
            if (_dailyStatShare)
            {
                var calc = Mathf.Min(_currentDailyStatShare + statShare, _descDailyStatShare);
                SetCurrentDailyStatShare(calc);
            }
        }
        if (shuffleUse > 0)
        {
            if (_dailyShuffleUse)
            {
                var calc = Mathf.Min(_currentDailyShuffleUse + shuffleUse, _descDailyShuffleUse);
                SetCurrentDailyShuffle(calc);
            }
        }
        if (hintUse > 0)
        {
            if (_dailyHintUse)
            {
                var calc = Mathf.Min(_currentDailyHintUse + hintUse, _descDailyHintUse);
                SetCurrentDailyHint(calc);
            }
        }
        if (undoUse > 0)
        {
            if (_dailyUndoUse)
            {
                var calc = Mathf.Min(_currentDailyUndoUse + undoUse, _descDailyUndoUse);
                SetCurrentDailyUndo(calc);
            }
        }
    }

    /// <summary>
    /// Uses the same pattern as UpdateDailyMission2 for coin, continueWin, star and combo: positive
    /// amounts add to active missions and are capped at their targets. It also returns early once
    /// the reward is taken, and it does not save.
    /// </summary>
    public void UpdateDailyMission(int coin = 0, int star = 0, int combo = 0, float time = 0f, int continueWin = 0, int winsInARow = 0)
    {
        //미션 보상을 받았으면 콜하지 않음
        if (_isGetRewardDailyMission)
        {
            return;
        }
        //코인미션을 받지 않았다
        if (coin > 0)
        {
            if (_dailyCoin)
            {
                // For example, coin 150 with progress 900 of a 1000 target gives 1000, not 1050.
                var calc = Mathf.Min(_currentDailyCoin + coin, _descDailyCoin);
                SetCurrentDailyCoin(calc);
            }
        }
        //연승 횟수미션을 받지 않았다
        if (continueWin > 0)
        {
            if (_dailyContinueWin)
            {
                var calc = Mathf.Min(_currentDailyContinueWin + continueWin, _descDailyContinueWin);
                SetCurrentDailyContinueWin(calc);
            }
        }
        //타임어택을 받지 않았다
        if (time > 0f)
        {
            if (_dailyTimeAttack)
            {
                var calcValue = (float)_descDailyTimeAttack;
                if (time <= calcValue)
                {
                    var calc = Mathf.Min(_currentDailyTimeAttack + 1, 3);
                    SetCurrentDailyTimeAttack(calc);
                }
            }
        }
        //위닝스트릭을 받지 않았다
        if (winsInARow > 0)
        {
            if (_dailyWinsInARow)
            {
                var calc = Mathf.Min(Mathf.Max(_dailyMissionWinningStreakPoint, _currentDailyWinsInARow), _descDailyWinsInARow);
                SetCurrentDailyWinsInARow(calc);
            }
        }
        //스타 조건을 받지 않았다
        if (star > 0)
        {
            if (_dailyGetStar)
            {
                var calc = Mathf.Min(_currentDailyGetStar + star, _descDailyGetStar);
                SetCurrentDailyGetStar(calc);
            }
        }
        //콤보 미션을 받지 않았다
        if (combo > 0)
        {
            if (_dailyComboRun)
            {
                var calc = Mathf.Min(_currentDailyComboRun + combo, _descDailyComboRun);
                SetCurrentDailyComboRun(calc);
            }
        }
    }
}
