/*
 * Runs a two-tab mission popup: one tab shows daily missions as three fixed rows, and the other
 * shows main missions in a scrolling list. SetMissionKind opens the popup. It sets _isOpen, lets
 * CheckMissionPopup style the tabs and show the matching panel, and starts a countdown coroutine
 * that re-runs the daily setup when the daily deadline passes. The daily rows are filled from the
 * flags and counters in the shared UserDailyMissionData, and each row that reaches its target
 * counts once toward _missionCount. When three rows are done, the reward button unlocks, and
 * claiming it grants items through a pushed message popup. While the star animation runs,
 * IsKeyBackUsed is false, which blocks the tab buttons, the close button and the back key.
 */
using Stopwatch = System.Diagnostics.Stopwatch;
using Debug = UnityEngine.Debug;

using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupMission : UIPopupBase
{
	private AppManager			_appManager;
	/// <summary>
	/// Shared daily mission state taken from AppManager in OnAwake; every daily row, target,
	/// counter and the reward-taken flag is read from this object.
	/// </summary>
	private UserDailyMissionData _dailyMissionData;
	private UISprite			_dailyBtn;
	private UISprite			_achieveBtn;
    private UILabel				_dailyLabel;
    private UILabel				_achieveLabel;
    private GameObject			_scrollViewObj;
	/// <summary>
	/// Main-mission list view; OnAwake sets its container, item prefab and scrollbar, and
	/// InitMainMission attaches its callbacks on first use.
	/// </summary>
	public CUIListView			_listVew { get; private set; }
    private MISSION_KIND		_missionKind;
    /// <summary>
    /// False until InitMainMission first binds callbacks and builds the list; after that the same
    /// list is updated in place and refreshed instead of being rebuilt.
    /// </summary>
    private bool				_missionListInit;
    private GameObject			_dailyMissionObj;
    private UILabel				_timeLabel;
    private BoxCollider2D		_getDailyMissionBtn;
    private UISprite            _lockSpr;
    private UILabel             _rewardBtnLabel;

    /// <summary>
    /// Number of daily row slots that have reached their target; the reward button unlocks when
    /// this reaches 3.
    /// </summary>
    private int _missionCount;
    /// <summary>
    /// One flag per row slot, so a slot that stays complete is counted into _missionCount only once
    /// across repeated refreshes; reset with the count when the daily data reinitialises.
    /// </summary>
    private bool[] _missionClear;

    /// <summary>
    /// Row widgets for the daily panel children Item1 to Item3, stored at indices 0 to 2 by
    /// OnAwake.
    /// </summary>
    private UILabel[] _title = new UILabel[3];
    private UILabel[] _pointsLabel = new UILabel[3];
    private UISlider[] _sliders = new UISlider[3];
    private UISprite[] _numberBg = new UISprite[3];
    /// <summary>
    /// Row number background colours: index 0 while the target is unmet, index 1 once current
    /// progress reaches the target.
    /// </summary>
    private Color[] _numberBgColors = { new Color(0.211f, 0.211f, 0.211f, 1f), new Color(1f, 0.823f, 0f, 1f) };
    /// <summary>
    /// Reused for every formatted string; Length is set to 0 before each use so earlier text never
    /// leaks into the next label.
    /// </summary>
    private StringBuilder _sb = new StringBuilder();

    /// <summary>
    /// In the tab arrays, index 1 styles the selected tab and index 0 the other one: the selected
    /// tab moves up 17 units while its label drops to the origin, and the unselected tab does the
    /// reverse.
    /// </summary>
    private Vector3[] _tabPos = { new Vector3(0f, 0f, 0f), new Vector3(0f, 17f, 0f) };
    private Vector3[] _tabLabelPos = { new Vector3(0f, 17f, 0f), new Vector3(0f, 0f, 0f) };
    private Color[] _tabColor = { new Color(0.305f, 0.235f, 0.556f, 1f), new Color(0.294f, 0.537f, 0.862f, 1f) };
    private Color[] _tabLabelColor = { new Color(1f, 1f, 1f, 1f), new Color(0f, 0.941f, 1f, 1f) };
    /// <summary>
    /// Reward button label colour: index 0 while the button is usable, index 1 while the lock
    /// sprite is shown.
    /// </summary>
    private Color[] _rewardBtnLabelColor = { new Color(1f, 1f, 1f, 1f), new Color(0.294f, 0.537f, 0.862f, 1f) };
    /// <summary>
    /// Snapshot of main mission entries, sorted by QuestItemCompare; list view item indices address
    /// this list directly.
    /// </summary>
    private List<MainMissionData> _listData = new List<MainMissionData>();

    /// <summary>
    /// True from PlayStarUp until PlayStarUpProc finishes, for callers that need to know the star
    /// animation is still running.
    /// </summary>
    public bool _isStarUp { get; private set; }
    /// <summary>
    /// Keeps DailyMissionTimeProc looping; set in SetMissionKind and cleared by both close paths so
    /// the coroutine ends.
    /// </summary>
    private bool _isOpen;
    /// <summary>
    /// Set only by SetRewarded; when true, closing the popup sets popupParam.param to 1 and shows
    /// the full-screen banner ad.
    /// </summary>
    private bool _isRewarded;

    /// <summary>
    /// Resolves every child widget by fixed hierarchy path; if a path no longer matches, Find
    /// returns null and the following GetComponent call throws, so prefab renames must be mirrored
    /// here.
    /// </summary>
    protected override void OnAwake()
	{
        base.OnAwake();

        _appManager = UnitySingleton<AppManager>.Instance;
        _dailyMissionData = _appManager.UserDailyMission;

        _dailyBtn = transform.Find("Bg/DailyBtnObj/DailyBtn").GetComponent<UISprite>();
        _achieveBtn = transform.Find("Bg/AchieveBtnObj/Achievements").GetComponent<UISprite>();
        _dailyLabel = _dailyBtn.transform.Find("Label").GetComponent<UILabel>();
        _achieveLabel = _achieveBtn.transform.Find("Label").GetComponent<UILabel>();
        _scrollViewObj = transform.Find("Bg/ScrollObj").gameObject;

		// The list view gets its scroll container, the pooled item prefab loaded from Resources,
		// and the scrollbar here, but no data callbacks yet; those are bound in InitMainMission.
		_listVew = new CUIListView();
		_listVew.m_scItemList = transform.Find("Bg/ScrollObj/Scroll View").gameObject;
		_listVew.m_pfItem = Resources.Load<GameObject>( "Prefab/Objectpool/MissionObj" );
		_listVew.m_Scrollbar = transform.Find("Bg/ScrollObj/ScrollBar").GetComponent<UIScrollBar>();

		_missionListInit = false;

		_dailyMissionObj = transform.Find("Bg/DailyMissionObj").gameObject;
		_timeLabel = _dailyMissionObj.transform.Find( "TimeLabel" ).GetComponent<UILabel>();

		// Maps children Item1, Item2 and Item3 to slots 0, 1 and 2 of the four row arrays.
		for (int i = 0; i < 3; ++i)
		{
			_title[i] = _dailyMissionObj.transform.Find(string.Format("Item{0}/Title", i + 1)).GetComponent<UILabel>();
			_pointsLabel[i] = _dailyMissionObj.transform.Find(string.Format("Item{0}/Slider/Point", i + 1)).GetComponent<UILabel>();
			_sliders[i] = _dailyMissionObj.transform.Find(string.Format("Item{0}/Slider", i + 1)).GetComponent<UISlider>();
			_numberBg[i] = _dailyMissionObj.transform.Find(string.Format("Item{0}/NumberBg", i + 1)).GetComponent<UISprite>();
		}

		_getDailyMissionBtn = _dailyMissionObj.transform.Find("RewardBtn").GetComponent<BoxCollider2D>();
		_rewardBtnLabel = _getDailyMissionBtn.transform.Find("Label").GetComponent<UILabel>();
        _lockSpr = _getDailyMissionBtn.transform.Find("LockSpr").GetComponent<UISprite>();

        // Called on the shared daily data once, before any daily row is drawn by InitDailyMission.
        _dailyMissionData.SetLevelData();
        // Fresh clear flags for this instance; _missionCount starts at its default of zero to
        // match.
        _missionClear = new bool[3];
        _isRewarded = false;
	}

    /// <summary>
    /// Countdown to _dailyMissionTime, which is compared in ticks against AppManager.Now. For
    /// example, 2h 5m 9s left shows "02:05:09". TimeSpan.Hours is only the hours part of the span,
    /// 0 to 23, so whole days are not shown. The first value is drawn immediately, so the label is
    /// never stale for the first second.
    /// </summary>
    private IEnumerator DailyMissionTimeProc()
    {
        float fs = 0f;
        var span = new System.TimeSpan(_dailyMissionData._dailyMissionTime - _appManager.Now.Ticks);
        _timeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);

        while (_isOpen)
        {
            fs += Time.deltaTime;
            // Updates at most once per accumulated second; subtracting 1 rather than zeroing keeps
            // the leftover fraction, so frame timing does not make the clock drift.
            if (fs >= 1f)
            {
                fs -= 1f;
                span = new System.TimeSpan(_dailyMissionData._dailyMissionTime - _appManager.Now.Ticks);
                _timeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);

                // Once the deadline is reached, InitDailyMission runs on every later tick; the
                // data object's InitDailyMission decides whether a new day actually starts.
                if (span.Ticks <= 0)
                    InitDailyMission();
            }

            yield return null;
        }
    }

    /// <summary>
    /// Entry point when the popup is opened. _isOpen must be true before the coroutine starts, or
    /// DailyMissionTimeProc's loop would exit at its first check. The countdown runs whichever tab
    /// is chosen.
    /// </summary>
    public void SetMissionKind( MISSION_KIND kind )
    {
        _isOpen = true;
        _missionKind = kind;
        CheckMissionPopup();
        StartCoroutine(DailyMissionTimeProc());
    }

    /// <summary>
    /// Applies the selected-tab style to one tab and the unselected style to the other, switches
    /// between the daily panel and the scroll list, and initialises the shown tab. The main tab
    /// passes this transform to TopUI.SwitchComboPanel, and the daily tab passes null.
    /// </summary>
    private void CheckMissionPopup()
    {
        switch (_missionKind)
        {
            case MISSION_KIND.DAILY:
                {
                    _dailyBtn.transform.localPosition = _tabPos[1];
                    _dailyLabel.transform.localPosition = _tabLabelPos[1];
                    _dailyBtn.color = _tabColor[1];
                    _dailyLabel.color = _tabLabelColor[1];
                    _dailyLabel.fontSize = 32;

                    _achieveBtn.transform.localPosition = _tabPos[0];
                    _achieveLabel.transform.localPosition = _tabLabelPos[0];
                    _achieveBtn.color = _tabColor[0];
                    _achieveLabel.color = _tabLabelColor[0];
                    _achieveLabel.fontSize = 28;

                    _dailyMissionObj.SetActive(true);
                    _scrollViewObj.SetActive(false);
                    InitDailyMission();
                    UnitySingleton<TopUI>.Instance.SwitchComboPanel( null );
                    break;
                }
            case MISSION_KIND.MAIN:
                {
                    _dailyBtn.transform.localPosition = _tabPos[0];
                    _dailyLabel.transform.localPosition = _tabLabelPos[0];
                    _dailyBtn.color = _tabColor[0];
                    _dailyLabel.color = _tabLabelColor[0];
                    _dailyLabel.fontSize = 28;

                    _achieveBtn.transform.localPosition = _tabPos[1];
                    _achieveLabel.transform.localPosition = _tabLabelPos[1];
                    _achieveBtn.color = _tabColor[1];
                    _achieveLabel.color = _tabLabelColor[1];
                    _achieveLabel.fontSize = 32;

                    _scrollViewObj.SetActive(true);
                    _dailyMissionObj.SetActive(false);
                    InitMainMission();
                    UnitySingleton<TopUI>.Instance.SwitchComboPanel( transform );
                    break;
                }
        }
    }

    /// <summary>
    /// Each call first calls SetAppRunningTime and saves user info. The first call binds the list
    /// callbacks, takes one entry per missionData index from GetCurrentAppearData, sorts the
    /// entries, builds the list and focuses item 0. Later calls overwrite the entries position by
    /// position in source order, then sort again, because the previous sort moved them. The mission
    /// count must therefore not exceed the count at the first build.
    /// </summary>
    public void InitMainMission()
    {
        _appManager.UserMission.SetAppRunningTime();
        _appManager.UserInfoSave();

        if (_missionListInit == false)
        {
            _listVew.OnUpdateItem = OnUpdateItem;
            _listVew.OnGetItemCount = OnGetItemCount;
            _listData.Clear();
            for (int i = 0; i < _appManager.UserMission.missionData.Count; ++i)
            {
                MainMissionData md = _appManager.UserMission.GetCurrentAppearData(i);
                _listData.Add(md);
            }
            _listData.Sort(new QuestItemCompare());
            _listVew.Init();
            _listVew.SetFocus(0);
            _missionListInit = true;
        }
        else
        {
            for (int i = 0; i < _appManager.UserMission.missionData.Count; ++i)
            {
                _listData[i] = _appManager.UserMission.GetCurrentAppearData(i);
            }
            _listData.Sort(new QuestItemCompare());
            _listVew.Refresh();
        }
    }

    /// <summary>
    /// List view callback: index is a position in the sorted _listData, not a missionData index.
    /// </summary>
    private void OnUpdateItem(int index, GameObject item)
    {
        item.GetComponent<MissionItem>().Init(_listData[index]);
    }

    /// <summary>
    /// The list view sizes itself from this count, which is fixed after the first InitMainMission.
    /// </summary>
    private int OnGetItemCount()
    {
        return _listData.Count;
    }

    private void InitDailyMission()
    {
        Init();
    }

    /// <summary>
    /// The data object's InitDailyMission returns true when it starts a new daily set. The clear
    /// flags and count are then reset so the new rows are counted from zero before the refresh
    /// redraws them.
    /// </summary>
    private void Init()
    {
        if (_dailyMissionData.InitDailyMission())
        {
            _missionClear = new bool[3];
            _missionCount = 0;
        }

		RefreshDailyMissionValue();
	}

    /// <summary>
    /// Walks a fixed order of mission kinds, and each enabled flag takes the next free row slot, so
    /// slot meaning depends on which flags are set. A row shows a localised title formatted with
    /// the target, a slider set to current/target, and the text "current / target" with thousands
    /// separators. For example, 1250 of 3000 gives slider 0.4167 and "1,250 / 3,000". Reaching the
    /// target colours the number background and, the first time for that slot, adds to
    /// _missionCount.
    /// </summary>
    public void RefreshDailyMissionValue()
    {
        int index = 0;
        if (_dailyMissionData._dailyCoin)
        {
            _sb.Length = 0;
            _sb.AppendFormat(UnitySingleton<DataManager>.Instance.GetGameText("dmpoint"), _dailyMissionData._descDailyCoin);
            _title[index].text = _sb.ToString();
            // The float casts prevent integer division, which would give 0 for 1250/3000. A target
            // of 0 gives a float result of infinity, or NaN when current is also 0, rather than an
            // exception.
            _sliders[index].value = (float)_dailyMissionData._currentDailyCoin / (float)_dailyMissionData._descDailyCoin;
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0} / {1:#,##0}", _dailyMissionData._currentDailyCoin, _dailyMissionData._descDailyCoin);
            _pointsLabel[index].text = _sb.ToString();

            if (_dailyMissionData._currentDailyCoin >= _dailyMissionData._descDailyCoin)
            {
                _numberBg[index].color = _numberBgColors[1];
                if (_missionClear[index] == false)
                {
                    _missionCount++;
                    _missionClear[index] = true;
                }
            }
            else
            {
                _numberBg[index].color = _numberBgColors[0];
            }
            index++;
        }
        if (_dailyMissionData._dailyContinueWin)
        {
            _sb.Length = 0;
            _sb.AppendFormat(UnitySingleton<DataManager>.Instance.GetGameText("dmcontinuewin"), _dailyMissionData._descDailyContinueWin);
            _title[index].text = _sb.ToString();
            _sliders[index].value = (float)_dailyMissionData._currentDailyContinueWin / (float)_dailyMissionData._descDailyContinueWin;
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0} / {1:#,##0}", _dailyMissionData._currentDailyContinueWin, _dailyMissionData._descDailyContinueWin);
            _pointsLabel[index].text = _sb.ToString();

            if (_dailyMissionData._currentDailyContinueWin >= _dailyMissionData._descDailyContinueWin)
            {
                _numberBg[index].color = _numberBgColors[1];

                if (_missionClear[index] == false)
                {
                    _missionCount++;
                    _missionClear[index] = true;
                }
            }
            else
            {
                _numberBg[index].color = _numberBgColors[0];
            }

            index++;
        }
        // The time-attack target is a duration in seconds, split for the title; for example, 95
        // gives min 1 and sec 35, and the title also gets the fixed count 3. Progress is measured
        // against that fixed 3, not against the duration, so 2 completed shows slider 0.667 and "2
        // / 3".
        if (_dailyMissionData._dailyTimeAttack)
        {
            _sb.Length = 0;
            int min = _dailyMissionData._descDailyTimeAttack / 60;
            int sec = _dailyMissionData._descDailyTimeAttack % 60;
            _sb.AppendFormat(UnitySingleton<DataManager>.Instance.GetGameText("dmtimewin"), min, sec, 3);
            _title[index].text = _sb.ToString();
            _sliders[index].value = _dailyMissionData._currentDailyTimeAttack / 3f;
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0} / {1:#,##0}", _dailyMissionData._currentDailyTimeAttack, 3);
            _pointsLabel[index].text = _sb.ToString();

            if (_dailyMissionData._currentDailyTimeAttack >= 3)
            {
                _numberBg[index].color = _numberBgColors[1];
                if (_missionClear[index] == false)
                {
                    _missionCount++;
                    _missionClear[index] = true;
                }
            }
            else
            {
                _numberBg[index].color = _numberBgColors[0];
            }

            index++;
        }
        if (_dailyMissionData._dailyWinsInARow)
        {
            _sb.Length = 0;
            _sb.AppendFormat(UnitySingleton<DataManager>.Instance.GetGameText("dmwinningstreak"), _dailyMissionData._descDailyWinsInARow);
            _title[index].text = _sb.ToString();
            _sliders[index].value = (float)_dailyMissionData._currentDailyWinsInARow / (float)_dailyMissionData._descDailyWinsInARow;
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0} / {1:#,##0}", _dailyMissionData._currentDailyWinsInARow, _dailyMissionData._descDailyWinsInARow);
            _pointsLabel[index].text = _sb.ToString();

            if (_dailyMissionData._currentDailyWinsInARow >= _dailyMissionData._descDailyWinsInARow)
            {
                _numberBg[index].color = _numberBgColors[1];
                if (_missionClear[index] == false)
                {
                    _missionCount++;
                    _missionClear[index] = true;
                }
            }
            else
            {
                _numberBg[index].color = _numberBgColors[0];
            }

            index++;
        }
        if (_dailyMissionData._dailyGetStar)
        {
            _sb.Length = 0;
            _sb.AppendFormat(UnitySingleton<DataManager>.Instance.GetGameText("dmgetstar"), _dailyMissionData._descDailyGetStar);
            _title[index].text = _sb.ToString();
            _sliders[index].value = (float)_dailyMissionData._currentDailyGetStar / (float)_dailyMissionData._descDailyGetStar;
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0} / {1:#,##0}", _dailyMissionData._currentDailyGetStar, _dailyMissionData._descDailyGetStar);
            _pointsLabel[index].text = _sb.ToString();

            if (_dailyMissionData._currentDailyGetStar >= _dailyMissionData._descDailyGetStar)
            {
                _numberBg[index].color = _numberBgColors[1];
                if (_missionClear[index] == false)
                {
                    _missionCount++;
                    _missionClear[index] = true;
                }
            }
            else
            {
                _numberBg[index].color = _numberBgColors[0];
            }

            index++;
        }
        if (_dailyMissionData._dailyComboRun)
        {
            _sb.Length = 0;
            _sb.AppendFormat(UnitySingleton<DataManager>.Instance.GetGameText("dmcomborun"), _dailyMissionData._descDailyComboRun);
            _title[index].text = _sb.ToString();
            _sliders[index].value = (float)_dailyMissionData._currentDailyComboRun / (float)_dailyMissionData._descDailyComboRun;
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0} / {1:#,##0}", _dailyMissionData._currentDailyComboRun, _dailyMissionData._descDailyComboRun);
            _pointsLabel[index].text = _sb.ToString();

            if (_dailyMissionData._currentDailyComboRun >= _dailyMissionData._descDailyComboRun)
            {
                _numberBg[index].color = _numberBgColors[1];
                if (_missionClear[index] == false)
                {
                    _missionCount++;
                    _missionClear[index] = true;
                }
            }
            else
            {
                _numberBg[index].color = _numberBgColors[0];
            }

            index++;
        }
        if (_dailyMissionData._dailyAds)
        {
            _sb.Length = 0;
            _sb.AppendFormat(UnitySingleton<DataManager>.Instance.GetGameText("dmads"), _dailyMissionData._descDailyAds);
            _title[index].text = _sb.ToString();
            _sliders[index].value = (float)_dailyMissionData._currentDailyAds / (float)_dailyMissionData._descDailyAds;
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0} / {1:#,##0}", _dailyMissionData._currentDailyAds, _dailyMissionData._descDailyAds);
            _pointsLabel[index].text = _sb.ToString();

            if (_dailyMissionData._currentDailyAds >= _dailyMissionData._descDailyAds)
            {
                _numberBg[index].color = _numberBgColors[1];
                if (_missionClear[index] == false)
                {
                    _missionCount++;
                    _missionClear[index] = true;
                }
            }
            else
            {
                _numberBg[index].color = _numberBgColors[0];
            }

            index++;
        }
        if (_dailyMissionData._dailyGamePlay)
        {
            _sb.Length = 0;
            _sb.AppendFormat(UnitySingleton<DataManager>.Instance.GetGameText("dmgameplay"), _dailyMissionData._descDailyGamePlay);
            _title[index].text = _sb.ToString();
            _sliders[index].value = (float)_dailyMissionData._currentDailyGamePlay / (float)_dailyMissionData._descDailyGamePlay;
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0} / {1:#,##0}", _dailyMissionData._currentDailyGamePlay, _dailyMissionData._descDailyGamePlay);
            _pointsLabel[index].text = _sb.ToString();

            if (_dailyMissionData._currentDailyGamePlay >= _dailyMissionData._descDailyGamePlay)
            {
                _numberBg[index].color = _numberBgColors[1];
                if (_missionClear[index] == false)
                {
                    _missionCount++;
                    _missionClear[index] = true;
                }
            }
            else
            {
                _numberBg[index].color = _numberBgColors[0];
            }

            index++;
        }
        if (_dailyMissionData._dailyMenuOpen)
        {
            _sb.Length = 0;
            _sb.AppendFormat(UnitySingleton<DataManager>.Instance.GetGameText("dmmenuopen"), _dailyMissionData._descDailyMenuOpen);
            _title[index].text = _sb.ToString();
            _sliders[index].value = (float)_dailyMissionData._currentDailyMenuOpen / (float)_dailyMissionData._descDailyMenuOpen;
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0} / {1:#,##0}", _dailyMissionData._currentDailyMenuOpen, _dailyMissionData._descDailyMenuOpen);
            _pointsLabel[index].text = _sb.ToString();

            if (_dailyMissionData._currentDailyMenuOpen >= _dailyMissionData._descDailyMenuOpen)
            {
                _numberBg[index].color = _numberBgColors[1];
                if (_missionClear[index] == false)
                {
                    _missionCount++;
                    _missionClear[index] = true;
                }
            }
            else
            {
                _numberBg[index].color = _numberBgColors[0];
            }

            index++;
        }
        if (_dailyMissionData._dailyMenuShare)
        {
            _sb.Length = 0;
            _sb.AppendFormat(UnitySingleton<DataManager>.Instance.GetGameText("dmmenushare"), _dailyMissionData._descDailyMenuShare);
            _title[index].text = _sb.ToString();
            _sliders[index].value = (float)_dailyMissionData._currentDailyMenuShare / (float)_dailyMissionData._descDailyMenuShare;
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0} / {1:#,##0}", _dailyMissionData._currentDailyMenuShare, _dailyMissionData._descDailyMenuShare);
            _pointsLabel[index].text = _sb.ToString();

            if (_dailyMissionData._currentDailyMenuShare >= _dailyMissionData._descDailyMenuShare)
            {
                _numberBg[index].color = _numberBgColors[1];
                if (_missionClear[index] == false)
                {
                    _missionCount++;
                    _missionClear[index] = true;
                }
            }
            else
            {
                _numberBg[index].color = _numberBgColors[0];
            }

            index++;
        }
        if (_dailyMissionData._dailyTowerShare)
        {
            _sb.Length = 0;
            _sb.AppendFormat(UnitySingleton<DataManager>.Instance.GetGameText("dmtowershare"), _dailyMissionData._descDailyTowerShare);
            _title[index].text = _sb.ToString();
            _sliders[index].value = (float)_dailyMissionData._currentDailyTowerShare / (float)_dailyMissionData._descDailyTowerShare;
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0} / {1:#,##0}", _dailyMissionData._currentDailyTowerShare, _dailyMissionData._descDailyTowerShare);
            _pointsLabel[index].text = _sb.ToString();

            if (_dailyMissionData._currentDailyTowerShare >= _dailyMissionData._descDailyTowerShare)
            {
                _numberBg[index].color = _numberBgColors[1];
                if (_missionClear[index] == false)
                {
                    _missionCount++;
                    _missionClear[index] = true;
                }
            }
            else
            {
                _numberBg[index].color = _numberBgColors[0];
            }

            index++;
        }
        if (_dailyMissionData._dailyStatShare)
        {
            _sb.Length = 0;
            _sb.AppendFormat(UnitySingleton<DataManager>.Instance.GetGameText("dmstatshare"), _dailyMissionData._descDailyStatShare);
            _title[index].text = _sb.ToString();
            _sliders[index].value = (float)_dailyMissionData._currentDailyStatShare / (float)_dailyMissionData._descDailyStatShare;
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0} / {1:#,##0}", _dailyMissionData._currentDailyStatShare, _dailyMissionData._descDailyStatShare);
            _pointsLabel[index].text = _sb.ToString();

            if (_dailyMissionData._currentDailyStatShare >= _dailyMissionData._descDailyStatShare)
            {
                _numberBg[index].color = _numberBgColors[1];
                if (_missionClear[index] == false)
                {
                    _missionCount++;
                    _missionClear[index] = true;
                }
            }
            else
            {
                _numberBg[index].color = _numberBgColors[0];
            }

            index++;
        }
        if (_dailyMissionData._dailyShuffleUse)
        {
            _sb.Length = 0;
            _sb.AppendFormat(UnitySingleton<DataManager>.Instance.GetGameText("dmshuffleuse"), _dailyMissionData._descDailyShuffleUse);
            _title[index].text = _sb.ToString();
            _sliders[index].value = (float)_dailyMissionData._currentDailyShuffleUse / (float)_dailyMissionData._descDailyShuffleUse;
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0} / {1:#,##0}", _dailyMissionData._currentDailyShuffleUse, _dailyMissionData._descDailyShuffleUse);
            _pointsLabel[index].text = _sb.ToString();

            if (_dailyMissionData._currentDailyShuffleUse >= _dailyMissionData._descDailyShuffleUse)
            {
                _numberBg[index].color = _numberBgColors[1];
                if (_missionClear[index] == false)
                {
                    _missionCount++;
                    _missionClear[index] = true;
                }
            }
            else
            {
                _numberBg[index].color = _numberBgColors[0];
            }

            index++;
        }
        if (_dailyMissionData._dailyHintUse)
        {
            _sb.Length = 0;
            _sb.AppendFormat(UnitySingleton<DataManager>.Instance.GetGameText("dmhintuse"), _dailyMissionData._descDailyHintUse);
            _title[index].text = _sb.ToString();
            _sliders[index].value = (float)_dailyMissionData._currentDailyHintUse / (float)_dailyMissionData._descDailyHintUse;
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0} / {1:#,##0}", _dailyMissionData._currentDailyHintUse, _dailyMissionData._descDailyHintUse);
            _pointsLabel[index].text = _sb.ToString();

            if (_dailyMissionData._currentDailyHintUse >= _dailyMissionData._descDailyHintUse)
            {
                _numberBg[index].color = _numberBgColors[1];
                if (_missionClear[index] == false)
                {
                    _missionCount++;
                    _missionClear[index] = true;
                }
            }
            else
            {
                _numberBg[index].color = _numberBgColors[0];
            }

            index++;
        }
        if (_dailyMissionData._dailyUndoUse)
        {
            _sb.Length = 0;
            _sb.AppendFormat(UnitySingleton<DataManager>.Instance.GetGameText("dmundouse"), _dailyMissionData._descDailyUndoUse);
            _title[index].text = _sb.ToString();
            _sliders[index].value = (float)_dailyMissionData._currentDailyUndoUse / (float)_dailyMissionData._descDailyUndoUse;
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0} / {1:#,##0}", _dailyMissionData._currentDailyUndoUse, _dailyMissionData._descDailyUndoUse);
            _pointsLabel[index].text = _sb.ToString();

            if (_dailyMissionData._currentDailyUndoUse >= _dailyMissionData._descDailyUndoUse)
            {
                _numberBg[index].color = _numberBgColors[1];
                if (_missionClear[index] == false)
                {
                    _missionCount++;
                    _missionClear[index] = true;
                }
            }
            else
            {
                _numberBg[index].color = _numberBgColors[0];
            }

            index++;
        }

        // The reward unlocks only when three slots are complete and the reward has not been taken
        // today. After a claim sets the taken flag, the refresh in the claim callback locks the
        // button again.
        if (_missionCount >= 3 && _dailyMissionData._isGetRewardDailyMission == false)
        {
            SwitchRewardBtn( true );
        }
        else
        {
            SwitchRewardBtn( false );
        }
    }

    /// <summary>
    /// value true unlocks the button: the lock sprite is hidden, the label uses the usable colour,
    /// and the button's collider is enabled. value false reverses all three.
    /// </summary>
    private void SwitchRewardBtn( bool value )
    {
        _lockSpr.enabled = ! value;
        _rewardBtnLabel.color = _lockSpr.enabled ? _rewardBtnLabelColor[1] : _rewardBtnLabelColor[0];
        _getDailyMissionBtn.enabled = value;
    }

    /// <summary>
    /// Shows the reward in a pushed message popup whose back key is disabled. The same remote count
    /// is used for hint, undo and shuffle, and a separate count for stars. Closing the message
    /// always pops it, but only a Custom result with param 1 grants anything. Ok and any other
    /// result just close the popup and leave the reward unclaimed.
    /// </summary>
    public void OnClickGetReward()
    {
        UIPopupPushMessage popup = ( UIPopupPushMessage )UIPopupBase.Push("ui_popup_pushmessage");
        popup.IsKeyBackUsed = false;
        CRecieveItem item = new CRecieveItem();
        item.SetHint( UnitySingleton<FirebaseDatabaseManager>.Instance._dailyMissionRewardCount );
        item.SetUndo( UnitySingleton<FirebaseDatabaseManager>.Instance._dailyMissionRewardCount );
        item.SetShuffle( UnitySingleton<FirebaseDatabaseManager>.Instance._dailyMissionRewardCount );
        item.SetStar( UnitySingleton<FirebaseDatabaseManager>.Instance._dailyMissionStarCount );
        popup.Init( item );

		popup.onPopupMessage = (popupBase) => {
            UIPopupBase.Pop( popupBase );

            if( popupBase.popupParam.msg == UIPopupMsg.Ok ) { 
            } else if( popupBase.popupParam.msg == UIPopupMsg.Custom ) {
                if( popupBase.popupParam.param == 1 ) {
                    // Only positive amounts are applied, and each one updates the matching BotUI
                    // item display after AppManager stores it.
                    if( item._hint > 0 ) {
                        UnitySingleton<AppManager>.Instance.SetHintItem( item._hint );
                        UnitySingleton<BotUI>.Instance.SetHint();
                    }
                    if( item._undo > 0 ) {
                        UnitySingleton<AppManager>.Instance.SetUndoItem( item._undo );
                        UnitySingleton<BotUI>.Instance.SetUndo();
                    }
                    if( item._shuffle > 0 ) {
                        UnitySingleton<AppManager>.Instance.SetShuffleItem( item._shuffle );
                        UnitySingleton<BotUI>.Instance.SetShuffle();
                    }
                    if( item._star > 0 ) {
                        UnitySingleton<AppManager>.Instance.SetStarAdd( item._star, true );
                    }
                    // The taken flag is saved before the refresh, so RefreshDailyMissionValue sees
                    // it and locks the button; item.Init runs only after its amounts have been
                    // granted.
                    UnitySingleton<AppManager>.Instance.UserDailyMission.SetGetRewardDailyMission( true );
                    UnitySingleton<AppManager>.Instance.UserInfoSave();
                    item.Init();
                    RefreshDailyMissionValue();
                }
            } else {
            }
		};

	}

    /// <summary>
    /// Ignored while IsKeyBackUsed is false, as it is during the star animation. Switching tabs
    /// does not restart the countdown coroutine.
    /// </summary>
    public void OnClickDailyBtn()
    {
        if (IsKeyBackUsed == false)
            return;
        _missionKind = MISSION_KIND.DAILY;
        CheckMissionPopup();
    }

    /// <summary>
    /// Same guard as the daily tab; this tab switch initialises or refreshes the main mission list.
    /// </summary>
    public void OnClickAchieveBtn()
    {
        if (IsKeyBackUsed == false)
            return;
        _missionKind = MISSION_KIND.MAIN;
        CheckMissionPopup();
    }

    /// <summary>
    /// Marks the animation as running before the coroutine starts, so _isStarUp is already true
    /// when this call returns.
    /// </summary>
    public void PlayStarUp(int start, int count, Transform startTr)
    {
        _isStarUp = true;
        StartCoroutine(PlayStarUpProc(start, count, startTr));
    }

    /// <summary>
    /// Spawns one pooled star effect per frame from startTr, capped at 20, then waits 0.6 s before
    /// TopUI animates the stars from start to start plus the full uncapped reward. For example,
    /// count 35 spawns 20 effects and animates start to start+35. The back key, tab buttons and
    /// close button stay disabled until the end.
    /// </summary>
    private IEnumerator PlayStarUpProc(int start, int count, Transform startTr)
    {
        IsKeyBackUsed = false;
        ComboStarGroup combo = null;
        int reward = count;
        count = Mathf.Min(count, 20);

        while (count > 0)
        {
            combo = (ComboStarGroup)UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.COMBOSTARGROUP);
            combo.SetPosition(startTr, 0.5f);
            count--;
            yield return null;
        }

        float fs = 0f;
        while (fs < 0.6f)
        {
            fs += Time.deltaTime;
            yield return null;
        }

        int end = start + reward;
        UnitySingleton<TopUI>.Instance.RefreshStarLerp( start, end );
        UnitySingleton<BotUI>.Instance.CheckCardNoti();
        UnitySingleton<BotUI>.Instance.CheckMissionNoti();
        IsKeyBackUsed = true;
        _isStarUp = false;
    }

    /// <summary>
    /// Handles the back key only when IsKeyBackUsed is true, and returns that flag. Stopping
    /// _isOpen ends the countdown loop. A rewarded session sets param 1 and shows the banner before
    /// OnPopupCancel, so the value is already in place when that call runs.
    /// </summary>
    public override bool OnKeyBack()
    {
        if( IsKeyBackUsed ) {
            UnitySingleton<TopUI>.Instance.SwitchComboPanel( null );
            _isOpen = false;

            if (_isRewarded == true )
            { 
                popupParam.param = 1; 
                UnitySingleton<AdsManager>.Instance.ShowFullBanner(); 
            }
            OnPopupCancel();
        }
        return IsKeyBackUsed;
    }

    /// <summary>
    /// Same close steps as OnKeyBack, but it finishes with OnPopupCustom instead of OnPopupCancel;
    /// param is again set before that call.
    /// </summary>
    public void OnClickClose()
    {
        if (IsKeyBackUsed == false)
            return;

        UnitySingleton<TopUI>.Instance.SwitchComboPanel( null );
        _isOpen = false;
        if (_isRewarded == true)
        {
            UnitySingleton<AdsManager>.Instance.ShowFullBanner(); 
            popupParam.param = 1;
        }

        OnPopupCustom();
    }

    /// <summary>
    /// Nothing in this class clears the flag again after OnAwake, so once set it applies to every
    /// later close of this instance.
    /// </summary>
    public void SetRewarded()
    {
        _isRewarded = true;
    }
}
