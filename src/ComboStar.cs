/*
 * Flies a pooled star sprite from a source transform to the top UI's combo position while
 * shrinking it, then triggers the top UI combo animation and returns the star to the pool.
 * SetPosition starts a plain flight; SetPositionWithCount stores a star count, and on arrival that
 * count is added to the player's stars, fed to the daily mission, saved, and the bottom UI
 * notifications are rechecked. _count decides which coroutine ObjectOn starts, and ObjectOff
 * clears it so a reused star starts plain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ComboStar : CObject
{
	private UISprite _sprite;

	private int _count;

	public Dimension _start = new Dimension(80, 80);

	public Dimension _end = new Dimension(32, 32);

	public bool _isMove { get; private set; }

	public override void Awake()
	{
		base.Awake();
		_sprite = _transform.Find("Sprite").GetComponent<UISprite>();
	}

	/// <summary>
	/// Reparenting to the source copies its world position and resets scale, then moving under the
	/// top panel keeps that position, so the star starts on the source but draws in the top panel.
	/// </summary>
	public override CObject SetPosition(Transform transform)
	{
		_count = 0;
		_isMove = true;
		_transform.parent = transform;
		_transform.localScale = Vector3.one;
		_transform.position = transform.position;
		_transform.parent = UnitySingleton<TopUI>.Instance._topPanel.transform;
		ObjectOn();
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
		ObjectOn();
	}

	public override void ObjectOn()
	{
		_sprite.SetDimensions(_start.x, _start.y);
		_gameobject.SetActive(true);
		// Coroutines are started by name, so these strings must match the method names; a count of
		// 0 passed to SetPositionWithCount also takes the plain flight.
		if (_count == 0)
		{
			StartCoroutine("ComboStarFlyProc");
		}
		else
		{
			StartCoroutine("ComboStarFlyCountProc");
		}
	}

	/// <summary>
	/// fs grows by about one per second, so the flight lasts roughly one second; the target
	/// position is read every frame, so a moving target is tracked. Lerp clamps fs, so at fs 0.5
	/// the sprite is 56 by 56 and an overshooting last frame still lands exactly at 32 by 32.
	/// </summary>
	private IEnumerator ComboStarFlyCountProc()
	{
		float fs = 0f;
		Vector3 start = _transform.position;
		Transform end = UnitySingleton<TopUI>.Instance._comboStartPos;
		while (fs < 1f)
		{
			fs += Time.smoothDeltaTime;
			_transform.position = Vector3.Lerp(start, end.position, fs);
			_sprite.SetDimensions((int)Mathf.Lerp(_start.x, _end.x, fs), (int)Mathf.Lerp(_start.y, _end.y, fs));
			yield return null;
		}
		// Rewards are applied only after arrival, and saved before the notification checks run.
		_isMove = false;
		UnitySingleton<AppManager>.Instance.SetStarAdd(_count, true);
		UnitySingleton<AppManager>.Instance.UserDailyMission.UpdateDailyMission(0, _count);
		UnitySingleton<AppManager>.Instance.UserInfoSave();
		UnitySingleton<BotUI>.Instance.CheckCardNoti();
		UnitySingleton<BotUI>.Instance.CheckMissionNoti();
		UnitySingleton<TopUI>.Instance.PlayComboAni();
		ObjectOff();
	}

	private IEnumerator ComboStarFlyProc()
	{
		float fs = 0f;
		Vector3 start = _transform.position;
		Transform end = UnitySingleton<TopUI>.Instance._comboStartPos;
		while (fs < 1f)
		{
			fs += Time.smoothDeltaTime;
			_transform.position = Vector3.Lerp(start, end.position, fs);
			_sprite.SetDimensions((int)Mathf.Lerp(_start.x, _end.x, fs), (int)Mathf.Lerp(_start.y, _end.y, fs));
			yield return null;
		}
		_isMove = false;
		UnitySingleton<TopUI>.Instance.PlayComboAni();
		ObjectOff();
	}

	public override void ObjectOff()
	{
		_count = 0;
		UnitySingleton<ObjectPool>.Instance.ReturnObject(POOL_NAME.COMBOSTAR, this);
	}

}
