/*
 * Animates one card in the shop's detail carousel. Each frame Update reads the card's world x:
 * inside the band from -0.5 to 0.5 it grows the card and shadow and brightens them toward full
 * size at x = 0, and tells the shop once per entry to refresh its detail button. Outside that band
 * SizeCheck puts the card at its smallest and dimmest. A tap runs Rotation, which flips the card
 * and toggles its face in UIPopupShop._detailCardStatus, the per-sid state that Init also reads.
 * The shop popup is looked up once and shared by all instances.
 */
using UnityEngine;
using System.Collections;

public class CDetailCardDeck : MonoBehaviour
{
    //bg
    private static Color[] _cardBgColor = new Color[2]
    {
        new Color(0.305f, 0.235f, 0.509f, 1f),
        new Color(0.984f, 0.984f, 0.89f, 1f)
    };

    private static Dimension[] _bgDimension = new Dimension[2]
    {
        new Dimension(270, 298),
        new Dimension(344, 380)
    };

    /// <summary>
    /// Index 0 is the size away from the centre and index 1 the size at the centre; Update lerps
    /// between them.
    /// </summary>
    private static Dimension[] _shadowDimension = new Dimension[2]
    {
        new Dimension(162, 218),
        new Dimension(242, 316)
    };

    private static Dimension[] _cardDimension_F = new Dimension[2]
    {
        new Dimension(150, 206),
        new Dimension(214, 294)
    };

    private static Dimension[] _cardDimension_B = new Dimension[2]
    {
        new Dimension(150, 206),
        new Dimension(220, 304)
    };

    /// <summary>
    /// Rest and flip poses: _back is a half turn about y, _up lifts the card, and _bigScale doubles
    /// it at mid-flip.
    /// </summary>
    private static Vector3 _forward         = Vector3.zero;
    private static Vector3 _back            = new Vector3(0f, 180f, 0f);
    private static Vector3 _up              = new Vector3(-20f, 20f, 0f);
    private static Vector3 _down            = Vector3.zero;
    private static Vector3 _shadowUp        = new Vector3(5f, -18f, 0f);
    private static Vector3 _shadowDown      = new Vector3(-13.6f, 0.9f, 0f);
    private static Vector3 _baseScale       = Vector3.one;
    private static Vector3 _bigScale        = _baseScale * 2;

    private Vector3[]   _shadowPos = new Vector3[2]
    {
        new Vector3(0f, -138f, 0f),
        new Vector3(0f, -157f, 0f),
    };

    // Transform Cashing
    private Transform       _transform;
    private UILabel         _title;
    private GameObject      _cardParent;
    private Transform       _cardTr_F_Parent;
    private Transform       _cardTr_F;
    private UISprite        _cardSpr_F;
    private UISprite        _cardSpr_B;
    private Transform       _shadowTr_F;
    private UISprite        _shadowSpr;
    private UISprite        _shadowSpr_B;

    private bool            _isInit = false;
    private Color           _currentBgColor;
    private Color           _currentCardColor;
    private Color           _color = new Color(1f, 1f, 1f, 1f);
    private float           _colorFs = 1f;
    private bool            _isOwn;

    public ExportCardDeck _data
    {
        get; private set;
    }

    public void SetComponent()
    {
        _transform              = transform;
        _title                  = _transform.Find("Title").GetComponent<UILabel>();
        _cardParent             = transform.Find("CardParent").gameObject;
        _cardTr_F_Parent        = _cardParent.transform.Find("Card_F_Parent");
        _cardTr_F               = _cardTr_F_Parent.transform.Find("Card_F");
        _cardSpr_F              = _cardTr_F.GetComponent<UISprite>();
        _cardSpr_B              = _cardParent.transform.Find("Card_B").GetComponent<UISprite>();
        _shadowSpr_B            = _cardSpr_B.transform.Find("Shadow").GetComponent<UISprite>();
        _shadowTr_F             = _cardParent.transform.Find("Shadow");
        _shadowSpr              = _shadowTr_F.GetComponent<UISprite>();
        UIButtonEvent btnEvent   = UIButtonEvent.Get(gameObject);
        btnEvent.AddClickEvent(OnClickCard);
        btnEvent.AddClickEvent(btnEvent.PlaySoundClick);

        if (null == _popupShop)
        {
            _popupShop = UIPopupBase.GetPopupTagName("ui_popup_shop") as UIPopupShop;
        }

        _isInit = true;
    }

