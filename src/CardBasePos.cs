/*
 * Tracks one board slot: the card attached to it, a signed counter, and whether its 2D collider is
 * enabled. Awake caches the transform, the collider and an int taken from _indexKind, so the other
 * methods depend on Awake having run first. The counter and SwitchCollider both set the collider's
 * enabled state, and whichever is called last decides it.
 */
using UnityEngine;

public class CardBasePos : MonoBehaviour
{
    public Transform _transform { get; private set; }
    public bool _isActive { get; private set; }
    public CCard _childCard { get; private set; } = null;
    public int _cardIndex { get; private set; } = 0;
    public int _index { get; private set; }

    private Collider2D _collider;
    public CARD_LINE _cardLine;
    public INDEX_KIND _indexKind;

    public bool GetColliderEnable => _collider.enabled;

    private void Awake()
    {
        _transform = transform;
        _collider = _transform.GetComponent<Collider2D>();

        _index = FastEnumConvert.ToInt32(_indexKind);
    }

    /// <summary>
    /// 해당 위치에 카드를 붙인다
    /// </summary>
    public void SetChildCard(CCard card)
    {
        _childCard = card;
    }

    /// <summary>
    /// 해당 위치에 카드를 제거한다
    /// </summary>
    public void RemoveChild()
    {
        _childCard = null;
    }

    /// <summary>
    /// Steps the counter by one and enables the collider only when the count is zero or below. For
    /// example, 0 plus one gives 1 and the collider turns off; minus one then gives 0 and it turns
    /// back on.
    /// </summary>
    public int SetResultCard(bool isPlus)
    {
        if (isPlus)
            _cardIndex++;
        else
            _cardIndex--;

        if (_cardIndex > 0)
            _collider.enabled = false;
        else
            _collider.enabled = true;

        return _cardIndex;
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public void Init()
    {
        _cardIndex = 0;
        _childCard = null;
    }

    public void SwitchCollider(bool value)
    {
        _isActive = value;
        // _isActive is stored even when the collider already matches.
        if (_collider.enabled == value)
        {
            return;
        }

        _collider.enabled = value;
    }
}
