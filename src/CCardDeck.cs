/*
 * Drives one card-deck entry in the shop list: Init caches its child widgets once, then sets the
 * title, the front and back art, and the button state. The button state depends on whether the
 * user owns the deck, whether it is the equipped deck, and otherwise on its cost kind. Taps on the
 * card art or the detail sprite open the shop popup's detail view. OnClickBtn either equips the
 * owned deck, confirms a star purchase, reports missing stars, or opens a URL and then buys the
 * deck. Init must run before any click handler, because they all read _cardData and _isOwn.
 */
using UnityEngine;
using System.Collections;

public class CCardDeck : MonoBehaviour
{
    // Transform Cashing
    private Transform       _transform;
    private GameObject      _cardParentObj;
    private UISprite        _card_f;
    private UISprite        _card_b;
    private UISprite        _btnSpr;
    private UISprite        _detailSpr;
    private BoxCollider2D   _detailSprColl;
    private UILabel         _title;
    private GameObject      _own;
    private GameObject      _noOwn;
    private UILabel         _priceLabel;
    private UILabel         _useLabel;
    private Animation       _btnAni;

    private bool            _isInit;

    /// <summary>
    /// Index 1 tints the button of the equipped deck and index 0 a deck for sale for stars; the
    /// other states use plain white.
    /// </summary>
    private static Color[] _btnSprColor = new Color[2]
    {
        new Color(0.207f, 0.427f, 0.721f, 1f),
        new Color(0.654f, 0.843f, 0.007f, 1f)
    };

    /// <summary>
    /// Index 0 is used for the equipped and star-purchase states, index 1 for owned-but-unequipped,
    /// free and IAB decks.
    /// </summary>
    private static string[] _btnSprNames = new string[2] { "card_bt1", "card_bt2" };
    /// <summary>
    /// Index 0 colours the label of the equipped deck; index 1 is used wherever the label offers to
    /// use the deck.
    /// </summary>
    private static Color[] _useLabelColor = new Color[2] { new Color(0.294f, 0.537f, 0.862f, 1f),  Color.white};

    /// <summary>
    /// Only Init assigns this, and every click handler and the delayed purchase read it.
    /// </summary>
    public ExportCardDeck _cardData
    {
        get;
        private set;
    }

    /// <summary>
    /// Runs once per object, guarded by _isInit. Each widget is found by a fixed child path, so
    /// renaming a child in the prefab breaks Init here.
    /// </summary>
    void SetComponent()
    {
        _transform = transform;
        _cardParentObj      = _transform.Find("Card").gameObject;
        _card_f             = transform.Find("Card/Card_F").GetComponent<UISprite>();
        _card_b             = transform.Find("Card/Card_B").GetComponent<UISprite>();
        _btnSpr             = _transform.Find("Btn").GetComponent<UISprite>();
        _btnAni             = _btnSpr.GetComponent<Animation>();
        _detailSpr          = _transform.Find("Detail").GetComponent<UISprite>();

        // Both the detail sprite and the card art get the same pair of handlers, so tapping either
        // opens the detail view with a click sound.
        UIButtonEvent btnEvent = UIButtonEvent.Get(_detailSpr.gameObject);
        btnEvent.AddClickEvent(OnClickDetail);
        btnEvent.AddClickEvent(btnEvent.PlaySoundClick);

        // The collider is kept apart from the sprite so Init can switch visibility and tappability
        // separately; the IAB case hides the sprite but leaves it tappable.
        _detailSprColl      = _detailSpr.GetComponent<BoxCollider2D>();

        btnEvent = UIButtonEvent.Get( _cardParentObj );
        btnEvent.AddClickEvent(OnClickDetail);
        btnEvent.AddClickEvent(btnEvent.PlaySoundClick);

        _title              = _transform.Find("Title").GetComponent<UILabel>();
        _own                = _transform.Find("Btn/Own").gameObject;
        _useLabel           = _own.transform.Find("Label").GetComponent<UILabel>();
        _noOwn              = _transform.Find("Btn/NoOwn").gameObject;
        _priceLabel         = _noOwn.transform.Find("Label").GetComponent<UILabel>();
        _isInit = true;
    }

