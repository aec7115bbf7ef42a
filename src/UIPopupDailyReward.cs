/*
 * Runs a daily reward popup that deals four face-down cards, lets the player flip one, reveals the
 * rest and then grants the flipped rewards. OnAwake caches every card part, loads a weighted
 * reward table and calls Open, which draws one reward per card slot into _curentRewardInfo and
 * starts InitPosProc to spread the cards. Clicks are ignored until that coroutine sets
 * _initPosComplete. A click records the slot in _selectedReward and _selectedIndex, removes it
 * from _rotIndex and runs OpenCardProc, which flips the chosen card and then the others. ClickRecv
 * stores the next claim time and starts RecvProc, which grants the selected rewards and closes
 * through OnPopupCustom.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// All per-card arrays are indexed by slot 0 to 3, matching the child objects "popup/Bg/1" to
/// "popup/Bg/4".
/// </summary>
public class UIPopupDailyReward : UIPopupBase
{
    private Transform _transform;     
    private DAILY_KIND _dailyKind;
    private GAME_STATUS _preStatus;

    /// <summary>
    /// Icon sprite names used by SetIcon, in the order hint, undo, shuffle, coin, jackpot.
    /// </summary>
    private string[] _itemSprNames = new string[5]
    {
        "dailyhint",
        "dailyundo",
        "dailyshuffle",
        "dailycoin",
        "dailyjackpot"
    };

    private Transform[] _cards;
    private UISprite[] _backCard;
    private UISprite[] _frontCard;
    private GameObject[] _oneItem;
    private UISprite[] _oneItemIcon;
    private UILabel[] _count;
    private Animation[] _cardAni;
    private Transform[] _shadowTr;
    private AudioSource[] _audioSource;
    private GameObject _recvBtn;

    /// <summary>
    /// Colliders stay disabled from the start of a deal until InitPosProc finishes, and again once
    /// a card is opened, so only one card can be picked per deal.
    /// </summary>
    private BoxCollider2D[] _cardCollider;

    /// <summary>
    /// Reward shown on each of the four card slots, filled by InitRewardCard.
    /// </summary>
    private DailyPresentInfo[] _curentRewardInfo = new DailyPresentInfo[4];
    /// <summary>
    /// Full weighted reward table; each entry carries a kind, an amount and a relative rate.
    /// </summary>
    private DailyPresentInfo[] _presentInfo;
    /// <summary>
    /// Positions in _presentInfo that are still available to draw; each draw removes entries, so
    /// the four slots are drawn from a shrinking pool.
    /// </summary>
    private List<int> _presentIndex = new List<int>();

    /// <summary>
    /// Rewards of the cards the player has opened; RecvProc grants exactly these.
    /// </summary>
    private List<DailyPresentInfo> _selectedReward = new List<DailyPresentInfo>();
    /// <summary>
    /// Slot numbers of the opened cards, kept parallel to _selectedReward.
    /// </summary>
    private List<int> _selectedIndex = new List<int>();

    // 시작 각도 
    private Quaternion _rotAngle = Quaternion.Euler(new Vector3(0.0f, 180f, 0.0f));

    // 종료 각도
    private Quaternion _baseAngle = Quaternion.identity;

    // 초기 카드의 위치
    private Vector3[] _initPos = new Vector3[4] {
        new Vector3(-210f, 0.0f, 0.0f),
        new Vector3(-70f, 0.0f, 0.0f),
        new Vector3(70f, 0.0f, 0.0f),
        new Vector3(210f, 0.0f, 0.0f),
    };

    /// <summary>
    /// Centre point that every card starts from before InitPosProc moves it out to _initPos.
    /// </summary>
    private Vector3 _initZeroPos = new Vector3(0.0f, 0.0f, 0.0f);

    // 일반 카드(뒷면) 상태의 카드 순서를 재정리하기 위해
    private List<int> _rotIndex = new List<int>();
    
    /// <summary>
    /// Index 0 is full size for cards in play, and index 1 is the reduced size applied to unpicked
    /// cards after they are revealed.
    /// </summary>
    private Vector3[] _scale = new Vector3[2] {
        new Vector3(1f, 1f, 1f),
        new Vector3(0.8f, 0.8f, 0.8f),
    };

    private const string _clipName = "popupGoLoop";
    /// <summary>
    /// Set only at the end of InitPosProc; the click handlers return early while it is false.
    /// </summary>
    private bool _initPosComplete = false;
    /// <summary>
    /// Blocks a second ClickRecv in the same deal; InitRewardCard clears it again.
    /// </summary>
    private bool _clickRecv = false;

    /// <summary>
    /// The table must be loaded before Open, because InitRewardCard draws from _presentInfo
    /// straight away.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        _transform = base.transform;
        LoadPresentData();

        _cards = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // Each card is looked up by its one-based child name, so slot i maps to child i + 1.
            _cards[i] = _transform.Find(string.Format("popup/Bg/{0}", i + 1));
        }

        _cardCollider = new BoxCollider2D[4];
        for (int i = 0; i < _cards.Length; i++)
        {
            _cardCollider[i] = _cards[i].GetComponent<BoxCollider2D>();
        }

        _shadowTr = new Transform[4];
        _backCard = new UISprite[4];
        for (int i = 0; i < 4; i++)
        {
            _backCard[i] = _cards[i].GetComponent<UISprite>();
            _shadowTr[i] = _cards[i].Find("shadow");
        }

        _frontCard = new UISprite[4];
        for (int i = 0; i < 4; i++)
        {
            _frontCard[i] = _cards[i].transform.Find("Front").GetComponent<UISprite>();
        }

        _oneItem = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            _oneItem[i] = _frontCard[i].transform.Find("one").gameObject;
        }

        _oneItemIcon = new UISprite[4];
        for (int i = 0; i < 4; i++)
        {
            _oneItemIcon[i] = _oneItem[i].GetComponent<UISprite>();
        }
                
        _count = new UILabel[4];
        for (int i = 0; i < 4; i++)
        {
            _count[i] = _frontCard[i].transform.Find("Label").GetComponent<UILabel>();
        }

        _cardAni = new Animation[4];
        for (int i = 0; i < 4; i++)
        {
            _cardAni[i] = _frontCard[i].GetComponent<Animation>();
        }

        _audioSource = new AudioSource[4];
        for (int i = 0; i < 4; i++)
        {
            _audioSource[i] = _cards[i].GetComponent<AudioSource>();
        }

        // The receive button stays hidden until OpenCardProc has finished revealing every card.
        _recvBtn = _transform.Find("popup/Bg/RecvBtn").gameObject;

        // The popup deals its cards as soon as it wakes, with no separate call needed.
        Open();
    }

    /// <summary>
    /// Fills _presentInfo from the data manager's daily reward rows, or from a built-in eight-entry
    /// table when no rows exist.
    /// </summary>
    private void LoadPresentData()
    {
        if (UnitySingleton<DataManager>.Instance.DailyRewardCount > 0)
        {
            _presentInfo = new DailyPresentInfo[UnitySingleton<DataManager>.Instance.DailyRewardCount];
            DAILY_KIND _kind = DAILY_KIND.HINT1;
            int _count = 0;
            int _rate = 0;
            for (int i = 0; i < UnitySingleton<DataManager>.Instance.DailyRewardCount; i++)
            {
                ExportDailyReward reward = UnitySingleton<DataManager>.Instance.GetDailyRewardData(i);
                // The row id is cast directly to DAILY_KIND, so the ids must use the enum's
                // numbering.
                _kind = (DAILY_KIND)reward.id;
                _count = reward.count;
                _rate = reward.rate;

                _presentInfo[i] = new DailyPresentInfo(_kind, _count, _rate);
            }
        }
        else
        {
            // Built-in rates add up to 920, so, for example, the jackpot's rate of 20 makes it
            // roughly a 2% draw on the first pick.
            _presentInfo = new DailyPresentInfo[8];
            _presentInfo[0] = new DailyPresentInfo(DAILY_KIND.JACKPOT, 5, 20);
            _presentInfo[1] = new DailyPresentInfo(DAILY_KIND.HINT1, 2, 150);
            _presentInfo[2] = new DailyPresentInfo(DAILY_KIND.HINT2, 5, 100);
            _presentInfo[3] = new DailyPresentInfo(DAILY_KIND.UNDO1, 2, 200);
            _presentInfo[4] = new DailyPresentInfo(DAILY_KIND.UNDO2, 5, 150);
            _presentInfo[5] = new DailyPresentInfo(DAILY_KIND.SHUFFLE1, 2, 100);
            _presentInfo[6] = new DailyPresentInfo(DAILY_KIND.SHUFFLE2, 5, 50);
            _presentInfo[7] = new DailyPresentInfo(DAILY_KIND.COIN, 0, 150);
        }
    }

    private void Open()
    {
        _initPosComplete = false;
        UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.DAILY_REWARD);
        InitRewardCard();
    }

    /// <summary>
    /// Resets every card and all selection state, then draws a fresh reward for each of the four
    /// slots.
    /// </summary>
    private void InitRewardCard()
    {
        _clickRecv = false;
        _recvBtn.SetActive(false);
        _selectedReward.Clear();
        _selectedIndex.Clear();
        // Refills the draw pool with every table position, so a deal starts from the full table.
        _presentIndex.Clear();

        for (int i = 0; i < _presentInfo.Length; i++)
        {
            _presentIndex.Add(i);
        }

        for (int i = 0; i < _shadowTr.Length; i++)
        {
            // The shadow starts offset to the left for the face-down side; a flip moves it to x =
            // 10.
            _shadowTr[i].localPosition = new Vector3(-10f, -12f, 0f);
        }

        for (int i = 0; i < _cards.Length; i++)
        {
            // Cards begin stacked at the centre at full scale and rotated 180 degrees on Y, so the
            // back faces the viewer. The back sprite's depth of 200 keeps it above the front.
            _cards[i].localPosition = _initZeroPos;
            _cards[i].localScale = _scale[0];
            _backCard[i].depth = 200;
            _cards[i].localRotation = _rotAngle;
            _frontCard[i].transform.localScale = Vector3.one;
        }

        // Only the first draw passes true, which makes GetSelectItemIndex remove by kind rather
        // than by the drawn position.
        _curentRewardInfo[0] = GetSelectItemIndex(true);
        SetIcon(0);

        for(int i=1;i<4;i++)
        {
            _curentRewardInfo[i] = GetSelectItemIndex();
            SetIcon(i);
        }

        // Started by name, so it can also be stopped by name.
        StartCoroutine("InitPosProc");
    }

    /// <summary>
    /// Moves all four cards from the centre to their fixed x positions of -210, -70, 70 and 210,
    /// then enables the colliders.
    /// </summary>
    private IEnumerator InitPosProc()
    {
        _rotIndex.Clear();
        float _speed = 0f;

        while (_speed < 1.0f)
        {
            // At 1.5 times the frame time, the spread takes about two thirds of a second.
            // Vector3.Lerp clamps t, so an overshoot past 1 does no harm.
            _speed += Time.smoothDeltaTime * 1.5f;

            for (int i = 0; i < _cards.Length; i++)
            {
                _cards[i].localPosition = Vector3.Lerp(_initZeroPos, _initPos[i], _speed);
            }

            yield return null;
        }

        // Snaps each card to its exact target, turns on its collider and lists it in _rotIndex as
        // still face-down.
        for (int i = 0; i < _cardCollider.Length; i++)
        {
            _cards[i].localPosition = _initPos[i];
            _cardCollider[i].enabled = true;
            _rotIndex.Add(i);
        }

        _initPosComplete = true;
    }

    /// <summary>
    /// Sets the front sprite, icon and amount label of one slot from _curentRewardInfo. Only the
    /// jackpot uses the second front background.
    /// </summary>
    private void SetIcon(int index)
    {
        switch(_curentRewardInfo[index]._kind)
        {
            // 힌트
            case DAILY_KIND.HINT1:
            case DAILY_KIND.HINT2:
                _oneItemIcon[index].spriteName = _itemSprNames[0];
                _frontCard[index].spriteName = "RewardFront1";
                break;

            // 언도
            case DAILY_KIND.UNDO1:
            case DAILY_KIND.UNDO2:
                _oneItemIcon[index].spriteName = _itemSprNames[1];
                _frontCard[index].spriteName = "RewardFront1";
                break;

            // 셔플
            case DAILY_KIND.SHUFFLE1:
            case DAILY_KIND.SHUFFLE2:
                _oneItemIcon[index].spriteName = _itemSprNames[2];
                _frontCard[index].spriteName = "RewardFront1";
                break;

            // 코인
            case DAILY_KIND.COIN:
                _oneItemIcon[index].spriteName = _itemSprNames[3];
                _frontCard[index].spriteName = "RewardFront1";
                break;

            // 잭팟
            case DAILY_KIND.JACKPOT:
                _oneItemIcon[index].spriteName = _itemSprNames[4];
                _frontCard[index].spriteName = "RewardFront2";
                break;
        }

        // The jackpot icon is drawn at 104 by 104 pixels and every other icon at 68 by 68.
        if(_curentRewardInfo[index]._kind == DAILY_KIND.JACKPOT)
            _oneItemIcon[index].SetDimensions(104, 104);
        else _oneItemIcon[index].SetDimensions(68, 68);


        // Coin cards show the coin amount from AppManager rather than the table count, which is 0
        // in the built-in table. Other cards show an "x" prefix and a thousands-grouped count,
        // such as "x 5".
        if (_curentRewardInfo[index]._kind == DAILY_KIND.COIN)
        {
            _count[index].text = string.Format("{0:#,##0}", UnitySingleton<AppManager>.Instance.GetDailyRewardCoin());
        }
        else
        {
            _count[index].text = string.Format("x {0:#,##0}", _curentRewardInfo[index]._count);
        }
    }

    /// <summary>
    /// Weighted random pick over the positions left in _presentIndex, removing the picked entry
    /// from the pool. If the loop finds nothing, it returns a default DailyPresentInfo.
    /// </summary>
    private DailyPresentInfo GetSelectItemIndex(bool isFirstItem = false)
    {
        DailyPresentInfo _content = new DailyPresentInfo();

        int totalRate = 0;
        int currentTotalRate = 0;
        for (int i = 0; i < _presentIndex.Count; i++)
        {
            totalRate += _presentInfo[_presentIndex[i]]._rate;
        }
        // The draw is an integer from 0 to total - 1. With the built-in table, a draw of 0 to 20
        // lands on the jackpot, because the first cumulative rate, 20, already satisfies draw <=
        // 20.
        totalRate = Random.Range(0, totalRate);

        for (int i = 0; i < _presentIndex.Count; i++)
        {
            currentTotalRate += _presentInfo[_presentIndex[i]]._rate;
            // The first entry whose running rate sum reaches the draw is chosen. Because of the <=
            // test, each entry gets rate + 1 draw values, except the last one, which gets rate -
            // 1.
            if (totalRate <= currentTotalRate)
            {
                _content = _presentInfo[_presentIndex[i]];
                // On the first pick, removal uses the kind's integer value as a list position. The
                // two-tier kinds remove twice at that same position, shifting the later entries
                // down between the two calls.
                if (isFirstItem)
                {
                    switch (_content._kind)
                    {
                        case DAILY_KIND.JACKPOT:
                            _presentIndex.RemoveAt(FastEnumConvert.ToInt32(DAILY_KIND.JACKPOT));
                            break;

                        case DAILY_KIND.HINT1:
                        case DAILY_KIND.HINT2:
                            for (int j = 0; j < 2; j++)
                            {
                                _presentIndex.RemoveAt(FastEnumConvert.ToInt32(DAILY_KIND.HINT1));
                            }
                            break;

                        case DAILY_KIND.UNDO1:
                        case DAILY_KIND.UNDO2:
                            for (int j = 0; j < 2; j++)
                            {
                                _presentIndex.RemoveAt(FastEnumConvert.ToInt32(DAILY_KIND.UNDO1));
                            }
                            break;

                        case DAILY_KIND.SHUFFLE1:
                        case DAILY_KIND.SHUFFLE2:
                            for (int j = 0; j < 2; j++)
                            {
                                _presentIndex.RemoveAt(FastEnumConvert.ToInt32(DAILY_KIND.SHUFFLE1));
                            }
                            break;

                        case DAILY_KIND.COIN:
                            _presentIndex.RemoveAt(FastEnumConvert.ToInt32(DAILY_KIND.COIN));
                            break;
                    }
                }
                else
                {
                    // Later picks remove exactly the position that was drawn, so no two of those
                    // slots can come from the same table position.
                    _presentIndex.RemoveAt(i);
                }

                return _content;
            }
        }
        return _content;
    }

    /// <summary>
    /// Disables every collider so no second card can be picked, and removes the opened slot from
    /// _rotIndex, which leaves only the cards still to reveal.
    /// </summary>
    private void OpenCard(int index)
    {
        for(int i=0;i<_cardCollider.Length;i++)
        {
            _cardCollider[i].enabled = false;
        }

        for(int i=0;i<_rotIndex.Count;i++)
        {
            if(_rotIndex[i].Equals(index))
            {
                _rotIndex.RemoveAt(i);
                break;
            }
        }

        StartCoroutine(OpenCardProc(index));
    }

    /// <summary>
    /// 순서
    /// </summary>
    public void ClickOneCard()
    {
        if (!_initPosComplete)
            return;

        // Each click handler records the slot's reward and number before opening it, and RecvProc
        // later reads these lists.
        _selectedReward.Add(_curentRewardInfo[0]);
        _selectedIndex.Add(0);
        OpenCard(0);
    }

    public void ClickTwoCard()
    {
        if (!_initPosComplete)
            return;

        _selectedReward.Add(_curentRewardInfo[1]);
        _selectedIndex.Add(1);
        OpenCard(1);
    }

    public void ClickThreeCard()
    {
        if (!_initPosComplete)
            return;

        _selectedReward.Add(_curentRewardInfo[2]);
        _selectedIndex.Add(2);
        OpenCard(2);
    }

    public void ClickFourCard()
    {
        if (!_initPosComplete)
            return;

        _selectedReward.Add(_curentRewardInfo[3]);
        _selectedIndex.Add(3);
        OpenCard(3);
    }

    /// <summary>
    /// Flips the picked card in about half a second, plays the front animations of the opened
    /// cards, reveals each remaining card in turn, shrinks those cards and finally shows the
    /// receive button.
    /// </summary>
    private IEnumerator OpenCardProc(int index)
    {
        float _speed = 0f;
        bool _ishalf = false;


        while (_speed < 1.0f)
        {
            _speed += Time.smoothDeltaTime * 2f;
            _cards[index].localRotation = Quaternion.Lerp(_rotAngle, _baseAngle, _speed);

            // 카드의 면이 반만 올렸다면...
            if (_speed >= 0.5f && !_ishalf)
            {
                // Halfway through the turn, the card is edge-on. Dropping the back sprite's depth
                // to 18 lets the front draw over it from then on, and the shadow moves to the
                // right side.
                _backCard[index].depth = 18;
                _shadowTr[index].localPosition = new Vector3(10f, -12f, 0f);
                _ishalf = true;
            }

            yield return null;
        }

        _cards[index].localRotation = _baseAngle;


        // Plays the front animation only on cards the player opened, not on the ones revealed
        // afterwards.
        for (int i = 0; i < _selectedIndex.Count; i++)
        {
            _cardAni[_selectedIndex[i]].Play();
        }

        // Reveals the other cards one after another, because each flip is awaited before the next
        // one starts.
        for (int i = 0; i < _rotIndex.Count; i++)
        {
            UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.CARD_OVER);
            yield return StartCoroutine(RotAnotherProc(_rotIndex[i]));
        }

        _speed = 0f;
        // The yield is inside the inner loop, so each pass takes one frame per remaining card,
        // while _speed advances only once per pass.
        while(_speed < 1F)
        {
            _speed += Time.smoothDeltaTime * 5f;
            for(int i=0;i<_rotIndex.Count;i++)
            {
                _cards[_rotIndex[i]].localScale = Vector3.Lerp(_scale[0], _scale[1], _speed);
                yield return null;
            }
        }

        for(int i=0;i<_rotIndex.Count;i++)
        {
            _cards[_rotIndex[i]].localScale = _scale[1];
        }

        _recvBtn.SetActive(true);
    }

    /// <summary>
    /// Same flip as the picked card but faster, at three times the frame time, or about a third of
    /// a second. It changes the depth and shadow from the halfway point on.
    /// </summary>
    private IEnumerator RotAnotherProc(int index)
    {
        float _speed = 0f;
        bool _ishalf = false;
        while (_speed < 1.0f)
        {
            _speed += Time.smoothDeltaTime * 3f;
            _cards[index].localRotation = Quaternion.Lerp(_rotAngle, _baseAngle, _speed);

            // 카드의 면이 반만 올렸다면...
            if (_speed >= 0.5f && !_ishalf)
            {
                _backCard[index].depth = 18;
                _shadowTr[index].localPosition = new Vector3(10f, -12f, 0f);
            }

            yield return null;
        }

        _cards[index].localRotation = _baseAngle;
    }

    /// <summary>
    /// Restores the opened cards to full size, grows the other cards back, flips them face-down,
    /// shuffles their positions and then re-enables their colliders.
    /// </summary>
    private IEnumerator OneMoreProc(int index)
    {
        float _speed = 0f;
        bool _ishalf = false;

        // Stops the opened cards' animations and resets their scale before the others grow back.
        for(int i=0;i<_selectedIndex.Count;i++)
        {
            _cardAni[_selectedIndex[i]].Stop();
            _cards[_selectedIndex[i]].localScale = _scale[0];
        }

        // Here _speed advances once per card inside the inner loop, so with three cards the growth
        // finishes about three times sooner than the shrink in OpenCardProc.
        while(_speed < 1F)
        {
            for(int i=0;i<_rotIndex.Count;i++)
            {
                _speed += Time.smoothDeltaTime * 5f;
                _cards[_rotIndex[i]].localScale = Vector3.Lerp(_scale[1], _scale[0], _speed);
                yield return null;
            }
        }

        for (int i = 0; i < _rotIndex.Count; i++)
        {
            _cards[_rotIndex[i]].localScale = _scale[0];
        }

        _speed = 0f;
        UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.CARD_OVER);
        while (_speed < 1.0f)
        {
            _speed += Time.smoothDeltaTime * 2f;

            for (int i = 0; i < 4; i++)
            {
                if (i == index)
                    continue;

                // Rotates every card except the kept one from face-up back to 180 degrees. Past
                // the halfway point, the back sprite's depth returns to 200 so it covers the front
                // again.
                _cards[i].localRotation = Quaternion.Lerp(_baseAngle, _rotAngle, _speed);

                // 카드의 면이 반만 올렸다면...
                if (_speed >= 0.5f && !_ishalf)
                {
                    _backCard[i].depth = 200;
                }
            }

            if (_speed >= 0.5f && !_ishalf)
            {
                _ishalf = true;
            }

            yield return null;
        }

        List<int> cardIndex = new List<int>();
        List<int> randomIndex = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            if (i == index)
                continue;

            _cards[i].localRotation = _rotAngle;
            cardIndex.Add(i);
        }

        _speed = 0f;
        Vector3[] startPos = new Vector3[3];
        Vector3[] endPos = new Vector3[3];
        int random = 0;

        // Runs five shuffle rounds. In each round, the three turned cards take each other's
        // current positions in a random order, and each round lasts about a sixth of a second at
        // six times the frame time.
        for (int i = 0; i < 5; i++)
        {
            _speed = 0f;
            for (int j = 0; j < 3; j++)
            {
                randomIndex.Add(j);
            }

            for (int j = 0; j < 3; j++)
            {
                // The targets are read before any card moves, and each source position is used
                // once, so each round gives a permutation of the same three slots.
                startPos[j] = _cards[cardIndex[j]].localPosition;
                random = Random.Range(0, randomIndex.Count);
                endPos[j] = _cards[cardIndex[randomIndex[random]]].localPosition;
                randomIndex.RemoveAt(random);
                UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.CARD_OVER);
            }


            while (_speed < 1.0f)
            {
                _speed += Time.deltaTime * 6.0f;

                for (int j = 0; j < 3; j++)
                {
                    _cards[cardIndex[j]].localPosition = Vector3.Lerp(startPos[j], endPos[j], _speed);
                }

                yield return null;
            }
        }

        // Snaps the cards to their last targets and makes them clickable again. The kept card's
        // collider stays disabled.
        for (int i = 0; i < 3; i++)
        {
            _cards[cardIndex[i]].localPosition = endPos[i];
            _cardCollider[cardIndex[i]].enabled = true;
        }

        // Swaps adjacent entries of _rotIndex when a later card has a smaller x than the card at
        // position i, reordering the list by the cards' new positions.
        int tempIndex = _rotIndex[0];
        float xPos = _cards[_rotIndex[0]].localPosition.x;
        for (int i = 0; i < _rotIndex.Count; i++)
        {
            tempIndex = _rotIndex[i];
            xPos = _cards[_rotIndex[i]].localPosition.x;
            for (int j = (i + 1); j < _rotIndex.Count; j++)
            {
                if (_cards[_rotIndex[j]].localPosition.x < xPos)
                {
                    tempIndex = _rotIndex[j - 1];
                    _rotIndex[j - 1] = _rotIndex[j];
                    _rotIndex[j] = tempIndex;
                }
            }
        }
    }

    /// <summary>
    /// Sets the next claim time to midnight at the start of the following day and saves it before
    /// granting rewards. For example, a claim at 15:30 on one day stores 00:00 of the next day.
    /// </summary>
    public void ClickRecv(string param)
    {
        if (_clickRecv)
            return;

        _clickRecv = true;

        // 보상 가능 타입 바꿈
        DateTime _dailyTime = UnitySingleton<AppManager>.Instance.Now.AddDays(1);
        // Rebuilding the date from year, month and day drops the time of day.
        _dailyTime = new DateTime(_dailyTime.Year, _dailyTime.Month, _dailyTime.Day);
        UnitySingleton<AppManager>.Instance.SetDailyRewardTime(_dailyTime.Ticks);
        UnitySingleton<AppManager>.Instance.UserInfoSave();

        StartCoroutine(RecvProc());
    }

    /// <summary>
    /// Grants each selected reward in order, refreshes the item counters on the bottom bar, saves
    /// the user data, stops all card animations and then closes through OnPopupCustom.
    /// </summary>
    private IEnumerator RecvProc()
    {
        int count = 0;
        for (int o = 0; o < _selectedReward.Count; o++)
        {
            DailyPresentInfo rewardInfo = _selectedReward[o];
            count = rewardInfo._count;

            switch (rewardInfo._kind)
            {
                // A jackpot gives its count to hint, undo and shuffle items alike.
                case DAILY_KIND.JACKPOT:
                    UnitySingleton<AppManager>.Instance.SetHintItem(count);
                    UnitySingleton<AppManager>.Instance.SetUndoItem(count);
                    UnitySingleton<AppManager>.Instance.SetShuffleItem(count);
                    break;
                case DAILY_KIND.HINT1:
                case DAILY_KIND.HINT2:
                    UnitySingleton<AppManager>.Instance.SetHintItem(count);
                    break;

                case DAILY_KIND.UNDO1:
                case DAILY_KIND.UNDO2:
                    UnitySingleton<AppManager>.Instance.SetUndoItem(count);
                    break;

                case DAILY_KIND.SHUFFLE1:
                case DAILY_KIND.SHUFFLE2:
                    UnitySingleton<AppManager>.Instance.SetShuffleItem(count);
                    break;

                case DAILY_KIND.COIN:
                    count = UnitySingleton<AppManager>.Instance.GetDailyRewardCoin();

                    int from = UnitySingleton<AppManager>.Instance.UserItem.coin;
                    int to = from + count;

                    float _speed = 0f;

                    // The number of flying-coin bursts is the coin amount divided by 20, kept
                    // between 20 and 40. For example, 500 coins give 25 bursts, 100 coins give 20
                    // and 2000 coins give 40.
                    int _coinCount = count / 20;
                    _coinCount = Mathf.Max(_coinCount, 20);
                    _coinCount = Mathf.Min(_coinCount, 40);

                    while (_speed < 1F)
                    {
                        _speed += Time.deltaTime;

                        if (_coinCount > 0)
                        {
                            // Spawns one pooled coin group per frame from the icon of the first
                            // opened card. The top coin display is eased from the old total toward
                            // the new total over about one second.
                            UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.FLYINGCOINGROUP).SetPosition(_oneItem[_selectedIndex[0]].transform);
                            UnitySingleton<TopUI>.Instance.InitGameCoin((int)Mathf.Lerp(from, to, _speed));
                            _coinCount--;
                        }
                        yield return null;
                    }

                    // The coins are actually added only after the animation, and the same amount
                    // is passed as the first value of the daily mission update.
                    UnitySingleton<AppManager>.Instance.SetCoinAdd(count, true);
                    UnitySingleton<AppManager>.Instance.UserDailyMission.UpdateDailyMission(count, 0, 0, 0, 0, 0);
                    break;
            }
        }
        UnitySingleton<BotUI>.Instance.SetHint();
        UnitySingleton<BotUI>.Instance.SetUndo();
        UnitySingleton<BotUI>.Instance.SetShuffle();
        UnitySingleton<AppManager>.Instance.UserInfoSave();

        for (int i = 0; i < _cardAni.Length; i++)
        {
            _cardAni[i].Stop();
        }

        // Closes the popup through the base class, once every reward has been granted and saved.
        base.OnPopupCustom();
    }
}
