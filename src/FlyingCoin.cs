/*
 * A pooled UI coin that starts at a given transform or point and flies to the top bar's coin icon
 * in about one second, shrinking and spinning as it goes. On arrival it may credit stars, then it
 * returns itself to the FLYINGCOIN pool. Each SetPosition variant arms the coin and calls
 * ObjectOn, which starts CoinFlyProc.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyingCoin : CObject
{
    public bool _isMove { get; private set; } = false;

    UISprite _sprite = null;

    int _count = 0;

    public Dimension _start = new Dimension(80, 80);
    public Dimension _end = new Dimension(32, 32);

    public override void Awake()
    {
        base.Awake();

        _sprite = _transform.Find("Sprite").GetComponent<UISprite>();
    }

    /// <summary>
    /// The coin is first parented to the source with unit local scale, which gives it the source's
    /// world scale. Assigning Transform.parent keeps world position and scale, so they survive the
    /// later move under the top panel. _count is zeroed here, so this path never adds stars.
    /// </summary>
    public override CObject SetPosition(Transform transform)
    {
        _isMove = true;
        _count = 0;
        _transform.parent = transform;
        _transform.localScale = Vector3.one;
        _transform.position = transform.position;

        _transform.parent = UnitySingleton<TopUI>.Instance._topPanel.transform;
        this.ObjectOn();

        return this;
    }

    public override CObject SetPosition(Transform transform, Vector3 position)
    {
        _isMove = true;
        _count = 0;
        _transform.parent = transform;
        _transform.localScale = Vector3.one;
        _transform.position = position;

        _transform.parent = UnitySingleton<TopUI>.Instance._topPanel.transform;
        this.ObjectOn();

        return this;
    }

    public void SetPositionWithCount(Transform transform, int count)
    {
        _isMove = true;

        _count = count;

        _transform.parent = transform;
        _transform.localScale = Vector3.one;
        _transform.position = transform.position;        

        _transform.parent = UnitySingleton<TopUI>.Instance._topPanel.transform;

        this.ObjectOn();
    }

    public override void ObjectOn()
    {
        _sprite.SetDimensions(_start.x, _start.y);
        // Rotation builds up during a flight, so it is reset here before a pooled coin flies
        // again.
        _sprite.transform.localRotation = Quaternion.identity;
        _gameobject.SetActive(true);
        StartCoroutine("CoinFlyProc");
    }

    IEnumerator CoinFlyProc()
    {
        UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.COIN_UP);

        float fs = 0f;
        Vector3 start = _transform.position;
        Transform end = UnitySingleton<TopUI>.Instance._coinIconPos;

        // fs grows by smoothDeltaTime, so the loop lasts roughly one second. The icon position is
        // read again each frame, so the coin follows it if it moves. Each frame the sprite turns
        // by 720*fs degrees, so it spins faster near the end; halfway, with the default sizes, it
        // is about 56x56.
        while (fs < 1f)
        {
            fs += Time.smoothDeltaTime;
            _transform.position = Vector3.Lerp(start, end.position, fs);
            _sprite.SetDimensions((int)Mathf.Lerp(_start.x, _end.x, fs), (int)Mathf.Lerp(_start.y, _end.y, fs));
            _sprite.transform.Rotate(Vector3.forward * 720.0f * fs, Space.World);
            yield return null;
        }

        _isMove = false;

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
        UnitySingleton<ObjectPool>.Instance.ReturnObject(POOL_NAME.FLYINGCOIN, this);
    }
}