    void OnClickCard()
    {
        StartCoroutine(Rotation());
    }

    /// <summary>
    /// The flip takes about 0.1 s (fs grows 10 per second), with the face switched at the halfway
    /// point while the card is edge-on.
    /// </summary>
    IEnumerator Rotation()
    {
        float fs                = 0f;
        bool turnComplete       = false;   //카드를 뒤집었느지..
        // The stored face is toggled before animating, so the new face is recorded even if the
        // coroutine is stopped.
        CARD_STATUS stat        = UIPopupShop._detailCardStatus[_data.sid];
        string spritename = string.Empty;

        Vector3 start           = _forward;
        Vector3 end             = _back;
        Vector3 up              = _up;
        Vector3 down            = _down;
        Vector3 shadowUp        = _shadowUp;
        Vector3 shadowDown      = _shadowDown;
        Vector3 startScale      = _baseScale;
        Vector3 endScale        = _bigScale;

        switch (stat)
        {
            case CARD_STATUS.BACK:
                UIPopupShop._detailCardStatus[_data.sid] = CARD_STATUS.FRONT;
                spritename = string.Format("{0}_F", _data.text_id);
                break;
            case CARD_STATUS.FRONT:
                UIPopupShop._detailCardStatus[_data.sid] = CARD_STATUS.BACK;
                spritename = string.Format("{0}_B", _data.text_id);
                break;
        }

        while (fs < 1)
        {
            fs += Time.deltaTime * 10f;

            _cardTr_F.localRotation = Quaternion.Euler(Vector3.Lerp(start, end, fs));
            _cardTr_F.localScale    = Vector3.Lerp(startScale, endScale, fs);
            _cardTr_F_Parent.localPosition   = Vector3.Lerp(down, up, fs);
            _shadowTr_F.localPosition        = Vector3.Lerp(shadowDown, shadowUp, fs);

            // The endpoints are mirrored at 0.5 so each curve is continuous: at fs 0.5 the angle
            // is 90 either way, at 0.6 it becomes 180 - 108 = 72, and at fs 1 it is back at 0 with
            // scale 1.
            if( fs > 0.5f && turnComplete == false )
            {
                _cardSpr_F.spriteName = spritename;

                start       = _back;
                end         = _forward;
                up          = _down;
                down        = _up;
                shadowUp    = _shadowDown;
                shadowDown  = _shadowUp;
                startScale  = _bigScale;
                endScale    = _baseScale;

                turnComplete = true;
            }

            yield return null;
        }
        // The loop can end past 1, so the exact rest pose is set afterwards.
        _cardTr_F.localRotation         = Quaternion.identity;
        _cardTr_F.localScale            = _baseScale;
        _cardTr_F_Parent.localPosition  = _down;
        _shadowTr_F.localPosition       = _shadowDown;
    }

    /// <summary>
    /// Sets up the card for a data entry, reusing cached widgets, and shows the face recorded for
    /// this sid in the shop's status table.
    /// </summary>
    public void Init(ExportCardDeck data)
    {
        if (!_isInit)
        {
            SetComponent();
        }
        _cardTr_F.rotation = Quaternion.identity;
        _isSmall = false;

        _data = data;
        _title.text = UnitySingleton<DataManager>.Instance.GetCardName(_data.sid);

        _cardSpr_B.spriteName = string.Format("{0}_B", _data.text_id);

        _isOwn = UnitySingleton<AppManager>.Instance.UserItem.cardOwnDeck.Contains(_data.sid);

        _currentCardColor = Color.white;

        _cardTr_F_Parent.localPosition = _down;
        _shadowTr_F.localPosition = _shadowDown;
        // A sid missing from the status table makes this lookup throw, so the shop has to have
        // filled it in first.
        switch (UIPopupShop._detailCardStatus[_data.sid])
        {
            case CARD_STATUS.BACK:
                _cardTr_F.localRotation         = Quaternion.identity;
                _cardSpr_F.spriteName           = string.Format("{0}_B", _data.text_id);
                break;
            case CARD_STATUS.FRONT:
                _cardTr_F.localRotation         = Quaternion.identity;
                _cardSpr_F.spriteName           = string.Format("{0}_F", _data.text_id);
                break;
        }
    }

