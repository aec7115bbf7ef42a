/*
 * Listens for Firebase Cloud Messaging data messages, adds up the hint, undo, shuffle and star
 * counts they carry in a CRecieveItem, and later offers them through a reward popup.
 * FirebaseMessageInit checks Firebase dependencies, trying one fix if needed, before it subscribes
 * the handlers. OnMessageReceived fills the item. CheckRecieveItem shows the reward popup when
 * something is pending, then moves on to the daily mission popup and finally the stage review
 * prompt.
 */
using UnityEngine;
using Firebase;
using Firebase.Messaging;
public class FirebaseMessageManager : UnitySingleton<FirebaseMessageManager>
{
    public CRecieveItem _recieveItem = null;

    private bool _isInit = false;

    private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

    protected override void Init()
    {
    }

    /// <summary>
    /// _isInit becomes true only once InitializeFirebase runs, so if dependencies stay unavailable
    /// a later call checks them again.
    /// </summary>
    public void FirebaseMessageInit()
    {
        if (_isInit == true)
        {
            return;
        }

        dependencyStatus = FirebaseApp.CheckDependencies();
        if (dependencyStatus != DependencyStatus.Available)
        {
            FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = FirebaseApp.CheckDependencies();
                if (dependencyStatus == DependencyStatus.Available)
                {
                    InitializeFirebase();
                }
            });
        }
        else
        {
            InitializeFirebase();
        }
    }

    void InitializeFirebase()
    {
        FirebaseMessaging.MessageReceived += OnMessageReceived;
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        _isInit = true;
    }
    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
    }

    /// <summary>
    /// Each message replaces whatever an earlier one left unclaimed, because an existing item is
    /// zeroed first.
    /// </summary>
    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        if (_recieveItem == null)
        {
            _recieveItem = new CRecieveItem();

        }
        else
        {
            _recieveItem.Init();
        }
        foreach (string key in e.Message.Data.Keys)
        {
            string _value = e.Message.Data[key];
            int _count = 0;
            // Keys match without regard to case, and unknown keys are ignored. A value that fails
            // to parse leaves _count at 0 and adds nothing. For example, data {H: 3, star: 50}
            // gives hint 3 and star 50.
            switch (key.ToLower())
            {                
                case "h":
                    int.TryParse(_value, out _count);
                    _recieveItem.SetHint(_count);
                    break;
                case "u":
                    int.TryParse(_value, out _count);
                    _recieveItem.SetUndo(_count);
                    break;
                case "s":
                    int.TryParse(_value, out _count);
                    _recieveItem.SetShuffle(_count);
                    break;
                case "star":                    
                    int.TryParse(_value, out _count);
                    _recieveItem.SetStar(_count);
                    break;
            }
        }
    }

    public void CheckRecieveItem()
    {
        // When something is pending, the daily mission and review steps wait until the reward
        // popup closes; otherwise they run at once.
        if (_recieveItem != null && _recieveItem._canReward == true)
        {
            UIPopupPushMessage popupPush = (UIPopupPushMessage)UIPopupPushMessage.Push("ui_popup_pushmessage");
            popupPush.IsKeyBackUsed = false;
            popupPush.Init(_recieveItem);
            popupPush.onPopupMessage = (popupBase) =>
            {
                UIPopupBase.Pop(popupBase);

                if (popupBase.popupParam.msg == UIPopupMsg.None)
                {

                }
                else if (popupBase.popupParam.msg == UIPopupMsg.Custom)
                {

                    // Button 1 grants each positive count, saves and clears the item. Button 2 or
                    // any other value keeps the item, so the next call offers it again.
                    int _btnIndex = popupBase.popupParam.param;
                    switch (_btnIndex)
                    {
                        case 1://보상
                            {
                                if (_recieveItem._hint > 0)
                                {
                                    UnitySingleton<AppManager>.Instance.SetHintItem(_recieveItem._hint);
                                    UnitySingleton<BotUI>.Instance.SetHint();
                                }
                                if (_recieveItem._undo > 0)
                                {
                                    UnitySingleton<AppManager>.Instance.SetUndoItem(_recieveItem._undo);
                                    UnitySingleton<BotUI>.Instance.SetUndo();
                                }
                                if (_recieveItem._shuffle > 0)
                                {
                                    UnitySingleton<AppManager>.Instance.SetShuffleItem(_recieveItem._shuffle);
                                    UnitySingleton<BotUI>.Instance.SetShuffle();
                                }                                
                                if (_recieveItem._star > 0)
                                {
                                    UnitySingleton<AppManager>.Instance.SetStarAdd(_recieveItem._star, true);
                                }
                                UnitySingleton<AppManager>.Instance.UserInfoSave();
                                _recieveItem.Init();
                            }
                            break;
                        case 2:
                            break;
                    }
                }
                else
                {

                }

                // Whatever button was pressed, a daily mission that can be rewarded is shown
                // first, and the review prompt follows when it closes; otherwise
                // ShowOpenDailyMission decides.
                if (UnitySingleton<AppManager>.Instance.UserDailyMission.CanRewardDailyMission())
                {
                    UIPopupMission popup = (UIPopupMission)UIPopupMission.Push("ui_popup_mission");
                    popup.SetMissionKind(MISSION_KIND.DAILY);

                    popup.onPopupMessage = (popupBaseDaily) =>
                    {
                        UIPopupBase.Pop(popupBaseDaily);
                        ShowOpenReviewPopup();
                    };
                }
                else
                {
                    ShowOpenDailyMission();
                }
            };
        }
        else
        {
            if (UnitySingleton<AppManager>.Instance.UserDailyMission.CanRewardDailyMission())
            {
                UIPopupMission popup = (UIPopupMission)UIPopupMission.Push("ui_popup_mission");
                popup.SetMissionKind(MISSION_KIND.DAILY);

                popup.onPopupMessage = (popupBase) =>
                {
                    UIPopupBase.Pop(popupBase);
                    ShowOpenReviewPopup();
                };

            }
            else
            {
                ShowOpenDailyMission();
            }
        }
    }

    void ShowOpenDailyMission()
    {
        // InitDailyMission is always called first; the first-call flag is checked only when it
        // returns false. Either way the flag is cleared before the popup opens.
        if (UnitySingleton<AppManager>.Instance.UserDailyMission.InitDailyMission() || UnitySingleton<AppManager>.Instance._isFirstCallDailyMission == true)
        {
            UnitySingleton<AppManager>.Instance.SetFirstDailyMissionCall(false);

            UIPopupMission dailypopup = (UIPopupMission)UIPopupMission.Push("ui_popup_mission");
            dailypopup.SetMissionKind(MISSION_KIND.DAILY);
            dailypopup.onPopupMessage = (popupBaseDaily) =>
            {
                UIPopupBase.Pop(dailypopup);
                ShowOpenReviewPopup();
            };
        }
        else
        {
            ShowOpenReviewPopup();
        }
    }

    void ShowOpenReviewPopup()
    {
        // Nothing happens when the current scene has no StageManager.
        StageManager stageManager = GameObject.FindObjectOfType<StageManager>();

        if (stageManager != null)
        {
            stageManager.OpenReview();
        }
    }
    /// <summary>
    /// The messaging events are static, so without this they would keep a reference to the
    /// destroyed instance and go on invoking its handlers.
    /// </summary>
    protected void OnDestroy()
    {
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
    }
}

/// <summary>
/// Holds pending push rewards. The setters add to the totals rather than replace them, and Init
/// zeroes all four.
/// </summary>
public class CRecieveItem
{
    

    public int _hint { get; private set; }
    public int _shuffle { get; private set; }
    public int _undo { get; private set; }
    public int _star { get; private set; }
    public bool _canReward
    {
        get
        {
            // Only the sum decides, so counts of opposite sign can cancel: hint 5 with star -5
            // sums to 0 and gives no reward.
            if (_hint + _shuffle + _undo + _star > 0)
            {
                return true;
            }
            return false;
        }
    }
    public void Init()
    {
        _hint = 0;
        _shuffle = 0; ;
        _undo = 0;
        _star = 0;
    }

    public void SetHint(int count)
    {
        _hint += count;
    }
    public void SetUndo(int count)
    {
        _undo += count;
    }
    public void SetShuffle(int count)
    {
        _shuffle += count;
    }
    public void SetStar(int count)
    {
        _star += count;
    }
}
