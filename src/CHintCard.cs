/*
 * Shows a fading copy of a card, plus any cards stacked beneath it, sliding from one point to
 * another and then going back to the object pool. InitHintCard fills the top copy from a CCard. It
 * then walks that card's _childCard chain, takes one hint object per child from the pool and sets
 * each up through InitHintChildCard as a child of the top copy. ObjectOn starts the movement
 * coroutine only on the top copy; the children follow because they are parented to it. When the
 * coroutine ends, ObjectOff returns the top copy and every child it recorded to the pool.
 */
using UnityEngine; 
using System.Collections; 

public class CHintCard : CObject
{
    /// <summary>
    /// Key passed to ObjectPool.ReturnObject in ObjectOff.
    /// </summary>
    public POOL_NAME _poolName;
 
    /// <summary>
    /// Reused for every sprite name and cleared with Length = 0 before each one, so no new builder
    /// or buffer is made per card.
    /// </summary>
    System.Text.StringBuilder _sb = new System.Text.StringBuilder();
    UIWidget _widget;

    Vector3 _startPos;
    Vector3 _endPos;

    /// <summary>
    /// Child hint copies taken from the pool by this top copy. Only a top copy fills it, and
    /// ObjectOff empties it after releasing each child.
    /// </summary>
    System.Collections.Generic.List<CHintCard> _hintCard
        = new System.Collections.Generic.List<CHintCard>(13);
    
    UISprite _numberSpr;
    UISprite _numberSpr2;
    UISprite _frontSpr;
    UISprite _sprite;

    /// <summary>
    /// Shared offset of the first child relative to the top copy; each later child sits another 35
    /// units lower.
    /// </summary>
    static Vector3 _localPos = new Vector3(0, -35, 0);
    /// <summary>
    /// Set by InitHintChildCard; a child skips the movement coroutine in ObjectOn.
    /// </summary>
    bool _isChild = false;
    /// <summary>
    /// Cursor over the source card chain while InitHintCard builds the children.
    /// </summary>
    CCard _child;
    CHintCard _childHint;
    /// <summary>
    /// Running child offset. It starts as a copy of _localPos, since Vector3 is a struct, so the
    /// shared static value never changes.
    /// </summary>
    Vector3 _calcLocalPos;
    static Color[] _labelColor = new Color[2] 
    {
        new Color(204 / 255f, 17 / 255f, 51 / 255f, 1f),
        new Color(34 / 255f, 51 / 255f, 51 / 255f, 1f)
    };

    /// <summary>
    /// Taken from the source card; when true the second number sprite is shown with the same name,
    /// size and color as the first.
    /// </summary>
    bool _isTwoNumber;

    bool _isAcard;

    /// <summary>
    /// Running movement coroutine, kept so ObjectOff can stop it; null when none runs.
    /// </summary>
    System.Collections.IEnumerator _hintProc = null;
    
