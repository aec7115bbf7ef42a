/*
 * Drives one playing card (suit pools, numbers 1 to 13, seven bottom lines and result piles) from
 * dealing through drag-and-drop, automatic moves, undo, shuffling and combo scoring. Cards form
 * chains through _parentCard/_childCard and can also sit directly on a CardBasePos slot.
 * SetStatus, SetDepth and Shake walk down the child chain, so a whole run moves together.
 * Releasing a card sets CardManager's processing flag, which blocks further input, and each move
 * coroutine clears it when it ends. Every finished move records a MOVE_INFO snapshot through
 * CardManager.SetMoveInfo, and UndoCard replays that snapshot backwards. References to AppManager,
 * CardManager and StageManager are static and filled once by the first Awake.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class CCard : CObject
{
	/// <summary>
	/// Reused buffer for sprite names; every builder clears it by setting Length to 0 before
	/// appending.
	/// </summary>
	private StringBuilder _sb = new StringBuilder();
	private static Color[] _labelColor = new Color[] { new Color(0.8f, 0.067f, 0.2f, 1f), new Color(0.133f, 0.2f, 0.2f, 1f) };
	private static Vector3 _localScale = new Vector3(1f, 1f, 1f);

	/// <summary>
	/// Local offset of a child under a face-up bottom-line parent; SetParent, AutoMoveToCard and
	/// UndoProc pick it when the parent's status is FRONT.
	/// </summary>
	private static Vector3 _childPosition = new Vector3(0f, -35f, 0f);

	/// <summary>
	/// Smaller local offset used under a face-down parent, so hidden cards stack tighter than
	/// face-up ones.
	/// </summary>
	private static Vector3 _childBackPosition = new Vector3(0f, -15f, 0f);

	/// <summary>
	/// Vector3.zero; it serves as the base rotation and also as the zero local position that puts a
	/// result-pile card exactly on top of the one below.
	/// </summary>
	private static Vector3 _forwardRot = Vector3.zero;

	/// <summary>
	/// Y rotation of 180 shows the card's back; Lerp from _backwardQuaternion to _forwardQuaternion
	/// plays the flip.
	/// </summary>
	private static Vector3 _backRot = new Vector3(0f, 180f, 0f);

	private static Quaternion _forwardQuaternion = Quaternion.Euler(_forwardRot);

	private static Quaternion _backwardQuaternion = Quaternion.Euler(_backRot);

	public POOL_NAME _poolName;

	/// <summary>
	/// Offset between the card and the pointer's world point at press time, so dragging keeps the
	/// grab point under the pointer.
	/// </summary>
	private Vector3 _moveDelta;

	private Collider2D _collider;

	/// <summary>
	/// Card this one is stacked on; it is null when the card sits on a slot or on the draw pile.
	/// </summary>
	public CCard _parentCard;

	public CCard _childCard;

	/// <summary>
	/// Bottom-line slot the card sits on directly; SetParent(CardBasePos) leaves the transform
	/// under CardManager and only copies the slot's position.
	/// </summary>
	public CardBasePos _cardBasePos;

	public CardBasePos _cardResultPos;

	/// <summary>
	/// Scratch reference that holds the card touched in OnTriggerEnter2D while it is checked; it is
	/// cleared on every rejection.
	/// </summary>
	private CCard _checkTriggerCard;

	/// <summary>
	/// Empty bottom slot that a dragged 13 is touching; it is consumed and cleared on release.
	/// </summary>
	private CardBasePos _checkBasePos;

	/// <summary>
	/// Empty result slot that a dragged 1 is touching; it is consumed and cleared on release.
	/// </summary>
	private CardBasePos _checkResultBasePos;

	/// <summary>
	/// World position the card springs back to when a drop finds no target, and the landing point
	/// of appear and undo moves.
	/// </summary>
	private Vector3 _prePosition;
	/// <summary>
	/// Progress gained per second of smoothDeltaTime in the move loops; at 5, fs reaches 1 after
	/// about 0.2 s. SetPosition sets it to 5, and the isComplete paths raise it to 10.
	/// </summary>
	private float _speed = 4f;

	private float _spring = 4f;
	private float _rotSpeed = 15f;
	private const string _one = "1";
	private const string _eleven = "11";
	private const string _twelve = "12";
	private const string _thirteen = "13";
	private const string CARD = "Card";
	private const string BOTBASE = "BotBase";
	private const string UPBASE = "UpBase";

	/// <summary>
	/// Base depth for a card sitting directly on a slot; children are drawn at this plus
	/// CardManager._cardAddDepth per level.
	/// </summary>
	private static int _DEFAULTDEPTH = 1;
	private bool _isOnDrag;
	/// <summary>
	/// Handle of the running snap-back coroutine; while it is non-null, OnPress starts no second
	/// one, and ObjectOff stops it.
	/// </summary>
	private IEnumerator _movdBackProc;
	private GameObject _cardSprObject;
	private Animation _ani;

	private float _smoothDeltaTime;

	/// <summary>
	/// True between an accepted press and its release; the trigger checks and OnDrag only act while
	/// it is set.
	/// </summary>
	private bool _isOnPress;

	/// <summary>
	/// From/to points shared by every movement coroutine on this card.
	/// </summary>
	private Vector3 _start;

	private Vector3 _end;
	/// <summary>
	/// Speed and spring of the deal animation in CardFirstEvent.
	/// </summary>
	private float _startSpeed = 8f;
	private float _startSpring = 4f;

	private Vector3 _shuffleStart;

	/// <summary>
	/// Set by the pooled shuffle card's callback; ShuffleMoveProc polls it before it shows the
	/// sprites again.
	/// </summary>
	private bool _isShuffleMoveComplete;

	/// <summary>
	/// Set when a combo card lands on a result pile; GetComboProc polls it against the combo timer.
	/// </summary>
	private bool _isComboComplete;

	public Color _numSprStartColor { get; private set; }

	public UISprite _numberSpr { get; private set; }

	public UISprite _numberSpr2 { get; private set; }

	public UISprite _cardSpr { get; private set; }

	public UISprite _frontSpr { get; private set; }

	public UISprite _backSpr { get; private set; }

	public CARD_STATUS _status { get; private set; }

	public CARD_POSITION _position { get; private set; }

	public CARD_LINE _cardLine { get; private set; }

	public int _index { get; private set; }

	public int _depth { get; private set; }

	public int _cardNum { get; private set; }

	/// <summary>
	/// Drop-target card picked by OnTriggerEnter2D, or set directly by AutoMoveToCard; it is
	/// cleared after each move.
	/// </summary>
	public CCard _currentParentCard { get; private set; }

	/// <summary>
	/// Depth to restore after the card is lifted to 200 while dragged or flying.
	/// </summary>
	public int _preDepth { get; private set; }

	/// <summary>
	/// Whether the card may be dragged; a result card is deactivated while another card covers it,
	/// and deck cards are inactive until drawn.
	/// </summary>
	public bool _isActiveCard { get; private set; }

	public bool _isComboCard { get; private set; }

	public int _currentCardId { get; private set; }

	public int _currentCardNumIndex { get; private set; }

	public Vector3 _numberPos { get; private set; }

	public Vector3 _underNumberPos { get; private set; }

	public Vector3 _numberTenPos { get; private set; }

	public Vector3 _underNumberTenPos { get; private set; }

	public Dimension _numberDimension { get; private set; }

	public bool _isTwoNumber { get; private set; }

	public bool _isAcard { get; private set; }

	/// <summary>
	/// Target identity and start point for a shuffle, applied by SetShuffleInfo and used by
	/// ShuffleMoveProc.
	/// </summary>
	private SHUFFLE_BOTTOM_CARD_INDEX _shuffleInfo;

	/// <summary>
	/// Drag shadow taken from the pool on press and handed back by OffShadow; SetDepth keeps its
	/// depth in step with the card.
	/// </summary>
	private Shadow _shadow;

	private static StageManager _stageManager;

	/// <summary>
	/// Three combo triggers, each paired with the transform where its combo counter pops up:
	/// exposing a face-down card, arriving on a result pile, and landing on a bottom line from the
	/// draw pile or an empty line. CheckComboCard consumes and clears all of them.
	/// </summary>
	private bool _rotBack2FrontCheck;

	private Transform _rotBack2FrontTransform;

	private bool _isMoveResultCheck;

	private Transform isMoveResultTransform;

	private bool _isUptoAnotherCardCheck;

	private Transform isUptoAnotherCardTransform;

	private CComboCard _comboCard;

	/// <summary>
	/// Handle of the single GetComboProc coroutine, so StartComboWaitProc runs only one and
	/// SetIsComboCard can stop it.
	/// </summary>
	private IEnumerator _getComboProc;

	private CardDirect _direct;

	private static AppManager _appManager;

	private static CardManager _cardManager;
	/// <summary>
	/// Counts how often SetStatus placed the card into RESULT since the last reset. CheckComboCard
	/// scores only while it is at most 1: the first arrival gives 1 and scores, and putting the
	/// card back a second time gives 2 and resets the combo. Undo restores the pre-move value.
	/// </summary>
	private int _resultPosCount;

	/// <summary>
	/// Child sprites are found by path under the "Card" child. The static managers are looked up
	/// only while still null, so the first card pays for the scene search.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		if (null == _appManager)
		{
			_appManager = UnitySingleton<AppManager>.Instance;
		}
		if (null == _cardManager)
		{
			_cardManager = UnitySingleton<CardManager>.Instance;
		}
		_cardSpr = _transform.Find(string.Format("{0}/Sprite", "Card")).GetComponent<UISprite>();
		_frontSpr = _transform.Find(string.Format("{0}/Front", "Card")).GetComponent<UISprite>();
		_backSpr = _transform.Find(string.Format("{0}/Back", "Card")).GetComponent<UISprite>();
		_numberSpr = _transform.Find(string.Format("{0}/Number", "Card")).GetComponent<UISprite>();
		_numberSpr2 = _transform.Find(string.Format("{0}/Number2", "Card")).GetComponent<UISprite>();
		_cardSprObject = _transform.Find("Card").gameObject;
		_ani = _cardSprObject.GetComponent<Animation>();
		_collider = _transform.GetComponent<Collider2D>();
		if (null == _stageManager)
		{
			_stageManager = GameObject.Find("StageManager").GetComponent<StageManager>();
		}
		// CardDirect is added only when missing, so a pooled card that is reused does not stack a
		// second component.
		if (null == _direct)
		{
			_direct = _transform.gameObject.AddComponent<CardDirect>();
			_direct.Init(this, _cardSprObject.transform);
		}
	}

	/// <summary>
	/// DataManager decides per deck whether a second, mirrored number sprite is drawn; deck id 6
	/// drops it for numbers above 10.
	/// </summary>
	private bool isTwoNumber()
	{
		bool flag = UnitySingleton<DataManager>.Instance.IsTwoNumber(_currentCardId);
		if (_currentCardId == 6 && _cardNum > 10)
		{
			return false;
		}
		return flag;
	}

	private bool isAcard()
	{
		bool flag = UnitySingleton<DataManager>.Instance.IsAcard(_currentCardId);
		return flag;
	}

	/// <summary>
	/// Rebuilds a card from saved state, taking index, depth, status, position and line from the
	/// save instead of defaults. A card saved in RESULT restarts its result count at 1, so placing
	/// it on a result pile again counts as a repeat and resets the combo.
	/// </summary>
	public void SetSavedData(SAVE_CARD_INFO info)
	{
		_poolName = info._poolName;
		_collider.isTrigger = false;
		_transform.parent = _cardManager._transform;
		_transform.localScale = _localScale;
		_index = info._index;
		_isActive = info._isActive;
		_cardNum = info._cardNum;
		_depth = info._depth;
		_preDepth = info._preDepth;
		_status = info._status;
		_position = info._position;
		_cardLine = info._line;
		switch (_position)
		{
		case CARD_POSITION.TOP:
			_resultPosCount = 0;
			break;
		case CARD_POSITION.BOTTOM:
			_resultPosCount = 0;
			break;
		case CARD_POSITION.RESULT:
			_resultPosCount = 1;
			break;
		}
		_isActiveCard = info._isActiveCard;
		_currentCardId = _appManager.UserItem.currentCardDeck;
		_isTwoNumber = isTwoNumber();
		_isAcard = isAcard();
		_currentCardNumIndex = UnitySingleton<DataManager>.Instance.CardNumberIndex(_currentCardId);
		_numberPos = UnitySingleton<DataManager>.Instance.GetCardNumberPos(_currentCardId);
		// Number position used for a 10: the deck's own X for two-digit numbers, with the normal Y
		// and Z.
		_numberTenPos = new Vector3(UnitySingleton<DataManager>.Instance.GetTenXPos(_currentCardId), _numberPos.y, _numberPos.z);
		float num = 0f;
		switch (_currentCardId)
		{
		case 6:
			num = 5f;
			break;
		case 12:
			num = 3f;
			break;
		}
		// Lower number mirrors the upper one: x becomes -x - 6 and y becomes -y plus the deck
		// offset. Example for deck 6 with number position (-40, 50, 0): (40 - 6, -50 + 5, 0) =
		// (34, -45, 0).
		_underNumberPos = new Vector3(0f - _numberPos.x - 6f, 0f - _numberPos.y + num, _numberPos.z);
		_underNumberTenPos = new Vector3(0f - _numberTenPos.x - 6f, 0f - _numberTenPos.y + num, _numberTenPos.z);
		_numberDimension = UnitySingleton<DataManager>.Instance.GetCardNumDimension(_currentCardId);
		_sb.Length = 0;
		// Number sprite name is "{numberIndex}_{cardNum}", for example index 2 and card 11 give
		// "2_11"; the second number reuses the same name.
		_sb.AppendFormat("{0}_{1}", _currentCardNumIndex, _cardNum);
		_numberSpr.spriteName = _sb.ToString();
		// Deck 7 also drops the second number above 10, after isTwoNumber has already given its
		// answer.
		switch (_currentCardId)
		{
		case 7:
			if (_cardNum > 10)
			{
				_isTwoNumber = false;
			}
			break;
		}
		if (_isTwoNumber)
		{
			_numberSpr2.enabled = true;
			_numberSpr2.spriteName = _sb.ToString();
		}
		else
		{
			_numberSpr2.enabled = false;
		}
		// Layering relative to _depth: front +1, card art +3, numbers +4, and the back sprite
		// either +5 to cover everything when face down or +0 to sit underneath when face up.
		_frontSpr.depth = _depth + 1;
		_cardSpr.depth = _depth + 3;
		_numberSpr2.depth = (_numberSpr.depth = _depth + 4);
		switch (_status)
		{
		case CARD_STATUS.BACK:
			_backSpr.depth = _depth + 5;
			break;
		case CARD_STATUS.FRONT:
			_backSpr.depth = _depth;
			break;
		}
		// ObjectOn builds the remaining sprite names and colors from the values set above, so it
		// has to run last.
		ObjectOn();
	}

	/// <summary>
	/// Places a freshly dealt card: it clears every chain and slot link, puts the transform under
	/// CardManager, resets line, speed, rotation and depth, and recomputes the number layout for
	/// the current deck before ObjectOn.
	/// </summary>
	public override CObject SetPosition(Vector3 position, int index, int cardNum, POOL_NAME poolName)
	{
		if (null != _cardSprObject && !_cardSprObject.activeSelf)
		{
			_cardSprObject.SetActive(true);
		}
		_resultPosCount = 0;
		_direct.Reset();
		_poolName = poolName;
		_collider.isTrigger = false;
		_speed = 5f;
		_cardLine = CARD_LINE.NONE;
		SetDepth(_DEFAULTDEPTH);
		_transform.parent = _cardManager._transform;
		_transform.localScale = _localScale;
		_parentCard = null;
		_cardBasePos = null;
		_cardResultPos = null;
		_index = index;
		_cardNum = cardNum;
		_currentCardId = _appManager.UserItem.currentCardDeck;
		_isTwoNumber = isTwoNumber();
		_isAcard = isAcard();
		_currentCardNumIndex = UnitySingleton<DataManager>.Instance.CardNumberIndex(_currentCardId);
		_numberPos = UnitySingleton<DataManager>.Instance.GetCardNumberPos(_currentCardId);
		_numberTenPos = new Vector3(UnitySingleton<DataManager>.Instance.GetTenXPos(_currentCardId), _numberPos.y, _numberPos.z);
		float num = 0f;
		switch (_currentCardId)
		{
		case 6:
			num = 5f;
			break;
		case 12:
			num = 3f;
			break;
		}
		_underNumberPos = new Vector3(0f - _numberPos.x - 6f, 0f - _numberPos.y + num, _numberPos.z);
		_underNumberTenPos = new Vector3(0f - _numberTenPos.x - 6f, 0f - _numberTenPos.y + num, _numberTenPos.z);
		_numberDimension = UnitySingleton<DataManager>.Instance.GetCardNumDimension(_currentCardId);
		_sb.Length = 0;
		_sb.AppendFormat("{0}_{1}", _currentCardNumIndex, _cardNum);
		_numberSpr.spriteName = _sb.ToString();
		switch (_currentCardId)
		{
		case 7:
			if (_cardNum > 10)
			{
				_isTwoNumber = false;
			}
			break;
		}
		if (_isTwoNumber)
		{
			_numberSpr2.enabled = true;
			_numberSpr2.spriteName = _sb.ToString();
		}
		else
		{
			_numberSpr2.enabled = false;
		}
		_transform.localPosition = position;
		_transform.rotation = Quaternion.identity;
		_preDepth = (_depth = 1);
		SetDepth(_depth);
		ObjectOn();
		return this;
	}

	/// <summary>
	/// Restarts the card's animation from the start and recurses into the child and any combo card,
	/// so a whole run shakes together.
	/// </summary>
	public void Shake()
	{
		if (_ani.isPlaying)
		{
			_ani.Stop();
		}
		_ani.Play();
		if (null != _childCard)
		{
			_childCard.Shake();
		}
		if (null != _comboCard)
		{
			_comboCard.Shake();
		}
	}

	public void SetActiveCard(bool value)
	{
		_isActiveCard = value;
	}

	/// <summary>
	/// CardManager's lists are updated first because MoveCheckCard and MoveCardList read the old
	/// _position before it is overwritten. The recursion passes the new line down with moveList
	/// left true, so each child also moves its own entry in the manager's lists.
	/// </summary>
	public void SetStatus(CARD_STATUS status, CARD_POSITION position, CARD_LINE cardLine, bool moveList = true)
	{
		if (moveList)
		{
			MoveCheckCard(status, position, _cardLine, cardLine, false);
			_cardManager.MoveCardList(_position, position, _index);
		}
		_status = status;
		_cardLine = cardLine;
		_position = position;
		if (position == CARD_POSITION.RESULT)
		{
			// Counts arrivals on a result pile; see _resultPosCount.
			_resultPosCount++;
		}
		if (null != _childCard)
		{
			_childCard.SetStatus(status, position, cardLine);
		}
	}

	/// <summary>
	/// Overload that two-argument calls bind to. It never changes the children's status; only
	/// MoveCheckCard walks the chain, and only when checkCard is set.
	/// </summary>
	public void SetStatus(CARD_STATUS status, CARD_POSITION position, bool moveList = true, bool checkCard = false, CARD_LINE cardline = CARD_LINE.ONE)
	{
		if (checkCard)
		{
			MoveCheckCard(status, position, _cardLine, cardline, true);
			_cardLine = cardline;
		}
		if (moveList)
		{
			_cardManager.MoveCardList(_position, position, _index);
		}
		_status = status;
		_position = position;
		if (position == CARD_POSITION.RESULT)
		{
			_resultPosCount++;
		}
	}

	/// <summary>
	/// Moves this card's entry in CardManager's check lists from the old line to the new one, then
	/// does the same for each card below it when checkChild is true.
	/// </summary>
	public void MoveCheckCard(CARD_STATUS status, CARD_POSITION position, CARD_LINE preLine, CARD_LINE curLine, bool checkChild)
	{
		_cardManager.MoveCheckCardList(_position, position, _index, preLine, curLine);
		if (checkChild && null != _childCard)
		{
			_childCard.MoveCheckCard(status, position, preLine, curLine, checkChild);
		}
	}

	/// <summary>
	/// Links both directions and makes the parent the transform parent, so the child follows every
	/// later move of the parent. With setPos false the caller animates the position itself.
	/// </summary>
	public void SetParent(CCard card, bool setPos = true)
	{
		_parentCard = card;
		_parentCard.SetChildCard(this);
		_transform.parent = _parentCard._transform;
		if (!setPos)
		{
			return;
		}
		switch (_parentCard._position)
		{
		case CARD_POSITION.BOTTOM:
			switch (_parentCard._status)
			{
			case CARD_STATUS.BACK:
				_transform.localPosition = _childBackPosition;
				break;
			case CARD_STATUS.FRONT:
				_transform.localPosition = _childPosition;
				break;
			}
			break;
		// On a result pile the card covers the one below at zero offset, and the lower card is
		// made inactive so only the top card can be dragged.
		case CARD_POSITION.RESULT:
			_transform.localPosition = _forwardRot;
			_parentCard.SetActiveCard(false);
			break;
		}
		// Depth is the parent's depth plus the per-level step, and SetDepth pushes it down the
		// rest of the chain.
		SetDepth(_parentCard._depth + CardManager._cardAddDepth);
	}

	/// <summary>
	/// Undo variant: it links and reparents without setting a position, because the undo coroutine
	/// animates the card into place.
	/// </summary>
	private void UndoSetParent(CCard card)
	{
		_parentCard = card;
		_parentCard.SetChildCard(this);
		_transform.parent = _parentCard._transform;
		SetDepth(_parentCard._depth + CardManager._cardAddDepth);
	}

	/// <summary>
	/// Undo variant for slots: it links the slot and resets the depth without moving the card.
	/// Other positions are ignored.
	/// </summary>
	private void UndoSetParent(CardBasePos basePos, CARD_POSITION position)
	{
		switch (position)
		{
		case CARD_POSITION.BOTTOM:
			_cardBasePos = basePos;
			_cardBasePos.SetChildCard(this);
			SetDepth(_DEFAULTDEPTH);
			break;
		case CARD_POSITION.RESULT:
			_cardResultPos = basePos;
			_cardResultPos.SetChildCard(this);
			_cardResultPos.SetResultCard(true);
			SetDepth(_DEFAULTDEPTH);
			break;
		}
	}

	/// <summary>
	/// Slots never become transform parents; the card stays under CardManager and, when setPos is
	/// set, jumps to the slot's world position. Positions other than BOTTOM and RESULT change
	/// nothing.
	/// </summary>
	public void SetParent(CardBasePos basePos, CARD_POSITION position, bool setPos = true)
	{
		switch (position)
		{
		case CARD_POSITION.BOTTOM:
			_cardBasePos = basePos;
			_cardBasePos.SetChildCard(this);
			if (setPos)
			{
				_transform.position = _cardBasePos._transform.position;
				SetDepth(_DEFAULTDEPTH);
			}
			break;
		case CARD_POSITION.RESULT:
			_cardResultPos = basePos;
			_cardResultPos.SetChildCard(this);
			_cardResultPos.SetResultCard(true);
			if (setPos)
			{
				_transform.position = _cardResultPos._transform.position;
				SetDepth(_DEFAULTDEPTH);
			}
			break;
		}
	}

	/// <summary>
	/// Links the card into the deal chain but parks it at the deck position; CardFirstEvent later
	/// flies it to its place.
	/// </summary>
	public void SetStartGameParent(CCard card)
	{
		_parentCard = card;
		_parentCard.SetChildCard(this);
		_transform.position = _cardManager._backCardPos.position;
		SetDepth(_DEFAULTDEPTH);
	}

	public void SetStartGameParent(CardBasePos basePos)
	{
		_cardBasePos = basePos;
		_cardBasePos.SetChildCard(this);
		_transform.position = _cardManager._backCardPos.position;
	}

	/// <summary>
	/// Deal animation. The card is lifted to depth 200, waits one frame, then springs to its slot
	/// or to its back offset under the parent, flipping face up on the way if its status is FRONT.
	/// fs is not reset between the two branches, so the parent branch only animates when the slot
	/// branch did not run. UpCountFirstEvent lets CardManager count the cards that have finished
	/// dealing.
	/// </summary>
	public IEnumerator CardFirstEvent()
	{
		float fs = 0f;
		_start = _transform.position;
		_end = _forwardRot;
		FirstEventSetDepth(200);
		yield return null;
		bool isHalf = false;
		if (null != _cardBasePos)
		{
			_end = _cardBasePos._transform.position;
			while (fs < 1f)
			{
				// At about 60 fps, smoothDeltaTime times 8 adds roughly 0.13 per frame, so the
				// move takes about eight frames.
				fs += Time.smoothDeltaTime * _startSpeed;
				_transform.position = NGUIMath.SpringLerp(_start, _end, _startSpring, fs);
				if (_status == CARD_STATUS.FRONT)
				{
					_transform.rotation = Quaternion.Lerp(_backwardQuaternion, _forwardQuaternion, fs);
					if (fs >= 0.5f && !isHalf)
					{
						isHalf = true;
						// Halfway through the flip the back sprite drops under the face, so the
						// face shows from then on.
						_backSpr.depth = _depth;
					}
				}
				yield return 0;
			}
			if (_status == CARD_STATUS.FRONT)
			{
				_transform.rotation = _forwardQuaternion;
			}
			SetDepth(_DEFAULTDEPTH);
			_transform.position = _end;
		}
		// The card is reparented before its local position is read, so _start is expressed
		// relative to the parent.
		if (null != _parentCard)
		{
			_transform.parent = _parentCard._transform;
			_start = _transform.localPosition;
			_end = _childBackPosition;
			while (fs < 1f)
			{
				fs += Time.smoothDeltaTime * _startSpeed;
				_transform.localPosition = NGUIMath.SpringLerp(_start, _end, _startSpring, fs);
				if (_status == CARD_STATUS.FRONT)
				{
					_transform.rotation = Quaternion.Lerp(_backwardQuaternion, _forwardQuaternion, fs);
					if (fs >= 0.5f && !isHalf)
					{
						isHalf = true;
						_backSpr.depth = _depth;
					}
				}
				yield return 0;
			}
			if (_status == CARD_STATUS.FRONT)
			{
				_transform.rotation = _forwardQuaternion;
			}
			SetDepth(_parentCard._depth + CardManager._cardAddDepth);
			_transform.localPosition = _end;
		}
		UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.CARD_MOVE);
		UnitySingleton<CardManager>.Instance.UpCountFirstEvent();
	}

	public void SetChildCard(CCard card)
	{
		_childCard = card;
	}

	/// <summary>
	/// Called on the card left uncovered. A result card becomes draggable again, and a face-down
	/// card starts its flip.
	/// </summary>
	public void RemoveChild()
	{
		_childCard = null;
		if (_position.Equals(CARD_POSITION.RESULT))
		{
			SetActiveCard(true);
		}
		if (_status.Equals(CARD_STATUS.BACK))
		{
			StartCoroutine("RotateForward");
		}
	}

	/// <summary>
	/// Status turns FRONT at once, before the animation, so rule checks during the flip already see
	/// the card as face up. At the end the card becomes active and StageManager awards the
	/// _ROTATEOREMPTY coin.
	/// </summary>
	private IEnumerator RotateForward()
	{
		float fs = 0f;
		bool isHalf = false;
		_status = CARD_STATUS.FRONT;
		_transform.rotation = Quaternion.identity;
		while (fs < 1f)
		{
			fs += Time.smoothDeltaTime * _rotSpeed;
			_transform.rotation = Quaternion.Lerp(_backwardQuaternion, _forwardQuaternion, fs);
			if (fs >= 0.5f && !isHalf)
			{
				isHalf = true;
				_backSpr.depth = _depth;
			}
			yield return 0;
		}
		_transform.rotation = _forwardQuaternion;
		SetActiveCard(true);
		_stageManager.SetAddGameCoin(CardManager._ROTATEOREMPTY, false);
	}

	/// <summary>
	/// Instant version of RotateForward: the same end state and coin, with no animation.
	/// </summary>
	public void AutoCompleteRotateForward()
	{
		_status = CARD_STATUS.FRONT;
		_backSpr.depth = _depth;
		_transform.rotation = _forwardQuaternion;
		SetActiveCard(true);
		_stageManager.SetAddGameCoin(CardManager._ROTATEOREMPTY, false);
	}

	public void SetClearCard()
	{
		_status = CARD_STATUS.FRONT;
		_childCard = null;
		_parentCard = null;
		_transform.rotation = _forwardQuaternion;
	}

	/// <summary>
	/// The depth cascades down the chain: each child gets its parent's depth plus
	/// CardManager._cardAddDepth, so with depth 1 and a step of d the children get 1 + d, 1 + 2d
	/// and so on. Passing calcChild false leaves the children untouched.
	/// </summary>
	public void SetDepth(int depth, bool calcChild = true)
	{
		if (null != _shadow)
		{
			_shadow.SetShadowDepth(depth);
		}
		_depth = depth;
		_frontSpr.depth = _depth + 1;
		_cardSpr.depth = _depth + 3;
		_numberSpr2.depth = (_numberSpr.depth = _depth + 4);
		switch (_status)
		{
		case CARD_STATUS.BACK:
			_backSpr.depth = _depth + 5;
			break;
		case CARD_STATUS.FRONT:
			_backSpr.depth = _depth;
			break;
		}
		if (calcChild && null != _childCard)
		{
			_childCard.SetDepth(_depth + CardManager._cardAddDepth);
		}
	}

	/// <summary>
	/// Deal-time depth that ignores status and never touches children. The back sprite always sits
	/// on top at +5, so the card looks face down until the flip lowers it.
	/// </summary>
	public void FirstEventSetDepth(int depth)
	{
		if (null != _shadow)
		{
			_shadow.SetShadowDepth(depth);
		}
		_depth = depth;
		_frontSpr.depth = depth + 1;
		_cardSpr.depth = depth + 3;
		_numberSpr2.depth = (_numberSpr.depth = depth + 4);
		_backSpr.depth = depth + 5;
	}

	/// <summary>
	/// Fires only for the card currently pressed and only while CardManager allows auto checks. It
	/// records a valid drop target for the release in OnPress, and a target must be active and face
	/// up. A later contact that passes the checks overwrites an earlier one.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D col)
	{
		if (!_cardManager._canAutoCheckClick || _cardManager._currentClickCardIndex != _index || !_isOnPress)
		{
			return;
		}
		switch (col.tag)
		{
		case "Card":
			_checkTriggerCard = col.GetComponent<CCard>();
			if (null == _checkTriggerCard)
			{
				return;
			}
			if (!_checkTriggerCard._isActiveCard)
			{
				_checkTriggerCard = null;
				return;
			}
			if (_checkTriggerCard._status.Equals(CARD_STATUS.BACK))
			{
				_checkTriggerCard = null;
				return;
			}
			// Cards from the draw pile (TOP) may never drop onto another draw card. Onto a result
			// card they need the same pool and a number one higher, for example 5 onto 4.
			switch (_position)
			{
			case CARD_POSITION.TOP:
				switch (_checkTriggerCard._position)
				{
				case CARD_POSITION.TOP:
					_checkTriggerCard = null;
					return;
				case CARD_POSITION.RESULT:
					if (_poolName != _checkTriggerCard._poolName)
					{
						_checkTriggerCard = null;
						return;
					}
					if (_cardNum != _checkTriggerCard._cardNum + 1)
					{
						_checkTriggerCard = null;
						return;
					}
					_currentParentCard = _checkTriggerCard;
					return;
				case CARD_POSITION.BOTTOM:
					if (null != _checkTriggerCard._childCard)
					{
						_checkTriggerCard = null;
						return;
					}
					break;
				}
				break;
			case CARD_POSITION.BOTTOM:
				switch (_checkTriggerCard._position)
				{
				case CARD_POSITION.TOP:
					_checkTriggerCard = null;
					return;
				case CARD_POSITION.BOTTOM:
					if (_checkTriggerCard._cardLine.Equals(_cardLine))
					{
						_checkTriggerCard = null;
						return;
					}
					if (null != _checkTriggerCard._childCard)
					{
						_checkTriggerCard = null;
						return;
					}
					break;
				case CARD_POSITION.RESULT:
					// Only a single card can go from a bottom line to a result pile, so a card
					// with a child is rejected.
					if (null != _childCard)
					{
						_checkTriggerCard = null;
						return;
					}
					if (_poolName != _checkTriggerCard._poolName)
					{
						_checkTriggerCard = null;
						return;
					}
					if (_cardNum != _checkTriggerCard._cardNum + 1)
					{
						_checkTriggerCard = null;
						return;
					}
					_currentParentCard = _checkTriggerCard;
					return;
				}
				break;
			case CARD_POSITION.RESULT:
				switch (_checkTriggerCard._position)
				{
				case CARD_POSITION.TOP:
				case CARD_POSITION.RESULT:
					_checkTriggerCard = null;
					return;
				case CARD_POSITION.BOTTOM:
					if (null != _checkTriggerCard._childCard)
					{
						_checkTriggerCard = null;
						return;
					}
					break;
				}
				break;
			}
			// For stacking on a bottom-line card, CardManager decides which pool pairings may
			// stack, and the target must be one higher, for example a 6 onto a 7.
			if (_cardManager.CheckValidCardPattern(_poolName, _checkTriggerCard._poolName))
			{
				if (_checkTriggerCard._cardNum != _cardNum + 1)
				{
					_checkTriggerCard = null;
					return;
				}
			}
			else
			{
				_checkTriggerCard = null;
				return;
			}
			_currentParentCard = _checkTriggerCard;
			_checkTriggerCard = null;
			break;
		// An empty result slot accepts only a 1, and only while it holds no card.
		case "UpBase":
			if (_cardNum != 1)
			{
				return;
			}
			_checkResultBasePos = col.GetComponent<CardBasePos>();
			if (null != _checkResultBasePos._childCard)
			{
				_checkResultBasePos = null;
			}
			break;
		// An empty bottom slot accepts only a 13, and only while the slot is active.
		case "BotBase":
			if (_cardNum != 13)
			{
				return;
			}
			_checkBasePos = col.GetComponent<CardBasePos>();
			if (!_checkBasePos._isActive)
			{
				_checkBasePos = null;
			}
			break;
		}
	}

	/// <summary>
	/// Draws from the deck without a press. Mode One flies this card out itself, while mode Three
	/// leaves the whole draw to CardManager.
	/// </summary>
	public void AutoAppearCard(bool isComplete = false)
	{
		switch (_appManager.UserOption.game_mode)
		{
		case GameMode.One:
			_cardManager.AppearCardOne();
			StartCoroutine(CardAppearProc(isComplete));
			break;
		case GameMode.Three:
			_cardManager.ClickAppearCardThree();
			break;
		}
	}

	/// <summary>
	/// Further draws are blocked until the card lands. The recorded move (APPEARBASE to APPEAR)
	/// lets undo send the card back to the deck. The card flies at depth 300 and drops to the
	/// draw-pile depth halfway, so it passes over the others and then settles into its stack.
	/// </summary>
	private IEnumerator CardAppearProc(bool isComplete)
	{
		_cardManager.SetCanAppearCard(false);
		_cardManager.PushAppearPoses();
		_cardManager.AddAppearCard(this, 1);
		SetActiveCard(true);
		MOVE_INFO info = default(MOVE_INFO);
		info._myIndex = _index;
		info._preIndex = FastEnumConvert.ToInt32(INDEX_KIND.APPEARBASE);
		info._resultIndex = FastEnumConvert.ToInt32(INDEX_KIND.APPEAR);
		info._parentIsBack = false;
		info._depth = _depth;
		info._position = _position;
		info._status = _status;
		info._lineIndex = _cardLine;
		info._coin = _stageManager._coin;
		_cardManager.SetMoveInfo(info);
		float fs = 0f;
		bool isHalf = false;
		_status = CARD_STATUS.FRONT;
		_transform.rotation = Quaternion.identity;
		_start = _cardManager._backCardPos.position;
		_end = _cardManager._appearCardPoses[0].position;
		_prePosition = _end;
		_preDepth = _cardManager.GetAppearThreeDepth();
		UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.CARD_MOVE);
		if (isComplete)
		{
			_speed = 10f;
		}
		SetDepth(300);
		while (fs < 1f)
		{
			_smoothDeltaTime = Time.smoothDeltaTime;
			fs += _smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			if (fs >= 0.5f && !isHalf)
			{
				isHalf = true;
				SetDepth(_preDepth);
			}
			yield return 0;
		}
		_transform.position = _end;
		_cardManager.SetCanAppearCard(true);
		_cardManager.SetCardProcessing(false);
	}

	/// <summary>
	/// speed multiplies _speed, so 2 halves the flight time.
	/// </summary>
	public void CardAppearThree(int index, int preIndex, float speed = 1f)
	{
		StartCoroutine(CardAppearThreeProc(index, preIndex, speed));
	}

	/// <summary>
	/// Mode Three draw of one card into draw slot index. Each landing counts down CardManager's
	/// appear-three count, and OnPress rejects input while that count is above 0. Only the card
	/// sent to slot 0 clears the processing flag.
	/// </summary>
	private IEnumerator CardAppearThreeProc(int index, int preIndex, float speed)
	{
		SetActiveCard(true);
		MOVE_INFO info = default(MOVE_INFO);
		info._myIndex = _index;
		info._preIndex = FastEnumConvert.ToInt32(INDEX_KIND.APPEARBASE);
		info._resultIndex = FastEnumConvert.ToInt32(INDEX_KIND.APPEAR);
		info._parentIsBack = false;
		info._depth = _depth;
		info._position = _position;
		info._status = _status;
		info._lineIndex = _cardLine;
		info._gameKindThree_PreIndex = preIndex;
		info._coin = _stageManager._coin;
		_cardManager.SetMoveInfo(info);
		float fs = 0f;
		bool isHalf = false;
		_status = CARD_STATUS.FRONT;
		_transform.rotation = Quaternion.identity;
		_start = _cardManager._backCardPos.position;
		_end = _cardManager._appearCardPoses[index].position;
		_prePosition = _end;
		_preDepth = _cardManager.GetAppearThreeDepth();
		SetDepth(200 + _preDepth);
		UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.CARD_MOVE);
		while (fs < 1f)
		{
			_smoothDeltaTime = Time.smoothDeltaTime;
			fs += _smoothDeltaTime * _speed * speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			if (fs >= 0.5f && !isHalf)
			{
				isHalf = true;
				SetDepth(_preDepth);
			}
			yield return 0;
		}
		_transform.position = _end;
		_cardManager.MinuseAppearThreeCardCount();
		if (index.Equals(0))
		{
			_cardManager.SetCardProcessing(false);
		}
	}

	/// <summary>
	/// isLast marks the card whose landing clears the processing flag.
	/// </summary>
	public void ResetCardAppear(int depth, bool isComplete = false, bool isLast = false)
	{
		StartCoroutine(ResetCardAppearProc(depth, isComplete, isLast));
	}

	/// <summary>
	/// Sends a drawn card back to the deck. Its status is set to BACK first, so the SetDepth at the
	/// halfway point puts the back sprite on top. The rotation runs at _rotSpeed, independent of
	/// the position progress.
	/// </summary>
	private IEnumerator ResetCardAppearProc(int depth, bool isComplete, bool isLast)
	{
		float rotFs = 0f;
		float fs = 0f;
		bool isHalf = false;
		_status = CARD_STATUS.BACK;
		_transform.rotation = Quaternion.identity;
		_start = _transform.position;
		_end = _cardManager._backCardPos.position;
		if (isComplete)
		{
			_speed = 10f;
		}
		while (fs < 1f)
		{
			_smoothDeltaTime = Time.smoothDeltaTime;
			rotFs += _smoothDeltaTime * _rotSpeed;
			fs += _smoothDeltaTime * _speed;
			_transform.rotation = Quaternion.Lerp(_backwardQuaternion, _forwardQuaternion, rotFs);
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			if (fs >= 0.5f && !isHalf)
			{
				isHalf = true;
				SetDepth(depth);
			}
			yield return 0;
		}
		_transform.rotation = _forwardQuaternion;
		_transform.position = _end;
		if (isLast)
		{
			_cardManager.SetCardProcessing(false);
		}
	}

	/// <summary>
	/// Scores a finished move. With no trigger set, the combo chain is reset. When the card has
	/// already reached a result pile more than once, the combo is reset and the triggers are
	/// cleared. Otherwise each set trigger adds one combo and pops a counter unless the game is
	/// cleared. Example: a bottom card moved onto a result card that exposes a face-down parent
	/// sets both the result and the flip trigger, giving +2.
	/// </summary>
	private void CheckComboCard()
	{
		if (!_rotBack2FrontCheck && !_isMoveResultCheck && !_isUptoAnotherCardCheck)
		{
			_stageManager.InitCombo();
			return;
		}
		if (_resultPosCount > 1)
		{
			_stageManager.InitCombo();
			_isMoveResultCheck = false;
			_rotBack2FrontCheck = false;
			_isUptoAnotherCardCheck = false;
			_rotBack2FrontTransform = null;
			isMoveResultTransform = null;
			isUptoAnotherCardTransform = null;
			return;
		}
		if (_isMoveResultCheck)
		{
			_stageManager.SetAddCombo();
			if (!_cardManager._gameClear)
			{
				UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.COMBOCOUNT).SetComboCount(isMoveResultTransform, _stageManager._combo);
			}
		}
		if (_rotBack2FrontCheck)
		{
			_stageManager.SetAddCombo();
			if (!_cardManager._gameClear)
			{
				UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.COMBOCOUNT).SetComboCount(_rotBack2FrontTransform, _stageManager._combo);
			}
		}
		if (_isUptoAnotherCardCheck)
		{
			_stageManager.SetAddCombo();
			if (!_cardManager._gameClear)
			{
				UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.COMBOCOUNT).SetComboCount(isUptoAnotherCardTransform, _stageManager._combo);
			}
		}
		_isMoveResultCheck = false;
		_rotBack2FrontCheck = false;
		_isUptoAnotherCardCheck = false;
		_rotBack2FrontTransform = null;
		isMoveResultTransform = null;
		isUptoAnotherCardTransform = null;
	}

	/// <summary>
	/// The collider becomes a trigger only while pressed, so only the held card reports contacts.
	/// Input is ignored while a move is processing, while clicks are disabled, while another card
	/// holds the click lock, outside GAMEPLAY, during a mode-Three draw, and in the tutorial unless
	/// this is the expected card.
	/// </summary>
	private void OnPress(bool value)
	{
		_collider.isTrigger = value;
		if (_cardManager._isCardProcessing || !CardManager._canCardClick)
		{
			return;
		}
		if (_cardManager._clickCardIndex != -1 && _cardManager._clickCardIndex != _index)
		{
			return;
		}
		GAME_STATUS gameStatus = (GAME_STATUS)_stageManager.CurrentState;
		if (gameStatus != GAME_STATUS.GAMEPLAY)
		{
			return;
		}
		GameMode game_mode = _appManager.UserOption.game_mode;
		if (game_mode == GameMode.Three && _cardManager._appearThreeCardCount > 0)
		{
			return;
		}
		if (_appManager.UserPlay.tutorialIndex == 0)
		{
			if (!_cardManager._tutorialManager._canClickTutorialCard)
			{
				return;
			}
			TutorialCard tutorialCard = _cardManager._tutorialManager.CurrentMoveCard();
			if (!tutorialCard._cardNum.Equals(_cardNum) || !tutorialCard._poolName.Equals(_poolName))
			{
				return;
			}
		}
		if (value)
		{
			if (_isOnPress)
			{
				return;
			}
			CARD_POSITION position = _position;
			// A face-down TOP card is the deck: the press is only marked, and the release draws.
			// Of the face-up draw cards only CardManager's _appear1Card can be grabbed, and any
			// other card must be active.
			if (position == CARD_POSITION.TOP)
			{
				switch (_status)
				{
				case CARD_STATUS.BACK:
					_isOnPress = value;
					return;
				case CARD_STATUS.FRONT:
					if (_cardManager._appear1Card._index != _index)
					{
						return;
					}
					break;
				}
			}
			else if (!_isActiveCard)
			{
				return;
			}
			UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.CARD_OVER);
			_isOnDrag = false;
			_moveDelta = _transform.position - UnitySingleton<IngameUIController>.Instance._uiCamera.ScreenToWorldPoint(Input.mousePosition);
			// Position and depth are saved for the snap-back, then the card is lifted to 200 above
			// everything.
			_prePosition = _transform.position;
			_preDepth = _depth;
			SetDepth(200);
			_cardManager.SetCurrentClickCard(_index);
			_cardManager.SetClickCardIndex(_index);
			_cardManager.SetHintPlay(false);
			_isOnPress = value;
			_shadow = (Shadow)UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.SHADOW);
			// Passing -1 makes GetCardCountInChildren return the number of cards below this one,
			// for example 0 for a single card and 2 for a run of three; the shadow sits at 199,
			// just under the card.
			_shadow.SetPosition(_transform, GetCardCountInChildren(-1), 199);
			return;
		}
		if (!_isOnPress)
		{
			return;
		}
		// Release. The drop is chosen in order: a card target within 0.2 units (squared distance
		// 0.04), then an empty bottom slot, then an empty result slot, otherwise a deck draw, an
		// auto move or the snap-back.
		_cardManager.SetCardProcessing(true);
		_cardManager.SetClickCardIndex(-1);
		_isOnPress = value;
		bool flag = false;
		MOVE_INFO moveInfo = new MOVE_INFO();
		moveInfo._myIndex = _index;
		moveInfo._depth = _preDepth;
		moveInfo._status = _status;
		moveInfo._position = _position;
		moveInfo._lineIndex = _cardLine;
		moveInfo._coin = _stageManager._coin;
		moveInfo._preResultCount = _resultPosCount;
		if (null != _currentParentCard && (_transform.position - _currentParentCard._transform.position).sqrMagnitude <= 0.04f)
		{
			switch (_currentParentCard._position)
			{
			case CARD_POSITION.RESULT:
				UnitySingleton<SoundManager>.Instance.PlayEFT(UnitySingleton<SoundManager>.Instance.GetNoteClip());
				break;
			default:
				UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.CARD_MOVE);
				break;
			}
			switch (_position)
			{
			case CARD_POSITION.BOTTOM:
				// A bottom card with no parent leaves its line empty, which earns the
				// _ROTATEOREMPTY coin.
				if (null == _parentCard)
				{
					_stageManager.SetAddGameCoin(CardManager._ROTATEOREMPTY, false);
					if (_currentParentCard._position == CARD_POSITION.BOTTOM)
					{
						_isUptoAnotherCardCheck = true;
						isUptoAnotherCardTransform = _currentParentCard._transform;
					}
				}
				break;
			case CARD_POSITION.TOP:
				_cardManager.PullAppearCard();
				if (_currentParentCard._position == CARD_POSITION.BOTTOM)
				{
					_isUptoAnotherCardCheck = true;
					isUptoAnotherCardTransform = _currentParentCard._transform;
				}
				break;
			}
			// The card is detached to CardManager before SetParent reparents it under the target.
			_transform.parent = _cardManager._transform;
			if (null != _parentCard)
			{
				// _preIndex records what the card came from; the slot checks below overwrite it
				// when present, and GetPreIndex supplies one when there was no link at all.
				moveInfo._preIndex = _parentCard._index;
				if (_parentCard._status.Equals(CARD_STATUS.BACK))
				{
					moveInfo._parentIsBack = true;
					_rotBack2FrontCheck = true;
					_rotBack2FrontTransform = _parentCard._transform;
				}
				flag = true;
				// RemoveChild on the old parent may start its flip, and _rotBack2FrontCheck was
				// set above for that case.
				_parentCard.RemoveChild();
			}
			if (null != _cardBasePos)
			{
				moveInfo._preIndex = _cardBasePos._index;
				flag = true;
				_cardBasePos.RemoveChild();
				_cardBasePos = null;
			}
			if (null != _cardResultPos)
			{
				moveInfo._preIndex = _cardResultPos._index;
				flag = true;
				_cardResultPos.RemoveChild();
				_cardResultPos.SetResultCard(false);
				_cardResultPos = null;
			}
			if (!flag)
			{
				moveInfo._preIndex = GetPreIndex();
			}
			SetParent(_currentParentCard);
			moveInfo._resultIndex = _currentParentCard._index;
			if (_position.Equals(CARD_POSITION.BOTTOM))
			{
				_cardManager.CardLineCalc(FastEnumConvert.ToInt32(_cardLine), -GetCardCountInChildren());
			}
			SetStatus(CARD_STATUS.FRONT, _currentParentCard._position, _currentParentCard._cardLine);
			switch (_position)
			{
			case CARD_POSITION.BOTTOM:
				_cardManager.CardLineCalc(FastEnumConvert.ToInt32(_cardLine), GetCardCountInChildren());
				break;
			case CARD_POSITION.RESULT:
				if (_isComboCard)
				{
					_isComboComplete = true;
				}
				_isMoveResultCheck = true;
				isMoveResultTransform = _currentParentCard.transform;
				UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.CARDEFFECT).SetPosition(_transform);
				break;
			}
			_currentParentCard = null;
			_cardManager.SetMoveInfo(moveInfo);
			_cardManager.SetCardProcessing(false);
			// Combo cards skip scoring here, because GetComboProc and SetIsComboCard handle them.
			if (!_isComboCard)
			{
				CheckComboCard();
			}
			TutorialCheck();
		}
		else if (null != _checkBasePos && (_transform.position - _checkBasePos._transform.position).sqrMagnitude <= 0.04f)
		{
			UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.CARD_MOVE);
			switch (_position)
			{
			case CARD_POSITION.TOP:
				_cardManager.PullAppearCard();
				_isUptoAnotherCardCheck = true;
				isUptoAnotherCardTransform = _checkBasePos._transform;
				break;
			case CARD_POSITION.BOTTOM:
				// A 13 that moves from one empty line to another earns no coin and no combo,
				// because the _cardNum < 13 check skips it.
				if (null == _parentCard && _cardNum < 13)
				{
					_stageManager.SetAddGameCoin(CardManager._ROTATEOREMPTY, false);
					_isUptoAnotherCardCheck = true;
					isUptoAnotherCardTransform = _cardManager._cardBasePoses[FastEnumConvert.ToInt32(_cardLine)];
				}
				break;
			}
			_transform.parent = _cardManager._transform;
			if (null != _parentCard)
			{
				moveInfo._preIndex = _parentCard._index;
				flag = true;
				if (_parentCard._status.Equals(CARD_STATUS.BACK))
				{
					moveInfo._parentIsBack = true;
					_rotBack2FrontCheck = true;
					_rotBack2FrontTransform = _parentCard.transform;
				}
				_parentCard.RemoveChild();
				_parentCard = null;
			}
			if (null != _cardBasePos)
			{
				moveInfo._preIndex = _cardBasePos._index;
				flag = true;
				_cardBasePos.RemoveChild();
				_cardBasePos = null;
			}
			if (null != _cardResultPos)
			{
				moveInfo._preIndex = _cardResultPos._index;
				flag = true;
				_cardResultPos.RemoveChild();
				_cardResultPos.SetResultCard(false);
				_cardResultPos = null;
			}
			if (!flag)
			{
				moveInfo._preIndex = GetPreIndex();
			}
			SetParent(_checkBasePos, CARD_POSITION.BOTTOM);
			moveInfo._resultIndex = _cardBasePos._index;
			if (_position.Equals(CARD_POSITION.BOTTOM))
			{
				_cardManager.CardLineCalc(FastEnumConvert.ToInt32(_cardLine), -GetCardCountInChildren());
			}
			SetStatus(CARD_STATUS.FRONT, CARD_POSITION.BOTTOM, _cardBasePos._cardLine);
			_cardManager.CardLineCalc(FastEnumConvert.ToInt32(_cardLine), GetCardCountInChildren());
			_checkBasePos = null;
			_cardManager.SetMoveInfo(moveInfo);
			_cardManager.SetCardProcessing(false);
			CheckComboCard();
			TutorialCheck();
		}
		else if (null != _checkResultBasePos && (_transform.position - _checkResultBasePos._transform.position).sqrMagnitude <= 0.04f)
		{
			UnitySingleton<SoundManager>.Instance.PlayEFT(UnitySingleton<SoundManager>.Instance.GetNoteClip());
			if (_isComboCard)
			{
				_isComboComplete = true;
			}
			switch (_position)
			{
			case CARD_POSITION.BOTTOM:
				if (null == _parentCard)
				{
					_stageManager.SetAddGameCoin(CardManager._ROTATEOREMPTY, false);
					_isUptoAnotherCardCheck = true;
					isUptoAnotherCardTransform = _cardManager._cardBasePoses[FastEnumConvert.ToInt32(_cardLine)];
				}
				break;
			case CARD_POSITION.TOP:
				_cardManager.PullAppearCard();
				break;
			}
			_transform.parent = _cardManager._transform;
			if (null != _parentCard)
			{
				moveInfo._preIndex = _parentCard._index;
				if (_parentCard._status.Equals(CARD_STATUS.BACK))
				{
					moveInfo._parentIsBack = true;
					_rotBack2FrontCheck = true;
					_rotBack2FrontTransform = _parentCard.transform;
				}
				flag = true;
				_parentCard.RemoveChild();
				_parentCard = null;
			}
			if (null != _cardBasePos)
			{
				moveInfo._preIndex = _cardBasePos._index;
				flag = true;
				_cardBasePos.RemoveChild();
				_cardBasePos = null;
			}
			if (null != _cardResultPos)
			{
				moveInfo._preIndex = _cardResultPos._index;
				flag = true;
				_cardResultPos.RemoveChild();
				_cardResultPos.SetResultCard(false);
				_cardResultPos = null;
			}
			if (!flag)
			{
				moveInfo._preIndex = GetPreIndex();
			}
			SetParent(_checkResultBasePos, CARD_POSITION.RESULT);
			moveInfo._resultIndex = _cardResultPos._index;
			if (_position.Equals(CARD_POSITION.BOTTOM))
			{
				_cardManager.CardLineCalc(FastEnumConvert.ToInt32(_cardLine), -GetCardCountInChildren());
			}
			// Arriving from another result slot does not count as a new result move.
			if (!_position.Equals(CARD_POSITION.RESULT))
			{
				_isMoveResultCheck = true;
			}
			// The checkCard overload moves the check-list entries for the card and its chain as
			// well as its move-list entry.
			SetStatus(CARD_STATUS.FRONT, CARD_POSITION.RESULT, true, true, _checkResultBasePos._cardLine);
			isMoveResultTransform = _checkResultBasePos._transform;
			UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.CARDEFFECT).SetPosition(_transform);
			_checkResultBasePos = null;
			_cardManager.SetMoveInfo(moveInfo);
			_cardManager.SetCardProcessing(false);
			if (!_isComboCard)
			{
				CheckComboCard();
			}
			TutorialCheck();
		}
		else
		{
			switch (_status)
			{
			// A face-down card only reacts here when it is the deck. A tap draws and resets the
			// combo, and the early return skips NullTempCard.
			case CARD_STATUS.BACK:
				if (_position != CARD_POSITION.TOP)
				{
					return;
				}
				switch (_appManager.UserOption.game_mode)
				{
				case GameMode.One:
					if (_cardManager._canAppearCard)
					{
						_cardManager.AppearCardOne();
						StartCoroutine(CardAppearProc(false));
						_cardManager.SetHintPlay(false);
						_stageManager.InitCombo();
						TutorialCheck();
					}
					break;
				case GameMode.Three:
					if (_cardManager._appearThreeCardCount.Equals(0))
					{
						_cardManager.ClickAppearCardThree();
						_cardManager.SetHintPlay(false);
						_stageManager.InitCombo();
					}
					break;
				}
				return;
			case CARD_STATUS.FRONT:
				switch (_position)
				{
				case CARD_POSITION.BOTTOM:
				case CARD_POSITION.RESULT:
				case CARD_POSITION.TOP:
					// A tap without a drag first asks CardManager for an automatic move. When one
					// starts, the method returns here, because the auto-move coroutine calls
					// NullTempCard itself.
					if (!_isOnDrag && _cardManager.CheckAutoMove(this))
					{
						TutorialCheck();
						return;
					}
					_cardManager.AutoCheckComplte();
					break;
				}
				// Failed drop: the card springs back, and only one snap-back runs at a time.
				if (_movdBackProc == null)
				{
					_movdBackProc = MoveBackProc();
					StartCoroutine(_movdBackProc);
				}
				break;
			}
		}
		NullTempCard();
	}

	/// <summary>
	/// In the tutorial, a move of the expected card advances the tutorial step.
	/// </summary>
	private void TutorialCheck()
	{
		if (_appManager.UserPlay.tutorialIndex == 0)
		{
			TutorialCard tutorialCard = _cardManager._tutorialManager.CurrentMoveCard();
			if (tutorialCard._cardNum.Equals(_cardNum) && tutorialCard._poolName.Equals(_poolName))
			{
				_cardManager._tutorialManager.CheckTutorial();
			}
		}
	}

	public void MoveToResult(CardBasePos basePos, bool isComplete = false)
	{
		StartCoroutine(AutoMoveToResult(basePos, isComplete));
	}

	/// <summary>
	/// Scripted version of dropping onto an empty result slot. The links are switched at once, the
	/// card flies in world space, and SetStatus and scoring run only after it arrives. isComplete
	/// skips pulling the draw pile and doubles the speed.
	/// </summary>
	private IEnumerator AutoMoveToResult(CardBasePos basePos, bool isComplete)
	{
		bool isPreIndexCheck = false;
		MOVE_INFO moveInfo = default(MOVE_INFO);
		moveInfo._myIndex = _index;
		moveInfo._depth = _preDepth;
		moveInfo._status = _status;
		moveInfo._position = _position;
		moveInfo._lineIndex = _cardLine;
		moveInfo._coin = _stageManager._coin;
		moveInfo._preResultCount = _resultPosCount;
		_checkResultBasePos = basePos;
		switch (_position)
		{
		case CARD_POSITION.TOP:
			if (!isComplete)
			{
				_cardManager.PullAppearCard();
			}
			break;
		case CARD_POSITION.BOTTOM:
			if (null == _parentCard)
			{
				_stageManager.SetAddGameCoin(CardManager._ROTATEOREMPTY, false);
				_isUptoAnotherCardCheck = true;
				isUptoAnotherCardTransform = _cardManager._cardBasePoses[FastEnumConvert.ToInt32(_cardLine)];
			}
			break;
		}
		_transform.parent = _cardManager._transform;
		if (null != _parentCard)
		{
			moveInfo._preIndex = _parentCard._index;
			if (_parentCard._status.Equals(CARD_STATUS.BACK))
			{
				moveInfo._parentIsBack = true;
				_rotBack2FrontCheck = true;
				_rotBack2FrontTransform = _parentCard.transform;
			}
			isPreIndexCheck = true;
			_parentCard.RemoveChild();
			_parentCard = null;
		}
		if (null != _cardBasePos)
		{
			moveInfo._preIndex = _cardBasePos._index;
			isPreIndexCheck = true;
			_cardBasePos.RemoveChild();
			_cardBasePos = null;
		}
		if (null != _cardResultPos)
		{
			moveInfo._preIndex = _cardResultPos._index;
			isPreIndexCheck = true;
			_cardResultPos.RemoveChild();
			_cardResultPos.SetResultCard(false);
			_cardResultPos = null;
		}
		if (!isPreIndexCheck)
		{
			moveInfo._preIndex = GetPreIndex();
		}
		if (!_position.Equals(CARD_POSITION.RESULT))
		{
			_isMoveResultCheck = true;
		}
		// setPos is false, so the card stays where it is and the loop below animates it to the
		// slot.
		SetParent(_checkResultBasePos, CARD_POSITION.RESULT, false);
		moveInfo._resultIndex = _cardResultPos._index;
		isMoveResultTransform = _checkResultBasePos.transform;
		if (_position.Equals(CARD_POSITION.BOTTOM))
		{
			_cardManager.CardLineCalc(FastEnumConvert.ToInt32(_cardLine), -GetCardCountInChildren());
		}
		_start = _transform.position;
		_end = basePos._transform.position;
		float fs = 0f;
		UnitySingleton<SoundManager>.Instance.PlayEFT(UnitySingleton<SoundManager>.Instance.GetNoteClip());
		if (_isComboCard)
		{
			_isComboComplete = true;
		}
		if (isComplete)
		{
			_speed = 10f;
		}
		while (fs < 1f)
		{
			fs += Time.smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			yield return 0;
		}
		_transform.position = _end;
		SetDepth(_DEFAULTDEPTH);
		SetStatus(CARD_STATUS.FRONT, CARD_POSITION.RESULT, true, true, _checkResultBasePos._cardLine);
		UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.CARDEFFECT).SetPosition(_transform);
		_checkResultBasePos = null;
		_cardManager.SetMoveInfo(moveInfo);
		_cardManager.AutoCheckComplte();
		_cardManager.SetCardProcessing(false);
		NullTempCard();
		if (!_isComboCard)
		{
			CheckComboCard();
		}
	}

	/// <summary>
	/// Clears every drop candidate and the drag flag, and returns the shadow; move paths call it
	/// once they finish.
	/// </summary>
	private void NullTempCard()
	{
		_checkTriggerCard = null;
		_checkResultBasePos = null;
		_checkBasePos = null;
		_currentParentCard = null;
		_isOnDrag = false;
		OffShadow();
	}

	public void MoveToCard(CCard card, bool isComplete = false)
	{
		StartCoroutine(AutoMoveToCard(card, isComplete));
	}

	/// <summary>
	/// Scripted move onto another card. After SetParent the card flies in the target's local space,
	/// so _end is an offset from the parent: the child offset, the back offset, or zero on a result
	/// pile. isComplete forces zero so the cards stack exactly.
	/// </summary>
	private IEnumerator AutoMoveToCard(CCard card, bool isComplete = false)
	{
		bool isPreIndexCheck = false;
		MOVE_INFO moveInfo = default(MOVE_INFO);
		moveInfo._myIndex = _index;
		moveInfo._depth = _preDepth;
		moveInfo._status = _status;
		moveInfo._position = _position;
		moveInfo._lineIndex = _cardLine;
		moveInfo._coin = _stageManager._coin;
		moveInfo._preResultCount = _resultPosCount;
		_currentParentCard = card;
		switch (_position)
		{
		case CARD_POSITION.TOP:
			if (!isComplete)
			{
				_cardManager.PullAppearCard();
			}
			if (_currentParentCard._position.Equals(CARD_POSITION.BOTTOM))
			{
				_isUptoAnotherCardCheck = true;
				isUptoAnotherCardTransform = _currentParentCard._transform;
			}
			break;
		case CARD_POSITION.BOTTOM:
			if (null == _parentCard)
			{
				_stageManager.SetAddGameCoin(CardManager._ROTATEOREMPTY, false);
				if (_currentParentCard._position.Equals(CARD_POSITION.BOTTOM))
				{
					_isUptoAnotherCardCheck = true;
					isUptoAnotherCardTransform = _cardManager._cardBasePoses[FastEnumConvert.ToInt32(_cardLine)];
				}
			}
			break;
		}
		_transform.parent = _cardManager._transform;
		if (null != _parentCard)
		{
			moveInfo._preIndex = _parentCard._index;
			if (_parentCard._status.Equals(CARD_STATUS.BACK))
			{
				moveInfo._parentIsBack = true;
				_rotBack2FrontCheck = true;
				_rotBack2FrontTransform = _parentCard.transform;
			}
			isPreIndexCheck = true;
			// _parentCard is not nulled here, because SetParent below replaces it with the new
			// parent.
			_parentCard.RemoveChild();
		}
		if (null != _cardBasePos)
		{
			moveInfo._preIndex = _cardBasePos._index;
			isPreIndexCheck = true;
			_cardBasePos.RemoveChild();
			_cardBasePos = null;
		}
		if (null != _cardResultPos)
		{
			moveInfo._preIndex = _cardResultPos._index;
			isPreIndexCheck = true;
			_cardResultPos.RemoveChild();
			_cardResultPos.SetResultCard(false);
			_cardResultPos = null;
		}
		if (!isPreIndexCheck)
		{
			moveInfo._preIndex = GetPreIndex();
		}
		SetParent(_currentParentCard, false);
		moveInfo._resultIndex = _currentParentCard._index;
		if (_position.Equals(CARD_POSITION.BOTTOM))
		{
			_cardManager.CardLineCalc(FastEnumConvert.ToInt32(_cardLine), -GetCardCountInChildren());
		}
		_start = _transform.localPosition;
		_end = _childBackPosition;
		switch (_parentCard._position)
		{
		case CARD_POSITION.BOTTOM:
			switch (_parentCard._status)
			{
			case CARD_STATUS.BACK:
				_end = _childBackPosition;
				break;
			case CARD_STATUS.FRONT:
				_end = _childPosition;
				break;
			}
			break;
		case CARD_POSITION.RESULT:
			_end = _forwardRot;
			_parentCard.SetActiveCard(false);
			break;
		}
		if (isComplete)
		{
			_end = _forwardRot;
		}
		float fs = 0f;
		if (isComplete)
		{
			_speed = 10f;
		}
		switch (_currentParentCard._position)
		{
		case CARD_POSITION.RESULT:
			UnitySingleton<SoundManager>.Instance.PlayEFT(UnitySingleton<SoundManager>.Instance.GetNoteClip());
			_isMoveResultCheck = true;
			isMoveResultTransform = _currentParentCard.transform;
			if (_isComboCard)
			{
				_isComboComplete = true;
			}
			break;
		default:
			UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.CARD_MOVE);
			break;
		}
		while (fs < 1f)
		{
			fs += Time.smoothDeltaTime * _speed;
			_transform.localPosition = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			yield return 0;
		}
		_transform.localPosition = _end;
		SetStatus(CARD_STATUS.FRONT, _currentParentCard._position, _currentParentCard._cardLine);
		SetDepth(_parentCard._depth + CardManager._cardAddDepth);
		switch (_position)
		{
		case CARD_POSITION.BOTTOM:
			_cardManager.CardLineCalc(FastEnumConvert.ToInt32(_cardLine), GetCardCountInChildren());
			break;
		case CARD_POSITION.RESULT:
			UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.CARDEFFECT).SetPosition(_transform);
			break;
		}
		_currentParentCard = null;
		_cardManager.SetMoveInfo(moveInfo);
		_cardManager.AutoCheckComplte();
		_cardManager.SetCardProcessing(false);
		NullTempCard();
		if (!_isComboCard)
		{
			CheckComboCard();
		}
	}

	public void MoveToBottom(CardBasePos basePos, bool isComplete = false)
	{
		StartCoroutine(AutoMoveToBottom(basePos, isComplete));
	}

	/// <summary>
	/// Scripted version of dropping a 13 onto an empty bottom slot, with the same bookkeeping order
	/// as the release path and the status change after arrival.
	/// </summary>
	private IEnumerator AutoMoveToBottom(CardBasePos basePos, bool isComplete)
	{
		bool isPreIndexCheck = false;
		MOVE_INFO moveInfo = default(MOVE_INFO);
		moveInfo._myIndex = _index;
		moveInfo._depth = _preDepth;
		moveInfo._status = _status;
		moveInfo._position = _position;
		moveInfo._lineIndex = _cardLine;
		moveInfo._coin = _stageManager._coin;
		moveInfo._preResultCount = _resultPosCount;
		_checkBasePos = basePos;
		switch (_position)
		{
		case CARD_POSITION.TOP:
			_cardManager.PullAppearCard();
			_isUptoAnotherCardCheck = true;
			isUptoAnotherCardTransform = basePos._transform;
			break;
		case CARD_POSITION.BOTTOM:
			if (null == _parentCard && _cardNum < 13)
			{
				_stageManager.SetAddGameCoin(CardManager._ROTATEOREMPTY, false);
				_isUptoAnotherCardCheck = true;
				isUptoAnotherCardTransform = _cardManager._cardBasePoses[FastEnumConvert.ToInt32(_cardLine)];
			}
			break;
		}
		_transform.parent = _cardManager._transform;
		if (null != _parentCard)
		{
			moveInfo._preIndex = _parentCard._index;
			isPreIndexCheck = true;
			if (_parentCard._status.Equals(CARD_STATUS.BACK))
			{
				moveInfo._parentIsBack = true;
				_rotBack2FrontCheck = true;
				_rotBack2FrontTransform = _parentCard.transform;
			}
			_parentCard.RemoveChild();
			_parentCard = null;
		}
		if (null != _cardBasePos)
		{
			moveInfo._preIndex = _cardBasePos._index;
			isPreIndexCheck = true;
			_cardBasePos.RemoveChild();
			_cardBasePos = null;
		}
		if (null != _cardResultPos)
		{
			moveInfo._preIndex = _cardResultPos._index;
			isPreIndexCheck = true;
			_cardResultPos.RemoveChild();
			_cardResultPos.SetResultCard(false);
			_cardResultPos = null;
		}
		if (!isPreIndexCheck)
		{
			moveInfo._preIndex = GetPreIndex();
		}
		SetParent(_checkBasePos, CARD_POSITION.BOTTOM, false);
		moveInfo._resultIndex = _cardBasePos._index;
		if (_position.Equals(CARD_POSITION.BOTTOM))
		{
			_cardManager.CardLineCalc(FastEnumConvert.ToInt32(_cardLine), -GetCardCountInChildren());
		}
		_start = _transform.position;
		_end = basePos._transform.position;
		float fs = 0f;
		if (isComplete)
		{
			_speed = 10f;
		}
		while (fs < 1f)
		{
			fs += Time.smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			yield return 0;
		}
		_transform.position = _end;
		SetStatus(CARD_STATUS.FRONT, CARD_POSITION.BOTTOM, _cardBasePos._cardLine);
		SetDepth(_DEFAULTDEPTH);
		_cardManager.CardLineCalc(FastEnumConvert.ToInt32(_cardLine), GetCardCountInChildren());
		_checkBasePos = null;
		_cardManager.SetMoveInfo(moveInfo);
		_cardManager.AutoCheckComplte();
		_cardManager.SetCardProcessing(false);
		NullTempCard();
		CheckComboCard();
	}

	/// <summary>
	/// Fallback source index for a card with no parent or slot link: the draw pile for TOP and the
	/// bottom line's index for BOTTOM. Any other case returns 0.
	/// </summary>
	private int GetPreIndex()
	{
		switch (_position)
		{
		case CARD_POSITION.TOP:
			return FastEnumConvert.ToInt32(INDEX_KIND.APPEAR);
		case CARD_POSITION.BOTTOM:
			switch (_cardLine)
			{
			case CARD_LINE.ONE:
				return FastEnumConvert.ToInt32(INDEX_KIND.BOT_1);
			case CARD_LINE.TWO:
				return FastEnumConvert.ToInt32(INDEX_KIND.BOT_2);
			case CARD_LINE.THREE:
				return FastEnumConvert.ToInt32(INDEX_KIND.BOT_3);
			case CARD_LINE.FOUR:
				return FastEnumConvert.ToInt32(INDEX_KIND.BOT_4);
			case CARD_LINE.FIVE:
				return FastEnumConvert.ToInt32(INDEX_KIND.BOT_5);
			case CARD_LINE.SIX:
				return FastEnumConvert.ToInt32(INDEX_KIND.BOT_6);
			case CARD_LINE.SEVEN:
				return FastEnumConvert.ToInt32(INDEX_KIND.BOT_7);
			}
			break;
		}
		return 0;
	}

	/// <summary>
	/// Counts this card plus every card below it: a card with two below returns 3 from the default
	/// start, and a start of -1 returns just the number below.
	/// </summary>
	public int GetCardCountInChildren(int count = 0)
	{
		if (null == _childCard)
		{
			return count + 1;
		}
		return _childCard.GetCardCountInChildren(count + 1);
	}

	/// <summary>
	/// Returns from wherever the drag left the card to _prePosition, restores the pre-drag depth,
	/// then clears its own handle and the processing flag so the next input is accepted.
	/// </summary>
	private IEnumerator MoveBackProc()
	{
		Vector3 currentPos = _transform.position;
		float fs = 0f;
		while (fs < 1f)
		{
			fs += Time.smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(currentPos, _prePosition, _spring, fs);
			yield return 0;
		}
		_transform.position = _prePosition;
		SetDepth(_preDepth);
		_movdBackProc = null;
		_cardManager.SetCardProcessing(false);
	}

	private void OffShadow()
	{
		if (null != _shadow)
		{
			_shadow.OffNow();
			_shadow = null;
		}
	}

	/// <summary>
	/// Follows the pointer under the same locks as the press, plus the card being active, and marks
	/// the drag so the release does not treat it as a tap.
	/// </summary>
	private void OnDrag(Vector2 delta)
	{
		if (_isOnPress && (_cardManager._clickCardIndex == -1 || _cardManager._clickCardIndex == _index) && !_cardManager._isCardProcessing && CardManager._canCardClick && _isActiveCard)
		{
			_transform.position = _moveDelta + UnitySingleton<IngameUIController>.Instance._uiCamera.ScreenToWorldPoint(Input.mousePosition);
			_isOnDrag = true;
		}
	}

	/// <summary>
	/// Each undo kind has its own coroutine. parent and basePos give the place to return to, and
	/// index picks the draw slot for BASETOAPPEAR.
	/// </summary>
	public void UndoCard(UNDO_KIND kind, MOVE_INFO info, CCard parent = null, CardBasePos basePos = null, int index = 0, bool isBaseAppearLastCard = false)
	{
		switch (kind)
		{
		case UNDO_KIND.APPEARTOBASE:
			StartCoroutine(UndoAppearBaseProc(info));
			break;
		case UNDO_KIND.BASETOAPPEAR:
			StartCoroutine(UndoBaseAppearProc(info, index, isBaseAppearLastCard));
			break;
		case UNDO_KIND.TOP:
			StartCoroutine(ToAppearProc(info));
			break;
		case UNDO_KIND.RESULT:
			StartCoroutine(ResultProc(info, basePos));
			break;
		case UNDO_KIND.BOTTOM:
			StartCoroutine(BotProc(info, basePos));
			break;
		case UNDO_KIND.CARD:
			StartCoroutine(UndoProc(info, parent));
			break;
		}
	}

	/// <summary>
	/// Puts a card back onto a result slot. It unlinks the card from where it is now, relinks it
	/// with UndoSetParent, flies it at depth 200 and then restores the recorded depth.
	/// </summary>
	private IEnumerator ResultProc(MOVE_INFO info, CardBasePos basePos)
	{
		SetIsComboCard(false);
		UnitySingleton<SoundManager>.Instance.PlayEFT(UnitySingleton<SoundManager>.Instance.GetNoteClip());
		if (null != _parentCard)
		{
			_parentCard.RemoveChild();
			_parentCard = null;
		}
		if (null != _cardBasePos)
		{
			_cardBasePos.RemoveChild();
			_cardBasePos = null;
		}
		if (null != _cardResultPos)
		{
			_cardResultPos.RemoveChild();
			_cardResultPos.SetResultCard(false);
			_cardResultPos = null;
		}
		_transform.parent = _cardManager._transform;
		float fs = 0f;
		float rotFs = 0f;
		bool isHalf = false;
		if (info._parentIsBack)
		{
			fs = 0f;
			while (fs < 1f)
			{
				_smoothDeltaTime = Time.smoothDeltaTime;
				rotFs += _smoothDeltaTime * _rotSpeed;
				fs += _smoothDeltaTime * 15f;
				_parentCard._transform.rotation = Quaternion.Lerp(_backwardQuaternion, _forwardQuaternion, rotFs);
				if (fs >= 0.5f && !isHalf)
				{
					isHalf = true;
					_parentCard.SetStatus(CARD_STATUS.BACK, _parentCard._position);
					_parentCard.SetDepth(_parentCard._depth);
				}
				yield return 0;
			}
			_parentCard._transform.rotation = _forwardQuaternion;
		}
		UndoSetParent(basePos, CARD_POSITION.RESULT);
		_start = _transform.position;
		_end = basePos._transform.position;
		if (info._parentIsBack)
		{
			_end = _childBackPosition;
		}
		_transform.rotation = Quaternion.identity;
		_prePosition = _end;
		_preDepth = info._depth;
		SetDepth(200);
		fs = 0f;
		isHalf = false;
		while (fs < 1f)
		{
			fs += Time.smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			if (fs >= 0.5f && !isHalf)
			{
				isHalf = true;
				if (info._parentIsBack)
				{
					_parentCard.SetStatus(CARD_STATUS.BACK, _parentCard._position);
					_parentCard.SetDepth(_parentCard._depth);
				}
			}
			yield return 0;
		}
		_transform.position = _end;
		if (_position.Equals(CARD_POSITION.BOTTOM))
		{
			_cardManager.CardLineCalc(FastEnumConvert.ToInt32(_cardLine), -GetCardCountInChildren());
		}
		SetStatus(CARD_STATUS.FRONT, CARD_POSITION.RESULT, basePos._cardLine);
		SetDepth(info._depth);
		if (_position.Equals(CARD_POSITION.BOTTOM))
		{
			_cardManager.CardLineCalc(FastEnumConvert.ToInt32(_cardLine), GetCardCountInChildren());
		}
		// Restoring the count keeps combo scoring as it was before the undone move.
		_resultPosCount = info._preResultCount;
		_cardManager.UndoCompleteThree();
		_cardManager.SetCardProcessing(false);
	}

	/// <summary>
	/// Puts a card back onto a bottom slot and moves its run's size back into the line count after
	/// the status change.
	/// </summary>
	private IEnumerator BotProc(MOVE_INFO info, CardBasePos basePos)
	{
		UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.CARD_MOVE);
		if (null != _parentCard)
		{
			_parentCard.RemoveChild();
			_parentCard = null;
		}
		if (null != _cardBasePos)
		{
			_cardBasePos.RemoveChild();
			_cardBasePos = null;
		}
		if (null != _cardResultPos)
		{
			_cardResultPos.RemoveChild();
			_cardResultPos.SetResultCard(false);
			_cardResultPos = null;
		}
		_transform.parent = _cardManager._transform;
		float fs = 0f;
		float rotFs = 0f;
		bool isHalf = false;
		if (info._parentIsBack)
		{
			_parentCard.SetIsComboCard(false);
			fs = 0f;
			while (fs < 1f)
			{
				_smoothDeltaTime = Time.smoothDeltaTime;
				rotFs += _smoothDeltaTime * _rotSpeed;
				fs += _smoothDeltaTime * 15f;
				_parentCard._transform.rotation = Quaternion.Lerp(_backwardQuaternion, _forwardQuaternion, rotFs);
				if (fs >= 0.5f && !isHalf)
				{
					isHalf = true;
					_parentCard.SetStatus(CARD_STATUS.BACK, _parentCard._position);
					_parentCard.SetDepth(_parentCard._depth);
				}
				yield return 0;
			}
			_parentCard._transform.rotation = _forwardQuaternion;
		}
		UndoSetParent(basePos, CARD_POSITION.BOTTOM);
		_start = _transform.position;
		_end = basePos._transform.position;
		_transform.rotation = Quaternion.identity;
		_prePosition = _end;
		_preDepth = info._depth;
		SetDepth(200);
		fs = 0f;
		isHalf = false;
		while (fs < 1f)
		{
			fs += Time.smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			yield return 0;
		}
		_transform.position = _end;
		if (_position.Equals(CARD_POSITION.BOTTOM))
		{
			_cardManager.CardLineCalc(FastEnumConvert.ToInt32(_cardLine), -GetCardCountInChildren());
		}
		SetStatus(CARD_STATUS.FRONT, CARD_POSITION.BOTTOM, basePos._cardLine);
		SetDepth(info._depth);
		_resultPosCount = info._preResultCount;
		_cardManager.CardLineCalc(FastEnumConvert.ToInt32(_cardLine), GetCardCountInChildren());
		_cardManager.UndoCompleteThree();
		_cardManager.SetCardProcessing(false);
	}

	/// <summary>
	/// Returns a card to draw slot 0. It restores the recorded status and position through the
	/// checkCard overload, so the manager's check lists follow, then takes the draw pile's depth.
	/// </summary>
	private IEnumerator ToAppearProc(MOVE_INFO info)
	{
		SetIsComboCard(false);
		UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.CARD_MOVE);
		if (null != _parentCard)
		{
			_parentCard.RemoveChild();
			_parentCard = null;
		}
		if (null != _cardBasePos)
		{
			_cardBasePos.RemoveChild();
			_cardBasePos = null;
		}
		if (null != _cardResultPos)
		{
			_cardResultPos.RemoveChild();
			_cardResultPos.SetResultCard(false);
			_cardResultPos = null;
		}
		float fs = 0f;
		_transform.parent = _cardManager._transform;
		_start = _transform.position;
		_end = _cardManager._appearCardPoses[0].position;
		_transform.rotation = Quaternion.identity;
		_prePosition = _end;
		_preDepth = info._depth;
		SetDepth(200);
		fs = 0f;
		while (fs < 1f)
		{
			fs += Time.smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			yield return 0;
		}
		_transform.position = _end;
		if (_position.Equals(CARD_POSITION.BOTTOM))
		{
			_cardManager.CardLineCalc(FastEnumConvert.ToInt32(_cardLine), -GetCardCountInChildren());
		}
		SetStatus(info._status, info._position, true, true, _cardLine);
		SetDepth(_cardManager.GetAppearDepth());
		if (_position.Equals(CARD_POSITION.BOTTOM))
		{
			_cardManager.CardLineCalc(FastEnumConvert.ToInt32(_cardLine), GetCardCountInChildren());
		}
		_resultPosCount = info._preResultCount;
		_cardManager.UndoCompleteThree();
		_cardManager.SetCardProcessing(false);
	}

	/// <summary>
	/// Redeals a card into draw slot index during undo; only the call marked isLast clears the
	/// processing flag.
	/// </summary>
	private IEnumerator UndoBaseAppearProc(MOVE_INFO info, int index, bool isLast)
	{
		float fs = 0f;
		bool isHalf = false;
		_status = CARD_STATUS.FRONT;
		_transform.rotation = Quaternion.identity;
		_start = _cardManager._backCardPos.position;
		_end = _cardManager._appearCardPoses[index].position;
		_prePosition = _end;
		_preDepth = info._depth;
		SetDepth(200 + _preDepth);
		while (fs < 1f)
		{
			_smoothDeltaTime = Time.smoothDeltaTime;
			fs += _smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			if (fs >= 0.5f && !isHalf)
			{
				isHalf = true;
				SetDepth(_preDepth);
			}
			yield return 0;
		}
		_resultPosCount = info._preResultCount;
		_transform.position = _end;
		_cardManager.UndoCompleteThree();
		if (isLast)
		{
			_cardManager.SetCardProcessing(false);
		}
	}

	/// <summary>
	/// Reverses a draw. In mode One the draw-pile list is pulled back first. The card turns face
	/// down and inactive, flies at depth 300 and drops to the recorded depth halfway.
	/// </summary>
	private IEnumerator UndoAppearBaseProc(MOVE_INFO info)
	{
		switch (_appManager.UserOption.game_mode)
		{
		case GameMode.One:
			_cardManager.PullAppearCard();
			break;
		}
		SetActiveCard(false);
		float fs = 0f;
		bool isHalf = false;
		_status = CARD_STATUS.BACK;
		_transform.rotation = Quaternion.identity;
		_start = _transform.position;
		_end = _cardManager._backCardPos.position;
		UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.CARD_MOVE);
		SetDepth(300);
		while (fs < 1f)
		{
			_smoothDeltaTime = Time.smoothDeltaTime;
			fs += _smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			if (fs >= 0.5f && !isHalf)
			{
				isHalf = true;
				SetDepth(info._depth);
			}
			yield return 0;
		}
		_resultPosCount = info._preResultCount;
		_transform.position = _end;
		_cardManager.UndoCompleteThree();
		_cardManager.SetCardProcessing(false);
	}

	/// <summary>
	/// Returns a card under its previous parent card. When that move had exposed a face-down
	/// parent, the parent is first deactivated, its combo is cleared and it flips back: at halfway
	/// its status is set to BACK and SetDepth brings the back sprite to the top.
	/// </summary>
	private IEnumerator UndoProc(MOVE_INFO info, CCard parent)
	{
		UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.CARD_MOVE);
		if (null != _parentCard)
		{
			_parentCard.RemoveChild();
		}
		if (null != _cardBasePos)
		{
			_cardBasePos.RemoveChild();
			_cardBasePos = null;
		}
		if (null != _cardResultPos)
		{
			_cardResultPos.RemoveChild();
			_cardResultPos.SetResultCard(false);
			_cardResultPos = null;
		}
		float fs = 0f;
		float rotFs = 0f;
		bool isHalf = false;
		if (info._parentIsBack)
		{
			parent.SetIsComboCard(false);
			parent.SetActiveCard(false);
			fs = 0f;
			while (fs < 1f)
			{
				_smoothDeltaTime = Time.smoothDeltaTime;
				rotFs += _smoothDeltaTime * _rotSpeed;
				fs += _smoothDeltaTime * 15f;
				parent._transform.rotation = Quaternion.Lerp(_backwardQuaternion, _forwardQuaternion, rotFs);
				if (fs >= 0.5f && !isHalf)
				{
					isHalf = true;
					parent.SetStatus(CARD_STATUS.BACK, parent._position);
					parent.SetDepth(parent._depth);
				}
				yield return 0;
			}
			parent._transform.rotation = _forwardQuaternion;
		}
		// UndoSetParent reparents the transform before the local start position is read, so the
		// animation runs in the parent's space.
		UndoSetParent(parent);
		_start = _transform.localPosition;
		_end = _childPosition;
		// End offset follows the recorded position: the back offset under a face-down bottom
		// parent, zero on a result pile, otherwise the face-up child offset.
		switch (info._position)
		{
		case CARD_POSITION.BOTTOM:
			if (info._parentIsBack)
			{
				_end = _childBackPosition;
			}
			break;
		case CARD_POSITION.RESULT:
			_end = _forwardRot;
			break;
		}
		bool isRot = false;
		_transform.rotation = Quaternion.identity;
		_prePosition = _end;
		_preDepth = info._depth;
		SetDepth(200);
		fs = 0f;
		rotFs = 0f;
		isHalf = false;
		while (fs < 1f)
		{
			_smoothDeltaTime = Time.smoothDeltaTime;
			fs += _smoothDeltaTime * _speed;
			if (isRot)
			{
				rotFs += _smoothDeltaTime * _rotSpeed;
				_transform.rotation = Quaternion.Lerp(_backwardQuaternion, _forwardQuaternion, rotFs);
			}
			_transform.localPosition = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			yield return 0;
		}
		_transform.localPosition = _end;
		if (isRot)
		{
			_transform.rotation = _forwardQuaternion;
		}
		if (_position.Equals(CARD_POSITION.BOTTOM))
		{
			_cardManager.CardLineCalc(FastEnumConvert.ToInt32(_cardLine), -GetCardCountInChildren());
		}
		SetStatus(info._status, info._position, parent._cardLine);
		SetDepth(info._depth);
		if (_position.Equals(CARD_POSITION.BOTTOM))
		{
			_cardManager.CardLineCalc(FastEnumConvert.ToInt32(_cardLine), GetCardCountInChildren());
		}
		_resultPosCount = info._preResultCount;
		_cardManager.UndoCompleteThree();
		_cardManager.SetCardProcessing(false);
	}

	public void MoveToAppearPoses(Vector3 pos, int index)
	{
		StartCoroutine(MoveToAppearPosesProc(pos, index));
	}

	/// <summary>
	/// Rearranges a draw card into a new slot. CardManager's push/pull flag stays set until one
	/// extra frame after the card lands.
	/// </summary>
	private IEnumerator MoveToAppearPosesProc(Vector3 pos, int index)
	{
		_cardManager.SetCardPushPull(true);
		float fs = 0f;
		_status = CARD_STATUS.FRONT;
		_transform.rotation = Quaternion.identity;
		_start = _transform.position;
		_end = pos;
		_prePosition = _end;
		while (fs < 1f)
		{
			fs += Time.smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, _end, _spring, fs);
			yield return 0;
		}
		_transform.position = _end;
		yield return 0;
		_cardManager.SetCardPushPull(false);
	}

	public void AutoComplete(Vector3 end, int depth)
	{
		StartCoroutine(AutoCompleteProc(end, depth));
	}

	/// <summary>
	/// Sets the sprite depths directly, without the back sprite or children, and flies the card to
	/// end under CardManager.
	/// </summary>
	private IEnumerator AutoCompleteProc(Vector3 end, int depth)
	{
		float fs = 0f;
		_transform.parent = _cardManager._transform;
		_depth = depth;
		_frontSpr.depth = _depth + 1;
		_cardSpr.depth = _depth + 3;
		_numberSpr2.depth = (_numberSpr.depth = _depth + 4);
		_start = _transform.position;
		while (fs < 1f)
		{
			fs += Time.smoothDeltaTime * _speed;
			_transform.position = NGUIMath.SpringLerp(_start, end, _spring, fs);
			yield return 0;
		}
		_transform.position = end;
	}

	/// <summary>
	/// Changes the card's identity to a shuffled one. Card art names follow "{deck}_{suit letter}"
	/// plus "_{number}" above 10, and a 1 takes "_1" only on decks with a separate ace picture.
	/// Example: deck 3, heart 12 gives "3_H_12", and heart 5 gives "3_H".
	/// </summary>
	public void SetShuffleInfo(SHUFFLE_BOTTOM_CARD_INDEX info)
	{
		_shuffleInfo = info;
		_poolName = _shuffleInfo._poolName;
		_cardNum = _shuffleInfo._cardNum;
		_sb.Length = 0;
		if (_cardNum > 10)
		{
			switch (_poolName)
			{
			case POOL_NAME.SPADE:
				_sb.AppendFormat("{0}_S_{1}", _currentCardId, _cardNum);
				break;
			case POOL_NAME.DIAMOND:
				_sb.AppendFormat("{0}_D_{1}", _currentCardId, _cardNum);
				break;
			case POOL_NAME.CLOVER:
				_sb.AppendFormat("{0}_C_{1}", _currentCardId, _cardNum);
				break;
			case POOL_NAME.HEART:
				_sb.AppendFormat("{0}_H_{1}", _currentCardId, _cardNum);
				break;
			}
		}
		else if (_cardNum == 1)
		{
			switch (_poolName)
			{
			case POOL_NAME.SPADE:
				if (_isAcard)
				{
					_sb.AppendFormat("{0}_S_1", _currentCardId);
				}
				else
				{
					_sb.AppendFormat("{0}_S", _currentCardId);
				}
				break;
			case POOL_NAME.DIAMOND:
				if (_isAcard)
				{
					_sb.AppendFormat("{0}_D_1", _currentCardId);
				}
				else
				{
					_sb.AppendFormat("{0}_D", _currentCardId);
				}
				break;
			case POOL_NAME.CLOVER:
				if (_isAcard)
				{
					_sb.AppendFormat("{0}_C_1", _currentCardId);
				}
				else
				{
					_sb.AppendFormat("{0}_C", _currentCardId);
				}
				break;
			case POOL_NAME.HEART:
				if (_isAcard)
				{
					_sb.AppendFormat("{0}_H_1", _currentCardId);
				}
				else
				{
					_sb.AppendFormat("{0}_H", _currentCardId);
				}
				break;
			}
		}
		else
		{
			switch (_poolName)
			{
			case POOL_NAME.SPADE:
				_sb.AppendFormat("{0}_S", _currentCardId);
				break;
			case POOL_NAME.DIAMOND:
				_sb.AppendFormat("{0}_D", _currentCardId);
				break;
			case POOL_NAME.CLOVER:
				_sb.AppendFormat("{0}_C", _currentCardId);
				break;
			case POOL_NAME.HEART:
				_sb.AppendFormat("{0}_H", _currentCardId);
				break;
			}
		}
		_cardSpr.spriteName = _sb.ToString();
		_sb.Length = 0;
		_sb.AppendFormat("{0}_{1}", _currentCardNumIndex, _cardNum);
		_numberSpr.spriteName = _sb.ToString();
		_numberSpr.color = _shuffleInfo._color;
		_numSprStartColor = _numberSpr.color;
		// A 10 uses the two-digit number position; every other number uses the normal one.
		if (_cardNum == 10)
		{
			_numberSpr.transform.localPosition = _numberTenPos;
		}
		else
		{
			_numberSpr.transform.localPosition = _numberPos;
		}
		if (_isTwoNumber)
		{
			_numberSpr2.spriteName = _sb.ToString();
			_numberSpr2.color = _shuffleInfo._color;
			if (_cardNum == 10)
			{
				_numberSpr2.transform.localPosition = _underNumberTenPos;
			}
			else
			{
				_numberSpr2.transform.localPosition = _underNumberPos;
			}
		}
	}

	public void ShuffleMove(bool isTopOnly = false)
	{
		StartCoroutine(ShuffleMoveProc(isTopOnly));
	}

	/// <summary>
	/// Hides the card's own sprites while a pooled shuffle card flies from the shuffle start to
	/// this position wearing the back sprite. The sprites reappear once the callback sets the
	/// completion flag.
	/// </summary>
	private IEnumerator ShuffleMoveProc(bool isTopOnly)
	{
		_cardSpr.enabled = false;
		_frontSpr.enabled = false;
		_backSpr.enabled = false;
		_numberSpr.enabled = false;
		if (_isTwoNumber)
		{
			_numberSpr2.enabled = false;
		}
		_isShuffleMoveComplete = false;
		if (!isTopOnly)
		{
			_shuffleStart.x = _shuffleInfo._x;
			_shuffleStart.y = _shuffleInfo._y;
			_shuffleStart.z = 0f;
		}
		else
		{
			_shuffleStart = _transform.position;
			switch (_appManager.UserOption.card_pos)
			{
			case CardPos.Left:
				_shuffleStart.x += 0.15f;
				break;
			case CardPos.Right:
				_shuffleStart.x -= 0.15f;
				break;
			}
		}
		UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.SHUFFLECARD).SetShuffleCard(_shuffleStart, _transform.position, _backSpr.spriteName, CompleteShuffleMove, _backSpr.depth, isTopOnly);
		while (!_isShuffleMoveComplete)
		{
			yield return 0;
		}
		_cardSpr.enabled = true;
		_frontSpr.enabled = true;
		_backSpr.enabled = true;
		_numberSpr.enabled = true;
		if (_isTwoNumber)
		{
			_numberSpr2.enabled = true;
		}
	}

	private void CompleteShuffleMove(bool value)
	{
		_isShuffleMoveComplete = true;
	}

	/// <summary>
	/// Builds the look from the current deck: back and front art names, number color (black for
	/// spade and clover, red for diamond and heart, per deck), number position and size, and the
	/// card art name with the same scheme as SetShuffleInfo. It then resets the scale and activates
	/// the object.
	/// </summary>
	public override void ObjectOn()
	{
		_isOnPress = false;
		int num = _currentCardId;
		_sb.Length = 0;
		_sb.AppendFormat("{0}_back", num);
		_backSpr.spriteName = _sb.ToString();
		_sb.Length = 0;
		_sb.AppendFormat("{0}_front", num);
		_frontSpr.spriteName = _sb.ToString();
		switch (_poolName)
		{
		case POOL_NAME.SPADE:
		case POOL_NAME.CLOVER:
			_numberSpr.color = UnitySingleton<DataManager>.Instance.GetCardColor(num, CARD_NUMBER_COLOR.BLACK);
			break;
		case POOL_NAME.DIAMOND:
		case POOL_NAME.HEART:
			_numberSpr.color = UnitySingleton<DataManager>.Instance.GetCardColor(num, CARD_NUMBER_COLOR.RED);
			break;
		}
		if (_isTwoNumber)
		{
			_numberSpr2.color = _numberSpr.color;
		}
		_cardSpr.color = Color.white;
		_numSprStartColor = _numberSpr.color;
		if (_cardNum == 10)
		{
			_numberSpr.transform.localPosition = _numberTenPos;
		}
		else
		{
			_numberSpr.transform.localPosition = _numberPos;
		}
		_numberSpr.SetDimensions(_numberDimension.x, _numberDimension.y);
		if (_isTwoNumber)
		{
			if (_cardNum == 10)
			{
				_numberSpr2.transform.localPosition = _underNumberTenPos;
			}
			else
			{
				_numberSpr2.transform.localPosition = _underNumberPos;
			}
			_numberSpr2.SetDimensions(_numberDimension.x, _numberDimension.y);
		}
		_sb.Length = 0;
		if (_cardNum > 10)
		{
			switch (_poolName)
			{
			case POOL_NAME.SPADE:
				_sb.AppendFormat("{0}_S_{1}", num, _cardNum);
				break;
			case POOL_NAME.DIAMOND:
				_sb.AppendFormat("{0}_D_{1}", num, _cardNum);
				break;
			case POOL_NAME.CLOVER:
				_sb.AppendFormat("{0}_C_{1}", num, _cardNum);
				break;
			case POOL_NAME.HEART:
				_sb.AppendFormat("{0}_H_{1}", num, _cardNum);
				break;
			}
		}
		else if (_cardNum == 1)
		{
			switch (_poolName)
			{
			case POOL_NAME.SPADE:
				if (_isAcard)
				{
					_sb.AppendFormat("{0}_S_1", num);
				}
				else
				{
					_sb.AppendFormat("{0}_S", num);
				}
				break;
			case POOL_NAME.DIAMOND:
				if (_isAcard)
				{
					_sb.AppendFormat("{0}_D_1", num);
				}
				else
				{
					_sb.AppendFormat("{0}_D", num);
				}
				break;
			case POOL_NAME.CLOVER:
				if (_isAcard)
				{
					_sb.AppendFormat("{0}_C_1", num);
				}
				else
				{
					_sb.AppendFormat("{0}_C", num);
				}
				break;
			case POOL_NAME.HEART:
				if (_isAcard)
				{
					_sb.AppendFormat("{0}_H_1", num);
				}
				else
				{
					_sb.AppendFormat("{0}_H", num);
				}
				break;
			}
		}
		else
		{
			switch (_poolName)
			{
			case POOL_NAME.SPADE:
				_sb.AppendFormat("{0}_S", num);
				break;
			case POOL_NAME.DIAMOND:
				_sb.AppendFormat("{0}_D", num);
				break;
			case POOL_NAME.CLOVER:
				_sb.AppendFormat("{0}_C", num);
				break;
			case POOL_NAME.HEART:
				_sb.AppendFormat("{0}_H", num);
				break;
			}
		}
		if (null != _cardSprObject)
		{
			_cardSprObject.transform.localScale = Vector3.one;
		}
		_cardSpr.spriteName = _sb.ToString();
		_gameobject.SetActive(true);
	}

	/// <summary>
	/// Both true and false stop any running combo wait, turn off the combo card and release the
	/// card in CardManager. false also clears the three combo triggers and their transforms.
	/// </summary>
	public void SetIsComboCard(bool value = true)
	{
		_isComboCard = value;
		if (!value)
		{
			_isMoveResultCheck = false;
			_rotBack2FrontCheck = false;
			_isUptoAnotherCardCheck = false;
			isMoveResultTransform = null;
			_rotBack2FrontTransform = null;
			isUptoAnotherCardTransform = null;
		}
		if (_getComboProc != null)
		{
			StopCoroutine(_getComboProc);
			_getComboProc = null;
			_isComboComplete = false;
		}
		if (null != _comboCard)
		{
			_comboCard.ObjectOff();
			_comboCard = null;
		}
		_cardManager.ReleaseComboEndCard(_index);
	}

	/// <summary>
	/// Starts the combo wait only when none is running.
	/// </summary>
	public void StartComboWaitProc()
	{
		if (_getComboProc == null)
		{
			_getComboProc = GetComboProc();
			StartCoroutine(_getComboProc);
		}
	}

	/// <summary>
	/// Waits one frame and then until no move is processing, then shows a combo card with its own
	/// timer. If the card reaches a result pile before time runs out, a star flies, coins and a
	/// sound are given, and the combo count rises after the star lands. In every case the card
	/// leaves combo state at the end.
	/// </summary>
	private IEnumerator GetComboProc()
	{
		yield return 0;
		while (_cardManager._isCardProcessing)
		{
			yield return 0;
		}
		_isComboComplete = false;
		_comboCard = (CComboCard)UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.COMBOCARD);
		_comboCard.InitComboCard(this);
		while (!_isComboComplete && _comboCard._isExistComboTime)
		{
			yield return 0;
		}
		if (_isComboComplete)
		{
			_comboCard.ObjectOff();
			_comboCard = null;
			FlyingStar star = (FlyingStar)UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.FLYINGSTAR);
			star.SetPosition(_transform);
			_stageManager.SetAddGameCoin(CardManager._COMBOCOMPLETE, false);
			UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.COMBO_SUCCESS);
			_cardManager.ReleaseComboEndCard(_index);
			while (star._isMove)
			{
				yield return 0;
			}
			_stageManager.GameComboCountUp();
		}
		SetIsComboCard(false);
		_getComboProc = null;
	}

	public void PlayDirection(CARD_DIRECT direct, params object[] arg)
	{
		_direct.PlayDirect(direct, arg);
	}

	/// <summary>
	/// Resets the card to pool defaults (number -1, face down, RESULT, no line, depth 1), drops
	/// every link and candidate, stops the coroutines and effects it owns, and returns it to the
	/// CARD pool.
	/// </summary>
	public override void ObjectOff()
	{
		if (null != _parentCard)
		{
			_parentCard = null;
		}
		if (null != _childCard)
		{
			_childCard = null;
		}
		if (null != _cardBasePos)
		{
			_cardBasePos = null;
		}
		if (null != _cardResultPos)
		{
			_cardResultPos = null;
		}
		if (null != _checkTriggerCard)
		{
			_checkTriggerCard = null;
		}
		if (null != _checkBasePos)
		{
			_checkBasePos = null;
		}
		if (null != _checkResultBasePos)
		{
			_checkResultBasePos = null;
		}
		if (_getComboProc != null)
		{
			StopCoroutine(_getComboProc);
			_getComboProc = null;
		}
		if (null != _comboCard)
		{
			_comboCard.ObjectOff();
			_comboCard = null;
		}
		_currentParentCard = null;
		if (_movdBackProc != null)
		{
			StopCoroutine(_movdBackProc);
			_movdBackProc = null;
		}
		if (null != _direct)
		{
			_direct.Stop();
		}
		OffShadow();
		_isActive = false;
		_isActiveCard = false;
		_isOnDrag = false;
		_isOnPress = false;
		_depth = 1;
		_preDepth = 1;
		_isComboCard = false;
		_collider.isTrigger = false;
		_transform.parent = null;
		_cardLine = CARD_LINE.NONE;
		_cardNum = -1;
		_status = CARD_STATUS.BACK;
		_position = CARD_POSITION.RESULT;
		_resultPosCount = 0;
		if (null != _cardSprObject && !_cardSprObject.activeSelf)
		{
			_cardSprObject.SetActive(true);
		}
		UnitySingleton<ObjectPool>.Instance.ReturnObject(POOL_NAME.CARD, this);
	}

	/// <summary>
	/// Fixed low depths 1 to 5 for the draw-pile shuffle, independent of _depth. The Off method
	/// restores the layers relative to _depth, with the back sprite on top whatever the status.
	/// </summary>
	public void OnAppearCardShuffleDepth()
	{
		_frontSpr.depth = 1;
		_cardSpr.depth = 3;
		_numberSpr2.depth = (_numberSpr.depth = 4);
		_backSpr.depth = 5;
	}

	public void OffAppearCardShuffleDepth()
	{
		_frontSpr.depth = _depth + 1;
		_cardSpr.depth = _depth + 3;
		_numberSpr2.depth = (_numberSpr.depth = _depth + 4);
		_backSpr.depth = _depth + 5;
	}
}
