/*
 * Runs the same pooled fly-and-resize animation for a star icon. Init reparents the star to the
 * top UI panel, records its pixel-perfect size and starts moveProc. moveProc bends the path toward
 * the end point while the size moves to 32x32. It then invokes the callback with 1 and returns the
 * star to the SHOPSTAR pool.
 */
using com.ootii.Messages;
using System.Collections;
using UnityEngine;

public class FlyingShopStar : CObject {
	private UISprite _icon;
	private System.Action<int> _action;
	private Dimension _dimension = new Dimension( 32, 32 );
	private Dimension _originalDimension;

	public FlyingShopStar() { }

	public override void Awake() {
		base.Awake();
		var t = _transform.Find( "icon" );
		_icon = t.GetComponent<UISprite>();
	}

	public void Init( Vector3 startPos, Vector3 endPos, System.Action<int> action ) {
		_action = action;
		_transform.parent = UnitySingleton<TopUI>.Instance._topPanel.transform;
		_transform.localScale = Vector3.one;
		_transform.position = startPos;
		_icon.MakePixelPerfect();
		_originalDimension = new Dimension( _icon.width, _icon.height );
		ObjectOn();
		StartCoroutine( moveProc( startPos, endPos ) );
	}

	IEnumerator moveProc( Vector3 start, Vector3 end ) {
		float fs = 0.0f;
		// Only z survives from (end-start)*0.3. x and y are replaced by a random offset from
		// start: x shifts by -1.5 to 1.4 and y by -2.0 to -1.1, so each star bends differently.
		Vector3 mid = ( end - start ) * 0.3f;
		Vector3 temp = new Vector3();
		mid.y = start.y + UnityEngine.Random.Range( -20, -10 ) * 0.1f;
		mid.x = start.x + UnityEngine.Random.Range( -15, 15 ) * 0.1f;
		while( fs < 1.0f ) {
			fs += Time.deltaTime * 2.0f;
			// Lerping the start-to-mid point toward end gives a curved path. At fs=0.5, temp is
			// halfway to mid and the star sits halfway between temp and end.
			temp = Vector3.Lerp( start, mid, fs );
			_transform.position = Vector3.Lerp( temp, end, fs );
			_icon.SetDimensions( (int)Mathf.Lerp( _originalDimension.x, (float)_dimension.x, fs ), (int)Mathf.Lerp( _originalDimension.y, (float)_dimension.y, fs ) );
			yield return null;
		}
		_transform.position = end;
		_icon.SetDimensions( _dimension.x, _dimension.y );
		// The callback is cleared after use so a reused instance never fires an old one.
		if( _action != null ) {
			_action( 1 );
			_action = null;
		}
		ObjectOff();
	}

	public override void ObjectOn() {
		_gameobject.SetActive( true );
	}

	public override void ObjectOff() {
		UnitySingleton<ObjectPool>.Instance.ReturnObject( POOL_NAME.SHOPSTAR, this );
	}
}
