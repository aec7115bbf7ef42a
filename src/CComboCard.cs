/*
 * Shows a combo countdown over one card: a pooled overlay is parented to the card and its radial
 * fill drains from 1 to 0 over about ten seconds of unpaused play, while _isExistComboTime reports
 * whether the countdown is still running. InitComboCard attaches it and calls ObjectOn, which
 * plays sounds and starts ComboTimeCheck; ObjectOff stops that coroutine, detaches it and returns
 * it to the pool.
 */
using UnityEngine;
using Gpm.Ui;
using System.Collections;

public class CComboCard : CObject
{
    private static Color[] _colors = new Color[2]
    {
        new Color(0.282f, 1f, 0f, 0.6f),
        new Color(0.282f, 1f, 0f, 0.3f)
    };

    private UISprite                _sprite;
    private IEnumerator             _comboTimeCheckProc;
    private CCard                   _targetCard;
    private Animation               _ani;
    /// <summary>
    /// Static, so every combo card shares one lookup, done by the first Awake that finds it null.
    /// </summary>
    private static IngameUIController      _ingameController;
    private CardManager             _cardManager;
    private static StageManager            _stageManager;

    public bool _isExistComboTime { get; private set; }

    public override void Awake()
    {
        base.Awake();

        _ani = _transform.Find("Card").GetComponent<Animation>();
        _sprite = _transform.Find("Card/Sprite").GetComponent<UISprite>();

        if (null == _ingameController)
        {
            _ingameController = UnitySingleton<IngameUIController>.Instance;
        }

        if (null == _cardManager)
        {
            _cardManager = UnitySingleton<CardManager>.Instance;
        }

        if (null == _stageManager)
        {
            _stageManager = GameObject.FindObjectOfType<StageManager>();
        }
    }

    public void InitComboCard(CCard card)
    {
        _targetCard = card;

        // Parenting to the card makes the overlay follow it; scale and position are reset because
        // a pooled object keeps its last transform.
        _transform.parent = _targetCard._transform;
        _transform.localScale = Vector3.one;
        _transform.localPosition = Vector3.zero;

        _sprite.fillAmount = 1f;

        ObjectOn();
    }

    public void Shake()
    {
        _ani.Play();
    }

    public override void ObjectOn()
    {
        UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.COMBO_START, 1f);
        UnitySingleton<SoundManager>.Instance.TickTockPlay();

        _gameobject.SetActive(true);
        _comboTimeCheckProc = ComboTimeCheck();
        StartCoroutine(_comboTimeCheckProc);
    }

    IEnumerator ComboTimeCheck()
    {
        float fs = 0;

        _isExistComboTime = true;

        // Depth is re-applied each counting frame so the overlay stays two above the card even
        // when the card's depth changes.
        _sprite.depth = _targetCard._depth + 2;
        _sprite.fillAmount = 1f;

        while (fs < 1)
        {
            // Time only counts when no tutorial is on, cards are clickable and the ad balloon is
            // not complete; otherwise the fill freezes.
            if (_cardManager._tutorialManager._isTutorialOn == false && CardManager._canCardClick == true && _stageManager._adsBalloon._isAdsBalloonComplete == false)
            {
                // At 0.1 per second the countdown needs 10 s of counted time: after 5 s fs is 0.5
                // and the fill 0.5.
                fs += Time.deltaTime * 0.1f;

                _sprite.depth = _targetCard._depth + 2;
                _sprite.fillAmount = Mathf.Lerp(1f, 0f, fs);
            }

            yield return null;
        }

        _sprite.fillAmount = 0;

        _isExistComboTime = false;
        _comboTimeCheckProc = null;
    }

    public override void ObjectOff()
    {
        if (_comboTimeCheckProc != null)
        {
            StopCoroutine(_comboTimeCheckProc);
            _comboTimeCheckProc = null;
        }

        // Detached and unlinked before pooling so the reused object holds no reference to the old
        // card.
        _transform.parent = null;
        _targetCard = null;
        UnitySingleton<ObjectPool>.Instance.ReturnObject(POOL_NAME.COMBOCARD, this);
    }
}
