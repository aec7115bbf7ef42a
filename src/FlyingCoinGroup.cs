/*
 * A pooled UI coin like FlyingCoin, with an adjustable start speed, an optional destination other
 * than the top bar's coin icon, a curved and accelerating path, and sound that can be switched
 * off. Every entry point sets the destination flag and calls ObjectOn, which starts CoinFlyProc.
 * On arrival the coin may credit stars, plays the top bar coin animation and returns itself to the
 * FLYINGCOINGROUP pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyingCoinGroup : CObject
{
    public bool _isMove { get; private set; } = false;

    UISprite _sprite = null;

    int _count = 0;

    Vector3 _descPos = Vector3.zero;
    bool _existDescPos = false;

    float _speed;

    public Dimension _start = new Dimension(80, 80);
    public Dimension _end = new Dimension(32, 32);

    bool _playCoinSound = true;

    /// <summary>
    /// The setting carries over across pooled reuses, because neither ObjectOff nor any positioning
    /// method resets it.
    /// </summary>
    public bool PlayCoinSound
    {
        get
        {
            return _playCoinSound;
        }
        set
        {
            _playCoinSound = value;
        }
    }

    public override void Awake()
    {
        base.Awake();
        
        _sprite = _transform.Find("Sprite").GetComponent<UISprite>();
    }

    public override CObject SetPosition(Transform transform)
    {
        _speed = 0.5f;

        _isMove = true;
        _transform.parent = transform;
        _transform.localScale = Vector3.one;
        _transform.position = transform.position;

        _transform.parent = UnitySingleton<TopUI>.Instance._topPanel.transform;

        _existDescPos = false;

        this.ObjectOn();

        return this;
    }

    /// <summary>
    /// A call with only a transform binds to the override above rather than to this overload, since
    /// C# prefers a candidate that needs no default argument.
    /// </summary>
    public void SetPosition(Transform transform, float speed=0.5f)
    {
        _speed = speed;

        _isMove = true;
        _transform.parent = transform;
        _transform.localScale = Vector3.one;
        _transform.position = transform.position;

        _transform.parent = UnitySingleton<TopUI>.Instance._topPanel.transform;

        _existDescPos = false;

        this.ObjectOn();
    }

    public override CObject SetPosition(Transform transform, Vector3 position)
    {
        _speed = 0.5f;

        _isMove = true;
        _transform.parent = transform;
        _transform.localScale = Vector3.one;
        _transform.position = position;

        _transform.parent = UnitySingleton<TopUI>.Instance._topPanel.transform;

        _existDescPos = false;

        this.ObjectOn();

        return this;
    }

    /// <summary>
    /// Only this entry point stores descPos as the destination; ObjectOff clears the flag again.
    /// </summary>
    public void FlyingCoin(Transform transform, Vector3 descPos)
    {
        _speed = 0.5f;

        _isMove = true;
        _transform.parent = transform;
        _transform.localScale = Vector3.one;
        _transform.position = transform.position;

        _transform.parent = UnitySingleton<TopUI>.Instance._topPanel.transform;

        _descPos = descPos;
        _existDescPos = true;

        this.ObjectOn();
    }

    public void SetPositionWithCount(Transform transform, int count)
    {
        _speed = 0.5f;

        _isMove = true;

        _count = count;

        _transform.parent = transform;
        _transform.localScale = Vector3.one;
        _transform.position = transform.position;

        _transform.parent = UnitySingleton<TopUI>.Instance._topPanel.transform;

        _existDescPos = false;

        this.ObjectOn();
    }

    public override void ObjectOn()
    {
        _sprite.SetDimensions(_start.x, _start.y);
        _gameobject.SetActive(true);
        StartCoroutine("CoinFlyProc");
    }

    IEnumerator CoinFlyProc()
    {
        if (_playCoinSound == true)
        {
            UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.COIN_UP);
        }

        float fs = 0f;
        Vector3 start = _transform.position;
        Vector3 end = Vector3.zero;

        // The destination is read only once, so unlike FlyingCoin this coin does not follow an
        // icon that moves.
        if (_existDescPos == false)
        {
            end = UnitySingleton<TopUI>.Instance._coinIconPos.position;
        }
        else
        {
            end = _descPos;
        }

        // mid keeps 30% of the z difference, but its x and y are replaced by offsets from start.
        // Random.Range with int bounds excludes the maximum, so y drops by 1.1 to 2.0 and x shifts
        // by -0.5 to 1.4, bending the early path off the straight line.
        Vector3 mid = (end - start) * 0.3f;
        Vector3 temp = default;
        mid.y = start.y + (Random.Range(-20, -10) * 0.1f);
        mid.x = start.x + (Random.Range(-5, 15) * 0.1f);
        float speed = _speed;

        // speed rises by one per second, so with the default 0.5, fs is about 0.5t + 0.5t² and
        // reaches 1 after about one second. Blending start toward mid, and then that point toward
        // end, lands exactly on end at fs = 1, since Lerp clamps fs.
        while (fs < 1f)
        {
            fs += Time.smoothDeltaTime * speed;
            speed += Time.deltaTime;

            temp = Vector3.Lerp(start, mid, fs);
            _transform.position = Vector3.Lerp(temp, end, fs);
            _sprite.SetDimensions((int)Mathf.Lerp(_start.x, _end.x, fs), (int)Mathf.Lerp(_start.y, _end.y, fs));
            yield return null;
        }

        _isMove = false;

        // ObjectOff resets _count, so a pooled coin only adds stars when SetPositionWithCount
        // sets a count again.
        if (_count > 0)
        {
            UnitySingleton<AppManager>.Instance.SetStarAdd(_count, true);
            UnitySingleton<AppManager>.Instance.UserInfoSave();
        }

        UnitySingleton<TopUI>.Instance.PlayCoinAni(true);

        this.ObjectOff();
    }

    public override void ObjectOff()
    {
        _existDescPos = false;
        _count = 0;
        UnitySingleton<ObjectPool>.Instance.ReturnObject(POOL_NAME.FLYINGCOINGROUP, this);
    }
}
