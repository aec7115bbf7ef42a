/*
 * Runs a solitaire game as a Unity singleton. It deals 52 pooled cards into seven tableau lines, a
 * 24-card stock and four foundation piles, and keeps them in parallel lists that card objects
 * update through MoveCardList and MoveCheckCardList. A deal comes from a prebuilt deck file read
 * at awake time, or from a random draw when no prebuilt deal is left. Its layout is stored as
 * RETRY_INFO so ReTry can redeal the same cards, while a saved game is rebuilt from GameSaveData
 * instead. Every move pushes a MOVE_INFO that ClickUndo reverses, and the hint, shuffle and
 * auto-complete features scan the same lists for legal moves. CardManagerAwake must run before
 * anything else, because it finds every transform and creates the line and result lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

//카드의 생성, 좌표, 이동관리
public class CardManager : UnitySingleton<CardManager>
{
    /// <summary>
    /// Which of the three vertical placements (UP, MID, DOWN) the card area is in. UpCardPos,
    /// MidCardPos and DownCardPos set it before their slide starts, and OnCLickDropDown reads it to
    /// toggle between MID and DOWN.
    /// </summary>
    public CARD_PARENT_POS _currentCardParentPos { get; private set; }
    /// <summary>
    /// The running slide coroutine started by UpCardPos, MidCardPos or DownCardPos. While it is
    /// non-null those methods return at once, so two slides never overlap;
    /// UpDownProc(CARD_PARENT_POS) clears it when the slide ends.
    /// </summary>
    public IEnumerator _upDownProc { get; private set; }

    //전체 카드
    private const int _cardCount = 52;
    //Appear 카드 수
    private const int _appearCardCount = 24;
    //처음 바닥 카드의 숫자
    private const int _firstBottomCardCount = 28;
    //한종류의 카드 수
    private const int _oneKindCardCount = 13;
    //한라인의 최대 카드 수
    private const int _maxOneLineCount = 20;

    /// <summary>
    /// Number of the deck file loaded from Deck/OneCard in LoadCompleteDeck. The int overload of
    /// Random.Range(1, 51) excludes the upper bound, so it lies from 1 to 50.
    /// </summary>
    public int _oneCardRandomIndex { get; private set; }
    public int _threeCardRandomIndex { get; private set; }
    /// <summary>
    /// Position, inside the loaded one-card file, of the deal GameStartCallBack picked; the
    /// three-card pair below works the same way for Deck/ThreeCard.
    /// </summary>
    public int _oneCardGameNumber { get; private set; }
    public int _threeCardGameNumber { get; private set; }
    /// <summary>
    /// Local positions for the card parent. Entry 1 is the MID placement and entry 2 the UP
    /// (in-game) placement; the DOWN placement uses a transform held by BotUI instead.
    /// </summary>
    private Vector3[] _cardParentPos = new Vector3[] { new Vector3(0f, -768f, 0f), new Vector3(0f, -220f, 0f), new Vector3(0f, -10f, 0f) };
    /// <summary>
    /// Clip names for the drop-arrow animation: entry 0 is played when the arrow is offered in the
    /// lobby, entry 1 when it is hidden for play.
    /// </summary>
    private string[] _dropAniName = new string[] { "DropBtnUp", "DropBtnDown" };
    private AppManager _appManager;
    private StageManager _stageManager;
    private Transform _parentTr;
    private Transform _UITopPosTr;
    private Transform _newUITopPosTr;
    /// <summary>
    /// Animation on the DropObj child of BG, played with the _dropAniName clips.
    /// </summary>
    private Animation _dropdownAni;
    private UISprite _dropArrowSpr;
    private BoxCollider2D _dropArrowCol;
    public Transform _transform { get; private set; }
    public Transform _bgTr { get; private set; }
    public Transform UITopPosTransform { get { return _UITopPosTr; } }
    public Transform NewUITopPosTransform { get { return _newUITopPosTr; } }

    //각 장소의 위치
    public Transform _backCardPos { get; private set; }
    /// <summary>
    /// Root of the three waste slots; SwitchCardPos moves it with the handedness option.
    /// </summary>
    public Transform _appearCardPos { get; private set; }
    /// <summary>
    /// The three waste slots Pos1..Pos3. Slot 0 holds the front, clickable card, slot 1 the card
    /// behind it, and slot 2 every older drawn card.
    /// </summary>
    public Transform[] _appearCardPoses { get; private set; }
    /// <summary>
    /// The four foundation anchors named u1..u4, in the same order as _resultCardList and _upBase.
    /// </summary>
    public Transform[] _upCardBasePoses { get; private set; }
    /// <summary>
    /// The seven tableau anchors named 1..7, in the same order as _lineCardList and _botBase.
    /// </summary>
    public Transform[] _cardBasePoses { get; private set; }
    /// <summary>
    /// Drop targets on the foundation anchors. GameStart turns all their colliders on, because
    /// every foundation starts empty.
    /// </summary>
    public CardBasePos[] _upBase { get; private set; }
    public CardBasePos[] _botBase { get; private set; }
    public AudioSource _audioSource { get; private set; }

    //저장된 데이터
    private List<RETRY_INFO> _reTryCardInfo = new List<RETRY_INFO>();
    /// <summary>
    /// Layout of the current deal, written by SaveRetryInfo. The first 28 entries are the tableau
    /// in deal order and the remaining 24 are the stock, which is the order RetryCallBack reads
    /// back.
    /// </summary>
    public List<RETRY_INFO> RetryCardInfo { get { return _reTryCardInfo; } }

    //Appear Card Data
    private List<CCard> _appearCardList = new List<CCard>(_appearCardCount);
    /// <summary>
    /// Stock and waste cards together in one list. Draws take cards from the end toward index 0,
    /// and _currentAppearIndex counts how many have been drawn, so index
    /// Count-1-_currentAppearIndex is the next card to turn.
    /// </summary>
    public List<CCard> AppearCardList { get { return _appearCardList; } }
    /// <summary>
    /// Front waste card, the only one AddAppearCard makes active (clickable).
    /// </summary>
    public CCard _appear1Card { get; private set; }
    /// <summary>
    /// Waste card in the middle slot, kept inactive.
    /// </summary>
    public CCard _appear2Card { get; private set; }
    /// <summary>
    /// Older drawn cards piled in the third slot; the top of the stack is the next card to move
    /// forward when the front card leaves.
    /// </summary>
    private Stack<CCard> _appear3Card = new Stack<CCard>();
    public Stack<CCard> Appear3Card { get { return _appear3Card; } }
    /// <summary>
    /// Scratch stack used only while undoing a stock recycle, to reverse the order in which cards
    /// enter _appear3Card.
    /// </summary>
    private Stack<CCard> _appear3CardRevers = new Stack<CCard>();
    /// <summary>
    /// Undo history, one entry per move. ClickUndo pops it, and CardShuffleProc clears it so undo
    /// cannot reach past a shuffle.
    /// </summary>
    private Stack<MOVE_INFO> _moveInfoStack = new Stack<MOVE_INFO>();
    public Stack<MOVE_INFO> MoveInfoStack { get { return _moveInfoStack; } }

    /// <summary>
    /// Count of stock cards turned in the current pass; ResetAppearCard sets it back to zero.
    /// </summary>
    public int _currentAppearIndex { get; private set; }
    /// <summary>
    /// Set by SetCurrentClickCard, restored from a save and zeroed when a game starts.
    /// </summary>
    public int _currentClickCardIndex { get; private set; }

    //전체 카드
    private List<CCard> _bottomLineCardList = new List<CCard>(7);
    /// <summary>
    /// During a shuffle, holds each foundation's top card, with null for an empty pile.
    /// </summary>
    private List<CCard> _upLineCardList = new List<CCard>(4);
    /// <summary>
    /// Every card currently on a foundation, in arrival order, kept in step with _resultCardList by
    /// MoveCardList.
    /// </summary>
    private List<CCard> _upCardBaseList = new List<CCard>(_cardCount);
    /// <summary>
    /// Every card currently in the tableau, across all lines; MoveCardList adds and removes from
    /// it.
    /// </summary>
    private List<CCard> _cardBaseList = new List<CCard>(_cardCount);
    /// <summary>
    /// All 52 cards of the current game, in creation order; searched by _index whenever a card must
    /// be found from a saved or recorded index.
    /// </summary>
    private List<CCard> _wholeCardList = new List<CCard>(_cardCount);
    public List<CCard> UpCardBaseList { get { return _upCardBaseList; } }
    public List<CCard> CardBaseList { get { return _cardBaseList; } }
    public List<CCard> WholeCardList { get { return _wholeCardList; } }
    /// <summary>
    /// A shuffle's working pool of unused positions, from which _shuffleList draws a random
    /// permutation.
    /// </summary>
    private List<int> _shuffleRandomList = new List<int>(_cardCount);
    private List<int> _shuffleList = new List<int>(_cardCount);
    /// <summary>
    /// Snapshots of every card that takes part in a shuffle: stock cards first, then face-down
    /// tableau cards line by line.
    /// </summary>
    private List<SHUFFLE_BOTTOM_CARD_INDEX> _shuffleBottomCardIndexList = new List<SHUFFLE_BOTTOM_CARD_INDEX>();
    /// <summary>
    /// Random-deal pool of values 0..51; a value divided by 13 picks the suit of the next card.
    /// </summary>
    private List<int> _randomList = new List<int>(_cardCount);
    /// <summary>
    /// Ranks 0..12 of each suit not yet dealt in a random deal; the dealt card's number is the rank
    /// plus one.
    /// </summary>
    private List<int> _heartList = new List<int>(_oneKindCardCount);
    private List<int> _diamondList = new List<int>(_oneKindCardCount);
    private List<int> _spadeList = new List<int>(_oneKindCardCount);
    private List<int> _cloverList = new List<int>(_oneKindCardCount);
    /// <summary>
    /// Cards of each of the seven tableau lines, from the bottom card up to the top card, which is
    /// the last entry.
    /// </summary>
    private List<CCard>[] _lineCardList = new List<CCard>[7];
    /// <summary>
    /// Cards of each foundation, from the ace upward; a pile is full at 13 entries.
    /// </summary>
    private List<CCard>[] _resultCardList = new List<CCard>[4];
    public List<CCard>[] LineCardList { get { return _lineCardList; } }
    public List<CCard>[] ResultCardList { get { return _resultCardList; } }
    /// <summary>
    /// Shared builder for resource paths and sprite names; each use resets Length to zero first, so
    /// the uses must not interleave.
    /// </summary>
    private StringBuilder _sb = new StringBuilder();

    /// <summary>
    /// Cards a shuffle collected as useful targets, built from shuffleDescDic's values.
    /// </summary>
    private List<CCard> shuffleDescList = new List<CCard>();
    /// <summary>
    /// Keyed by card _index so a card that qualifies in several shuffle searches is stored once.
    /// </summary>
    private Dictionary<int, CCard> shuffleDescDic = new Dictionary<int, CCard>();

    /// <summary>
    /// Card being reversed by the undo in progress; reset to null when ClickUndo ends.
    /// </summary>
    private CCard _undoCard = null;
    private CCard _tempAppear3Card = null;
    private CCard _tempCheckCard = null;
    private CCard _tempHintBase = null;
    private CCard _tempHintCheck = null;
    private CCard _tempAutoCompleteBase = null;
    private CCard _tempAutoCompleteCheck = null;
    /// <summary>
    /// Number of cards in each tableau line. CardLineCalc turns a line's base collider on exactly
    /// when its count reaches zero, so a king can be dropped there.
    /// </summary>
    private int[] _cardLineCount;
    public int[] CardLineCount { get { return _cardLineCount; } }

    /// <summary>
    /// Scratch fields for the shuffle searches; CardShuffleProc and the GetChangeCard methods
    /// overwrite them and CardShuffleProc nulls them when done.
    /// </summary>
    private CCard _shuffleSrc = null;
    private CCard _shuffleDesc = null;

    /// <summary>
    /// True after the player accepts auto-complete. It stops MoveCardList from starting the win
    /// sequence itself, because GameClearProc does that once all piles are full.
    /// </summary>
    private bool _isAutoCompleteYes = false;

    private int[] _cardCreateRandomInfo;
    /// <summary>
    /// In a random deal, when _aCard is non-null it is used for the tableau slot whose line equals
    /// _xA and row equals _yA, with card number 1, instead of a drawn card.
    /// </summary>
    private CCard _aCard;
    private POOL_NAME _aCardPoolName;
    private int _xA, _yA;
    /// <summary>
    /// In a random deal, when non-null it fills stock position _xB, with card number 1.
    /// </summary>
    private CCard _bCard;
    private POOL_NAME _bCardPoolName;
    private int _xB;
    private int _yB;
    /// <summary>
    /// Cards placed at the stock positions listed in _xC at the same list index, each with card
    /// number 13. All these preset fields are cleared after every deal.
    /// </summary>
    private List<CCard> _cCard = new List<CCard>();
    private List<POOL_NAME> _cCardPoolName = new List<POOL_NAME>();
    private List<int> _xC = new List<int>();

    /// <summary>
    /// Set by ReleaseAllComboCard and reset to false whenever a game starts, restarts or resumes.
    /// </summary>
    private bool _isReleaseAllCombo = false;

    //튜토리얼 덱
    private CompleteCardDeckList _tutorialDeck;

    //카드 컨테이너 애니
    private Animation _resultAni;
    /// <summary>
    /// Clip names for the card container animation: entry 0 is played to move it down, entry 1 to
    /// move it up.
    /// </summary>
    private string[] _aniName = new string[] { "UICardBgDown", "UICardBgUp" };

    //콤보카드
    private List<CCard> _comboCardList = new List<CCard>();
    public int ComboCardCount { get { return _comboCardList.Count; } }

    /// <summary>
    /// Set once no card is face down (see AutoCompleteCheck) or when auto-complete is accepted;
    /// while set, undo, shuffle and hint refuse to run.
    /// </summary>
    public bool _gameClear { get; private set; }
    /// <summary>
    /// True after the player declines the auto-complete prompt and the manual button is shown
    /// instead.
    /// </summary>
    public bool _isAutoCompleteBtnOn { get; private set; }
    /// <summary>
    /// How many cards the latest three-card draw placed: 3, 2 or 1.
    /// </summary>
    public int _appearThreeCardCount { get; private set; }
    /// <summary>
    /// Number of undo card movements still under way. ClickUndo and ClickHint refuse while it is
    /// above zero; UndoCompleteThree lowers it.
    /// </summary>
    public int _canUndoCount { get; private set; }
    /// <summary>
    /// Set true when a game starts, resumes or restarts; other code changes it through
    /// SetCanAppearCard.
    /// </summary>
    public bool _canAppearCard { get; private set; }
    /// <summary>
    /// One-shot gate for tap-to-move. CheckAutoMove closes it on entry and only AutoCheckComplte
    /// opens it again.
    /// </summary>
    public bool _canAutoCheckClick { get; private set; }
    /// <summary>
    /// True while a hint ghost loops. SetHintPlay(false), called by every move, recycle, undo and
    /// shuffle, ends PlayHintProc.
    /// </summary>
    public int _autoCompleteCount { get; private set; }
    //_isHintPlay == true ==> 미오픈
    public bool _isHIntPlay { get; private set; }

    //클릭된 Base의 카드 Index
    public int _clickCardIndex { get; private set; }

    //카드 클릭 후 다른 곳에 놓기까지의 클릭 여부가 false가 될 때 까지 미오픈
    public bool _isCardProcessing { get; private set; }

    //카드 조절 체크
    public int _isCardPushPullCount { get; private set; }

    //Appear에서 한바퀴 핸들 돌릴때 1바퀴가 돌았는지 체크 리스트
    private List<int> _isMoveOneMoreCard = new List<int>();
    public List<int> IsMoveOneMoreCard { get { return _isMoveOneMoreCard; } }

    //Level에 대한 데이터
    private List<int[]> _gameLevel = new List<int[]>();

    /// <summary>
    /// Back sprite of the stock spot, shown when the stock is empty and can be recycled.
    /// </summary>
    public UISprite _refreshSpr { get; private set; }
    /// <summary>
    /// Placeholder sprites on the four foundation anchors.
    /// </summary>
    public UISprite[] _aSpr { get; private set; }
    /// <summary>
    /// Placeholder sprites on the seven tableau anchors; SwitchKSpr fades them.
    /// </summary>
    public UISprite[] _kSpr { get; private set; }
    //Shuffle을 했는지 안했는지 체크
    public bool _isCardShuffle { get; private set; }

    //쉐플을 한 횟수// 쉐플을 하면 횟수 증가 // 복귀 하면 횟수 체크후 Append
    public int _clickShuffleCount { get; private set; }

    //이동횟수 체크
    public int _moveCount { get; private set; }

    //게임중인지 아닌지 체크
    public bool _isInGame { get; private set; }

    public int _gameToken { get; private set; }

    public bool _isTutorialPopupOn { get; private set; }

    //원터치 카드 게임 특정 모드에 대한 좌표 변경 데이터
    private List<int> _changeIndex = new List<int>();

    //카드 건네기 애니 쪽
    private bool _directComplete = false;
    /// <summary>
    /// Set by WaitCompleteDirectCheck once the win music has had its full length or the player
    /// tapped.
    /// </summary>
    private bool _directBgmComplete = false;
    /// <summary>
    /// Counts cards that report through CheckDirectComplete; it reaches the card total when the win
    /// animation is done.
    /// </summary>
    private int _directCompleteIndex = 0;
    /// <summary>
    /// The win animation coroutine, kept so a tap can stop it.
    /// </summary>
    private IEnumerator _cardDirectProc = null;
    /// <summary>
    /// Audio source playing the win music; its clip length sets the shortest time the win scene
    /// lasts.
    /// </summary>
    private AudioSource _gameDirectAudioSrc;

    /// <summary>
    /// Coin amounts shared by all instances, set in CardManagerAwake from fetched remote values or
    /// from defaults.
    /// </summary>
    private static int _coin1;
    private static int _coin2;
    private static int _coin3;
    private static int _coin4;
    private static int _coin5;
    /// <summary>
    /// Read-only view of _coin1; the default is 2.
    /// </summary>
    public static int _ROTATEOREMPTY { get { return _coin1; } }
    /// <summary>
    /// Coins for moving a card to a foundation, default 5; MoveCardList subtracts the same amount
    /// when a card goes back down.
    /// </summary>
    public static int _UPTORESULT { get { return _coin2; } }
    /// <summary>
    /// Coins for moving a waste card to the tableau, default 1.
    /// </summary>
    public static int _DOWNFROMWASTE { get { return _coin3; } }
    /// <summary>
    /// Coins applied when the stock is recycled after a pass in which no waste card was played; the
    /// default is -3, a penalty.
    /// </summary>
    public static int _APPEARONECIRCLE { get { return _coin4; } }
    /// <summary>
    /// Read-only view of _coin5; the default is 7.
    /// </summary>
    public static int _COMBOCOMPLETE { get { return _coin5; } }

    private UIWidget _widget;
    /// <summary>
    /// Nine local positions applied by SwitchCardPos in a fixed order: stock, the four foundations,
    /// waste root, then the three waste slots. _rightPos is the mirrored set.
    /// </summary>
    private Vector3[] _leftPos = new Vector3[] { new Vector3(-300f, 156f, 0f), new Vector3(0f, 156f, 0f), new Vector3(100f, 156f, 0f), new Vector3(200f, 156f, 0f), new Vector3(300f, 156f, 0f), new Vector3(-200f, 156f, 0f), new Vector3(70f, 0f, 0f), new Vector3(35f, 0f, 0f), new Vector3(0f, 0f, 0f) };
    private Vector3[] _rightPos = new Vector3[] { new Vector3(300f, 156f, 0f), new Vector3(-300f, 156f, 0f), new Vector3(-200f, 156f, 0f), new Vector3(-100f, 156f, 0f), new Vector3(0f, 156f, 0f), new Vector3(200f, 156f, 0f), new Vector3(0f, 0f, 0f), new Vector3(-35f, 0f, 0f), new Vector3(-70f, 0f, 0f) };

    /// <summary>
    /// Deals parsed from the loaded one-card file. GameStartCallBack removes each deal it uses, so
    /// a deal repeats only after LoadCompleteDeck runs again.
    /// </summary>
    private List<CompleteCardDeckList> _oneCompleteDeckList = new List<CompleteCardDeckList>(1000);
    private List<CompleteCardDeckList> _threeCompleteDeckList = new List<CompleteCardDeckList>(1000);

    /// <summary>
    /// Running "no more hint" fade; a new ShowNoMoreHint restarts it.
    /// </summary>
    private IEnumerator _noMoreHintProc;
    private UILabel _noMoreLabel;

    /// <summary>
    /// Number and suit of the shuffle info given to the last stock entry by the latest shuffle;
    /// nulled when a game starts, resumes or restarts.
    /// </summary>
    private PreShuffleInfo _preShuffleFirstCard = null;

    //광고2 (A 3개 배치와 전면광고)
    private int _checkGameCountForFullBanner;

    /// <summary>
    /// Set at GameStart while the tutorial index is 0; GetComboCompleteCard uses it up on its first
    /// call.
    /// </summary>
    private bool _tutorialComboCard;
    public AnimationClip _tutorialComboAni;
    /// <summary>
    /// Depth step between stacked cards, fixed at 6 in CardManagerAwake; stock card i gets depth
    /// (i+1)*6.
    /// </summary>
    public static int _cardAddDepth { get; private set; }
    /// <summary>
    /// Global switch read by card objects; SetCanCardClick sets it and it is off while cards are
    /// dealt or auto-completed.
    /// </summary>
    public static bool _canCardClick { get; private set; }

    /// <summary>
    /// Remembers whether the deal comes from ReStart, so CardBotAppearProc shows the winning streak
    /// only then.
    /// </summary>
    private bool _isRestart;

    //초기 구성 카드 Event 담당 카운트
    private int _firstCardEventCount;

    //카드 Move시 담당 카드 리스트의 Index
    private int _moveCardIndex;

    //카드 Move시 사용하는 임시 카드 변수
    private CCard _moveCardListCard;

    //힌트 프로시져
    private IEnumerator _playHintProc;

    //힌트 담당 카드
    private CObject _hintCard;

    /// <summary>
    /// Single-run guard for UpIngameCardPosProc; DropDownHide returns while it is set.
    /// </summary>
    private IEnumerator _upIngameCardPosProc;

    /// <summary>
    /// Tutorial controller found beside this object; its _isTutorialOn flag blocks undo, shuffle
    /// and hint.
    /// </summary>
    public TutorialManager _tutorialManager { get; private set; }

    /// <summary>
    /// Left empty; all setup happens in CardManagerAwake, which other code calls explicitly.
    /// </summary>
    protected override void Init()
    {
    }

    /// <summary>
    /// Finds every scene child by name and caches it. The order matters: the lists and transforms
    /// must exist before LoadCompleteDeck, and SwitchCardPos must come after the anchors are found.
    /// </summary>
    public void CardManagerAwake()
    {
        _appManager = UnitySingleton<AppManager>.Instance;

        // Fixed depth step that every depth calculation in this class multiplies by.
        _cardAddDepth = 6;

        _transform = transform;

        _parentTr = _transform.parent;
        // BG, UITopPos, NewUITopPos, the container Animation and the StageManager are looked up
        // outside this object, so they must exist in the scene when this runs.
        _bgTr = _parentTr.Find("BG");
        _UITopPosTr = _parentTr.Find("UITopPos");
        _newUITopPosTr = _parentTr.Find("NewUITopPos");
        _dropdownAni = _bgTr.Find("DropObj").GetComponent<Animation>();
        _dropArrowSpr = _bgTr.Find("DropObj/DropBtn").GetComponent<UISprite>();
        _dropArrowCol = _dropArrowSpr.GetComponent<BoxCollider2D>();
        _resultAni = _parentTr.GetComponent<Animation>();
        _backCardPos = _transform.Find("BackCard");
        _appearCardPos = _transform.Find("AppearCard");
        _widget = GetComponent<UIWidget>();

        _appearCardPoses = new Transform[3];
        for (int i = 0; i < _appearCardPoses.Length; i++)
        {
            // Slots are named Pos1, Pos2 and Pos3, so index i maps to Pos{i+1}.
            _appearCardPoses[i] = _appearCardPos.Find(string.Format("Pos{0}", i + 1));
        }

        _upCardBasePoses = new Transform[4];
        _upBase = new CardBasePos[4];
        _aSpr = new UISprite[4];
        for (int i = 0; i < _upCardBasePoses.Length; i++)
        {
            _upCardBasePoses[i] = _transform.Find(string.Format("u{0}", i + 1));
            _upBase[i] = _upCardBasePoses[i].GetComponent<CardBasePos>();
            _aSpr[i] = _upCardBasePoses[i].GetComponent<UISprite>();
        }

        _cardBasePoses = new Transform[7];
        _botBase = new CardBasePos[7];
        _kSpr = new UISprite[7];
        for (int i = 0; i < _cardBasePoses.Length; i++)
        {
            // Tableau anchors are named only by their number, 1 through 7.
            _cardBasePoses[i] = _transform.Find(string.Format("{0}", i + 1));
            _botBase[i] = _cardBasePoses[i].GetComponent<CardBasePos>();
            _kSpr[i] = _cardBasePoses[i].GetComponent<UISprite>();
        }

        _audioSource = GetComponent<AudioSource>();

        _refreshSpr = _backCardPos.Find("Back").GetComponent<UISprite>();

        // Capacity 20 per line allows the most cards a line can hold: six face-down cards plus a
        // king-to-ace run.
        for (int i = 0; i < _lineCardList.Length; i++)
        {
            _lineCardList[i] = new List<CCard>(_maxOneLineCount);
        }

        for (int i = 0; i < _resultCardList.Length; i++)
        {
            _resultCardList[i] = new List<CCard>(_oneKindCardCount);
        }

        // Loads and parses the deck files once; GameStartCallBack later removes deals from these
        // lists.
        LoadCompleteDeck();

        SetClickCardIndex();

        // Places the stock, foundations and waste slots for the saved handedness option before any
        // card is created.
        SwitchCardPos();

        _stageManager = GameObject.Find("StageManager").GetComponent<StageManager>();

        //분석기 데이터가 있으면 최우선 적응
        if (UnitySingleton<FirebaseDatabaseManager>.Instance._successGetFirebaseData)
        {
            // Remote coin values take priority when FirebaseDatabaseManager reports a successful
            // fetch; otherwise the defaults below apply.
            _coin1 = UnitySingleton<FirebaseDatabaseManager>.Instance._coin1;
            _coin2 = UnitySingleton<FirebaseDatabaseManager>.Instance._coin2;
            _coin3 = UnitySingleton<FirebaseDatabaseManager>.Instance._coin3;
            _coin4 = UnitySingleton<FirebaseDatabaseManager>.Instance._coin4;
            _coin5 = UnitySingleton<FirebaseDatabaseManager>.Instance._coin5;
        }
        else
        {
            //분석기 데이터가 없으면 기본
            _coin1 = 2;
            _coin2 = 5;
            _coin3 = 1;
            _coin4 = -3;
            _coin5 = 7;
        }

        _noMoreLabel = _newUITopPosTr.Find("nomorehint").GetComponent<UILabel>();

        // Fades out the tableau placeholders; GameStart fades them back in.
        SwitchKSpr(false);

        _tutorialManager = _transform.parent.Find("TutorialManager").GetComponent<TutorialManager>();
    }

    /// <summary>
    /// Flips the saved game mode between one-card and three-card draw and saves it; the new mode
    /// applies from the next deal.
    /// </summary>
    public void SetGameModeInfo()
    {
        switch (UnitySingleton<AppManager>.Instance.UserOption.game_mode)
        {
            case GameMode.One:
                UnitySingleton<AppManager>.Instance.SwitchGameMode(GameMode.Three);
                break;

            case GameMode.Three:
                UnitySingleton<AppManager>.Instance.SwitchGameMode(GameMode.One);
                break;
        }
        UnitySingleton<AppManager>.Instance.UserInfoSave();
    }

    #region NoMore

    /// <summary>
    /// 더이상 움직일 수 없을 경우 띄움
    /// </summary>
    public void ShowNoMoreHint()
    {
        // Stops an earlier run first, so repeated calls restart the fade instead of stacking
        // coroutines.
        if (_noMoreHintProc != null)
            StopCoroutine(_noMoreHintProc);
        _noMoreHintProc = NoMoreHintProc();
        StartCoroutine(_noMoreHintProc);
    }

    public void StopNoMoreHint()
    {
        // Does nothing when no fade is running, so the label keeps whatever state it has.
        if (_noMoreHintProc != null)
        {
            StopCoroutine(_noMoreHintProc);
            _noMoreHintProc = null;
            _noMoreLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Holds the label fully visible for one second, then fades it out over one second. Unscaled
    /// time keeps it running even when Time.timeScale is 0.
    /// </summary>
    private IEnumerator NoMoreHintProc()
    {
        _noMoreLabel.gameObject.SetActive(true);
        _noMoreLabel.alpha = 1f;
        float fs = 0f;
        while (fs < 1f)
        {
            fs += Time.unscaledDeltaTime;
            yield return null;
        }

        fs = 0f;
        while (fs < 1f)
        {
            fs += Time.unscaledDeltaTime;
            _noMoreLabel.alpha = Mathf.Lerp(1f, 0, fs);
            yield return null;
        }

        _noMoreLabel.gameObject.SetActive(false);
        _noMoreHintProc = null;
    }

    #endregion NoMore

    /// <summary>
    /// With now set, the tableau placeholders snap to fully shown or hidden; otherwise they fade
    /// through KsprAlphaProc.
    /// </summary>
    public void SwitchKSpr(bool value, bool now = false)
    {
        if (now)
        {
            float alpha = 0f;
            if (value == true)
                alpha = 1f;

            for (int i = 0; i < _cardBasePoses.Length; i++)
            {
                _kSpr[i].alpha = alpha;
            }
        }
        else
        {
            StartCoroutine(KsprAlphaProc(value));
        }
    }

    /// <summary>
    /// Fades all tableau placeholders between 0 and 1 at speed 8, which takes about 0.125 seconds,
    /// then sets the exact end value.
    /// </summary>
    private IEnumerator KsprAlphaProc(bool value)
    {
        float fs = 0f;
        float start = 0f, end = 1f;
        if (value)
        {
            start = 0f;
            end = 1f;
        }
        else
        {
            start = 1f;
            end = 0f;
        }

        while (fs < 1f)
        {
            fs += Time.deltaTime * 8f;

            for (int i = 0; i < _cardBasePoses.Length; i++)
            {
                _kSpr[i].alpha = Mathf.Lerp(start, end, fs);
            }
            yield return null;
        }
        for (int i = 0; i < _cardBasePoses.Length; i++)
        {
            _kSpr[i].alpha = end;
        }
    }

    /// <summary>
    /// False fades out every placeholder and the stock back through AllBackCardAlphaProc. True
    /// restores only the foundation placeholders and the stock back, at once; the tableau
    /// placeholders are left as they are.
    /// </summary>
    public void SwitchAllBackCardSpr(bool value)
    {
        if (!value)
        {
            StartCoroutine(AllBackCardAlphaProc());
        }
        else
        {
            for (int i = 0; i < _aSpr.Length; i++)
            {
                _aSpr[i].alpha = 1f;
            }
            _refreshSpr.alpha = 1f;
        }
    }

    /// <summary>
    /// Same 8x fade as KsprAlphaProc, applied to the tableau and foundation placeholders and the
    /// stock back together.
    /// </summary>
    private IEnumerator AllBackCardAlphaProc()
    {
        float fs = 0f;
        float start = 1f;
        float end = 0f;

        while (fs < 1f)
        {
            fs += Time.deltaTime * 8f;

            for (int i = 0; i < _kSpr.Length; i++)
            {
                _kSpr[i].alpha = Mathf.Lerp(start, end, fs);
            }

            for (int i = 0; i < _aSpr.Length; i++)
            {
                _aSpr[i].alpha = Mathf.Lerp(start, end, fs);
            }
            _refreshSpr.alpha = Mathf.Lerp(start, end, fs);

            yield return null;
        }

        for (int i = 0; i < _kSpr.Length; i++)
        {
            _kSpr[i].alpha = end;
        }

        for (int i = 0; i < _aSpr.Length; i++)
        {
            _aSpr[i].alpha = end;
        }
        _refreshSpr.alpha = end;
    }

    #region Menu

    /// <summary>
    /// Starts MenuAlphaProc; speed scales how fast the fade runs.
    /// </summary>
    public void MenuProc(bool value, float speed = 10f)
    {
        StartCoroutine(MenuAlphaProc(value, speed));
    }

    /// <summary>
    /// Always plays the hide-arrow clip. Only when value is false does it also fade the whole
    /// widget from 1 to 0, at about 1/speed seconds.
    /// </summary>
    private IEnumerator MenuAlphaProc(bool value, float spd)
    {
        _dropdownAni.Play(_dropAniName[1]);
        float fs = 0f;
        float speed = spd;
        float start = 1f;
        float end = 0f;
        if (!value)
        {
            while (fs < 1f)
            {
                fs += Time.deltaTime * speed;

                _widget.alpha = Mathf.Lerp(start, end, fs);

                yield return null;
            }
            _widget.alpha = end;
        }
    }

    #endregion Menu

    //고정 좌표의 카드 랜덤 데이터 구조 Ttpre
    private void LoadCompleteDeck()
    {
        // Clears both lists first, so calling this again replaces the deals instead of adding to
        // them.
        _oneCompleteDeckList.Clear();
        _threeCompleteDeckList.Clear();
        /////////
        _oneCardRandomIndex = UnityEngine.Random.Range(1, 51);

        _sb.Length = 0;
        // Random number from 1 to 50 chooses which one-card deck file is read.
        _sb.AppendFormat("Deck/OneCard/{0}", _oneCardRandomIndex);
        TextAsset text = Resources.Load(_sb.ToString(), typeof(TextAsset)) as TextAsset;

        // A file holds several deals separated by '@'. Newlines, carriage returns and tabs are
        // removed from each part before CompleteCardDeckList parses it.
        string[] textInfo = text.ToString().Split('@');
        CompleteCardDeckList cardGameData = new CompleteCardDeckList();
        for (int i = 0; i < textInfo.Length; i++)
        {
            _sb.Length = 0;
            _sb.Append(textInfo[i].Replace("\n", string.Empty).Replace("\r", string.Empty).Replace("\t", string.Empty));
            cardGameData = new CompleteCardDeckList(_sb);

            _oneCompleteDeckList.Add(cardGameData);
        }
        /////////
        _threeCardRandomIndex = UnityEngine.Random.Range(1, 51);

        _sb.Length = 0;
        _sb.AppendFormat("Deck/ThreeCard/{0}", _threeCardRandomIndex);
        // The three-card file is chosen and parsed the same way.
        text = Resources.Load(_sb.ToString(), typeof(TextAsset)) as TextAsset;

        textInfo = text.ToString().Split('@');
        for (int i = 0; i < textInfo.Length; i++)
        {
            _sb.Length = 0;
            _sb.Append(textInfo[i].Replace("\n", string.Empty).Replace("\r", string.Empty).Replace("\t", string.Empty));
            cardGameData = new CompleteCardDeckList(_sb);

            _threeCompleteDeckList.Add(cardGameData);
        }
        /////////
        _sb.Length = 0;
        _sb.Append("Deck/Tutorial/tutorial");
        text = Resources.Load(_sb.ToString(), typeof(TextAsset)) as TextAsset;

        textInfo = text.ToString().Split('@');
        // Every part is parsed, but each overwrites _tutorialDeck, so the tutorial deal ends as
        // the last part in the file.
        for (int i = 0; i < textInfo.Length; i++)
        {
            _sb.Length = 0;
            _sb.Append(textInfo[i].Replace("\n", string.Empty).Replace("\r", string.Empty).Replace("\t", string.Empty));
            _tutorialDeck = new CompleteCardDeckList(_sb);
        }
    }


    /// <summary>
    /// Builds the stock, foundation and tableau placeholder sprite names from one prefix:
    /// "{prefix}_Refresh", "{prefix}_A" and "{prefix}_K".
    /// </summary>
    public void SetFixedCardSpr()
    {
        int cardType = FastEnumConvert.ToInt32<int>(0);
        _sb.Length = 0;
        _sb.AppendFormat("{0}_Refresh", cardType);
        _refreshSpr.spriteName = _sb.ToString();

        _sb.Length = 0;
        _sb.AppendFormat("{0}_A", cardType);
        for (int i = 0; i < _aSpr.Length; i++)
        {
            _aSpr[i].spriteName = _sb.ToString();
        }

        _sb.Length = 0;
        _sb.AppendFormat("{0}_K", cardType);
        for (int i = 0; i < _kSpr.Length; i++)
        {
            _kSpr[i].spriteName = _sb.ToString();
        }
    }

    /// <summary>
    /// Turns off every card of the current game, disables saving and deletes the stored game. The
    /// card lists are left untouched until the next deal clears them.
    /// </summary>
    public void CardManagerInit()
    {
        for (int i = 0; i < _wholeCardList.Count; i++)
        {
            _wholeCardList[i].ObjectOff();
        }

        _stageManager.CanSaveGame(false);
        _stageManager._gameSaveData.DeleteData();

        SetHintPlay(false);
    }

    //이어하기를 
    public void LoadPreSavedGame()
    {
        // Resumes the stored game straight away; no ad is offered on this path.
        StartSavedGame();
    }

    /// <summary>
    /// Rebuilds a stored game from _stageManager._gameSaveData: the card objects, their parents,
    /// every zone list, the counters and the undo history. Saving stays enabled from the end of the
    /// rebuild.
    /// </summary>
    private void StartSavedGame()
    {
        UnitySingleton<TopUI>.Instance.SetCoinIcon(UICookingTower.Instance.IsExistNextRestaurant);
        _preShuffleFirstCard = null;
        SwitchKSpr(true);
        SetIsIngame(true);
        _isCardPushPullCount = 0;
        _isAutoCompleteBtnOn = false;
        UnitySingleton<SoundManager>.Instance.InitNoteClip();
        SetCardProcessing(false);
        SetClickCardIndex();

        _stageManager.SetGameGiveUp(false);

        #region CARD DATA REFRESH

        GameSaveData data = _stageManager._gameSaveData;
        // Every list is emptied before refilling, because the rebuild adds to the lists instead of
        // assigning them.
        _wholeCardList.Clear();
        _appear1Card = null;
        _appear2Card = null;
        _appear3Card.Clear();
        _wholeCardList.Clear();
        _appearCardList.Clear();
        _upCardBaseList.Clear();
        _cardBaseList.Clear();
        _randomList.Clear();
        _heartList.Clear();
        _diamondList.Clear();
        _spadeList.Clear();
        _cloverList.Clear();
        _moveInfoStack.Clear();
        for (int i = 0; i < _lineCardList.Length; i++)
        {
            _lineCardList[i].Clear();
        }
        for (int i = 0; i < _resultCardList.Length; i++)
        {
            _resultCardList[i].Clear();
        }

        _moveCount = data._moveCount;

        //카드 리스트 삽입
        CCard card = null;
        // Takes all 52 cards from the pool in saved order and applies their stored data, so
        // _wholeCardList[i] matches data._wholeCardInfo[i].
        for (int i = 0; i < _cardCount; i++)
        {
            SAVE_CARD_INFO cardInfo = data._wholeCardInfo[i];
            card = (CCard)UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.CARD);
            card.SetSavedData(cardInfo);
            _wholeCardList.Add(card);
        }

        //카드의 위치 재조정
        for (int i = 0; i < _cardCount; i++)
        {
            SAVE_CARD_INFO kindCardInfo = data._wholeCardInfo[i];
            card = _wholeCardList[i];

            // A parent is found by a linear search for its _index, so relinking all 52 cards costs
            // up to 52x52 comparisons. -1 means the card has no card parent.
            if (kindCardInfo._parentCardIndex != -1)
            {
                for (int j = 0; j < _wholeCardList.Count; j++)
                {
                    if (_wholeCardList[j]._index == kindCardInfo._parentCardIndex)
                    {
                        card.SetParent(_wholeCardList[j], true);
                        break;
                    }
                }
            }

            // Cards lying directly on a tableau or foundation anchor are attached to that anchor
            // instead; NONE skips the step.
            if (kindCardInfo._basePosLine != CARD_LINE.NONE)
            {
                card.SetParent(_botBase[FastEnumConvert.ToInt32<CARD_LINE>(kindCardInfo._basePosLine)], CARD_POSITION.BOTTOM, true);
            }

            if (kindCardInfo._resultPosLine != CARD_LINE.NONE)
            {
                card.SetParent(_upBase[FastEnumConvert.ToInt32<CARD_LINE>(kindCardInfo._resultPosLine)], CARD_POSITION.RESULT, true);
            }
            _wholeCardList[i] = card;
        }

        // Stock cards are listed in saved order, which the draw logic depends on, and start at the
        // stock position.
        for (int i = 0; i < data._appearCardList.Count; i++)
        {
            for (int j = 0; j < _wholeCardList.Count; j++)
            {
                if (data._appearCardList[i] == _wholeCardList[j]._index)
                {
                    _wholeCardList[j]._transform.position = _backCardPos.position;
                    _appearCardList.Add(_wholeCardList[j]);
                    break;
                }
            }
        }

        for (int i = 0; i < data._upCardBaseList.Count; i++)
        {
            for (int j = 0; j < _wholeCardList.Count; j++)
            {
                if (data._upCardBaseList[i] == _wholeCardList[j]._index)
                {
                    _upCardBaseList.Add(_wholeCardList[j]);
                    break;
                }
            }
        }

        for (int i = 0; i < data._cardBaseList.Count; i++)
        {
            for (int j = 0; j < _wholeCardList.Count; j++)
            {
                if (data._cardBaseList[i] == _wholeCardList[j]._index)
                {
                    _cardBaseList.Add(_wholeCardList[j]);
                    break;
                }
            }
        }
        //move Stack
        for (int i = 0; i < data._moveInfoStack.Count; i++)
        {
            _moveInfoStack.Push(data._moveInfoStack[i]);
        }

        //어피어 설정
        if (data._appear1Card != -1)
        {
            for (int i = 0; i < _wholeCardList.Count; i++)
            {
                if (data._appear1Card == _wholeCardList[i]._index)
                {
                    _wholeCardList[i]._transform.position = _appearCardPoses[0].position;
                    _appear1Card = _wholeCardList[i];
                }
            }
        }
        if (data._appear2Card != -1)
        {
            for (int i = 0; i < _wholeCardList.Count; i++)
            {
                if (data._appear2Card == _wholeCardList[i]._index)
                {
                    _wholeCardList[i]._transform.position = _appearCardPoses[1].position;
                    _appear2Card = _wholeCardList[i];
                }
            }
        }
        // Pushed in saved order, so the last saved entry ends on top of the third-slot stack.
        for (int i = 0; i < data._appear3Card.Count; i++)
        {
            for (int j = 0; j < _wholeCardList.Count; j++)
            {
                if (data._appear3Card[i] == _wholeCardList[j]._index)
                {
                    _wholeCardList[j]._transform.position = _appearCardPoses[2].position;
                    _appear3Card.Push(_wholeCardList[j]);
                    break;
                }
            }
        }
        //lineCardList
        for (int i = 0; i < data._lineCardList.Length; i++)
        {
            for (int j = 0; j < data._lineCardList[i].Count; j++)
            {
                for (int k = 0; k < _wholeCardList.Count; k++)
                {
                    if (_wholeCardList[k]._index == data._lineCardList[i][j])
                    {
                        _lineCardList[i].Add(_wholeCardList[k]);
                        break;
                    }
                }
            }
        }
        //resultCardList
        for (int i = 0; i < data._resultCardList.Length; i++)
        {
            for (int j = 0; j < data._resultCardList[i].Count; j++)
            {
                for (int k = 0; k < _wholeCardList.Count; k++)
                {
                    if (_wholeCardList[k]._index == data._resultCardList[i][j])
                    {
                        _resultCardList[i].Add(_wholeCardList[k]);
                        break;
                    }
                }
            }
        }

        //그 외
        _reTryCardInfo = data._retryData;
        _isMoveOneMoreCard = data._isMoveOneMoreCard;
        //각 라인당 카드 갯수
        _cardLineCount = data._cardLineCount;
        //클리어 체크
        _gameClear = data._gameClear;
        _isReleaseAllCombo = false;
        _canAutoCheckClick = true;
        _canAppearCard = true;
        // Unlike a fresh deal, a resumed game accepts input at once, because no deal animation
        // runs.
        SetCanCardClick(true);
        //3장 추출시 추출된 숫자
        _appearThreeCardCount = data._appearThreeCardCount;
        //빽키로 갈 수 있는 카운트
        _canUndoCount = data._canUndoCount;
        _currentAppearIndex = data._currentAppearIndex;
        //현재 클릭된 카드
        _currentClickCardIndex = data._currentClickCardIndex;
        //바닥 7줄 Collider
        for (int i = 0; i < _botBase.Length; i++)
        {
            // Restores which empty tableau anchors accept drops; each entry matches _botBase by
            // index.
            _botBase[i].SwitchCollider(data._botBaseCollider[i]);
        }
        //셔플횟수
        _clickShuffleCount = data._clickShuffleCount;

        #endregion

        _stageManager.CanSaveGame(true);
        // A game saved after it could already auto-complete asks the question again on resume. Ok
        // runs the auto-finish and Cancel shows the manual button.
        if (_gameClear && AutoCompleteCheck())
        {
            _gameClear = true;
            _stageManager.InitCombo();
            UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.OkCancel);
            popup.popupTween = UIPopupTween.Tween;
            popup.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
            popup.PopupText = UnitySingleton<DataManager>.Instance.GetGameText("autocomplete");
            popup.onPopupMessage = delegate (UIPopupBase popupBase)
            {
                if (popupBase.popupParam.msg == UIPopupMsg.Ok)
                {
                    OkAutoComplete(true);
                }
                else if (popupBase.popupParam.msg == UIPopupMsg.Cancel)
                {
                    NoAutoComplete(true);
                }
                UIPopupBase.Pop(popupBase);
            };
        }
    }

    public void ReStart()
    {
        // Reports a new-game event, then follows the same path as a normal start.
        UnitySingleton<AdjustManager>.Instance.SendEvent(ADJUST_EVENT.NEW_GAME, 0);
        GameStart(true);
    }

    public void CardRemove()
    {
        // Turns off every card of the current game without clearing the lists.
        for (int i = 0; i < _wholeCardList.Count; i++)
        {
            _wholeCardList[i].ObjectOff();
        }
    }

    //게임 시작
    public void GameStart(bool isRestart = false)
    {
        // Mission progress is saved first. Saving is then disabled and the old save deleted, so a
        // stale game cannot be resumed while the new deal is built.
        _appManager.UserDailyMission.UpdateDailyMission2(0, 1, 0, 0, 0, 0, 0, 0, 0);
        _appManager.UserInfoSave();
        if (UnitySingleton<AppManager>.Instance.UserPlay.tutorialIndex == 0)
        {
            _tutorialComboCard = true;
        }
        _stageManager.CanSaveGame(false);
        _stageManager._gameSaveData.DeleteData();

        _preShuffleFirstCard = null;
        SwitchKSpr(true);

        _isRestart = isRestart;
        _comboCardList.Clear();

        // The deal waits until the full-screen ad, if one is shown, has closed.
        StartCoroutine(FullAdShow(GameStartCallBack));
    }

    /// <summary>
    /// Resets the round state, picks or generates a deal, builds the tableau and stock, stores the
    /// layout for retry, and starts the deal animation.
    /// </summary>
    private void GameStartCallBack()
    {
        UnitySingleton<TopUI>.Instance.SetCoinIcon(UICookingTower.Instance.IsExistNextRestaurant);
        SetIsIngame(true);
        _isAutoCompleteBtnOn = false;
        _isAutoCompleteYes = false;
        _currentClickCardIndex = 0;
        _moveCount = 0;
        _clickShuffleCount = 0;
        _isCardPushPullCount = 0;
        // Stays true until CardBotAppearProc finishes dealing.
        _isCardShuffle = true;
        UnitySingleton<SoundManager>.Instance.InitNoteClip();
        // Blocks card handling until CardBotAppearProc clears it after the last card lands.
        SetCardProcessing(true);
        SetClickCardIndex();
        //클릭된 힌트 카드가 있으면 자동 Off
        _isHIntPlay = false;
        _stageManager.InitShareClick();

        ///////체크
        UnitySingleton<TopUI>.Instance.InitTime();
        _stageManager.InitGameVariable();
        UnitySingleton<TopUI>.Instance.RefreshComboLabel();
        ///////체크
        _gameClear = false;
        _isReleaseAllCombo = false;
        _canAutoCheckClick = _canAppearCard = true;
        _currentAppearIndex = _canUndoCount = _appearThreeCardCount = 0;

        // The old cards must be turned off before _wholeCardList is cleared below, because that
        // list is the only reference to them here.
        for (int i = 0; i < _wholeCardList.Count; i++)
        {
            _wholeCardList[i].ObjectOff();
        }

        #region LIST RESET

        _upLineCardList.Clear();
        _bottomLineCardList.Clear();
        _shuffleList.Clear();
        _appear1Card = null;
        _appear2Card = null;
        _appear3Card.Clear();
        _wholeCardList.Clear();
        _appearCardList.Clear();
        _upCardBaseList.Clear();
        _cardBaseList.Clear();
        _randomList.Clear();
        _heartList.Clear();
        _diamondList.Clear();
        _spadeList.Clear();
        _cloverList.Clear();
        _moveInfoStack.Clear();
        _reTryCardInfo.Clear();
        _isMoveOneMoreCard.Clear();
        // Starts the first stock pass with a counter of zero; MoveCheckCardList increments it for
        // each waste card played.
        _isMoveOneMoreCard.Add(0);

        for (int i = 0; i < _lineCardList.Length; i++)
        {
            _lineCardList[i].Clear();
        }
        for (int i = 0; i < _resultCardList.Length; i++)
        {
            _resultCardList[i].Clear();
        }
        #endregion

        #region JOKER SETTINGS

        // All foundations start empty, so they accept drops. Tableau anchors start closed, because
        // every line gets cards; CardLineCalc opens one when its line empties.
        for (int i = 0; i < _upBase.Length; i++)
        {
            _upBase[i].SwitchCollider(true);
            _upBase[i].Init();
        }

        for (int i = 0; i < _botBase.Length; i++)
        {
            _botBase[i].SwitchCollider(false);
        }
        #endregion

        // A prebuilt deal is used while the current mode's list still has entries; once it runs
        // out the random deal below is used.
        bool isCompleteDeck = false;
        switch (_appManager.UserOption.game_mode)
        {
            case GameMode.One:
                if (_oneCompleteDeckList.Count > 0)
                    isCompleteDeck = true;
                break;

            case GameMode.Three:
                if (_threeCompleteDeckList.Count > 0)
                    isCompleteDeck = true;
                break;
        }

        if (isCompleteDeck)
        {
            int randomIndex = 0;
            CCard card = null;
            int completeDataIndex = 0;
            CompleteCardDeckList completeData = new CompleteCardDeckList();
            switch (_appManager.UserOption.game_mode)
            {
                case GameMode.One:
                    // One-card mode uses the tutorial deal while the tutorial index is 0;
                    // three-card mode does not check the tutorial.
                    if (_appManager.UserPlay.tutorialIndex == 0)
                    {
                        completeData = _tutorialDeck;
                    }
                    else
                    {
                        // Random.Range(0, Count) picks a valid index, and RemoveAt keeps the same
                        // deal from being chosen twice this session.
                        _oneCardGameNumber = randomIndex = UnityEngine.Random.Range(0, _oneCompleteDeckList.Count);
                        completeData = _oneCompleteDeckList[randomIndex];
                        _oneCompleteDeckList.RemoveAt(randomIndex);
                    }
                    break;

                case GameMode.Three:
                    _threeCardGameNumber = randomIndex = UnityEngine.Random.Range(0, _threeCompleteDeckList.Count);
                    completeData = _threeCompleteDeckList[randomIndex];
                    _threeCompleteDeckList.RemoveAt(randomIndex);
                    break;
            }
            _cardLineCount = new int[7] { 0, 0, 0, 0, 0, 0, 0 };

            // Deals row by row: row i gives one card to each line i..6, so 28 cards are created
            // and _cardLineCount ends as {1,2,3,4,5,6,7}. completeDataIndex is both the card's
            // _index and its position in the deck data.
            for (int i = 0; i < 7; i++)
            {
                for (int j = i; j < 7; j++)
                {
                    _cardLineCount[j]++;
                    card = (CCard)UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.CARD);
                    card.SetPosition(_cardBasePoses[j].localPosition, completeDataIndex, completeData._dataList[completeDataIndex]._cardNum, completeData._dataList[completeDataIndex]._poolName);
                    _cardBaseList.Add(card);
                    _wholeCardList.Add(card);
                    completeDataIndex++;
                }
            }

            int baseCount = 7;
            int n = 0;
            for (int base1 = 0; base1 < 7; base1++)
            {
                for (int line = base1; line < 7; line++)
                {
                    card = _cardBaseList[n];
                    if (base1 < _cardLineCount[line] - 1)
                    {
                        card.SetStatus(CARD_STATUS.BACK, CARD_POSITION.BOTTOM, (CARD_LINE)line, false);
                        card.SetActiveCard(false);
                        card.SetDepth(card._depth, true);
                    }

                    else
                    {
                        card.SetStatus(CARD_STATUS.FRONT, CARD_POSITION.BOTTOM, (CARD_LINE)line, false);
                        card.SetActiveCard(true);
                        card.SetDepth(card._depth, true);
                    }

                    if (base1 > 0)
                    {
                        card.SetStartGameParent(_cardBaseList[n - baseCount]);
                    }
                    else
                    {
                        card.SetStartGameParent(_botBase[line]);
                    }

                    _lineCardList[line].Add(card);
                    n++;
                }
                baseCount--;
            }

            // The remaining 24 deck entries become the face-down stock with _index 28..51. Depth
            // rises with list position, so the last card, which is drawn first, is on top.
            for (int i = 0; i < _appearCardCount; i++)
            {
                card = (CCard)UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.CARD);
                card.SetPosition(_backCardPos.localPosition, completeDataIndex, completeData._dataList[completeDataIndex]._cardNum, completeData._dataList[completeDataIndex]._poolName);
                card.SetStatus(CARD_STATUS.BACK, CARD_POSITION.TOP, false, false, CARD_LINE.ONE);
                card.SetActiveCard(false);
                card.SetDepth((i + 1) * _cardAddDepth);
                _appearCardList.Add(card);
                _wholeCardList.Add(card);
                completeDataIndex++;
            }

        }
        else
        {
            // Random deal: _randomList picks the suit, weighted by how many cards of each suit
            // remain, and the suit list picks the rank, so each suit gives exactly 13 cards.
            for (int i = 0; i < _cardCount; i++)
            {
                _randomList.Add(i);
            }
            for (int i = 0; i < _oneKindCardCount; i++)
            {
                _heartList.Add(i);
                _diamondList.Add(i);
                _spadeList.Add(i);
                _cloverList.Add(i);
            }

            //기본 7줄 생성
            int randomList = 0;
            int randomListRemove = 0;
            CCard card = null;
            POOL_NAME poolName = POOL_NAME.HEART;
            int n = 0;
            int temp1 = 0;
            _cardLineCount = new int[7] { 0, 0, 0, 0, 0, 0, 0 };

            for (int i = 0; i < 7; i++)
            {
                for (int j = i; j < 7; j++)
                {
                    _cardLineCount[j]++;
                    // A preset card replaces the draw at its slot and takes card number 1; the
                    // random pools are not touched for it.
                    if (_xA == j && _yA == i && null != _aCard)
                    {
                        randomListRemove = 0;
                        card = _aCard;
                        poolName = _aCardPoolName;
                    }
                    else
                    {
                        randomList = UnityEngine.Random.Range(0, _randomList.Count);
                        // Value / 13 maps the suit: 0 heart, 1 spade, 2 diamond, 3 clover. For
                        // example value 30 gives 2, a diamond.
                        switch (_randomList[randomList] / _oneKindCardCount)
                        {
                            case 0:
                                poolName = POOL_NAME.HEART;
                                temp1 = UnityEngine.Random.Range(0, _heartList.Count);
                                randomListRemove = _heartList[temp1];
                                _heartList.RemoveAt(temp1);
                                break;
                            case 1:
                                poolName = POOL_NAME.SPADE;
                                temp1 = UnityEngine.Random.Range(0, _spadeList.Count);
                                randomListRemove = _spadeList[temp1];
                                _spadeList.RemoveAt(temp1);
                                break;
                            case 2:
                                poolName = POOL_NAME.DIAMOND;
                                temp1 = UnityEngine.Random.Range(0, _diamondList.Count);
                                randomListRemove = _diamondList[temp1];
                                _diamondList.RemoveAt(temp1);
                                break;
                            case 3:
                                poolName = POOL_NAME.CLOVER;
                                temp1 = UnityEngine.Random.Range(0, _cloverList.Count);
                                randomListRemove = _cloverList[temp1];
                                _cloverList.RemoveAt(temp1);
                                break;
                        }
                        card = (CCard)UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.CARD);
                        _randomList.RemoveAt(randomList);
                    }

                    // The drawn rank 0..12 becomes card number 1..13, and n becomes the card's
                    // _index.
                    card.SetPosition(_cardBasePoses[j].localPosition, n, randomListRemove + 1, poolName);
                    _cardBaseList.Add(card);
                    _wholeCardList.Add(card);
                    n++;
                }
            }

            // Same face-up and parent pass as the prebuilt branch, with randomList reused as the
            // running card position.
            int baseCount = 7;
            randomList = 0;
            for (int base1 = 0; base1 < 7; base1++)
            {
                for (int line = base1; line < 7; line++)
                {
                    card = _cardBaseList[randomList];
                    if (base1 < _cardLineCount[line] - 1)
                    {
                        card.SetStatus(CARD_STATUS.BACK, CARD_POSITION.BOTTOM, (CARD_LINE)line, false);
                        card.SetActiveCard(false);
                        card.SetDepth(card._depth, true);
                    }

                    else
                    {
                        card.SetStatus(CARD_STATUS.FRONT, CARD_POSITION.BOTTOM, (CARD_LINE)line, false);
                        card.SetActiveCard(true);
                        card.SetDepth(card._depth, true);
                    }


                    if (base1 > 0)
                    {
                        card.SetStartGameParent(_cardBaseList[randomList - baseCount]);
                    }
                    else
                    {
                        card.SetStartGameParent(_botBase[line]);
                    }


                    _lineCardList[line].Add(card);
                    randomList++;

                }
                baseCount--;
            }

            //기본 어피어 카드 셋팅 개수
            bool tempCheck = false;
            // Fills the 24 stock cards. A position listed in _xC takes that preset card with
            // number 13; otherwise _xB with a non-null _bCard gives number 1; otherwise the card
            // is drawn from the random pools.
            for (int i = 0; i < _appearCardCount; i++)
            {
                tempCheck = false;
                for (int j = 0; j < _xC.Count; j++)
                {
                    if (i == _xC[j])
                    {
                        randomListRemove = 12;
                        card = _cCard[j];
                        poolName = _cCardPoolName[j];
                        tempCheck = true;
                        break;
                    }
                }
                if (!tempCheck)
                {
                    if (i == _xB && null != _bCard)
                    {
                        randomListRemove = 0;
                        card = _bCard;
                        poolName = _bCardPoolName;
                    }
                    else
                    {
                        randomList = UnityEngine.Random.Range(0, _randomList.Count);
                        switch (_randomList[randomList] / _oneKindCardCount)
                        {
                            case 0:
                                poolName = POOL_NAME.HEART;
                                temp1 = UnityEngine.Random.Range(0, _heartList.Count);
                                randomListRemove = _heartList[temp1];
                                _heartList.RemoveAt(temp1);
                                break;
                            case 1:
                                poolName = POOL_NAME.SPADE;
                                temp1 = UnityEngine.Random.Range(0, _spadeList.Count);
                                randomListRemove = _spadeList[temp1];
                                _spadeList.RemoveAt(temp1);
                                break;
                            case 2:
                                poolName = POOL_NAME.DIAMOND;
                                temp1 = UnityEngine.Random.Range(0, _diamondList.Count);
                                randomListRemove = _diamondList[temp1];
                                _diamondList.RemoveAt(temp1);
                                break;
                            case 3:
                                poolName = POOL_NAME.CLOVER;
                                temp1 = UnityEngine.Random.Range(0, _cloverList.Count);
                                randomListRemove = _cloverList[temp1];
                                _cloverList.RemoveAt(temp1);
                                break;
                        }
                        card = (CCard)UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.CARD);
                        _randomList.RemoveAt(randomList);
                    }
                }


                // n keeps counting from 28, so stock cards get _index 28..51 as in the prebuilt
                // branch.
                card.SetPosition(_backCardPos.localPosition, n, randomListRemove + 1, poolName);
                card.SetStatus(CARD_STATUS.BACK, CARD_POSITION.TOP, false, false, CARD_LINE.ONE);
                card.SetActiveCard(false);
                card.SetDepth((i + 1) * _cardAddDepth);
                _appearCardList.Add(card);
                _wholeCardList.Add(card);
                n++;
            }
        }

        #region SAVE
        // Records this deal so ReTry can rebuild it exactly.
        SaveRetryInfo();
        #endregion SAVE

        //초기화
        _aCard = null;
        // Preset cards apply to one deal only.
        _xA = _yA = 0;
        _bCard = null;
        _xB = 0;
        _yB = 0;
        _cCard.Clear();
        _xC.Clear();
        //초기화


        StartCoroutine("CardBotAppearProc");
    }

    /// <summary>
    /// Returns true as soon as any line top is an ace, or another line top of the opposite colour
    /// is one lower than it, or a stock card is an ace or such a card. In three-card mode only
    /// stock indexes divisible by 3 are compared.
    /// </summary>
    private bool CardCompletePossible()
    {
        CCard CmpCard = null;
        CCard CmpCheck = null;
        bool _isPossible = false;
        for (int i = 0; i < 7; i++)
        {
            CmpCard = _lineCardList[i][_lineCardList[i].Count - 1];

            if (CmpCard._cardNum == 1)
            {
                return true;
            }

            for (int j = 0; j < 7; j++)
            {
                if (i == j) continue;
                CmpCheck = _lineCardList[j][_lineCardList[j].Count - 1];

                if (CheckValidCardPattern(CmpCard._poolName, CmpCheck._poolName))
                {
                    if (CmpCheck._cardNum == CmpCard._cardNum - 1)
                        return true;
                }
                else continue;
            }

            for (int k = _appearCardList.Count - 1; k >= 0; k--)
            {
                CmpCheck = _appearCardList[k];

                if (CmpCheck._cardNum == 1)
                {
                    return true;
                }

                bool _isConfirm = false;
                switch (_appManager.UserOption.game_mode)
                {
                    case GameMode.One:
                        _isConfirm = true;
                        break;

                    case GameMode.Three:
                        if (k % 3 == 0)
                            _isConfirm = true;
                        break;
                }

                if (_isConfirm)
                {
                    if (CheckValidCardPattern(CmpCard._poolName, CmpCheck._poolName))
                    {
                        if (CmpCheck._cardNum == CmpCard._cardNum - 1)
                            return true;
                    }
                }
                else continue;

            }
        }

        return _isPossible;
    }

    /// <summary>
    /// Stores each tableau card in the same row-by-row order the deal used, with its parent card
    /// index for rows above 0 or its anchor line for row 0, then every stock card in list order.
    /// </summary>
    private void SaveRetryInfo()
    {
        CCard card = null;
        int x = 0;
        for (int i = 0; i < 7; i++)
        {
            for (int j = i; j < 7; j++)
            {
                RETRY_INFO info = new RETRY_INFO();
                card = _cardBaseList[x];
                info._index = card._index;
                info._cardLine = card._cardLine;
                info._cardNum = card._cardNum;
                info._depth = card._depth;
                info._poolName = card._poolName;
                info._position = card._position;
                info._status = card._status;
                if (i > 0)
                {
                    // -1 in the unused field tells RetryCallBack which kind of parent to restore.
                    info._parent = card._parentCard._index;
                    info._parentBase = -1;
                }
                else
                {
                    info._parentBase = j;
                    info._parent = -1;
                }

                _reTryCardInfo.Add(info);
                x++;
            }
        }

        for (int i = 0; i < _appearCardList.Count; i++)
        {
            card = _appearCardList[i];
            RETRY_INFO info = new RETRY_INFO();
            info._index = card._index;
            info._cardLine = card._cardLine;
            info._cardNum = card._cardNum;
            info._depth = card._depth;
            info._poolName = card._poolName;
            info._position = card._position;
            info._status = card._status;
            _reTryCardInfo.Add(info);
        }
    }

    /// <summary>
    /// Looks for a card with number CardNum and the opposite colour to poolName. It returns null
    /// when CardNum is below 1 and otherwise checks tableau rows below height, then the stock.
    /// </summary>
    private CCard GetChangeCard_OneMinus(int CardNum, POOL_NAME poolName, int height)
    {
        if (CardNum < 1)
            return null;

        int index = 5;
        for (int i = 6; i > 0; i--)
        {
            if (i >= height) continue;
            for (int j = 6; j > index; j--)
            {
                _shuffleDesc = _lineCardList[j][i];
                if (_shuffleDesc._cardNum == CardNum)
                {
                    if (CheckValidCardPattern(poolName, _shuffleDesc._poolName))
                    {

                        return _shuffleDesc;
                    }
                }

            }
            index--;
        }

        for (int i = 0; i < _appearCardList.Count; i++)
        {
            _shuffleDesc = _appearCardList[i];
            if (_shuffleDesc._cardNum == CardNum && _shuffleDesc._cardNum == CardNum)
            {
                if (CheckValidCardPattern(poolName, _shuffleDesc._poolName))
                {
                    return _shuffleDesc;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first tableau card, then the first stock card, whose number and suit both match,
    /// or null.
    /// </summary>
    private CCard GetChangeCard_UpNumbe(int CardNum, POOL_NAME poolName)
    {
        for (int i = 0; i < _lineCardList.Length; i++)
        {
            for (int j = 0; j < _lineCardList[i].Count; j++)
            {
                _shuffleDesc = _lineCardList[i][j];
                if (_shuffleDesc._cardNum == CardNum && _shuffleDesc._poolName == poolName)
                    return _shuffleDesc;
            }
        }

        for (int i = 0; i < _appearCardList.Count; i++)
        {
            _shuffleDesc = _appearCardList[i];
            if (_shuffleDesc._cardNum == CardNum && _shuffleDesc._poolName == poolName)
                return _shuffleDesc;

        }
        return null;
    }

    /// <summary>
    /// Returns the first tableau card, then stock card, with a number of at least CardNum whose
    /// _index is not in _changeIndex, or null.
    /// </summary>
    private CCard GetChangeCard_UpNumber(int CardNum)
    {
        for (int i = 0; i < _lineCardList.Length; i++)
        {
            for (int j = 0; j < _lineCardList[i].Count; j++)
            {
                _shuffleDesc = _lineCardList[i][j];
                if (_shuffleDesc._cardNum >= CardNum && !_changeIndex.Contains(_shuffleDesc._index))
                    return _shuffleDesc;
            }
        }

        for (int i = 0; i < _appearCardList.Count; i++)
        {
            _shuffleDesc = _appearCardList[i];
            if (_shuffleDesc._cardNum >= CardNum && !_changeIndex.Contains(_shuffleDesc._index))
                return _shuffleDesc;
        }
        return null;
    }

    //하단 카드들 나타남
    private IEnumerator CardBotAppearProc()
    {
        _firstCardEventCount = 0;
        SetCanCardClick(false);
        CCard card = null;
        int index = 0;
        for (int i = 0; i < _cardBaseList.Count; i++)
        {
            card = _cardBaseList[i];
            card.StartCoroutine(card.CardFirstEvent());
            while (index < 3)
            {
                index++;
                yield return null;
            }
            index = 0;
        }
        yield return null;

        if (_isRestart)
        {
            UnitySingleton<UIWinningStreak>.Instance.OnWinningStreakObj();
        }

        // If fewer than 28 reports ever arrive, this loop keeps waiting and the game stays locked.
        while (_firstCardEventCount < _firstBottomCardCount)
        {
            yield return null;
        }

        _stageManager.SetStartTime();
        SetCanCardClick(true);
        #region TARGET GAME
        _isCardShuffle = false;
        #endregion
        _stageManager.SetGameGiveUp(false);
        _stageManager.CanSaveGame(true);
        _appManager.SetTotalGameCount();
        _appManager.UserInfoSave();
        SetCardProcessing(false);

        // During the tutorial, saving is turned off again until TutorialEnd turns it back on.
        if (UnitySingleton<AppManager>.Instance.UserPlay.tutorialIndex == 0)
        {
            _stageManager.CanSaveGame(false);
            _tutorialManager.Init();
            _stageManager.SetTutorialPopupOn(true);
        }
    }

    public void TutorialEnd()
    {
        _stageManager.CanSaveGame(true);
        _stageManager.SetTutorialPopupOn(false);
    }

    /// <summary>
    /// The callback runs whether or not an ad appears. The game counter is zeroed only when
    /// ShowFullBanner succeeds, so a failed show retries at the next game.
    /// </summary>
    private IEnumerator FullAdShow(EventDelegate.Callback callback)
    {
        if (CheckFullBanner())
        {
            if (UnitySingleton<AdsManager>.Instance.ShowFullBanner())
            {
                while (UnitySingleton<AdsManager>.Instance._isFullBannerShow)
                {
                    yield return null;
                }
                //성공으로 나왔으면 레벨전은 CHK 0
                _checkGameCountForFullBanner = 0;
            }
        }
        callback();
    }

    #region 광고2 (A 3개 배치와 전면광고)

    /// <summary>
    /// Counts games while online and returns true once the count reaches a remote threshold chosen
    /// by the highest unlocked store: 1 uses entry 0, 2 uses entry 1, anything else entry 2. With a
    /// threshold of 3 the results run false, false, true.
    /// </summary>
    private bool CheckFullBanner()
    {
        // Offline calls return before counting, so games played without a connection do not add to
        // the count.
        if (!AppManager.IsNetworkConnected())
            return false;

        _checkGameCountForFullBanner++;
        int checkCount = 0;
        switch (UnitySingleton<DataManager>.Instance.GetCookStoreUnlockMaxID())
        {
            case 1:
                checkCount = UnitySingleton<FirebaseDatabaseManager>.Instance._gameCountFullBanner[0];
                break;
            case 2:
                checkCount = UnitySingleton<FirebaseDatabaseManager>.Instance._gameCountFullBanner[1];
                break;
            default:
                checkCount = UnitySingleton<FirebaseDatabaseManager>.Instance._gameCountFullBanner[2];
                break;
        }
        if (_checkGameCountForFullBanner >= checkCount)
            return true;
        return false;
    }

    #endregion 광고2 (A 3개 배치와 전면광고)

    public void ReTry()
    {
        // The current game is saved first; then the retry is reported and the optional ad shown.
        _stageManager._gameSaveData.SaveGamePlayData();
        UnitySingleton<AdjustManager>.Instance.SendEvent(ADJUST_EVENT.GAME_RETRY, 0);
        StartCoroutine(FullAdShow(RetryCallBack));
    }

    /// <summary>
    /// Redeals the exact layout stored in _reTryCardInfo. It follows GameStartCallBack but leaves
    /// the stored layout, the random pools and the current deal untouched.
    /// </summary>
    private void RetryCallBack()
    {
        _appManager.UserDailyMission.UpdateDailyMission2(0, 1, 0, 0, 0, 0, 0, 0, 0);
        _appManager.UserInfoSave();
        _stageManager.CanSaveGame(false);

        UnitySingleton<TopUI>.Instance.SetCoinIcon(UICookingTower.Instance.IsExistNextRestaurant);
        _preShuffleFirstCard = null;
        SetIsIngame(true);
        _comboCardList.Clear();
        _currentClickCardIndex = 0;
        _isAutoCompleteYes = false;
        _isAutoCompleteBtnOn = false;
        _moveCount = 0;
        _isCardPushPullCount = 0;
        _clickShuffleCount = 0;
        _isCardShuffle = true;
        UnitySingleton<SoundManager>.Instance.InitNoteClip();
        SetCardProcessing(true);
        SetClickCardIndex();
        //클릭된 힌트 카드가 있으면 자동 Off
        _isHIntPlay = false;
        _stageManager.InitShareClick();

        ///////체크
        UnitySingleton<TopUI>.Instance.InitTime();
        _stageManager.InitGameVariable();
        UnitySingleton<TopUI>.Instance.RefreshComboLabel();
        ///////체크
        _gameClear = false;
        _isReleaseAllCombo = false;
        _canAutoCheckClick = _canAppearCard = true;
        _currentAppearIndex = _canUndoCount = _appearThreeCardCount = 0;

        for (int i = 0; i < _wholeCardList.Count; i++)
        {
            _wholeCardList[i].ObjectOff();
        }

        #region LIST RESET

        _upLineCardList.Clear();
        _bottomLineCardList.Clear();
        _shuffleList.Clear();
        _appear1Card = null;
        _appear2Card = null;
        _appear3Card.Clear();
        _wholeCardList.Clear();
        _appearCardList.Clear();
        _upCardBaseList.Clear();
        _cardBaseList.Clear();
        _moveInfoStack.Clear();
        _isMoveOneMoreCard.Clear();
        _isMoveOneMoreCard.Add(0);

        // The line counts are set to {1..7} directly, because the redeal always restores the
        // standard 28-card tableau.
        _cardLineCount = new int[7] { 0, 0, 0, 0, 0, 0, 0 };
        for (int i = 0; i < _cardLineCount.Length; i++)
        {
            _cardLineCount[i] = i + 1;
        }

        for (int i = 0; i < _lineCardList.Length; i++)
        {
            _lineCardList[i].Clear();
        }
        for (int i = 0; i < _resultCardList.Length; i++)
        {
            _resultCardList[i].Clear();
        }
        #endregion

        #region JOKER SETTINGS

        for (int i = 0; i < _upBase.Length; i++)
        {
            _upBase[i].SwitchCollider(true);
            _upBase[i].Init();
        }

        for (int i = 0; i < _botBase.Length; i++)
        {
            _botBase[i].SwitchCollider(false);
        }
        #endregion

        #region SAME CARD
        // retryIndex follows the same row-by-row order SaveRetryInfo used. j == i is the last card
        // dealt to line i, its top card, so only that card is made active.
        int retryIndex = 0;
        for (int i = 0; i < 7; i++)
        {
            for (int j = i; j < 7; j++)
            {
                CCard card;
                RETRY_INFO info = _reTryCardInfo[retryIndex++];
                card = (CCard)UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.CARD);
                card.SetPosition(_cardBasePoses[j].localPosition, info._index, info._cardNum, info._poolName);
                card.SetStatus(info._status, info._position, info._cardLine, false);
                if (j == i)
                    card.SetActiveCard(true);
                else
                    card.SetActiveCard(false);
                _lineCardList[j].Add(card);
                _cardBaseList.Add(card);
                _wholeCardList.Add(card);
            }
        }
        // Entries 28..51 are the stock; each keeps its stored depth.
        for (int i = _firstBottomCardCount; i < _cardCount; i++)
        {
            CCard card;
            RETRY_INFO info = _reTryCardInfo[i];
            card = (CCard)UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.CARD);
            card.SetPosition(_backCardPos.localPosition, info._index, info._cardNum, info._poolName);
            card.SetStatus(CARD_STATUS.BACK, CARD_POSITION.TOP, false, false, CARD_LINE.ONE);
            card.SetActiveCard(false);
            card.SetDepth(info._depth);
            _appearCardList.Add(card);
            _wholeCardList.Add(card);
        }

        // _cardBaseList and the first 28 retry entries share an order, so entry i describes card
        // i. A stored parent index is looked up among the tableau cards.
        for (int i = 0; i < _cardBaseList.Count; i++)
        {
            RETRY_INFO info = _reTryCardInfo[i];
            CCard card = _cardBaseList[i];
            if (info._parent >= 0)
            {
                for (int j = 0; j < _cardBaseList.Count; j++)
                {
                    if (info._parent == _cardBaseList[j]._index)
                    {
                        CCard parentLine = _cardBaseList[j];
                        card.SetStartGameParent(parentLine);
                        break;
                    }
                }
            }
            if (info._parentBase >= 0)
            {
                card.SetStartGameParent(_botBase[info._parentBase]);
            }
            _cardBaseList[i] = card;
        }

        #endregion

        StartCoroutine("CardBotAppearRetryProc");
    }

    /// <summary>
    /// Same entry animation as CardBotAppearProc, except that the winning streak is always shown
    /// and the stored save is deleted when dealing ends.
    /// </summary>
    private IEnumerator CardBotAppearRetryProc()
    {
        _firstCardEventCount = 0;
        _stageManager.InitGameVariable();
        SetCanCardClick(false);
        CCard card = null;
        int index = 0;
        for (int i = 0; i < _cardBaseList.Count; i++)
        {
            card = _cardBaseList[i];
            card.StartCoroutine(card.CardFirstEvent());
            while (index < 3)
            {
                index++;
                yield return null;
            }
            index = 0;
        }

        while (_firstCardEventCount < _firstBottomCardCount)
        {
            yield return null;
        }

        _stageManager.SetStartTime();
        SetCanCardClick(true);
        #region TARGET GAME
        _isCardShuffle = false;
        #endregion
        _stageManager.SetGameGiveUp(false);
        _stageManager.CanSaveGame(true);
        _appManager.SetTotalGameCount();
        _appManager.UserInfoSave();
        UnitySingleton<UIWinningStreak>.Instance.OnWinningStreakObj();
        SetCardProcessing(false);
        _stageManager._gameSaveData.DeleteData();
    }

    /// <summary>
    /// Called once per tableau card when its entry animation finishes; the deal coroutines wait for
    /// 28 calls.
    /// </summary>
    public void UpCountFirstEvent()
    {
        _firstCardEventCount++;
    }
    #region SETMOVEINFO -> Undo
    /// <summary>
    /// Both overloads add to the move count, so stock recycles count as moves; undo pops entries
    /// but leaves _moveCount as it is.
    /// </summary>
    public void SetMoveInfo(int myIndex, int pre, int result, int depth, bool parentIsBack, int gameKindThree_PreIndex, int score, CARD_STATUS status, CARD_POSITION pos, CARD_LINE lineIndex, int preResultCount)
    {
        _moveCount++;
        MOVE_INFO info = new MOVE_INFO(myIndex, pre, result, depth, parentIsBack, gameKindThree_PreIndex, score, status, pos, lineIndex, preResultCount);
        _moveInfoStack.Push(info);
    }

    public void SetMoveInfo(MOVE_INFO info)
    {
        _moveCount++;
        _moveInfoStack.Push(info);
    }
    #endregion SETMOVEINFO -> Undo

    //Appear 카드 수량을 증가 시키는 변수
    public void AppearCardOne()
    {
        _currentAppearIndex++;
    }

    //카드 배치된 것을 클릭시 카드 추출
    public void ClickAppearCardThree()
    {
        int min = _appearCardList.Count - 1;
        //카드를 빼낼라면 시작위치
        int xx = min - _currentAppearIndex;
        //카드 3개가 가능할때
        if (xx >= 2)
        {
            _appearThreeCardCount = 3;
            // Existing waste cards must move back before the new ones are added, or AddAppearCard
            // would overwrite the front slots.
            PushAppearThreePoses(3);
            AppearCardOne();
            _appearCardList[xx].CardAppearThree(2, 0, 1.2f);
            AddAppearCard(_appearCardList[xx], 3);
            xx--;
            AppearCardOne();
            _appearCardList[xx].CardAppearThree(1, 0, 1f);
            AddAppearCard(_appearCardList[xx], 2);
            xx--;
            AppearCardOne();
            _appearCardList[xx].CardAppearThree(0, 2, 0.8f);
            AddAppearCard(_appearCardList[xx], 1);
        } //카드 2개가 가능할 때
        else if (xx == 1)
        {
            _appearThreeCardCount = 2;
            PushAppearThreePoses(2);
            AppearCardOne();
            _appearCardList[xx].CardAppearThree(1, 0, 1.2f);
            AddAppearCard(_appearCardList[xx], 2);
            xx--;
            AppearCardOne();
            _appearCardList[xx].CardAppearThree(0, 1, 1f);
            AddAppearCard(_appearCardList[xx], 1);
        } //카드 1개만 가능할 때
        else if (xx == 0)
        {
            _appearThreeCardCount = 1;
            PushAppearThreePoses(1);
            AppearCardOne();
            _appearCardList[xx].CardAppearThree(0, 0, 1f);
            AddAppearCard(_appearCardList[xx], 1);
        }
    }

    //이전에서 뺀 것을 Undo를 통해 다시 복구시 뺀 카드를 다시 추가
    public void MinuseAppearThreeCardCount()
    {
        _appearThreeCardCount--;
    }

    /// <summary>
    /// Recycles the waste back into the stock. It is refused during other processing unless
    /// isComplete is set; an empty list only clears the processing flag.
    /// </summary>
    public void ResetAppearCard(bool isComplete = false)
    {
        if (!isComplete)
        {
            if (_isCardProcessing)
                return;
        }

        if (_appearCardList.Count == 0)
        {
            SetCardProcessing(false);
            return;
        }

        SetCardProcessing(true);
        SetHintPlay(false);
        _currentAppearIndex = 0;
        _appear1Card = null;
        _appear2Card = null;
        _appear3Card.Clear();
        UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESET_CARD);
        for (int i = 0; i < _appearCardList.Count; i++)
        {
            // Gives each card a staggered value of (i+1)*4, and the last one is flagged.
            _appearCardList[i].ResetCardAppear((i + 1) * 4, isComplete, i == _appearCardList.Count - 1);
        }

        // Records the recycle with the current coin total, so ClickUndo can restore coins and
        // redeal the pass.
        MOVE_INFO info = new MOVE_INFO();
        info._preIndex = (int)INDEX_KIND.APPEAR;
        info._resultIndex = (int)INDEX_KIND.APPEARBASE;
        info._parentIsBack = false;
        info._coin = _stageManager._coin;
        SetMoveInfo(info);

        // Applies the recycle coin change (-3 by default) only when no waste card was played
        // during the pass that is ending.
        if (_isMoveOneMoreCard.Count > 0)
        {
            if (_isMoveOneMoreCard[_isMoveOneMoreCard.Count - 1] == 0)
            {
                _stageManager.SetAddGameCoin(_APPEARONECIRCLE, true);
            }
        }

        _stageManager.InitCombo();

        // Opens a new per-pass counter for the pass that starts now.
        _isMoveOneMoreCard.Add(0);
    }

    public void SetCurrentClickCard(int index)
    {
        _currentClickCardIndex = index;
    }

    /// <summary>
    /// -1, the default, means no tableau card is picked.
    /// </summary>
    public void SetClickCardIndex(int index = -1)
    {
        _clickCardIndex = index;
    }

    /// <summary>
    /// Counts card push or pull actions still running; GameClearProc waits until it is back at zero
    /// before each next step.
    /// </summary>
    public void SetCardPushPull(bool value)
    {
        if (value)
        {
            _isCardPushPullCount++;
        }
        else
        {
            _isCardPushPullCount--;
        }
    }

    public void SetCardProcessing(bool value)
    {
        _isCardProcessing = value;
    }

    /// <summary>
    /// Adds count (negative when cards leave) to a line's total and opens the anchor's drop
    /// collider only when the line is empty. For example, a line with 1 card and count -1 reaches
    /// 0, so a king can land there.
    /// </summary>
    public void CardLineCalc(int index, int count)
    {
        _cardLineCount[index] += count;
        if (_cardLineCount[index] == 0)
        {
            _botBase[index].SwitchCollider(true);
        }
        else
        {
            _botBase[index].SwitchCollider(false);
        }
    }

    private void PurchaseUndo(bool value)
    {
    }

    //아이템 Undo 클릭시
    public void ClickUndo()
    {
        if (_tutorialManager._isTutorialOn)
            return;
        if (_isCardProcessing)
            return;
        if (_gameClear)
        {
            UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.NO_HINT);
            return;
        }

        if (_appManager.UserItem.undo <= 0)
        {
            UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.OkCancel);
            popup.popupTween = UIPopupTween.Tween;
            popup.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
            popup.PopupText = UnitySingleton<DataManager>.Instance.GetGameText("noundoitem");
            popup.onPopupMessage = delegate (UIPopupBase popupBase)
            {
                UIPopupBase.Pop(popupBase);
                if (popupBase.popupParam.msg == UIPopupMsg.Ok)
                {
                    UIPopupShop uIPopupShop = (UIPopupShop)UIPopupBase.Push("ui_popup_shop");
                    uIPopupShop.SetShopKind(SHOP_KIND.ITEM, true);
                    uIPopupShop.onPopupMessage = delegate (UIPopupBase shopPopupBase)
                    {
                        UIPopupBase.Pop(shopPopupBase);
                    };
                }
            };
            return;
        }

        GAME_STATUS gameStatus = (GAME_STATUS)_stageManager.CurrentState;
        if (gameStatus != GAME_STATUS.GAMEPLAY)
            return;

        if (_moveInfoStack.Count == 0)
            return;
        if (_canUndoCount > 0)
            return;

        UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.ITEM_USE);
        SetCardProcessing(true);

        SetHintPlay(false);

        #region UNDO-SETTING
        MOVE_INFO info = _moveInfoStack.Pop();
        // Puts the coin total back to the value stored when the move was recorded.
        _stageManager.SetGameCoin(info._coin);
        for (int i = 0; i < _wholeCardList.Count; i++)
        {
            if (_wholeCardList[i]._index == info._myIndex)
            {
                _undoCard = _wholeCardList[i];
                break;
            }
        }

        // _preIndex tells where the card came from. Card indexes run 0..51, so the codes 100 to
        // 112 cannot clash with a card index; the default branch treats the value as the card it
        // sat on.
        switch (info._preIndex)
        {
            case 100:
                // Reverses a recycle by redrawing the whole list into the waste: entry 0 to the
                // front, entry 1 to the middle, the rest to the back stack.
                if (info._resultIndex == 112)
                {
                    int appearIndex = 0;
                    bool isLast = false;
                    _appear3Card.Clear();
                    _appear3CardRevers.Clear();
                    // Each of the cards moves back, so the undo counter starts at the card count
                    // and falls as each one finishes.
                    _canUndoCount = _appearCardList.Count;
                    _currentAppearIndex = 0;
                    for (int i = 0; i < _appearCardList.Count; i++)
                    {
                        AppearCardOne();
                        switch (i)
                        {
                            case 0:
                                appearIndex = 0;
                                AddAppearCard(_appearCardList[i], 1);
                                break;

                            case 1:
                                appearIndex = 1;
                                AddAppearCard(_appearCardList[i], 2);
                                break;

                            default:
                                appearIndex = 2;
                                _appear3CardRevers.Push(_appearCardList[i]);
                                break;
                        }
                        isLast = i == _appearCardList.Count - 1;
                        // Depth falls with list position, so entry 0 (the front card) is drawn on
                        // top.
                        info._depth = (_appearCardList.Count - 1 - i) * _cardAddDepth;
                        _appearCardList[i].UndoCard(UNDO_KIND.BASETOAPPEAR, info, null, null, appearIndex, isLast);
                    }
                    // The reverse stack is emptied so entry 2 ends on top of _appear3Card, the
                    // same order a normal pass would leave.
                    for (int i = _appear3CardRevers.Count - 1; i >= 0; i--)
                    {
                        AddAppearCard(_appear3CardRevers.Pop(), 3);
                    }
                    // Drops the pass counter that the recycle had opened.
                    if (_isMoveOneMoreCard.Count > 0)
                        _isMoveOneMoreCard.RemoveAt(_isMoveOneMoreCard.Count - 1);
                    UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.RESET_CARD);
                }
                else
                {
                    // A waste card played elsewhere returns to the front slot; the others move one
                    // slot back first, and the pass counter loses the play it had been credited
                    // with.
                    _canUndoCount++;
                    PushAppearPoses();
                    AddAppearCard(_undoCard, 1);
                    _undoCard.UndoCard(UNDO_KIND.TOP, info);

                    if (_isMoveOneMoreCard.Count > 0)
                        _isMoveOneMoreCard[_isMoveOneMoreCard.Count - 1]--;
                }
                break;

            // Codes 101..107 mean the card came straight off tableau anchor 0..6, so it goes back
            // onto that anchor.
            case 101:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.BOTTOM, info, null, _botBase[0]);
                break;

            case 102:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.BOTTOM, info, null, _botBase[1]);
                break;

            case 103:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.BOTTOM, info, null, _botBase[2]);
                break;

            case 104:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.BOTTOM, info, null, _botBase[3]);
                break;

            case 105:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.BOTTOM, info, null, _botBase[4]);
                break;

            case 106:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.BOTTOM, info, null, _botBase[5]);
                break;

            case 107:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.BOTTOM, info, null, _botBase[6]);
                break;

            //Result
            case 108:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.RESULT, info, null, _upBase[0]);
                break;

            case 109:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.RESULT, info, null, _upBase[1]);
                break;

            case 110:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.RESULT, info, null, _upBase[2]);
                break;

            case 111:
                _canUndoCount++;
                _undoCard.UndoCard(UNDO_KIND.RESULT, info, null, _upBase[3]);
                break;

            // Code 112 is a stock draw. In three-card mode _gameKindThree_PreIndex k means the
            // draw placed k+1 cards, so k more history entries are popped and undone with it.
            case 112:
                switch (_appManager.UserOption.game_mode)
                {
                    case GameMode.One:
                        _canUndoCount++;
                        _undoCard.UndoCard(UNDO_KIND.APPEARTOBASE, info);
                        _currentAppearIndex--;
                        break;

                    case GameMode.Three:
                        // Restores the waste slots before the drawn cards return to the stock.
                        PullAppearThreeCard(info._gameKindThree_PreIndex);
                        switch (info._gameKindThree_PreIndex)
                        {
                            case 0:
                                _canUndoCount++;
                                _undoCard.UndoCard(UNDO_KIND.APPEARTOBASE, info);
                                _currentAppearIndex--;
                                break;

                            case 1:
                                _canUndoCount += 2;
                                _undoCard.UndoCard(UNDO_KIND.APPEARTOBASE, info);
                                info = _moveInfoStack.Pop();
                                for (int i = 0; i < _wholeCardList.Count; i++)
                                {
                                    if (_wholeCardList[i]._index == info._myIndex)
                                    {
                                        _undoCard = _wholeCardList[i];
                                        break;
                                    }
                                }
                                _undoCard.UndoCard(UNDO_KIND.APPEARTOBASE, info);
                                _currentAppearIndex -= 2;
                                break;

                            case 2:
                                _canUndoCount += 3;
                                _undoCard.UndoCard(UNDO_KIND.APPEARTOBASE, info);
                                info = _moveInfoStack.Pop();
                                for (int i = 0; i < _wholeCardList.Count; i++)
                                {
                                    if (_wholeCardList[i]._index == info._myIndex)
                                    {
                                        _undoCard = _wholeCardList[i];
                                        break;
                                    }
                                }
                                _undoCard.UndoCard(UNDO_KIND.APPEARTOBASE, info);
                                info = _moveInfoStack.Pop();
                                for (int i = 0; i < _wholeCardList.Count; i++)
                                {
                                    if (_wholeCardList[i]._index == info._myIndex)
                                    {
                                        _undoCard = _wholeCardList[i];
                                        break;
                                    }
                                }
                                _undoCard.UndoCard(UNDO_KIND.APPEARTOBASE, info);
                                _currentAppearIndex -= 3;
                                break;
                        }

                        break;
                }
                break;

            // The card had been on another card; _preIndex is that card's _index, and the undone
            // card goes back onto it.
            default:
                for (int j = 0; j < _wholeCardList.Count; j++)
                {
                    if (_wholeCardList[j]._index == info._preIndex)
                    {
                        _canUndoCount++;
                        _undoCard.UndoCard(UNDO_KIND.CARD, info, _wholeCardList[j]);
                        break;
                    }
                }
                break;
        }
        // An undo ends the combo and uses up one undo item.
        _stageManager.InitCombo();
        _appManager.SetUndoItem();
        _appManager.UserDailyMission.UpdateDailyMission2(0, 0, 0, 0, 0, 0, 0, 0, 1);
        _appManager.UserMission.UpdateCount(10, 1);
        _appManager.UserInfoSave();
        UnitySingleton<BotUI>.Instance.SetUndo();
        _undoCard = null;

        #endregion
    }

    //어피어 카드 3장 추출시 Depth 지정
    public int GetAppearDepth()
    {
        if (null != _appear2Card)
        {
            return _appear2Card._depth + _cardAddDepth;
        }
        return 4;
    }

    /// <summary>
    /// Depth grows with the number of cards drawn this pass; for example 3 draws gives 18.
    /// </summary>
    public int GetAppearThreeDepth()
    {
        return _currentAppearIndex * _cardAddDepth;
    }

    /// <summary>
    /// Before a one-card draw each waste card moves one slot back. Before a two- or three-card draw
    /// both front cards go to the back stack, middle card first, so the old front card ends on top.
    /// </summary>
    public void PushAppearThreePoses(int count)
    {
        switch (count)
        {
            case 1:
                if (null != _appear2Card)
                {
                    _appear2Card.MoveToAppearPoses(_appearCardPoses[2].position, 3);
                    AddAppearCard(_appear2Card, 3);
                }
                if (null != _appear1Card)
                {
                    _appear1Card.MoveToAppearPoses(_appearCardPoses[1].position, 2);
                    AddAppearCard(_appear1Card, 2);
                }
                break;

            default:
                if (null != _appear2Card)
                {
                    _appear2Card.MoveToAppearPoses(_appearCardPoses[2].position, 3);
                    AddAppearCard(_appear2Card, 3);
                }
                if (null != _appear1Card)
                {
                    _appear1Card.MoveToAppearPoses(_appearCardPoses[2].position, 3);
                    AddAppearCard(_appear1Card, 3);
                }
                break;
        }
    }

    //어피어 3장에서 인덱스를 통해 한 장의 카드를 제거
    public void PullAppearThreeCard(int index)
    {
        switch (index)
        {
            //3장 중 맨 앞장을 제거
            case 0:
                if (null != _appear1Card)
                {
                    _appear1Card = null;
                }

                if (null != _appear2Card)
                {
                    _appear2Card.MoveToAppearPoses(_appearCardPoses[0].position, 1);
                    AddAppearCard(_appear2Card, 1);
                    _appear2Card = null;
                }

                if (_appear3Card.Count > 0)
                {
                    _tempAppear3Card = _appear3Card.Pop();
                    _tempAppear3Card.MoveToAppearPoses(_appearCardPoses[1].position, 2);
                    AddAppearCard(_tempAppear3Card, 2);
                }
                break;

            //3장 중 두번째가 선택됐을 때
            case 1:
                _appear1Card = null;
                _appear2Card = null;
                //처음 2장을 뺀다
                for (int i = 0; i < 2; i++)
                {
                    if (_appear3Card.Count > 0)
                    {
                        _tempAppear3Card = _appear3Card.Pop();
                        _tempAppear3Card.MoveToAppearPoses(_appearCardPoses[i].position, i + 1);
                        AddAppearCard(_tempAppear3Card, i + 1);
                    }
                }
                break;
            //3장 중 세 번째가 선택됐을 때
            case 2:
                _appear1Card = null;
                _appear2Card = null;
                if (_appear3Card.Count > 0)
                {
                    _appear3Card.Pop();
                }
                //처음 2장을 뺀다
                for (int i = 0; i < 2; i++)
                {
                    if (_appear3Card.Count > 0)
                    {
                        _tempAppear3Card = _appear3Card.Pop();
                        _tempAppear3Card.MoveToAppearPoses(_appearCardPoses[i].position, i + 1);
                        AddAppearCard(_tempAppear3Card, i + 1);
                    }
                }
                break;
        }
        _tempAppear3Card = null;
    }

    //3장 배치중 1장만 남은 경우 한 장을 앞으로 당김
    public void PushAppearPoses()
    {
        if (null != _appear2Card)
        {
            _appear2Card.MoveToAppearPoses(_appearCardPoses[2].position, 3);
            AddAppearCard(_appear2Card, 3);
        }

        if (null != _appear1Card)
        {
            _appear1Card.MoveToAppearPoses(_appearCardPoses[1].position, 2);
            AddAppearCard(_appear1Card, 2);
        }
    }

    //3장 배치중 1장이 소진되면 한장 뒤로 순서조정
    public void PullAppearCard()
    {
        //가장 앞단 1장 뺀다
        if (null != _appear1Card)
        {
            _appear1Card = null;
        }

        if (null != _appear2Card)
        {
            _appear2Card.MoveToAppearPoses(_appearCardPoses[0].position, 1);
            AddAppearCard(_appear2Card, 1);
            _appear2Card = null;
        }

        if (_appear3Card.Count > 0)
        {
            _tempAppear3Card = _appear3Card.Pop();
            _tempAppear3Card.MoveToAppearPoses(_appearCardPoses[1].position, 2);
            AddAppearCard(_tempAppear3Card, 2);
        }
        _tempAppear3Card = null;
    }

    /// <summary>
    /// Only the front slot's card is made active; slot 3 pushes onto the back stack. Any other
    /// index does nothing.
    /// </summary>
    public void AddAppearCard(CCard card, int index)
    {
        switch (index)
        {
            case 1:
                _appear1Card = card;
                card.SetActiveCard(true);
                break;

            case 2:
                _appear2Card = card;
                card.SetActiveCard(false);
                break;

            case 3:
                card.SetActiveCard(false);
                _appear3Card.Push(card);
                break;
        }
    }

    /// <summary>
    /// Moves a card between the stock/waste, tableau and foundation lists, applies coin changes,
    /// and then checks whether the game can auto-complete or has just been finished by hand.
    /// </summary>
    public void MoveCardList(CARD_POSITION prePos, CARD_POSITION currPos, int index)
    {
        switch (prePos)
        {
            case CARD_POSITION.TOP:
                for (int i = 0; i < _appearCardList.Count; i++)
                {
                    if (_appearCardList[i]._index == index)
                    {
                        _moveCardIndex = i;
                        break;
                    }
                }
                // The card leaves the drawn part of the stock, so the draw count drops by one.
                _currentAppearIndex--;

                _moveCardListCard = _appearCardList[_moveCardIndex];
                switch (currPos)
                {
                    case CARD_POSITION.BOTTOM:
                        _cardBaseList.Add(_moveCardListCard);
                        _appearCardList.RemoveAt(_moveCardIndex);
                        _stageManager.SetAddGameCoin(_DOWNFROMWASTE, false);
                        break;

                    case CARD_POSITION.RESULT:
                        _upCardBaseList.Add(_moveCardListCard);
                        _appearCardList.RemoveAt(_moveCardIndex);
                        _stageManager.SetAddGameCoin(_UPTORESULT, false);
                        break;
                }
                break;

            case CARD_POSITION.BOTTOM:
                for (int i = 0; i < _cardBaseList.Count; i++)
                {
                    if (_cardBaseList[i]._index == index)
                    {
                        _moveCardIndex = i;
                        break;
                    }
                }
                _moveCardListCard = _cardBaseList[_moveCardIndex];
                switch (currPos)
                {
                    case CARD_POSITION.TOP:
                        _appearCardList.Add(_moveCardListCard);
                        _cardBaseList.RemoveAt(_moveCardIndex);
                        // Cards returned to the stock are re-sorted, so list order again decides
                        // the draw order.
                        _appearCardList.Sort(new CompareAppearCardIndex());
                        AppearCardOne();
                        break;

                    case CARD_POSITION.RESULT:
                        _upCardBaseList.Add(_moveCardListCard);
                        _cardBaseList.RemoveAt(_moveCardIndex);
                        // Tableau-to-foundation moves earn coins only when no undo is moving
                        // cards, so an undo replay does not pay again.
                        if (_canUndoCount == 0)
                        {
                            _stageManager.SetAddGameCoin(_UPTORESULT, false);
                        }
                        break;
                }
                break;

            case CARD_POSITION.RESULT:
                for (int i = 0; i < _upCardBaseList.Count; i++)
                {
                    if (_upCardBaseList[i]._index == index)
                    {
                        _moveCardIndex = i;
                        break;
                    }
                }
                _moveCardListCard = _upCardBaseList[_moveCardIndex];
                switch (currPos)
                {
                    case CARD_POSITION.TOP:
                        _appearCardList.Add(_moveCardListCard);
                        _appearCardList.Sort(new CompareAppearCardIndex());
                        _upCardBaseList.RemoveAt(_moveCardIndex);
                        AppearCardOne();
                        break;

                    case CARD_POSITION.BOTTOM:
                        _cardBaseList.Add(_moveCardListCard);
                        _upCardBaseList.RemoveAt(_moveCardIndex);
                        // Taking a card back down from a foundation removes the coins that move
                        // had earned and ends the combo.
                        if (_canUndoCount == 0)
                        {
                            _stageManager.SetAddGameCoin(-_UPTORESULT, true);
                            _stageManager.InitCombo();
                        }
                        break;
                }
                break;
        }

        if (!_gameClear)
        {
            // The first time no tableau card is face down, the game is marked cleared and the
            // player is offered auto-complete.
            if (AutoCompleteCheck())
            {
                _gameClear = true;
                _stageManager.InitCombo();
                UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.OkCancel);
                popup.popupTween = UIPopupTween.Tween;
                popup.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
                popup.PopupText = UnitySingleton<DataManager>.Instance.GetGameText("autocomplete");
                popup.onPopupMessage = delegate (UIPopupBase popupBase)
                {
                    if (popupBase.popupParam.msg == UIPopupMsg.Ok)
                    {
                        OkAutoComplete(true);
                    }
                    else if (popupBase.popupParam.msg == UIPopupMsg.Cancel)
                    {
                        NoAutoComplete(true);
                    }
                    UIPopupBase.Pop(popupBase);
                };
            }
        }
        else
        {
            if (!_isAutoCompleteYes)
            {
                // After auto-complete was declined, the win sequence starts as soon as all four
                // foundations hold 13 cards.
                int checkLineClear = 0;
                for (int i = 0; i < _resultCardList.Length; i++)
                {
                    if (_resultCardList[i].Count == 13)
                    {
                        checkLineClear++;
                    }
                }
                //게임 EndPlay가 Direct 이벤트를 통해 바로 이루어짐
                if (checkLineClear == 4)
                {
                    SetIsIngame(false);
                    UnitySingleton<BotUI>.Instance.SwitchAutoCompleteBtn(false);
                    _stageManager._gameSaveData.SaveGamePlayData();
                    CardDirectPlay();
                }
            }
        }
    }

    public void ClickManualAutoComplete()
    {
        UnitySingleton<BotUI>.Instance.SwitchAutoCompleteBtn(false);
        OkAutoComplete(true);
    }

    /// <summary>
    /// Accepting locks clicks and starts GameClearProc; the parameter is not read.
    /// </summary>
    private void OkAutoComplete(bool vlaue)
    {
        UnitySingleton<UIWinningStreak>.Instance.OffWinningStreakObj(false);
        _isAutoCompleteYes = true;
        _gameClear = true;
        _stageManager._adsBalloon.Stop();
        SetCanCardClick(false);
        StartCoroutine(GameClearProc());
    }

    /// <summary>
    /// Declining keeps _gameClear set and shows the manual auto-complete button.
    /// </summary>
    private void NoAutoComplete(bool value)
    {
        _stageManager._adsBalloon.Stop();
        _isAutoCompleteYes = false;
        _isAutoCompleteBtnOn = true;
        UnitySingleton<BotUI>.Instance.SwitchAutoCompleteBtn(true);
    }

    /// <summary>
    /// Moves one card per step with AutoCompleteProc and waits for it to land, until all four
    /// foundations hold 13. The game is saved and further saving turned off before the cards start
    /// moving.
    /// </summary>
    private IEnumerator GameClearProc()
    {
        _stageManager._gameSaveData.SaveGamePlayData();
        _stageManager.CanSaveGame(false);
        int n = 0;
        bool Line1, Line2, Line3, Line4;

        Line1 = Line2 = Line3 = Line4 = false;

        while (n < 4)
        {
            SetCardProcessing(true);
            AutoCompleteProc();

            // Each pile is counted only once, the first time it reaches 13.
            if (!Line1 && _resultCardList[0].Count == 13)
            {
                n++;
                Line1 = true;
            }
            if (!Line2 && _resultCardList[1].Count == 13)
            {
                n++;
                Line2 = true;
            }
            if (!Line3 && _resultCardList[2].Count == 13)
            {
                n++;
                Line3 = true;
            }
            if (!Line4 && _resultCardList[3].Count == 13)
            {
                n++;
                Line4 = true;
            }

            if (n == 4)
            {
                SetCardProcessing(false);
            }
            else
            {
                // Waits for the started move to clear the processing flag before looking for the
                // next one.
                while (_isCardProcessing)
                {
                    yield return null;
                }
            }

            while (_isCardPushPullCount > 0)
            {
                yield return null;
            }
        }
        SetIsIngame(false);
        SetCanCardClick(true);
        CardDirectPlay();
    }

    /// <summary>
    /// Starts the win sequence: releases combo cards, hides the placeholders, plays the win music,
    /// picks a random animation style and sets the card depths for it.
    /// </summary>
    private void CardDirectPlay()
    {
        ReleaseAllComboCard();
        _stageManager._adsBalloon.Stop();
        SwitchAllBackCardSpr(false);
        _gameDirectAudioSrc = UnitySingleton<SoundManager>.Instance.PlayETCBGM(UnitySingleton<SoundManager>.Instance.GetSoundData(SoundClip.CARD_DIRECT.ToString()).clip, false);
        _stageManager.SetGameStatus(GAME_STATUS.CARD_DIRECT);
        _directCompleteIndex = 0;
        _directComplete = false;
        _directBgmComplete = false;
        // The int Range(0, 3) yields 0, 1 or 2, so only the CARD_DIRECT values with those numbers
        // can be picked.
        CARD_DIRECT random = (CARD_DIRECT)UnityEngine.Random.Range(0, 3);
        switch (random)
        {
            case CARD_DIRECT.JUMP_DISAPPEAR:
            case CARD_DIRECT.RAIN_SHOWER:
            case CARD_DIRECT.ROT_CORNER:
            case CARD_DIRECT.SHOT:
                // Depth is ordered by rank across piles: the aces get 0, 6, 12, 18, then the twos
                // continue from 24.
                int n = 0;
                for (int i = 0; i < _oneKindCardCount; i++)
                {
                    for (int j = 0; j < _resultCardList.Length; j++)
                    {
                        _resultCardList[j][i].SetDepth(n, false);
                        n += _cardAddDepth;
                    }
                }
                break;

            case CARD_DIRECT.SPEED:
                // Depth is ordered pile by pile: pile 0 gets 0..72, and pile 1 continues from 78.
                int temp = 0;
                for (int i = 0; i < _resultCardList.Length; i++)
                {
                    for (int j = 0; j < _oneKindCardCount; j++)
                    {
                        _resultCardList[i][j].SetDepth(temp, false);
                        temp += _cardAddDepth;
                    }
                }
                break;
        }
        _cardDirectProc = CardDirectProc(random);
        StartCoroutine(WaitCompleteDirectCheck());
        StartCoroutine(_cardDirectProc);
    }

    /// <summary>
    /// Keeps the win scene until the animation has finished and the music has played its full
    /// length. A tap stops the animation, sets the result state and ends the wait at once.
    /// </summary>
    private IEnumerator WaitCompleteDirectCheck()
    {
        float n = _gameDirectAudioSrc.clip.length;
        float fs = 0f;
        while (!_directComplete || fs < n)
        {
            fs += Time.deltaTime;
            if (Input.GetMouseButtonDown(0))
            {
                if (_cardDirectProc != null)
                {
                    StopCoroutine(_cardDirectProc);
                    _cardDirectProc = null;
                }
                _stageManager.SetGameStatus(GAME_STATUS.RESULT);

                _directComplete = true;
                // Pushes the timer past the clip length so the loop condition fails on the next
                // check.
                fs = n + 10f;
            }
            yield return null;
        }
        _directBgmComplete = true;

        UnitySingleton<GameWin>.Instance.StopGameWin(false);
    }

    //게임 승리 후 Direction
    private IEnumerator CardDirectProc(CARD_DIRECT direct)
    {
        UnitySingleton<GameWin>.Instance.StartGameWin();
        float fs = 0;
        float fs2 = 0;

        while (fs < 0.3f)
        {
            fs += Time.deltaTime;
            yield return null;
        }
        fs = 0;

        switch (direct)
        {
            case CARD_DIRECT.JUMP_DISAPPEAR:
                {
                    // Kings first down to aces, piles 3 to 0, one frame per card and 0.23 s
                    // between ranks.
                    for (int i = 12; i >= 0; i--)
                    {
                        for (int j = _resultCardList.Length - 1; j >= 0; j--)
                        {
                            _resultCardList[j][i].PlayDirection(direct);
                            yield return null;
                        }
                        fs = 0;
                        fs2 = 0.23f;
                        while (fs < fs2)
                        {
                            fs += Time.deltaTime;
                            yield return null;
                        }
                    }
                    break;
                }

            case CARD_DIRECT.RAIN_SHOWER:
                {
                    for (int d = 0; d < CardDirect._depth_2.Length; d++)
                    {
                        // Gives each layer a depth of 400, 600, 800 and so on.
                        CardDirect._depth_2[d] = 400 + (d * 200);
                    }
                    fs2 = 0.037f;
                    for (int i = 12; i >= 0; i--)
                    {
                        for (int j = _resultCardList.Length - 1; j >= 0; j--)
                        {
                            _resultCardList[j][i].PlayDirection(direct);
                            fs = 0;
                            yield return null;
                            while (fs < fs2)
                            {
                                fs += Time.deltaTime;
                                yield return null;
                            }
                        }
                    }
                    break;
                }

            case CARD_DIRECT.SPEED:
                {
                    for (int i = 0; i < CardDirect._endPos_3.Length; i++)
                    {
                        // Builds five waypoints per pile. The first has scale 1 and alpha 1; the
                        // others get a random scale of 0.6..1.2 and a matching alpha (below 0.8
                        // gives 0.6, below 0.95 gives 0.75, below 1.1 gives 0.9, otherwise 1).
                        CardDirect._endPos_3[i] = new Vector3[]
                    {
                        Vector3.zero,
                        Vector3.zero,
                        Vector3.zero,
                        Vector3.zero,
                        Vector3.zero
                    };
                        CardDirect._scale_3[i] = new float[]
                        {
                        0,0,0,0,0
                        };
                        CardDirect._alpha_3[i] = new float[]
                        {
                        0,0,0,0,0
                        };
                        CardDirect._scale_3[i][0] = 1f;
                        CardDirect._alpha_3[i][0] = 1f;
                        switch (_appManager.UserOption.card_pos)
                        {
                            case CardPos.Left:
                                CardDirect._endPos_3[i][0] = new Vector3(UnityEngine.Random.Range(-7, -12) * 0.1f, UnityEngine.Random.Range(-10, 10) * 0.1f, 0f);
                                break;

                            case CardPos.Right:
                                CardDirect._endPos_3[i][0] = new Vector3(UnityEngine.Random.Range(7, 12) * 0.1f, UnityEngine.Random.Range(-10, 10) * 0.1f, 0f);
                                break;
                        }
                        for (int j = 1; j < CardDirect._endPos_3[i].Length; j++)
                        {
                            CardDirect._scale_3[i][j] = UnityEngine.Random.Range(6, _oneKindCardCount) * 0.1f;
                            if (CardDirect._scale_3[i][j] < 0.8)
                            {
                                CardDirect._alpha_3[i][j] = 0.6f;
                            }
                            else if (CardDirect._scale_3[i][j] < 0.95f)
                            {
                                CardDirect._alpha_3[i][j] = 0.75f;
                            }
                            else if (CardDirect._scale_3[i][j] < 1.1f)
                            {
                                CardDirect._alpha_3[i][j] = 0.9f;
                            }
                            else CardDirect._alpha_3[i][j] = 1f;

                            // Even waypoints go to one side and odd ones to the other; the
                            // right-hand option mirrors the left.
                            switch (_appManager.UserOption.card_pos)
                            {
                                case CardPos.Left:
                                    if (j % 2 == 0)
                                        CardDirect._endPos_3[i][j] = new Vector3(UnityEngine.Random.Range(-7, -12) * 0.1f, UnityEngine.Random.Range(-10, 10) * 0.1f, 0f);
                                    else CardDirect._endPos_3[i][j] = new Vector3(UnityEngine.Random.Range(7, 12) * 0.1f, UnityEngine.Random.Range(-10, 10) * 0.1f, 0f);
                                    break;

                                case CardPos.Right:
                                    if (j % 2 == 0)
                                        CardDirect._endPos_3[i][j] = new Vector3(UnityEngine.Random.Range(7, 12) * 0.1f, UnityEngine.Random.Range(-10, 10) * 0.1f, 0f);
                                    else CardDirect._endPos_3[i][j] = new Vector3(UnityEngine.Random.Range(-7, -12) * 0.1f, UnityEngine.Random.Range(-10, 10) * 0.1f, 0f);
                                    break;
                            }
                        }
                    }
                    int n = 0;
                    // Only pile 3 releases at first. Every 0.03 s tick each active pile releases
                    // its next card, from the king down. After pile l has released 7 cards, pile
                    // l-1 joins, so pile 2 starts once pile 3 reaches its 7.
                    int[] start = new int[] { 12, 12, 12, 12 };
                    bool[] bs = new bool[] { false, false, false, true };
                    int l = bs.Length - 1;
                    int m = 0;
                    while (n < _cardCount)
                    {
                        for (int i = bs.Length - 1; i >= 0; i--)
                        {
                            if (bs[i])
                            {
                                _resultCardList[i][start[i]--].PlayDirection(direct, i);
                                n++;
                                if (l == i)
                                {
                                    m++;
                                }
                                if (start[i] < 0)
                                {
                                    bs[i] = false;
                                }
                            }
                        }

                        fs = 0f;
                        fs2 = 0.03f;
                        while (fs < fs2)
                        {
                            fs += Time.deltaTime;
                            yield return null;
                        }

                        if (l > 0 && m == 7)
                        {
                            bs[l -= 1] = true;
                            m = 0;
                        }
                        yield return null;
                    }
                    break;
                }

            case CARD_DIRECT.ROT_CORNER:
                {
                    // Fifty-fifty choice of rotation side; each frame releases one whole rank
                    // across all four piles.
                    CardDirect._isRight = UnityEngine.Random.Range(0, 2) == 0 ? true : false;
                    for (int i = _oneKindCardCount - 1; i >= 0; i--)
                    {
                        for (int j = 0; j < _resultCardList.Length; j++)
                        {
                            _resultCardList[j][i].PlayDirection(direct, j);
                        }
                        yield return null;
                    }

                    break;
                }

            case CARD_DIRECT.SHOT:
                {
                    // One card every 0.15 s, kings first.
                    fs2 = 0.15f;
                    for (int i = _oneKindCardCount - 1; i >= 0; i--)
                    {
                        for (int j = _resultCardList.Length - 1; j >= 0; j--)
                        {
                            _resultCardList[j][i].PlayDirection(direct);
                            fs = 0;
                            while (fs < fs2)
                            {
                                fs += Time.deltaTime;
                                yield return null;
                            }
                        }
                    }
                    break;
                }
        }
        while (!_directComplete || !_directBgmComplete)
        {
            yield return null;
        }
        _cardDirectProc = null;
        _stageManager.SetGameStatus(GAME_STATUS.RESULT);
    }

    /// <summary>
    /// Called per card; the animation counts as done when the calls reach the number of cards in
    /// play.
    /// </summary>
    public void CheckDirectComplete()
    {
        _directCompleteIndex++;
        if (_directCompleteIndex >= _wholeCardList.Count)
        {
            _directComplete = true;
        }
    }

    /// <summary>
    /// True when no tableau card is face down. Three-card mode also needs at most one stock card
    /// left, while one-card mode ignores the stock.
    /// </summary>
    private bool AutoCompleteCheck()
    {
        bool value = true;
        for (int i = 0; i < _lineCardList.Length; i++)
        {
            for (int j = 0; j < _lineCardList[i].Count; j++)
            {
                if (_lineCardList[i][j]._status == CARD_STATUS.BACK)
                {
                    value = false;
                    return value;
                }
            }
        }

        switch (_appManager.UserOption.game_mode)
        {
            case GameMode.One:

                break;

            case GameMode.Three:
                if (_appearCardList.Count > 1)
                {
                    value = false;
                    return value;
                }
                break;
        }
        return value;
    }

    /// <summary>
    /// Keeps _lineCardList and _resultCardList in step with a move: finds the card in its zone
    /// list, removes it from its old line or pile, adds it to the new one, and stops any hint.
    /// </summary>
    public void MoveCheckCardList(CARD_POSITION prePos, CARD_POSITION currPos, int index, CARD_LINE preline, CARD_LINE curline)
    {
        switch (prePos)
        {
            case CARD_POSITION.TOP:
                for (int i = 0; i < _appearCardList.Count; i++)
                {
                    if (_appearCardList[i]._index == index)
                    {
                        _moveCardIndex = i;
                        break;
                    }
                }
                // Records that a waste card was played during this pass, which spares the next
                // recycle from its coin penalty.
                if (_isMoveOneMoreCard.Count > 0)
                    _isMoveOneMoreCard[_isMoveOneMoreCard.Count - 1]++;
                _moveCardListCard = _appearCardList[_moveCardIndex];
                switch (currPos)
                {
                    case CARD_POSITION.BOTTOM:
                        _lineCardList[FastEnumConvert.ToInt32<CARD_LINE>(curline)].Add(_moveCardListCard);
                        break;

                    case CARD_POSITION.RESULT:
                        _resultCardList[FastEnumConvert.ToInt32<CARD_LINE>(curline)].Add(_moveCardListCard);
                        break;
                }
                break;

            case CARD_POSITION.BOTTOM:
                for (int i = 0; i < _cardBaseList.Count; i++)
                {
                    if (_cardBaseList[i]._index == index)
                    {
                        _moveCardIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < _lineCardList[FastEnumConvert.ToInt32<CARD_LINE>(preline)].Count; i++)
                {
                    _moveCardListCard = _cardBaseList[_moveCardIndex];
                    if (_lineCardList[FastEnumConvert.ToInt32<CARD_LINE>(preline)][i]._index == _moveCardListCard._index)
                    {
                        _lineCardList[FastEnumConvert.ToInt32<CARD_LINE>(preline)].RemoveAt(i);
                        break;
                    }
                }

                switch (currPos)
                {
                    case CARD_POSITION.RESULT:
                        _resultCardList[FastEnumConvert.ToInt32<CARD_LINE>(curline)].Add(_moveCardListCard);
                        break;

                    case CARD_POSITION.BOTTOM:
                        _lineCardList[FastEnumConvert.ToInt32<CARD_LINE>(curline)].Add(_moveCardListCard);
                        break;
                }
                break;

            case CARD_POSITION.RESULT:
                for (int i = 0; i < _upCardBaseList.Count; i++)
                {
                    if (_upCardBaseList[i]._index == index)
                    {
                        _moveCardIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < _resultCardList[FastEnumConvert.ToInt32<CARD_LINE>(preline)].Count; i++)
                {
                    _moveCardListCard = _upCardBaseList[_moveCardIndex];
                    if (_resultCardList[FastEnumConvert.ToInt32<CARD_LINE>(preline)][i]._index == _moveCardListCard._index)
                    {
                        _resultCardList[FastEnumConvert.ToInt32<CARD_LINE>(preline)].RemoveAt(i);
                        break;
                    }
                }

                switch (currPos)
                {
                    case CARD_POSITION.BOTTOM:
                        _lineCardList[FastEnumConvert.ToInt32<CARD_LINE>(curline)].Add(_moveCardListCard);
                        break;

                    case CARD_POSITION.RESULT:
                        _resultCardList[FastEnumConvert.ToInt32<CARD_LINE>(curline)].Add(_moveCardListCard);
                        break;
                }
                break;
        }
        SetHintPlay(false);
    }

    private void PurchaseHint(bool value)
    {
    }

    public void SetHintPlay(bool value)
    {
        _isHIntPlay = value;
    }

    //힌트 아이템 사용시 발생
    private void Hint(CCard card, Vector3 endPos)
    {
        SetHintPlay(true);
        UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.ITEM_USE);
        _playHintProc = PlayHintProc(card, endPos);
        StartCoroutine(_playHintProc);
        _appManager.SetHintItem();
        _appManager.UserDailyMission.UpdateDailyMission2(0, 0, 0, 0, 0, 0, 0, 1, 0);
        _appManager.UserMission.UpdateCount(9, 1);
        _appManager.UserInfoSave();
        UnitySingleton<BotUI>.Instance.SetHint();
    }

    /// <summary>
    /// Keeps spawning a suit-matched hint ghost that travels from the card to endPos, waiting until
    /// each one ends, until a move or other action clears _isHIntPlay. It then turns off the
    /// remaining ghost.
    /// </summary>
    private IEnumerator PlayHintProc(CCard card, Vector3 endPos)
    {
        Vector3 start = card._transform.position;
        POOL_NAME hintPool = POOL_NAME.HEARTHINT;
        while (_isHIntPlay)
        {
            if (card._poolName == POOL_NAME.SPADE)
            {
                hintPool = POOL_NAME.SPADEHINT;
            }
            else if (card._poolName == POOL_NAME.DIAMOND)
            {
                hintPool = POOL_NAME.DIAMONDHINT;
            }
            else if (card._poolName == POOL_NAME.CLOVER)
            {
                hintPool = POOL_NAME.CLOVERHINT;
            }
            else if (card._poolName == POOL_NAME.HEART)
            {
                hintPool = POOL_NAME.HEARTHINT;
            }
            _hintCard = UnitySingleton<ObjectPool>.Instance.GetObject(hintPool).InitHintCard(card, start, endPos, 500);

            while (_hintCard._gameobject.activeSelf && _isHIntPlay)
            {
                yield return null;
            }
        }
        if (_hintCard._gameobject.activeSelf)
        {
            _hintCard.ObjectOff();
        }
        _hintCard = null;
        _playHintProc = null;
    }

    //카드 셔플 아이템 사용시 실행
    public void ClickShuffle()
    {
        if (_tutorialManager._isTutorialOn)
            return;

        GAME_STATUS gameStatus = (GAME_STATUS)_stageManager.CurrentState;
        if (gameStatus != GAME_STATUS.GAMEPLAY)
        {
            UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.NO_HINT);
            return;
        }
        if (_gameClear)
        {
            UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.NO_HINT);
            return;
        }
        if (_isCardProcessing)
        {
            UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.NO_HINT);
            return;
        }
        if (_appManager.UserItem.shuffle <= 0)
        {
            UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.OkCancel);
            popup.popupTween = UIPopupTween.Tween;
            popup.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
            popup.PopupText = UnitySingleton<DataManager>.Instance.GetGameText("noshuffleitem");
            popup.onPopupMessage = delegate (UIPopupBase popupBase)
            {
                UIPopupBase.Pop(popupBase);
                if (popupBase.popupParam.msg == UIPopupMsg.Ok)
                {
                    UIPopupShop uIPopupShop = (UIPopupShop)UIPopupBase.Push("ui_popup_shop");
                    uIPopupShop.SetShopKind(SHOP_KIND.ITEM, true);
                    uIPopupShop.onPopupMessage = delegate (UIPopupBase shopPopupBase)
                    {
                        UIPopupBase.Pop(shopPopupBase);
                    };
                }
            };
            return;
        }
        if (_isHIntPlay)
        {
            return;
        }
        if (_appearCardList.Count <= 0)
        {
            UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.NO_HINT);
            return;
        }
        UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.ITEM_USE);
        _appManager.SetShuffleItem();
        _appManager.UserMission.UpdateCount(8, 1);
        _appManager.UserDailyMission.UpdateDailyMission2(0, 0, 0, 0, 0, 0, 1, 0, 0);
        _appManager.UserInfoSave();
        UnitySingleton<BotUI>.Instance.SetShuffle();
        StartCoroutine("CardShuffleProc");
    }

    /// <summary>
    /// Keeps only the first entry per card _index.
    /// </summary>
    private void SaveShuffleList(CCard card)
    {
        if (!shuffleDescDic.ContainsKey(card._index))
        {
            shuffleDescDic.Add(card._index, card);
        }
    }

    //셔플이 수행되는 곳
    private IEnumerator CardShuffleProc()
    {
        _clickShuffleCount++;
        SetCanCardClick(false);
        SetCardProcessing(true);

        #region Appear Card에서 3장 추출이 되었을 경우

        // If cards have been drawn, the waste first goes back into the stock the way
        // ResetAppearCard does, but with no history entry and no coin change.
        if (_appearCardList.Count > 0 && _currentAppearIndex != 0)
        {
            SetHintPlay(false);
            _currentAppearIndex = 0;
            _appear1Card = null;
            _appear2Card = null;
            _appear3Card.Clear();
            for (int i = 0; i < _appearCardList.Count; i++)
            {
                _appearCardList[i].ResetCardAppear((i + 1) * 4, false, i == _appearCardList.Count - 1);
            }
            _isMoveOneMoreCard.Add(0);
            while (_isCardProcessing)
            {
                yield return null;
            }
            SetCardProcessing(true);
        }
        #endregion

        #region Appear Card들의 Depth 설정

        for (int i = 0; i < _appearCardList.Count; i++)
        {
            _appearCardList[i].OnAppearCardShuffleDepth();
        }
        #endregion

        // The pool is every stock card plus each face-down tableau card under a line's top,
        // recorded as snapshots before any card is changed.
        int appearCardCount = _appearCardList.Count;
        int botBackCardCount = 0;

        _shuffleBottomCardIndexList.Clear();
        for (int i = 0; i < appearCardCount; i++)
        {
            _shuffleBottomCardIndexList.Add(new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[i]));
        }

        #region Line[0] ~ [6]의 Descriptor 카드 찾기
        _bottomLineCardList.Clear();
        for (int i = 0; i < _lineCardList.Length; i++)
        {
            if (_lineCardList[i].Count == 0)
            {
                _bottomLineCardList.Add(null);
                continue;
            }
            _bottomLineCardList.Add(_lineCardList[i][_lineCardList[i].Count - 1]);

            #region Line[0] ~ [6]에서 아래의 Back 카드를 임시 저장해 놓기
            for (int j = 0; j < _lineCardList[i].Count - 1; j++)
            {
                if (_lineCardList[i][j]._status.Equals(CARD_STATUS.BACK))
                {
                    _shuffleBottomCardIndexList.Add(new SHUFFLE_BOTTOM_CARD_INDEX(_lineCardList[i][j]));
                    botBackCardCount++;
                }
            }
            #endregion
        }
        #endregion

        //셔플 되는 카드 리스트
        int n = 0;
        _shuffleRandomList.Clear();
        _shuffleList.Clear();
        // Builds a random permutation of 0..N-1 by drawing without replacement; for example N = 3
        // could give [2, 0, 1].
        for (int i = 0; i < appearCardCount + botBackCardCount; i++)
        {
            _shuffleRandomList.Add(i);
        }
        for (int i = 0; i < appearCardCount + botBackCardCount; i++)
        {
            int index = UnityEngine.Random.Range(0, _shuffleRandomList.Count);
            _shuffleList.Add(_shuffleRandomList[index]);
            _shuffleRandomList.RemoveAt(index);
        }

        #region AppearCard들의 Descriptor설정
        n = 0;
        // Stock cards take the first permuted snapshots; the last stock card's new number and suit
        // are kept in _preShuffleFirstCard.
        for (int i = 0; i < appearCardCount; i++)
        {
            _appearCardList[i].SetShuffleInfo(_shuffleBottomCardIndexList[_shuffleList[n++]]);

            if (i == appearCardCount - 1)
            {
                if (_preShuffleFirstCard == null)
                    _preShuffleFirstCard = new PreShuffleInfo();
                _preShuffleFirstCard._cardNum = _shuffleBottomCardIndexList[_shuffleList[n - 1]]._cardNum;
                _preShuffleFirstCard._poolName = _shuffleBottomCardIndexList[_shuffleList[n - 1]]._poolName;
            }
        }
        #endregion

        #region Line[0] ~ [6] 라인 제외한 Descriptor 설정
        // Face-down tableau cards take the remaining snapshots in the same order they were
        // collected, so every snapshot is used once.
        for (int i = 0; i < _lineCardList.Length; i++)
        {
            if (_lineCardList[i].Count.Equals(0))
                continue;
            for (int j = 0; j < _lineCardList[i].Count - 1; j++)
            {
                if (_lineCardList[i][j]._status.Equals(CARD_STATUS.BACK))
                {
                    _lineCardList[i][j].SetShuffleInfo(_shuffleBottomCardIndexList[_shuffleList[n++]]);
                }
            }
        }
        #endregion

        #region Resulting 된 한 바닥의 Descriptor 선정 A만 가능
        // The first face-down tableau card found with number 1 swaps shuffle info with stock entry
        // 0; the stock is non-empty, as ClickShuffle checked.
        SHUFFLE_BOTTOM_CARD_INDEX[] _shuffleDescInfo = new SHUFFLE_BOTTOM_CARD_INDEX[2];
        bool isAUp = false;
        for (int i = 0; i < _lineCardList.Length; i++)
        {
            if (_lineCardList[i].Count.Equals(0))
                continue;
            for (int j = 0; j < _lineCardList[i].Count - 1; j++)
            {
                if (_lineCardList[i][j]._status == CARD_STATUS.BACK)
                {
                    if (_lineCardList[i][j]._cardNum.Equals(1))
                    {
                        _shuffleDescInfo[0] = new SHUFFLE_BOTTOM_CARD_INDEX(_lineCardList[i][j]);
                        _shuffleDescInfo[1] = new SHUFFLE_BOTTOM_CARD_INDEX(_appearCardList[0]);
                        _lineCardList[i][j].SetShuffleInfo(_shuffleDescInfo[1]);
                        _appearCardList[0].SetShuffleInfo(_shuffleDescInfo[0]);

                        isAUp = true;
                        break;
                    }
                }
            }
            if (isAUp)
                break;
        }
        #endregion

        #region Result 영역 카드
        _upLineCardList.Clear();
        for (int i = 0; i < _resultCardList.Length; i++)
        {
            if (_resultCardList[i].Count.Equals(0))
            {
                _upLineCardList.Add(null);

                continue;
            }
            _upLineCardList.Add(_resultCardList[i][_resultCardList[i].Count - 1]);
        }
        #endregion

        _shuffleBottomCardIndexList.Clear();

        #region AppearCard에 대한 Descriptor 찾기
        shuffleDescList.Clear();
        shuffleDescDic.Clear();
        // Collects stock cards one lower and of the opposite colour to a tableau top. One-card
        // mode skips the last stock entry and needs more than one card; three-card mode skips
        // entry 0 with three or fewer cards, and entry Count-3 otherwise.
        for (int i = 0; i < _bottomLineCardList.Count; i++)
        {
            _shuffleSrc = _bottomLineCardList[i];
            if (null == _shuffleSrc) continue;
            for (int j = 0; j < appearCardCount; j++)
            {
                _shuffleDesc = _appearCardList[j];
                if (CheckValidCardPattern(_shuffleSrc._poolName, _shuffleDesc._poolName))
                {
                    if (_shuffleDesc._cardNum == _shuffleSrc._cardNum - 1)
                    {
                        switch (_appManager.UserOption.game_mode)
                        {
                            case GameMode.One:
                                if (appearCardCount > 1 && j != appearCardCount - 1)
                                    SaveShuffleList(_shuffleDesc);
                                break;

                            case GameMode.Three:
                                if (appearCardCount <= 3)
                                {
                                    if (j != 0)
                                    {
                                        SaveShuffleList(_shuffleDesc);
                                    }
                                }
                                else
                                {
                                    if (j != appearCardCount - 3)
                                        SaveShuffleList(_shuffleDesc);
                                }
                                break;
                        }
                    }
                }
                else continue;
            }
        }

        // Also collects face-down tableau cards that are one lower and of the opposite colour to a
        // line top.
        for (int i = 0; i < _bottomLineCardList.Count; i++)
        {
            _shuffleSrc = _bottomLineCardList[i];
            if (null == _shuffleSrc) continue;
            for (int j = 0; j < _lineCardList.Length; j++)
            {
                if (_lineCardList[j].Count == 0) continue;
                for (int k = 0; k < _lineCardList[j].Count - 1; k++)
                {
                    _shuffleDesc = _lineCardList[j][k];

                    if (_shuffleDesc._status == CARD_STATUS.BACK)
                    {
                        if (CheckValidCardPattern(_shuffleSrc._poolName, _shuffleDesc._poolName))
                        {
                            if (_shuffleDesc._cardNum == _shuffleSrc._cardNum - 1)
                            {
                                SaveShuffleList(_shuffleDesc);
                            }
                        }
                        else continue;
                    }
                }
            }
        }

        // The same two searches are repeated against each foundation's top card.
        for (int i = 0; i < _upLineCardList.Count; i++)
        {
            _shuffleSrc = _upLineCardList[i];
            if (null == _shuffleSrc) continue;
            for (int j = 0; j < appearCardCount; j++)
            {
                _shuffleDesc = _appearCardList[j];
                if (CheckValidCardPattern(_shuffleSrc._poolName, _shuffleDesc._poolName))
                {
                    if (_shuffleDesc._cardNum == _shuffleSrc._cardNum - 1)
                    {
                        switch (_appManager.UserOption.game_mode)
                        {
                            case GameMode.One:
                                if (appearCardCount > 1 && j != appearCardCount - 1)
                                    SaveShuffleList(_shuffleDesc);
                                break;

                            case GameMode.Three:
                                if (appearCardCount <= 3)
                                {
                                    if (j != 0)
                                    {
                                        SaveShuffleList(_shuffleDesc);
                                    }
                                }
                                else
                                {
                                    if (j != appearCardCount - 3)
                                        SaveShuffleList(_shuffleDesc);
                                }
                                break;
                        }
                    }
                }
                else continue;
            }
        }

        for (int i = 0; i < _upLineCardList.Count; i++)
        {
            _shuffleSrc = _upLineCardList[i];
            if (null == _shuffleSrc) continue;
            for (int j = 0; j < _lineCardList.Length; j++)
            {
                if (_lineCardList[j].Count == 0) continue;
                for (int k = 0; k < _lineCardList[j].Count - 1; k++)
                {
                    _shuffleDesc = _lineCardList[j][k];
                    if (_shuffleDesc._status == CARD_STATUS.BACK)
                    {
                        if (CheckValidCardPattern(_shuffleSrc._poolName, _shuffleDesc._poolName))
                        {
                            if (_shuffleDesc._cardNum == _shuffleSrc._cardNum - 1)
                            {
                                SaveShuffleList(_shuffleDesc);
                            }
                        }
                        else continue;
                    }
                }
            }
        }
        #endregion

        #region K를 이용한 SHUFFLE CASE
        // When any tableau line is empty, kings become useful targets too.
        bool isEmptySpaceCheck = false;
        for (int i = 0; i < _bottomLineCardList.Count; i++)
        {
            _shuffleSrc = _bottomLineCardList[i];
            if (null == _shuffleSrc)
            {
                isEmptySpaceCheck = true;
                break;
            }
        }

        //후퇴처리 모드
        if (isEmptySpaceCheck)
        {
            // Only the first stock king is considered, with the same position filter, even when
            // the filter skips it.
            for (int i = 0; i < appearCardCount; i++)
            {
                _shuffleSrc = _appearCardList[i];
                if (_shuffleSrc._cardNum == _oneKindCardCount)
                {
                    switch (_appManager.UserOption.game_mode)
                    {
                        case GameMode.One:
                            if (appearCardCount > 1 && i != appearCardCount - 1)
                                SaveShuffleList(_shuffleSrc);
                            break;

                        case GameMode.Three:
                            if (appearCardCount <= 3)
                            {
                                if (i != 0)
                                {
                                    SaveShuffleList(_shuffleSrc);
                                }
                            }
                            else
                            {
                                if (i != appearCardCount - 3)
                                    SaveShuffleList(_shuffleSrc);
                            }
                            break;
                    }
                    break;
                }
            }
        }

        if (isEmptySpaceCheck)
        {
            for (int i = 0; i < _lineCardList.Length; i++)
            {
                for (int j = 0; j < _lineCardList[i].Count; j++)
                {
                    _shuffleSrc = _lineCardList[i][j];
                    if (_shuffleSrc._status.Equals(CARD_STATUS.BACK))
                    {
                        if (_shuffleSrc._cardNum == _oneKindCardCount)
                        {
                            SaveShuffleList(_shuffleSrc);
                        }
                    }
                }
            }
        }
        #endregion

        foreach (CCard card in shuffleDescDic.Values)
        {
            shuffleDescList.Add(card);
        }
        shuffleDescDic.Clear();

        float fs = 0;
        bool isNoLineBackCard = true;

        #region 중간 라인의 Shuffle
        // Each face-down tableau card animates 0.1 s apart; if there are none, the stock cards
        // animate instead.
        for (int i = 0; i < _lineCardList.Length; i++)
        {
            for (int j = 0; j < _lineCardList[i].Count; j++)
            {
                if (_lineCardList[i][j]._status == CARD_STATUS.BACK)
                {
                    isNoLineBackCard = false;
                    _lineCardList[i][j].ShuffleMove();
                    fs = 0;
                    while (fs < 0.1f)
                    {
                        fs += Time.deltaTime;
                        yield return null;
                    }
                }
            }
        }
        #endregion

        #region Shuffle 카드가 바닥에 속한 어피어 카드일 경우
        if (isNoLineBackCard)
        {
            for (int i = 0; i < appearCardCount; i++)
            {
                _appearCardList[i].ShuffleMove(isNoLineBackCard);
                fs = 0;
                while (fs < 0.1f)
                {
                    fs += Time.deltaTime;
                    yield return null;
                }
            }
        }
        #endregion

        // The shuffle changes cards that recorded moves refer to, so the undo history is dropped.
        _moveInfoStack.Clear();
        fs = 0;
        while (fs < 1f)
        {
            fs += Time.deltaTime;
            yield return null;
        }

        #region 어피어 카드의 Depth 원상 복구
        for (int i = 0; i < _appearCardList.Count; i++)
        {
            _appearCardList[i].OffAppearCardShuffleDepth();
        }
        #endregion

        SetCanCardClick(true);
        SetCardProcessing(false);
        _shuffleSrc = null;
        _shuffleDesc = null;
    }

    //힌트 아이템 클릭시
    public void ClickHint()
    {
        if (_tutorialManager._isTutorialOn)
            return;

        GAME_STATUS gameStatus = (GAME_STATUS)_stageManager.CurrentState;
        if (gameStatus != GAME_STATUS.GAMEPLAY)
            return;
        if (_gameClear)
        {
            UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.NO_HINT);
            return;
        }
        if (_canUndoCount > 0)
            return;
        if (_isCardProcessing)
            return;
        if (_isHIntPlay)
            return;
        if (_appManager.UserItem.hint <= 0)
        {
            UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.OkCancel);
            popup.popupTween = UIPopupTween.Tween;
            popup.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
            popup.PopupText = UnitySingleton<DataManager>.Instance.GetGameText("nohintitem");
            popup.onPopupMessage = delegate (UIPopupBase popupBase)
            {
                UIPopupBase.Pop(popupBase);
                if (popupBase.popupParam.msg == UIPopupMsg.Ok)
                {
                    UIPopupShop uIPopupShop = (UIPopupShop)UIPopupBase.Push("ui_popup_shop");
                    uIPopupShop.SetShopKind(SHOP_KIND.ITEM, true);
                    uIPopupShop.onPopupMessage = delegate (UIPopupBase shopPopupBase)
                    {
                        UIPopupBase.Pop(shopPopupBase);
                    };
                }
            };
            return;
        }
        int num = 0;
        int num2 = 0;
        for (int i = 0; i < _lineCardList.Length; i++)
        {
            num = _lineCardList[i].Count;
            if (num == 0)
            {
                continue;
            }
            _tempHintBase = _lineCardList[i][num - 1];
            if (_tempHintBase._cardNum == 1)
            {
                for (int j = 0; j < _resultCardList.Length; j++)
                {
                    if (_resultCardList[j].Count == 0)
                    {
                        Hint(_tempHintBase, _upBase[j]._transform.position);
                        _tempHintBase = null;
                        return;
                    }
                }
            }
        }

        if (null != _appear1Card)
        {
            if (_appear1Card._cardNum == 1)
            {
                for (int j = 0; j < _resultCardList.Length; j++)
                {
                    if (_resultCardList[j].Count == 0)
                    {
                        Hint(_appear1Card, _upBase[j]._transform.position);
                        return;
                    }
                }
            }
        }

        for (int i = 0; i < _lineCardList.Length; i++)
        {
            num = _lineCardList[i].Count;
            if (num == 0)
            {
                continue;
            }
            _tempHintBase = _lineCardList[i][num - 1];
            for (int j = 0; j < _resultCardList.Length; j++)
            {
                num2 = _resultCardList[j].Count;
                if (num2 == 0)
                {
                    continue;
                }
                _tempHintCheck = _resultCardList[j][num2 - 1];
                // A foundation move needs the same suit and a foundation top exactly one lower.
                if (_tempHintBase._poolName == _tempHintCheck._poolName && _tempHintCheck._cardNum == _tempHintBase._cardNum - 1)
                {
                    Hint(_tempHintBase, _tempHintCheck._transform.position);
                    _tempHintBase = null;
                    _tempHintCheck = null;
                    return;
                }
            }
        }
        _tempHintBase = null;
        _tempHintCheck = null;
        if (null != _appear1Card)
        {
            for (int i = 0; i < _resultCardList.Length; i++)
            {
                num = _resultCardList[i].Count;
                if (num == 0)
                {
                    continue;
                }
                _tempHintCheck = _resultCardList[i][num - 1];
                if (_appear1Card._poolName == _tempHintCheck._poolName && _tempHintCheck._cardNum == _appear1Card._cardNum - 1)
                {
                    Hint(_appear1Card, _tempHintCheck._transform.position);
                    _tempHintCheck = null;
                    return;
                }
            }
        }
        for (int i = 0; i < _lineCardList.Length; i++)
        {
            num = _lineCardList[i].Count;
            if (num == 0)
            {
                continue;
            }
            // Scans each line's face-up run from the top down and stops at the first face-down
            // card.
            for (int j = num - 1; j >= 0; j--)
            {
                _tempHintBase = _lineCardList[i][j];
                if (_tempHintBase._status == CARD_STATUS.BACK)
                {
                    break;
                }
                else if (_tempHintBase._cardNum == 13)
                {
                    // A king with no card under it already sits on an anchor, so moving it to an
                    // empty line gains nothing.
                    if (null == _tempHintBase._parentCard)
                    {
                        continue;
                    }
                    // Any empty line other than the king's own is offered.
                    for (int k = 0; k < _lineCardList.Length; k++)
                    {
                        if (i == k)
                        {
                            continue;
                        }
                        if (_lineCardList[k].Count == 0)
                        {
                            Hint(_tempHintBase, _botBase[k]._transform.position);
                            _tempHintBase = null;
                            return;
                        }
                    }
                }

                for (int k = 0; k < _lineCardList.Length; k++)
                {
                    if (i == k)
                    {
                        continue;
                    }
                    num2 = _lineCardList[k].Count;
                    if (num2 == 0)
                    {
                        continue;
                    }
                    _tempHintCheck = _lineCardList[k][num2 - 1];
                    if (_tempHintCheck._cardNum == _tempHintBase._cardNum + 1)
                    {
                        if (CheckValidCardPattern(_tempHintBase._poolName, _tempHintCheck._poolName))
                        {
                            if (null != _tempHintBase._parentCard)
                            {
                                // Skipped when the card's parent is face up with the same number
                                // as the target, because that move would only swap two equal
                                // positions.
                                if (_tempHintBase._parentCard._isActiveCard && _tempHintBase._parentCard._cardNum == _tempHintCheck._cardNum)
                                {
                                    continue;
                                }
                            }
                            Hint(_tempHintBase, _tempHintCheck._transform.position);
                            _tempHintBase = null;
                            _tempHintCheck = null;
                            return;
                        }
                        else continue;
                    }
                }
            }
        }
        _tempHintBase = null;
        _tempHintCheck = null;
        if (null != _appear1Card)
        {
            for (int i = 0; i < _lineCardList.Length; i++)
            {
                // The front waste card can go to any empty line or onto a line top one higher of
                // the opposite colour.
                if (_appear1Card._cardNum == 13)
                {
                    for (int a = 0; a < _lineCardList.Length; a++)
                    {
                        if (i == a)
                        {
                            continue;
                        }
                        if (_lineCardList[a].Count == 0)
                        {
                            Hint(_appear1Card, _botBase[a]._transform.position);
                            return;
                        }
                    }
                }
                num = _lineCardList[i].Count;
                if (num == 0)
                {
                    continue;
                }
                _tempHintCheck = _lineCardList[i][num - 1];
                if (_tempHintCheck._cardNum == _appear1Card._cardNum + 1)
                {
                    if (CheckValidCardPattern(_appear1Card._poolName, _tempHintCheck._poolName))
                    {
                        Hint(_appear1Card, _tempHintCheck._transform.position);
                        _tempHintCheck = null;
                        return;
                    }
                    else continue;
                }
            }
        }
        _tempHintBase = null;
        _tempHintCheck = null;
        UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.NO_HINT);
        ShowNoMoreHint();
    }

    //하단 카드 자동 끝내기 사용시 이벤트 발생(게임 클리어시 초기화 시켜줌)

    private void AutoCompleteProc()
    {
        int num = 0, num2 = 0;
        for (int i = 0; i < _lineCardList.Length; i++)
        {
            num = _lineCardList[i].Count;
            if (num == 0)
            {
                continue;
            }
            _tempAutoCompleteBase = _lineCardList[i][num - 1];
            if (_tempAutoCompleteBase._cardNum == 1)
            {
                for (int j = 0; j < _resultCardList.Length; j++)
                {
                    if (_resultCardList[j].Count == 0)
                    {
                        _tempAutoCompleteBase.SetDepth(200);
                        _tempAutoCompleteBase.MoveToResult(_upBase[j], true);
                        _tempAutoCompleteBase = null;
                        return;
                    }
                }
            }
        }
        for (int i = 0; i < _appearCardList.Count; i++)
        {
            if (_appearCardList[i]._cardNum == 1)
            {
                for (int j = 0; j < _resultCardList.Length; j++)
                {
                    if (_resultCardList[j].Count == 0)
                    {
                        if (_appearCardList[i]._status.Equals(CARD_STATUS.BACK))
                        {
                            _appearCardList[i].AutoCompleteRotateForward();
                        }
                        _appearCardList[i].SetDepth(200);
                        _appearCardList[i].MoveToResult(_upBase[j], true);
                        return;
                    }
                }
            }
        }

        for (int i = 0; i < _lineCardList.Length; i++)
        {
            num = _lineCardList[i].Count;
            if (num == 0)
            {
                continue;
            }
            _tempAutoCompleteBase = _lineCardList[i][num - 1];
            for (int j = 0; j < _resultCardList.Length; j++)
            {
                num2 = _resultCardList[j].Count;
                if (num2 == 0)
                {
                    continue;
                }
                _tempAutoCompleteCheck = _resultCardList[j][num2 - 1];
                if (_tempAutoCompleteBase._poolName == _tempAutoCompleteCheck._poolName && _tempAutoCompleteCheck._cardNum == _tempAutoCompleteBase._cardNum - 1)
                {
                    _tempAutoCompleteBase.SetDepth(200);
                    _tempAutoCompleteBase.MoveToCard(_tempAutoCompleteCheck, true);
                    _tempAutoCompleteBase = null;
                    _tempAutoCompleteCheck = null;
                    return;
                }
            }
        }
        _tempAutoCompleteBase = null;
        _tempAutoCompleteCheck = null;

        for (int i = 0; i < _resultCardList.Length; i++)
        {
            num = _resultCardList[i].Count;
            if (num == 0)
            {
                continue;
            }
            _tempAutoCompleteCheck = _resultCardList[i][num - 1];
            for (int j = 0; j < _appearCardList.Count; j++)
            {
                if (_appearCardList[j]._poolName == _tempAutoCompleteCheck._poolName && _tempAutoCompleteCheck._cardNum == _appearCardList[j]._cardNum - 1)
                {
                    if (_appearCardList[j]._status.Equals(CARD_STATUS.BACK))
                    {
                        _appearCardList[j].AutoCompleteRotateForward();
                    }
                    _appearCardList[j].SetDepth(200);
                    _appearCardList[j].MoveToCard(_tempAutoCompleteCheck, true);
                    _tempAutoCompleteCheck = null;
                    return;
                }
            }
        }
        _tempAutoCompleteCheck = null;
    }

    /// <summary>
    /// Touch Move 발생시 이벤트 처리
    /// </summary>
    /// <param name="card"></param>
    /// <returns></returns>
    public bool CheckAutoMove(CCard card)
    {
        if (!_canAutoCheckClick) return false;
        _canAutoCheckClick = false;

        if (card._status == CARD_STATUS.BACK)
        {
            UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.CARD_LOCK);
            return false;
        }

        int count = 0;
        switch (card._position)
        {
            case CARD_POSITION.TOP:
            case CARD_POSITION.BOTTOM:
                // An ace goes to the first empty foundation.
                if (card._cardNum == 1)
                {
                    for (int i = 0; i < _resultCardList.Length; i++)
                    {
                        if (_resultCardList[i].Count == 0)
                        {
                            card.MoveToResult(_upBase[i]);
                            return true;
                        }
                    }
                }
                // Only a single card with nothing on it can go to a foundation, with the same suit
                // and one above the pile top.
                if (null == card._childCard)
                {
                    for (int i = 0; i < _resultCardList.Length; i++)
                    {
                        count = _resultCardList[i].Count;
                        if (count == 0)
                        {
                            continue;
                        }
                        _tempCheckCard = _resultCardList[i][count - 1];
                        if (_tempCheckCard._poolName == card._poolName && _tempCheckCard._cardNum == card._cardNum - 1)
                        {
                            card.MoveToCard(_tempCheckCard);
                            _tempCheckCard = null;
                            return true;
                        }
                    }
                }

                for (int i = 0; i < _lineCardList.Length; i++)
                {
                    if (card._position == CARD_POSITION.BOTTOM)
                    {
                        if (i == FastEnumConvert.ToInt32<CARD_LINE>(card._cardLine))
                            continue;
                    }

                    count = _lineCardList[i].Count;
                    // A king only goes to an empty line; any other card only onto a line top of
                    // the opposite colour exactly one higher.
                    if (card._cardNum == 13)
                    {
                        if (count == 0)
                        {
                            card.MoveToBottom(_botBase[i]);
                            return true;
                        }
                    }
                    else
                    {
                        #region EX
                        if (count > 0)
                        {//++가능 판단부터 해준다.
                            _tempCheckCard = _lineCardList[i][count - 1];
                            if (CheckValidCardPattern(card._poolName, _tempCheckCard._poolName))
                            {
                                if (_tempCheckCard._cardNum != card._cardNum + 1)
                                    continue;
                                card.MoveToCard(_tempCheckCard);
                                _tempCheckCard = null;
                                return true;
                            }
                        } else continue;
                        #endregion
                    }
                }
                _tempCheckCard = null;
                break;
            case CARD_POSITION.RESULT:
                break;
        }

        // Reached when no move exists or the card is on a foundation: the card shakes and the lock
        // sound plays.
        card.Shake();
        UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.CARD_LOCK);
        return false;
    }

    /// <summary>
    /// True only for opposite colours, with spade and clover black and diamond and heart red. For
    /// example (SPADE, HEART) gives true and (HEART, DIAMOND) false; any other POOL_NAME gives
    /// false.
    /// </summary>
    public bool CheckValidCardPattern(POOL_NAME src, POOL_NAME desc)
    {
        switch (src)
        {
            case POOL_NAME.SPADE:
            case POOL_NAME.CLOVER://spade와 clover는 red 체크
                switch (desc)
                {
                    case POOL_NAME.SPADE:
                    case POOL_NAME.CLOVER:
                        return false;

                    case POOL_NAME.DIAMOND:
                    case POOL_NAME.HEART:
                        return true;
                }
                break;
            case POOL_NAME.DIAMOND:
            case POOL_NAME.HEART://diamond와 heart는 black 체크
                switch (desc)
                {
                    case POOL_NAME.SPADE:
                    case POOL_NAME.CLOVER:
                        return true;

                    case POOL_NAME.DIAMOND:
                    case POOL_NAME.HEART:
                        return false;
                }
                break;
        }
        return false;
    }

    public void SetCanAppearCard(bool value)
    {
        _canAppearCard = value;
    }

    //Complete 이후 남은 복구 가능 카운트 감소
    public void UndoCompleteThree()
    {
        // Called as each undo movement ends, lowering the count that blocks undo and hint.
        _canUndoCount--;
    }

    public void AutoCheckComplte()
    {
        _canAutoCheckClick = true;
    }

    //왼손잡이 or 오른손잡이에 따라 카드의 좌표가 변경됨
    public void SwitchCardPos()
    {
        switch (_appManager.UserOption.card_pos)
        {
            case CardPos.Left:
                _backCardPos.localPosition = _leftPos[0];
                _upCardBasePoses[0].localPosition = _leftPos[1];
                _upCardBasePoses[1].localPosition = _leftPos[2];
                _upCardBasePoses[2].localPosition = _leftPos[3];
                _upCardBasePoses[3].localPosition = _leftPos[4];
                _appearCardPos.localPosition = _leftPos[5];
                _appearCardPoses[0].localPosition = _leftPos[6];
                _appearCardPoses[1].localPosition = _leftPos[7];
                _appearCardPoses[2].localPosition = _leftPos[8];
                _appManager.SetCardPos(CardPos.Left);
                break;

            case CardPos.Right:
                _backCardPos.localPosition = _rightPos[0];
                _upCardBasePoses[0].localPosition = _rightPos[1];
                _upCardBasePoses[1].localPosition = _rightPos[2];
                _upCardBasePoses[2].localPosition = _rightPos[3];
                _upCardBasePoses[3].localPosition = _rightPos[4];
                _appearCardPos.localPosition = _rightPos[5];
                _appearCardPoses[0].localPosition = _rightPos[6];
                _appearCardPoses[1].localPosition = _rightPos[7];
                _appearCardPoses[2].localPosition = _rightPos[8];
                _appManager.SetCardPos(CardPos.Right);
                break;
        }

        for (int i = 0; i < _appearCardList.Count; i++)
        {
            if (_appearCardList[i]._status.Equals(CARD_STATUS.BACK))
                _appearCardList[i]._transform.position = _backCardPos.position;
        }
        if (null != _appear1Card)
            _appear1Card._transform.position = _appearCardPoses[0].position;
        if (null != _appear2Card)
            _appear2Card._transform.position = _appearCardPoses[1].position;
        // ToArray copies the stack, so the slot cards can be moved without changing the stack.
        CCard[] temp = _appear3Card.ToArray();
        for (int i = 0; i < temp.Length; i++)
        {
            temp[i]._transform.position = _appearCardPoses[2].position;
        }
        for (int i = 0; i < _resultCardList.Length; i++)
        {
            for (int j = 0; j < _resultCardList[i].Count; j++)
            {
                _resultCardList[i][j]._transform.position = _upCardBasePoses[i].position;
            }
        }
        _appManager.UserInfoSave();
    }

    /// <summary>
    /// During the tutorial's first call, marks the face-up clover ace on a line top and plays the
    /// combo clip on it. Otherwise it marks the lowest-numbered active line top, by CompareCardNum,
    /// as a combo card and records it; null when none qualifies.
    /// </summary>
    public CCard GetComboCompleteCard()
    {
        if (UnitySingleton<AppManager>.Instance.UserPlay.tutorialIndex == 0 && _tutorialComboCard)
        {
            _tutorialComboCard = false;
            CCard card = null;
            for (int i = 0; i < _lineCardList.Length; i++)
            {
                if (_lineCardList[i].Count > 0)
                {
                    card = _lineCardList[i][_lineCardList[i].Count - 1];
                    if (!card._isComboCard && card._isActiveCard)
                    {
                        if (card._poolName == POOL_NAME.CLOVER && card._cardNum == 1)
                        {
                            card.SetIsComboCard(true);
                            Animation ani = card._gameobject.AddComponent<Animation>();
                            ani.clip = _tutorialComboAni;
                            ani.AddClip(_tutorialComboAni, "comboAni");
                            ani.Play("comboAni");
                            return card;
                        }
                    }
                }
            }
            return null;
        }
        else
        {
            List<CCard> list = new List<CCard>();
            CCard card = null;
            for (int i = 0; i < _lineCardList.Length; i++)
            {
                if (_lineCardList[i].Count > 0)
                {
                    card = _lineCardList[i][_lineCardList[i].Count - 1];
                    if (!card._isComboCard && card._isActiveCard)
                    {
                        list.Add(card);
                    }
                }
            }
            card = null;
            if (list.Count > 0)
            {
                list.Sort(new CompareCardNum());
                int temp1 = 0;
                int temp2 = list.Count;
                CCard temp3 = list[temp1];
                while (temp3._isComboCard)
                {
                    temp1++;
                    if (temp1 < temp2)
                    {
                        temp3 = list[temp1];
                    }
                    else break;
                }
                if (!temp3._isComboCard)
                {
                    temp3.SetIsComboCard(true);
                    _comboCardList.Add(temp3);
                    return temp3;
                }
                else
                {
                    return null;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Clears the combo mark on every recorded card and empties the list.
    /// </summary>
    public void ReleaseAllComboCard()
    {
        if (_comboCardList.Count > 0)
        {
            for (int i = _comboCardList.Count - 1; i >= 0; i--)
            {
                if (null != _comboCardList[i])
                {
                    _comboCardList[i].SetIsComboCard(false);
                }
            }
            _comboCardList.Clear();
        }
        _isReleaseAllCombo = true;
    }

    /// <summary>
    /// Removes one finished combo card by _index; the ticking sound stops once none remain.
    /// </summary>
    public void ReleaseComboEndCard(int index)
    {
        for (int i = 0; i < _comboCardList.Count; i++)
        {
            if (_comboCardList[i]._index.Equals(index))
            {
                _comboCardList.RemoveAt(i);
                break;
            }
        }

        if (ComboCardCount <= 0)
        {
            UnitySingleton<SoundManager>.Instance.TickTockStop();
        }
    }

    /// <summary>
    /// Ends play and jumps straight to the result state, without the win animation.
    /// </summary>
    public void CheatComplete()
    {
        SetIsIngame(false);
        _stageManager.SetGameStatus(GAME_STATUS.RESULT);
    }

    public void UpDownTransform(bool isUp)
    {
        StartCoroutine(UpDownProc(isUp));
    }

    /// <summary>
    /// Plays the container up or down clip and waits for it to finish; after moving up it switches
    /// to the play tab.
    /// </summary>
    private IEnumerator UpDownProc(bool isUp)
    {
        if (isUp)
        {
            _resultAni.Play(_aniName[1]);
        }
        else
        {
            _resultAni.Play(_aniName[0]);
        }

        while (_resultAni.isPlaying)
        {
            yield return null;
        }

        if (isUp)
        {
            UnitySingleton<IngameUIController>.Instance.SwitchTabToPlay(true);
        }

    }

    /// <summary>
    /// Works only in the lobby, outside the first lobby call and the tutorial, and toggles the card
    /// area between MID and DOWN.
    /// </summary>
    public void OnCLickDropDown()
    {
        if (_appManager._isFirstCallLobby)
            return;

        if (_appManager.UserPlay.tutorialIndex == 0)
            return;

        GAME_STATUS gameStatus = (GAME_STATUS)_stageManager.CurrentState;
        if (gameStatus != GAME_STATUS.LOBBY)
            return;
        UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.LOBBY_UPDOWN);
        switch (_currentCardParentPos)
        {
            case CARD_PARENT_POS.MID:
                DownCardPos();
                break;

            case CARD_PARENT_POS.DOWN:
                MidCardPos();
                break;
        }
    }

    /// <summary>
    /// Does nothing while a raise is already running.
    /// </summary>
    public void DropDownHide()
    {
        if (_upIngameCardPosProc != null)
            return;
        _upIngameCardPosProc = UpIngameCardPosProc();
        StartCoroutine(_upIngameCardPosProc);
    }

    /// <summary>
    /// Waits for the container animation, then raises the card area to the in-game position over
    /// about 1/3 s, points the tower view at where UITopPos will be, and starts the stage game.
    /// </summary>
    private IEnumerator UpIngameCardPosProc()
    {
        while (_resultAni.isPlaying)
        {
            yield return null;
        }

        yield return null;
        _widget.alpha = 1f;
        UnitySingleton<BotUI>.Instance.DownLobbyIcon(false, 3f, false);
        UnitySingleton<IngameUIController>.Instance.SwitchTabToPlay(false);
        Vector3 start = _parentTr.localPosition;
        Vector3 end = _cardParentPos[2];
        UICookingTower cookingTower = UICookingTower.Instance;
        // end - start is how far the parent will move, so this aims at UITopPos shifted by that
        // distance.
        Vector3 world_end = _parentTr.TransformPoint(end - start + _UITopPosTr.localPosition);
        cookingTower.SetCameraZoomIn(false);
        cookingTower.UIScreenViewChange(world_end, false, 0.4f);
        float fs = 0f;
        while (fs < 1f)
        {
            fs += Time.smoothDeltaTime * 3f;
            _parentTr.localPosition = Vector3.Lerp(start, end, fs);
            yield return null;
        }
        _parentTr.localPosition = end;
        _stageManager.GameStart(true);
        _dropArrowCol.enabled = false;
        _dropdownAni.Play(_dropAniName[1]);
        _upIngameCardPosProc = null;
    }

    /// <summary>
    /// isNow snaps to MID at once with the arrow shown; otherwise it slides there. A running slide
    /// makes the call do nothing.
    /// </summary>
    public void MidCardPos(bool isNow = false)
    {
        if (_upDownProc != null)
            return;
        _currentCardParentPos = CARD_PARENT_POS.MID;
        if (isNow)
        {
            _parentTr.localPosition = _cardParentPos[1];
            _dropArrowSpr.flip = UIBasicSprite.Flip.Vertically;
            _dropdownAni.Play(_dropAniName[0]);
            _dropArrowCol.enabled = true;
            _widget.alpha = 1f;
            UnitySingleton<UIWinningStreak>.Instance.OffWinningStreakObj(true);
            UnitySingleton<UIWinningStreak>.Instance.OnWinningStreakObj();
            UICookingTower.Instance.SetCameraZoomIn(true);
            UICookingTower.Instance.UIScreenViewChange(_UITopPosTr.position, false, 0.4f);
        }
        else
        {
            _upDownProc = UpDownProc(_currentCardParentPos);
            StartCoroutine(_upDownProc);
        }
    }

    /// <summary>
    /// DOWN uses BotUI's world position and hides the widget.
    /// </summary>
    public void DownCardPos(bool isNow = false)
    {
        if (_upDownProc != null)
            return;
        _currentCardParentPos = CARD_PARENT_POS.DOWN;
        if (isNow)
        {
            _parentTr.position = UnitySingleton<BotUI>.Instance._cardDownPosTr.position;
            _dropArrowSpr.flip = UIBasicSprite.Flip.Nothing;
            _dropdownAni.Play(_dropAniName[0]);
            _dropArrowCol.enabled = true;
            UnitySingleton<IngameUIController>.Instance.SwitchTabToPlay(false);
            _widget.alpha = 0f;
            UnitySingleton<UIWinningStreak>.Instance.OffWinningStreakObj(true);
            UICookingTower.Instance.UIScreenViewChange(_UITopPosTr.position, true, 0.4f);
        }
        else
        {
            _upDownProc = UpDownProc(_currentCardParentPos);
            StartCoroutine(_upDownProc);
        }
    }

    /// <summary>
    /// UP is the in-game position, with the arrow and its collider hidden.
    /// </summary>
    public void UpCardPos(bool isNow = false)
    {
        if (_upDownProc != null)
            return;
        _currentCardParentPos = CARD_PARENT_POS.UP;
        if (isNow)
        {
            _parentTr.localPosition = _cardParentPos[2];
            _dropArrowSpr.flip = UIBasicSprite.Flip.Vertically;
            _dropdownAni.Play(_dropAniName[1]);
            _dropArrowCol.enabled = false;
            _widget.alpha = 1f;
            UnitySingleton<UIWinningStreak>.Instance.OnWinningStreakObj();
            UICookingTower.Instance.UIScreenViewChange(_UITopPosTr.position, true, 0.4f);
        }
        else
        {
            _upDownProc = UpDownProc(_currentCardParentPos);
            StartCoroutine(_upDownProc);
        }
    }

    /// <summary>
    /// Slides the card area. The speed starts at 4 and falls by 8 per second to a floor of 1, so it
    /// eases out: at 60 fps the first frame moves fs by about 0.067.
    /// </summary>
    private IEnumerator UpDownProc(CARD_PARENT_POS pos)
    {
        float fs = 0f;

        float alphaDelay = 0.5f;
        float alphaFs = 0f;
        float changeSpeed = 0f;
        Vector3 start, end;
        start = end = Vector3.zero;
        float currentAlpha = _widget.alpha;
        Vector3 tower_end = Vector3.zero;
        switch (pos)
        {
            case CARD_PARENT_POS.UP:
                changeSpeed = 4f;
                start = _parentTr.localPosition;
                end = _cardParentPos[2];
                UnitySingleton<UIWinningStreak>.Instance.OnWinningStreakObj();
                tower_end = _parentTr.TransformPoint(end - _parentTr.localPosition + _UITopPosTr.localPosition);
                break;

            case CARD_PARENT_POS.MID:
                changeSpeed = 4f;
                start = _parentTr.localPosition;
                end = _cardParentPos[1];
                UnitySingleton<UIWinningStreak>.Instance.OnWinningStreakObj();
                tower_end = _parentTr.TransformPoint(end - _parentTr.localPosition + _UITopPosTr.localPosition);
                break;

            case CARD_PARENT_POS.DOWN:
                changeSpeed = 4f;
                UnitySingleton<IngameUIController>.Instance.SwitchTabToPlay(false);
                start = _parentTr.position;
                end = UnitySingleton<BotUI>.Instance._cardDownPosTr.position;
                UnitySingleton<UIWinningStreak>.Instance.OffWinningStreakObj(false);
                tower_end = end + (_UITopPosTr.position - start);
                break;
        }
        UICookingTower.Instance.UIScreenViewChange(tower_end, false, 0.4f);

        while (fs < 1f)
        {
            float deltaTime = Time.smoothDeltaTime;
            fs += deltaTime * changeSpeed;
            changeSpeed -= deltaTime * 8f;
            changeSpeed = Mathf.Max(changeSpeed, 1);

            switch (pos)
            {
                case CARD_PARENT_POS.UP:
                case CARD_PARENT_POS.MID:
                    _parentTr.localPosition = Vector3.Lerp(start, end, fs);
                    // UP and MID fade in only after half the travel; DOWN fades out only during
                    // the first half. The end values are set outright after the loop.
                    if (fs >= alphaDelay)
                    {
                        alphaFs += deltaTime * 3f * 2f;
                    }
                    _widget.alpha = Mathf.Lerp(currentAlpha, 1f, alphaFs);
                    break;

                case CARD_PARENT_POS.DOWN:
                    _parentTr.position = Vector3.Lerp(start, end, fs);
                    if (fs <= alphaDelay)
                    {
                        alphaFs += deltaTime * 3f * 2f;
                    }
                    _widget.alpha = Mathf.Lerp(currentAlpha, 0f, alphaFs);
                    break;
            }
            yield return null;
        }
        if (pos == CARD_PARENT_POS.UP)
        {
            _parentTr.localPosition = end;
            _dropArrowSpr.flip = UIBasicSprite.Flip.Vertically;
            UnitySingleton<IngameUIController>.Instance.SwitchTabToPlay(true);
            _widget.alpha = 1f;
        }
        else if (pos == CARD_PARENT_POS.MID)
        {
            _parentTr.localPosition = end;
            _dropArrowSpr.flip = UIBasicSprite.Flip.Vertically;
            UnitySingleton<IngameUIController>.Instance.SwitchTabToPlay(true);
            _widget.alpha = 1f;
        }
        else if (pos == CARD_PARENT_POS.DOWN)
        {
            _parentTr.position = end;
            _dropArrowSpr.flip = UIBasicSprite.Flip.Nothing;
            _widget.alpha = 0f;
        }
        _upDownProc = null;
    }

    /// <summary>
    /// Shows the drop arrow for the lobby and makes it clickable.
    /// </summary>
    public void LobbyEnterDropDown()
    {
        _dropArrowSpr.flip = UIBasicSprite.Flip.Vertically;
        _dropdownAni.Play(_dropAniName[0]);
        _dropArrowCol.enabled = true;
    }

    /// <summary>
    /// Puts every card on the foundations in rank order, ace first, each parented to the card below
    /// it in its pile. Spade, diamond, clover and heart go to piles 0..3. It does nothing outside a
    /// game.
    /// </summary>
    private void SetClearCard()
    {
        if (!_isInGame)
            return;
        int n = 0;
        int value = 1;
        int temp = 0;

        for (int i = 0; i < _resultCardList.Length; i++)
        {
            _resultCardList[i].Clear();
        }

        // Each pass places every card of rank value, so 13 passes place all 52 cards.
        while (n < _cardCount)
        {
            for (int i = 0; i < _wholeCardList.Count; i++)
            {
                if (_wholeCardList[i]._cardNum.Equals(value))
                {
                    switch (_wholeCardList[i]._poolName)
                    {
                        case POOL_NAME.SPADE:
                            _resultCardList[0].Add(_wholeCardList[i]);
                            _wholeCardList[i].SetClearCard();
                            if (value.Equals(1))
                            {
                                _wholeCardList[i]._transform.parent = _transform;
                                _wholeCardList[i]._transform.position = _upBase[0]._transform.position;
                            }
                            else
                            {
                                _wholeCardList[i]._transform.parent = _resultCardList[0][_resultCardList[0].Count - 2]._transform;
                                _wholeCardList[i]._transform.localPosition = Vector3.zero;
                            }
                            temp = _resultCardList[0][_resultCardList[0].Count - 1]._depth;
                            n++;
                            break;
                        case POOL_NAME.DIAMOND:
                            _resultCardList[1].Add(_wholeCardList[i]);
                            _wholeCardList[i].SetClearCard();
                            if (value.Equals(1))
                            {
                                _wholeCardList[i]._transform.parent = _transform;
                                _wholeCardList[i]._transform.position = _upBase[1]._transform.position;
                            }
                            else
                            {
                                _wholeCardList[i]._transform.parent = _resultCardList[1][_resultCardList[1].Count - 2]._transform;
                                _wholeCardList[i]._transform.localPosition = Vector3.zero;
                            }
                            n++;
                            break;
                        case POOL_NAME.CLOVER:
                            _resultCardList[2].Add(_wholeCardList[i]);
                            _wholeCardList[i].SetClearCard();
                            if (value.Equals(1))
                            {
                                _wholeCardList[i]._transform.parent = _transform;
                                _wholeCardList[i]._transform.position = _upBase[2]._transform.position;
                            }
                            else
                            {
                                _wholeCardList[i]._transform.parent = _resultCardList[2][_resultCardList[2].Count - 2]._transform;
                                _wholeCardList[i]._transform.localPosition = Vector3.zero;
                            }
                            n++;
                            break;
                        case POOL_NAME.HEART:
                            _resultCardList[3].Add(_wholeCardList[i]);
                            _wholeCardList[i].SetClearCard();
                            if (value.Equals(1))
                            {
                                _wholeCardList[i]._transform.parent = _transform;
                                _wholeCardList[i]._transform.position = _upBase[3]._transform.position;
                            }
                            else
                            {
                                _wholeCardList[i]._transform.parent = _resultCardList[3][_resultCardList[3].Count - 2]._transform;
                                _wholeCardList[i]._transform.localPosition = Vector3.zero;
                            }
                            n++;
                            break;
                    }
                }
            }
            value++;
        }

        // Depth rises by 5 per card, rank by rank across the piles.
        for (int i = 0; i < _oneKindCardCount; i++)
        {
            for (int j = 0; j < _resultCardList.Length; j++)
            {
                _resultCardList[j][i].SetDepth(temp, true);
                temp += 5;
            }
        }
    }

    /// <summary>
    /// Returns the first card of the given suit and number, or null.
    /// </summary>
    public CCard GetTutorialCardPos(POOL_NAME pool, int cardNum)
    {
        CCard cCard = null;
        for (int i = 0; i < _wholeCardList.Count; i++)
        {
            cCard = _wholeCardList[i];
            if (cCard._poolName.Equals(pool))
            {
                if (cCard._cardNum.Equals(cardNum))
                {
                    return cCard;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// World position of tableau anchor num, from 0 to 6.
    /// </summary>
    public Vector3 GetBasePos(int num)
    {
        return _cardBasePoses[num].position;
    }

    /// <summary>
    /// World position of foundation anchor num, from 0 to 3.
    /// </summary>
    public Vector3 GetAPos(int num)
    {
        return _upCardBasePoses[num].position;
    }

    public void InitCardManagerPos()
    {
        _transform.localPosition = Vector3.zero;
        _bgTr.localPosition = new Vector3(0f, -365f, 0f);
    }

    /// <summary>
    /// Static flag, so all cards read the same value.
    /// </summary>
    public void SetCanCardClick(bool value)
    {
        _canCardClick = value;
    }

    public void SetIsIngame(bool value)
    {
        _isInGame = value;
    }

    public void SetTutorialPopupOn(bool value)
    {
        _isTutorialPopupOn = value;
    }
}
