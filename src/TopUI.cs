/*
 * Drives the in-game top bar: pause and screenshot buttons, a play timer, a coin counter, and a
 * combo area that shows either a star-count label or a five-slot gauge. TopUiInit must run before
 * any other member, since it finds every child widget, registers the click and app-event callbacks
 * and anchors the widgets. Counter text goes through one shared StringBuilder, and coroutines lerp
 * it toward a target in about 0.2 seconds. The combo area swaps between label and gauge by
 * resizing its background between the two sizes in _comboBgSize.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class TopUI : UnitySingleton<TopUI>
{
    StageManager _stageManager;

    UIPanel _TopPanel;
    /// <summary>
    /// Set in TopUiInit, so it reads null before then.
    /// </summary>
    public UIPanel _topPanel => _TopPanel;

    GameObject _pauseObj;
    GameObject _screenShot;

    // Time
    GameObject _gameTimeObj;
    UILabel _gameTimeLabel;

    // Coin
    GameObject _coinObj;
    UILabel _coinLabel;
    UISprite _coinIconSpr;
    Animation _coinAni;
    /// <summary>
    /// The coin "icon" child. Pooled card effects spawn here.
    /// </summary>
    Transform _CoinIconPos;
    public Transform _coinIconPos => _CoinIconPos;

    //Combo
    GameObject _comboObj;
    UILabel _comboLabel;
    Animation _comboAni;
    /// <summary>
    /// The combo "icon" child. Used as the spawn point for combo card effects.
    /// </summary>
    public Transform _comboStartPos { get; private set; }

    /// <summary>
    /// Width/height pairs for the combo background: indices 0 and 1 give the collapsed label size
    /// (116x38), indices 2 and 3 the expanded gauge size (270x38).
    /// </summary>
    int[] _comboBgSize = {116, 38, 270, 38};

    GameObject _guageObj;
    UISprite _comboBg;
    /// <summary>
    /// One pop animation per gauge slot, taken from the same children "1" to "5" as _guageSpr.
    /// </summary>
    Animation[] _comboPopAni;
    UISprite[] _guageSpr;
    /// <summary>
    /// Index 0 (red) marks a filled gauge slot; index 1 (grey) marks an empty one.
    /// </summary>
    Color[] _comboGuageColor = {new Color(1f, 0f, 0f, 1f), new Color(0.486f, 0.486f, 0.486f, 1f)};
    /// <summary>
    /// The single running start or stop resize coroutine, or null when idle. Each new one stops the
    /// previous, so two never resize the background at once.
    /// </summary>
    IEnumerator _comboGuageProc = null;


    CardEffect _coinEffect = null;
    CardEffect _starEffect = null;

    GameObject _menuOpenParticleObj;
    ParticleExtention _menuOpenParticle;

    StringBuilder _sb = new StringBuilder();

    /// <summary>
    /// Time.time of the last coin and star insert sounds. These throttle each sound to at most once
    /// per half second.
    /// </summary>
    float _coinInsertTime = 0f;
    float _starInsertTime = 0f;

    /// <summary>
    /// Kept so that a new RefreshCoin stops the running count and restarts it from whatever the
    /// label shows.
    /// </summary>
    IEnumerator _coinLerpProc = null;

    string[] _coinIconName = {"ingame_coin", "ingame_point"};

    /// <summary>
    /// World position of the third gauge slot. Valid only after TopUiInit.
    /// </summary>
    public Vector3 _comboMPosition => _guageSpr[2].transform.position;

    bool _isMenuOpen = false;
    /// <summary>
    /// Polled by MenuPurchaseParticle; setting it true ends the particle coroutine.
    /// </summary>
    bool _menuParticleClose = false;

    /// <summary>
    /// Singleton setup hook. All real setup happens in TopUiInit.
    /// </summary>
    protected override void Init()
    {
      
    }

    /// <summary>
    /// Order matters here: _stageManager must be found before InitComboGuage reads CurrentState,
    /// and every label must be found before InitCoin and InitTime write to it.
    /// </summary>
    public void TopUiInit()
    {
        // Starting both throttle clocks now keeps any insert sound from playing in the first half
        // second.
        _coinInsertTime = Time.time;
        _starInsertTime = Time.time;

        _TopPanel = GameObject.Find("UI Root/TopPanel").GetComponent<UIPanel>();

        _pauseObj = transform.Find("Pause").gameObject;

        // Each button gets its action and a click sound.
        UIButtonEvent btn = UIButtonEvent.Get(_pauseObj);
        btn.AddClickEvent(new EventDelegate.Callback(OnClickPause));
        btn.AddClickEvent(new EventDelegate.Callback(btn.PlaySoundClick));



        _screenShot = transform.Find("ScreenShot").gameObject;

        btn = UIButtonEvent.Get(_screenShot);
        btn.AddClickEvent(new EventDelegate.Callback(OnClickScreenShot));
        btn.AddClickEvent(new EventDelegate.Callback(btn.PlaySoundClick));

        _stageManager = GameObject.Find("StageManager").GetComponent<StageManager>();

        // time
        _gameTimeObj = transform.Find("Time").gameObject;
        _gameTimeLabel = _gameTimeObj.transform.Find("Label").GetComponent<UILabel>();
        // Hidden here, but InitTime below turns it back on with "00:00".
        _gameTimeObj.SetActive(false);

        //coin
        _coinObj = transform.Find("Coin").gameObject;
        _coinLabel = _coinObj.transform.Find("Label").GetComponent<UILabel>();
        _CoinIconPos = _coinObj.transform.Find("icon");
        // Reads _CoinIconPos through its property, so it depends on the line above.
        _coinIconSpr = _coinIconPos.GetComponent<UISprite>();
        _coinAni = _coinIconPos.GetComponent<Animation>();

        //combo
        _comboObj = transform.Find("Combo").gameObject;
        _comboStartPos = _comboObj.transform.Find("icon");
        _comboAni = _comboStartPos.GetComponent<Animation>();
        _comboLabel = _comboObj.transform.Find("Label").GetComponent<UILabel>();
        _comboBg = _comboObj.transform.Find("Back").GetComponent<UISprite>();

        _guageObj = _comboObj.transform.Find("Guage").gameObject;
        _guageSpr = new UISprite[5];
        _comboPopAni = new Animation[5];
        for(int i = 0; i < _guageSpr.Length; i++)
        {
            _guageSpr[i] = _guageObj.transform.Find(string.Format("{0}", i + 1)).GetComponent<UISprite>();
            _comboPopAni[i] = _guageSpr[i].GetComponent<Animation>();
        }

        _menuOpenParticleObj = transform.Find("MenuOpenParticle").gameObject;
        _menuOpenParticle = _menuOpenParticleObj.transform.Find("Particle").GetComponent<ParticleExtention>();

        // Shows the saved coin total from the user data, not the stage coin count.
        InitCoin();
        InitTime();
 

        InitComboGuage();

        // Removed again in OnDestroy.
        AppManager.AddAppEventCallabck(AppEventMesage);
        
        SetAnchor();
    }

    public void SetCoinIcon(bool isCoin)
    {
        // Only the icon sprite is toggled; the coin label stays visible.
        _coinIconSpr.enabled = isCoin;
    }
    
    /// <summary>
    /// Anchors each widget's edges to the UI root: relative 0 means the left or bottom edge, 1
    /// means the right or top edge, each plus a pixel offset. On iPhone X every widget's vertical
    /// offsets move down by 70 px; for example, pause spans top -12 to bottom -52 normally and -82
    /// to -122 there. Pause is 40 px wide and 40 tall either way.
    /// </summary>
    void SetAnchor()
    {
        UIWidget widget = null;
        
        widget = _pauseObj.GetComponent<UIWidget>();
        widget.leftAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -56f);
        widget.rightAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -16f);
        
        if(AppManager.Instance._isIphoneX)
        {
            widget.bottomAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -122f);
            widget.topAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -82f);
        }
        else
        {
            widget.bottomAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -52f);
            widget.topAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -12f);
        }
        
        // With OnStart the anchors are not recomputed every frame. ResetAndUpdateAnchors applies
        // the new values right away.
        widget.updateAnchors = UIRect.AnchorUpdate.OnStart;
        widget.ResetAndUpdateAnchors();
        
        widget = _screenShot.GetComponent<UIWidget>();
        widget.leftAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -60f);
        widget.rightAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -12f);
        
        if(AppManager.Instance._isIphoneX)
        {
            widget.bottomAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -126f);
            widget.topAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -78f);
        }
        else
        {
            widget.bottomAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -56f);
            widget.topAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -8f);
        }
        
        widget.updateAnchors = UIRect.AnchorUpdate.OnStart;
        widget.ResetAndUpdateAnchors();
        
        widget = _gameTimeObj.GetComponent<UIWidget>();
        widget.leftAnchor.Set(IngameUIController.Instance._uiRootTr, 0f, 220f);
        widget.rightAnchor.Set(IngameUIController.Instance._uiRootTr, 0f, 320f);
        
        if(AppManager.Instance._isIphoneX)
        {
            widget.bottomAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -152f);
            widget.topAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -52f);
        }
        else
        {
            widget.bottomAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -82f);
            widget.topAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, 18f);
        }
        
        widget.updateAnchors = UIRect.AnchorUpdate.OnStart;
        widget.ResetAndUpdateAnchors();
        
        widget = _coinObj.GetComponent<UIWidget>();
        widget.leftAnchor.Set(IngameUIController.Instance._uiRootTr, 0f, 30f);
        widget.rightAnchor.Set(IngameUIController.Instance._uiRootTr, 0f, 130f);
        
        if(AppManager.Instance._isIphoneX)
        {
            widget.bottomAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -152f);
            widget.topAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -52f);
        }
        else
        {
            widget.bottomAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -82f);
            widget.topAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, 18f);
        }
        
        widget.updateAnchors = UIRect.AnchorUpdate.OnStart;
        widget.ResetAndUpdateAnchors();
        
        widget = _comboObj.GetComponent<UIWidget>();
        widget.leftAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -197f);
        widget.rightAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -97f);
        
        if(AppManager.Instance._isIphoneX)
        {
            widget.bottomAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -151f);
            widget.topAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -51f);
        }
        else
        {
            widget.bottomAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, -81f);
            widget.topAnchor.Set(IngameUIController.Instance._uiRootTr, 1f, 19f);
        }
        
        widget.updateAnchors = UIRect.AnchorUpdate.OnStart;
        widget.ResetAndUpdateAnchors();
    }

    /// <summary>
    /// CoinChange reloads the saved coin total and StarChange writes the saved star total into the
    /// combo label. FontChange is accepted but does nothing.
    /// </summary>
    void AppEventMesage(AppEventType event_type)
    {
        switch(event_type)
        {
            case AppEventType.CoinChange:
                InitCoin();
                break;
            case AppEventType.StarChange:
                InitStar();
                break;
            case AppEventType.FontChange:
                break;
        }
    }

    /// <summary>
    /// Pause and timer toggle together while screenshot takes the opposite state. The default true
    /// shows the play controls.
    /// </summary>
    public void SwitchTopBtns(bool value = true)
    {
        _pauseObj.SetActive(value);
        _gameTimeObj.SetActive(value);
        _screenShot.SetActive(!value);
    }

    public void MenuPurchaseProcConfigBtnSwitch(bool value)
    {
        _screenShot.SetActive(value);
    }

    public void SetResultUI(bool value)
    {
        _pauseObj.SetActive(value);
    }


    /// <summary>
    /// Ignored while a card is processing or the tutorial is on. Only the GAMEPLAY state moves to
    /// PAUSE.
    /// </summary>
    public void OnClickPause()
    {
        if(CardManager.Instance._isCardProcessing == true)
            return;

        if(CardManager.Instance._tutorialManager._isTutorialOn == true)
            return;

        if(_stageManager.CurrentState == GAME_STATUS.GAMEPLAY)
        {
            _stageManager.SetGameStatus(GAME_STATUS.PAUSE);
        }
    }

    void OnClickScreenShot()
    {
        UICookingTower.Instance.ScreenCaptureTower(null);
    }
    

    /// <summary>
    /// Returns the combo area to label mode. A running resize coroutine is stopped only in the
    /// lobby. The label is refreshed, slot 0 is coloured red and the others grey, the background
    /// collapses to 116x38 and the gauge is hidden.
    /// </summary>
    public void InitComboGuage()
    {
        switch(_stageManager.CurrentState)
        {
            case GAME_STATUS.LOBBY:
                if(_comboGuageProc != null)
                {
                    StopCoroutine(_comboGuageProc);
                    _comboGuageProc = null;
                }
                break;

        }

        RefreshComboLabel();

        for(int i = 0; i < _guageSpr.Length; i++)
        {
            _guageSpr[i].color = i == 0 ? _comboGuageColor[0] : _comboGuageColor[1];
        }
        
        

        _comboBg.SetDimensions(_comboBgSize[0], _comboBgSize[1]);
        _guageObj.SetActive(false);
    }

    /// <summary>
    /// Shows the gauge at once at full size with the first combo slots red. For example, combo 3
    /// gives slots 0-2 red and 3-4 grey; 5 or more fills all five, and 0 or less fills none.
    /// </summary>
    public void SetSavedComboGuage(int combo)
    {
        _comboLabel.enabled = false;
        _guageObj.SetActive(true);
        _comboBg.SetDimensions(_comboBgSize[2], _comboBgSize[3]);
        for(int i = 0; i < _guageSpr.Length; i++)
        {
            if( i < combo)
                _guageSpr[i].color = _comboGuageColor[0];
            else
                _guageSpr[i].color = _comboGuageColor[1];
        }
        
        
    }

    /// <summary>
    /// Replaces any running resize with the grow animation.
    /// </summary>
    public void StartComboGuage()
    {
        if(_comboGuageProc != null)
            StopCoroutine(_comboGuageProc);
        _comboGuageProc = ComboGuageStartProc();
        StartCoroutine(_comboGuageProc);
    }

    /// <summary>
    /// Resets to label mode, hides the label, then widens the background from its current width to
    /// 270 at ten times smoothDeltaTime (about 0.1 s), keeping the height. The gauge appears only
    /// after the growth ends.
    /// </summary>
    IEnumerator ComboGuageStartProc()
    {
        InitComboGuage();
        float fs = 0f;
        _comboLabel.enabled = false;
        
        int x = _comboBg.width;
        int y = _comboBg.height;

        while(fs < 1f)
        {
            // fs is read before it is increased, so the first frame keeps the old width. The loop
            // exits before drawing at fs 1, which is why the exact width is set after it.
            _comboBg.SetDimensions((int)Mathf.Lerp(x, _comboBgSize[2], fs), y);
            fs+=Time.smoothDeltaTime * 10f;
            yield return null;
        }
        
        _guageObj.SetActive(true);

        _comboBg.SetDimensions(_comboBgSize[2], y);

        _comboGuageProc = null;
    }
   
    
    /// <summary>
    /// currentCombo is 1-based: 1 lights slot 0 and 5 lights slot 4. Values outside 1 to 5 throw an
    /// index error.
    /// </summary>
    public void AddCombo(int currentCombo)
    {
        _guageSpr[currentCombo - 1].color = _comboGuageColor[0];
        _comboPopAni[currentCombo - 1].Play();
    }

    /// <summary>
    /// Replaces any running resize with the shrink animation.
    /// </summary>
    public void StopComboGuage()
    {
        if(_comboGuageProc != null)
            StopCoroutine(_comboGuageProc);
        _comboGuageProc = ComboGuageStopProc();
        StartCoroutine(_comboGuageProc);
    }

    /// <summary>
    /// In the lobby it shows the saved stars; in the four play states it shows the stage's
    /// _comboStar; other states leave the text unchanged. The "#,##0" format groups digits by the
    /// current culture, e.g. 12345 becomes "12,345" under an English culture.
    /// </summary>
    public void RefreshComboLabel()
    {
        switch(_stageManager.CurrentState)
        {
            case GAME_STATUS.LOBBY:
                _comboLabel.text = string.Format("{0:#,##0}",AppManager.Instance.UserItem.star);
                break;

            case GAME_STATUS.GAMESTART:
            case GAME_STATUS.GAMEPLAY:
            case GAME_STATUS.PAUSE:
            case GAME_STATUS.CARD_DIRECT:
                _comboLabel.text = string.Format("{0:#,##0}",_stageManager._comboStar);
                break;
                
        }
    }

    public void RefreshComboLabel(int count)
    {
        _comboLabel.text = string.Format("{0:#,##0}", count);
    }

    //combo
    IEnumerator ComboGuageStopProc()
    {
        // The reverse of the start animation: the label shows and the gauge hides immediately,
        // then the background shrinks to 116 wide, and InitComboGuage resets slot colours and size
        // at the end.
        float fs = 0f;
        
        
        _comboLabel.enabled = true;
        _guageObj.SetActive(false);
        
        int x = _comboBg.width;
        int y = _comboBg.height;

        while(fs < 1f)
        {
            _comboBg.SetDimensions((int)Mathf.Lerp(x, _comboBgSize[0], fs), y);
            fs+=Time.smoothDeltaTime * 10f;
            yield return null;
        }
        
        InitComboGuage();

        _comboGuageProc = null;
    }

    /// <summary>
    /// Writes the same text as the lobby case of RefreshComboLabel, whatever the game state.
    /// </summary>
    public void InitStar()
    {
        _sb.Length = 0;
        _sb.AppendFormat("{0:#,##0}", AppManager.Instance.UserItem.star);
        _comboLabel.text = _sb.ToString();
    }

    /// <summary>
    /// The coroutine is not stored, so other methods cannot stop it.
    /// </summary>
    public void RefreshStarLerp(int start, int end)
    {
        StartCoroutine(StarLinearProc(start, end));
    }

    IEnumerator StarLinearProc(int start, int end)
    {
        float fs = 0f;
        while(fs < 1.0f)
        {
            // fs grows before the lerp, so the first frame already moves; at 60 fps with start 0
            // and end 100, the first frame shows about 8. Five times deltaTime finishes in roughly
            // 0.2 s.
            fs += Time.deltaTime * 5f;
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0}", (int)Mathf.Lerp((float)start, (float)end, fs));
            _comboLabel.text = _sb.ToString();

            yield return null;
        }
        // The final text is the saved star total, not end, so end only guides the in-between
        // count.
        _sb.Length = 0;
        _sb.AppendFormat("{0:#,##0}", AppManager.Instance.UserItem.star);
        _comboLabel.text = _sb.ToString();
    }

    /// <summary>
    /// Like RefreshStarLerp, except that it finishes on the saved coin total.
    /// </summary>
    public void RefreshCoinLerp(int start, int end)
    {
        StartCoroutine(CoinLinearProc(start, end));
    }

    IEnumerator CoinLinearProc(int start, int end)
    {
        float fs = 0f;
        while(fs < 1.0f)
        {
            fs += Time.deltaTime * 5f;
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0}", (int)Mathf.Lerp((float)start, (float)end, fs));
            _coinLabel.text = _sb.ToString();

            yield return null;
        }

       
        _sb.Length = 0;
        _sb.AppendFormat("{0:#,##0}", AppManager.Instance.UserItem.coin);
        _coinLabel.text = _sb.ToString();
    }

    public void InitCoin()
    {
        _sb.Length = 0;
        _sb.AppendFormat("{0:#,##0}", AppManager.Instance.UserItem.coin);
        _coinLabel.text = _sb.ToString();
    }

    /// <summary>
    /// Shows the given value, 0 by default, without reading any stored total.
    /// </summary>
    public void InitGameCoin(int coin = 0) 
    {
        _sb.Length = 0;
        _sb.AppendFormat("{0:#,##0}", coin);
        _coinLabel.text = _sb.ToString();
    }

    /// <summary>
    /// With isLerp false it writes the stage coin count at once. Otherwise it restarts a count from
    /// the value currently shown.
    /// </summary>
    public void RefreshCoin(bool isLerp = true)
    {
        if(isLerp == false)
        {
        
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0}", _stageManager._coin);
            _coinLabel.text = _sb.ToString();
        }
        else{
            if(_coinLerpProc != null)
                StopCoroutine(_coinLerpProc);

            _coinLerpProc = CoinLerpProc();
            StartCoroutine(_coinLerpProc);
        }
    }

    IEnumerator CoinLerpProc()
    {
        // The start is parsed from the label with the current culture's group separators, so the
        // label must hold a plain grouped integer when the count starts.
        int start = System.Int32.Parse(_coinLabel.text, System.Globalization.NumberStyles.Integer | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.CurrentCulture);
        // Read once, so later changes to the stage coin count show only on the next refresh.
        int end = _stageManager._coin;

        float fs = 0f;
        while(fs < 1f)
        {
            fs += Time.deltaTime * 5f;
            _sb.Length = 0;
            // The float is formatted directly, and "#,##0" rounds it (12.6 shows "13"). The text
            // stays a plain grouped integer that the next parse can read.
            _sb.AppendFormat("{0:#,##0}", Mathf.Lerp((float)start, (float)end, fs));
            _coinLabel.text = _sb.ToString();

            yield return null;
        }
        
        _sb.Length = 0;
        _sb.AppendFormat("{0:#,##0}", end);
        _coinLabel.text = _sb.ToString();

        // Clearing the handle marks the count as finished for RefreshCoin.
        _coinLerpProc = null;
    }

    public void InitTime()
    {
        _sb.Length = 0;
        _sb.AppendFormat("{0:00}:{1:00}", 0, 0);
        _gameTimeLabel.text = _sb.ToString();
        _gameTimeObj.SetActive(true);
    }

    /// <summary>
    /// Converts seconds to mm:ss. For example, 125 gives 2 minutes and 5 seconds, shown as "02:05";
    /// 6000 shows "100:00" because "00" only pads.
    /// </summary>
    public void SetTime(int time)
    {
        int min = time / 60;
        int sec = time - min * 60;
        _sb.Length = 0;
        _sb.AppendFormat("{0:00}:{1:00}", min, sec);

        _gameTimeLabel.text = _sb.ToString();
    }

    /// <summary>
    /// Restarts the icon animation and spawns a pooled card effect at the icon. The insert sound
    /// plays only if more than 0.5 s has passed since the last one. A skipped or silenced call does
    /// not reset the clock, so rapid calls still animate every time.
    /// </summary>
    public void PlayCoinAni(bool PlaySound = true)
    {
        if(_coinAni.isPlaying == true)
            _coinAni.Stop();
        ObjectPool.Instance.GetObject(POOL_NAME.CARDEFFECT).SetPosition(_coinIconPos);   

        if(Time.time - _coinInsertTime > 0.5f && PlaySound == true)
        {
            SoundManager.Instance.PlayEFT(SoundClip.STAR_INSERT);
            _coinInsertTime = Time.time;
        }
            

            
        
        _coinAni.Play();
    }

    /// <summary>
    /// Holds the pooled effect in _coinEffect until its _isPlay clears. Unlike PlayCoinAni, the
    /// sound here is not throttled.
    /// </summary>
    IEnumerator PlayCoinEffect()
    {
        _coinEffect = (CardEffect)ObjectPool.Instance.GetObject(POOL_NAME.CARDEFFECT);
        _coinEffect.SetPosition(_coinIconPos);
        SoundManager.Instance.PlayEFT(SoundClip.STAR_INSERT);
        while(_coinEffect._isPlay == true)
        {
            yield return null;
        }
        _coinEffect = null;
    }

    /// <summary>
    /// Same as PlayCoinAni for the combo icon, with its own sound clock and no option to mute.
    /// </summary>
    public void PlayComboAni()
    {

        if(_comboAni.isPlaying == true)
            _comboAni.Stop();

        ObjectPool.Instance.GetObject(POOL_NAME.CARDEFFECT).SetPosition(_comboStartPos);

        if(Time.time - _starInsertTime > 0.5f)
            {
                SoundManager.Instance.PlayEFT(SoundClip.STAR_INSERT);

                _starInsertTime = Time.time;
            }
            _comboAni.Play(); 
    }

    /// <summary>
    /// Holds the pooled effect in _starEffect until its _isPlay clears. The sound plays every time.
    /// </summary>
    IEnumerator PlayStarEffect()
    {
        _starEffect = (CardEffect)ObjectPool.Instance.GetObject(POOL_NAME.CARDEFFECT);
        _starEffect.SetPosition(_comboStartPos);
        SoundManager.Instance.PlayEFT(SoundClip.STAR_INSERT);
        while(_starEffect._isPlay == true)
        {
            yield return null;
        }
        _starEffect = null;
    }

    /// <summary>
    /// Moves the combo area under the given parent, or back under this bar when parent is null.
    /// MarkParentAsChanged lets NGUI widgets pick up their new panel.
    /// </summary>
    public void SwitchComboPanel(Transform parent = null)
    {
        if(null != parent)
        {
            _comboObj.transform.parent = parent;
            NGUITools.MarkParentAsChanged(parent.gameObject);
        }
        else
        {
            _comboObj.transform.parent = transform;
            NGUITools.MarkParentAsChanged(gameObject);
        }
    }

    /// <summary>
    /// Same move for the coin area.
    /// </summary>
    public void SwitchCoinPanel(Transform parent = null)
    {
        if(null != parent)
        {
            _coinObj.transform.parent = parent;
            NGUITools.MarkParentAsChanged(parent.gameObject);
        }
        else
        {
            _coinObj.transform.parent = transform;
            NGUITools.MarkParentAsChanged(gameObject);
        }
    }

    /// <summary>
    /// The particle runs until StopMenuPurchaseParticle is called. Two calls start two coroutines
    /// that share one close flag, so a single stop ends both.
    /// </summary>
    public void PlayMenuPurchaseParticle(bool useTimeScale, bool isMenuOpen = false)
    {   
		_isMenuOpen = isMenuOpen;
        _menuParticleClose = false;
        StartCoroutine(MenuPurchaseParticle(useTimeScale));
    }

    IEnumerator MenuPurchaseParticle(bool useTimeScale)
    {
        _menuOpenParticleObj.SetActive(true);
        _menuOpenParticle._isUseTimeScale = useTimeScale;
        _menuOpenParticle.Play();

        // True plays the menu-open sound; false plays the daily-reward sound.
        if(_isMenuOpen)
        {
            SoundManager.Instance.PlayEFT(SoundClip.MENUOPEN_YEAH);
        }
        else
        {
            SoundManager.Instance.PlayEFT(SoundClip.DAILY_REWARD);
        }

        while(_menuParticleClose == false)
        {
            
            yield return null;
        }

        _menuOpenParticleObj.SetActive(false);
    }

    public void StopMenuPurchaseParticle()
    {
        _menuParticleClose = true;
    }

    /// <summary>
    /// Returns the old depth so the caller can restore it. For example, setting 50 returns 10, and
    /// a later call with 10 puts the panel back.
    /// </summary>
    public int ChangeTopPanelDepth(int depth)
    {
        int tempDepth = _TopPanel.depth;

        _TopPanel.depth = depth;

        return tempDepth;
    }
    /// <summary>
    /// Unregisters the app-event callback added in TopUiInit.
    /// </summary>
    private void OnDestroy()
    {
        AppManager.RemoveAppEventCallback(AppEventMesage);
    }
}// end of class