    /// <summary>
    /// Snapshot taken in Init; OnClickBtn trusts it, so a change in ownership is only seen after
    /// Init runs again.
    /// </summary>
    private bool _isOwn;
    public void Init( ExportCardDeck data )
    {
        if( !_isInit )
        {
            SetComponent();
        }

        _cardData = data;
        _transform.localScale = Vector3.one;
        _title.text = UnitySingleton<DataManager>.Instance.GetCardName(data.sid);

        _card_f.spriteName = string.Format("{0}_F", _cardData.text_id);
        _card_b.spriteName = string.Format("{0}_B", _cardData.text_id);

        // Ownership is membership of the deck's sid in the user's owned list.
        _isOwn = UnitySingleton<AppManager>.Instance.UserItem.cardOwnDeck.Contains( _cardData.sid );

        // Stops any pulse left from an earlier Init, so only the branches below that call Play
        // keep animating.
        _btnAni.Stop();
        if (_isOwn == true)
        {
            //이미 갖고있는 카드 --------
            _own.SetActive(true);
            _noOwn.SetActive(false);

            _detailSpr.enabled = false;
            _detailSprColl.enabled = false;

            // Owned decks split on whether this sid is the one currently equipped: in use, or
            // offer to use.
            if ( _cardData.sid == UnitySingleton<AppManager>.Instance.UserItem.currentCardDeck )
            {
                //사용중
                _btnSpr.color = _btnSprColor[1];
                _btnSpr.spriteName = _btnSprNames[0];
                _useLabel.color = _useLabelColor[0];
                _useLabel.text = UnitySingleton<DataManager>.Instance.GetGameText("inuse");
            }
            else
            {
                //사용
                _btnSpr.color = Color.white;
                _btnSpr.spriteName = _btnSprNames[1];
                _useLabel.color = _useLabelColor[1];
                _useLabel.text = UnitySingleton<DataManager>.Instance.GetGameText("use");
            }
        }
        else
        {
            // A cost kind with no case here changes nothing below, so the button keeps whatever an
            // earlier Init left on it.
            switch( _cardData.costkind )
            {
                case CARD_COST_KIND.STAR:
                    //--------------------
                    //구입모드

                    _own.SetActive(false);
                    _noOwn.SetActive(true);

                    _btnSpr.spriteName = _btnSprNames[0];
                    _btnSpr.color = _btnSprColor[0];

                    // Thousands-separated price: a cost of 12345 shows "12,345", and 0 shows "0".
                    _priceLabel.text = string.Format("{0:#,##0}", _cardData.cost );

                    _detailSpr.enabled = true;
                    _detailSprColl.enabled = true;

                    //구입가능하다면 강조~~
                    if( _cardData.cost <= UnitySingleton<AppManager>.Instance.UserItem.star )
                    {
                        // Pulses only when the user can already afford it, e.g. cost 300 with 300
                        // stars plays, with 299 it does not.
                        _btnAni.Play();
                    }
                    break;
                case CARD_COST_KIND.FREE:
                    //--------------------
                    _own.SetActive(true);
                    _noOwn.SetActive(false);

                    _detailSpr.enabled = true;
                    _detailSprColl.enabled = true;

                    _btnSpr.color = Color.white;
                    _btnSpr.spriteName = _btnSprNames[1];
                    _useLabel.color = _useLabelColor[1];
                    _useLabel.text = UnitySingleton<DataManager>.Instance.GetGameText("use");

                    _btnAni.Play();
                    break;
                // Neither the owned nor the price child is shown, and the label colour is set but
                // its text is left as it was.
                case CARD_COST_KIND.IAB:
                    //--------------------
                    _own.SetActive(false);
                    _noOwn.SetActive(false);

                    _detailSpr.enabled = false;
                    _detailSprColl.enabled = true;

                    _btnSpr.color = Color.white;
                    _btnSpr.spriteName = _btnSprNames[1];
                    _useLabel.color = _useLabelColor[1];

                    _btnAni.Play();
                    break;
            }
        }
    }

