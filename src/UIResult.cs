/*
 * Runs the end-of-game result screen and pays out its rewards. OpenResultUI caches the equipped
 * card deck and sets which coin icons are visible. It then writes precomputed reward values to
 * EncryptedPlayerPrefs through PreCaclResult and starts the ResultProc coroutine. ResultProc
 * reveals the base coin and star counts and then each bonus row, summing into _totalCoin and
 * _totalStar; a background tap through OnClickBG ends every remaining wait at once. The OK or
 * Escape button starts CoinUpProc, which flies the rewards to the top bar, credits them, updates
 * missions, saves, deletes the precomputed keys and leaves either to the lobby or through the
 * early-end callback.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Every UI reference below is filled in Awake from fixed child paths under this object, so
/// renaming or moving a child in the scene makes the matching lookup fail with a null reference.
/// </summary>
public class UIResult : UnitySingleton<UIResult>
{

    /// <summary>
    /// Only index 1 is played in this class, as the pop clip on the coin and star labels each time
    /// a value lands on them.
    /// </summary>
    string[] _aniNames = { "ResultLabelDirect",  "ScalePop" };
    /// <summary>
    /// Sprite names for the card deck bonus icon: index 0 is used for COIN-kind decks and index 1
    /// for STAR-kind decks, in both branches of OpenResultUI.
    /// </summary>
    private string[] _bonusIconNames= { "resultCoin", "resultStar"};
    private readonly int[] _timeBonusValue = {2000, 1700, 1445, 1228, 1044, 887, 800, 680, 578, 491, 418, 355, 350,
                                               298, 253, 215, 183, 155,    150,  128, 108, 92,  78,  67,  60,
                                                 51,  43,  37,  31,  27,      25,  21,  18,  15,  13, 11 };


    Transform _transform;
    Transform _UITopPosTr;
    StageManager _stageManager;
    UICookingTower _cookingTown;
    GameObject _firstObj;
    GameObject _secondObj;
    UILabel _goodJob;
    Animation _ani;
    GameObject _coinObj;
    GameObject _starObj;
    UILabel _coinLabel;
    UILabel _starLabel;
    Animation _coinAni;
    Animation _starAni;

    Transform _coinIconTr;
    Transform _starIconTr;
    //bonus
    UILabel _timeBonusParentLabel;
    UISprite _timeBonusIcon;
    UILabel _timeBonusLabel;
    UILabel _streakBonusParentLabel;
    UISprite _streakBonusIcon;
    UILabel _streakBonusLabel;
    UILabel _drawBonusParentLabel;
    UISprite _drawBonusIcon;
    UILabel _drawBonusLabel;
    UILabel _cardDeckBonusParentLabel;
    UISprite _cardDeckBonusIcon;
    UILabel _cardDeckBonusLabel;
    UILabel _comboBonusParentLabel;
    UILabel _comboBonusLabel;
    UILabel _videoSkipBonusParentLabel;
    UILabel _videoSkipBonusLabel;


    UISprite _coinSpr;
    Animation _timeBonusAni;
    Animation _streakBonusAni;
    Animation _drawBonusAni;
    Animation _deckBonusAni;
    Animation _comboBonusAni;
    Animation _videoSkipBonusAni;

    /// <summary>
    /// Per-row amounts recorded by ResultProc as each row finishes; what is credited in CoinUpProc
    /// comes from _totalCoin and _totalStar, not from these fields.
    /// </summary>
    int _coin;
    int _star;
    int _timeBonus;
    int _streakBonus;
    int _drawBonus;
    int _cardDeckBonus;
    int _comboBonus;
    int _videoSkipBonus;

    /// <summary>
    /// Found at the same StreakBonus path as _streakBonusParentLabel, so both fields reach the same
    /// object; its text is the row heading, set from game text.
    /// </summary>
    UILabel _streakBonusSubject;

    #region 2DB
    GameObject _okBtn;
    GameObject _doubleAdsBtn;
    UISprite _doubleAdsCoinIcon;
    UILabel _doubleAdsLabel;
    UILabel _doubleCoinTextLabel;
    GameObject _adAniObj;
    GameObject _noAdsObj;
    /// <summary>
    /// Index 0 places the OK button alone at the bottom; index 1 shifts it 200 units right to make
    /// room for the double-coin ad button.
    /// </summary>
    readonly Vector3[] _okBtnPos = {    new Vector3(0f, -622f, 0f),
                                        new Vector3(200f, -622f, 0f)   };

    BoxCollider2D _okCollider;
    BoxCollider2D _doubleCollider;
    #endregion


    /// <summary>
    /// Running totals built up by ResultProc, doubled by DoubleCoinProc, and credited to the player
    /// by CoinUpProc.
    /// </summary>
    int _totalCoin = 0;
    int _totalStar = 0;

    bool _isFirstResult;

    /// <summary>
    /// Null means a completed game with the full bonus sequence; non-null means an early end, which
    /// shows base coins only and is invoked with true at the end of CoinUpProc.
    /// </summary>
    System.Action<bool> _ealryAction;

    GameObject _botUIObj;

    /// <summary>
    /// _canBgClick opens only after the intro animation; _isBgClick, once set, makes every
    /// remaining wait in ResultProc exit at once and skips pop sounds and animations.
    /// </summary>
    bool _canBgClick = false;
    bool _isBgClick = false;

    #region precalc
    /// <summary>
    /// Keys for the values written by PreCaclResult and removed by DeletePreCalc; both methods must
    /// use the same names.
    /// </summary>
    const string _N = "_N";
    const string _R = "_R";
    const string _M = "_M";
    const string _RUN = "_RUN";
    const string _E = "_E";
    const string _EARLY = "_EARLY";
    #endregion

    /// <summary>
    /// Set true only when the OK button is ready, at the end of ResultProc or by DoubleCoinProc;
    /// ClickEscOkButton ignores input while it is false.
    /// </summary>
    bool _canEscBtn = false;

    /// <summary>
    /// Loaded once per result in OpenResultUI and read by PreCaclResult and ResultProc for the card
    /// deck bonus.
    /// </summary>
    ExportCardDeck _equipCardData;

    /// <summary>
    /// Resolves all child references once. Transform.Find returns null for a missing path, and the
    /// chained gameObject or GetComponent call then throws.
    /// </summary>
    void Awake()
    {
        _transform = this.transform.Find("UIObject");
        _UITopPosTr = this.transform.Find("UITopPos");
        _firstObj = _transform.Find("First").gameObject;
        _secondObj = _transform.Find("Second").gameObject;
        _goodJob = _firstObj.transform.Find("GoodJob").GetComponent<UILabel>();
        _ani = _transform.GetComponent<Animation>();
        _coinObj = _firstObj.transform.Find("CoinBg/Coin").gameObject;
        _starObj = _firstObj.transform.Find("CoinBg/Star").gameObject;
        _coinLabel = _coinObj.GetComponent<UILabel>();
        _starLabel = _starObj.GetComponent<UILabel>();
        _coinAni = _coinLabel.GetComponent<Animation>();
        _starAni = _starLabel.GetComponent<Animation>();
        _coinIconTr = _coinLabel.transform.Find("Icon");
        _starIconTr = _starLabel.transform.Find("Icon");
        _coinSpr = _coinIconTr.GetComponent<UISprite>();


        // Each bonus row is a parent label holding an icon sprite, a value label and an Animation;
        // the combo and video skip rows have no icon to look up.
        _timeBonusParentLabel = _firstObj.transform.Find("TimeBonus").GetComponent<UILabel>();
        _timeBonusIcon = _timeBonusParentLabel.transform.Find("icon").GetComponent<UISprite>();
        _timeBonusAni = _timeBonusParentLabel.GetComponent<Animation>();
        _timeBonusLabel = _timeBonusParentLabel.transform.Find("Label").GetComponent<UILabel>();
        _streakBonusParentLabel = _firstObj.transform.Find("StreakBonus").GetComponent<UILabel>();
        _streakBonusIcon = _streakBonusParentLabel.transform.Find("icon").GetComponent<UISprite>();
        _streakBonusAni = _streakBonusParentLabel.GetComponent<Animation>();
        _streakBonusLabel = _streakBonusParentLabel.transform.Find("Label").GetComponent<UILabel>();
        _drawBonusParentLabel = _firstObj.transform.Find("DrawBonus").GetComponent<UILabel>();
        _drawBonusIcon = _drawBonusParentLabel.transform.Find("icon").GetComponent<UISprite>();
        _drawBonusAni = _drawBonusParentLabel.GetComponent<Animation>();
        _drawBonusLabel = _drawBonusParentLabel.transform.Find("Label").GetComponent<UILabel>();
        _cardDeckBonusParentLabel = _firstObj.transform.Find("CardDeckBonus").GetComponent<UILabel>();
        _cardDeckBonusIcon = _cardDeckBonusParentLabel.transform.Find("icon").GetComponent<UISprite>();
        _deckBonusAni = _cardDeckBonusParentLabel.GetComponent<Animation>();
        _cardDeckBonusLabel = _cardDeckBonusParentLabel.transform.Find("Label").GetComponent<UILabel>();
        _comboBonusParentLabel = _firstObj.transform.Find("ComboBonus").GetComponent<UILabel>();
        _comboBonusAni = _comboBonusParentLabel.GetComponent<Animation>();
        _comboBonusLabel = _comboBonusParentLabel.transform.Find("Label").GetComponent<UILabel>();
        _videoSkipBonusParentLabel = _firstObj.transform.Find("VideoSkipBonus").GetComponent<UILabel>();
        _videoSkipBonusAni = _videoSkipBonusParentLabel.GetComponent<Animation>();
        _videoSkipBonusLabel = _videoSkipBonusParentLabel.transform.Find("Label").GetComponent<UILabel>();

        _streakBonusSubject = _firstObj.transform.Find("StreakBonus").GetComponent<UILabel>();
        // Found by scene object name, so an object named StageManager must exist when this Awake
        // runs.
        _stageManager = GameObject.Find("StageManager").GetComponent<StageManager>();
        _okBtn = _transform.Find("OkBtn").gameObject;
        _doubleAdsBtn = _transform.Find("DoubleAd").gameObject;
        _doubleAdsCoinIcon = _doubleAdsBtn.transform.Find("coinicon").GetComponent<UISprite>();
        _adAniObj = _doubleAdsBtn.transform.Find("AdObj").gameObject;
        _noAdsObj = _doubleAdsBtn.transform.Find("NoAds").gameObject;
        _doubleCoinTextLabel = _adAniObj.transform.Find("adLabel").GetComponent<UILabel>();
        _okCollider = _okBtn.GetComponent<BoxCollider2D>();
        _doubleAdsLabel = _doubleAdsBtn.transform.Find("Label").GetComponent<UILabel>();
        _doubleCollider = _doubleAdsBtn.GetComponent<BoxCollider2D>();

        // The bottom UI is hidden while the result is open and shown again in CoinUpProc.
        _botUIObj = GameObject.Find("UI Root/BotUI");
    }

    protected override void Init() { 
    }

    /// <summary>
    /// Entry point when a game ends. Pass a callback only for an early end. The steps are ordered:
    /// card data before PreCaclResult, the callback stored before the completeness flag is derived,
    /// and the precompute before save data is deleted and the animation starts.
    /// </summary>
    public void OpenResultUI(System.Action<bool> action = null)
    {
        _canEscBtn = false;


        // Must be loaded before PreCaclResult runs, because PreCaclResult reads
        // _equipCardData.kind and effect for the star count.
        _equipCardData = UnitySingleton<DataManager>.Instance
                .GetCardDeckData(UnitySingleton<AppManager>.Instance.UserItem.currentCardDeck);

        UnitySingleton<TopUI>.Instance.SetCoinIcon(true);

        


        if (null == _cookingTown)
        {
            _cookingTown = UICookingTower.Instance;
        }


        // With a next restaurant, coins are in play and every coin icon shows. Without one, coin
        // icons are hidden, and the card deck icon shows only for a STAR deck.
        if (UICookingTower.Instance.IsExistNextRestaurant)
        {
            _coinSpr.enabled = true;
            _timeBonusIcon.enabled = true;
            _streakBonusIcon.enabled = true;
            _drawBonusIcon.enabled = true;
            _cardDeckBonusIcon.enabled = true;
            _doubleAdsCoinIcon.enabled = true;
            _doubleCoinTextLabel.enabled = true;
            _doubleCoinTextLabel.text = "Get Double Coin!";


            // COIN and STAR decks get their matching icon; any other card effect hides the icon.
            switch (_equipCardData.kind)
            {
                case CARD_EFFECT_KIND.COIN: _cardDeckBonusIcon.spriteName = _bonusIconNames[0];
                    break;
                case CARD_EFFECT_KIND.STAR: _cardDeckBonusIcon.spriteName = _bonusIconNames[1];
                    break;
                default: _cardDeckBonusIcon.enabled = false;
                    break;
            }
        }
        else
        {
            _coinSpr.enabled = false;
            _timeBonusIcon.enabled = false;
            _streakBonusIcon.enabled = false;
            _drawBonusIcon.enabled = false;

            switch (_equipCardData.kind)
            {
                case CARD_EFFECT_KIND.STAR: _cardDeckBonusIcon.spriteName = _bonusIconNames[1];
                    _cardDeckBonusIcon.enabled = true;
                    break;
                default: _cardDeckBonusIcon.enabled = false;
                    break;
            }

            _doubleAdsCoinIcon.enabled = false;
            _doubleCoinTextLabel.enabled = false;
        }

        // The OK and double-ad buttons stay hidden until ResultProc reaches its end and shows
        // them.
        _transform.gameObject.SetActive(true);
        _okBtn.SetActive(false);
        _doubleAdsBtn.SetActive(false);
        // Resets the top bar star and coin displays. CoinUpProc later counts these displays up to
        // the new totals.
        UnitySingleton<TopUI>.Instance.InitStar();
        UnitySingleton<TopUI>.Instance.InitCoin();
        UnitySingleton<BotUI>.Instance.SetResultUi();
        _botUIObj.SetActive(false);
        // Stored before PreCaclResult, whose isComplete argument is derived from whether a
        // callback was given.
        _ealryAction = action;
        _canBgClick = false;
        _isBgClick = false;

        // isComplete is true for a normal result and false for an early end.
        PreCaclResult(null == _ealryAction);

        // Runs only after PreCaclResult has read the stage values and written its keys.
        _stageManager._gameSaveData.DeleteData();

        StartCoroutine(ResultProc());
    }

    /// <summary>
    /// Returns the coin bonus for game time. Time is counted in 10-second steps, grouped six to a
    /// tier; each tier has a base value and a multiplier from the remote lists. Example: _gameTime
    /// 75 passes the thresholds 10 to 70, so count is 7 and mainIndex is 1. That leaves one step in
    /// tier 1, giving _timeBonusMin[1] multiplied once by _timeBonusPercent[1] and rounded up.
    /// </summary>
    int GetTimeBonus()
    {
        int value = 0;

        float gameTime = 10f;
        // Upper bound on steps, taken as the product of the two remote list lengths.
        int maxCount = UnitySingleton<FirebaseDatabaseManager>.Instance._timeBonusMin.Count *
                        UnitySingleton<FirebaseDatabaseManager>.Instance._timeBonusPercent.Count;
        int count = 0;
        int mainIndex = 0;
        for (int i = 0; i < maxCount; i++)
        {
            
            // Stops at the first 10-second threshold the game time does not exceed, so a game of
            // 10 seconds or less gives count 0 and the tier-0 base value unchanged.
            if (_stageManager._gameTime <= gameTime)
                break;

            count++;
            // Every sixth step starts a new tier, so steps 6 to 11 are tier 1 and steps 12 to 17
            // are tier 2.
            if (count % 6 == 0)
            {
                mainIndex++;
            }
            gameTime += 10;
        }

        // A game that runs through every threshold gets no time bonus at all.
        if (count >= maxCount)
        {
            return value;
        }

        float percent = UnitySingleton<FirebaseDatabaseManager>.Instance._timeBonusPercent[mainIndex];
        // Keeps only the steps inside the current tier, from 0 to 5.
        count -= mainIndex * 6;
        value = UnitySingleton<FirebaseDatabaseManager>.Instance._timeBonusMin[mainIndex];
        for (int i = 0; i < count; i++)
        {
            // Each step multiplies and rounds up. For example, a base of 100 with multiplier 0.85
            // gives 85 after one step and ceil(72.25) = 73 after two.
            value = Mathf.CeilToInt(value * percent);
        }

        return value;
    }

    /// <summary>
    /// Converts the winning streak into a fraction of the base coins. count is the streak minus
    /// one, and integer division makes the rate rise in 5-point stairs whose width grows with each
    /// band. Examples: streak 2 gives count 1, so 10% (0.10). Streak 27 gives count 26, so 30 +
    /// (6/10)*5 = 30% (0.30). Streak 60 gives count 59, so 45 + (9/20)*5 = 45% (0.45).
    /// </summary>
    float GetWinningStreakPercent()
    {
        float percent = 10f;
        int count = UnitySingleton<AppManager>.Instance.UserPlay.winningStreak - 1;

        if (count < 20)
        {
            percent = 10 + (count / 5) * 5;
        }
        else if (count < 50)
        {
            percent = 30 + ((count - 20) / 10) * 5;
        }
        else if (count < 90)
        {
            percent = 45 + ((count - 50) / 20) * 5;
        }
        else if (count < 150)
        {
            percent = 55 + ((count - 90) / 30) * 5;
        }
        else if (count < 250)
        {
            percent = 65 + ((count - 150) / 50) * 5;
        }
        else if (count < 850)
        {
            percent = 75 + ((count - 250) / 100) * 5;
        }
        else if (count < 1000)
        {
            percent = 105 + ((count - 850) / 150) * 5;
        }
        else if (count < 10000)
        {
            percent = 110 + ((count - 1000) / 500) * 5;
        }
        else
        {
            percent = 200 + ((count - 10000) / 1000) * 5;
        }


        // Percent points are scaled to a multiplier, so 30 becomes 0.30.
        return percent * 0.01f;
    }

    /// <summary>
    /// Writes the reward this result will grant to EncryptedPlayerPrefs before any animation plays;
    /// CoinUpProc removes the keys once the reward has been saved. Coin bonuses depend on
    /// isComplete, but star parts do not.
    /// </summary>
    void PreCaclResult(bool isComplete)
    {
        // Coins are precomputed only when a next restaurant exists, which matches the coin display
        // rule in OpenResultUI.
        if (UICookingTower.Instance.IsExistNextRestaurant)
        {
            int iCoin = 0;

            iCoin += _stageManager._coin;

            // An early end credits the base coins only, as ResultProc shows it.
            int timeBonus = GetTimeBonus();
            if (isComplete && timeBonus > 0)
            {
                iCoin += timeBonus;
            }

            // Streak bonus applies only from a streak of 2; for example, 200 base coins at a
            // streak of 3 (10%) adds ceil(20.0) = 20.
            if (isComplete && UnitySingleton<AppManager>.Instance.UserPlay.winningStreak > 1)
            {
                iCoin += Mathf.CeilToInt(_stageManager._coin * GetWinningStreakPercent());
            }

            // In Three mode, the remote _threeCardBonus fraction of the base coins is added,
            // rounded up.
            if (isComplete && UnitySingleton<AppManager>.Instance.UserOption.game_mode == GameMode.Three)
            {
                iCoin += Mathf.CeilToInt(_stageManager._coin*UnitySingleton<FirebaseDatabaseManager>
                    .Instance._threeCardBonus);
            }

            ExportCardDeck cardData = UnitySingleton<DataManager>.Instance
                .GetCardDeckData(UnitySingleton<AppManager>.Instance.UserItem.currentCardDeck);
            // The card effect value is added to the coin sum whenever it is positive.
            if (isComplete && cardData.effect > 0)
            {
                iCoin += cardData.effect;
            }

            EncryptedPlayerPrefs.SetInt(_N, iCoin);
        }

        // Base stars by mode: One gives 1, Three gives 2, and any other mode gives 0.
        int iStar = 0;

        switch (UnitySingleton<AppManager>.Instance.UserOption.game_mode)
        {
            case GameMode.One:
                iStar += 1;
                break;
            case GameMode.Three:
                iStar += 2;
                break;
        }

        

        if (_stageManager._comboStar > 0)
        {
            iStar += _stageManager._comboStar;
        }

        // Only STAR decks add their effect value to the stars; every other kind leaves the count
        // as it is.
        switch (_equipCardData.kind)
        {
            case CARD_EFFECT_KIND.NONE:
                break;
            case CARD_EFFECT_KIND.COIN:
                break;
            case CARD_EFFECT_KIND.STAR:
                iStar += _equipCardData.effect;
                break;
            case CARD_EFFECT_KIND.HINT:
                break;
            case CARD_EFFECT_KIND.UNDO:
                break;
            case CARD_EFFECT_KIND.SHUFFLE:
                break;
            case CARD_EFFECT_KIND.BALLOON_X2:
                break;
        }
        

        EncryptedPlayerPrefs.SetInt(_R, iStar);

        // Builds a comma-separated list of mission ids this game counts toward, starting with id
        // 1. For example, a game ended at 07:30 with the COOKIE deck gives
        // "1,<Breakfast>,<COOKIE>" as integers. CoinUpProc increments the same ids.
        string str = string.Format("{0}", 1);

        // Hours 6 through 8 count toward the Breakfast mission.
        if (UnitySingleton<AppManager>.Instance.Now.Hour >= 6
            && UnitySingleton<AppManager>.Instance.Now.Hour < 9)
        {
            str = string.Format("{0},{1}", str, (int)CONFIG.MISSION.Breakfast);
        }

        // Hours 0 through 2 count toward the Night mission.
        if (UnitySingleton<AppManager>.Instance.Now.Hour >= 0
            && UnitySingleton<AppManager>.Instance.Now.Hour < 3)
        {
            str = string.Format("{0},{1}", str, (int)CONFIG.MISSION.Night);
        }

        // Each listed deck adds its own mission id; a deck not listed here adds nothing.
        switch ((CARD_DECK_KIND)UnitySingleton<AppManager>.Instance.UserItem.currentCardDeck)
        {
            case CARD_DECK_KIND.COOKIE:
                str = string.Format("{0},{1}", str, (int)CONFIG.MISSION.COOKIE);
                break;
            case CARD_DECK_KIND.DOG:
                str = string.Format("{0},{1}", str, (int)CONFIG.MISSION.DOG);
                break;
            case CARD_DECK_KIND.CUPCAKE:
                str = string.Format("{0},{1}", str, (int)CONFIG.MISSION.CUPCAKE);
                break;
            case CARD_DECK_KIND.CAT:
                str = string.Format("{0},{1}", str, (int)CONFIG.MISSION.CAT);
                break;
            case CARD_DECK_KIND.FLOWER:
                str = string.Format("{0},{1}", str, (int)CONFIG.MISSION.FLOWER);
                break;
            case CARD_DECK_KIND.CLASSIC:
                str = string.Format("{0},{1}", str, (int)CONFIG.MISSION.CLASSIC);
                break;
            case CARD_DECK_KIND.SIMPLE:
                str = string.Format("{0},{1}", str, (int)CONFIG.MISSION.SIMPLE);
                break;
        }

        if (!string.IsNullOrEmpty(str))
        {
            EncryptedPlayerPrefs.SetString(_M, str);
            
        }

        // Combo run count and game time are stored as read, without any bonus applied.
        EncryptedPlayerPrefs.SetInt(_RUN, _stageManager._comboRun);
        EncryptedPlayerPrefs.SetFloat(_E, _stageManager._gameTime);

        // Stores 0 for a complete game and 1 for an early end.
        if (isComplete)
            EncryptedPlayerPrefs.SetInt(_EARLY, 0);
        else
            EncryptedPlayerPrefs.SetInt(_EARLY, 1);
    }

    /// <summary>
    /// Removes every precomputed key; each delete is guarded by HasKey, so a missing key is
    /// skipped.
    /// </summary>
    void DeletePreCalc()
    {
        if (EncryptedPlayerPrefs.HasKey(_N))
            EncryptedPlayerPrefs.DeleteKey(_N);

        if (EncryptedPlayerPrefs.HasKey(_R))
            EncryptedPlayerPrefs.DeleteKey(_R);

        if (EncryptedPlayerPrefs.HasKey(_M))
            EncryptedPlayerPrefs.DeleteKey(_M);

        if (EncryptedPlayerPrefs.HasKey(_RUN))
            EncryptedPlayerPrefs.DeleteKey(_RUN);

        if (EncryptedPlayerPrefs.HasKey(_E))
            EncryptedPlayerPrefs.DeleteKey(_E);

        if (EncryptedPlayerPrefs.HasKey(_EARLY))
            EncryptedPlayerPrefs.DeleteKey(_EARLY);
    }

    /// <summary>
    /// Coroutine that reveals the result step by step. Each wait also checks _isBgClick, so one tap
    /// finishes the sequence in a single pass with the final numbers shown. The early branch shows
    /// base coins only, with every bonus row as "-". The full branch counts each bonus into the
    /// totals and ends by offering OK and, when possible, the double-coin button.
    /// </summary>
    IEnumerator ResultProc()
    {
        _isFirstResult = true;

        _firstObj.SetActive(true);
        _secondObj.SetActive(false);
        _adAniObj.SetActive(false);
        _noAdsObj.SetActive(false);

        // Every bonus row starts fully transparent and becomes visible only when its Animation is
        // played in turn.
        _timeBonusParentLabel.alpha = 0f;
        _streakBonusParentLabel.alpha = 0f;
        _drawBonusParentLabel.alpha = 0f;
        _cardDeckBonusParentLabel.alpha = 0f;
        _comboBonusParentLabel.alpha = 0f;
        _videoSkipBonusParentLabel.alpha = 0f;

        switch (AppManager.Language)
        {
            // German text uses a smaller font size for the draw bonus heading.
            case AppLanguage.GER: _drawBonusParentLabel.fontSize = 22; break;
            default: _drawBonusParentLabel.fontSize = 24; break;
        }

        // Early end: the draw bonus heading is formatted with 0, and no bonus is added.
        if (null != _ealryAction)
        {
            _goodJob.text = UnitySingleton<DataManager>.Instance.GetGameText("ealryresult");
            _streakBonusSubject.text = UnitySingleton<DataManager>.Instance.GetGameText("streakbonus0");
            _drawBonusParentLabel.text = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("drawbonus"), 0);

            _totalCoin = 0;
            _totalStar = 0;
            _coinObj.SetActive(false);
            _starObj.SetActive(false);
            _timeBonusLabel.text = "-";
            _streakBonusLabel.text = "-";
            _drawBonusLabel.text = "-";
            _cardDeckBonusLabel.text = "-";
            _comboBonusLabel.text = "-";
            _videoSkipBonusLabel.text = "-";

            // The intro animation must finish before taps are accepted, so a tap cannot skip the
            // intro itself.
            _ani.Play();
            UnitySingleton<CardManager>.Instance.UpDownTransform(false);
            _cookingTown.IsMenuShadow = true;
            _cookingTown.UIScreenViewChange(_UITopPosTr.position, false);

            while (_ani.isPlaying)
                yield return null;

            _canBgClick = true;

            UnitySingleton<UIWinningStreak>.Instance.OnWinningStreakObj();

            float fs = 0f;
            int end;   

            //Coin
            end = _stageManager._coin;
            // The label shows the base coins with thousands separators; the star count is fixed at
            // 0 on this path.
            _coinLabel.text = string.Format("{0:#,##0}", end);
            _totalCoin += end;

            //Star
            end = 0;
            _star = end;
            fs = 0f;
            _starLabel.text = string.Format("{0:#,##0}", end);
            _totalStar += end;

            _coinObj.SetActive(true);

            if (false == _isBgClick)
            {
                _coinAni.Play(_aniNames[1]);
                UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_COIN);

            }

            // A 0.3-second gap between the coin and star pops, cut short by a tap.
            while (fs < 0.3f && false == _isBgClick)
            {
                fs += Time.deltaTime;
                yield return null;
            }

            _starObj.SetActive(true);
            if (false == _isBgClick)
            {
                _starAni.Play(_aniNames[1]);
                UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_COIN);
            }


            while (_starAni.isPlaying && false == _isBgClick)
                yield return null;

            //Time BonusProc
            _timeBonusLabel.text = "-";
            // Bonus rows still play their reveal animation even after a tap; only the sound and
            // the wait are skipped.
            _timeBonusAni.Play();
            if (false == _isBgClick)
            {
                UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_BONUS);
            }

            while (_timeBonusAni.isPlaying && false == _isBgClick)
                yield return null;

            //Streak Bonus
            _streakBonusLabel.text = "-";
            _streakBonusAni.Play();
            if (false == _isBgClick)
            {
                UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_BONUS);
            }

            while (_streakBonusAni.isPlaying && false == _isBgClick)
                yield return null;

            //DrawBonus
            _drawBonusLabel.text = "-";
            _drawBonusAni.Play();
            if (false == _isBgClick)
            {
                UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_BONUS);
            }

            while (_drawBonusAni.isPlaying && false == _isBgClick)
                yield return null;

            //CardDeckBonus
            _cardDeckBonusLabel.text = "-";

            if (false == _isBgClick)
            {
                UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_BONUS);
            }
            _deckBonusAni.Play();

            while (_deckBonusAni.isPlaying && false == _isBgClick)
                yield return null;

            //ComboBonus
            _comboBonusLabel.text = "-";

            if (false == _isBgClick)
            {
                UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_BONUS);
            }
            _comboBonusAni.Play();

            while (_comboBonusAni.isPlaying && false == _isBgClick)
                yield return null;


            fs = 0f;
            while (fs < 0.5f && false == _isBgClick)
            {
                fs += Time.deltaTime;
                yield return null;
            }

            // On an early end, the OK button is always centred because the double-coin button is
            // never offered here.
            _okBtn.gameObject.SetActive(true);
            _okCollider.enabled = true;
            _okBtn.transform.localPosition = _okBtnPos[0];

            UserDailyMissionData today__ = UnitySingleton<AppManager>.Instance.UserDailyMission;
            // The early update passes zero for the star and time arguments, and 0 for the last two
            // values that the full result passes as 1.
            today__.UpdateDailyMission(_totalCoin, 0, _stageManager._comboRun, 0f, 0, 0);

            _canEscBtn = true;
        }
        else {
            // Full result: switches the music to the result clip and advances the winning streak
            // data before any bonus is shown.
            UnitySingleton<SoundManager>.Instance.PlayETCBgmFadeSwitch(UnitySingleton<SoundManager>.Instance
                .GetSoundData(SoundClip.RESULT.ToString()).clip);

            _goodJob.text = UnitySingleton<DataManager>.Instance.GetGameText("goodjob");
            // PreCaclResult read winningStreak before this call, while the streak heading and
            // streak bonus below read it after this call.
            UnitySingleton<AppManager>.Instance.SetWinningStreak(1);
            UnitySingleton<AppManager>.Instance.UserDailyMission
                .SetDailyWiningStreakPoint(UnitySingleton<AppManager>.Instance.UserDailyMission._dailyMissionWinningStreakPoint + 1);

            if (UnitySingleton<AppManager>.Instance.UserPlay.winningStreak > 1)
            {
                _streakBonusSubject.text = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("streakbonus"), UnitySingleton<AppManager>.Instance.UserPlay.winningStreak, GetWinningStreakPercent() * 100f);
            }
            else
            {
                _streakBonusSubject.text = UnitySingleton<DataManager>.Instance.GetGameText("streakbonus0");
            }

            // In Three mode, the draw bonus heading shows the remote fraction as a percentage; in
            // other modes it shows 0.
            if (UnitySingleton<AppManager>.Instance.UserOption.game_mode.Equals(GameMode.Three))
            {
                _drawBonusParentLabel.text = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("drawbonus"), UnitySingleton<FirebaseDatabaseManager>.Instance._threeCardBonus*100f);
            }
            else
            {
                _drawBonusParentLabel.text = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("drawbonus"), 0);
            }

            _totalCoin = 0;
            _totalStar = 0;
            _coinObj.SetActive(false);
            _starObj.SetActive(false);
            _timeBonusLabel.text = "-";
            _streakBonusLabel.text = "-";
            _drawBonusLabel.text = "-";
            _cardDeckBonusLabel.text = "-";
            _comboBonusLabel.text = "-";
            _videoSkipBonusLabel.text = "-";

            _ani.Play();
            UnitySingleton<CardManager>.Instance.UpDownTransform(false);
            _cookingTown.IsMenuShadow = true;
            _cookingTown.UIScreenViewChange(_UITopPosTr.position, false);

            while (_ani.isPlaying)
                yield return null;

            _canBgClick = true;

            UnitySingleton<UIWinningStreak>.Instance.OnWinningStreakObj();

            float fs = 0f;
            // speed 2 makes each bonus count-up last about half a second; start stays 0, so bonus
            // labels always count up from zero.
            float speed = 2f;
            int start = 0;
            int end;

            int mainCoinStart = 0;
            int mainCoinEnd = 0;

            int mainStarStart = 0;
            int mainStarEnd = 0;

            //Coin
            end = _stageManager._coin;
            _coin = end;
            _coinLabel.text = string.Format("{0:#,##0}", end);
            _totalCoin += end;

            //Star
            switch (UnitySingleton<AppManager>.Instance.UserOption.game_mode)
            {
                case GameMode.One:
                    end = 1;
                    break;
                case GameMode.Three:
                    end = 2;
                    break;
            }
            _star = end;
            fs = 0f;
            _starLabel.text = string.Format("{0:#,##0}", end);
            _totalStar += end;
            
            _coinObj.SetActive(true);

            if (false == _isBgClick )
            {
                _coinAni.Play(_aniNames[1]);
                UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_COIN);

            }

            while (fs < 0.3f && false == _isBgClick)
            {
                fs += Time.deltaTime;
                yield return null;
            }

            _starObj.SetActive(true);
            if (false == _isBgClick)
            {
                _starAni.Play(_aniNames[1]);
                UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_COIN);
            }
            

            while (_starAni.isPlaying && false == _isBgClick)
                yield return null;

            // fs is still about 0.3 from the coin-to-star gap, so this loop pads the wait to
            // roughly one second in total.
            while (fs < 1f && false == _isBgClick)
            {
                fs += Time.deltaTime;
                yield return null;
            }

            //Time BonusProc
            end = GetTimeBonus();
            _timeBonus = end;
            fs = 0f;
            _timeBonusAni.Play();
            if (false == _isBgClick)
            {
                UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_BONUS);
            }

            while (_timeBonusAni.isPlaying && false == _isBgClick)
                yield return null;

            // A zero time bonus, including the over-long-game case of GetTimeBonus, leaves the row
            // as "-" and adds nothing.
            if (end > 0)
            {
                mainCoinStart = _totalCoin;
                mainCoinEnd = _totalCoin + end;
                if (false == _isBgClick)
                {
                    _coinAni.Play(_aniNames[1]);
                    UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_COIN);
                }
                
                while (fs < 1f && false == _isBgClick)
                {
                    fs += Time.deltaTime * speed;
                    // Mathf.Lerp returns a float; the format rounds it to a whole number with
                    // thousands separators.
                    _timeBonusLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(start, end, fs));
                    _coinLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(mainCoinStart, mainCoinEnd, fs));
                    yield return null;
                }
                // Final values are written after the loop, so a tap or a last frame that stops
                // short of fs = 1 still shows the exact amounts.
                _timeBonusLabel.text = string.Format("{0:#,##0}", end);
                _coinLabel.text = string.Format("{0:#,##0}", mainCoinEnd);
                _totalCoin += end;
            }
            else {
                _timeBonusLabel.text = string.Format("-");
            }


            //Streak Bonus
            fs = 0f;
            _streakBonusAni.Play();
            if (false == _isBgClick)
            {
                UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_BONUS);
            }
            

            while (_streakBonusAni.isPlaying && false == _isBgClick)
                yield return null;

            // The streak bonus uses the same formula as PreCaclResult, applied to the base coins
            // only, not to the running total.
            if (UnitySingleton<AppManager>.Instance.UserPlay.winningStreak > 1)
            {
                end = Mathf.CeilToInt(_stageManager._coin * GetWinningStreakPercent());
                _streakBonus = end;
                mainCoinStart = _totalCoin;
                mainCoinEnd = _totalCoin + end;
                if (false == _isBgClick)
                {
                    _coinAni.Play(_aniNames[1]);
                    UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_COIN);
                }
                // The coin pop plays even when the rounded bonus is 0; in that case the row shows
                // "-" and adding end leaves the total unchanged.
                if (end > 0)
                {
                    while (fs < 1f && false == _isBgClick)
                    {
                        fs += Time.deltaTime * speed;
                        _streakBonusLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(start, end, fs));
                        _coinLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(mainCoinStart, mainCoinEnd, fs));
                        yield return null;
                    }
                    _streakBonusLabel.text = string.Format("{0:#,##0}", end);
                    _coinLabel.text = string.Format("{0:#,##0}", mainCoinEnd);
                }
                else
                {
                    _streakBonusLabel.text = string.Format("-");
                }
                _totalCoin += end;
            }
            else {
                _streakBonusLabel.text = string.Format("-");
                _streakBonus = 0;
            }

            //Draw Bonus
            fs = 0f;
            _drawBonusAni.Play();
            if (false == _isBgClick)
            {
                UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_BONUS);
            }
            while (_drawBonusAni.isPlaying && false == _isBgClick)
                yield return null;

            // Only Three mode earns a draw bonus, rounded up from the remote fraction of the base
            // coins.
            if (UnitySingleton<AppManager>.Instance.UserOption.game_mode == GameMode.Three)
            {
                end = Mathf.CeilToInt(_stageManager._coin * UnitySingleton<FirebaseDatabaseManager>.Instance._threeCardBonus);
                _drawBonus = end;
                if (_drawBonus > 0)
                {
                    mainCoinStart = _totalCoin;
                    mainCoinEnd = _totalCoin + end;
                    if (false == _isBgClick)
                    {
                        _coinAni.Play(_aniNames[1]);
                        UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_COIN);
                    }
                    while (fs < 1f && false == _isBgClick)
                    {
                        fs += Time.deltaTime * speed;
                        _drawBonusLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(start, end, fs));
                        _coinLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(mainCoinStart, mainCoinEnd, fs));
                        yield return null;
                    }
                    _drawBonusLabel.text = string.Format("{0:#,##0}", end);
                    _coinLabel.text = string.Format("{0:#,##0}", mainCoinEnd);
                    _totalCoin += end;
                }
                else
                {
                    _drawBonusLabel.text = string.Format("-");
                    _drawBonus = 0;
                }
            }
            else {
                _drawBonusLabel.text = string.Format("-");
                _drawBonus = 0;
            }
            


            //Card Deck Bonus

            fs = 0f;
            _deckBonusAni.Play();

            if (false == _isBgClick)
            {
                UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_BONUS);
            }
            while (_deckBonusAni.isPlaying && false == _isBgClick)
                yield return null;

            // A positive effect is counted only for COIN decks, into coins, and for STAR decks,
            // into stars; other kinds leave the row at the "-" set earlier.
            if (_equipCardData.effect > 0)
            {
                switch (_equipCardData.kind)
                {
                    case CARD_EFFECT_KIND.COIN:

                        end = _equipCardData.effect;
                        _cardDeckBonus = end;
                        mainCoinStart = _totalCoin;
                        mainCoinEnd = _totalCoin + end;
                        if (false == _isBgClick)
                        {
                            _coinAni.Play(_aniNames[1]);
                            UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_COIN);
                        }
                        while (fs < 1f && false == _isBgClick)
                        {
                            fs += Time.deltaTime * speed;
                            _cardDeckBonusLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(start, end, fs));
                            _coinLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(mainCoinStart, mainCoinEnd, fs));
                            yield return null;
                        }
                        _cardDeckBonusLabel.text = string.Format("{0:#,##0}", end);
                        _coinLabel.text = string.Format("{0:#,##0}", mainCoinEnd);
                        _totalCoin += end;


                        break;
                    case CARD_EFFECT_KIND.STAR:


                        end = _equipCardData.effect;
                        _cardDeckBonus = end;
                        mainStarStart = _totalStar;
                        mainStarEnd = _totalStar + end;
                        if (false == _isBgClick)
                        {
                            _starAni.Play(_aniNames[1]);
                            UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_COIN);
                        }
                        while (fs < 1f && false == _isBgClick )
                        {
                            fs += Time.deltaTime * speed;
                            _cardDeckBonusLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(start, end, fs));
                            _starLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(mainStarStart, mainStarEnd, fs));
                            yield return null;
                        }
                        _cardDeckBonusLabel.text = string.Format("{0:#,##0}", end);
                        _starLabel.text = string.Format("{0:#,##0}", mainStarEnd);
                        _totalStar += end;

                        break;
                }
            }
            else
            {
                _cardDeckBonusLabel.text = string.Format("-");
                _cardDeckBonus = 0;
            }
            
            //ComboBonus
            fs = 0f;
            _comboBonusAni.Play();

            if (false == _isBgClick )
            {
                UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_BONUS);
            }
            while (_comboBonusAni.isPlaying && false == _isBgClick)
                yield return null;


            // Combo stars come straight from the stage and are added to the star total.
            if (_stageManager._comboStar > 0)
            {
                end = _stageManager._comboStar;
                _comboBonus = end;
                mainStarStart = _totalStar;
                mainStarEnd = _totalStar + end;
                if (false == _isBgClick)
                {
                    _starAni.Play(_aniNames[1]);
                    UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_COIN);
                }
                while (fs < 1f && false == _isBgClick)
                {
                    fs += Time.deltaTime * speed;
                    _comboBonusLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(start, end, fs));
                    _starLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(mainStarStart, mainStarEnd, fs));
                    yield return null;
                }
                _comboBonusLabel.text = string.Format("{0:#,##0}", end);
                _starLabel.text = string.Format("{0:#,##0}", mainStarEnd);
                _totalStar += end;
            }
            else {
                _comboBonusLabel.text = string.Format("-");
                _comboBonus = 0;
            }

            // With ads skip and a next restaurant, this row adds the whole running coin total as a
            // bonus, doubling it: for example, 340 coins becomes 680.
            if (UnitySingleton<AppManager>.Instance.UserOption.hasAdsSkip
                && UICookingTower.Instance.IsExistNextRestaurant)
            {
                fs = 0f;

                _videoSkipBonusAni.Play();
                if (false == _isBgClick)
                {
                    UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_BONUS);
                }
                while (_videoSkipBonusAni.isPlaying && false == _isBgClick)
                    yield return null;


                end = _totalCoin;
                _videoSkipBonus = end;
                mainCoinStart = _totalCoin;
                mainCoinEnd = _totalCoin + end;
                if (false == _isBgClick)
                {
                    _coinAni.Play(_aniNames[1]);
                    UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_COIN);
                }
                while (fs < 1f && false == _isBgClick)
                {
                    fs += Time.deltaTime * speed;
                    _videoSkipBonusLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(start, end, fs));
                    _coinLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(mainCoinStart, mainCoinEnd, fs));
                    yield return null;
                }
                _videoSkipBonusLabel.text = string.Format("{0:#,##0}", end);
                _coinLabel.text = string.Format("{0:#,##0}", mainCoinEnd);
                _totalCoin += end;
            }

            //Result End. Check Double Chance Or Not
            fs = 0f;
            // A half-second pause before the buttons appear, cut short by a tap.
            while (fs < 0.5f && false == _isBgClick)
            {
                fs += Time.deltaTime;
                yield return null;
            }

            _okBtn.gameObject.SetActive(true);
            _okCollider.enabled = true;

            // The double-coin button is offered only without ads skip, with an ad ready and a next
            // restaurant; the OK button moves aside to make room for it.
            if (false == UnitySingleton<AppManager>.Instance.UserOption.hasAdsSkip)
            {
                if (UnitySingleton<AdsManager>.Instance.GetAdReady()
                    && UICookingTower.Instance.IsExistNextRestaurant)
                {
                    _adAniObj.SetActive(true);
                    _doubleAdsBtn.SetActive(true);
                    _doubleCollider.enabled = true;
                    _doubleAdsLabel.text = string.Format("{0:#,##0}", _totalCoin);

                    _okBtn.transform.localPosition = _okBtnPos[1];
                }
                else
                {
                    _okBtn.transform.localPosition = _okBtnPos[0];
                }
                _canEscBtn = true;
            }
            else
            {
                if (UICookingTower.Instance.IsExistNextRestaurant)
                {
                    _okBtn.transform.localPosition = _okBtnPos[0];
                    // Players with ads skip and a next restaurant get this additional mission
                    // update, with 1 as the first argument.
                    UnitySingleton<AppManager>.Instance.UserDailyMission.UpdateDailyMission2(1, 0, 0, 0, 0, 0, 0, 0, 0);
                    _canEscBtn = true;
                }
                else
                {
                    _okBtn.transform.localPosition = _okBtnPos[0];
                    _canEscBtn = true;
                }
            }

            UnitySingleton<CardManager>.Instance.SwitchAllBackCardSpr(true);

            // Daily mission totals are recorded here, before the player presses OK, so a later
            // doubling in DoubleCoinProc is not part of this update.
            UnitySingleton<AppManager>.Instance.UserDailyMission.UpdateDailyMission(_totalCoin, _totalStar, _stageManager._comboRun, _stageManager._gameTime, 1, 1);
        }
    }

    /// <summary>
    /// Escape key path: it runs only while _canEscBtn is true and clears the flag first, so
    /// repeated presses start only one payout.
    /// </summary>
    public void ClickEscOkButton()
    {
        if (!_canEscBtn)
            return;
        _canEscBtn = false;
        ClickOkButton();
    }

    /// <summary>
    /// The OK button itself is not gated by _canEscBtn; repeat clicks are blocked because
    /// CoinUpProc disables the OK collider at once.
    /// </summary>
    public void ClickOkButton()
    {
        _canEscBtn = false;
        StartCoroutine("CoinUpProc");
    }

    /// <summary>
    /// Pays out the result. It flies coin and star groups to the top bar, counts the result labels
    /// down to zero while the top bar counts up, then credits, updates missions, saves and closes.
    /// Coins are credited only when a next restaurant exists, checked once at the start.
    /// </summary>
    IEnumerator CoinUpProc()
    {
        bool isCoinProc = UICookingTower.Instance.IsExistNextRestaurant;

        // Both colliders are disabled first, so neither OK nor double-coin can be pressed during
        // the payout.
        _okCollider.enabled = false;
        _doubleCollider.enabled = false;
        // Top bar counts run from the player's current balances to those balances plus the result
        // totals.
        int start = UnitySingleton<AppManager>.Instance.UserItem.coin;
        int end = start + _totalCoin;

        int starStart = UnitySingleton<AppManager>.Instance.UserItem.star;
        int starEnd = starStart + _totalStar;
        float fs = 0f;
        float starFs = 0f;

        // One flying coin group per 100 coins, clamped to between 10 and 30: 500 coins gives 10
        // groups, 1500 gives 15 and 5000 gives 30.
        int index = _totalCoin/100;
        
        index = Mathf.Clamp(index, 10, 30);

        if (isCoinProc && _totalCoin > 0)
        {
            while (index > 0)
            {
                FlyingCoinGroup cointGroup = (FlyingCoinGroup)UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.FLYINGCOINGROUP);
                // Only every second group plays the coin sound, so the sound is not repeated once
                // per group.
                cointGroup.PlayCoinSound = (index % 2 == 0);
                
                cointGroup.SetPosition(_coinIconTr, 1f);

                index--;
                yield return null;
            }
        }
        

        // One star group per star, with no clamp, spawned one per frame.
        index = _totalStar;
        if (_totalStar > 0)
        {
            while (index > 0)
            {
                ComboStarGroup star = (ComboStarGroup)UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.COMBOSTARGROUP);
                star.SetPosition(_starIconTr, 1f);
                
                index--;
                yield return null;
            }
        }

        // The countdown speeds up as it runs, because speed grows by deltaTime every frame and fs
        // advances by speed each frame.
        float speed = 1.5f;

        while (fs < 1f)
        {
            if (isCoinProc && _totalCoin > 0)
            {
                _coinLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(_totalCoin, 0, fs));
            }

            if (_totalStar > 0)
            {
                _starLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(_totalStar, 0, fs));
            }


            fs += Time.smoothDeltaTime * speed;
            
            speed += Time.deltaTime;
            

            yield return null;
        }

        // Labels are set to exactly 0 after the loop; the coin label is left alone when coins are
        // not in play.
        if (isCoinProc)
        {
            _coinLabel.text = string.Format("{0:#,##0}", 0);
        }

        _starLabel.text = string.Format("{0:#,##0}", 0);

        fs = 0f;
        starFs = 0f;
        // The top bar reaches its final balances in about one eighth of a second and is then set
        // exactly.
        while (fs < 1f)
        {
            fs += Time.deltaTime * 8f;
            starFs += Time.deltaTime * 8f;
            if (isCoinProc)
            {
                UnitySingleton<TopUI>.Instance.InitGameCoin((int)Mathf.Lerp(start, end, fs));
            }
            
            UnitySingleton<TopUI>.Instance.RefreshComboLabel((int)Mathf.Lerp(starStart, starEnd, starFs));
            yield return null;
        }
        if (isCoinProc)
        {
            UnitySingleton<TopUI>.Instance.InitGameCoin(end);
        }
        
        UnitySingleton<TopUI>.Instance.RefreshComboLabel(starEnd);

        // Coins are credited only when a next restaurant exists, while the best coin count and
        // stars are recorded in every case.
        if (isCoinProc)
        {
            UnitySingleton<AppManager>.Instance.SetCoinAdd(_totalCoin, true);
        }

        UnitySingleton<AppManager>.Instance.SetBestCoinCount(_totalCoin);
        UnitySingleton<AppManager>.Instance.SetStarAdd(_totalStar, true);

        yield return null;


        // Mission counts are raised only for a completed game, using the same ids that
        // PreCaclResult wrote into its mission string.
        if (null == _ealryAction)
        {


            UnitySingleton<AppManager>.Instance.UserMission.UpdateCount(1, 1);


            if (UnitySingleton<AppManager>.Instance.Now.Hour >= 6
                && UnitySingleton<AppManager>.Instance.Now.Hour < 9)
            {
                UnitySingleton<AppManager>.Instance.UserMission.UpdateCount((int)CONFIG.MISSION.Breakfast, 1);
            }

            if (UnitySingleton<AppManager>.Instance.Now.Hour >= 0
                && UnitySingleton<AppManager>.Instance.Now.Hour < 3)
            {
                UnitySingleton<AppManager>.Instance.UserMission.UpdateCount((int)CONFIG.MISSION.Night, 1);
            }


            switch ((CARD_DECK_KIND)UnitySingleton<AppManager>.Instance.UserItem.currentCardDeck)
            {
                case CARD_DECK_KIND.COOKIE:
                    UnitySingleton<AppManager>.Instance.UserMission.UpdateCount((int)CONFIG.MISSION.COOKIE, 1);
                    break;
                case CARD_DECK_KIND.DOG:
                    UnitySingleton<AppManager>.Instance.UserMission.UpdateCount((int)CONFIG.MISSION.DOG, 1);
                    break;
                case CARD_DECK_KIND.CUPCAKE:
                    UnitySingleton<AppManager>.Instance.UserMission.UpdateCount((int)CONFIG.MISSION.CUPCAKE, 1);
                    break;
                case CARD_DECK_KIND.CAT:
                    UnitySingleton<AppManager>.Instance.UserMission.UpdateCount((int)CONFIG.MISSION.CAT, 1);
                    break;
                case CARD_DECK_KIND.FLOWER:
                    UnitySingleton<AppManager>.Instance.UserMission.UpdateCount((int)CONFIG.MISSION.FLOWER, 1);
                    break;
                case CARD_DECK_KIND.CLASSIC:
                    UnitySingleton<AppManager>.Instance.UserMission.UpdateCount((int)CONFIG.MISSION.CLASSIC, 1);
                    break;
                case CARD_DECK_KIND.SIMPLE:
                    UnitySingleton<AppManager>.Instance.UserMission.UpdateCount((int)CONFIG.MISSION.SIMPLE, 1);
                    break;
            }
        }
        

        // User data is saved before the precomputed keys are deleted, so the keys are removed only
        // once the credited values have been saved.
        UnitySingleton<AppManager>.Instance.UserInfoSave();
        DeletePreCalc();
        _botUIObj.SetActive(true);
        // A completed game returns to the lobby; an early end restores the play tab and reports
        // back through the stored callback.
        if (null == _ealryAction)
        {
            _stageManager.SetGameStatus(GAME_STATUS.LOBBY);
            UnitySingleton<CardManager>.Instance.UpDownTransform(true);

            UnitySingleton<BotUI>.Instance.GameEndSwitchUI();
            _cookingTown.IsMenuShadow = false;
            _transform.gameObject.SetActive(false);
        }
        else
        {
            UnitySingleton<TopUI>.Instance.SetResultUI(true);
            _cookingTown.IsMenuShadow = false;
            _transform.gameObject.SetActive(false);
            UnitySingleton<IngameUIController>.Instance.SwitchTabToPlay(true);
            // The callback is always invoked with true, then cleared, so _ealryAction stays null
            // until the next OpenResultUI.
            _ealryAction(true);
            _ealryAction = null;
        }
    }

    /// <summary>
    /// Without ads skip, an OK/Cancel popup asks first, and the coins double only if the ad reports
    /// success. With ads skip, the doubling runs at once.
    /// </summary>
    public void OnClickDoubleAd()
    {
        if (!UnitySingleton<AppManager>.Instance.UserOption.hasAdsSkip)
        {
            var popup = UIPopupBase.Push(UIPopupPrefab.OkCancel);
            popup.popupTween = UIPopupTween.Tween;

            popup.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
            popup.PopupText = UnitySingleton<DataManager>.Instance.GetGameText("adsdouble");
            popup.onPopupMessage = (popupBase) =>
            {
                UIPopupBase.Pop(popupBase);
                if (popupBase.popupParam.msg == UIPopupMsg.Ok)
                {
                    // The result callback receives true on success; any other result leaves the
                    // totals unchanged and hides nothing.
                    UnitySingleton<AdsManager>.Instance.ShowAds((value) =>
                    {
                        if (value)
                        {
                            UnitySingleton<AdjustManager>.Instance.SendEvent(ADJUST_EVENT.ADS_DOUBLECOIN, 0d);
                            StartCoroutine(DoubleCoinProc());
                        }
                    });
                }
            };
        }
        else
        {
            StartCoroutine(DoubleCoinProc());
        }
        
    }

    /// <summary>
    /// Doubles _totalCoin over about one second. OK and Escape are blocked during the count, and
    /// the OK button is centred with the double button removed.
    /// </summary>
    IEnumerator DoubleCoinProc()
    {
        _okCollider.enabled = false;
        // The Escape state is saved before it is blocked and restored afterwards, so a doubling
        // started before Escape was enabled does not enable it.
        bool canEsc = _canEscBtn;
        _canEscBtn = false;
        _okBtn.transform.localPosition = _okBtnPos[0];
        _doubleAdsBtn.SetActive(false);

        float fs = 0f;
        int Start = _totalCoin;
        // For example, 340 coins counts up to 680, and CoinUpProc then credits the doubled amount.
        int End = _totalCoin * 2;

        _coinAni.Play(_aniNames[1]);
        UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESULT_COIN);
        while (fs < 1f)
        {
            fs += Time.deltaTime;

            _coinLabel.text = string.Format("{0:#,##0}", Mathf.Lerp(Start, End, fs));

            yield return null;
        }

        _coinLabel.text = string.Format("{0:#,##0}", End);
        _totalCoin = End;

        _okCollider.enabled = true;
        _canEscBtn = canEsc;

        // With ads skip, Escape is always enabled after the doubling.
        if (UnitySingleton<AppManager>.Instance.UserOption.hasAdsSkip)
        {
            _canEscBtn = true;
        }
    }

    /// <summary>
    /// Background tap handler: it is ignored until the intro animation ends, and it sets _isBgClick
    /// once per result; OpenResultUI resets both flags.
    /// </summary>
    public void OnClickBG()
    {
        if (!_canBgClick)
            return;
        if (_isBgClick)
            return;

        _isBgClick = true;

    }
}
