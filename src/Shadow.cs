/*
 * Pooled shadow drawn under a card stack. SetPosition parents it, sizes its sprite to the number
 * of cards and slides it in from _start to _end. ObjectOff slides it back quickly and returns it
 * to the SHADOW pool, while OffNow returns it at once.
 */
using System.Collections;
using UnityEngine;

public class Shadow : CObject {

    private IEnumerator _moveProc;

    private Transform _shadowTr;

    private UISprite _shadow;

    public float _speed = 1f;

    /// <summary>
    /// The width stays 110, and the height is recomputed in SetPosition.
    /// </summary>
    private Dimension _dimension = new Dimension(110, 150);

    private Vector3 _start = new Vector3(0, 73f, 0);
    private Vector3 _end = new Vector3(13, 63, 0);

    public override void Awake()
    {
        base.Awake();
        _shadowTr = _transform.Find("Sprite");
        _shadow = _shadowTr.GetComponent<UISprite>();
    }

    public override CObject SetPosition(Transform transform, int cardCount, int depth)
    {
        _transform.parent = transform;
        _transform.localPosition = Vector3.zero;
        _transform.localScale = Vector3.one;
        _shadowTr.localPosition = _start;
        _shadow.depth = depth;
        // Each card adds 35 units of height: 3 cards give 150 + 105 = 255.
        _dimension.y = 150 + 35 * cardCount;
        _shadow.SetDimensions(_dimension.x, _dimension.y);
        ObjectOn();
        return this;
    }

    public override void ObjectOn()
    {
        _gameobject.SetActive(true);
        _moveProc = MoveProc();
        StartCoroutine(_moveProc);
    }

    private IEnumerator MoveProc()
    {
        float sec = 0f;
        // sec is normalized progress; at _speed 1 the slide takes about one second. Lerp clamps,
        // so overshooting 1 is harmless, and the line after the loop snaps to the exact end.
        while(sec < 1f)
        {
            sec += Time.smoothDeltaTime * _speed;
            _shadowTr.localPosition = Vector3.Lerp(_start, _end, sec);
            yield return null;
        }

        _shadowTr.localPosition = _end;

        _moveProc = null;
    }

    private IEnumerator EndMoveProc()
    {
        float sec = 0f;
        while (sec < 1f)
        {
            // Ten times the rate, so the slide back takes about 0.1 seconds.
            sec += Time.smoothDeltaTime * 10;
            _shadowTr.localPosition = Vector3.Lerp(_end, _start, sec);
            yield return null;
        }
        _moveProc = null;
        // The shadow is detached before pooling so it no longer follows the old parent.
        _transform.parent = null;
        UnitySingleton<ObjectPool>.Instance.ReturnObject(POOL_NAME.SHADOW, this);
    }

    public override void SetShadowDepth(int depth)
    {
        // One below the given depth, so the shadow draws behind it.
        _shadow.depth = depth - 1;
    }

    public override void ObjectOff()
    {
        StartCoroutine("EndMoveProc");
    }

    /// <summary>
    /// ReturnObject deactivates the GameObject, which also halts any coroutine still running on it.
    /// </summary>
    public void OffNow()
    {
        _moveProc = null;
        _transform.parent = null;
        UnitySingleton<ObjectPool>.Instance.ReturnObject(POOL_NAME.SHADOW, this);
    }
}
