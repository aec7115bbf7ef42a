/*
 * Plays a two-leg star animation on the top UI panel. First the star flies from a given transform
 * to the world origin while growing from 32x32 to 98x92. It then pauses about 0.4 seconds with its
 * background, its Animation and a pooled star effect shown. Next it curves to the combo start
 * position while shrinking back, and it triggers the combo animation. SetPosition is the entry
 * point, and ObjectOn starts MoveProc. _isMove stays true from SetPosition until the star returns
 * to the FLYINGSTAR pool.
 */
using com.ootii.Messages;
using System.Collections;
using UnityEngine;

public class FlyingStar : CObject {
	private UISprite _starSpr;
	private UISprite _bg;
	private Animation _starAni;
	/// <summary>
	/// Static sizes shared by every star: the large size is reached at the origin, and the small
	/// size is used at both ends.
	/// </summary>
	private static Dimension _startDimension = new Dimension( 98, 92 );
	private static Dimension _endDimension = new Dimension( 32, 32 );

	public bool _isMove { get; private set; }

	public FlyingStar() { }

	public override void Awake() {
		base.Awake();
		_starSpr = _transform.Find( "Star" ).GetComponent<UISprite>();
		_starAni = _starSpr.GetComponent<Animation>();
		_bg = _transform.Find( "Bg" ).GetComponent<UISprite>();
	}

	public override CObject SetPosition( Transform transform ) {
		_isMove = true;
		// The star is parented to the target only to copy its world position. Reparenting to the
		// top panel afterwards keeps that world position.
		_transform.parent = transform;
		_transform.localScale = Vector3.one;
		_transform.position = transform.position;
		_transform.parent = UnitySingleton<TopUI>.Instance._topPanel.transform;
		_starSpr.SetDimensions( _endDimension.x, _endDimension.y );
		_bg.enabled = false;
		ObjectOn();
		return this;
	}

	public override void ObjectOn() {
		_gameobject.SetActive( true );
		StartCoroutine( MoveProc() );
	}

	IEnumerator MoveProc() {
		Vector3 start = _transform.position;
		Vector3 end = Vector3.zero;
		int startX = _endDimension.x;
		int endX = _startDimension.x;
		int startY = _endDimension.y;
		int endY = _startDimension.y;
		float fs = 0.0f;
		while( fs < 1.0f ) {
			// A factor of 5 makes the first leg take roughly a fifth of a second.
			fs += Time.smoothDeltaTime * 5.0f;
			_transform.position = Vector3.Lerp( start, end, fs );
			_starSpr.SetDimensions( (int)Mathf.Lerp( startX, endX, fs ), (int)Mathf.Lerp( startY, endY, fs ) );
			yield return null;
		}
		_starSpr.SetDimensions( endX, endY );
		_transform.position = end;
		start = end;
		end = UnitySingleton<TopUI>.Instance._comboStartPos.position;
		_bg.enabled = true;
		_starAni.Play();
		// The effect is placed at the star's current spot, which is the origin here.
		UnitySingleton<ObjectPool>.Instance.GetObject( POOL_NAME.STAREFFECT ).SetPosition( _transform );

		fs = 0;
		// A plain 0.4-second hold while the background and star animation play.
		while( fs < 0.4f ) {
			fs += Time.deltaTime;
			yield return null;
		}

		startX = _startDimension.x;
		endX = _endDimension.x;
		startY = _startDimension.y;
		endY = _endDimension.y;
		Vector3 mid = new Vector3( -0.4f, 0.8f, 1 );
		Vector3 temp = Vector3.zero;
		_bg.enabled = false;
		fs = 0.0f;
		// speed starts at 0.6 and grows by 4.5 per second, so the return leg starts slowly and
		// accelerates. After 0.4 s, speed is 2.4.
		float speed = 0.6f;
		while( fs < 1.0f ) {
			fs += Time.smoothDeltaTime * speed;
			speed += Time.deltaTime * 4.5f;
			temp = Vector3.Lerp( start, mid, fs );
			_transform.position = Vector3.Lerp( temp, end, fs );
			_starSpr.SetDimensions( (int)Mathf.Lerp( startX, endX, fs ), (int)Mathf.Lerp( startY, endY, fs ) );
			yield return null;
		}
		_starSpr.SetDimensions( endX, endY );
		UnitySingleton<TopUI>.Instance.PlayComboAni();
		// _isMove is cleared only after the combo animation is triggered and before pooling.
		_isMove = false;
		ObjectOff();
	}

	public override void ObjectOff() {
		UnitySingleton<ObjectPool>.Instance.ReturnObject( POOL_NAME.FLYINGSTAR, this );
	}
}
