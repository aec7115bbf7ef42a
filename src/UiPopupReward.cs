/*
 * Popup that shows and grants a reward for either a daily mission or a winning streak. Open stores
 * the kind and fills the title and all three item labels with the same count from
 * FirebaseDatabaseManager. ClickReward has to come after Open, since it reads the stored kind to
 * add the matching items, then refreshes the BotUI counters, saves user info, calls
 * AdsManager.ShowFullBanner and finally calls OnPopupCustom.
 */
using UnityEngine;

public class UiPopupReward : UIPopupBase
{
    UILabel _title;

    REWARD_KIND _kind;

    UILabel[] _itemCount = new UILabel[3];

    protected override void OnAwake()
    {
        base.OnAwake();

        _title = transform.Find("popup/Top/Title").GetComponent<UILabel>();

        for(int i=0; i<3; ++i)
        {
            // Children are named Item1 to Item3, so the loop index is shifted by one.
            _itemCount[i] = transform.Find(string.Format("popup/RewardBg/Item{0}/Label", i + 1)).GetComponent<UILabel>();
        }
    }

    public void Open(REWARD_KIND kind)
    {
        _kind = kind;
        string countString = string.Empty;

        switch (kind)
        {
            case REWARD_KIND.DAILY_MISSION:
                // The #,##0 format groups thousands in the current culture: a count of 1500 shows
                // as "X 1,500", and 0 as "X 0".
                countString = string.Format("X {0:#,##0}", UnitySingleton<FirebaseDatabaseManager>.Instance._dailyMissionRewardCount);
                for(int i=0; i<_itemCount.Length; ++i)
                    _itemCount[i].text = countString;
                _title.text = UnitySingleton<DataManager>.Instance.GetGameText("missionclear");
                break;
            case REWARD_KIND.WINS_IN_A_ROWS:
                countString = string.Format("X {0:#,##0}", UnitySingleton<FirebaseDatabaseManager>.Instance._winsInARowRewardCount);
                for (int i = 0; i < _itemCount.Length; ++i)
                    _itemCount[i].text = countString;
                // The streak title template receives the user's current winningStreak as {0}.
                _title.text = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("winsinarow"), UnitySingleton<AppManager>.Instance.UserPlay.winningStreak);
                break;
        }
    }

    public void ClickReward()
    {
        switch(_kind)
        {
            case REWARD_KIND.DAILY_MISSION:
                UnitySingleton<AppManager>.Instance.SetHintItem(UnitySingleton<FirebaseDatabaseManager>.Instance._dailyMissionRewardCount);
                UnitySingleton<AppManager>.Instance.SetUndoItem(UnitySingleton<FirebaseDatabaseManager>.Instance._dailyMissionRewardCount);
                UnitySingleton<AppManager>.Instance.SetShuffleItem(UnitySingleton<FirebaseDatabaseManager>.Instance._dailyMissionRewardCount);
                // Only the daily mission also grants stars and marks its reward as taken; the
                // streak reward gives the three items alone.
                UnitySingleton<AppManager>.Instance.SetStarAdd(UnitySingleton<FirebaseDatabaseManager>.Instance._dailyMissionStarCount, true);
                UnitySingleton<AppManager>.Instance.UserDailyMission.SetGetRewardDailyMission(true);
                break;
            case REWARD_KIND.WINS_IN_A_ROWS:
                UnitySingleton<AppManager>.Instance.SetHintItem(UnitySingleton<FirebaseDatabaseManager>.Instance._winsInARowRewardCount);
                UnitySingleton<AppManager>.Instance.SetUndoItem(UnitySingleton<FirebaseDatabaseManager>.Instance._winsInARowRewardCount);
                UnitySingleton<AppManager>.Instance.SetShuffleItem(UnitySingleton<FirebaseDatabaseManager>.Instance._winsInARowRewardCount);
                break;
        }

        // All three counters are refreshed for either kind, since every reward adds hint, undo and
        // shuffle items.
        UnitySingleton<BotUI>.Instance.SetHint();
        UnitySingleton<BotUI>.Instance.SetUndo();
        UnitySingleton<BotUI>.Instance.SetShuffle();

        UnitySingleton<AppManager>.Instance.UserInfoSave();
        UnitySingleton<AdsManager>.Instance.ShowFullBanner();

        OnPopupCustom();
    }
}
