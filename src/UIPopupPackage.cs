/*
 * Shows the detail popup for one card-deck package, and InitPackageDetail must run before anything
 * else. It loads the deck data for the id, caches child objects by hierarchy path, and fills the
 * title, ability, price and description. It also hooks up the card click. Each card click runs the
 * Rotation coroutine, which turns the front card edge-on, swaps its sprite between the deck's "_F"
 * and "_B" images, and turns it back while lifting and enlarging it. Purchasing goes to
 * InappManager. RefreshPrice switches the button to a purchased, disabled look.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ApiProtocol;

#pragma warning disable 1591

/// <summary>
/// UIPopupPackage.
/// </summary>
public class UIPopupPackage : UIPopupBase
{
	/// <summary>
	/// 카드 정면 위치.
	/// </summary>
	private static Vector3 _forward = Vector3.zero;
	/// <summary>
	/// 카드 뒷면 위치.
	/// </summary>
	private static Vector3 _back = new Vector3(0f, 180f, 0f);
	/// <summary>
	/// 카드 위로 올라가는 포지션.
	/// </summary>
	private static Vector3 _up = new Vector3(-20f, 20f, 0f);
	/// <summary>
	/// 카드 아래로 내려오는 포지션.
	/// </summary>
	private static Vector3 _down = Vector3.zero;
    /// <summary>
    /// These are the shadow's endpoints, lerped alongside the card's _up and _down positions so the
    /// shadow moves with the lifted card.
    /// </summary>
    private static Vector3 _shadowUp = new Vector3(5f, -18f, 0f);
    private static Vector3 _shadowDown = new Vector3(-13.6f, 0.9f, 0f);
    /// <summary>
    /// 기본 사이즈.
    /// </summary>
    private static Vector3 _baseScale = Vector3.one;
	/// <summary>
	/// 확대 사이즈.
	/// </summary>
	private static Vector3 _bigScale = _baseScale * 2.0f;

    private Transform _transform = null;
    private UILabel _titleLabel = null;
    /// <summary>
    /// 카드 오브젝트.
    /// </summary>
    private GameObject _cardParent = null;
	/// <summary>
	/// 카드 정면 패런트.
	/// </summary>
	private Transform _cardTr_F_Parent = null;
	/// <summary>
	/// 카드 정면 트랜스폼.
	/// </summary>
	private Transform _cardTr_F = null;
	/// <summary>
	/// 카드 정면 스프라이트.
	/// </summary>
	private UISprite _cardSpr_F = null;
	/// <summary>
	/// 카드 뒷면 스프라이트.
	/// </summary>
	private UISprite _cardSpr_B = null;
    private Transform _shadowTr_F = null;
    private UISprite _shadowSpr_B = null;
    private UISprite _shadowSpr = null;

    private GameObject _abilityObj = null;
    private UILabel _abilityName = null;
    private UILabel _abilityValue = null;
    private UISprite _abilityIcon = null;

	private UILabel _contentLabel = null;

    /// <summary>
    /// 가격 버튼 콜라이더.
    /// </summary>
    private BoxCollider2D _purchaseCollider = null;
    private UISprite _priceSpr = null;
    private UILabel _priceLabel = null;

	/// <summary>
	/// Index 0 is the price button colour while the package can be bought, and index 1 is the
	/// colour RefreshPrice sets after purchase.
	/// </summary>
	private Color[] _btnColors = new Color[]
	{
		new Color(0.305f, 0.235f, 0.556f, 1.0f)
		, new Color(0.411f, 0.411f, 0.411f, 1.0f)
	};

    /// <summary>
    /// Tracks which face the front sprite shows. InitPackageDetail resets it to FRONT, and each
    /// Rotation toggles it before animating.
    /// </summary>
    private CARD_STATUS _stat;
	private int _cardId = 0;
	/// <summary>
	/// 현재 연출하고자 하는 데이터.
	/// </summary>
	private ExportCardDeck _data = null;

	protected override void OnAwake()
	{
		base.OnAwake();
	}

    public void InitPackageDetail(int id)
    {
        _cardId = id;
        // _data supplies the effect kind, the effect value and text_id, which is the prefix for
        // both card sprite names.
        _data = UnitySingleton<DataManager>.Instance.GetCardDeckData(_cardId);

        _stat = CARD_STATUS.FRONT;

        _transform = transform;
        _cardParent = _transform.Find("Bg/PackageDetail/DetailObj/DetailCard/CardParent").gameObject;
        _cardTr_F_Parent = _cardParent.transform.Find("Card_F_Parent");
        _cardTr_F = _cardTr_F_Parent.transform.Find("Card_F");
        _cardSpr_F = _cardTr_F.GetComponent<UISprite>();
        _cardSpr_B = _cardParent.transform.Find("Card_B").GetComponent<UISprite>();
        _shadowSpr_B = _cardSpr_B.transform.Find("Shadow").GetComponent<UISprite>();

        _shadowTr_F = _cardParent.transform.Find("Shadow");
        _shadowSpr = _shadowTr_F.GetComponent<UISprite>();

        _purchaseCollider = _transform.Find("Bg/PackageDetail/DetailObj/Btn").GetComponent<BoxCollider2D>();
        _priceSpr = _purchaseCollider.GetComponent<UISprite>();
        // Clicking anywhere on the DetailCard object flips the card and plays the click sound.
        UIButtonEvent cardEvent = UIButtonEvent.Get(_transform.Find("Bg/PackageDetail/DetailObj/DetailCard").gameObject);
        cardEvent.AddClickEvent(OnClickCard);
        cardEvent.AddClickEvent(cardEvent.PlaySoundClick);

        _abilityObj = _transform.Find("Bg/PackageDetail/DetailObj/AbilityObj").gameObject;
        _abilityName = _transform.Find("Bg/PackageDetail/DetailObj/AbilityObj/AbilityName").GetComponent<UILabel>();
        _abilityValue = _transform.Find("Bg/PackageDetail/DetailObj/AbilityObj/AbilityValue").GetComponent<UILabel>();
        _abilityIcon = _abilityValue.transform.Find("Sprite").GetComponent<UISprite>();

        _titleLabel = _transform.Find("Bg/PackageDetail/Title").GetComponent<UILabel>();
        _contentLabel = _transform.Find("Bg/PackageDetail/DetailObj/Content").GetComponent<UILabel>();
        _priceLabel = _transform.Find("Bg/PackageDetail/DetailObj/Btn/NoOwn/Label").GetComponent<UILabel>();

        _titleLabel.text = UnitySingleton<DataManager>.Instance.GetCardName(_cardId);

        // The ability name always uses the "abilitycoin" text. Only COIN and STAR set an icon, and
        // every other kind leaves the prefab's icon unchanged.
        _abilityName.text = UnitySingleton<DataManager>.Instance.GetGameText("abilitycoin");
        switch(_data.kind)
        {
            case CARD_EFFECT_KIND.NONE: break;
            case CARD_EFFECT_KIND.COIN: _abilityIcon.spriteName = "resultCoin"; break;
            case CARD_EFFECT_KIND.STAR: _abilityIcon.spriteName = "resultStar"; break;
            case CARD_EFFECT_KIND.HINT: break;
            case CARD_EFFECT_KIND.UNDO: break;
            case CARD_EFFECT_KIND.SHUFFLE: break;
            case CARD_EFFECT_KIND.BALLOON_X2: break;
        }
        // For example, an effect of 12500 shows as "+12,500".
        _abilityValue.text = string.Format("+{0:#,##0}", _data.effect);

        //Set Display price
        PRODUCT_INFO? productInfo = UnitySingleton<InappManager>.Instance.LogMetaData(PURCHASE_KIND.Limited01);
        // A price string reported by the store is used when available. Otherwise the table price
        // is formatted, for example 4.99 becomes "$4.99". Both lookups use
        // PURCHASE_KIND.Limited01, not _cardId.
        if(productInfo != null)
        {
            _priceLabel.text = productInfo.Value._priceString;
        } else
        {
            _priceLabel.text = string.Format("${0:#,##0.00}", UnitySingleton<DataManager>.Instance.GetIabData(PURCHASE_KIND.Limited01.ToInt32()).price);
        }

        _contentLabel.text = UnitySingleton<DataManager>.Instance.GetIabInfoData(_cardId).Desc;

        // Both sprites follow the "<text_id>_F" and "<text_id>_B" naming pattern. The front card's
        // rotation is reset so the popup opens face-up and unturned.
        _cardSpr_B.spriteName = string.Format("{0}_B", _data.text_id);
		_cardTr_F.localRotation = Quaternion.identity;
		_cardSpr_F.spriteName = string.Format("{0}_F", _data.text_id);

        _priceSpr.color = _btnColors[0];
        // Rebuilds the ability row layout after its label texts have changed, provided the object
        // has a UITable.
        var tbl = _abilityObj.GetComponent<UITable>();
        if (tbl != null)
            tbl.Reposition();
    }

	private void OnClickCard()
	{
		// Each click starts its own Rotation coroutine.
		StartCoroutine(Rotation());
	}

    private IEnumerator Rotation()
	{
		// fs is the animation progress and rises by 10 per second, so a full flip takes about 0.1
		// s.
		float fs = 0.0f;
		bool turnComplete = false;
		string spritename = string.Empty;
		Vector3 start = _forward;
		Vector3 end = _back;
		Vector3 up = _up;
		Vector3 down = _down;

        Vector3 shadowUp = _shadowUp;
        Vector3 shadowDown = _shadowDown;

        Vector3 startScale = _baseScale;
		Vector3 endScale = _bigScale;

		// Toggles the stored face first and picks the sprite to show once the card is edge-on.
		switch(_stat)
		{
            case CARD_STATUS.BACK: _stat = CARD_STATUS.FRONT; spritename = string.Format("{0}_F", _data.text_id); break;
            case CARD_STATUS.FRONT: _stat = CARD_STATUS.BACK; spritename = string.Format("{0}_B", _data.text_id); break;
		}

		while(fs < 1.0f)
		{
			// Vector3.Lerp clamps t to the 0 to 1 range, so an fs past 1 on the last frame lands
			// exactly on the end values.
			fs += Time.deltaTime * 10f;
			_cardTr_F.localRotation = Quaternion.Euler(Vector3.Lerp(start, end, fs));
			_cardTr_F.localScale = Vector3.Lerp(startScale, endScale, fs);
			_cardTr_F_Parent.localPosition = Vector3.Lerp(down, up, fs);
            _shadowTr_F.localPosition = Vector3.Lerp(shadowDown, shadowUp, fs);

			// At the halfway point every endpoint pair is reversed. With fs 0.5 the rotation is
			// 90° in both phases and the scale is 1.5 in both, so the switch happens with no jump.
			// From there the card turns back to 0°, shrinks to base scale and drops down.
			if(fs > 0.5f && !turnComplete)
			{
				// The sprite is swapped while the card is edge-on, which hides the change. The
				// front transform then shows the back image when _stat is BACK.
				_cardSpr_F.spriteName = spritename;
				start = _back;
				end = _forward;
				up = _down;
				down = _up;
                shadowUp = _shadowDown;
                shadowDown = _shadowUp;
                startScale = _bigScale;
				endScale = _baseScale;
				turnComplete = true;
			}
            yield return null;
        }

        // Restores the resting pose explicitly once the loop ends.
        _cardTr_F.localRotation = Quaternion.identity;
        _cardTr_F.localScale = _baseScale;
        _cardTr_F_Parent.localPosition = _down;
        _shadowTr_F.localPosition = _shadowDown;
    }

    public void OnClickPurchase()
    {
        // The purchase is always for Limited01, matching the price shown.
        UnitySingleton<InappManager>.Instance.InappPurchase(PURCHASE_KIND.Limited01);
    }

    public void RefreshPrice()
    {
        // Replaces the price with the "purchasecomplete" text, disables the collider so the button
        // no longer responds, and greys it out with _btnColors[1].
        _priceLabel.text = UnitySingleton<DataManager>.Instance.GetGameText("purchasecomplete");
        _purchaseCollider.enabled = false;
        _priceSpr.color = _btnColors[1];
    }

    public override bool OnKeyBack()
    {
        // The back key takes the same path as the close button.
        OnClickClose();
        return IsKeyBackUsed;
    }

    public void OnClickClose()
    {
        OnPopupCustom();
    }
}
