/*
 * Fills one row of the main mission list and handles its reward button. The first call to
 * Init(data) looks up and caches the row's child widgets, and every call after that redraws the
 * row from the given MainMissionData. A redraw sets the icon, the mission name, a progress gauge,
 * up to five step pips for the category and the reward button's state. A click claims the reward
 * through the user mission data, plays the star animation on the open mission popup, adds the
 * stars, saves, and rebuilds the popup's list, which calls Init again on its rows.
 */
using UnityEngine;

public class MissionItem : MonoBehaviour {

    /// <summary>
    /// Step pip colors: index 0 marks steps already passed or rewarded, and index 1 marks steps
    /// still pending.
    /// </summary>
    private static Color[] _categorysColor = new Color[] {
            new Color(1f, 0.819f, 0.003f, 1f),
            new Color(0.211f, 0.211f, 0.211f, 1f),
    };

    /// <summary>
    /// Reward button colors: index 0 is the idle state, index 1 means the reward can be claimed,
    /// and index 2 means the category's last step has been rewarded.
    /// </summary>
    private static Color[] _buttonColor = new Color[] {
            new Color(0.305f, 0.235f, 0.556f, 1f),
            new Color(0.2f, 0.819f, 1f, 1f),
            new Color(0.211f, 0.211f, 0.211f, 1f),
    };

    private Transform _transform;

    private UISprite _icon;

    private UILabel _content;

    private UISlider _guage;

    private UILabel _guageCount;

    private UISprite[] _categorys;

    private UISprite _rewardBtnSpr;

    private Transform _starIconTr;

    private UILabel _starCount;

    private GameObject _completeObj;

    private BoxCollider2D _boxCollider;

    public MainMissionData _data { get; private set; }
    private bool _isInit;

    private UserMainMissionData _appManagerMissionData;

    private Animation _animation;

    /// <summary>
    /// The child hierarchy must contain every path looked up here, because Transform.Find returns
    /// null for a missing child and the GetComponent call that follows then throws.
    /// </summary>
    private void Init()
    {
        _transform = this.transform;
        _icon = _transform.Find("Icon").GetComponent<UISprite>();
        _content = _transform.Find("Content").GetComponent<UILabel>();
        _guage = _transform.Find("GuageBack").GetComponent<UISlider>();
        _guageCount = _transform.Find("GuageBack/GuageLabel").GetComponent<UILabel>();
        // The row has exactly five pips, so a category with more steps shows only its first five.
        _categorys = new UISprite[5];
        for (int i = 0; i < 5; i++)
        {
            _categorys[i] = _transform.Find(string.Format("Category/{0}", i)).GetComponent<UISprite>();
        }
        _rewardBtnSpr = _transform.Find("Reward").GetComponent<UISprite>();
        _animation = _rewardBtnSpr.GetComponent<Animation>();
        _boxCollider = _rewardBtnSpr.transform.GetComponent<BoxCollider2D>();
        _starCount = _transform.Find("Reward/Count").GetComponent<UILabel>();
        _starIconTr = _transform.Find("Reward/Star");
        _completeObj = _transform.Find("Reward/RewardedObj").gameObject;

        _appManagerMissionData = UnitySingleton<AppManager>.Instance.UserMission;
        _isInit = true;
    }

    /// <summary>
    /// Rows can be reused for other missions; only the first call does the component lookup.
    /// </summary>
    public void Init(MainMissionData data)
    {
        if (!_isInit)
            Init();

        _data = data;
        ExportMainMission export = UnitySingleton<DataManager>.Instance.GetDataToIdInCategory(_data.category, _data.id);
        

        // The icon cycles through four sprites by category: category 5 gives "m1".
        _icon.spriteName = string.Format("m{0}", _data.category % 4);
        _content.text = UnitySingleton<DataManager>.Instance.GetMissionName(_data.category, _data.id);

        // The gauge shows the category's current count, but a completed mission is pinned to its
        // target so the gauge reads full. For example, descCount 100 gives "100/100" and a value
        // of 1.
        int value = Mathf.Min(_appManagerMissionData.GetCurrentCount(_data.category));
        if(_data.isComplete)
        {
            value = _data.descCount;
        }
        // The #,##0 format adds thousands separators: 1234 becomes "1,234".
        _guageCount.text = string.Format("{0:#,##0}/{1:#,##0}", value, _data.descCount);
        _guage.value = (float)value / (float)(_data.descCount);

        // Pips below missionCount are shown. Those before the current id use the done color, and
        // the current and later pips use it only once this mission is rewarded. Example:
        // missionCount 3, id 1, not rewarded gives pip 0 done, pips 1 and 2 pending, and pips 3
        // and 4 hidden.
        int missionCount = _appManagerMissionData.GetMissionCount(_data.category);
        for (int i = 0; i < _categorys.Length; i++)
        {
            if (i < missionCount)
            {
                _categorys[i].enabled = true;
                if (i < _data.id)
                {
                    _categorys[i].color = _categorysColor[0];
                }
                else
                {
                    if (_data.isReward)
                    {
                        _categorys[i].color = _categorysColor[0];
                    }
                    else
                    {
                        _categorys[i].color = _categorysColor[1];
                    }
                }
            }
            else
            {
                _categorys[i].enabled = false;
            }
        }

        _starCount.text = string.Format("{0:#,##0}", export.reward);

        // An unrewarded mission's button is clickable and animated only once it is complete. A
        // rewarded mission's button is always disabled. It shows the rewarded marker and the final
        // color only when id is the last step (id >= missionCount - 1), otherwise it falls back to
        // the idle color.
        if (!_data.isReward)
        {
            _completeObj.SetActive(false);
            if (_data.isComplete)
            {
                _boxCollider.enabled = true;
                _rewardBtnSpr.color = _buttonColor[1];
                _animation.Play();
            }
            else
            {
                _boxCollider.enabled = false;
                _rewardBtnSpr.color = _buttonColor[0];
                _animation.Stop();
            }
        }
        else
        {
            _animation.Stop();
            _boxCollider.enabled = false;
            if (_data.id >= missionCount - 1)
            {
                _completeObj.SetActive(true);
                _rewardBtnSpr.color = _buttonColor[2];
            }
            else
            {
                _completeObj.SetActive(false);
                _rewardBtnSpr.color = _buttonColor[0];
            }
        }
    }

    /// <summary>
    /// While the popup's star animation runs, clicks are ignored so the reward cannot be claimed
    /// twice. The star total is read for PlayStarUp before SetStarAdd adds the new stars, so the
    /// animation starts from the old total. The list is rebuilt only after the save.
    /// </summary>
    public void OnClickRewardBtn()
    {
        UIPopupMission popup = (UIPopupMission)UIPopupMission.CurrentPopup();
        if (popup._isStarUp)
            return;

        int star = UnitySingleton<AppManager>.Instance.UserMission.GetReward(_data.category, _data.id);

        popup.PlayStarUp(UnitySingleton<AppManager>.Instance.UserItem.star, star, _starIconTr);
        UnitySingleton<AppManager>.Instance.SetStarAdd(star, false);
        UnitySingleton<AppManager>.Instance.UserInfoSave();
        popup.SetRewarded();
        popup.InitMainMission();
    }
}
