/*
 * Flies a pooled star sprite along a curved, accelerating path from a source to the top UI's combo
 * position, shrinking it from 80 by 80 to 32 by 32, then triggers the combo animation and returns
 * to the pool. Each SetPosition overload sets the start point and initial speed, and
 * SetPositionWithCount also stores a star count that is credited and saved on arrival when
 * positive. Every entry point ends in ObjectOn, which starts the single flight coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ComboStarGroup : CObject
{
	private UISprite _sprite;

	private int _count;

	private float _speed;

	public Dimension _start = new Dimension(80, 80);

	public Dimension _end = new Dimension(32, 32);

	public bool _isMove { get; private set; }

	public override void Awake()
	{
		base.Awake();
		_sprite = _transform.Find("Sprite").GetComponent<UISprite>();
	}

	public override CObject SetPosition(Transform transform)
	{
		_count = 0;
		_isMove = true;
		_speed = 0.5f;
		_transform.parent = transform;
		_transform.localScale = Vector3.one;
		_transform.position = transform.position;
		_transform.parent = UnitySingleton<TopUI>.Instance._topPanel.transform;
		ObjectOn();
		return this;
	}

    /// <summary>
    /// Unlike the other overloads, the start is the given world position rather than the parent's
    /// position.
    /// </summary>
    public override CObject SetPosition(Transform transform, Vector3 position)
    {
		_count = 0;
		_speed = 0.5f;
		_isMove = true;
		_transform.parent = transform;
		_transform.localScale = Vector3.one;
		_transform.position = position;
		_transform.parent = UnitySingleton<TopUI>.Instance._topPanel.transform;
		ObjectOn();
		return this;
	}

    /// <summary>
    /// speed only sets the initial progress rate; the coroutine still accelerates from it.
    /// </summary>
    public void SetPosition(Transform transform, float speed = 0.5f)
	{
		_count = 0;
		_isMove = true;
		_speed = speed;
		_transform.parent = transform;
		_transform.localScale = Vector3.one;
		_transform.position = transform.position;
		_transform.parent = UnitySingleton<TopUI>.Instance._topPanel.transform;
		ObjectOn();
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
		ObjectOn();
	}

    public override void ObjectOn()
	{
		_sprite.SetDimensions(_start.x, _start.y);
		_gameobject.SetActive(true);
		StartCoroutine("ComboStarFlyProc");
	}

	private IEnumerator ComboStarFlyProc()
	{
		float fs = 0f;
		Vector3 start = _transform.position;
		Transform end = UnitySingleton<TopUI>.Instance._comboStartPos;
		// x and y of the control point are then replaced by small random offsets from the start: y
		// drops by 1.1 to 2.0 units and x shifts by -1.5 to 1.4, since the integer Random.Range
		// excludes its upper bound; only z keeps 30 percent of the offset.
		Vector3 mid = (end.position - start)*0.3f;
		Vector3 temp;
		mid.y = start.y + UnityEngine.Random.Range(-20, -10)*0.1f;
		mid.x = start.x + UnityEngine.Random.Range(-15, 15) * 0.1f;
		float speed = _speed;
		// speed rises by one per second, so with the default 0.5 progress starts near half rate
		// and speeds up. Lerping start toward the control point and then that result toward the
		// target with the same fs gives a curve that first bends near the start and ends exactly
		// at the target.
		while (fs < 1f)
		{
			fs += Time.smoothDeltaTime*speed;
			speed += Time.deltaTime;
			temp = Vector3.Lerp(start, mid, fs);
			_transform.position = Vector3.Lerp(temp, end.position, fs);
			_sprite.SetDimensions((int)Mathf.Lerp(_start.x, _end.x, fs), (int)Mathf.Lerp(_start.y, _end.y, fs));
			yield return null;
		}
		_isMove = false;
		// A zero count, as set by every SetPosition overload, skips crediting and saving.
		if (_count > 0)
		{
			UnitySingleton<AppManager>.Instance.SetStarAdd(_count, true);
			UnitySingleton<AppManager>.Instance.UserInfoSave();
			UnitySingleton<BotUI>.Instance.CheckCardNoti();
			UnitySingleton<BotUI>.Instance.CheckMissionNoti();
		}
		UnitySingleton<TopUI>.Instance.PlayComboAni();
		ObjectOff();
	}

	public override void ObjectOff()
	{
		_count = 0;
		UnitySingleton<ObjectPool>.Instance.ReturnObject(POOL_NAME.COMBOSTARGROUP, this);
	}

}
