/*
 * Animates a shop reward icon flying across the top UI panel from a start to an end world
 * position. While it moves, the sprite shrinks or grows from its pixel-perfect size to 80x80. Init
 * must run after Awake has cached the icon sprite. Init picks the sprite for the kind, records the
 * starting size, activates the object and starts moveProc. On arrival, moveProc calls the callback
 * once with (1, kind) and then returns the object to the SHOPITEM pool.
 */
using com.ootii.Messages;
using System.Collections;
using UnityEngine;

public class FlyingShopItem : CObject {
	private UISprite _icon;
	private System.Action<int, ITEM_KIND> _action;
	private ITEM_KIND _itemKind;
	/// <summary>
	/// Target size at the end of the flight; the starting size is read from the sprite after
	/// MakePixelPerfect.
	/// </summary>
	private Dimension _dimension = new Dimension( 80, 80 );
	private Dimension _originalDimension;

	public FlyingShopItem() { }

	public override void Awake() {
		base.Awake();
		var t = _transform.Find( "icon" );
		_icon = t.GetComponent<UISprite>();
	}

	public void Init( ITEM_KIND kind, Vector3 startPos, Vector3 endPos, System.Action<int, ITEM_KIND> action ) {
		_action = action;
		_transform.parent = UnitySingleton<TopUI>.Instance._topPanel.transform;
		_transform.localScale = Vector3.one;
		_transform.position = startPos;
		_itemKind = kind;
		switch( kind ) {
		case ITEM_KIND.HINT:
			_icon.spriteName = "shophint";
			break;
		case ITEM_KIND.UNDO:
			_icon.spriteName = "shopundo";
			break;
		case ITEM_KIND.SHUFFLE:
			_icon.spriteName = "shopshuffle";
			break;
		}
		_icon.MakePixelPerfect();
		_originalDimension = new Dimension( _icon.width, _icon.height );
		ObjectOn();
		StartCoroutine( moveProc( startPos, endPos ) );
	}

	IEnumerator moveProc( Vector3 start, Vector3 end ) {
		float fs = 0.0f;
		while( fs < 1.0f ) {
			// A factor of 2 makes the flight last about half a second. fs can pass 1 on the last
			// frame, so position and size are set exactly after the loop.
			fs += Time.deltaTime * 2.0f;
			_transform.position = Vector3.Lerp( start, end, fs );
			_icon.SetDimensions( (int)Mathf.Lerp( _originalDimension.x, _dimension.x, fs ), (int)Mathf.Lerp( _originalDimension.y, _dimension.y, fs ) );
			yield return null;
		}
		_transform.position = end;
		_icon.SetDimensions( _dimension.x, _dimension.y );
		if( _action != null ) {
			_action( 1, _itemKind );
			// Clearing the callback makes sure a pooled instance cannot report the same reward
			// twice.
			_action = null;
		}
		ObjectOff();
	}

	public override void ObjectOn() {
		_gameobject.SetActive( true );
	}

	public override void ObjectOff() {
		UnitySingleton<ObjectPool>.Instance.ReturnObject( POOL_NAME.SHOPITEM, this );
	}
}
