/*
 * Runs the bottom bar of the card game screen: the in-game item buttons (shuffle, hint, undo, auto
 * complete, new game) and the lobby menu buttons beneath them. BotUIInit must be called before
 * anything else here, because it looks up every child object by path, wires clicks to CardManager
 * or to handlers in this class, fills the item count labels, sets the mission and deck shop badges
 * and then adjusts anchors. The lobby icons slide between two stored positions, and one field
 * tracks the running slide so a new slide stops the old one. The retry, exit and new game handlers
 * reset the stage, cards, winning streak and save data. Exit and new game either do this at once
 * or hand a callback to StageManager and switch it to the EALRYRESULT state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using DG.Tweening;

public class BotUI : UnitySingleton<BotUI>
{
    /// <summary>
    /// Background colours for the long button strip. UpLobbyIcon applies index 0 when the icons
    /// rise, and DownLobbyIcon applies index 1 when they drop.
    /// </summary>
    private Color[] _btnBgColor = new Color[]
    {
        new Color(0.203f, 0.431f, 0.733f, 1f),
        new Color(0.067f, 0.247f, 0.427f, 1f),
    };
    /// <summary>
    /// Set in BotUIInit along with the other cached references, so every method below assumes
    /// BotUIInit has already run.
    /// </summary>
    private AppManager _appManager;
    private CardManager _cardManager;
    private Transform _transform;
    /// <summary>
    /// 스테이지 매니저
    /// </summary>
    private StageManager _stageManager;
    /// <summary>
    /// Found in BotUIInit and readable from outside. IphoneAnchorProc re-anchors it to this panel's
    /// top edge.
    /// </summary>
    public Transform _winningStreakAnchor { get; private set; }
    // 아이콘 제어용 
    private GameObject _itemIcons;
    /// <summary>
    /// Starts hidden in BotUIInit and is shown only through SwitchAutoCompleteBtn. SwitchItemIcons
    /// can hide it but never shows it.
    /// </summary>
    private GameObject _autoCompleteObj;
    private UIWidget _autoCompleteWidget;
    /// <summary>
    /// 좌측부터 NONE SHUFFLE HINT UNDO NEW GAME 
    /// </summary>
    private GameObject _hintObj;
    private BoxCollider2D _hintCol;
    private UIWidget _hintWidget;
    /// <summary>
    /// Shows the hint count with group separators. SetHint writes it directly and SetLerpHintProc
    /// counts it up or down.
    /// </summary>
    private UILabel _hintLabel;
    private UILabel _hintSubject;
    // 아이템 수량 에니메이션용 
    private Animation _hintPopAni;
    private GameObject _undoObj;
    private BoxCollider2D _undoCol;
    private UIWidget _undoWidget;
    private UILabel _undoLabel;
    private UILabel _undoSubject;
    private Animation _undoPopAni;
    private GameObject _shuffleObj;
    private BoxCollider2D _shuffleCol;
    private UIWidget _shuffleWidget;
    private UILabel _shuffleLabel;
    private UILabel _shuffleSubject;
    private Animation _shufflePopAni;
    // 통합된(NONE SHUFFLE HINT UNDO NEW GAME) 아이콘 에니메이션용 
    private Animation _itemIconAni;
    // 부모 오브젝트에서 애니메이션 시킴.  
    private Animation _newGameBtnAni;
    /// <summary>
    /// 뉴게임버튼 확장시 보여지는 EXIT NEWGAME RETRY 
    /// </summary>
    private GameObject _newGameChildExitBtn;
    private GameObject _newGameChildRetryBtn;
    private GameObject _newGameChildNewGameBtn;
    /// <summary>
    /// 전환용으로 빼놈 
    /// </summary>
    private UISprite _newGameChildExitSpr;
    private UISprite _newGameChildRetrySpr;
    private UISprite _newGameChildNewGameSpr;
    /// <summary>
    /// Moved between _itemIcons and the new game panel by OnClickNewGameBtn and OnClickNewGameBG,
    /// so its parent tells which of the two states the menu is in.
    /// </summary>
    private GameObject _newGameObj;
    private UIWidget _newGameWidget;
    // 하단 메뉴 아이템 아이콘관리 
    private GameObject _lobbyIcons;
    /// <summary>
    /// Lobby menu buttons under LobbyIcons. Their clicks go to the private OnClick handlers, and
    /// most of those handlers do nothing while StageManager._canStart is false.
    /// </summary>
    private GameObject _record;
    private GameObject _mission;
    private GameObject _itemShop;
    private GameObject _deckShop;
    private GameObject _setting;
    /// <summary>
    /// 버튼뒤 배경길게 회색
    /// </summary>
    private UISprite _btnBgSpr;
    /// <summary>
    /// LobbyIcons 의 하단 떨궈진 값 
    /// </summary>
    private Vector3[] _lobbyIconPoses = new Vector3[]
    {
        Vector3.zero,
        new Vector3(0,-240,0),
    };
    /// <summary>
    /// The running slide coroutine, or null when none is running. Both slide coroutines clear it
    /// when they finish, and both public slide methods stop it before they start or snap.
    /// </summary>
    private IEnumerator _lobbyIconUpDownProc;
    // 덱샵 노티
    private UISprite _cardNoti;
    // 미션 노티
    public UISprite _missionNoti { get; private set; }
    #region LifeCycle
    /// <summary>
    /// Does nothing; all setup is in BotUIInit, which must be called separately.
    /// </summary>
    protected override void Init()
    {
    }
    /// <summary>
    /// Child lookups use fixed paths, so a missing or renamed child makes the chained .gameObject
    /// or GetComponent call throw. The order matters: labels and badges are found before the Set
    /// and Check calls that write to them, and _cardDownPosTr is found before SetAnchor, which
    /// needs it on the notch path.
    /// </summary>
    public void BotUIInit()
    {
        _appManager = UnitySingleton<AppManager>.Instance;
        _cardManager = UnitySingleton<CardManager>.Instance;
        _transform = transform;
        // 윈스트릭 앵커 
        _winningStreakAnchor = _transform.Find("WinningStreakAnchor");
        // GameObject.Find matches only active objects, so StageManager must be active in the scene
        // when this runs.
        _stageManager = GameObject.Find("StageManager").GetComponent<StageManager>();
        // Needed later by IphoneAnchorProc, which reads its UIWidget.
        _cardDownPosTr = _transform.Find("CardObjDown");
        {
            _itemIcons = _transform.Find("ItemIcons").gameObject;
            _itemIconAni = _itemIcons.GetComponent<Animation>();
        }
        {
            // Hidden until something calls SwitchAutoCompleteBtn(true).
            _autoCompleteObj = _transform.Find("ItemIcons/AutoComplete").gameObject;
            _autoCompleteWidget = _autoCompleteObj.GetComponent<UIWidget>();
            _autoCompleteObj.SetActive(false);
            // Each item button registers the CardManager action first and then the shared click
            // sound.
            var btnEvent = UIButtonEvent.Get(_autoCompleteObj);
            btnEvent.AddClickEvent(_cardManager.ClickManualAutoComplete);
            btnEvent.AddClickEvent(btnEvent.PlaySoundClick);
        }
        {
            _shuffleObj = _transform.Find("ItemIcons/Shuffle").gameObject;
            _shuffleCol = _shuffleObj.GetComponent<BoxCollider2D>();
            _shuffleWidget = _shuffleObj.GetComponent<UIWidget>();
            _shufflePopAni = _shuffleObj.GetComponent<Animation>();
            var btnEvent = UIButtonEvent.Get(_shuffleObj);
            btnEvent.AddClickEvent(_cardManager.ClickShuffle);
            btnEvent.AddClickEvent(btnEvent.PlaySoundClick);
            // 아이템 수량 
            _shuffleLabel = _shuffleObj.transform.Find("Label").GetComponent<UILabel>();
        }
        {
            _hintObj = _transform.Find("ItemIcons/Hint").gameObject;
            _hintCol = _hintObj.GetComponent<BoxCollider2D>();
            _hintWidget = _hintObj.GetComponent<UIWidget>();
            _hintPopAni = _hintObj.GetComponent<Animation>();
            var btnEvent = UIButtonEvent.Get(_hintObj);
            btnEvent.AddClickEvent(_cardManager.ClickHint);
            btnEvent.AddClickEvent(btnEvent.PlaySoundClick);
            _hintLabel = _hintObj.transform.Find("Label").GetComponent<UILabel>();
        }
        {
            _undoObj = _transform.Find("ItemIcons/Undo").gameObject;
            _undoCol = _undoObj.GetComponent<BoxCollider2D>();
            _undoWidget = _undoObj.GetComponent<UIWidget>();
            _undoPopAni = _undoObj.GetComponent<Animation>();
            var btnEvent = UIButtonEvent.Get(_undoObj);
            btnEvent.AddClickEvent(_cardManager.ClickUndo);
            btnEvent.AddClickEvent(btnEvent.PlaySoundClick);
            // 아이템 수량 
            _undoLabel = _undoObj.transform.Find("Label").GetComponent<UILabel>();
        }
        {
            // Unlike the other item buttons, this click goes to OnClickNewGameBtn in this class.
            // The Exit, Retry and NewGame children and their sprites are cached so
            // OnClickNewGameBG can zero their alpha and hide them.
            _newGameObj = _transform.Find("ItemIcons/NewGame").gameObject;
            _newGameWidget = _newGameObj.GetComponent<UIWidget>();
            _newGameBtnAni = _newGameObj.GetComponent<Animation>();
            _newGameChildExitBtn = _newGameObj.transform.Find("Exit").gameObject;
            _newGameChildRetryBtn = _newGameObj.transform.Find("Retry").gameObject;
            _newGameChildNewGameBtn = _newGameObj.transform.Find("NewGame").gameObject;
            _newGameChildExitSpr = _newGameChildExitBtn.GetComponent<UISprite>();
            _newGameChildRetrySpr = _newGameChildRetryBtn.GetComponent<UISprite>();
            _newGameChildNewGameSpr = _newGameChildNewGameBtn.GetComponent<UISprite>();
            var btnEvent = UIButtonEvent.Get(_newGameObj);
            btnEvent.AddClickEvent(OnClickNewGameBtn);
            btnEvent.AddClickEvent(btnEvent.PlaySoundClick);
        }
        // 하단 이벤트버튼 
        _lobbyIcons = _transform.Find("LobbyIcons").gameObject;
        _record = _transform.Find("LobbyIcons/Record").gameObject;
        _mission = _transform.Find("LobbyIcons/Mission").gameObject;
        _itemShop = _transform.Find("LobbyIcons/ItemShop").gameObject;
        _deckShop = _transform.Find("LobbyIcons/CardDeckShop").gameObject;
        _setting = _transform.Find("LobbyIcons/Setting").gameObject;
        // Strip behind the buttons. MenuProc toggles its visibility and the slide methods recolour
        // it.
        _btnBgSpr = _transform.Find("ButtonBg").GetComponent<UISprite>();
        {
            var _eventObj = UIButtonEvent.Get(_record);
			_eventObj.AddClickEvent(OnClickRecrod);
			_eventObj.AddClickEvent(_eventObj.PlaySoundClick);
        }
        {
            var _eventObj = UIButtonEvent.Get(_mission);
            _eventObj.AddClickEvent(OnClickMission);
            _eventObj.AddClickEvent(_eventObj.PlaySoundClick);
        }
        {
            var _eventObj = UIButtonEvent.Get(_itemShop);
            _eventObj.AddClickEvent(OnClickItemShop);
            _eventObj.AddClickEvent(_eventObj.PlaySoundClick);
        }
        {
            var _eventObj = UIButtonEvent.Get(_deckShop);
            _eventObj.AddClickEvent(OnClickDeckShop);
            _eventObj.AddClickEvent(_eventObj.PlaySoundClick);
        }
        {
            var _eventObj = UIButtonEvent.Get(_setting);
			_eventObj.AddClickEvent(OnClickConfig);
			_eventObj.AddClickEvent(_eventObj.PlaySoundClick);
        }
        // Badges taken from the "noti" child of the mission and deck shop buttons.
        // CheckMissionNoti and CheckCardNoti turn them on or off.
        _missionNoti = _mission.transform.Find("noti").GetComponent<UISprite>();
        _cardNoti = _deckShop.transform.Find("noti").GetComponent<UISprite>();
        // The three count labels are filled from the current UserItem values here.
        SetHint();
        SetUndo();
        SetShuffle();
        // 미션 클리어 혹은 미션 보상 대기 미션이 하나이상 있는지 체크 
        CheckDirection();
        CheckMissionNoti();
        CheckCardNoti();
        // 앵커 재설정 
        SetAnchor();
    }
    /// <summary>
    /// Ignored when the stage cannot start yet or while it is in MENU_PURCHASE. The config popup
    /// closes itself on any message it sends.
    /// </summary>
    private void OnClickConfig()
    {
        if (false == _stageManager._canStart)
            return;
        if (_stageManager.CurrentState == GAME_STATUS.MENU_PURCHASE)
            return;
        var popup = UIPopupBase.Push("ui_popup_config");
        popup.onPopupMessage = (popupBase) =>
        {
            UIPopupBase.Pop(popupBase);
        };
    }
    #endregion
    #region mission
    /// <summary>
    /// Shows the mission badge when any mission is complete but its reward is unclaimed, and stops
    /// at the first match. For example, with three missions where the second is complete and
    /// unclaimed, the loop ends at i = 1 with the badge on. An empty mission list leaves the badge
    /// off.
    /// </summary>
    public void CheckMissionNoti()
    {
        bool _isMissionNoti = false;
        for (int i = 0; i < _appManager.UserMission.missionData.Count; i++)
        {
            var data = _appManager.UserMission.GetCurrentAppearData(i);
            // 모두 리워드 수령 하고 미션 다음이 잠김(자물쇠)으로 연출됨 
            // 따라서 리워드를 수령했다면 무조건 잠김 상태임.
            if (!data.isReward && data.isComplete)
            {
                _isMissionNoti = true;
                break;
            }
        }
        _missionNoti.enabled = _isMissionNoti;
    }
    /// <summary>
    /// Returns the sid of the most expensive card the player can buy now, or -1 when there is none,
    /// and shows the deck shop badge when one exists. For example, with star = 50 and unowned cards
    /// costing 30 (sid 4), 50 (sid 7), 50 (sid 9) and 60 (sid 2), it returns 7. The 60-cost card is
    /// out of reach, and the strict comparison keeps the first card among equal costs.
    /// </summary>
    public int CheckCardNoti()
    {
        bool _isNewCard = false;
        int newCardSid = -1;
        int newCardCost = 0;
        var cardhandList = DataManager.Instance.GetAllCardDeckDataToList();
        for (int i = 0; i < cardhandList.Count; i++)
        {
            // Cards already in the owned deck are never candidates.
            if (AppManager.Instance.UserItem.cardOwnDeck.Contains(cardhandList[i].sid))
                continue;
            // Cards whose cost kind is IAB are skipped, so they never raise the badge or get
            // returned.
            if (cardhandList[i].costkind == CARD_COST_KIND.IAB)
				continue;
            // Affordability is inclusive: a card costing exactly the star balance counts.
            if (AppManager.Instance.UserItem.star >= cardhandList[i].cost)
            {
                _isNewCard = true;
                // The first affordable card seeds the pick. Later cards replace it only if they
                // cost strictly more.
                if (newCardSid == -1)
                {
                    newCardSid = cardhandList[i].sid;
                    newCardCost = cardhandList[i].cost;
                }
                else
                {
                    if(cardhandList[i].cost > newCardCost)
                    {
                        newCardSid = cardhandList[i].sid;
                        newCardCost = cardhandList[i].cost;
                    }
                }
            }
        }
        _cardNoti.enabled = _isNewCard;
        return newCardSid;
    }
    #endregion
    #region anchor
    /// <summary>
    /// Both branches run as coroutines. Either way UIWinningStreak.OnWinningStreakObj is called
    /// after at least one frame has passed.
    /// </summary>
    private void SetAnchor()
    {
        if (AppManager.Instance._isIphoneX)
        {
            StartCoroutine(IphoneAnchorProc());
        }
        // 일반적인 사이즈 
        else
        {
            StartCoroutine(NormalAnchorProc());
        }
    }
    /// <summary>
    /// Waits one frame, so the streak object is shown after the rest of this frame's setup.
    /// </summary>
    private IEnumerator NormalAnchorProc()
    {
        yield return null;
        UIWinningStreak.Instance.OnWinningStreakObj();
    }
    /// <summary>
    /// 아이폰10 노치 대응 
    /// </summary>
    /// <returns></returns>
    private IEnumerator IphoneAnchorProc()
    {   
        // 하단 팩 앵커 
        var wg = _cardDownPosTr.GetComponent<UIWidget>();
        // Card anchor against the UI root: left edge +748, right edge −752, and bottom and top at
        // −98 and −3 from the root's bottom. That gives a height of 95.
        wg.leftAnchor.Set(UnitySingleton<IngameUIController>.Instance._uiRootTr, 0f, 748);
        wg.rightAnchor.Set(UnitySingleton<IngameUIController>.Instance._uiRootTr, 1f, -752);
        wg.bottomAnchor.Set(UnitySingleton<IngameUIController>.Instance._uiRootTr, 0f, -98);
        wg.topAnchor.Set(UnitySingleton<IngameUIController>.Instance._uiRootTr, 0f, -3);
        wg.ResetAndUpdateAnchors();
        // One frame passes between re-anchoring the card widget and re-anchoring the button panel.
        yield return null;
        // 하단 버튼 전체를 물고 있는 패널 
        var panel = _transform.GetComponent<UIPanel>();
        // The panel reaches 440 past each side of the root and sits from 79 to 187 above the
        // root's bottom, a band 108 tall.
        panel.leftAnchor.Set(UnitySingleton<IngameUIController>.Instance._uiRootTr, 0f, -440);
        panel.rightAnchor.Set(UnitySingleton<IngameUIController>.Instance._uiRootTr, 1f, 440);
        panel.bottomAnchor.Set(UnitySingleton<IngameUIController>.Instance._uiRootTr, 0f, 79);
        panel.topAnchor.Set(UnitySingleton<IngameUIController>.Instance._uiRootTr, 0f, 187);
        panel.ResetAndUpdateAnchors();
        // 버튼 뒤 배경, 아틀라스상 10 Pixel Top 으로 붙으므로, 10픽셀 내린 값 배경값 으로 잡아줌.  
        _btnBgSpr.leftAnchor.Set(UnitySingleton<IngameUIController>.Instance._uiRootTr, 0f, -440);
        _btnBgSpr.rightAnchor.Set(UnitySingleton<IngameUIController>.Instance._uiRootTr, 1f, 440);
        // The background's bottom is −140 and its top is 189 from the root's bottom, so it is 329
        // tall and overlaps the panel band on both edges.
        _btnBgSpr.bottomAnchor.Set(UnitySingleton<IngameUIController>.Instance._uiRootTr, 0f, -140);
        _btnBgSpr.topAnchor.Set(UnitySingleton<IngameUIController>.Instance._uiRootTr, 0f, 189);
        _btnBgSpr.ResetAndUpdateAnchors();
        // baseClipRegion is centre x, centre y, width and height. This keeps the current x centre
        // and width and sets the centre y to −108.5 and the height to 208.
        panel.baseClipRegion = new Vector4(panel.baseClipRegion.x, -108.5f, panel.baseClipRegion.z, 208);
        // 기록 버튼 
        wg = _record.GetComponent<UIWidget>();
        wg.bottomAnchor.Set(_transform, 0f, 124);
        wg.topAnchor.Set(_transform, 0f, 200);
        wg.ResetAndUpdateAnchors();
        // 미션 버튼 
        wg = _mission.GetComponent<UIWidget>();
        wg.bottomAnchor.Set(_transform, 0f, 124);
        wg.topAnchor.Set(_transform, 0f, 200);
        wg.ResetAndUpdateAnchors();
        // 아이템샵 버튼 
        wg = _itemShop.GetComponent<UIWidget>();
        wg.bottomAnchor.Set(_transform, 0f, 124);
        wg.topAnchor.Set(_transform, 0f, 200);
        wg.ResetAndUpdateAnchors();
        // 덱샵 버튼 
        wg = _deckShop.GetComponent<UIWidget>();
        wg.bottomAnchor.Set(_transform, 0f, 124);
        wg.topAnchor.Set(_transform, 0f, 200);
        wg.ResetAndUpdateAnchors();
        // 설정 버튼 
        wg = _setting.GetComponent<UIWidget>();
        wg.bottomAnchor.Set(_transform, 0f, 124);
        wg.topAnchor.Set(_transform, 0f, 200);
        wg.ResetAndUpdateAnchors();
        // Shuffle 버튼 
        _shuffleWidget.bottomAnchor.Set(_transform, 0f, 124);
        _shuffleWidget.topAnchor.Set(_transform, 0f, 200);
        _shuffleWidget.ResetAndUpdateAnchors();
        // Undo 버튼 
        _undoWidget.bottomAnchor.Set(_transform, 0f, 124);
        _undoWidget.topAnchor.Set(_transform, 0f, 200);
        _undoWidget.ResetAndUpdateAnchors();
        // Hint 버튼 
        _hintWidget.bottomAnchor.Set(_transform, 0f, 124);
        _hintWidget.topAnchor.Set(_transform, 0f, 200);
        _hintWidget.ResetAndUpdateAnchors();
        // Autocomplete 버튼 
        _autoCompleteWidget.bottomAnchor.Set(_transform, 0f, 124);
        _autoCompleteWidget.topAnchor.Set(_transform, 0f, 200);
        _autoCompleteWidget.ResetAndUpdateAnchors();
        // 뉴게임 버튼 
        _newGameWidget.bottomAnchor.Set(_transform, 0f, 124);
        _newGameWidget.topAnchor.Set(_transform, 0f, 200);
        _newGameWidget.ResetAndUpdateAnchors();
        // 배너보드 
        wg = _winningStreakAnchor.GetComponent<UIWidget>();
        wg.bottomAnchor.Set(_transform, 1f, -19);
        wg.topAnchor.Set(_transform, 1f, 81);
        wg.ResetAndUpdateAnchors();
        // Same call as NormalAnchorProc, made after all the re-anchoring above.
        UIWinningStreak.Instance.OnWinningStreakObj();
    }
    #endregion
	#region one_three
    /// <summary>
    /// Set in BotUIInit from the "CardObjDown" child and read by IphoneAnchorProc.
    /// </summary>
    public Transform _cardDownPosTr { get; private set; }
    public void CheckDirection()
    {
    }
	#endregion
	#region LobbyIconAppear
	/// <summary>
	/// True starts the animated rise at speed 3 and shows the strip. False starts the animated drop
	/// and hides it. The strip visibility changes at once and does not wait for the slide.
	/// </summary>
	public void MenuProc(bool value)
    {
        if(value)
        {
            UpLobbyIcon(false, 3f);
            _btnBgSpr.enabled = value;
        }
        else
        {
            DownLobbyIcon(false, 3f);
            _btnBgSpr.enabled = value;
        }
    }
    /// <summary>
    /// 미션 디테일팝업(ui_popup_mission)에서 포스트 클리어 미션 탭으로
    /// 자동으로 이동하도록 사용함. 
    /// None foucus 자식 Panel 에서 강제로 이동시키면 
    /// 시간계산 차이로 precedent -> Sequence -> post clear 탭 순서로 
    /// 전환되는 이상 현상이 생김.
    /// 따라서 팝업을 delay 를 강제로 두게끔 해서 순서대로 초기화를 거치게 함. 
    /// </summary>
    /// <param name="now"></param>
    /// <param name="speed"></param>
    /// <param name="delay"></param>
    public void DownLobbyIcon(bool now, float speed = 3f,bool delay = false)
    {
        // The strip colour switches at once, whether the drop is snapped, delayed or animated.
        _btnBgSpr.color = _btnBgColor[1];
        if (now)
        {
            // A slide already running would keep moving the icons after the snap, so it is stopped
            // first.
            if (_lobbyIconUpDownProc != null)
            {
                StopCoroutine(_lobbyIconUpDownProc);
                _lobbyIconUpDownProc = null;
            }
            // The delay argument only matters when now is true. The animated path below ignores
            // it.
            if (delay)
            {
                StartCoroutine(DownLobbyIconDelayProc());
            }else
            {
                _lobbyIcons.transform.localPosition = _lobbyIconPoses[1];
            }
            
        }
        else
        {
            // Stopping the old slide first means a drop started during a rise continues from
            // wherever the rise left the icons.
            if (_lobbyIconUpDownProc != null)
            {
                StopCoroutine(_lobbyIconUpDownProc);
                _lobbyIconUpDownProc = null;
            }
            _lobbyIconUpDownProc = DownLobbyIconProc(speed);
            StartCoroutine(_lobbyIconUpDownProc);
        }
    }

    /// <summary>
    /// Not stored in _lobbyIconUpDownProc, so the stop calls in the slide methods do not cancel it.
    /// It snaps the icons down one frame after it starts.
    /// </summary>
    private IEnumerator DownLobbyIconDelayProc()
    {
        yield return null;
        _lobbyIcons.transform.localPosition = _lobbyIconPoses[1];
    }
    /// <summary>
    /// Lerps from the current position, not from a fixed point, so an interrupted slide resumes
    /// smoothly.
    /// </summary>
    private IEnumerator DownLobbyIconProc(float speed)
    {
        Vector3 start = _lobbyIcons.transform.localPosition;
        Vector3 end = _lobbyIconPoses[1];
        float fs = 0f;
        while (fs < 1f)
        {
            // Progress grows by smoothDeltaTime × speed. At speed 3 and about 60 frames per second
            // that is roughly 0.05 per frame, so the slide takes about 20 frames, or a third of a
            // second. Vector3.Lerp clamps t, so a step past 1 does not overshoot.
            fs += Time.smoothDeltaTime * speed;
            _lobbyIcons.transform.localPosition = Vector3.Lerp(start, end, fs);
            yield return null;
        }
        // The final snap puts the icons exactly on the end point whatever the last frame's step
        // was, and clearing the field marks that no slide is running.
        _lobbyIcons.transform.localPosition = end;
        _lobbyIconUpDownProc = null;
    }
    /// <summary>
    /// Unlike DownLobbyIcon, the stop happens before the now check, so both the snap and the
    /// animated rise cancel a running slide.
    /// </summary>
    public void UpLobbyIcon(bool now = false, float speed = 3f)
    {
        _btnBgSpr.color = _btnBgColor[0];
        if (_lobbyIconUpDownProc != null)
        {
            StopCoroutine(_lobbyIconUpDownProc);
            _lobbyIconUpDownProc = null;
        }
        if (now)
        {
            _lobbyIcons.transform.localPosition = _lobbyIconPoses[0];
        }
        else
        {
            // Any running slide, including a down slide, was stopped above, so a quick down then
            // up ends raised.
            _lobbyIconUpDownProc = UpLobbyIconProc(speed);
            StartCoroutine(_lobbyIconUpDownProc);
        }
    }
    private IEnumerator UpLobbyIconProc(float speed)
    {
        // Same stepping and timing as DownLobbyIconProc, but ending at the raised position at
        // index 0.
        Vector3 start = _lobbyIcons.transform.localPosition;
        Vector3 end = _lobbyIconPoses[0];
        float fs = 0f;
        while (fs < 1f)
        {
            fs += Time.smoothDeltaTime * speed;
            _lobbyIcons.transform.localPosition = Vector3.Lerp(start, end, fs);
            yield return null;
        }
        _lobbyIcons.transform.localPosition = end;
        _lobbyIconUpDownProc = null;
    }
	#endregion

	#region SetGameMode
	/// <summary>
	/// 게임모드 세팅 기본 모드값을 아틀라스로 잡아놓고 스왑하는것으로 랜더링 처리변경함(툴에서 잡아놓음) 
	/// </summary>
	public void SetGameModeInfo()
	{
        // The mode change is refused while cards are moving, after a clear, or during the
        // tutorial; OnClickNewGameBtn uses the same guards.
        if (_cardManager._isCardProcessing)
            return;
        if (_cardManager._gameClear)
            return;
        if (_cardManager._tutorialManager._isTutorialOn)
            return;
        // Holds the count shown for the mode being switched to: One shows "3" and Three shows "1".
        // Any other mode leaves the placeholder empty.
        string _moveCount = string.Empty;
        switch (AppManager.Instance.UserOption.game_mode)
        {
            case GameMode.One:
                _moveCount = "3";
                break;
            case GameMode.Three:
                _moveCount = "1";
                break;
        }
        // The popup closes on any message, but only Ok changes anything.
        UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.OkCancel);
        popup.popupTween = UIPopupTween.Tween;
        popup.PopupTitle = DataManager.Instance.GetGameText("notice");
        popup.PopupText = string.Format(DataManager.Instance.GetGameText("gamemodechange"), _moveCount);
        popup.onPopupMessage = (popupBase) =>
        {
            if (popupBase.popupParam.msg == UIPopupMsg.Ok)
            {
                // The mode is read again when the player answers, and One and Three are swapped.
                switch (AppManager.Instance.UserOption.game_mode)
                {
                    case GameMode.One:
                        AppManager.Instance.SwitchGameMode(GameMode.Three);
                        break;
                    case GameMode.Three:
                        AppManager.Instance.SwitchGameMode(GameMode.One);
                        break;
                }
                // The new mode is saved before the board restarts, and the ads balloon and combo
                // are reset so nothing carries over from the abandoned game.
                AppManager.Instance.UserInfoSave();
                _stageManager._adsBalloon.Stop();
                _stageManager.InitCombo(true);
                _cardManager.ReStart();
            }
            else if (popupBase.popupParam.msg == UIPopupMsg.Cancel)
            {
            }
            UIPopupBase.Pop(popupBase);
        };
    }
	#endregion
	#region Utility
	/// <summary>
	/// Only true does anything: it starts the animated rise. False leaves the icons where they are.
	/// </summary>
	public void SwitchBotBtns(bool value)
    {
        if(value)
        {
            UpLobbyIcon(false, 3f);
        }else
        {
        }
    }
    /// <summary>
    /// False hides the item buttons and stops their group animation. True shows them again,
    /// refreshes the counts and replays the group animation.
    /// </summary>
    public void SwitchItemIcons(bool value = true)
    {
        if(false == value)
        {
            if (_itemIconAni.isPlaying)
            {
                _itemIconAni.Stop();
            }
        }
        else
        {
            // Counts are refreshed before the buttons reappear, so they show current values.
            SetUndo();
            SetShuffle();
            SetHint();
            _itemIconAni.Play();
        }
        _undoObj.SetActive(value);
        _shuffleObj.SetActive(value);
        _hintObj.SetActive(value);
        _newGameObj.SetActive(value);
        // The auto complete button is only touched when it is already active, so this call can
        // hide it but never shows it.
        if (_autoCompleteObj.activeSelf)
        {
            _autoCompleteObj.SetActive(value);
        }
    }
    /// <summary>
    /// Hides the four item buttons and stops their group animation. It leaves the auto complete
    /// button and the lobby icons as they are.
    /// </summary>
    public void GameEndSwitchUI()
    {
        if (_itemIconAni.isPlaying)
            _itemIconAni.Stop();
        _undoObj.SetActive(false);
        _shuffleObj.SetActive(false);
        _hintObj.SetActive(false);
        _newGameObj.SetActive(false);
    }
    /// <summary>
    /// Same hiding as GameEndSwitchUI, and it also calls TopUI.SetResultUI(false).
    /// </summary>
    public void SetResultUi()
    {
        if (_itemIconAni.isPlaying)
            _itemIconAni.Stop();
        _undoObj.SetActive(false);
        _shuffleObj.SetActive(false);
        _hintObj.SetActive(false);
        _newGameObj.SetActive(false);
        UnitySingleton<TopUI>.Instance.SetResultUI(false);
    }
    public void CheckGameModeSpr()
    {
    }
    #endregion
    #region ItemUpdate
    public void SetHint()
    {
        // The shared builder is cleared by setting Length to 0 before each use. "#,##0" prints 0
        // as "0" and 12345 as "12,345" in cultures that group with a comma.
        _sb.Length = 0;
        _sb.AppendFormat("{0:#,##0}", AppManager.Instance.UserItem.hint);
        _hintLabel.text = _sb.ToString();
    }
    /// <summary>
    /// Plays one button's pop clip. Item kinds other than hint, undo and shuffle are ignored.
    /// </summary>
    public void PlayIconAni(ITEM_KIND kind)
    {
        switch (kind)
        {
            case ITEM_KIND.HINT:
                _hintPopAni.Play();
                break;
            case ITEM_KIND.UNDO:
                _undoPopAni.Play();
                break;
            case ITEM_KIND.SHUFFLE:
                _shufflePopAni.Play();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// preCount is the count shown before the change, and the label animates from it to the current
    /// UserItem.hint over about one second.
    /// </summary>
    public void SetLerpHint(int preCount)
    {
        StartCoroutine(SetLerpHintProc(preCount));
    }
    IEnumerator SetLerpHintProc(int preCount)
    {
        int end = AppManager.Instance.UserItem.hint;
        float fs = 0f;
        _hintPopAni.Play();
        while (fs < 1f)
        {
            // Progress uses plain deltaTime, so the count-up takes about one second however fast
            // the frames come. The float from Mathf.Lerp is rounded by the format; for example,
            // from 2 to 5 at progress 0.4 the value is 3.2 and the label shows "3".
            fs += Time.deltaTime;
            _hintLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(preCount, end, fs));
            yield return null;
        }
        _hintLabel.text = string.Format("{0:#,##0}", end);
        // Stopping the clip leaves the button in whatever pose it had reached, so the scale is
        // reset to one.
        _hintPopAni.Stop();
        _hintObj.transform.localScale = Vector3.one;
    }
    /// <summary>
    /// Same formatting as SetHint, applied to the undo count.
    /// </summary>
    public void SetUndo()
    {
        _sb.Length = 0;
        _sb.AppendFormat("{0:#,##0}", AppManager.Instance.UserItem.undo);
        _undoLabel.text = _sb.ToString();
    }
    public void SetLerpUndo(int preCount)
    {
        StartCoroutine(SetLerpUndoProc(preCount));
    }
    /// <summary>
    /// Same count-up as SetLerpHintProc, for the undo label and its pop clip.
    /// </summary>
    IEnumerator SetLerpUndoProc(int preCount)
    {
        int end = AppManager.Instance.UserItem.undo;
        float fs = 0f;
        _undoPopAni.Play();
        while (fs < 1f)
        {
            fs += Time.deltaTime;
            _undoLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(preCount, end, fs));
            yield return null;
        }
        _undoLabel.text = string.Format("{0:#,##0}", end);
        _undoPopAni.Stop();
        _undoObj.transform.localScale = Vector3.one;
    }
    /// <summary>
    /// Same formatting as SetHint, applied to the shuffle count.
    /// </summary>
    public void SetShuffle()
    {
        _sb.Length = 0;
        _sb.AppendFormat("{0:#,##0}", AppManager.Instance.UserItem.shuffle);
        _shuffleLabel.text = _sb.ToString();
    }
    public void SetLerpShuffle(int preCount)
    {
        StartCoroutine(SetLerpShuffleProc(preCount));
    }
    /// <summary>
    /// Same count-up as SetLerpHintProc, but the pop clip starts before the progress variable is
    /// set up.
    /// </summary>
    IEnumerator SetLerpShuffleProc(int preCount)
    {
        int end = AppManager.Instance.UserItem.shuffle;
        _shufflePopAni.Play();
        float fs = 0f;
        while (fs < 1f)
        {
            fs += Time.deltaTime;
            _shuffleLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(preCount, end, fs));
            yield return null;
        }
        _shuffleLabel.text = string.Format("{0:#,##0}", end);
        _shufflePopAni.Stop();
        _shuffleObj.transform.localScale = Vector3.one;
    }
    /// <summary>
    /// True sets the flag and starts the loop. False only clears the flag, and the loop ends at its
    /// next check.
    /// </summary>
    public void AllItemAni(bool value)
    {
        _isAllItemAniPlay = value;
        if (_isAllItemAniPlay)
        {
            StartCoroutine(AllItemAniProc());
        }
    }
    private bool _isAllItemAniPlay = false;
    IEnumerator AllItemAniProc()
    {
        // Each pass plays all three pop clips and waits until the shuffle clip stops, which paces
        // the whole group. It then waits one more frame before checking the flag again.
        while (_isAllItemAniPlay)
        {
            _shufflePopAni.Play();
            _hintPopAni.Play();
            _undoPopAni.Play();
            while (_shufflePopAni.isPlaying)
            {
                yield return null;
            }
            yield return null;
        }
    }
    /// <summary>
    /// The only place in this class that can show the auto complete button.
    /// </summary>
    public void SwitchAutoCompleteBtn(bool value)
    {
        _autoCompleteObj.SetActive(value);
    }
    #endregion
    #region itemAnimation
    #endregion
    #region BtnEvnet
    /// <summary>
    /// Closes the expanded new game menu. The button goes back under _itemIcons, and
    /// MarkParentAsChanged lets its widgets update after the move. The panel is then hidden and the
    /// three children are faded to zero alpha and deactivated. Retry, exit and new game all call
    /// this to close the menu.
    /// </summary>
    public void OnClickNewGameBG()
    {
        _newGameObj.transform.parent = _itemIcons.transform;
        NGUITools.MarkParentAsChanged(_itemIcons);
        UnitySingleton<IngameUIController>.Instance._newGamePanel.SetActive(false);
        _newGameChildExitSpr.alpha = 0;
        _newGameChildRetrySpr.alpha = 0;
        _newGameChildNewGameSpr.alpha = 0;
        _newGameChildExitBtn.SetActive(false);
        _newGameChildNewGameBtn.SetActive(false);
        _newGameChildRetryBtn.SetActive(false);
    }
    /// <summary>
    /// Works as a toggle. If the panel is already open, the click closes it. Otherwise the button
    /// moves into the panel, its three children appear and its animation plays. It is blocked while
    /// cards are moving, after a clear, or during the tutorial.
    /// </summary>
    public void OnClickNewGameBtn()
    {
        if (_cardManager._isCardProcessing)
            return;
        if (_cardManager._gameClear)
            return;
        if (_cardManager._tutorialManager._isTutorialOn)
            return;
        if (UnitySingleton<IngameUIController>.Instance._newGamePanel.activeSelf)
        {
            OnClickNewGameBG();
            return;
        }
        UnitySingleton<IngameUIController>.Instance._newGamePanel.SetActive(true);
        _newGameObj.transform.parent = UnitySingleton<IngameUIController>.Instance._newGamePanel.transform;
        NGUITools.MarkParentAsChanged(UnitySingleton<IngameUIController>.Instance._newGamePanel);
        _newGameChildExitBtn.SetActive(true);
        _newGameChildNewGameBtn.SetActive(true);
        _newGameChildRetryBtn.SetActive(true);
        _newGameBtnAni.Play();
    }
    // 재시도 
    public void OnClickRetry()
    {
        // 버튼 초기화 Undo / Hint Shuffle
        _stageManager._adsBalloon.Stop();
        // The game time is recorded and saved before CardManager.ReTry runs. After that the stage
        // returns to GAMEPLAY, the combo resets and the menu closes.
        UIWinningStreak.Instance.OffWinningStreakObj(false);
        AppManager.Instance.SetGameRecord((int)_stageManager._gameTime);
        AppManager.Instance.UserInfoSave();
        _cardManager.ReTry();
        _stageManager.SetGameStatus(GAME_STATUS.GAMEPLAY);
        _stageManager.InitCombo(true);
        OnClickNewGameBG();
    }
    // 종료
    public void OnClickExit()
    {
        // With an active streak, the player is asked first. A streak of 1 fills "initinfo" with
        // the exit text twice, and a longer streak fills "initinfos" with the streak count between
        // two copies. A streak of 0 skips the prompt.
        if (AppManager.Instance.UserPlay.winningStreak > 0)
        {
            UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.OkCancel);
            popup.popupTween = UIPopupTween.Tween;
            popup.PopupTitle = DataManager.Instance.GetGameText("notice");
            if (AppManager.Instance.UserPlay.winningStreak == 1)
            {
                popup.PopupText = string.Format(DataManager.Instance.GetGameText("initinfo"),
               DataManager.Instance.GetGameText("exit"), DataManager.Instance.GetGameText("exit"));
            }
            else
            {
                popup.PopupText = string.Format(DataManager.Instance.GetGameText("initinfos"),
                    DataManager.Instance.GetGameText("exit"), AppManager.Instance.UserPlay.winningStreak, DataManager.Instance.GetGameText("exit"));
            }
            // The popup is popped before acting, so any popup pushed by the reset runs on a
            // cleared stack. Cancel does nothing.
            popup.onPopupMessage = (popupBase) =>
            {
                UIPopupBase.Pop(popupBase);
                if (popupBase.popupParam.msg == UIPopupMsg.Ok)
                {
                    _stageManager._adsBalloon.Stop();
                    _cardManager.SwitchKSpr(false, true);
                    // 이어하기 팝업으로 코인 1이상, 열린 식당이 최대식당이 아니지만 안쓰려하는 사람도 있을것이다.
                    if (_stageManager._coin > 0 && UICookingTower.Instance.IsExistNextRestaurant)
                    {
                        // Deferred path: the streak and cards are reset and saved, and ExitOnBotUI
                        // is handed to StageManager through SetEalryAction while the stage enters
                        // EALRYRESULT. ExitOnBotUI is not called here.
                        UIWinningStreak.Instance.OffWinningStreakObj(false);
                        _cardManager.CardManagerInit();
                        AppManager.Instance.InitWinningStreak();
                        AppManager.Instance.UserInfoSave();
                        OnClickNewGameBG();
                        _stageManager.InitCombo(true);
                        _stageManager.SetEalryAction(ExitOnBotUI);
                        _stageManager.SetGameStatus(GAME_STATUS.EALRYRESULT);
                    }
                    else
                    {
                        // Immediate path: the same reset runs, then ExitOnBotUI(true) returns to
                        // the lobby at once.
                        UIWinningStreak.Instance.OffWinningStreakObj(false);
                        _cardManager.CardManagerInit();
                        AppManager.Instance.InitWinningStreak();
                        AppManager.Instance.UserInfoSave();
                        _stageManager.InitCombo(true);
                        OnClickNewGameBG();
                        ExitOnBotUI(true);
                    }
                }
                else if (popupBase.popupParam.msg == UIPopupMsg.Cancel)
                {
                }
            };
        }
        else
        {
            // Without a streak there is no prompt. The ads stop and the coin and restaurant check
            // choose the same two paths as in the confirmed case.
            _stageManager._adsBalloon.Stop();
            _cardManager.SwitchKSpr(false, true);
            if (_stageManager._coin > 0 && UICookingTower.Instance.IsExistNextRestaurant)
            {
                UIWinningStreak.Instance.OffWinningStreakObj(false);
                _cardManager.CardManagerInit();
                AppManager.Instance.InitWinningStreak();
                AppManager.Instance.UserInfoSave();
                OnClickNewGameBG();
                _stageManager.InitCombo(true);
                _stageManager.SetEalryAction(ExitOnBotUI);
                _stageManager.SetGameStatus(GAME_STATUS.EALRYRESULT);
            }
            else
            {
                OnClickNewGameBG();
                UIWinningStreak.Instance.OffWinningStreakObj(false);
                _cardManager.CardManagerInit();
                AppManager.Instance.InitWinningStreak();
                AppManager.Instance.UserInfoSave();
                _stageManager.InitCombo(true);
                ExitOnBotUI(true);
            }
        }
    }
    /// <summary>
    /// Mirrors OnClickExit but restarts play instead of going to the lobby. The deferred path hands
    /// NewGameOnBotUI to StageManager, and the immediate path records the game time, saves,
    /// restarts the cards and sets GAMEPLAY.
    /// </summary>
    public void OnClickNewGame()
    {
        // 기록중 혹은 신기록일때 질문 팝업 
        if (AppManager.Instance.UserPlay.winningStreak > 0)
        {
            UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.OkCancel);
            popup.popupTween = UIPopupTween.Tween;
            popup.PopupTitle = DataManager.Instance.GetGameText("notice");
            // 초기화 문구 표기 
            if (AppManager.Instance.UserPlay.winningStreak == 1)
			{
                popup.PopupText = string.Format(DataManager.Instance.GetGameText("initinfo"),
				DataManager.Instance.GetGameText("newgame"),DataManager.Instance.GetGameText("newgame"));
			}
            else
            {
                popup.PopupText = string.Format(DataManager.Instance.GetGameText("initinfos"),
                    DataManager.Instance.GetGameText("newgame"), AppManager.Instance.UserPlay.winningStreak, DataManager.Instance.GetGameText("newgame"));
            }
            popup.onPopupMessage = (popupBase) =>
            {
                UIPopupBase.Pop(popupBase);
                if (popupBase.popupParam.msg == UIPopupMsg.Ok)
                {
                    // 이어하기 팝업으로 코인 1이상, 열린 식당이 최대식당이 아니지만 안쓰려하는 사람도 있을것이다.
                    if (_stageManager._coin > 0 && UICookingTower.Instance.IsExistNextRestaurant)
                    {
                        // On this path the streak reset is saved before the early result state
                        // starts, and the game time is not recorded.
                        AppManager.Instance.InitWinningStreak();
                        AppManager.Instance.UserInfoSave();
                        UIWinningStreak.Instance.OffWinningStreakObj(false);
                        OnClickNewGameBG();
                        _stageManager.InitCombo(true);
                        _stageManager.SetEalryAction(NewGameOnBotUI);
                        _stageManager.SetGameStatus(GAME_STATUS.EALRYRESULT);
                    }
                    else
                    {
                        OnClickNewGameBG();
                        UIWinningStreak.Instance.OffWinningStreakObj(false);
                        AppManager.Instance.InitWinningStreak();
                        // Only the immediate path records the finished game's time before
                        // restarting.
                        AppManager.Instance.SetGameRecord((int)_stageManager._gameTime);
                        AppManager.Instance.UserInfoSave();
                        _cardManager.ReStart();
                        _stageManager.SetGameStatus(GAME_STATUS.GAMEPLAY);
                        _stageManager.InitCombo(true);
                    }
                    // Ads are stopped after either path, and only when the player confirmed.
                    _stageManager._adsBalloon.Stop();
                }
                else if (popupBase.popupParam.msg == UIPopupMsg.Cancel)
                {
                }
            };
        }
        else
        {
            // 이어하기 팝업으로 코인 1이상, 열린 식당이 최대식당이 아니지만 안쓰려하는 사람도 있을것이다.
            if (_stageManager._coin > 0 && UICookingTower.Instance.IsExistNextRestaurant)
            {
                // With no streak, the deferred path neither saves nor resets the streak; it only
                // closes the menu, resets the combo and hands NewGameOnBotUI to StageManager.
                UIWinningStreak.Instance.OffWinningStreakObj(false);
                OnClickNewGameBG();
                _stageManager.InitCombo(true);
                _stageManager.SetEalryAction(NewGameOnBotUI);
                _stageManager.SetGameStatus(GAME_STATUS.EALRYRESULT);
            }
            else
            {
                UIWinningStreak.Instance.OffWinningStreakObj(false);
                OnClickNewGameBG();
                AppManager.Instance.SetGameRecord((int)_stageManager._gameTime);
                AppManager.Instance.UserInfoSave();
                _cardManager.ReStart();
                _stageManager.SetGameStatus(GAME_STATUS.GAMEPLAY);
                _stageManager.InitCombo(true);
            }
            _stageManager._adsBalloon.Stop();
        }
    }
    /// <summary>
    /// Opens the record popup when the stage can start. The popup closes on any message, and no
    /// message triggers other work.
    /// </summary>
    private void OnClickRecrod()
    {
        if (false == _stageManager._canStart)
            return;
        var popup = UIPopupBase.Push("ui_popup_record");
        popup.onPopupMessage = (popupBase) =>
        {
            if (popupBase.popupParam.msg == UIPopupMsg.Ok)
            {
            }
            else if (popupBase.popupParam.msg == UIPopupMsg.Custom)
            {
            }
            UIPopupBase.Pop(popupBase);
        };
    }
    private void ExitOnBotUI(bool value)
    {
        // Order matters: cards return to position, the streak object turns off and the game time
        // is recorded and saved. Then the saved game data is deleted so there is nothing to
        // resume, the stage goes to LOBBY, the item buttons hide and the tab switches.
        _cardManager.InitCardManagerPos();
        // 윈스트릭 재시작 
        UIWinningStreak.Instance.OffWinningStreakObj(false);
        // 게임 시간 기록갱신(윈스트릭 한판임)
        _appManager.SetGameRecord((int)_stageManager._gameTime);
        _appManager.UserInfoSave();
        // 저장데이터 제거 
        _stageManager._gameSaveData.DeleteData();
        // 로비로 진입.
        _stageManager.SetGameStatus(GAME_STATUS.LOBBY);
        SwitchItemIcons(false);
        UnitySingleton<IngameUIController>.Instance.SwitchTabToPlay(true);
    }
    private void NewGameOnBotUI(bool value)
    {
        // The tab switches and cards move up and restart before the stage enters GAMEPLAY. The
        // early action is then cleared so StageManager keeps no stale callback.
        UnitySingleton<IngameUIController>.Instance.SwitchTabToPlay(false);
        _cardManager.InitCardManagerPos();
        _cardManager.UpCardPos(true);
        _cardManager.ReStart();
        // 게임 진행 처리 
        _stageManager.SetGameStatus(GAME_STATUS.GAMEPLAY);
        _stageManager.SetEalryAction(null);
        // Showing the item buttons also refreshes their counts and replays the group animation.
        SwitchItemIcons(true);
    }
    /// <summary>
    /// The popup opens on the MAIN tab when the mission badge is on or the daily reward flag is
    /// set, and on DAILY otherwise.
    /// </summary>
    private void OnClickMission()
    {
        if (false == _stageManager._canStart)
            return;
        var popup = (UIPopupMission)UIPopupBase.Push("ui_popup_mission");
        if (_missionNoti.enabled ||
            _appManager.UserDailyMission._isGetRewardDailyMission)
        {
            popup.SetMissionKind(MISSION_KIND.MAIN);
        }
        else
        {
            popup.SetMissionKind(MISSION_KIND.DAILY);
        }
        popup.onPopupMessage = (popupBase) =>
        {
            UIPopupBase.Pop(popupBase);
            if (popupBase.popupParam.msg == UIPopupMsg.Ok)
            {
            }
            else if (popupBase.popupParam.msg == UIPopupMsg.Custom)
            {
                // "포스트 클리어 미션"
                if (popupBase.popupParam.param.Equals(1))
                {
                    if (AppManager.Instance.UserDailyMission.CanRewardDailyMission())
                    {
                        var dailypopup = (UIPopupMission)UIPopupBase.Push("ui_popup_mission");
                        dailypopup.SetMissionKind(MISSION_KIND.DAILY);
                        dailypopup.onPopupMessage = (popupBaseDaily) =>
                        {
                            UIPopupBase.Pop(dailypopup);
                        };
                    }
                }
            }
        };
    }
    /// <summary>
    /// Opens the shop on the item tab once the stage can start. The popup pops itself on any
    /// message.
    /// </summary>
    private void OnClickItemShop()
    {
        if (false == _stageManager._canStart)
            return;
        var popup = (UIPopupShop)UIPopupBase.Push("ui_popup_shop");
        popup.SetShopKind(SHOP_KIND.ITEM,false);//false  튜토리얼 다시 켤 필요 없음 
        popup.onPopupMessage = (popupBase) =>
        {
            UIPopupBase.Pop(popupBase);
            if (popupBase.popupParam.msg == UIPopupMsg.Ok)
            {
            }
            else if (popupBase.popupParam.msg == UIPopupMsg.Custom)
            {
            }
        };
    }
    /// <summary>
    /// Same as OnClickItemShop but opens the card tab, with the same false second argument.
    /// </summary>
    private void OnClickDeckShop()
    {
        if (false == _stageManager._canStart)
            return;
        var popup = (UIPopupShop)UIPopupBase.Push("ui_popup_shop");
        popup.SetShopKind(SHOP_KIND.CARD,false);
        popup.onPopupMessage = (popupBase) =>
        {
            UIPopupBase.Pop(popupBase);
            if (popupBase.popupParam.msg == UIPopupMsg.Ok)
            {
            }
            else if (popupBase.popupParam.msg == UIPopupMsg.Custom)
            {
            }
        };
    }
    /// <summary>
    /// Once the stage can start, opens the page address held by FirebaseDatabaseManager through
    /// Application.OpenURL.
    /// </summary>
    private void OnClickStickyGame()
    {
        if (false == _stageManager._canStart)
            return;
        Application.OpenURL(FirebaseDatabaseManager.Instance._calteTecPage);
    }

    #endregion

    #region sb
    /// <summary>
    /// Shared by SetHint, SetUndo and SetShuffle. As a field initializer it exists before BotUIInit
    /// calls them.
    /// </summary>
    private StringBuilder _sb = new StringBuilder();
    #endregion
}