    /// <summary>
    /// Puts the card back in its rest pose showing the front, without changing the face stored in
    /// the shop's status table.
    /// </summary>
    public void InitPos()
    {
        _cardTr_F.localRotation         = Quaternion.identity;
        _cardTr_F_Parent.localPosition  = _down;
        _shadowTr_F.localPosition       = _shadowDown;
        _cardSpr_F.spriteName           = string.Format("{0}_F", _data.text_id);
    }

    private float _x;
    private float _fs;
    private bool _isSmall;
    bool _updateDetailInfo = false;

    /// <summary>
    /// Shared by all detail cards and found by tag in the first SetComponent.
    /// </summary>
    private static UIPopupShop _popupShop;

    private void Update()
    {
        _x = _transform.position.x;
        // The card is treated as centred only while its world x lies strictly between -0.5 and
        // 0.5.
        if (_x > -0.5f && _x < 0.5f)
        {
            _isSmall = false;

            // _fs = 1 - |2x|: x = 0 gives 1, and x = 0.25 gives 0.5, a front size of 182x250.
            _fs = _x * 2f;

            if (_fs < 0)
            {
                _fs = 1 + _fs;
            }
            else
            {
                _fs = 1 - _fs;
            }

            _cardSpr_F.SetDimensions((int)Mathf.Lerp(_cardDimension_F[0].x, _cardDimension_F[1].x, _fs), (int)Mathf.Lerp(_cardDimension_F[0].y, _cardDimension_F[1].y, _fs));
            _cardSpr_B.SetDimensions((int)Mathf.Lerp(_cardDimension_B[0].x, _cardDimension_B[1].x, _fs), (int)Mathf.Lerp(_cardDimension_B[0].y, _cardDimension_B[1].y, _fs));
            _shadowSpr.SetDimensions((int)Mathf.Lerp(_shadowDimension[0].x, _shadowDimension[1].x, _fs), (int)Mathf.Lerp(_shadowDimension[0].y, _shadowDimension[1].y, _fs));
            _shadowSpr_B.SetDimensions((int)Mathf.Lerp(_shadowDimension[0].x, _shadowDimension[1].x, _fs), (int)Mathf.Lerp(_shadowDimension[0].y, _shadowDimension[1].y, _fs));

            // Brightness runs from 0.6 at the band edge to 1 at the centre, e.g. 0.8 when _fs is
            // 0.5.
            _colorFs = Mathf.Lerp(0.6f, 1f, _fs);

            _color.r = _colorFs;
            _color.g = _colorFs;
            _color.b = _colorFs;

            _cardSpr_F.color = _currentCardColor * _color;
            _cardSpr_B.color = _currentCardColor * _color;

            // The flag makes the refresh run once per entry into the band; leaving the band clears
            // it.
            if (_updateDetailInfo == false)
            {
                _popupShop.RefreshDetailBtnInfo(_data);
                _updateDetailInfo = true;
            }
        }
        else if ( _isSmall == false)
        {
            // Outside the band the card is reset to its smallest, dimmest look and the refresh
            // flag is cleared.
            SizeCheck();
            _isSmall = false;
            _updateDetailInfo = false;
        }
    }

    /// <summary>
    /// Applies the index 0 sizes and a 0.6 tint, which match where Update's lerps start at the band
    /// edge.
    /// </summary>
    void SizeCheck()
    {
        _cardSpr_F.SetDimensions(_cardDimension_F[0].x, _cardDimension_F[0].y);
        _cardSpr_B.SetDimensions(_cardDimension_B[0].x, _cardDimension_B[0].y);
        _shadowSpr.SetDimensions(_shadowDimension[0].x, _shadowDimension[0].y);
        _shadowSpr_B.SetDimensions(_shadowDimension[0].x, _shadowDimension[0].y);

        _color.r = 0.6f;
        _color.g = 0.6f;
        _color.b = 0.6f;

        _cardSpr_F.color = _currentCardColor * _color;
        _cardSpr_B.color = _currentCardColor * _color;
    }
}