    /// <summary>
    /// Expects the topmost popup to be the shop; the as-cast yields null for any other popup.
    /// </summary>
    public void OnClickDetail()
    {
        UIPopupShop shopPopup = UIPopupBase.CurrentPopup() as UIPopupShop;
        shopPopup.OnClickDetail(_cardData.sid);
    }

    /// <summary>
    /// Not owned: the star or free flow by cost kind, with no case for IAB. Owned: equip through
    /// the current shop popup.
    /// </summary>
    public void OnClickBtn()
    {
        if ( _isOwn == false)
        {
            switch (_cardData.costkind)
            {
                case CARD_COST_KIND.STAR:
                    //별계산
                    if ( UnitySingleton<AppManager>.Instance.UserItem.star >= _cardData.cost )
                    {   //별이충분
                        UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.OkCancel);
                        popup.popupTween = UIPopupTween.Tween;
                        popup.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
                        popup.PopupText = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("cardpurchase"), _cardData.cost, UnitySingleton<DataManager>.Instance.GetCardName(_cardData.sid)); 
                        // The callback closes the dialog first, then reads the answer from the
                        // captured popup; only Ok buys, and the shop is found by its tag rather
                        // than as the current popup.
                        popup.onPopupMessage = delegate (UIPopupBase popupBase)
                        {
                            UIPopupBase.Pop(popupBase);

                            if (popup.popupParam.msg == UIPopupMsg.Ok)
                            {

                                UIPopupShop shopPopup = UIPopupBase.GetPopupTagName("ui_popup_shop") as UIPopupShop;
                                shopPopup.PurchaseCard(_cardData, false);
                            }
                        };
                    }
                    else
                    {   //별이 모자람 ㅡㅡ
                        UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.Ok);
                        popup.popupTween = UIPopupTween.Tween;
                        popup.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
                        // The text is given the shortfall, e.g. cost 500 with 320 stars passes
                        // 180.
                        popup.PopupText = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("starnotenough"), _cardData.cost - UnitySingleton<AppManager>.Instance.UserItem.star);
                        popup.onPopupMessage = (popupBase) => { UIPopupBase.Pop(popupBase); };
                    }
                    break;

                case CARD_COST_KIND.FREE:
                    UIPopupBase freePopup = UIPopupBase.Push(UIPopupPrefab.OkCancel);
                    freePopup.popupTween = UIPopupTween.Tween;
                    freePopup.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
                    freePopup.PopupText = UnitySingleton<DataManager>.Instance.GetGameText("ageofsolitairecard");
                    freePopup.onPopupMessage = delegate (UIPopupBase popupBase)
                    {
                        UIPopupBase.Pop(popupBase);

                        if (freePopup.popupParam.msg == UIPopupMsg.Ok)
                        {
                            // ageofsolitair 구매
                            Application.OpenURL(UnitySingleton<AppManager>.Instance._ageofsolitaireUrl);
                            // The purchase is started right after opening the URL, without waiting
                            // for anything from the opened page.
                            StartCoroutine(DelayCardPurchase());
                        }
                    };
                    break;

            }
        }
        else
        {
            //장착
            UIPopupShop shopPopup = UIPopupBase.CurrentPopup() as UIPopupShop;
            shopPopup.EquipCard(_cardData.sid, false);
        }
    }

    /// <summary>
    /// Waits until the end of the current frame before buying through the shop popup found by tag,
    /// so the purchase runs after the dialog's callback has returned.
    /// </summary>
    IEnumerator DelayCardPurchase()
    {
        yield return new WaitForEndOfFrame();
        UIPopupShop shopPopup = UIPopupBase.GetPopupTagName("ui_popup_shop") as UIPopupShop;
        shopPopup.PurchaseCard(_cardData, false);
    }
}
