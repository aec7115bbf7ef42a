/*
 * Runs a shop popup with two tabs. The item tab sells store packs of hints, undos, shuffles, stars
 * and an ad skip, and the card tab lists card decks that can be bought with stars or equipped.
 * SetShopKind and CanPurchaseCardOpden are the entry points: CheckShopKind rebuilds
 * userViewCardList and styles the tabs, then InitCardDeck binds both list views to that list. On
 * the card tab, focus changes go through OnCenterScroll or OnFinishedSetFocus, which redraw the
 * detail button from ownership, the equipped deck and the star balance. CallFlyingItem and
 * CallFylingStar spawn pooled icons, and _flyingCount blocks shop clicks and the back key until
 * every icon lands.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
public class UIPopupShop : UIPopupBase
{
    /// <summary>
    /// Local positions for the ability value label, indexed by the integer value of
    /// AppManager.Language in OnClickDetail. Any language value at or past the array length uses
    /// entry 0.
    /// </summary>
    private Vector3[] _abilityLocalPos = new Vector3[]
    {
        new Vector3(-26f, -102f, 0f),
        new Vector3(19.5f, -102f, 0f),
        new Vector3(-26f, -102f, 0f),
        new Vector3(-26f, -102f, 0f),
        new Vector3(-26f, -102f, 0f),
        new Vector3(23f, -102f, 0f),
        new Vector3(24f, -102f, 0f),
        new Vector3(24f, -102f, 0f)
    };
    /// <summary>
    /// Root of the item tab. CheckShopKind keeps exactly one of this and _cardTab active.
    /// </summary>
    private GameObject _itemTab;
    private GameObject _cardTab;
    private Transform _ItemScrollTr;
    private UIGrid _itemScrollGrid;
    /// <summary>
    /// List view for the card overview grid, filled from userViewCardList through OnUpdateItem and
    /// OnGetItemCount.
    /// </summary>
    private CUIListView _gridVisible;
    /// <summary>
    /// List view for the centred detail scroller, filled from the same userViewCardList, so an
    /// index means the same card in both views.
    /// </summary>
    private CUIListView _detailGridVisible;
    /// <summary>
    /// Detail button tint: entry 0 for a star-priced card not yet owned, entry 1 for the deck
    /// currently equipped. Other owned or free cards use white instead.
    /// </summary>
    private static Color[] _btnSprColor = new Color[] { new Color(0.207f, 0.427f, 0.721f, 1f), new Color(0.654f, 0.843f, 0.007f, 1f) };
    private Animation _btnAnimation;
    /// <summary>
    /// Detail button sprite: entry 0 goes with the star price and "inuse" states, entry 1 with the
    /// "use" states.
    /// </summary>
    private static string[] _btnSprNames = new string[] { "detail_bt1", "detail_bt2" };
    private GameObject _detailObj;
    private GameObject _scrollViewObj;
    private Transform _detailPanel;
    public UICenterOnChild _detailCenterOnChild;
    
    private GameObject _abilityObj;
    private UILabel _abilityName;
    private UILabel _abilityValue;
    
    private UISprite _abilitySprite;
    Transform _abilityValueTr;

    private UISprite _detailBtn;
    private GameObject _detailOwn;
    private GameObject _detailNoOwn;
    /// <summary>
    /// Own-label colour: entry 0 is paired with the "inuse" text and entry 1 with the "use" text.
    /// </summary>
    private static Color[] _useLabelColor = new Color[] { new Color(0.294f, 0.537f, 0.862f, 1f), Color.white };
    private UILabel _detailOwnLabel;
    private UILabel _detailNoOwnLabel;
    private UILabel _detailContent;
    private UISprite _itemBtnSpr;
    private UISprite _cardBtnSpr;
    private UILabel _itemBtnLabel;
    private UILabel _cardBtnLabel;
    private UILabel _currentCardCount;
    /// <summary>
    /// Static, so the selected tab is shared by every instance and survives between openings.
    /// SetShopKind, CanPurchaseCardOpden and both tab buttons write it before calling
    /// CheckShopKind.
    /// </summary>
    private static SHOP_KIND _shopKind;
    [SerializeField]
    private List<ExportCardDeck> userViewCardList = new List<ExportCardDeck>();
    /// <summary>
    /// Static, public status per card keyed by sid. DetailCardStatusInit sets every known card back
    /// to FRONT.
    /// </summary>
    public static Dictionary<int, CARD_STATUS> _detailCardStatus = new Dictionary<int, CARD_STATUS>();
    /// <summary>
    /// Tab positions: index 1 is used for the selected tab, which is raised 17 units, and index 0
    /// for the unselected tab.
    /// </summary>
    private Vector3[] _tabPos = new Vector3[] { new Vector3(0f, 0f, 0f), new Vector3(0f, 17f, 0f) };
    /// <summary>
    /// Tab label offsets use the opposite order from _tabPos, so the selected tab's label sits at
    /// zero inside its raised sprite.
    /// </summary>
    private Vector3[] _tabLabelPos = new Vector3[] { new Vector3(0f, 17f, 0f), new Vector3(0f, 0f, 0f) };
    /// <summary>
    /// Tab sprite colours, where index 1 is the selected tab and index 0 the other.
    /// </summary>
    private Color[] _tabColor = new Color[] { new Color(0.305f, 0.235f, 0.556f, 1f), new Color(0.294f, 0.537f, 0.862f, 1f) };
    private Color[] _tabLabelColor = new Color[] { new Color(1f, 1f, 1f, 1f), new Color(0f, 0.941f, 1f, 1f) };
    /// <summary>
    /// Button tints: 0 for an available ad skip, 1 for an available limited package, 2 (grey) for
    /// either one once it is purchased.
    /// </summary>
    private Color[] _btnColors = new Color[] { new Color(0.305f, 0.235f, 0.556f, 1f), new Color(0f, 0.565f, 1f, 1f), new Color(0.411f, 0.411f, 0.411f, 1f) };
    private Transform _shufflePos;
    private Transform _hintPos;
    private Transform _undoPos;
    private Transform _starPos;
    private Transform _specialHintPos;
    private Transform _specialUndoPos;
    private Transform _specialShufflePos;
    /// <summary>
    /// Five vertical slots 115 units apart (y = 0, -115, -230, -345, -460), which
    /// RefreshNoneConsumeBtns assigns to the bottom rows of the item grid.
    /// </summary>
    private Vector3[] _bottomItemLocalPoses = new Vector3[]
    {
        new Vector3(0f, 0f, 0f),
        new Vector3(0f, -115f, 0f),
        new Vector3(0f, -230f, 0f),
        new Vector3(0f, -345f, 0f),
        new Vector3(0f, -460f, 0f)
    };
    private UILabel _shuffle5Price;
    private UILabel _shuffle25Price;
    private UILabel _hint5Price;
    private UILabel _hint25Price;
    private UILabel _undo5Price;
    private UILabel _undo25Price;
    private UILabel _specialPrice;
    private UILabel _limitedPrice;
    private UILabel _star100Price;
    private UILabel _star500Price;
    private UILabel _adSkipPrice;
    private UILabel _shuffle5Title;
    private UILabel _shuffle25Title;
    private UILabel _hint5Title;
    private UILabel _hint25Title;
    private UILabel _undo5Title;
    private UILabel _undo25Title;
    private UILabel _limitedTitle;
    private UILabel _specialTitle;
    private UISprite _limitedBtnSpr;
    private UISprite _adSkipBtnSpr;
    private BoxCollider2D _limitedCollider;
    private BoxCollider2D _adSkipCollider;
    private UILabel _star100Title;
    private UILabel _star500Title;
    private UILabel _adSkipTitle;
    private UILabel _specialShuffleCountLabel;
    private UILabel _specialHintCountLabel;
    private UILabel _specialUndoCountLabel;
    private Transform _ownShuffleTr;
    private Transform _ownUndoTr;
    private Transform _ownHintTr;
    private UILabel _ownShuffleCount;
    private UILabel _ownHintCount;
    private UILabel _ownUndoCount;
    private Animation _ownShuffleAni;
    private Animation _ownHintAni;
    private Animation _ownUndoAni;
    private Transform _botItemPos;
    private GameObject _cardBtnOBj;
    private Transform _videoSkipTr;
    private Transform _starTr;
    private Transform _shuffleTr;
    private Transform _hintTr;
    private Transform _undoTr;
    /// <summary>
    /// Detail card last reported by a centre or focus callback. The detail button, purchase and
    /// equip all act on this object.
    /// </summary>
    private CDetailCardDeck _detailCard;
    private bool _notCheckOnCenter;
    /// <summary>
    /// Index in userViewCardList of the card centred in the detail view. It is set from FindIndex
    /// results, so it can be -1 when a sid is not listed.
    /// </summary>
    private int _focusIndex;
    /// <summary>
    /// Gate for OnClickDetailButton. It is cleared when a left or right scroll starts and set again
    /// only in OnFinishedSetFocus.
    /// </summary>
    private bool _detailScrollComplete;
    /// <summary>
    /// True from DetailGridSetFocus until the next OnFinishedSetFocus. RefreshDetailBtnInfo does
    /// nothing while it is false.
    /// </summary>
    private bool _isDetailOn;
    /// <summary>
    /// Handle of the running WaitFlyingItemProc coroutine, or null, so only one waiter runs at a
    /// time.
    /// </summary>
    private IEnumerator _waitFlyingItem;
    /// <summary>
    /// Count of icons still in flight. It is raised once per spawned icon and lowered in the
    /// landing callbacks, clamped at zero. While it is above zero, purchase and tab clicks return
    /// early.
    /// </summary>
    private int _flyingCount;
    
    /// <summary>
    /// Caches every UI reference by hierarchy path, so moving or renaming a child in the prefab
    /// makes the matching Find return null and the chained .gameObject or GetComponent throw. After
    /// the lookups it wires the detail scroller callbacks, resets card statuses and initializes
    /// in-app purchasing if needed.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        _itemTab = base.transform.Find("Bg/ItemShop").gameObject;
        _cardTab = base.transform.Find("Bg/CardDeckShop").gameObject;
        _cardBtnOBj = base.transform.Find("Bg/CardBtnObj").gameObject;
        _botItemPos = _itemTab.transform.Find("BotItemPos");
        
        _scrollViewObj = _cardTab.transform.Find("CardScrollObj/Scroll View").gameObject;
        // Overview list built over the card scroll view, with each row made from the CardDeck
        // prefab. Its item callbacks are attached later in InitCardDeck, not here.
        _gridVisible = new CUIListView();
        _gridVisible.m_scItemList = _cardTab.transform.Find("CardScrollObj/Scroll View").gameObject;
        _gridVisible.m_pfItem = Resources.Load<GameObject>("Prefab/Objectpool/CardDeck");

        _detailObj = _cardTab.transform.Find("DetailObj").gameObject;
        _detailPanel = _detailObj.transform.Find("DetailScrollView");
        // Detail list built from the DetailCard prefab on the same scroll view that carries the
        // UICenterOnChild below.
        _detailGridVisible = new CUIListView();
        _detailGridVisible.m_scItemList = _detailPanel.gameObject;
        _detailGridVisible.m_pfItem = Resources.Load<GameObject>("Prefab/Objectpool/DetailCard");
        _detailCenterOnChild = _detailObj.transform.Find("DetailScrollView").GetComponent<UICenterOnChild>();
        // Spring strength sets how fast a dragged detail card snaps to the centre. onCenter makes
        // OnCenterScroll run each time a child is centred.
        _detailCenterOnChild.springStrength = 20f;
        _detailCenterOnChild.onFinished = new SpringPanel.OnFinished(this.OnFinishedScroll);
        _detailCenterOnChild.onCenter = new UICenterOnChild.OnCenterCallback(this.OnCenterScroll);

        // Ability block shown under the detail card. SetAbilityInfo fills it and hides it for
        // cards with no effect.
        _abilityObj = _detailObj.transform.Find("DetailBtnUiPanel/AbilityObj").gameObject;
        _abilityName = _abilityObj.transform.Find("AbilityName").GetComponent<UILabel>();

        _abilityValueTr = _abilityObj.transform.Find("AbilityValue");
        _abilityValue = _abilityValueTr.GetComponent<UILabel>();
        _abilitySprite = _abilityValueTr.Find("Sprite").GetComponent<UISprite>();
        
        _detailBtn = _detailObj.transform.Find("DetailBtnUiPanel/Btn").GetComponent<UISprite>();
        _btnAnimation = _detailBtn.GetComponent<Animation>();
        
        _detailOwn = _detailBtn.transform.Find("Own").gameObject;
        _detailOwnLabel = _detailOwn.transform.Find("Label").GetComponent<UILabel>();
        
        _detailNoOwn = _detailBtn.transform.Find("NoOwn").gameObject;
        _detailNoOwnLabel = _detailNoOwn.transform.Find("Label").GetComponent<UILabel>();

        _detailContent = _detailObj.transform.Find("DetailBtnUiPanel/Content").GetComponent<UILabel>();

        // Tab button sprites and labels. CheckShopKind moves, tints and resizes them to show the
        // selected tab.
        _itemBtnSpr = base.transform.Find("Bg/ItemBtnObj/ItemBtn").GetComponent<UISprite>();
        _itemBtnLabel = _itemBtnSpr.transform.Find("Label").GetComponent<UILabel>();
        _cardBtnSpr = base.transform.Find("Bg/CardBtnObj/CardBtn").GetComponent<UISprite>();
        _cardBtnLabel = _cardBtnSpr.transform.Find("Label").GetComponent<UILabel>();

        _currentCardCount = _cardTab.transform.Find("Count").GetComponent<UILabel>();

        // Pack buttons: the price and title labels of the shuffle, hint, undo, star and video-skip
        // rows sit under the grid, while the limited and special packages hang directly off the
        // scroll view.
        this._ItemScrollTr = base.transform.Find("Bg/ItemShop/ItemScrollObj/ScrollView"); 
        this._itemScrollGrid = this._ItemScrollTr.Find("Grid").GetComponent<UIGrid>();
        Transform _tmpGridTr = this._itemScrollGrid.transform;
        this._shuffle5Price = _tmpGridTr.Find("Shuffle/Button1/price").GetComponent<UILabel>();
        this._shuffle5Title = _tmpGridTr.Find("Shuffle/Button1/Label").GetComponent<UILabel>();
        this._shuffle25Price = _tmpGridTr.Find("Shuffle/Button2/price").GetComponent<UILabel>();
        this._shuffle25Title = _tmpGridTr.Find("Shuffle/Button2/Label").GetComponent<UILabel>();
        this._hint5Price = _tmpGridTr.Find("Hint/Button1/price").GetComponent<UILabel>();
        this._hint5Title = _tmpGridTr.Find("Hint/Button1/Label").GetComponent<UILabel>();
        this._hint25Price = _tmpGridTr.Find("Hint/Button2/price").GetComponent<UILabel>();
        this._hint25Title = _tmpGridTr.Find("Hint/Button2/Label").GetComponent<UILabel>();
        this._undo5Price = _tmpGridTr.Find("Undo/Button1/price").GetComponent<UILabel>();
        this._undo5Title = _tmpGridTr.Find("Undo/Button1/Label").GetComponent<UILabel>();
        this._undo25Price = _tmpGridTr.Find("Undo/Button2/price").GetComponent<UILabel>();
        this._undo25Title = _tmpGridTr.Find("Undo/Button2/Label").GetComponent<UILabel>();
        this._limitedCollider = this._ItemScrollTr.Find("ShopLimited/Button1").GetComponent<BoxCollider2D>();
        this._limitedBtnSpr = this._limitedCollider.GetComponent<UISprite>();
        this._limitedPrice = this._ItemScrollTr.Find("ShopLimited/Button1/price").GetComponent<UILabel>();
        this._limitedTitle = this._ItemScrollTr.Find("ShopLimited/TextInfo").GetComponent<UILabel>();
        this._specialPrice = this._ItemScrollTr.Find("ShopSpecial/Button1/price").GetComponent<UILabel>();
        this._specialTitle = this._ItemScrollTr.Find("ShopSpecial/TextInfo").GetComponent<UILabel>();
        this._specialShuffleCountLabel = this._ItemScrollTr.Find("ShopSpecial/Bg/Shuffle/Label").GetComponent<UILabel>();
        this._specialHintCountLabel = this._ItemScrollTr.Find("ShopSpecial/Bg/Hint/Label").GetComponent<UILabel>();
        this._specialUndoCountLabel = this._ItemScrollTr.Find("ShopSpecial/Bg/Undo/Label").GetComponent<UILabel>();
        this._star100Price = _tmpGridTr.Find("Star/Button1/price").GetComponent<UILabel>();
        this._star100Title = _tmpGridTr.Find("Star/Button1/Label").GetComponent<UILabel>();
        this._star500Price = _tmpGridTr.Find("Star/Button2/price").GetComponent<UILabel>();
        this._star500Title = _tmpGridTr.Find("Star/Button2/Label").GetComponent<UILabel>();
        // The video-skip collider and sprite are kept so the button can be disabled and greyed
        // once the ad skip is owned.
        this._adSkipCollider = _tmpGridTr.Find("VideoSkip/Button1").GetComponent<BoxCollider2D>();
        this._adSkipBtnSpr = this._adSkipCollider.GetComponent<UISprite>();
        this._adSkipPrice = _tmpGridTr.Find("VideoSkip/Button1/price").GetComponent<UILabel>();
        this._adSkipTitle = _tmpGridTr.Find("VideoSkip/Button1/Label").GetComponent<UILabel>();
        // Owned-item counters at the bottom of the item tab. Flying icons land on these
        // transforms, and their labels and animations are refreshed on landing.
        this._ownShuffleTr = this._botItemPos.Find("Shuffle");
        this._ownHintTr = this._botItemPos.Find("Hint");
        this._ownUndoTr = this._botItemPos.Find("Undo");
        this._ownShuffleCount = this._ownShuffleTr.Find("Label").GetComponent<UILabel>();
        this._ownHintCount = this._ownHintTr.Find("Label").GetComponent<UILabel>();
        this._ownUndoCount = this._ownUndoTr.Find("Label").GetComponent<UILabel>();
        this._ownShuffleAni = this._ownShuffleTr.GetComponent<Animation>();
        this._ownHintAni = this._ownHintTr.GetComponent<Animation>();
        this._ownUndoAni = this._ownUndoTr.GetComponent<Animation>();
        // Start points for flying icons, one per pack row.
        this._hintPos = _tmpGridTr.Find("Hint/icon");
        this._undoPos = _tmpGridTr.Find("Undo/icon");
        this._shufflePos = _tmpGridTr.Find("Shuffle/icon");
        this._starPos = _tmpGridTr.Find("Star/icon");
        // All three special-package icons start from the same BgCard transform.
        this._specialHintPos = this._ItemScrollTr.Find("ShopSpecial/Bg/BgCard");
        this._specialUndoPos = this._ItemScrollTr.Find("ShopSpecial/Bg/BgCard");
        this._specialShufflePos = this._ItemScrollTr.Find("ShopSpecial/Bg/BgCard");
        // Row transforms that RefreshNoneConsumeBtns moves between the _bottomItemLocalPoses
        // slots.
        this._videoSkipTr = _tmpGridTr.Find("VideoSkip");
        this._starTr = _tmpGridTr.Find("Star");
        this._shuffleTr = _tmpGridTr.Find("Shuffle");
        this._hintTr = _tmpGridTr.Find("Hint");
        this._undoTr = _tmpGridTr.Find("Undo");
        // Runs after the lookups so every card shown later starts with a FRONT status.
        this.DetailCardStatusInit();
        
        // In-app purchasing is initialized only if it is not already. CheckPrice reads store
        // prices only when it reports initialized.
        if (!UnitySingleton<InappManager>.Instance.IsInitialized())
        {
            UnitySingleton<InappManager>.Instance.InappInit();
        }
    }

    /// <summary>
    /// Updates the two one-time purchases: the ad skip from UserOption.hasAdsSkip and the limited
    /// package from IsOwnCard(12). When one is owned, its collider is disabled so it cannot be
    /// tapped, its price shows the "purchasecomplete" text and it is tinted grey.
    /// </summary>
    public void RefreshNoneConsumeBtns()
    {
        if (UnitySingleton<AppManager>.Instance.UserOption.hasAdsSkip)
        {
            _adSkipCollider.enabled = false;
            _adSkipPrice.text = UnitySingleton<DataManager>.Instance.GetGameText("purchasecomplete");
            _adSkipBtnSpr.color = _btnColors[2];
            // Once the ad skip is owned, its row drops to the last slot (y -460) and star,
            // shuffle, hint and undo move up to slots 0 to 3. The not-owned branch does not move
            // any rows.
            _videoSkipTr.localPosition = _bottomItemLocalPoses[4];
            _starTr.localPosition = _bottomItemLocalPoses[0];
            _shuffleTr.localPosition = _bottomItemLocalPoses[1];
            _hintTr.localPosition = _bottomItemLocalPoses[2];
            _undoTr.localPosition = _bottomItemLocalPoses[3];
        }
        else
        {
            // When not owned, the price text is left as CheckPrice wrote it and only the collider
            // and tint are restored.
            _adSkipCollider.enabled = true;
            _adSkipBtnSpr.color = _btnColors[0];
        }

        if (UnitySingleton<AppManager>.Instance.IsOwnCard(12))
        {
            _limitedCollider.enabled = false;
            _limitedPrice.text = UnitySingleton<DataManager>.Instance.GetGameText("purchasecomplete");
            _limitedBtnSpr.color = _btnColors[2];
        }
        else
        {
            _limitedCollider.enabled = true;
            _limitedBtnSpr.color = _btnColors[1];
        }
    }

    /// <summary>
    /// Outside a game, gives the top UI combo panel to this popup. OnKeyBack and OnClickClose hand
    /// it back by passing null.
    /// </summary>
    public override void OnOpenComplete()
    {
        if (UnitySingleton<CardManager>.Instance._isInGame == false)
        {
            UnitySingleton<TopUI>.Instance.SwitchComboPanel(base.transform);
        }
    }

    /// <summary>
    /// Creates the dictionary if it is null, then marks every card in DataManager's full list as
    /// FRONT, adding missing sids and overwriting existing ones. It runs on awake and whenever the
    /// detail view closes.
    /// </summary>
    private void DetailCardStatusInit()
    {
        if (_detailCardStatus == null)
        {
            _detailCardStatus = new Dictionary<int, CARD_STATUS>();
        }

        List<ExportCardDeck> tmpCardList = UnitySingleton<DataManager>.Instance.GetAllCardDeckDataToList();
        for (int i=0; i<tmpCardList.Count; i++)
        {
            if (!_detailCardStatus.ContainsKey(tmpCardList[i].sid))
            {
                _detailCardStatus.Add(tmpCardList[i].sid, CARD_STATUS.FRONT);
            }
            else
            {
                _detailCardStatus[tmpCardList[i].sid] = CARD_STATUS.FRONT;
            }
        }
    }

    private void OnFinishedScroll()
    {
    }

    /// <summary>
    /// Only COIN maps to a text, and every other kind returns string.Empty.
    /// </summary>
    private string GetAbilityName(CARD_EFFECT_KIND kind)
    {
        string result = string.Empty;

        switch (kind)
        {
            case CARD_EFFECT_KIND.COIN:
                result = UnitySingleton<DataManager>.Instance.GetGameText("abilitycoin");
                break;
        }

        return result;
    }

    /// <summary>
    /// Hides the ability block when the card has no kind or an effect of 0. Otherwise it fills the
    /// name, value and icon for the kind: a COIN effect of 1500 becomes "+1,500" with the
    /// resultCoin icon at 48x48, and BALLOON_X2 with effect 2 becomes "x2". Only COIN and STAR set
    /// the icon size, so the other kinds keep whatever size was set last.
    /// </summary>
    private void SetAbilityInfo(ExportCardDeck card_data)
    {
        if (card_data.kind == CARD_EFFECT_KIND.NONE ||
            card_data.effect == 0)
        {
            _abilityObj.SetActive(false);
        }
        else
        {
            _abilityObj.SetActive(true);

            switch (card_data.kind)
            {
                case CARD_EFFECT_KIND.COIN:
                    _abilityName.text = UnitySingleton<DataManager>.Instance.GetGameText("abilitycoin");
                    _abilityValue.text = string.Format("+{0:#,##0}", card_data.effect);
                    _abilitySprite.spriteName = "resultCoin";
                    _abilitySprite.width = 48; _abilitySprite.height = 48;

                    break;
                case CARD_EFFECT_KIND.STAR:
                    _abilityName.text = UnitySingleton<DataManager>.Instance.GetGameText("abilitycoin");
                    _abilityValue.text = string.Format("+{0:#,##0}", card_data.effect);
                    _abilitySprite.spriteName = "resultStar";
                    _abilitySprite.width = 40; _abilitySprite.height = 40;

                    break;
                case CARD_EFFECT_KIND.HINT:
                    _abilityName.text = "Free Item";
                    _abilityValue.text = string.Format("+{0:#,##0}", card_data.effect);
                    _abilitySprite.spriteName = "shophint";

                    break;
                case CARD_EFFECT_KIND.UNDO:
                    _abilityName.text = "Free Item";
                    _abilityValue.text = string.Format("+{0:#,##0}", card_data.effect);
                    _abilitySprite.spriteName = "shopundo";

                    break;
                case CARD_EFFECT_KIND.SHUFFLE:
                    _abilityName.text = "Free Item";
                    _abilityValue.text = string.Format("+{0:#,##0}", card_data.effect);
                    _abilitySprite.spriteName = "shopshuffle";

                    break;
                case CARD_EFFECT_KIND.BALLOON_X2:
                    _abilityName.text = "Balloon Item";
                    _abilityValue.text = string.Format("x{0:#,##0}", card_data.effect);
                    _abilitySprite.spriteName = "shopnoads";

                    break;
                // Kinds without a case keep the labels and icon from the previously shown card,
                // but the block is still made active.
                default:
                    
                    break;
            }





            // Repositioning the table re-lays the label and icon after their text or size changed,
            // if the object carries a UITable.
            UITable _tmpUITable = _abilityObj.GetComponent<UITable>();
            if(_tmpUITable != null)
            {
                _tmpUITable.Reposition();
            }
        }
    }

    /// <summary>
    /// Centre callback from UICenterOnChild. It makes the centred object the current detail card,
    /// updates _focusIndex and redraws the description, ability and button. Button states: owned
    /// and equipped shows "inuse"; owned shows "use"; not owned and star-priced shows the price and
    /// pulses only if affordable; FREE shows "use" and pulses.
    /// </summary>
    private void OnCenterScroll(GameObject go)
    {
        // The callback can pass null when nothing is centred, and the previous detail state is
        // then kept.
        if (null == go)
        {
            return;
        }

        _detailCard = go.GetComponent<CDetailCardDeck>();

        // Looked up by sid, so this gives -1 if the card is not in userViewCardList.
        _focusIndex = userViewCardList.FindIndex(a => a.sid == _detailCard._data.sid);

        _detailContent.text = UnitySingleton<DataManager>.Instance.GetCardDesc(_detailCard._data.sid);
        
        SetAbilityInfo(_detailCard._data);
        
        // Stopped first so a pulse started for the previous card does not continue on this one.
        _btnAnimation.Stop();

        // Ownership is checked before cost kind, so an owned card always gets the Own state
        // whatever it cost.
        if(UnitySingleton<AppManager>.Instance.UserItem.cardOwnDeck.Contains(_detailCard._data.sid))
        {
			_detailOwn.SetActive(true);
			_detailNoOwn.SetActive(false);
 
			if (_detailCard._data.sid == UnitySingleton<AppManager>.Instance.UserItem.currentCardDeck)
				{
					_detailBtn.color = _btnSprColor[1];
					_detailBtn.spriteName = _btnSprNames[0];
					_detailOwnLabel.color = _useLabelColor[0];
					_detailOwnLabel.text = UnitySingleton<DataManager>.Instance.GetGameText("inuse");
				}
				else
				{
					_detailBtn.color = Color.white;
					_detailBtn.spriteName = _btnSprNames[1];
					_detailOwnLabel.color = _useLabelColor[1];
					_detailOwnLabel.text = UnitySingleton<DataManager>.Instance.GetGameText("use");
				}
        } else
        {
            // A not-owned card of any other cost kind matches no case, so Own, NoOwn and the
            // button keep their previous look.
            switch (_detailCard._data.costkind)
			{
				case CARD_COST_KIND.STAR:
					_detailOwn.SetActive(false);
					_detailNoOwn.SetActive(true);
					_detailBtn.color = _btnSprColor[0];
					_detailBtn.spriteName = _btnSprNames[0];
					_detailNoOwnLabel.text = string.Format("{0:#,##0}", _detailCard._data.cost);

					// The pulse signals the player can afford the card. With cost 300 it plays at
					// 300 stars, but not at 299.
					if (_detailCard._data.cost <= UnitySingleton<AppManager>.Instance.UserItem.star)
					{
						_btnAnimation.Play();
					}

					break;
				case CARD_COST_KIND.FREE:
					_detailOwn.SetActive(true);
					_detailNoOwn.SetActive(false);
					_detailBtn.color = Color.white;
					_detailBtn.spriteName = _btnSprNames[1];
					_detailOwnLabel.color = _useLabelColor[1];
					_detailOwnLabel.text = UnitySingleton<DataManager>.Instance.GetGameText("use");
					_btnAnimation.Play();
					break;
			}
        }
    }

    /// <summary>
    /// Completion callback passed to SetFocusOnCenter. It does the same redraw as OnCenterScroll
    /// but leaves _focusIndex alone, because its callers set that themselves. PurchaseCard and
    /// EquipCard also call it directly to redraw after a change.
    /// </summary>
    private void OnFinishedSetFocus(GameObject go)
    {
        if (null == go)
        {
            return;
        }

        _detailCard = go.GetComponent<CDetailCardDeck>();

        _detailContent.text = UnitySingleton<DataManager>.Instance.GetCardDesc(_detailCard._data.sid);
        
        SetAbilityInfo(_detailCard._data);
        
        _btnAnimation.Stop();

        if(UnitySingleton<AppManager>.Instance.UserItem.cardOwnDeck.Contains(_detailCard._data.sid))
        {
			_detailOwn.SetActive(true);
			_detailNoOwn.SetActive(false);
 
			if (_detailCard._data.sid == UnitySingleton<AppManager>.Instance.UserItem.currentCardDeck)
				{
					_detailBtn.color = _btnSprColor[1];
					_detailBtn.spriteName = _btnSprNames[0];
					_detailOwnLabel.color = _useLabelColor[0];
					_detailOwnLabel.text = UnitySingleton<DataManager>.Instance.GetGameText("inuse");
				}
				else
				{
					_detailBtn.color = Color.white;
					_detailBtn.spriteName = _btnSprNames[1];
					_detailOwnLabel.color = _useLabelColor[1];
					_detailOwnLabel.text = UnitySingleton<DataManager>.Instance.GetGameText("use");
				}
        } else
        {
            switch (_detailCard._data.costkind)
			{
				case CARD_COST_KIND.STAR:
					_detailOwn.SetActive(false);
					_detailNoOwn.SetActive(true);
					_detailBtn.color = _btnSprColor[0];
					_detailBtn.spriteName = _btnSprNames[0];
					_detailNoOwnLabel.text = string.Format("{0:#,##0}", _detailCard._data.cost);

					if (_detailCard._data.cost <= UnitySingleton<AppManager>.Instance.UserItem.star)
					{
						_btnAnimation.Play();
					}

					break;
				case CARD_COST_KIND.FREE:
					_detailOwn.SetActive(true);
					_detailNoOwn.SetActive(false);
					_detailBtn.color = Color.white;
					_detailBtn.spriteName = _btnSprNames[1];
					_detailOwnLabel.color = _useLabelColor[1];
					_detailOwnLabel.text = UnitySingleton<DataManager>.Instance.GetGameText("use");
					_btnAnimation.Play();
					break;
			}
        }
        
        // Re-enables the detail button, which waits for this flag. Clearing _isDetailOn ends the
        // window in which RefreshDetailBtnInfo acts.
        _detailScrollComplete = true;
        _isDetailOn = false;
    }

	/// <summary>
	/// Redraws the detail texts and button for the given card with the same state rules as
	/// OnCenterScroll. It leaves _detailCard and _focusIndex unchanged, and does nothing outside
	/// the _isDetailOn window.
	/// </summary>
	public void RefreshDetailBtnInfo(ExportCardDeck data)
	{
		if (_isDetailOn == false)
		{
			return;
		}

		_detailContent.text = UnitySingleton<DataManager>.Instance.GetCardDesc(data.sid);

		SetAbilityInfo(data);

		_btnAnimation.Stop();

		if (UnitySingleton<AppManager>.Instance.UserItem.cardOwnDeck.Contains(data.sid))
		{
			_detailOwn.SetActive(true);
			_detailNoOwn.SetActive(false);

			if (data.sid == UnitySingleton<AppManager>.Instance.UserItem.currentCardDeck)
			{
				_detailBtn.color = _btnSprColor[1];
				_detailBtn.spriteName = _btnSprNames[0];
				_detailOwnLabel.color = _useLabelColor[0];
				_detailOwnLabel.text = UnitySingleton<DataManager>.Instance.GetGameText("inuse");
			}
			else
			{
				_detailBtn.color = Color.white;
				_detailBtn.spriteName = _btnSprNames[1];
				_detailOwnLabel.color = _useLabelColor[1];
				_detailOwnLabel.text = UnitySingleton<DataManager>.Instance.GetGameText("use");
			}
		}
		else
		{
			switch (data.costkind)
			{
				case CARD_COST_KIND.STAR:
					_detailOwn.SetActive(false);
					_detailNoOwn.SetActive(true);
					_detailBtn.color = _btnSprColor[0];
					_detailBtn.spriteName = _btnSprNames[0];
					_detailNoOwnLabel.text = string.Format("{0:#,##0}", data.cost);

					if (data.cost <= UnitySingleton<AppManager>.Instance.UserItem.star)
					{
						_btnAnimation.Play();
					}

					break;
				case CARD_COST_KIND.FREE:
					_detailOwn.SetActive(true);
					_detailNoOwn.SetActive(false);
					_detailBtn.color = Color.white;
					_detailBtn.spriteName = _btnSprNames[1];
					_detailOwnLabel.color = _useLabelColor[1];
					_detailOwnLabel.text = UnitySingleton<DataManager>.Instance.GetGameText("use");
					_btnAnimation.Play();
					break;
			}
		}
	}

	/// <summary>
	/// Returns the detail item shown at index if its data is == to userViewCardList[index].
	/// Otherwise it returns the item held by the last node of the view's list. An index outside
	/// userViewCardList throws on that lookup.
	/// </summary>
	private CDetailCardDeck GetCurrentItem(int index)
    {
        CDetailCardDeck tmp = null;
        GameObject tmpObj = _detailGridVisible.GetItem(index);
        if(tmpObj != null)
        {
            tmp = tmpObj.GetComponent<CDetailCardDeck>();
            if(tmp != null && tmp._data == this.userViewCardList[index])
            {
                return tmp;
            }
        }
        return _detailGridVisible.GetList().Last.Value.m_GameObject.GetComponent<CDetailCardDeck>();
    }

    /// <summary>
    /// Same lookup as GetCurrentItem but returns the GameObject, which OnFinishedSetFocus takes
    /// after a purchase or equip.
    /// </summary>
    private GameObject GetCurrentItemObj(int index)
    {
        CDetailCardDeck tmp = null;
        GameObject tmpObj = _detailGridVisible.GetItem(index);
        if(tmpObj != null)
        {
            tmp = tmpObj.GetComponent<CDetailCardDeck>();
            if(tmp != null && tmp._data == this.userViewCardList[index])
            {
                return tmpObj;
            }
        }
        return _detailGridVisible.GetList().Last.Value.m_GameObject;
    }

    /// <summary>
    /// Main entry point: hides the card tab button during a game, stores the tab and rebuilds. The
    /// order matters because CheckShopKind loads userViewCardList before InitCardDeck lets the list
    /// views read its count.
    /// </summary>
    public void SetShopKind(SHOP_KIND kind, bool isInGame = false)
    {
        _cardBtnOBj.SetActive(!isInGame);
        _shopKind = kind;
        CheckShopKind();
        this.InitCardDeck();
    }

    /// <summary>
    /// Opens directly on the card tab and jumps into the detail view. cardIndex is matched against
    /// card sids in OnClickDetail, not used as a list position. The combo panel is taken here as
    /// well as in OnOpenComplete.
    /// </summary>
    public void CanPurchaseCardOpden(int cardIndex)
    {
        _cardBtnOBj.SetActive(true);
        _shopKind = SHOP_KIND.CARD;
        CheckShopKind();
        this.InitCardDeck();

        OnClickDetail(cardIndex);

        if (UnitySingleton<CardManager>.Instance._isInGame == false)
        {
            UnitySingleton<TopUI>.Instance.SwitchComboPanel(base.transform);
        }
    }

    /// <summary>
    /// Attaches the item and count callbacks before Init, since Init builds rows through them. It
    /// then focuses the overview grid on the equipped deck, which gives -1 if that deck is not
    /// listed.
    /// </summary>
    private void InitCardDeck()
    {
        _gridVisible.OnUpdateItem = new Action<int, GameObject>(OnUpdateItem);
        _gridVisible.OnGetItemCount = new Func<int>(OnGetItemCount);
        _gridVisible.Init();
        _detailGridVisible.OnUpdateItem = new Action<int, GameObject>(OnUpdateItemDetail);
        _detailGridVisible.OnGetItemCount = new Func<int>(OnGetItemCountDetail);
        _detailGridVisible.Init();

        int tmp = this.GetUserViewCardIndex(UnitySingleton<AppManager>.Instance.UserItem.currentCardDeck);
        
        _gridVisible.SetFocus(tmp);
    }

    /// <summary>
    /// Refreshes both card lists, then replays the bump animations of all three owned counters and
    /// rewrites them from UserItem.
    /// </summary>
    public void RefreshLimited01CardGrid()
    {
        _gridVisible.Refresh();
        _detailGridVisible.Refresh();

        _ownHintAni.Play();
        _ownHintCount.text = string.Format("{0:#,##0}", UnitySingleton<AppManager>.Instance.UserItem.hint);

        _ownUndoAni.Play();
        _ownUndoCount.text = string.Format("{0:#,##0}", UnitySingleton<AppManager>.Instance.UserItem.undo);

        _ownShuffleAni.Play();
        _ownShuffleCount.text = string.Format("{0:#,##0}", UnitySingleton<AppManager>.Instance.UserItem.shuffle);
    }

    /// <summary>
    /// Rebuilds the list of cards on display from DataManager's full list. Cards with cost kind
    /// NONE are skipped, and IAB cards are shown only once owned. The sort puts IAB cards first and
    /// orders each group by ascending sid, so sids STAR 3, IAB 7, FREE 1, IAB 2 end up as 2, 7, 1,
    /// 3.
    /// </summary>
    public void LoadUserViewCardList()
    {
        userViewCardList.Clear();
        AppManager tmpAppManager = UnitySingleton<AppManager>.Instance;

        List<ExportCardDeck> tmpAllCard = UnitySingleton<DataManager>.Instance.GetAllCardDeckDataToList();
        for (int i = 0; i < tmpAllCard.Count; i++)
        {
            ExportCardDeck tmpCard = tmpAllCard[i];
            if(tmpCard.costkind == CARD_COST_KIND.NONE)
            {
                // 판매 중지.
                continue;
            }

            if (tmpCard.costkind == CARD_COST_KIND.IAB &&
                tmpAppManager.UserItem.cardOwnDeck.Contains(tmpCard.sid) == false)
            {
                continue;
            }

            userViewCardList.Add(tmpCard);
        }

        userViewCardList.Sort((ExportCardDeck x, ExportCardDeck y) =>
        {
            if (x.costkind == CARD_COST_KIND.IAB && y.costkind == CARD_COST_KIND.IAB)
            {
                return x.sid.CompareTo(y.sid);
            }
            else if (x.costkind == CARD_COST_KIND.IAB)
            {
                return -1;
            }
            else if (y.costkind == CARD_COST_KIND.IAB)
            {
                return 1;
            }
            else
            {
                return x.sid.CompareTo(y.sid);
            }
        });
        return;
    }

    /// <summary>
    /// Position of a sid in the display list, or -1 when it is not listed.
    /// </summary>
    public int GetUserViewCardIndex(int sid)
    {
        return userViewCardList.FindIndex(a => a.sid == sid);
    }

    /// <summary>
    /// Called by the overview list view for each row it shows, where index is a position in
    /// userViewCardList.
    /// </summary>
    private void OnUpdateItem(int index, GameObject item)
    {
        item.GetComponent<CCardDeck>().Init(userViewCardList[index]);
    }

    /// <summary>
    /// Both list views size themselves from userViewCardList, so they must be refreshed or
    /// re-initialized after it is rebuilt.
    /// </summary>
    private int OnGetItemCount()
    {
        return userViewCardList.Count;
    }

    /// <summary>
    /// Detail counterpart of OnUpdateItem, using the same list and indexes.
    /// </summary>
    private void OnUpdateItemDetail(int index, GameObject item)
    {
        item.GetComponent<CDetailCardDeck>().Init(userViewCardList[index]);
        return;
    }

    private int OnGetItemCountDetail()
    {
        return userViewCardList.Count;
    }

    /// <summary>
    /// Reloads the card list on every switch, then styles the tabs: the selected tab gets slot 1
    /// position and colour and font size 32, and the other gets slot 0 and 28. The item branch
    /// refreshes owned counters, prices and the one-time buttons. The card branch returns to the
    /// overview grid with the detail view hidden and updates the count label.
    /// </summary>
    private void CheckShopKind()
    {
        this.LoadUserViewCardList();

        switch (_shopKind)
        {
            case SHOP_KIND.ITEM:
                {
                    // The item tab starts with no icons counted as in flight.
                    this._flyingCount = 0;
                    _itemBtnSpr.transform.localPosition = _tabPos[1];
                    _itemBtnLabel.transform.localPosition = _tabLabelPos[1];
                    _itemBtnSpr.color = _tabColor[1];
                    _itemBtnLabel.color = _tabLabelColor[1];
                    _itemBtnLabel.fontSize = 32;
                    _cardBtnSpr.transform.localPosition = _tabPos[0];
                    _cardBtnLabel.transform.localPosition = _tabLabelPos[0];
                    _cardBtnSpr.color = _tabColor[0];
                    _cardBtnLabel.color = _tabLabelColor[0];
                    _cardBtnLabel.fontSize = 28;
                    _ownShuffleCount.text = string.Format("{0:#,##0}", UnitySingleton<AppManager>.Instance.UserItem.shuffle);
                    _ownHintCount.text = string.Format("{0:#,##0}", UnitySingleton<AppManager>.Instance.UserItem.hint);
                    _ownUndoCount.text = string.Format("{0:#,##0}", UnitySingleton<AppManager>.Instance.UserItem.undo);
                    _itemTab.SetActive(true);
                    _cardTab.SetActive(false);
                    this.CheckPrice();
                    this.RefreshNoneConsumeBtns();
                    break;
                }
            case SHOP_KIND.CARD:
                {
                    // The card tab always reopens on the overview grid, not in a detail view left
                    // open earlier.
                    _detailObj.SetActive(false);
                    _scrollViewObj.SetActive(true);
                    _itemBtnSpr.transform.localPosition = _tabPos[0];
                    _itemBtnLabel.transform.localPosition = _tabLabelPos[0];
                    _itemBtnSpr.color = _tabColor[0];
                    _itemBtnLabel.color = _tabLabelColor[0];
                    _itemBtnLabel.fontSize = 28;
                    _cardBtnSpr.transform.localPosition = _tabPos[1];
                    _cardBtnLabel.transform.localPosition = _tabLabelPos[1];
                    _cardBtnSpr.color = _tabColor[1];
                    _cardBtnLabel.color = _tabLabelColor[1];
                    _cardBtnLabel.fontSize = 32;
                    _itemTab.SetActive(false);
                    _cardTab.SetActive(true);
                    this.RefreshCardCount();
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Shows owned decks over listed decks, with the owned number wrapped in an NGUI colour tag.
    /// With 4 owned and 12 listed it renders as "4/12" with the 4 tinted.
    /// </summary>
    private void RefreshCardCount()
    {
		_currentCardCount.text = string.Format("[A0D468]{0:#,##0}[-]/{1:#,##0}", UnitySingleton<AppManager>.Instance.UserItem.cardOwnDeck.Count, this.userViewCardList.Count);
    }

    /// <summary>
    /// Ignored while icons fly, so the item tab cannot be rebuilt mid-animation.
    /// </summary>
    public void OnClickItemButton()
    {
        if(this._flyingCount > 0)
        {
            return;
        }
        _shopKind = SHOP_KIND.ITEM;
        CheckShopKind();
    }

    /// <summary>
    /// Besides the flight check, the card tab cannot be opened during a game.
    /// </summary>
    public void OnClickCardButton()
    {
        if (this._flyingCount > 0)
        {
            return;
        }

        if (UnitySingleton<CardManager>.Instance._isInGame)
        {
            return;
        }
        _shopKind = SHOP_KIND.CARD;
        CheckShopKind();
    }

    /// <summary>
    /// While the progress overlay is shown, returns false and the popup stays open. Otherwise, when
    /// the back key is allowed (it is turned off while icons fly), it releases the combo panel and
    /// cancels the popup. The return value reports whether the key was handled.
    /// </summary>
    public override bool OnKeyBack()
    {
        if (UnitySingleton<AppManager>.Instance.ShowProgress == true)
        {
            return false;
        }
        if (IsKeyBackUsed)
        {
            if (UnitySingleton<CardManager>.Instance._isInGame == false)
            {
                UnitySingleton<TopUI>.Instance.SwitchComboPanel(null);
            }
            OnPopupCancel();
        }

        return IsKeyBackUsed;
    }

    /// <summary>
    /// Closing is blocked while the progress overlay is shown. Outside a game the combo panel is
    /// released first, then the popup is closed through OnPopupCustom.
    /// </summary>
    public void OnClickClose()
    {
        if(UnitySingleton<AppManager>.Instance.ShowProgress == true)
        {
            return;
        }
        if (UnitySingleton<CardManager>.Instance._isInGame == false)
        {
            UnitySingleton<TopUI>.Instance.SwitchComboPanel(null);
        }
        OnPopupCustom();
    }

    /// <summary>
    /// Moves detail focus one card left and does nothing on the first card. Clearing
    /// _detailScrollComplete blocks the detail button until OnFinishedSetFocus reports the new
    /// card.
    /// </summary>
    public void OnClickDetailLeft()
    {
        int tmpIndex = _focusIndex - 1;
        if(tmpIndex < 0)
        {
            return;
        }

        _detailScrollComplete = false;
        _focusIndex = tmpIndex;
        _detailGridVisible.SetFocusOnCenter(_focusIndex, OnFinishedSetFocus);
    }

    /// <summary>
    /// Moves detail focus one card right and does nothing on the last card.
    /// </summary>
    public void OnClickDetailRight()
    {
        int tmpIndex = _focusIndex + 1;
        if(tmpIndex >= this.userViewCardList.Count)
        {
            return;
        }

        _detailScrollComplete = false;
        _focusIndex = tmpIndex;
        _detailGridVisible.SetFocusOnCenter(_focusIndex, OnFinishedSetFocus);
    }

    /// <summary>
    /// Switches from the overview grid to the detail view and places the ability value for the
    /// current language. It then centres the detail scroller on the card whose sid equals id, using
    /// the coroutine below.
    /// </summary>
    public void OnClickDetail(int id)
    {
        _scrollViewObj.SetActive(false);
        _detailObj.SetActive(true);

        if (((int) AppManager.Language) < _abilityLocalPos.Length)
        {
            _abilityValueTr.localPosition = _abilityLocalPos[(int) AppManager.Language];
        }
        else
        {
            _abilityValueTr.localPosition = _abilityLocalPos[0];
        }

        // Gives -1 if no listed card has this sid, and that index is still passed to the
        // coroutine.
        int index = userViewCardList.FindIndex(a => a.sid == id);
        StartCoroutine(DetailGridSetFocus(index));

    }

    /// <summary>
    /// Waits one frame after OnClickDetail activated the detail object before centring it. It then
    /// opens the _isDetailOn window and records the focus index.
    /// </summary>
    IEnumerator DetailGridSetFocus(int index)
    {
        yield return null;
        
        _isDetailOn = true;
        _detailGridVisible.SetFocusOnCenter(index, OnFinishedSetFocus);
        _focusIndex = index;
    }

    /// <summary>
    /// Returns to the overview grid, resets every card status to FRONT and calls InitPos on each
    /// detail item, so the next detail view starts from reset items.
    /// </summary>
    public void OnClickDetailClose()
    {
        _scrollViewObj.SetActive(true);
        DetailCardStatusInit();
        foreach (CListViewItem item in _detailGridVisible.GetList())
        {
            if (item != null)
            {
                CDetailCardDeck detailItem = item.m_GameObject.GetComponent<CDetailCardDeck>();
                if (null != detailItem)
                {
                    detailItem.InitPos();
                }
            }
        }

        _detailObj.SetActive(false);
    }

    /// <summary>
    /// Acts on the centred card only after a focus scroll has completed. An owned card that is not
    /// equipped gets equipped, and the equipped card does nothing. A star card asks for
    /// confirmation when affordable and otherwise reports the shortfall. A FREE card asks to open a
    /// link and grants the card on OK.
    /// </summary>
    public void OnClickDetailButton()
    {
        if (_detailScrollComplete == false)
        {
            return;
        }

        if (UnitySingleton<AppManager>.Instance.UserItem.cardOwnDeck.Contains(_detailCard._data.sid))
        {
            if(!_detailCard._data.sid.Equals(UnitySingleton<AppManager>.Instance.UserItem.currentCardDeck))
            {
				EquipCard(_detailCard._data.sid, true);
            }
        }
        else
        {
            switch (_detailCard._data.costkind)
            {
                case CARD_COST_KIND.STAR:
                    // With cost 300 and 120 stars, the "starnotenough" text is formatted with 180.
                    if (UnitySingleton<AppManager>.Instance.UserItem.star >= _detailCard._data.cost)
                    {
                        UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.OkCancel);
                        popup.popupTween = UIPopupTween.Tween;
                        popup.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
                        popup.PopupText = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("cardpurchase"), _detailCard._data.cost,
                            UnitySingleton<DataManager>.Instance.GetCardName(_detailCard._data.sid));
                        popup.onPopupMessage = delegate (UIPopupBase popupBase)
                        {
                            UIPopupBase.Pop(popupBase);

                            // Only OK buys. _detailCard is read when OK is pressed, not when the
                            // popup opened.
                            if (popup.popupParam.msg == UIPopupMsg.Ok)
                            {
                                PurchaseCard(_detailCard._data, true);
                            }
                            else if (popup.popupParam.msg == UIPopupMsg.Cancel)
                            {

                            }
                        };
                    }
                    else
                    {
                        UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.Ok);
                        popup.popupTween = UIPopupTween.Tween;
                        popup.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
                        popup.PopupText = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("starnotenough"),
                            _detailCard._data.cost - UnitySingleton<AppManager>.Instance.UserItem.star);
                        popup.onPopupMessage = delegate (UIPopupBase popupBase)
                        {
                            UIPopupBase.Pop(popupBase);

                            if (popup.popupParam.msg == UIPopupMsg.Ok)
                            {

                            }
                            else if (popup.popupParam.msg == UIPopupMsg.Cancel)
                            {

                            }
                        };
                    }
                    break;
                case CARD_COST_KIND.FREE:
                    UIPopupBase fpopup = UIPopupBase.Push(UIPopupPrefab.OkCancel);
                    fpopup.popupTween = UIPopupTween.Tween;
                    fpopup.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
                    fpopup.PopupText = UnitySingleton<DataManager>.Instance.GetGameText("ageofsolitairecard");
                    fpopup.onPopupMessage = delegate (UIPopupBase popupBase)
                    {
                        UIPopupBase.Pop(popupBase);

                        if (fpopup.popupParam.msg == UIPopupMsg.Ok)
                        {
                            // On OK the URL is opened and DelayCardPurchase grants the card at the
                            // end of the frame.
                            Application.OpenURL(UnitySingleton<AppManager>.Instance._ageofsolitaireUrl);
                            StartCoroutine(DelayCardPurchase());
                        }
                    };

                    break;
            }
        }
    }

    /// <summary>
    /// Defers the grant to the end of the frame, then purchases whichever card is the current
    /// detail card at that point.
    /// </summary>
    IEnumerator DelayCardPurchase()
    {
        yield return new WaitForEndOfFrame();
        PurchaseCard(_detailCard._data, true);
    }

    /// <summary>
    /// Marks the deck as bought, animates the top-bar stars from the old balance to the old balance
    /// minus cost and subtracts the cost, whatever the cost kind. It then saves, refreshes the grid
    /// and, in detail mode, re-inits the centred card and redraws its button. Example: 500 stars
    /// and cost 300 animates 500 to 200 and adds -300.
    /// </summary>
    public void PurchaseCard(ExportCardDeck data, bool isDetail = false)
    {
        UnitySingleton<AppManager>.Instance.PurchaseCardDeckId(data.sid, true);

        // The balance is read before SetStarAdd changes it, so the animation starts from the old
        // value.
        int preStar = UnitySingleton<AppManager>.Instance.UserItem.star;
        int endStar = preStar - data.cost;
        UnitySingleton<TopUI>.Instance.RefreshStarLerp(preStar, endStar);
        UnitySingleton<AppManager>.Instance.SetStarAdd(-data.cost, false);

        UnitySingleton<AppManager>.Instance.UserInfoSave();

        _gridVisible.Refresh();

        if (isDetail)
        {
            _detailCard.Init(_detailCard._data);
            // OnFinishedSetFocus also sets _detailScrollComplete, so the detail button stays
            // usable after the purchase.
            OnFinishedSetFocus(GetCurrentItemObj(_focusIndex));
        }

        UnitySingleton<BotUI>.Instance.CheckCardNoti();
        UnitySingleton<BotUI>.Instance.CheckMissionNoti();

        // The count label changes after a purchase because cardOwnDeck grew.
        RefreshCardCount();
    }

    /// <summary>
    /// index is a card sid, as OnClickDetailButton passes _detailCard._data.sid. It sets the
    /// equipped deck, saves and refreshes the grid. In detail mode it redraws the button, which now
    /// shows "inuse" for this card.
    /// </summary>
    public void EquipCard(int index, bool isDetail = false)
    {
        UnitySingleton<AppManager>.Instance.SetEquipCardDeckId(index);
        UnitySingleton<AppManager>.Instance.UserInfoSave();
        _gridVisible.Refresh();

        if (isDetail)
        {
            _detailCard.Init(_detailCard._data);
            OnFinishedSetFocus(GetCurrentItemObj(_focusIndex));
        }
    }

    /// <summary>
    /// Fills pack price and title labels. With the store initialized and the network connected,
    /// each pack uses the store price string when LogMetaData returns one, and otherwise "$" plus
    /// the table price from GetIabData: 0.99 shows "$0.99" and 1234.5 shows "$1,234.50". Offline,
    /// every pack uses table prices.
    /// </summary>
    public void CheckPrice()
    {
        PRODUCT_INFO? tmpPriceString = null;

        if (UnitySingleton<InappManager>.Instance.IsInitialized() == true &&
            AppManager.IsNetworkConnected() == true)
        {
            tmpPriceString = UnitySingleton<InappManager>.Instance.LogMetaData(PURCHASE_KIND.HINT5);
            if (tmpPriceString.HasValue)
            {
                _hint5Price.text = tmpPriceString.Value._priceString;
                _hint5Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("hint"), 5);
            }
            else
            {
                _hint5Price.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.HINT5.ToInt32()).price);
                _hint5Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("hint"), 5);
            }

            tmpPriceString = UnitySingleton<InappManager>.Instance.LogMetaData(PURCHASE_KIND.HINT25);
            if (tmpPriceString.HasValue)
            {
                _hint25Price.text = tmpPriceString.Value._priceString;
                _hint25Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("hint"), 25);
            }
            else
            {
                _hint25Price.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.HINT25.ToInt32()).price);
                _hint25Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("hint"), 25);
            }

            tmpPriceString = UnitySingleton<InappManager>.Instance.LogMetaData(PURCHASE_KIND.SHUFFLE5);
            if (tmpPriceString.HasValue)
            {
                _shuffle5Price.text = tmpPriceString.Value._priceString;
                _shuffle5Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("shuffle"), 5);
            }
            else
            {
                _shuffle5Price.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.SHUFFLE5.ToInt32()).price);
                _shuffle5Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("shuffle"), 5);
            }

            tmpPriceString = UnitySingleton<InappManager>.Instance.LogMetaData(PURCHASE_KIND.SHUFFLE25);
            if (tmpPriceString.HasValue)
            {
                _shuffle25Price.text = tmpPriceString.Value._priceString;
                _shuffle25Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("shuffle"), 25);
            }
            else
            {
                _shuffle25Price.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.SHUFFLE25.ToInt32()).price);
                _shuffle25Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("shuffle"), 25);
            }

            tmpPriceString = UnitySingleton<InappManager>.Instance.LogMetaData(PURCHASE_KIND.UNDO5);
            if (tmpPriceString.HasValue)
            {
                _undo5Price.text = tmpPriceString.Value._priceString;
                _undo5Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("undo"), 5);
            }
            else
            {
                _undo5Price.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.UNDO5.ToInt32()).price);
                _undo5Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("undo"), 5);
            }

            tmpPriceString = UnitySingleton<InappManager>.Instance.LogMetaData(PURCHASE_KIND.UNDO25);
            if (tmpPriceString.HasValue)
            {
                _undo25Price.text = tmpPriceString.Value._priceString;
                _undo25Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("undo"), 25);
            }
            else
            {
                _undo25Price.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.UNDO25.ToInt32()).price);
                _undo25Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("undo"), 25);
            }

            tmpPriceString = UnitySingleton<InappManager>.Instance.LogMetaData(PURCHASE_KIND.Limited01);
            if (tmpPriceString.HasValue)
            {
                // The limited label puts the "seedetail" text on the first line and the price
                // below it, since {1} comes first in the format.
                _limitedPrice.text = String.Format("{1}\n{0:#,##0.00}", tmpPriceString.Value._priceString, UnitySingleton<DataManager>.Instance.GetGameText("seedetail"));
                _limitedTitle.text = String.Format("x {0:#,##0}", 25);
            }
            else
            {
                _limitedPrice.text = string.Format("{1}\n${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.Limited01.ToInt32()).price, UnitySingleton<DataManager>.Instance.GetGameText("seedetail"));
                _limitedTitle.text = String.Format("x {0:#,##0}", 25);
            }

            tmpPriceString = UnitySingleton<InappManager>.Instance.LogMetaData(PURCHASE_KIND.SPECIAL);
            if (tmpPriceString.HasValue)
            {
                _specialPrice.text = tmpPriceString.Value._priceString;
                // The special title lists shuffle, hint and undo, each as x25, on three lines.
                _specialTitle.text = String.Format("{1} x{0:#,##0}\n{2} x{0:#,##0}\n{3} x{0:#,##0}", 25, UnitySingleton<DataManager>.Instance.GetGameText("shuffle"), UnitySingleton<DataManager>.Instance.GetGameText("hint"), UnitySingleton<DataManager>.Instance.GetGameText("undo"));
            }
            else
            {
                _specialPrice.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.SPECIAL.ToInt32()).price);
                _specialTitle.text = String.Format("{1} x{0:#,##0}\n{2} x{0:#,##0}\n{3} x{0:#,##0}", 25, UnitySingleton<DataManager>.Instance.GetGameText("shuffle"), UnitySingleton<DataManager>.Instance.GetGameText("hint"), UnitySingleton<DataManager>.Instance.GetGameText("undo"));
            }

            tmpPriceString = UnitySingleton<InappManager>.Instance.LogMetaData(PURCHASE_KIND.STAR100);
            if (tmpPriceString.HasValue)
            {
                _star100Price.text = tmpPriceString.Value._priceString;
                _star100Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("star"), 100);
            }
            else
            {
                _star100Price.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.STAR100.ToInt32()).price);
                _star100Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("star"), 100);
            }

            tmpPriceString = UnitySingleton<InappManager>.Instance.LogMetaData(PURCHASE_KIND.STAR500);
            if (tmpPriceString.HasValue)
            {
                _star500Price.text = tmpPriceString.Value._priceString;
                _star500Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("star"), 500);
            }
            else
            {
                _star500Price.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.STAR500.ToInt32()).price);
                _star500Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("star"), 500);
            }

            tmpPriceString = UnitySingleton<InappManager>.Instance.LogMetaData(PURCHASE_KIND.ADSKIP);
            if (tmpPriceString.HasValue)
            {
                _adSkipPrice.text = tmpPriceString.Value._priceString;
                _adSkipTitle.text = UnitySingleton<DataManager>.Instance.GetGameText("videoskip");
            }
            else
            {

                _adSkipPrice.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.ADSKIP.ToInt32()).price);
                _adSkipTitle.text = UnitySingleton<DataManager>.Instance.GetGameText("videoskip");
            }
        }
        else
        {
            // The offline branch also sets the special pack count labels to "x 25". It leaves the
            // limited price and the special and limited titles as they were.
            _hint5Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("hint"), 5);
            _hint25Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("hint"), 25);
            _undo5Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("undo"), 5);
            _undo25Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("undo"), 25);
            _shuffle5Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("shuffle"), 5);
            _shuffle25Title.text = String.Format("{0} x {1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("shuffle"), 25);
            _specialUndoCountLabel.text = String.Format("x {0:#,##0}", 25);
            _specialHintCountLabel.text = String.Format("x {0:#,##0}", 25);
            _specialShuffleCountLabel.text = String.Format("x {0:#,##0}", 25);

            _hint5Price.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.HINT5.ToInt32()).price);
            _hint25Price.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.HINT25.ToInt32()).price);
            _shuffle5Price.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.SHUFFLE5.ToInt32()).price);
            _shuffle25Price.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.SHUFFLE25.ToInt32()).price);
            _undo5Price.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.UNDO5.ToInt32()).price);
            _undo25Price.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.UNDO25.ToInt32()).price);
            _specialPrice.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.SPECIAL.ToInt32()).price);
            _star100Price.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.STAR100.ToInt32()).price);
            _star500Price.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.STAR500.ToInt32()).price);
            _adSkipPrice.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.ADSKIP.ToInt32()).price);
        }

        // Runs in both branches and replaces the limited title with the Desc of IAB info 12
        // whenever that record exists.
        ExportIABInfo tmpIABInfo = UnitySingleton<DataManager>.Instance.GetIabInfoData(12);
        if(tmpIABInfo != null)
        {
            _limitedTitle.text = tmpIABInfo.Desc;
        }
    }

    /// <summary>
    /// Every purchase button returns early while icons fly. The purchase itself is handed to
    /// InappManager.
    /// </summary>
    public void OnClickShuffle5()
    {
        if (this._flyingCount > 0)
        {
            return;
        }

        UnitySingleton<InappManager>.Instance.InappPurchase(PURCHASE_KIND.SHUFFLE5);
    }

    public void OnClickShuffle25()
    {
        if (this._flyingCount > 0)
        {
            return;
        }

        UnitySingleton<InappManager>.Instance.InappPurchase(PURCHASE_KIND.SHUFFLE25);
    }

    public void OnClickHint5()
    {
        if (this._flyingCount > 0)
        {
            return;
        }

        UnitySingleton<InappManager>.Instance.InappPurchase(PURCHASE_KIND.HINT5);
    }

    public void OnClickHint25()
    {
        if (this._flyingCount > 0)
        {
            return;
        }

        UnitySingleton<InappManager>.Instance.InappPurchase(PURCHASE_KIND.HINT25);
    }

    public void OnClickUndo5()
    {
        if (this._flyingCount > 0)
        {
            return;
        }

        UnitySingleton<InappManager>.Instance.InappPurchase(PURCHASE_KIND.UNDO5);
    }

    public void OnClickUndo25()
    {
        if (this._flyingCount > 0)
        {
            return;
        }

        UnitySingleton<InappManager>.Instance.InappPurchase(PURCHASE_KIND.UNDO25);
    }

    /// <summary>
    /// Instead of buying, the limited package opens a package detail popup for id 12. It allows the
    /// back key and pops itself on any message.
    /// </summary>
    public void OnClickLimitedPackage()
    {
        if (this._flyingCount > 0)
        {
            return;
        }

        UIPopupPackage popup = (UIPopupPackage)UIPopupBase.Push("ui_popup_package");
        popup.IsKeyBackUsed = true;
        popup.popupTween = UIPopupTween.Tween;
        popup.InitPackageDetail(12);
        popup.onPopupMessage =  delegate (UIPopupBase popupBase)
			{
				UIPopupBase.Pop(popupBase);
			};
    }

    public void OnClickSpecial()
    {
        if (this._flyingCount > 0)
        {
            return;
        }

        UnitySingleton<InappManager>.Instance.InappPurchase(PURCHASE_KIND.SPECIAL);
    }

    /// <summary>
    /// Empty handler: tapping it does nothing.
    /// </summary>
    public void OnClickStar50()
    {}

    public void OnClickStar100()
    {
        if (this._flyingCount > 0)
        {
            return;
        }

        UnitySingleton<InappManager>.Instance.InappPurchase(PURCHASE_KIND.STAR100);
    }

    public void OnClickStar500()
    {
        if (this._flyingCount > 0)
        {
            return;
        }

        UnitySingleton<InappManager>.Instance.InappPurchase(PURCHASE_KIND.STAR500);
    }

    /// <summary>
    /// Empty handler, like OnClickStar50.
    /// </summary>
    public void OnClickStar1000()
    {}

    public void OnClickAdSkip()
    {
        if (this._flyingCount > 0)
        {
            return;
        }

        UnitySingleton<InappManager>.Instance.InappPurchase(PURCHASE_KIND.ADSKIP);
    }

    /// <summary>
    /// Disables the back key and spawns one pooled icon for the purchased kind, flying from its
    /// shop row icon to the matching owned counter; SPECIAL spawns three. A kind with no case
    /// spawns nothing, so the waiter started below finds a count of 0 and turns the back key on
    /// again at once.
    /// </summary>
    public void CallFlyingItem(PURCHASE_KIND kind)
    {
        base.IsKeyBackUsed = false;
        switch(kind)
        {
            case PURCHASE_KIND.HINT5:
            case PURCHASE_KIND.HINT25:
                {
                    FlyingShopItem tmpFlyingItem = (FlyingShopItem) UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.SHOPITEM);
                    tmpFlyingItem.Init(ITEM_KIND.HINT, _hintPos.position, _ownHintTr.position, FlyingItemComplete);
                    this._flyingCount++;
                    break;
                }
            case PURCHASE_KIND.UNDO5:
            case PURCHASE_KIND.UNDO25:
                {
                    FlyingShopItem tmpFlyingItem = (FlyingShopItem) UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.SHOPITEM);
                    tmpFlyingItem.Init(ITEM_KIND.UNDO, _undoPos.position, _ownUndoTr.position, FlyingItemComplete);
                    this._flyingCount++;
                    break;
                }
            case PURCHASE_KIND.SHUFFLE5:
            case PURCHASE_KIND.SHUFFLE25:
                {
                    FlyingShopItem tmpFlyingItem = (FlyingShopItem) UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.SHOPITEM);
                    tmpFlyingItem.Init(ITEM_KIND.SHUFFLE, _shufflePos.position, _ownShuffleTr.position, FlyingItemComplete);
                    this._flyingCount++;
                    break;
                }
            case PURCHASE_KIND.SPECIAL:
                {
                    FlyingShopItem tmpFlyingItem;
                    tmpFlyingItem = (FlyingShopItem) UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.SHOPITEM);
                    tmpFlyingItem.Init(ITEM_KIND.HINT, _specialHintPos.position, _ownHintTr.position, FlyingItemComplete);
                    tmpFlyingItem = (FlyingShopItem) UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.SHOPITEM);
                    tmpFlyingItem.Init(ITEM_KIND.UNDO, _specialUndoPos.position, _ownUndoTr.position, FlyingItemComplete);
                    tmpFlyingItem = (FlyingShopItem) UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.SHOPITEM);
                    tmpFlyingItem.Init(ITEM_KIND.SHUFFLE, _specialShufflePos.position, _ownShuffleTr.position, FlyingItemComplete);
                    // Three icons were spawned, so three landing callbacks are expected before the
                    // count returns to 0.
                    this._flyingCount += 3;
                    break;
                }
        }

        // A waiter that is already running sees the added count, so a second one is not started.
        if (_waitFlyingItem == null)
        {
            this._waitFlyingItem = WaitFlyingItemProc();
            StartCoroutine(this._waitFlyingItem);
        }
    }

    /// <summary>
    /// Disables the back key and starts the star animation: 10 stars for STAR100 and 20 for
    /// STAR500. Other kinds start no coroutine.
    /// </summary>
    public void CallFylingStar(int preCount, PURCHASE_KIND kind)
    {
        base.IsKeyBackUsed = false;
        switch(kind)
        {
            case PURCHASE_KIND.STAR100:
                {
                    StartCoroutine(this.CallFlyingStarProc(preCount, 10));
                    break;
                }
            case PURCHASE_KIND.STAR500:
                {
                    StartCoroutine(this.CallFlyingStarProc(preCount, 20));
                    break;
                }
        }
    }

    /// <summary>
    /// Spawns one star per frame, so 20 stars take 20 frames, and each star raises _flyingCount.
    /// For a count of 10 it waits a further 0.3 seconds by adding up deltaTime. It then animates
    /// the top-bar stars from preCount to the current balance and starts the waiter if none is
    /// running.
    /// </summary>
    private IEnumerator CallFlyingStarProc(int preCount, int count)
    {
        for(int i = 0; i < count; ++i)
        {
            FlyingShopStar tmpFlyingItem = (FlyingShopStar) UnitySingleton<ObjectPool>.Instance.GetObject(POOL_NAME.SHOPSTAR);
            tmpFlyingItem.Init(_starPos.position, UnitySingleton<TopUI>.Instance._comboStartPos.position, FlyingStarComplete);
            this._flyingCount++;
            yield return null;
        }
        
        if(count == 10)
        {
            float addTime = 0f;
            while(addTime < 0.3f)
            {
                addTime += Time.deltaTime;
                yield return null;
            }
        }

        UnitySingleton<TopUI>.Instance.RefreshStarLerp(preCount, UnitySingleton<AppManager>.Instance.UserItem.star);

        if(this._waitFlyingItem == null)
        {
            this._waitFlyingItem = WaitFlyingItemProc();
            StartCoroutine(this._waitFlyingItem);
        }
    }

    /// <summary>
    /// Each landing star plays the combo animation and lowers the count. The clamp keeps the count
    /// at 0 if more landings arrive than were counted.
    /// </summary>
    private void FlyingStarComplete(int count)
    {
        UnitySingleton<TopUI>.Instance.PlayComboAni();
        _flyingCount--;
        _flyingCount = Mathf.Max(this._flyingCount, 0);
    }

    /// <summary>
    /// Rewrites the landing kind's owned counter from UserItem and plays its bump animation, so the
    /// number changes as the icon arrives.
    /// </summary>
    private void FlyingItemComplete(int count, ITEM_KIND kind)
    {
        switch(kind)
        {
            case ITEM_KIND.HINT:
                _ownHintAni.Play();
                _ownHintCount.text = string.Format("{0:#,##0}", UnitySingleton<AppManager>.Instance.UserItem.hint);
                break;
            case ITEM_KIND.UNDO:
                _ownUndoAni.Play();
                _ownUndoCount.text = string.Format("{0:#,##0}", UnitySingleton<AppManager>.Instance.UserItem.undo);
                break;
            case ITEM_KIND.SHUFFLE:
                _ownShuffleAni.Play();
                _ownShuffleCount.text = string.Format("{0:#,##0}", UnitySingleton<AppManager>.Instance.UserItem.shuffle);
                break;
        }

        _flyingCount--;
        _flyingCount = Mathf.Max(_flyingCount, 0);
    }

    /// <summary>
    /// Polls the count each frame. When it reaches 0 it clears the handle, so the next flight can
    /// start a new waiter, and turns the back key on again.
    /// </summary>
    private IEnumerator WaitFlyingItemProc()
    {
        while(this._flyingCount > 0)
        {
            yield return null;
        }
        this._waitFlyingItem = null;
        base.IsKeyBackUsed = true;
    }
}
