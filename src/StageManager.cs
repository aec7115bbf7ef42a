/*
 * Drives the whole game flow by assigning CurrentState on the base state machine and running the
 * coroutines and updates named after each GAME_STATUS. Start enters PREPLAY, which replays any
 * round result left in encrypted prefs, initialises the UI singletons and calls StageInit.
 * StageInit resumes a saved game straight into GAMEPLAY or goes to LOBBY. In the lobby, _canStart
 * stays false while the menu purchase, daily reward, review and card shop popups run in turn.
 * During play the class keeps the timer, coins and combo, and the pause popup routes to GAMEPLAY,
 * LOBBY or EALRYRESULT, storing a callback in _ealryAction for the last. It also does camera shake
 * and a render-to-texture screenshot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

//
// 게임의 전체적인 상태를 관리한다.
// StateMachine으로 동작한다.
//
public class StageManager : StateMachineBase
{
    public GAME_STATUS _preGameStatus { get; private set; }
    public Camera _mainCamera { get; private set; }
    public Camera _particleCamera { get; private set; }
    /// <summary>
    /// Set as the target of the same temporary RenderTexture as _shareCamera2 in RenderToTexture,
    /// and rendered first, so the second camera draws over its image.
    /// </summary>
    public Camera _shareCamera { get; private set; }
    public Camera _shareCamera2 { get; private set; }
    /// <summary>
    /// Coins earned in the current round. SetAddGameCoin clamps it at zero, and InitGameVariable
    /// clears it on every lobby entry.
    /// </summary>
    public int _coin { get; private set; }
    /// <summary>
    /// Consecutive combo count kept by SetAddCombo. InitCombo and RefreshComboUI reset it to 0, so
    /// after reaching 5 it starts again from 1.
    /// </summary>
    public int _combo { get; private set; }
    /// <summary>
    /// Raised by GameComboCountUp and restored from the save data in StageInit.
    /// </summary>
    public int _comboStar { get; private set; }
    public bool _isGameOver { get; private set; }
    public bool _isPause { get; private set; }
    public int _isShareClick { get; private set; }
    /// <summary>
    /// Seconds of counted play. GAMEPLAYUpdate adds to it in whole-second steps, and StageInit
    /// restores it from the save.
    /// </summary>
    public float _gameTime { get; private set; }
    /// <summary>
    /// Counts combos of five or more that found a completed card in SetAddCombo.
    /// </summary>
    public int _comboRun { get; private set; }
    public GameSaveData _gameSaveData { get; private set; }
    /// <summary>
    /// While true, GAMEPLAYUpdate stops advancing the timer and the ads balloon check.
    /// </summary>
    public bool _gameGiveUp { get; private set; }
    public bool _onFocus { get; private set; }
    /// <summary>
    /// Found by scene path in StageInit. GAMEPLAYEnter, GAMEPLAYUpdate and the pause handlers
    /// dereference it, so StageInit must run first.
    /// </summary>
    public AdsBalloon _adsBalloon { get; private set; }
    /// <summary>
    /// False while a capture started by CaptureScreen is in progress, and true once the texture has
    /// been written.
    /// </summary>
    public bool _screenShotComplete { get; private set; }
    /// <summary>
    /// Lobby gate. Flows that show popups or run the menu purchase set it false, and it turns true
    /// once they finish or hand off.
    /// </summary>
    public bool _canStart { get; private set; }
    private Ray _ray;
    private RaycastHit _hit;
    private Vector3 _mousePosition;
    public bool _isAdShow = false;

    /// <summary>
    /// Set by a shake requested with dontStop. MainCameraShaking ignores every request until
    /// CamShake clears it at the end of that shake.
    /// </summary>
    private bool _isDontStop = false;
    /// <summary>
    /// The running shake coroutine, or null when the camera is at rest. This tells
    /// MainCameraShaking whether the current position is the rest position.
    /// </summary>
    private IEnumerator _camShaking = null;
    private Vector3 _originalMainCamPos;
    /// <summary>
    /// Carries the fraction of a second between frames, so the timer only moves in whole seconds.
    /// </summary>
    private float _timeCheckFs = 0;

    /// <summary>
    /// OnApplicationFocus saves the game on focus loss only while this is true. LOBBYEnter clears
    /// it.
    /// </summary>
    private bool _canGameSave = false;

    private UIPopupBase _pausePopup = null;

    private AppManager _appManager;

    /// <summary>
    /// Callback that EALRYRESULTEnter hands to the result UI. The two pause-popup callbacks set it
    /// to null after they run.
    /// </summary>
    private System.Action<bool> _ealryAction;

    private TimeSpan _span;

    public UITexture _screenShot;
    public UISprite _directSpr;

    private string[] _directSprNames = new string[] { "Direct_df", "Direct_ja" };

    public CCard _tutorialComboCard { get; set; }

    private bool _isTutorialPopupOn = false;

    /// <summary>
    /// Encrypted prefs keys for a pending round result. CheckNotSavedResult reads them, and
    /// DeletePreCalc removes every one of them afterwards.
    /// </summary>
    private const string _N = "_N";
    private const string _R = "_R";
    private const string _M = "_M";
    private const string _RUN = "_RUN";
    private const string _E = "_E";
    private const string _EARLY = "_EARLY";

    /// <summary>
    /// Card index from BotUI.CheckCardNoti on a later lobby entry. A value of -1 suppresses the
    /// card shop popup, and DelayOpenCardShop sets it to -1 after each attempt.
    /// </summary>
    private int _canPurchaseCardIndex = 0;
    /// <summary>
    /// Counts card shop attempts. The shop is shown only when the count passes the remote
    /// _cardShopOpen threshold, and the count then resets to 0.
    /// </summary>
    private int _cardShopOpenCount = 0;

    /// <summary>
    /// While the review popup is open, DelayOpen returns early, so the daily reward popup does not
    /// stack on top of it.
    /// </summary>
    private bool _isRevewPopupOn = false;

    /// <summary>
    /// rectx and recty give the read origin, and renderx and rendery give the RenderTexture and
    /// read size used by RenderToTexture. The render size replaces the size passed in.
    /// </summary>
    public int rectx;
    public int recty;
    public int renderx = 720;
    public int rendery = 720;

    /// <summary>
    /// Caches AppManager and creates a placeholder GameSaveData that StageInit replaces with the
    /// loaded save.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        _appManager = UnitySingleton<AppManager>.Instance;
        _gameSaveData = new GameSaveData();

        _onFocus = true;
    }
    /// <summary>
    /// Assigning CurrentState to PREPLAY starts the chain that leads to PREPLAYEnter.
    /// </summary>
    private void Start()
    {
        CurrentState = GAME_STATUS.PREPLAY;
    }

    /// <summary>
    /// Credits coins whenever _N exists. Stars, missions and the winning streak are credited only
    /// for a completed round. For example, _N=120, _EARLY=0 and _R=3 add 120 coins and 3 stars, and
    /// the daily mission receives 120 and 3. With any other _EARLY value, the daily mission
    /// receives only 120 and the combo. The daily mission update and the user save run on every
    /// call, even when no keys exist, in which case all counts are 0.
    /// </summary>
    private void CheckNotSavedResult()
    {
        bool isEaryEnd = false;
        if (EncryptedPlayerPrefs.HasKey(_EARLY))
        {
            // A stored 0 marks a completed round (UIResult.PreCaclResult); any other value, or no
            // key at all, drops the stars, missions and streak below.
            isEaryEnd = (EncryptedPlayerPrefs.GetInt(_EARLY) == 0) ? true : false;
        }

        int coinCount = 0;
        if (EncryptedPlayerPrefs.HasKey(_N))
        {
            coinCount = EncryptedPlayerPrefs.GetInt(_N);
            UnitySingleton<AppManager>.Instance.SetCoinAdd(coinCount, false);
            UnitySingleton<AppManager>.Instance.SetBestCoinCount(coinCount);
        }

        int starCount = 0;
        if (isEaryEnd && EncryptedPlayerPrefs.HasKey(_R))
        {
            starCount = EncryptedPlayerPrefs.GetInt(_R);
            UnitySingleton<AppManager>.Instance.SetStarAdd(starCount, false);
        }

        if (isEaryEnd && EncryptedPlayerPrefs.HasKey(_M))
        {
            string k_missions = EncryptedPlayerPrefs.GetString(_M);
            // The mission list is comma separated, and each id is credited once. For example,
            // "4,7" adds 1 to missions 4 and 7.
            string[] k_m = k_missions.Split(',');
            for (int i = 0; i < k_m.Length; i++)
            {
                int k = Convert.ToInt32(k_m[i]);
                UnitySingleton<AppManager>.Instance.UserMission.UpdateCount(k, 1);
            }
        }

        int combo = 0;
        if (EncryptedPlayerPrefs.HasKey(_RUN))
        {
            combo = EncryptedPlayerPrefs.GetInt(_RUN);
        }

        float playTime = 0;
        if (EncryptedPlayerPrefs.HasKey(_E))
        {
            playTime = EncryptedPlayerPrefs.GetFloat(_E);
        }

        // dailyMission을 체크한다.
        if (isEaryEnd)
        {
            UnitySingleton<AppManager>.Instance.UserDailyMission.UpdateDailyMission(coinCount, starCount, combo, playTime, 1, 1);
            UnitySingleton<AppManager>.Instance.SetWinningStreak(1);

            // Adds one to the daily winning streak point on top of the value AppManager currently
            // holds.
            UnitySingleton<AppManager>.Instance.UserDailyMission.SetDailyWiningStreakPoint(UnitySingleton<AppManager>.Instance.UserDailyMission._dailyMissionWinningStreakPoint + 1);
        }
        else
        {
            UnitySingleton<AppManager>.Instance.UserDailyMission.UpdateDailyMission(coinCount, 0, combo, 0, 0, 0);
        }

        // 유저 정보에 반영한다.
        UnitySingleton<AppManager>.Instance.UserInfoSave();

        // Deleting the keys last means the result is applied once. If anything above throws, the
        // keys remain and the result is replayed on the next PREPLAY.
        DeletePreCalc();
    }
    /// <summary>
    /// Each key is checked and removed independently, so a partly written result is cleared as
    /// well.
    /// </summary>
    private void DeletePreCalc()
    {
        if (EncryptedPlayerPrefs.HasKey(_N))
        {
            EncryptedPlayerPrefs.DeleteKey(_N);
        }
        if (EncryptedPlayerPrefs.HasKey(_R))
        {
            EncryptedPlayerPrefs.DeleteKey(_R);
        }
        if (EncryptedPlayerPrefs.HasKey(_M))
        {
            EncryptedPlayerPrefs.DeleteKey(_M);
        }
        if (EncryptedPlayerPrefs.HasKey(_RUN))
        {
            EncryptedPlayerPrefs.DeleteKey(_RUN);
        }
        if (EncryptedPlayerPrefs.HasKey(_E))
        {
            EncryptedPlayerPrefs.DeleteKey(_E);
        }
        if (EncryptedPlayerPrefs.HasKey(_EARLY))
        {
            EncryptedPlayerPrefs.DeleteKey(_EARLY);
        }
    }

    IEnumerator PREPLAYEnter()
    {
        CheckNotSavedResult();
        UnitySingleton<SoundManager>.Instance.PlayBGM(SoundClip.MAIN_1);

        // Starts the remote config fetch early. The loop at the end of this coroutine polls
        // _getConfigData every frame with no time limit and then calls RefreshData.
        UnitySingleton<FirebaseDatabaseManager>.Instance.GetConfigData();

        // The cooking tower is created with the camera that renders the "UI" layer.
        var ui_camera = UICamera.FindCameraForLayer(LayerMask.NameToLayer("UI"));
        var camera = ui_camera.cachedCamera;
        UICookingTower.CreateCookingTown(camera);

        // 버튼핸들러를 인잇하면서 node의 상태에 따른 이벤트 타겟을 연결한다.
        UnitySingleton<IngameUIController>.Instance.IngameUiInit();

        // 하단 상호작용 UI
        UnitySingleton<BotUI>.Instance.BotUIInit();

        // 상단 정보 UI
        UnitySingleton<TopUI>.Instance.TopUiInit();

        // 손에 들고 있는 카드 정보 초기화
        UnitySingleton<CardManager>.Instance.CardManagerAwake();

        // 버틈들 끈다.
        UnitySingleton<BotUI>.Instance.SwitchItemIcons(false);

        // 승리다이스 준비
        UnitySingleton<UIWinningStreak>.Instance.WinningObjInit();
        _appManager.InitGraphData();

        UnitySingleton<MenuPurchase>.Instance.MenuPurchaseInit();

        // 카드 위치 다운
        UnitySingleton<CardManager>.Instance.DownCardPos();

        // Must follow the UI and card initialisation above, because StageInit uses TopUI, BotUI
        // and CardManager and sets the next state before the config wait below ends.
        StageInit();

        while (!UnitySingleton<FirebaseDatabaseManager>.Instance._getConfigData)
        {
            yield return null;
        }

        UnitySingleton<FirebaseDatabaseManager>.Instance.RefreshData();

        yield return null;
    }

    /// <summary>
    /// Turns saving off so that losing focus in the lobby writes nothing, and holds _canStart
    /// false. It then waits for IngameUIController to finish initialising before branching on
    /// whether the lobby was entered before.
    /// </summary>
    IEnumerator LOBBYEnter()
    {
        CanSaveGame(false);
        UnitySingleton<TopUI>.Instance.SetCoinIcon(true);
        _canStart = false;
        while (!UnitySingleton<IngameUIController>.Instance._isInit)
        {
            yield return null;
        }

        UnitySingleton<SoundManager>.Instance.StopEtcBgm();

        // 홈으로 표시
        UnitySingleton<BotUI>.Instance.UpLobbyIcon();
        UnitySingleton<TopUI>.Instance.SwitchTopBtns(false);

        UnitySingleton<TopUI>.Instance.InitComboGuage();

        // 로비는 게임과 다른 변수를 초기화한다.
        InitGameVariable();
        UnitySingleton<TopUI>.Instance.InitCoin();

        // Runs the consecutive-day mission check on every lobby entry.
        CheckContinueDayRunningGame();

        // On a later lobby entry, the cards move to the middle, the camera zooms in, and the card
        // notification returns the index that the card shop later uses.
        if (!_appManager._isFirstCallLobby)
        {
            UnitySingleton<CardManager>.Instance.MidCardPos(false);
            UICookingTower.Instance.SetCameraZoomIn(true, false, 0.25f);
            UnitySingleton<CardManager>.Instance.LobbyEnterDropDown();

            _canPurchaseCardIndex = UnitySingleton<BotUI>.Instance.CheckCardNoti();
            UnitySingleton<BotUI>.Instance.CheckMissionNoti();

            UnitySingleton<CardManager>.Instance.SetIsIngame(false);

            // A pending menu purchase takes priority. The state moves to MENU_PURCHASE, the
            // tower's purchase routine is awaited with touch off, and the daily reward check is
            // skipped.
            bool is_cooking_buy = false;
            var cookingTower = UICookingTower.Instance;
            if (null != cookingTower && cookingTower.IsUserMenuBuyCheck())
            {
                is_cooking_buy = true;
                cookingTower.IsEnableTouch = false;

                SetGameStatus(GAME_STATUS.MENU_PURCHASE);
                yield return cookingTower.UserMenuBuyCheck();
                cookingTower.ShowGeustCeremonyAll(true);

                UnitySingleton<MenuPurchase>.Instance.OnNextBtn();
                UnitySingleton<MenuPurchase>.Instance.SetCanBtnClick(true);
            }

            if (!is_cooking_buy)
            {
                cookingTower.IsEnableTouch = true;

                CheckDailyReward();
            }
            else
            {
                _canStart = true;
            }
        }
        else
        {
            // The first lobby entry runs in its own coroutine, so this one ends without waiting
            // for it.
            StartCoroutine(FirstCallLobbyProc());
        }
    }

    /// <summary>
    /// Plays the tower title animation and then waits one second of scaled time. It moves the cards
    /// to the middle and waits until the card move ends before marking the first lobby done, so
    /// later entries take the other branch in LOBBYEnter.
    /// </summary>
    IEnumerator FirstCallLobbyProc()
    {
        var cookingTower = UICookingTower.Instance;
        if (cookingTower != null)
        {
            yield return cookingTower.TowerTitleAniamtion();
        }

        float fs = 0;
        while (fs < 1.0f)
        {
            fs += Time.deltaTime;
            yield return null;
        }

        UnitySingleton<CardManager>.Instance.MidCardPos(false);

        while (UnitySingleton<CardManager>.Instance._upDownProc != null)
        {
            yield return null;
        }

        // The index this returns is not stored, so _canPurchaseCardIndex keeps its current value.
        UnitySingleton<BotUI>.Instance.CheckCardNoti();
        UnitySingleton<BotUI>.Instance.CheckMissionNoti();

        UnitySingleton<CardManager>.Instance.SetIsIngame(false);

        _appManager.SetFirstCallLobby();

        bool is_cooking_buy = false;
        if (null != cookingTower && cookingTower.IsUserMenuBuyCheck())
        {
            is_cooking_buy = true;
            cookingTower.IsEnableTouch = false;

            SetGameStatus(GAME_STATUS.MENU_PURCHASE);
            yield return cookingTower.UserMenuBuyCheck();
            cookingTower.ShowGeustCeremonyAll(true);

            UnitySingleton<MenuPurchase>.Instance.OnNextBtn();
            UnitySingleton<MenuPurchase>.Instance.SetCanBtnClick(true);
        }

        // When the tutorial index is 0, the restaurant opening flow runs instead of sign-in and
        // the daily reward, and _canStart is not set here.
        if (_appManager.UserPlay.tutorialIndex == 0)
        {
            UnitySingleton<MenuPurchase>.Instance.AppInstallRestaurantOpen();
        }
        else
        {
            UnitySingleton<SocialManager>.Instance.SignIn((bool value) => { });

            if (!is_cooking_buy)
            {
                cookingTower.IsEnableTouch = true;

                CheckDailyReward();
            }
            else
            {
                _canStart = true;
            }
        }
    }

    /// <summary>
    /// Opens the menu purchase only after any card up or down movement has finished.
    /// </summary>
    IEnumerator MENU_PURCHASEEnter()
    {
        while (UnitySingleton<CardManager>.Instance._upDownProc != null)
        {
            yield return null;
        }
        UnitySingleton<MenuPurchase>.Instance.MenuPurchaseOpen();
        yield return null;
    }

    /// <summary>
    /// Restores the three MenuProc users and the winning streak object when leaving MENU_PURCHASE.
    /// </summary>
    IEnumerator MENU_PURCHASEExit()
    {
        // 다시 복구
        UnitySingleton<BotUI>.Instance.MenuProc(true);
        UnitySingleton<CardManager>.Instance.MenuProc(true);
        UnitySingleton<IngameUIController>.Instance.MenuProc(true);
        UnitySingleton<UIWinningStreak>.Instance.OnWinningStreakObj();
        yield return null;
    }

    /// <summary>
    /// _appRunningDayTime holds the ticks of the midnight after the last counted day. For example,
    /// a day counted on the 3rd stores midnight of the 4th. A launch on the 3rd again is still
    /// before that and returns. A launch on the 4th matches the date and counts up. A launch on the
    /// 6th does not match, so mission 2 is reset and then counted again.
    /// </summary>
    private void CheckContinueDayRunningGame()
    {
        if (_appManager.UserMission._appRunningDayTime.Equals(0L))
        {
            _appManager.UserMission.UpdateCount(2);

            // Truncates to midnight of the next day. For example, the 3rd at 15:30 becomes the 4th
            // at 00:00.
            DateTime dt0 = new DateTime(_appManager.Now.Ticks).AddDays(1);
            dt0 = new DateTime(dt0.Year, dt0.Month, dt0.Day);

            _appManager.UserMission.SetAppRunningDayTime(dt0.Ticks);
            _appManager.UserInfoSave();
        }
        else
        {
            DateTime dt1 = new DateTime(_appManager.UserMission._appRunningDayTime);
            if (dt1.Ticks > _appManager.Now.Ticks)
            {
                return;
            }

            if (dt1.Year.Equals(_appManager.Now.Year)
                && dt1.Month.Equals(_appManager.Now.Month)
                && dt1.Day.Equals(_appManager.Now.Day))
            {
                _appManager.UserMission.UpdateCount(2);

                DateTime dt0 = new DateTime(_appManager.Now.Ticks).AddDays(1);
                dt0 = new DateTime(dt0.Year, dt0.Month, dt0.Day);

                _appManager.UserMission.SetAppRunningDayTime(dt0.Ticks);
                _appManager.UserInfoSave();
            }
            else
            {
                _appManager.UserMission.InitCount(2);
                _appManager.UserMission.UpdateCount(2);

                DateTime dt0 = new DateTime(_appManager.Now.Ticks).AddDays(1);
                dt0 = new DateTime(dt0.Year, dt0.Month, dt0.Day);

                _appManager.UserMission.SetAppRunningDayTime(dt0.Ticks);
                _appManager.UserInfoSave();
            }
        }
    }

    /// <summary>
    /// Tutorial players, whose index is below 1, skip the reward. Otherwise, a time of 0 or a
    /// reward time already reached opens the popup after a delay. In every path, CheckRecieveItem
    /// runs, either at once or when the popup is closed.
    /// </summary>
    private void CheckDailyReward()
    {
        if (_appManager.UserPlay.tutorialIndex < 1)
        {
            _canStart = true;
            UnitySingleton<FirebaseMessageManager>.Instance.CheckRecieveItem();
            return;
        }

        bool isShow = false;
        if (_appManager.UserPlay.dailyRewardTime == 0)
        {
            isShow = true;
        }
        else if (_appManager.Now.Ticks >= _appManager.UserPlay.dailyRewardTime)
        {
            isShow = true;
        }

        if (isShow) StartCoroutine(DelayOpen());
        else
        {
            _canStart = true;
            UnitySingleton<FirebaseMessageManager>.Instance.CheckRecieveItem();
        }
    }

    /// <summary>
    /// Waits 0.8 s of scaled time before pushing the daily popup. _canStart turns true as soon as
    /// the popup is pushed, not when it is closed.
    /// </summary>
    IEnumerator DelayOpen()
    {
        if (_isRevewPopupOn)
            yield break;

        float fs = 0;
        while (fs < 0.8f)
        {
            fs += Time.deltaTime;
            yield return null;
        }

        var dailyReward = UIPopupBase.Push("ui_popup_daily");
        dailyReward.IsKeyBackUsed = false;
        dailyReward.popupTween = UIPopupTween.Tween;
        dailyReward.onPopupMessage = (UIPopupBase popupBase) =>
        {
            UIPopupBase.Pop(popupBase);
            UnitySingleton<FirebaseMessageManager>.Instance.CheckRecieveItem();
        };

        _canStart = true;
    }

    /// <summary>
    /// Sends the start event, switches icons and buttons on, and waits one frame. It then starts
    /// the cards, shows the current _coin and resets the combo gauge before moving to GAMEPLAY.
    /// </summary>
    IEnumerator GAMESTARTEnter()
    {
        UnitySingleton<AdjustManager>.Instance.SendEvent(ADJUST_EVENT.GAME_START);

        UnitySingleton<BotUI>.Instance.SwitchItemIcons();
        UnitySingleton<TopUI>.Instance.SwitchTopBtns();

        yield return null;

        UnitySingleton<CardManager>.Instance.GameStart();
        UnitySingleton<TopUI>.Instance.InitGameCoin(_coin);
        UnitySingleton<TopUI>.Instance.InitComboGuage();

        SetGameStatus(GAME_STATUS.GAMEPLAY);
    }

    IEnumerator GAMEPLAYEnter()
    {
        _adsBalloon.RefreshCheckTime();
        yield return null;
    }

    public void SetTutorialPopupOn(bool value)
    {
        _isTutorialPopupOn = value;
    }

    /// <summary>
    /// Skips the frame while any popup is open. The clock runs only after the first move and only
    /// while play is not given up, shuffling, finished by the ads balloon or covered by the
    /// tutorial popup.
    /// </summary>
    void GAMEPLAYUpdate()
    {
        if (UIPopupBase.PopupCount > 0)
        {
            return;
        }

        if (!_gameGiveUp && !UnitySingleton<CardManager>.Instance._isCardShuffle && UnitySingleton<CardManager>.Instance._isInGame && !_adsBalloon._isAdsBalloonComplete && !_isTutorialPopupOn)
        {
            if (UnitySingleton<CardManager>.Instance._moveCount > 0)
            {
                _timeCheckFs += Time.deltaTime;

                _adsBalloon.CheckTime();
            }

            if (_timeCheckFs >= 1) // 1초입니다.
            {
                // These three lines add exactly one second and keep the remainder. For example,
                // with 1.03 accumulated, _gameTime gains 1.03, the accumulator drops to 0.03, and
                // _gameTime loses 0.03. At most one second is added per frame, and larger carries
                // are caught up on later frames.
                _gameTime += _timeCheckFs;
                _timeCheckFs -= 1;
                _gameTime -= _timeCheckFs;

                UnitySingleton<TopUI>.Instance.SetTime((int)_gameTime);
            }
        }
    }

    /// <summary>
    /// Clears the cards, waits a frame, and then records the game as cleared and saves before
    /// opening the result screen.
    /// </summary>
    IEnumerator RESULTEnter()
    {
        UnitySingleton<CardManager>.Instance.CardManagerInit();
        yield return null;

        _appManager.SetGameRecord((int)_gameTime, true);
        _appManager.UserInfoSave();

        UnitySingleton<UIResult>.Instance.OpenResultUI();
    }

    /// <summary>
    /// Records nothing itself. The callback passed on, ExitGameOnPausePopup or NewGmaeOnPausePopup,
    /// records the game as not cleared.
    /// </summary>
    IEnumerator EALRYRESULTEnter()
    {
        UnitySingleton<CardManager>.Instance.CardManagerInit();
        yield return null;

        UnitySingleton<UIResult>.Instance.OpenResultUI(_ealryAction);
    }

    /// <summary>
    /// Registers CheckMenuEvent, which OnDestroy removes, then loads the save. A null load means no
    /// saved game, so the state goes to LOBBY with a fresh GameSaveData that later saves can use.
    /// </summary>
    private void StageInit()
    {
        AppManager.AddAppEventCallabck(CheckMenuEvent);

        // 오브젝트 풀을 사용하기 위해
        UnitySingleton<ObjectPool>.Instance.ObjectPoolInit();

        // 인앱을 준비.
        UnitySingleton<InappManager>.Instance.InappInit();

        // The path must exist in the scene, since Find returns null and the chained GetComponent
        // call would then throw.
        _adsBalloon = GameObject.Find("UI Root/CardParent/BG/AdsBalloon").GetComponent<AdsBalloon>();
        _adsBalloon.Init();

        // 게임을 세이브데이터를 준비한다 만약 없다면 새게임
        // 초기 데이터 상태 따라 로비로가거나 게임을 시작해야하기 때문.
        _gameSaveData = _gameSaveData.LoadGamePlayData();
        UnitySingleton<SoundManager>.Instance.MainBgmStart();
        if (_gameSaveData != null)
        {
            UnitySingleton<SocialManager>.Instance.SignIn((bool value) => { });

            // Resuming a saved game counts as having seen the first lobby, so the next lobby entry
            // takes the normal branch.
            _appManager.SetFirstCallLobby();
            UnitySingleton<CardManager>.Instance.UpCardPos();
            var towr = UICookingTower.Instance;
            if (towr != null)
            {
                towr.IsEnableTouch = false;
                towr.TowerReGameStart();
            }

            _comboStar = _gameSaveData._comboStar;
            _comboRun = _gameSaveData._comboRunCount;
            SetGameCoin(_gameSaveData._coin);
            UnitySingleton<TopUI>.Instance.InitGameCoin(_gameSaveData._coin);
            _gameTime = _gameSaveData._gameTime;
            UnitySingleton<BotUI>.Instance.SwitchItemIcons();
            UnitySingleton<IngameUIController>.Instance.SwitchTabToPlay(false);
            UnitySingleton<CardManager>.Instance.LoadPreSavedGame();
            UnitySingleton<BotUI>.Instance.DownLobbyIcon(true);
            UnitySingleton<TopUI>.Instance.SwitchTopBtns();

            // The state is set before the combo restore, and a saved combo of 0 or less just
            // resets the gauge.
            SetGameStatus(GAME_STATUS.GAMEPLAY);

            if (_gameSaveData._combo > 0)
            {
                _combo = _gameSaveData._combo;
                UnitySingleton<TopUI>.Instance.SetSavedComboGuage(_combo);
            }
            else
            {
                UnitySingleton<TopUI>.Instance.InitComboGuage();
            }

            UnitySingleton<UIWinningStreak>.Instance.OnWinningStreakObj();
        }
        else
        {
            SetGameStatus(GAME_STATUS.LOBBY);
            _gameSaveData = new GameSaveData();
        }
    }

    public void SetGameGiveUp(bool value)
    {
        _gameGiveUp = value;
    }

    public void CanSaveGame(bool value)
    {
        _canGameSave = value;
    }

    /// <summary>
    /// The argument is ignored, and every call goes to GAMESTART.
    /// </summary>
    public void GameStart(bool value)
    {
        SetGameStatus(GAME_STATUS.GAMESTART);
    }

    /// <summary>
    /// Without a cleared store and menu, or when AppManager refuses, this goes straight to the card
    /// shop. Otherwise the review popup holds _canStart false. On a custom message, parameter 1
    /// opens the market and marks the review done, 3 only marks it done, and 2 does neither. The
    /// card shop follows after any message.
    /// </summary>
    public void OpenReview()
    {
        if (UICookingTower.Instance.LastClearCookeStore == null ||
            UICookingTower.Instance.CurrentClearCookeMenu == null)
        {
            OpenCardShop();
            return;
        }

        if (!_appManager.CanOpenReview())
        {
            OpenCardShop();
            return;
        }

        _canStart = false;
        _isRevewPopupOn = true;
        _pausePopup = UIPopupBase.Push("ui_popup_review");
        _pausePopup.popupTween = UIPopupTween.Tween;
        _pausePopup.onPopupMessage = (UIPopupBase popupBase) =>
        {
            _canStart = true;
            _isRevewPopupOn = false;
            UIPopupBase.Pop(popupBase);
            if (popupBase.popupParam.msg == UIPopupMsg.Custom)
            {
                _isPause = false;
                switch (popupBase.popupParam.param)
                {
                    case 1:
                        Application.OpenURL(_appManager.MarketUrl);
                        _appManager.SetReviewCoplete();
                        _appManager.UserInfoSave();
                        break;
                    case 2:
                        break;
                    case 3:
                        _appManager.SetReviewCoplete();
                        _appManager.UserInfoSave();
                        break;
                }
            }

            OpenCardShop();
        };
    }

    private void OpenCardShop()
    {
        _canStart = false;
        StartCoroutine(DelayOpenCardShop());
    }

    /// <summary>
    /// Waits 0.5 s of scaled time. With a threshold of 2, the first two calls only count, and the
    /// third shows the shop if the index is not -1. The index is then set to -1 whether or not the
    /// shop was shown.
    /// </summary>
    IEnumerator DelayOpenCardShop()
    {
        float fs = 0;
        while (fs < 0.5f)
        {
            fs += Time.deltaTime;
            yield return null;
        }

        _cardShopOpenCount++;
        if (_cardShopOpenCount > UnitySingleton<FirebaseDatabaseManager>.Instance._cardShopOpen && _canPurchaseCardIndex != -1)
        {
            UIPopupShop _pausePopup = (UIPopupShop)UIPopupBase.Push("ui_popup_shop");
            _pausePopup.CanPurchaseCardOpden(_canPurchaseCardIndex);
            _pausePopup.onPopupMessage = (UIPopupBase popupBase) =>
            {
                UIPopupBase.Pop(popupBase);
                if (popupBase.popupParam.msg == UIPopupMsg.Close)
                {
                }
                else if (popupBase.popupParam.msg == UIPopupMsg.Custom)
                {
                }
            };

            _cardShopOpenCount = 0;
        }

        _canPurchaseCardIndex = -1;
        _canStart = true;
    }

    /// <summary>
    /// Sets the time scale to 0, so scaled-time waits stop while the pause popup is open. A Close
    /// message only pops the popup and leaves the scale at 0.
    /// </summary>
    IEnumerator PAUSEEnter()
    {
        _isPause = true;
        UnitySingleton<CardManager>.Instance.StopNoMoreHint();
        UnitySingleton<BotUI>.Instance.CheckDirection();
        AppManager.SetTimeScale(0);
        _pausePopup = UIPopupBase.Push("ui_popup_pause");
        _pausePopup.popupTween = UIPopupTween.Tween;
        _pausePopup.onPopupMessage = (UIPopupBase popupBase) =>
        {
            if (popupBase.popupParam.msg == UIPopupMsg.Close)
            {
            }
            else if (popupBase.popupParam.msg == UIPopupMsg.Custom)
            {
                // Restores the time scale before any state change. Parameter 1 resumes, 2 exits to
                // the lobby, 3 retries and 4 starts a new game.
                AppManager.SetTimeScale(1);
                _isPause = false;
                switch (popupBase.popupParam.param)
                {
                    case 1:
                        SetGameStatus(GAME_STATUS.GAMEPLAY);
                        break;
                    case 2:
                        UnitySingleton<CardManager>.Instance.SwitchKSpr(false);
                        // 우선 스코어를 저장한다.
                        if (_coin > 0 && UICookingTower.Instance.IsExistNextRestaurant)
                        {
                            UnitySingleton<UIWinningStreak>.Instance.OffWinningStreakObj(false);

                            InitCombo(true);
                            SetEalryAction(ExitGameOnPausePopup);
                            SetGameStatus(GAME_STATUS.EALRYRESULT);
                        }
                        else
                        {
                            UnitySingleton<UIWinningStreak>.Instance.OffWinningStreakObj(false);

                            _appManager.SetGameRecord((int)_gameTime, false);
                            _appManager.UserInfoSave();

                            SetGameStatus(GAME_STATUS.LOBBY);
                            UnitySingleton<BotUI>.Instance.SwitchItemIcons(false);
                            UnitySingleton<IngameUIController>.Instance.SwitchTabToPlay();

                            InitCombo(true);
                        }

                        _adsBalloon.Stop();
                        break;
                    case 3:
                        UnitySingleton<UIWinningStreak>.Instance.OffWinningStreakObj(false);

                        _appManager.SetGameRecord((int)_gameTime, false);
                        _appManager.UserInfoSave();

                        UnitySingleton<CardManager>.Instance.ReTry();
                        SetGameStatus(GAME_STATUS.GAMEPLAY);

                        InitCombo(true);

                        _adsBalloon.Stop();
                        break;
                    case 4:
                        if (_coin > 0 && UICookingTower.Instance.IsExistNextRestaurant)
                        {
                            UnitySingleton<UIWinningStreak>.Instance.OffWinningStreakObj(false);

                            InitCombo(true);
                            SetEalryAction(NewGmaeOnPausePopup);
                            SetGameStatus(GAME_STATUS.EALRYRESULT);
                        }
                        else
                        {
                            UnitySingleton<UIWinningStreak>.Instance.OffWinningStreakObj(false);

                            _appManager.SetGameRecord((int)_gameTime, false);
                            _appManager.UserInfoSave();

                            UnitySingleton<CardManager>.Instance.ReStart();
                            SetGameStatus(GAME_STATUS.GAMEPLAY);

                            InitCombo(true);
                        }

                        _adsBalloon.Stop();
                        break;
                }
            }
            UIPopupBase.Pop(popupBase);
        };

        yield return null;
    }

    public void SetEalryAction(System.Action<bool> action)
    {
        _ealryAction = action;
    }

    /// <summary>
    /// Records the game as not cleared and deletes the save data, so the next launch goes to the
    /// lobby instead of resuming. It then clears _ealryAction so the callback runs once.
    /// </summary>
    private void ExitGameOnPausePopup(bool value)
    {
        UnitySingleton<CardManager>.Instance.InitCardManagerPos();
        UnitySingleton<UIWinningStreak>.Instance.OffWinningStreakObj(false);

        _appManager.SetGameRecord((int)_gameTime, false);
        _appManager.UserInfoSave();

        _gameSaveData.DeleteData();

        SetGameStatus(GAME_STATUS.LOBBY);
        UnitySingleton<BotUI>.Instance.SwitchItemIcons(false);

        SetEalryAction(null);
    }

    /// <summary>
    /// Same record-and-clear steps as the exit callback, but it keeps the save, restarts the cards
    /// and returns to GAMEPLAY with the item icons on.
    /// </summary>
    private void NewGmaeOnPausePopup(bool value)
    {
        UnitySingleton<CardManager>.Instance.InitCardManagerPos();
        UnitySingleton<CardManager>.Instance.UpCardPos();
        UnitySingleton<UIWinningStreak>.Instance.OffWinningStreakObj(false);

        _appManager.SetGameRecord((int)_gameTime, false);
        _appManager.UserInfoSave();

        UnitySingleton<CardManager>.Instance.ReStart();
        SetGameStatus(GAME_STATUS.GAMEPLAY);
        SetEalryAction(null);
        UnitySingleton<BotUI>.Instance.SwitchItemIcons(true);
    }

    public void SetStartTime(float time = 0f)
    {
        _gameTime = time;
    }

    /// <summary>
    /// Resets the round counters and the fractional second. _gameTime is left as it is, and
    /// SetStartTime sets it.
    /// </summary>
    public void InitGameVariable()
    {
        _timeCheckFs = 0;
        _coin = 0;
        _combo = 0;
        _comboStar = 0;
        _comboRun = 0;

        UnitySingleton<TopUI>.Instance.RefreshCoin(false);
    }

    public void GameComboCountUp()
    {
        _comboStar++; // 컴보는 별 3개당 1개인 고로 하나 올리면 TopUI에서 콤보 게이지를 업데이트 합니다.
        UnitySingleton<TopUI>.Instance.RefreshComboLabel();
    }

    /// <summary>
    /// With isGameClear true, the combo cards held by CardManager are released as well.
    /// </summary>
    public void InitCombo(bool isGameClear = false)
    {
        if (isGameClear)
        {
            UnitySingleton<CardManager>.Instance.ReleaseAllComboCard();
        }

        _combo = 0;
        UnitySingleton<TopUI>.Instance.StopComboGuage();
    }

    /// <summary>
    /// Same as InitCombo without releasing cards.
    /// </summary>
    public void RefreshComboUI()
    {
        _combo = 0;
        UnitySingleton<TopUI>.Instance.StopComboGuage();
    }

    /// <summary>
    /// During a game clear, this only resets the combo. Otherwise 1 starts the gauge, 2 to 4 add to
    /// it, and 5 claims a completed combo card, counts a run when one is found, and resets to 0. In
    /// the tutorial, the card is kept in _tutorialComboCard.
    /// </summary>
    public void SetAddCombo()
    {
        if (UnitySingleton<CardManager>.Instance._gameClear)
        {
            InitCombo();
            return;
        }

        _combo++;
        if (_combo <= 1) // 콤보 시작됨
        {
            UnitySingleton<TopUI>.Instance.StartComboGuage();
        }
        else if (_combo < 5) // 일반 콤보
        {
            UnitySingleton<TopUI>.Instance.AddCombo(_combo);
        }
        else // 플러스 콤보
        {
            UnitySingleton<TopUI>.Instance.AddCombo(_combo);
            if (UnitySingleton<AppManager>.Instance.UserPlay.tutorialIndex == 0)
            {
                _tutorialComboCard = UnitySingleton<CardManager>.Instance.GetComboCompleteCard();
                if (null != _tutorialComboCard)
                {
                    _tutorialComboCard.StartComboWaitProc();
                    _comboRun++;
                }
            }
            else
            {
                var card = UnitySingleton<CardManager>.Instance.GetComboCompleteCard();
                if (null != card)
                {
                    card.StartComboWaitProc();
                    _comboRun++;
                }
            }
            RefreshComboUI();
        }
    }

    /// <summary>
    /// Accepts negative amounts and clamps at zero. For example, 30 coins plus -50 gives 0. The
    /// coin animation plays only for gains.
    /// </summary>
    public void SetAddGameCoin(int coin, bool playSound = true)
    {
        _coin += coin;
        _coin = Mathf.Max(_coin, 0);

        UnitySingleton<TopUI>.Instance.RefreshCoin(true);

        if (coin > 0)
        {
            UnitySingleton<TopUI>.Instance.PlayCoinAni(playSound);
        }
    }
    /// <summary>
    /// Sets the count without clamping or animation.
    /// </summary>
    public void SetGameCoin(int coin)
    {
        _coin = coin;

        UnitySingleton<TopUI>.Instance.RefreshCoin(true);
    }

    /// <summary>
    /// Runs once per round, because only Continue clears _isGameOver. The shake uses dontStop, so
    /// no other shake can replace it before RESULT.
    /// </summary>
    public void GameOver()
    {
        if (_isGameOver)
        {
            return;
        }
        MainCameraShaking(0.15f, 0.2f, 1f, true);
        _isGameOver = true;

        SetGameStatus(GAME_STATUS.RESULT);
    }

    public void Continue()
    {
        _isGameOver = false;
    }

    public void SetGameStatus(GAME_STATUS status)
    {
        CurrentState = status;
    }

    /// <summary>
    /// On focus loss during GAMEPLAY or PAUSE, saves the game if saving is enabled. Regaining focus
    /// only updates _onFocus.
    /// </summary>
    private void OnApplicationFocus(bool value)
    {
        _onFocus = value;

        if (value == false)
        {
            switch ((GAME_STATUS)CurrentState)
            {
                case GAME_STATUS.GAMEPLAY:
                case GAME_STATUS.PAUSE:
                    if (_canGameSave)
                        _gameSaveData.SaveGamePlayData();
                    break;
            }
        }
        else
        {
        }
    }

    public void InitShareClick()
    {
        _isShareClick = 0;
    }

    public bool CheckShareCoin()
    {

        return true;
    }

    /// <summary>
    /// Callers can poll _screenShotComplete to know when _screenShot holds the new image.
    /// </summary>
    public void CaptureScreen()
    {
        _screenShotComplete = false;
        StartCoroutine(RenderToTexture(UnitySingleton<IngameUIController>.Instance._uiRoots.manualWidth, UnitySingleton<IngameUIController>.Instance._uiRoots.manualHeight, _screenShot));
    }

    /// <summary>
    /// The size arguments are replaced by renderx and rendery. Both share cameras render into one
    /// 24-bit depth target, and the rect at rectx and recty is read into a texture sized like the
    /// UITexture. The RenderTexture is destroyed, while the Texture2D stays on the UITexture.
    /// </summary>
    IEnumerator RenderToTexture(int renderSizeX, int renderSizeY, UITexture uitextureForSave)
    {
        _directSpr.MakePixelPerfect();
        _directSpr.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        // Waits for the end of the frame so the direct sprite's new scale is drawn before the
        // cameras render.
        yield return new WaitForEndOfFrame();

        renderSizeX = renderx;
        renderSizeY = rendery;

        int targetWidth = uitextureForSave.width;
        int targetHeight = uitextureForSave.height;

        RenderTexture rt = new RenderTexture(renderSizeX, renderSizeY, 24);

        Texture2D screenShot = new Texture2D(targetWidth, targetHeight, TextureFormat.RGB24, false);

        _shareCamera.targetTexture = rt;
        _shareCamera2.targetTexture = rt;
        _shareCamera.Render();
        _shareCamera2.Render();

        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(rectx, recty, renderSizeX, renderSizeY), 0, 0);
        screenShot.Apply();

        uitextureForSave.mainTexture = (Texture)screenShot;

        RenderTexture.active = null;

        _shareCamera.targetTexture = null;
        _shareCamera2.targetTexture = null;

        Destroy(rt);

        yield return null;

        _screenShotComplete = true;
    }

    /// <summary>
    /// Does nothing without a network. The coroutine is started by name.
    /// </summary>
    void ClickShare(string param)
    {
        if (!AppManager.IsNetworkConnected())
        {
            return;
        }

        StartCoroutine("ClickShareProc");
    }

    /// <summary>
    /// Unlike CaptureScreen, this does not reset _screenShotComplete before rendering.
    /// </summary>
    IEnumerator ClickShareProc()
    {
        yield return StartCoroutine(RenderToTexture(UnitySingleton<IngameUIController>.Instance._uiRoots.manualWidth, UnitySingleton<IngameUIController>.Instance._uiRoots.manualHeight, _screenShot));
    }

    void ClickRanking(string param)
    {
    }

    void ClickShop(string param)
    {
    }

    void ClickAdsPoint(string param)
    {
    }

    void AdsPointProcAction(bool value)
    {
    }

    void ClickAdsPointOk(bool value)
    {
    }

    void DailyMissionUpdate()
    {
    }

    /// <summary>
    /// While a dontStop shake runs, every request is ignored. The rest position is taken only when
    /// no shake is running, so restarting a shake does not treat the displaced position as rest.
    /// </summary>
    public void MainCameraShaking(float time, float shakeAmount, float decreaseFactor, bool dontStop = false)
    {
        if (_isDontStop)
        {
            return;
        }

        if (_camShaking == null)
        {
            _originalMainCamPos = GetShakeCamera().localPosition;
        }

        if (dontStop)
        {
            _isDontStop = true;
        }

        if (_camShaking != null)
        {
            StopCoroutine(_camShaking);
        }

        _camShaking = CamShake(time, shakeAmount, decreaseFactor);
        StartCoroutine(_camShaking);
    }

    /// <summary>
    /// Uses unscaled time, so a shake still ends while paused at time scale 0. Duration is time
    /// divided by decreaseFactor, so 0.15 with 1 lasts about 0.15 s, and a factor of 0 never ends.
    /// </summary>
    IEnumerator CamShake(float time, float shakeAmount, float decreaseFactor)
    {
        Transform camTr = GetShakeCamera();
        while (time > 0)
        {
            camTr.localPosition = _originalMainCamPos + UnityEngine.Random.insideUnitSphere * shakeAmount;

            time -= Time.unscaledDeltaTime * decreaseFactor;
            yield return null;
        }
        camTr.localPosition = _originalMainCamPos;
        _camShaking = null;
        _isDontStop = false;
    }

    /// <summary>
    /// Falls back to Camera.main when _mainCamera is unset.
    /// </summary>
    private Transform GetShakeCamera()
    {
        return (_mainCamera != null ? _mainCamera : Camera.main).transform;
    }

    /// <summary>
    /// Only MENU_ZERO in the LOBBY state starts the purchase flow.
    /// </summary>
    public void CheckMenuEvent(AppEventType eventType)
    {
        switch (eventType)
        {
            case AppEventType.MENU_ZERO:
                if (CurrentState.Equals(GAME_STATUS.LOBBY))
                {
                    StartCoroutine(CheckMenuProc());
                }
                break;
        }
    }

    /// <summary>
    /// Same purchase flow as LOBBYEnter. Cards that are down are first raised to the middle, with
    /// two extra frames after the move ends.
    /// </summary>
    IEnumerator CheckMenuProc()
    {
        var cookingTower = UICookingTower.Instance;
        if (null != cookingTower && cookingTower.IsUserMenuBuyCheck())
        {
            _canStart = false;
            cookingTower.IsEnableTouch = false;

            var cardManager = UnitySingleton<CardManager>.Instance;
            if (cardManager._currentCardParentPos == CARD_PARENT_POS.DOWN)
            {
                UnitySingleton<CardManager>.Instance.MidCardPos(false);

                while (UnitySingleton<CardManager>.Instance._upDownProc != null)
                {
                    yield return null;
                }

                yield return null;
                yield return null;
            }

            SetGameStatus(GAME_STATUS.MENU_PURCHASE);
            yield return cookingTower.UserMenuBuyCheck();
            cookingTower.ShowGeustCeremonyAll(true);

            UnitySingleton<MenuPurchase>.Instance.OnNextBtn();
            UnitySingleton<MenuPurchase>.Instance.SetCanBtnClick(true);
        }
    }

    private void OnDestroy()
    {
        // Removes the callback that StageInit registered.
        AppManager.RemoveAppEventCallback(CheckMenuEvent);
    }
}
