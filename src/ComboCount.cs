/*
 * Shows a pooled combo-count popup above a given transform, picks the sprite for the combo number,
 * plays its animation and returns itself to the pool when the animation ends. SetComboCount
 * positions and sets the sprite, then calls ObjectOn, which starts AniProc, and AniProc calls
 * ObjectOff.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ComboCount : CObject
{
	private Animation _ani;

	private UISprite _comboCountSpr;

	private static string[] _comboSprName = new string[] { "COMBO1", "COMBO2", "COMBO3", "COMBO4", "COMBO5" };

	public override void Awake()
	{
		base.Awake();
		_ani = _transform.GetComponent<Animation>();
		_comboCountSpr = _transform.Find("Count").GetComponent<UISprite>();
	}

	/// <summary>
	/// The object is parented to the target only long enough to place it 125 units above it, then
	/// moved under the UI root; Unity keeps the world position on reparenting. A count of 0 shows
	/// the fifth sprite, 3 shows "COMBO3"; values outside 0 to 5 index past the array and throw.
	/// </summary>
	public override void SetComboCount(Transform transform, int comboCount)
	{
		_transform.parent = transform;
		_transform.localPosition = new Vector3(0f, 125f, 0f);
		_transform.parent = UnitySingleton<IngameUIController>.Instance._uiRootTr;
		if (comboCount.Equals(0))
		{
			comboCount = 5;
		}
		_comboCountSpr.spriteName = _comboSprName[comboCount - 1];
		_comboCountSpr.MakePixelPerfect();
		ObjectOn();
	}

	public override void ObjectOn()
	{
		_gameobject.SetActive(true);
		StartCoroutine(AniProc());
	}

	/// <summary>
	/// Polls once per frame until the Animation stops, so a looping clip never returns the object
	/// to the pool.
	/// </summary>
	private IEnumerator AniProc()
	{
		_ani.Play();
		while (_ani.isPlaying)
		{
			yield return null;
		}
		ObjectOff();
	}

	public override void ObjectOff()
	{
		UnitySingleton<ObjectPool>.Instance.ReturnObject(POOL_NAME.COMBOCOUNT, this);
	}

}