    /// <summary>
    /// Finds the four child sprites once by name. base.Awake must run first because it sets
    /// _transform.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        _widget = this._transform.GetComponent<UIWidget>();
        _numberSpr = _transform.Find(string.Format("Number")).GetComponent<UISprite>();
        _numberSpr2 = _transform.Find(string.Format("Number2")).GetComponent<UISprite>();
        _frontSpr = _transform.Find(string.Format("Front")).GetComponent<UISprite>();
        _sprite = _transform.Find(string.Format("Sprite")).GetComponent<UISprite>();
    }

    /// <summary>
    /// Fills the top copy from card and builds its stacked children. It ends by calling ObjectOn,
    /// so the move starts right away. Returns itself.
    /// </summary>
    public override CObject InitHintCard(CCard card, Vector3 startPos, Vector3 endPos, int depth)
    {
        _widget.alpha = 1.0f;
        _endPos = endPos;
        // Parented under CardManager, then placed in world space at startPos, which HintProc later
        // reads as its start point.
        _transform.parent = CardManager.Instance._transform;
        _transform.position = startPos;
        _transform.localScale = Vector3.one;        
        _numberSpr.spriteName = card._numberSpr.spriteName;
        _numberSpr.SetDimensions(card._numberDimension.x, card._numberDimension.y);
        _isTwoNumber = card._isTwoNumber; 
        _isAcard = card._isAcard; 
        if(_isTwoNumber)
        {
            _numberSpr2.enabled = true;
            _numberSpr2.spriteName = card._numberSpr.spriteName;
            _numberSpr2.SetDimensions(card._numberDimension.x, card._numberDimension.y);
        }
        else
        {
            _numberSpr2.enabled = false;
        }
        // The user's current deck selects the front and face sprite sets and the number colors.
        int deck = AppManager.Instance.UserItem.currentCardDeck;
         
        // The front sprite is named "{deck}_front", e.g. deck 2 gives "2_front".
        _sb.Length = 0;
        _sb.AppendFormat("{0}_front", deck);
        _frontSpr.spriteName = _sb.ToString();

        _sb.Length = 0;        
        // The face sprite is chosen by card number. Above 10 the number is appended: deck 2,
        // HEART, 12 gives "2_H_12". An ace gets "_1" only when _isAcard ("2_H_1", else "2_H"). All
        // other numbers use the suit alone ("2_H" for a 7). Spade and clover take the deck's black
        // color; diamond and heart take its red.
        if (card._cardNum > 10)
        {
            switch (card._poolName)
            {
                case POOL_NAME.SPADE:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.BLACK); 
                    _sb.AppendFormat("{0}_S_{1}", deck, card._cardNum);
                    break;
                case POOL_NAME.DIAMOND:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.RED);
                    _sb.AppendFormat("{0}_D_{1}", deck, card._cardNum);
                    break;
                case POOL_NAME.CLOVER:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.BLACK);
                    _sb.AppendFormat("{0}_C_{1}", deck, card._cardNum);
                    break;
                case POOL_NAME.HEART:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.RED);
                    _sb.AppendFormat("{0}_H_{1}", deck, card._cardNum);
                    break;
            }
        }
        else if(card._cardNum == 1)
        {
            switch (card._poolName)
            {
                case POOL_NAME.SPADE:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.BLACK);
                    if(_isAcard)
                    { 
                        _sb.AppendFormat("{0}_S_1", deck);
                    }
                    else
                    { 
                        _sb.AppendFormat("{0}_S", deck);
                    }
                    break;
                case POOL_NAME.DIAMOND:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.RED);
                    if (_isAcard)
                    { 
                        _sb.AppendFormat("{0}_D_1", deck);
                    }
                    else
                    { 
                        _sb.AppendFormat("{0}_D", deck);
                    }
                    break;
                case POOL_NAME.CLOVER:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.BLACK);
                    if (_isAcard)
                    { 
                        _sb.AppendFormat("{0}_C_1", deck);
                    }
                    else
                    { 
                        _sb.AppendFormat("{0}_C", deck);
                    }
                    break;
                case POOL_NAME.HEART:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.RED);
                    if (_isAcard)
                    { 
                        _sb.AppendFormat("{0}_H_1", deck);
                    }
                    else
                    {
                        _sb.AppendFormat("{0}_H", deck);
                    }
                    break;
            }
        }
        else //숫자 카드는 숫자1개 
        {
            switch (card._poolName)
            {
                case POOL_NAME.SPADE:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.BLACK);
                    _sb.AppendFormat("{0}_S", deck);
                    break;
                case POOL_NAME.DIAMOND:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.RED);
                    _sb.AppendFormat("{0}_D", deck);
                    break;
                case POOL_NAME.CLOVER:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.BLACK);
                    _sb.AppendFormat("{0}_C", deck);
                    break;
                case POOL_NAME.HEART:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.RED);
                    _sb.AppendFormat("{0}_H", deck);
                    break;
            } 
        }

        // A ten uses its own number positions from the source card, here and for the second number
        // below.
        if (card._cardNum == 10)
        {
            _numberSpr.transform.localPosition = card._numberTenPos;
        }
        else
        {
            _numberSpr.transform.localPosition = card._numberPos;
        }

        if (_isTwoNumber)
        {
            // Copied after the switch so the second number matches the color just chosen for the
            // first.
            _numberSpr2.color = _numberSpr.color;
            if (card._cardNum == 10)
            {
                _numberSpr2.transform.localPosition = card._underNumberTenPos;
            }
            else
            {
                _numberSpr2.transform.localPosition = card._underNumberPos;
            }
        }
         
         _sprite.spriteName = _sb.ToString();  

        // Each copy uses four depth layers: widget, front, face sprite, then both numbers on top.
        // For example, depth 10 gives 10, 11, 12, 13.
        _widget.depth = depth;
        _frontSpr.depth = depth + 1;
        _sprite.depth = depth + 2;
        _numberSpr2.depth = _numberSpr.depth = depth + 3;
        // Reset because a pooled object may last have served as a child. Without this reset,
        // ObjectOn would skip the movement.
        _isChild = false;
        _calcLocalPos = _localPos;
        _child = card._childCard;
        // Walks the linked chain of stacked cards. Each child's depth rises by 6 so it draws above
        // the one before (for depth 10 the first child uses 16–19). Its offset moves 35 units
        // lower: y is -35, -70, -105 for three children.
        while (_child != null)
        {
            depth += 6;
            switch (_child._poolName)
            {
                case POOL_NAME.SPADE:
                    // The child copy comes from the hint pool matching the child card's suit.
                    _childHint = (CHintCard)ObjectPool.Instance.GetObject(POOL_NAME.SPADEHINT);
                    break;
                case POOL_NAME.DIAMOND:
                    _childHint = (CHintCard)ObjectPool.Instance.GetObject(POOL_NAME.DIAMONDHINT);
                    break;
                case POOL_NAME.CLOVER:
                    _childHint = (CHintCard)ObjectPool.Instance.GetObject(POOL_NAME.CLOVERHINT);
                    break;
                case POOL_NAME.HEART: 
                    _childHint = (CHintCard)ObjectPool.Instance.GetObject(POOL_NAME.HEARTHINT);
                    break;
            }
            // Every child is parented to this top copy, not to the previous child, so all offsets
            // are relative to the top copy.
            _childHint.InitHintChildCard(this, _child, _calcLocalPos, depth);
            _hintCard.Add(_childHint);
            _child = _child._childCard;
            _calcLocalPos.y -= 35;
        }

        ObjectOn();
        return this;
    }

    /// <summary>
    /// Sets up one stacked copy under the top copy passed as card. The face comes from child, while
    /// _isTwoNumber and _isAcard come from the top copy. No start or end point is used; the child
    /// moves only with its parent, since _isChild is set before ObjectOn runs.
    /// </summary>
    public override void InitHintChildCard(CHintCard card, CCard child, Vector3 localPos, int depth)
    {
        _isChild = true;
        _isTwoNumber = card._isTwoNumber;
        _isAcard = card._isAcard; 
        _widget.alpha = 1.0f;
        // Parented to the top copy so it follows that copy's movement and is detached again in
        // ObjectOff.
        _transform.parent = card._transform;
        _transform.localScale = Vector3.one;
        _transform.localPosition = localPos;
        _numberSpr.spriteName = child._numberSpr.spriteName;
        _numberSpr.SetDimensions(child._numberDimension.x, child._numberDimension.y);
        if (_isTwoNumber)
        { 
            _numberSpr2.enabled = true;
            _numberSpr2.spriteName = child._numberSpr.spriteName;
            _numberSpr2.SetDimensions(child._numberDimension.x, child._numberDimension.y);
        }
        else
        {
            _numberSpr2.enabled = false;
        }
        
        int deck = AppManager.Instance.UserItem.currentCardDeck;

        _sb.Length = 0;
        _sb.AppendFormat("{0}_front", deck);
        _frontSpr.spriteName = _sb.ToString();

        _sb.Length = 0;

        // Same naming and color rules as in InitHintCard, applied to the child card's number and
        // suit.
        if (child._cardNum > 10)
        {
            switch (child._poolName)
            {
                case POOL_NAME.SPADE:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.BLACK);
                    _sb.AppendFormat("{0}_S_{1}", deck, child._cardNum);
                    break;
                case POOL_NAME.DIAMOND:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.RED);
                    _sb.AppendFormat("{0}_D_{1}", deck, child._cardNum);
                    break;
                case POOL_NAME.CLOVER:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.BLACK);
                    _sb.AppendFormat("{0}_C_{1}", deck, child._cardNum);
                    break;
                case POOL_NAME.HEART:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.RED);
                    _sb.AppendFormat("{0}_H_{1}", deck, child._cardNum);
                    break;
            }
        }
        else if(child._cardNum == 1)  
        {
            switch (child._poolName)
            {
                case POOL_NAME.SPADE:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.BLACK);
                    if(_isAcard)
                    {
                        _sb.AppendFormat("{0}_S_1", deck);
                    }
                    else
                    {
                        _sb.AppendFormat("{0}_S", deck);
                    }
                    break;
                case POOL_NAME.DIAMOND:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.RED);
                    if (_isAcard)
                    {
                        _sb.AppendFormat("{0}_D_1", deck);
                    }
                    else
                    {
                        _sb.AppendFormat("{0}_D", deck);
                    }
                    break;
                case POOL_NAME.CLOVER:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.BLACK);
                    if (_isAcard)
                    {
                        _sb.AppendFormat("{0}_C_1", deck);
                    }
                    else
                    {
                        _sb.AppendFormat("{0}_C", deck);
                    }
                    break;
                case POOL_NAME.HEART:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.RED);
                    if (_isAcard)
                    {
                        _sb.AppendFormat("{0}_H_1", deck);
                    }
                    else
                    { 
                        _sb.AppendFormat("{0}_H", deck);
                    }
                    break;
            }
        }
        else //숫자 카드는 숫자1개
        {
            switch (child._poolName)
            {
                case POOL_NAME.SPADE:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.BLACK);
                    _sb.AppendFormat("{0}_S", deck);
                    break;
                case POOL_NAME.DIAMOND:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.RED);
                    _sb.AppendFormat("{0}_D", deck);
                    break;
                case POOL_NAME.CLOVER:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.BLACK);
                    _sb.AppendFormat("{0}_C", deck);
                    break;
                case POOL_NAME.HEART:
                    _numberSpr.color = DataManager.Instance.GetCardColor(deck, CARD_NUMBER_COLOR.RED);
                    _sb.AppendFormat("{0}_H", deck);
                    break;
            }
        }

        _sprite.spriteName = _sb.ToString();
         
        if (child._cardNum == 10)
        {
            _numberSpr.transform.localPosition = child._numberTenPos;
        }
        else
        {
            _numberSpr.transform.localPosition = child._numberPos;
        }
        if (_isTwoNumber)
        {
            _numberSpr2.color = _numberSpr.color;
            if (child._cardNum == 10)
            {
                _numberSpr2.transform.localPosition = child._underNumberTenPos;
            }
            else
            {
                _numberSpr2.transform.localPosition = child._underNumberPos;
            }
        }
        _widget.depth = depth;
        _frontSpr.depth = depth + 1;
        _sprite.depth = depth + 2;
        _numberSpr2.depth = _numberSpr.depth = depth + 3;

        ObjectOn();
    }

    /// <summary>
    /// Activates the object. Only a top copy starts HintProc, and it stores the coroutine in
    /// _hintProc so ObjectOff can stop it.
    /// </summary>
    public override void ObjectOn()
    {
        _gameobject.SetActive(true);
        if (_isChild == false)
        {
            _hintProc = HintProc();
            StartCoroutine(_hintProc);
        }
    }

    /// <summary>
    /// Moves from the position at start to _endPos over about one second of smoothed frame time
    /// while alpha falls from 1.5 to 0.2. At fs 0.5 the copy is halfway and alpha is 0.85. Alpha
    /// stays above 1 until fs reaches about 0.38.
    /// </summary>
    System.Collections.IEnumerator HintProc()
    {
        _startPos = _transform.position; 
        float fs = 0f;
        while (fs < 1)
        {
            fs += Time.smoothDeltaTime;
            _transform.position = Vector3.Lerp(_startPos, _endPos, fs);
            _widget.alpha = Mathf.Lerp(1.5f, 0.2f, fs);
            yield return null;
        }
        // fs usually passes 1 on the last frame; this pins the exact target before release.
        _transform.position = _endPos;
        // Cleared before ObjectOff so ObjectOff does not stop the coroutine that is calling it.
        _hintProc = null;
        ObjectOff();
    }

    /// <summary>
    /// Can be called while the move is still running, because any coroutine is stopped first. Then
    /// it detaches, releases every recorded child (a child's own list is empty), clears the list so
    /// a reused top copy starts with none, and returns itself to the pool under _poolName.
    /// </summary>
    public override void ObjectOff()
    {
        if(_hintProc != null)
        {
            StopCoroutine(_hintProc);
            _hintProc = null;
        }
        // Detached so the pooled object no longer follows its former parent.
        _transform.parent = null;
        for (int i = 0; i < _hintCard.Count; i++)
        {
            _hintCard[i].ObjectOff();
        }
        _hintCard.Clear();
        ObjectPool.Instance.ReturnObject(_poolName, this);
    }    
}
