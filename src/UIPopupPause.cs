/*
 * Handles the in-game pause menu. OnAwake finds the StageManager, caches the button sprites, and
 * paints the sound and card-position buttons from AppManager.UserOption. Each toggle changes the
 * option through AppManager, saves user info, and repaints. CheckSoundIcon also pushes the volumes
 * into SoundManager. Resume, retry and exit close the popup through OnPopupCustom with
 * popupParam.param set to 1, 3 and 2 respectively, and the caller acts on that value. When a
 * winning streak exists, exit first asks for confirmation.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using ApiProtocol;

#pragma warning disable 1591
/// <summary>
/// UIPopupPause.
/// </summary>
public class UIPopupPause : UIPopupBase
{
    private StageManager _stageManager = null;
    private UISprite _bgmBtnSpr = null;
    private UISprite _bgmSpr = null;
    private UISprite _effectBtnSpr = null;
    private UISprite _effectSpr = null;
    private UISprite _cardPosLeft = null;
    private UISprite _cardPosRight = null;

    /// <summary>
    /// Icon tint for each sound button: index 0 when on, index 1 when off.
    /// </summary>
    private Color[] _soundColor = new Color[]
    {
        Color.white, new Color(0.607f, 0.607f, 0.607f, 1.0f)
    };

    /// <summary>
    /// Button background colours: index 0 means on or selected, index 1 means off or unselected.
    /// The two card-position buttons reuse these colours.
    /// </summary>
    private Color[] _soundBtnColor = new Color[]
    {
        new Color(0.65f, 0.843f, 0.007f, 1.0f), new Color(0.211f, 0.211f, 0.211f, 1.0f)
    };

    protected override void OnAwake()
    {
        base.OnAwake();
        if (null == _stageManager)
        {
            // The StageManager is found by GameObject name only when none is assigned yet.
            _stageManager = GameObject.Find("StageManager").GetComponent<StageManager>();
        }

        _bgmBtnSpr = transform.Find("Bg/Bgm").GetComponent<UISprite>();
        _bgmSpr = _bgmBtnSpr.transform.Find("Sprite").GetComponent<UISprite>();
        _effectBtnSpr = transform.Find("Bg/Effect").GetComponent<UISprite>();
        _effectSpr = _effectBtnSpr.transform.Find("Sprite").GetComponent<UISprite>();
        _cardPosLeft = transform.Find("Bg/CardPos/Left").GetComponent<UISprite>();
        _cardPosRight = transform.Find("Bg/CardPos/Right").GetComponent<UISprite>();

        // Sets the initial button visuals from the saved options, which also reapplies the saved
        // volumes.
        CheckSoundIcon();
        CheckCardPos();
    }

    protected override void OnStart()
    {
        base.OnStart();
        // Tapping outside the panel behaves like pressing resume.
        onClickBackground = OnClickResume;
    }

    private void CheckCardPos()
    {
        // Only Left and Right are handled, so any other value leaves both button colours as they
        // were.
        switch (UnitySingleton<AppManager>.Instance.UserOption.card_pos)
        {
            case CardPos.Left:
                _cardPosLeft.color = _soundBtnColor[0];
                _cardPosRight.color = _soundBtnColor[1];
                break;
            case CardPos.Right:
                _cardPosLeft.color = _soundBtnColor[1];
                _cardPosRight.color = _soundBtnColor[0];
                break;
        }
    }

    /// <summary>
    /// 사운드 아이콘 체크.
    /// </summary>
    private void CheckSoundIcon()
    {
        // Besides colouring the buttons, this sets SoundManager's BGM and effect volumes to 1 or
        // 0, so the stored option actually takes effect on the audio.
        if (UnitySingleton<AppManager>.Instance.UserOption.bgm == true)
        {
            _bgmSpr.color = _soundColor[0];
            _bgmBtnSpr.color = _soundBtnColor[0];
            UnitySingleton<SoundManager>.Instance.UserVolumeBGM = 1.0f;
        }
        else
        {
            _bgmSpr.color = _soundColor[1];
            _bgmBtnSpr.color = _soundBtnColor[1];
            UnitySingleton<SoundManager>.Instance.UserVolumeBGM = 0.0f;
        }

        if (UnitySingleton<AppManager>.Instance.UserOption.effect == true)
        {
            _effectSpr.color = _soundColor[0];
            _effectBtnSpr.color = _soundBtnColor[0];
            UnitySingleton<SoundManager>.Instance.UserVolumeETF = 1.0f;
        }
        else
        {
            _effectSpr.color = _soundColor[1];
            _effectBtnSpr.color = _soundBtnColor[1];
            UnitySingleton<SoundManager>.Instance.UserVolumeETF = 0.0f;
        }
    }

    public void OnClickBgm()
    {
        // The order is: flip the option, persist it, then repaint and apply the volume from the
        // new value.
        UnitySingleton<AppManager>.Instance.SwitchBgm();
        UnitySingleton<AppManager>.Instance.UserInfoSave();
        CheckSoundIcon();
    }

    public void OnClickEffect()
    {
        UnitySingleton<AppManager>.Instance.SwitchEffect();
        UnitySingleton<AppManager>.Instance.UserInfoSave();
        CheckSoundIcon();
    }

    public void OnClickCardPos()
    {
        // Left becomes Right, and any other value becomes Left.
        UnitySingleton<AppManager>.Instance.SetCardPos(UnitySingleton<AppManager>.Instance.UserOption.card_pos.Equals(CardPos.Left) ? CardPos.Right : CardPos.Left);
        UnitySingleton<AppManager>.Instance.UserInfoSave();
        // The CardManager is told to switch after the new position has been stored and saved. The
        // Left and Right handlers call it even when that side is already selected.
        UnitySingleton<CardManager>.Instance.SwitchCardPos();
        CheckCardPos();
    }

    public void OnClickCardPosLeft()
    {
        UnitySingleton<AppManager>.Instance.SetCardPos(CardPos.Left);
        UnitySingleton<AppManager>.Instance.UserInfoSave();
        UnitySingleton<CardManager>.Instance.SwitchCardPos();
        CheckCardPos();
    }

    public void OnClickCardPosRight()
    {
        UnitySingleton<AppManager>.Instance.SetCardPos(CardPos.Right);
        UnitySingleton<AppManager>.Instance.UserInfoSave();
        UnitySingleton<CardManager>.Instance.SwitchCardPos();
        CheckCardPos();
    }

    public override bool OnKeyBack()
    {
        OnClickResume();
        return IsKeyBackUsed;
    }

    public void OnClickResume()
    {
        // Param 1 tells the listener to resume.
        popupParam.param = 1;
        OnPopupCustom();
    }

    public void OnClickRetry()
    {
        popupParam.param = 3;
        OnPopupCustom();
    }

    public void OnClickExit()
    {
        // A streak above zero needs confirmation, because confirming clears it.
        if (UnitySingleton<AppManager>.Instance.UserPlay.winningStreak > 0)
        {
            UIPopupBase popupBase = UIPopupBase.Push(UIPopupPrefab.OkCancel);
            popupBase.popupTween = UIPopupTween.Tween;
            popupBase.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");

            // A streak of exactly 1 uses the "initinfo" text with the exit word twice. A larger
            // streak uses "initinfos" with the count in the middle, for example the arguments
            // exit, 3, exit for a streak of 3.
            if (UnitySingleton<AppManager>.Instance.UserPlay.winningStreak == 1)
            {
                popupBase.PopupText = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("initinfo"),
                    UnitySingleton<DataManager>.Instance.GetGameText("exit"),
                    UnitySingleton<DataManager>.Instance.GetGameText("exit"));
            }
            else
            {
                popupBase.PopupText = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("initinfos"),
                    UnitySingleton<DataManager>.Instance.GetGameText("exit"),
                    UnitySingleton<AppManager>.Instance.UserPlay.winningStreak,
                    UnitySingleton<DataManager>.Instance.GetGameText("exit"));
            }

            popupBase.onPopupMessage = (popup) =>
            {
                // On Ok, this resets the CardManager, clears the streak, saves, and closes the
                // pause popup with param 2. The confirmation popup is popped whatever the answer,
                // and a cancel leaves the pause menu open.
                if (popup.popupParam.msg == UIPopupMsg.Ok)
                {
                    UnitySingleton<CardManager>.Instance.CardManagerInit();
                    UnitySingleton<AppManager>.Instance.InitWinningStreak();
                    UnitySingleton<AppManager>.Instance.UserInfoSave();
                    popupParam.param = 2;
                    OnPopupCustom();
                }

                UIPopupBase.Pop(popup);
            };
        }
        else
        {
            // With no streak, the CardManager is reset and the popup closes with no confirmation
            // and no save.
            UnitySingleton<CardManager>.Instance.CardManagerInit();
            popupParam.param = 2;
            OnPopupCustom();
        }
    }
}
