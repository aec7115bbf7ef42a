/*
 * Runs a scripted, data-driven tutorial in a card game. Awake caches the popup's bubble, finger,
 * highlight and chef parts, and Init builds the scripted card moves and then starts the
 * TutorialProc coroutine. That coroutine walks every step of every tutorial category from
 * DataManager. For each step it types the text, optionally highlights an area, and then waits for
 * either a bubble tap or the required card move. Other code signals it through ClickBubble and
 * CheckTutorial, and CurrentMoveCard tells it which card the step expects. When the last step
 * ends, progress is saved and CardManager is told the tutorial finished.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour
{

    private GameObject  _popup;
    private Animation   _bubbleAni;
    private UILabel     _message;

    private GameObject _nextObj;

    /// <summary>
    /// Cards the player must move, one entry per playable step, in order; index i here pairs with
    /// index i of _tutorialDescCardList (the destination) and _tutorialCardCheck (done flag).
    /// </summary>
    private List<TutorialCard> _tutorialCardList;
    private List<TutorialCard> _tutorialDescCardList;
    private List<bool> _tutorialCardCheck;
    /// <summary>
    /// Shared cursor into the three parallel lists; it advances only after a playable step
    /// completes, so playable steps in the data are matched to list entries in order.
    /// </summary>
    private int _tutorialCardIndex;

    /// <summary>
    /// Number of tutorial categories to play, with categories numbered from 0.
    /// </summary>
    private int _tutorialCount;
    private int _currentTutorialCount;

    public bool _isTutorialOn
    {
        get;
        private set;
    }

    private bool _isBubbleClick;
    private bool _canBubbleClick;
    /// <summary>
    /// Set by any bubble tap; it cuts the typewriter loop short for the current step and is reset
    /// at the start of each step.
    /// </summary>
    private bool _isSkip;

    public bool _canClickTutorialCard
    {
        get; private set;
    }

    // Finger
    private Transform   _fingerTr;
    private UISprite    _fingerSpr;
    private Animation   _fingerAni;
    private UISprite    _fingerCircle;
    private Animation   _fingerCircleAni;

    // DotRounding
    private Dimension[] _dotRoundDimension = new Dimension[]
    {
        new Dimension(694, 604),
        new Dimension(108, 150),
        new Dimension(422, 150),
        new Dimension(276, 64)
    };

    /// <summary>
    /// Indexed by the step's round value together with _dotRoundDimension, so both arrays must keep
    /// the same length and order.
    /// </summary>
    private Vector3[]   _dotRoundPosition = new Vector3[]
    {
        new Vector3(-3f, -205f, 0f),
        new Vector3(299f, 158f, 0f),
        new Vector3(-148f, 158f, 0f),
        new Vector3(151f, 616f, 0f)
    };
    private Transform   _dotRoundTr;
    private UISprite    _dotRoundSpr;
    private Animation   _dotRoundAni;

    // HintCard
    private CObject _hintCard;

    private CCard   _startCard;
    private CCard   _endCard;
    
    private IEnumerator _playHintCardProc;

    private bool isHintCardOn;

    private Vector3 _startPos;
    private Vector3 _endPos;

    // Chef
    private Animator    _chefAnimator;
    private int         _chefAniParam;

    private StageManager    _stageManager;

    private void Awake()
    {

        // Every Find below assumes this exact child hierarchy under the popup; a renamed child
        // makes the following GetComponent calls throw.
        _popup = transform.Find("Popup").gameObject;

        _bubbleAni = _popup.transform.Find("Bubble").GetComponent<Animation>();
        _message = _popup.transform.Find("Bubble/Label").GetComponent<UILabel>();
        _nextObj = _popup.transform.Find("Bubble/Next").gameObject;
        _nextObj.SetActive(false);

        // FingerInit
        _fingerTr = _popup.transform.Find("Finger");
        _fingerSpr = _fingerTr.Find("FingerSpr").GetComponent<UISprite>();
        _fingerAni = _fingerSpr.GetComponent<Animation>();
        _fingerCircle = _fingerTr.Find("Sprite").GetComponent<UISprite>();
        _fingerCircleAni = _fingerCircle.GetComponent<Animation>();
        _fingerSpr.enabled = false;
        _fingerCircle.enabled = false;

        // DotRoundInit
        _dotRoundTr = _popup.transform.Find("DotRoundPanel/Dot");
        _dotRoundSpr = _dotRoundTr.GetComponent<UISprite>();
        _dotRoundAni = _dotRoundTr.GetComponent<Animation>();
        _dotRoundSpr.enabled = false;

        // ChefInit
        _chefAnimator = _popup.transform.Find("Character/Root").GetComponent<Animator>();
        // Hashed once so the per-step SetBool calls avoid string lookups.
        _chefAniParam = Animator.StringToHash("talking");
        _chefAnimator.SetBool(_chefAniParam, false);


        _stageManager = FindObjectOfType<StageManager>();
    }

    public void Init()
    {
        // Slot 3 is replaced with a world position taken from TopUI; TutorialProc applies slot 3
        // through position rather than localPosition for this reason.
        _dotRoundPosition[3] = TopUI.Instance._comboMPosition;
        _dotRoundPosition[3].x -= 0.03f;

        // List Init
        _isTutorialOn = true;
        _tutorialCardIndex = 0;

        // The lists are reused and cleared on repeated Init calls, so restarting the tutorial
        // drops earlier progress instead of appending to it.
        if (null == _tutorialCardList)
        {
            _tutorialCardList = new List<TutorialCard>();
        }
        else
        {
            _tutorialCardList.Clear();
        }
       
        if (null == _tutorialDescCardList)
        {
            _tutorialDescCardList = new List<TutorialCard>();
        }
        else
        {
            _tutorialDescCardList.Clear();
        }
        
        if (null == _tutorialCardCheck)
        {
            _tutorialCardCheck = new List<bool>();
        }
        else
        {
            _tutorialCardCheck.Clear();
        }
        
        // 하 트 J

        _tutorialCardList.Add(new TutorialCard(POOL_NAME.HEART, 12, TUTORIAL_POS_KIND.CARD, 0));
        _tutorialDescCardList.Add(new TutorialCard(POOL_NAME.SPADE, 13, TUTORIAL_POS_KIND.CARD, 0));
        _tutorialCardCheck.Add(false);
        
        // 하트 J같은 모양 개별 이동 (베이스, 히든 판단)

        _tutorialCardList.Add(new TutorialCard(POOL_NAME.CLOVER, 11, TUTORIAL_POS_KIND.CARD, 0));
        _tutorialDescCardList.Add(new TutorialCard(POOL_NAME.HEART, 12, TUTORIAL_POS_KIND.CARD, 0));
        _tutorialCardCheck.Add(false);
        
        // 히든 베이니까 다시 넣기
        _tutorialCardList.Add(new TutorialCard(POOL_NAME.DIAMOND, 10, TUTORIAL_POS_KIND.CARD, 0));
        _tutorialDescCardList.Add(new TutorialCard(POOL_NAME.CLOVER, 11, TUTORIAL_POS_KIND.CARD, 0));
        _tutorialCardCheck.Add(false);
        
        // 클로버 J 베이스로 이동
        _tutorialCardList.Add(new TutorialCard(POOL_NAME.SPADE, 13, TUTORIAL_POS_KIND.CARD, 0));
        _tutorialDescCardList.Add(new TutorialCard(POOL_NAME.CLOVER, 11, TUTORIAL_POS_KIND.BASE, 0));
        _tutorialCardCheck.Add(false);

        // A 개별 이동 안내
        _tutorialCardList.Add(new TutorialCard(POOL_NAME.DIAMOND, 1, TUTORIAL_POS_KIND.CARD, 0));
        _tutorialDescCardList.Add(new TutorialCard(POOL_NAME.DIAMOND, 1, TUTORIAL_POS_KIND.A, 0));
        _tutorialCardCheck.Add(false);

        _tutorialCardList.Add(new TutorialCard(POOL_NAME.CLOVER, 1, TUTORIAL_POS_KIND.CARD, 0));
        _tutorialDescCardList.Add(new TutorialCard(POOL_NAME.DIAMOND, 1, TUTORIAL_POS_KIND.A, 1));
        _tutorialCardCheck.Add(false);

        // A 이동 가능한 카드가 없는 부분 안내
        _tutorialCardList.Add(new TutorialCard(POOL_NAME.SPADE, 9, TUTORIAL_POS_KIND.CARD, 0));
        _tutorialDescCardList.Add(new TutorialCard(POOL_NAME.DIAMOND, 1, TUTORIAL_POS_KIND.NONE, 1));
        _tutorialCardCheck.Add(false);

        // 개별 이동 지점 올바르지 않았을 때 안내
        _tutorialCardList.Add(new TutorialCard(POOL_NAME.SPADE, 9, TUTORIAL_POS_KIND.CARD, 0));
        _tutorialDescCardList.Add(new TutorialCard(POOL_NAME.DIAMOND, 10, TUTORIAL_POS_KIND.CARD, 0));
        _tutorialCardCheck.Add(false);
        
        // Init must run after Awake, because StartTutorial activates the cached popup and starts
        // the coroutine that uses all cached parts.
        StartTutorial();
    }

    /// <summary>
    /// Throws once all scripted moves are used up, because the index then equals the list count;
    /// callers should check IsTutorialEnd first.
    /// </summary>
    public TutorialCard CurrentMoveCard()
    {
        return _tutorialCardList[_tutorialCardIndex];
    }

    /// <summary>
    /// Returns true when every scripted move has been done, and it also saves progress and clears
    /// _isTutorialOn. Calling it repeatedly after that point saves each time.
    /// </summary>
    public bool IsTutorialEnd()
    {
        if(_tutorialCardList.Count <= _tutorialCardIndex) { 
            AppManager.Instance.SetTutorialIndex();
            AppManager.Instance.UserInfoSave();
            _isTutorialOn = false;
            return true;
        }
        return false;
    }
    
    private void StartTutorial()
    {
        _popup.SetActive(true);

        // For example, if the highest category is 4, _tutorialCount is 5 and the loop below plays
        // categories 0 through 4.
        _tutorialCount = DataManager.Instance.MaxTutorialCategory() + 1; // Zero Stert Index
        _currentTutorialCount = 0;

        _tutorialProc = TutorialProc();
        StartCoroutine(_tutorialProc);
    }

    /// <summary>
    /// Maps a suit pool to its matching hint-card pool; any other pool falls back to the plain card
    /// pool.
    /// </summary>
    private POOL_NAME GetHintCardPoolName(POOL_NAME pool)
    {
        switch(pool)
        {
            case POOL_NAME.HEART:
                return POOL_NAME.HEARTHINT;
            case POOL_NAME.SPADE:
                return POOL_NAME.SPADEHINT;
            case POOL_NAME.CLOVER:
                return POOL_NAME.CLOVERHINT;
            case POOL_NAME.DIAMOND:
                return POOL_NAME.DIAMONDHINT;
            default:
                return POOL_NAME.CARD;
        }
    }

    private IEnumerator _tutorialProc = null;
    /// <summary>
    /// Outer loop runs over categories and inner loop over step ids within a category; each step
    /// either waits for a card move (playable == 1) or for a tap on the bubble.
    /// </summary>
    private IEnumerator TutorialProc()
    {
        int maxId = 0;
        int currentId = 0;

        ExportTutorial info = null;

        float fs = 0f;
        while(_currentTutorialCount < _tutorialCount)
        {
            maxId = DataManager.Instance.GetTutorialCategoryIdCount(_currentTutorialCount);
            currentId = 0;
            
            while(currentId < maxId)
            {
                _isSkip = false;

                // Card input is blocked during every step's text and is only reopened for playable
                // steps.
                CardManager.Instance.SetCardProcessing(true);
                _isBubbleClick = false;
                _canBubbleClick = false;

                info = DataManager.Instance.GetTutorialInfo(_currentTutorialCount, currentId);
                string text = DataManager.Instance.GetTutorialDesc(_currentTutorialCount, currentId);
                int lenth = text.Length;

                string modifiText = string.Empty;
                int currentIndex = 0;

                _message.text = string.Empty;

                _chefAnimator.SetBool(_chefAniParam, true);
                _bubbleAni.Play();

                while (currentIndex < lenth && !_isSkip)
                {
                    // ParseSymbol moves currentIndex past any markup symbol starting there, so the
                    // substring never ends inside a tag; one more character is revealed each
                    // frame.
                    NGUIText.ParseSymbol(text, ref currentIndex);
                    modifiText = text.Substring(0, currentIndex);
                    currentIndex++;

                    _message.text = modifiText;
                    
                    yield return null;
                }

                _chefAnimator.SetBool(_chefAniParam, false);
                
                // Covers the skip case, where the loop exits early with partial text.
                _message.text = text;

                // A negative round means no highlight; values 0 to 3 index the dimension and
                // position arrays.
                if (-1 < info.round)
                {
                    _dotRoundSpr.enabled = true;
                    _dotRoundSpr.SetDimensions(_dotRoundDimension[info.round].x, _dotRoundDimension[info.round].y);
                    if (3 == info.round)
                    {
                        _dotRoundTr.position = _dotRoundPosition[info.round];
                    }
                    else
                    {
                        _dotRoundTr.localPosition = _dotRoundPosition[info.round];
                    }
                    _dotRoundAni.Play();
                }

                // Playable step: the finger points at the expected card and the coroutine waits
                // until CheckTutorial marks this entry done.
                if (1 == info.playable)
                {
                    CardManager.Instance.SetCardProcessing(false);
                    _startCard = CardManager.Instance.GetTutorialCardPos(_tutorialCardList[_tutorialCardIndex]._poolName, _tutorialCardList[_tutorialCardIndex]._cardNum);
                    _startPos = _startCard._transform.position;

                    isHintCardOn = false;
                    // CARD targets another card, BASE and A target a line position from
                    // CardManager; NONE leaves isHintCardOn false, so no moving hint card is
                    // shown.
                    switch (_tutorialDescCardList[_tutorialCardIndex]._posKind)
                    {
                        case TUTORIAL_POS_KIND.CARD:
                            _endCard = CardManager.Instance.GetTutorialCardPos(_tutorialDescCardList[_tutorialCardIndex]._poolName, _tutorialDescCardList[_tutorialCardIndex]._cardNum);
                            _endPos = _endCard._transform.position;
                            isHintCardOn = true;
                            break;
                        case TUTORIAL_POS_KIND.BASE:
                            _endPos = CardManager.Instance.GetBasePos(_tutorialDescCardList[_tutorialCardIndex]._lineNum);
                            isHintCardOn = true;
                            break;
                        case TUTORIAL_POS_KIND.A:
                            _endPos = CardManager.Instance.GetAPos(_tutorialDescCardList[_tutorialCardIndex]._lineNum);
                            isHintCardOn = true;

                            break;
                    }

                    if (isHintCardOn)
                    {
                        if (null != _playHintCardProc)
                        {
                            StopCoroutine(_playHintCardProc);
                        }
                        _playHintCardProc = PlayHintCard();
                        StartCoroutine(_playHintCardProc);                        
                    }

                    // The finger is placed on the card to move, raised by 0.05 world units when
                    // that card's number is 13.
                    Vector3 pos = _startCard._transform.position;

                    if (13 == CurrentMoveCard()._cardNum)
                    {
                        pos.y += 0.05f;
                    }

                    _fingerSpr.enabled = true;
                    _fingerCircle.enabled = true;
                    _fingerTr.position = pos;

                    _fingerCircleAni.Play();
                    _fingerAni.Play();

                    _canClickTutorialCard = true;

                    // Blocks here until CheckTutorial sets this entry's flag; the index must not
                    // move until that happens.
                    while (false == _tutorialCardCheck[_tutorialCardIndex])
                    {
                        yield return null;
                    }

                    // The hint loop is stopped from outside because its own condition is still
                    // true at this point.
                    if (null != _playHintCardProc)
                    {
                        StopCoroutine(_playHintCardProc);
                        _playHintCardProc = null;
                    }

                    if (true == isHintCardOn)
                    {
                        _hintCard.ObjectOff();
                    }

                    _canClickTutorialCard = false;

                    _fingerAni.Stop();
                    _fingerCircleAni.Stop();
                    _fingerSpr.enabled = false;
                    _fingerCircle.enabled = false;

                    // Advancing here makes the next playable step and CurrentMoveCard use the next
                    // scripted move.
                    _tutorialCardIndex++;
                }
                else
                {
                    fs = 0f;
                    yield return null;
                    // Item step: each of the three item counts is set to the same starting amount,
                    // one per frame, followed by a one-second pause before the item animation
                    // starts.
                    if (1 == info.item)
                    {
                        int end = FirebaseDatabaseManager.Instance._firstItemCount;

                        fs = 0f;

                        AppManager.Instance.SetShuffleItem(end);
                        BotUI.Instance.SetLerpShuffle(0);
                        yield return null;

                        AppManager.Instance.SetHintItem(end);
                        BotUI.Instance.SetLerpHint(0);
                        yield return null;

                        AppManager.Instance.SetUndoItem(end);
                        BotUI.Instance.SetLerpUndo(0);
                        yield return null;

                        while (fs < 1f)
                        {
                            fs += Time.deltaTime;
                            yield return null;
                        }

                        BotUI.Instance.AllItemAni(true);

                    }

                    _nextObj.SetActive(true);
                    
                    // Only from this point can ClickBubble end the step; taps made while the text
                    // was typing only skip the text.
                    _canBubbleClick = true;

                    while (false == _isBubbleClick)
                    {
                        yield return null;
                    }

                    // Turns off the item animation that was started above for the same kind of
                    // step.
                    if (1 == info.item)
                    {
                        BotUI.Instance.AllItemAni(false);
                    }

                    _nextObj.SetActive(false);
                }

                // After step 1 of category 4, the stage's tutorial combo card loses its Animation
                // component and its scale is reset, so it stays still at normal size.
                if (4 == _currentTutorialCount && 1 == currentId)
                {
                    if (null != _stageManager._tutorialComboCard)
                    {
                        Animation eAni = _stageManager._tutorialComboCard.GetComponent<Animation>();
                        eAni.Stop();
                        GameObject.Destroy(eAni);
                        _stageManager._tutorialComboCard._transform.localScale = Vector3.one;
                        _stageManager._tutorialComboCard = null;
                    }
                }

                // The highlight is cleared after every step, whether or not one was shown.
                _dotRoundAni.Stop();
                _dotRoundSpr.enabled = false;

                currentId++;
                yield return null;
            }

            _currentTutorialCount++;
            yield return null;
        }

        // Reopens card input, hides the popup, saves progress, and then tells CardManager the
        // tutorial ended.
        CardManager.Instance.SetCardProcessing(false);
        _popup.SetActive(false);
        AppManager.Instance.SetTutorialIndex();
        AppManager.Instance.UserInfoSave();
        _isTutorialOn = false;
        CardManager.Instance.TutorialEnd();
        _tutorialProc = null;
    }

    /// <summary>
    /// Repeatedly takes a hint card from the pool matching the current card's suit and sends it
    /// from the start card toward _endPos. It waits for that card to deactivate, pauses one second,
    /// and starts again until TutorialProc stops the coroutine.
    /// </summary>
    private IEnumerator PlayHintCard()
    {
        float fs = 0f;
        while (isHintCardOn)
        {
            // _hintCard keeps the latest instance so TutorialProc can switch it off when the step
            // completes.
            _hintCard = ObjectPool.Instance.GetObject(GetHintCardPoolName(_tutorialCardList[_tutorialCardIndex]._poolName)).InitHintCard(_startCard, _startPos, _endPos, 500);

            while (_hintCard._gameobject.activeSelf && isHintCardOn)
            {
                yield return null;
            }

            fs = 0f;
            while (fs < 1f)
            {
                fs += Time.deltaTime;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Every tap sets skip, but only after the Next marker is shown does a tap end the step.
    /// </summary>
    public void ClickBubble()
    {
        _isSkip = true;
        if(_canBubbleClick)
        {
            _isBubbleClick = true;
        }
    }

    /// <summary>
    /// Marks the current scripted move as done, which releases TutorialProc's wait; it throws if
    /// called after all moves are used up.
    /// </summary>
    public void CheckTutorial()
    {
        _tutorialCardCheck[_tutorialCardIndex] = true;
    }

}
