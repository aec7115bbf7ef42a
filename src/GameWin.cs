/*
 * Runs the game-win screen. StartGameWin shows the win object, sets the animator's ResultFlow
 * parameter to 1 and starts GuestOnProc. GuestOnProc picks five distinct guests at random and
 * launches five entry coroutines about 0.1 seconds apart; each raises a guest into one of five
 * slots and makes it jump. StopGameWin with forced true only hides the win object at once. By
 * default it stops the guest coroutines, hides the chosen guests and sets ResultFlow to 2. It then
 * waits for the current animator state's length before hiding the win object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameWin : UnitySingleton<GameWin> {
	private GameObject _gameWinObj;
	private Animator _animator;
	/// <summary>
	/// Hash of ResultFlow, set to 1 when the win starts and to 2 when it stops.
	/// </summary>
	private int _paramId;
	/// <summary>
	/// The handles of running coroutines are kept here so GuestOffProc can stop them.
	/// </summary>
	private IEnumerator _guestProc;
	private IEnumerator _oneProc;
	private IEnumerator _twoProc;
	private IEnumerator _threeProc;
	private IEnumerator _fourProc;
	private IEnumerator _fiveProc;

	public CookGuest[] _guests;
	List<int> _selectList = new List<int>();
	List<int> _randomList = new List<int>();
	private List<Vector3> _startPos;
	private List<Vector3> _endPos;

	protected override void Init() {
		_gameWinObj = transform.Find( "GameWin" ).gameObject;
		_animator = _gameWinObj.GetComponent<Animator>();
		_paramId = Animator.StringToHash( "ResultFlow" );
	}

	private void Start() {
		for( int i = 0; i < _guests.Length; i++ ) {
			// Draw depths step by 10 per guest: 10, 20, 30 and so on. Every guest starts hidden
			// and is shown only when picked.
			_guests[i].OrderDepth = 10 * ( i + 1 );
			_guests[i].SetGuestState( CookGuest.GuestState.None );
			_guests[i].gameObject.SetActive( false );
		}
	}

	public void StartGameWin() {
		_gameWinObj.SetActive( true );
		_animator.SetInteger( _paramId, 1 );
		_guestProc = GuestOnProc();
		StartCoroutine( _guestProc );
	}

	public void StopGameWin( bool forced = false ) {
		if( forced ) {
			_gameWinObj.SetActive( false );
		} else {
			StartCoroutine( GameWinStopProc() );
		}
	}

	IEnumerator GuestOnProc() {
		// Slot positions are computed once, on the first win, from CardManager's top UI transform.
		// The x values are -0.3, -0.15, 0, 0.15 and 0.3. Each slot starts 0.1 below that
		// transform's y and ends 0.0002 above it.
		if( _startPos == null ) {
			_startPos = new List<Vector3>();
			_endPos = new List<Vector3>();
			var x = -0.3f;
			for( int i = 0; i < 5; i++ ) {
				_startPos.Add( new Vector3( x, UnitySingleton<CardManager>.Instance.NewUITopPosTransform.position.y - 0.1f, 0.0f ) );
				_endPos.Add( new Vector3( x, UnitySingleton<CardManager>.Instance.NewUITopPosTransform.position.y + 0.0002f, 0.0f ) );
				x += 0.15f;
			}
		}
		_selectList.Clear();
		_randomList.Clear();
		// Drawing without replacement from all guest indices yields five distinct guests. This
		// needs at least five guests, because indexing an empty list throws.
		for( int i = 0; i < _guests.Length; i++ ) {
			_randomList.Add( i );
		}
		var index = 0;
		for( int i = 0; i < 5; i++ ) {
			index = UnityEngine.Random.Range( 0, _randomList.Count );
			_selectList.Add( _randomList[index] );
			_randomList.RemoveAt( index );
		}
		float fs = 0;
		// Each enumerator is stored before it is started, and each clears its own field when it
		// finishes.
		_oneProc = OneProc();
		_twoProc = TwoProc();
		_threeProc = ThreeProc();
		_fourProc = FourProc();
		_fiveProc = FiveProc();
		StartCoroutine( _oneProc );
		// Each wait lasts at least 0.1 s of frame time. This staggers the entries, and the fifth
		// starts with no wait after it.
		while( fs < 0.1f ) {
			fs += Time.deltaTime;
			yield return null;
		}
		fs = 0;
		StartCoroutine( _twoProc );
		while( fs < 0.1f ) {
			fs += Time.deltaTime;
			yield return null;
		}
		fs = 0;
		StartCoroutine( _threeProc );
		while( fs < 0.1f ) {
			fs += Time.deltaTime;
			yield return null;
		}
		fs = 0;
		StartCoroutine( _fourProc );
		while( fs < 0.1f ) {
			fs += Time.deltaTime;
			yield return null;
		}
		StartCoroutine( _fiveProc );
		_guestProc = null;
	}

	IEnumerator OneProc() {
		var fs = 0.0f;
		var speed = 5.0f;
		_guests[_selectList[0]].transCache.position = _startPos[0];
		_guests[_selectList[0]].gameObject.SetActive( true );
		while( fs < 1.0f ) {
			// speed starts at 5 and drops by 4 per second, so the guest slows as it rises. fs
			// reaches 1 after about 0.22 s, when speed is near 4.1.
			fs += Time.deltaTime * speed;
			speed -= Time.deltaTime * 4;
			_guests[_selectList[0]].transCache.position = Vector3.Lerp( _startPos[0], _endPos[0], fs );
			yield return null;
		}
		_guests[_selectList[0]].transCache.position = _endPos[0];
		_guests[_selectList[0]].SetAniState( CookGuest.AnimationState.Jump );
		_oneProc = null;
	}

	IEnumerator TwoProc() {
		var fs = 0.0f;
		var speed = 5.0f;
		_guests[_selectList[1]].transCache.position = _startPos[1];
		_guests[_selectList[1]].gameObject.SetActive( true );
		while( fs < 1.0f ) {
			fs += Time.deltaTime * speed;
			speed -= Time.deltaTime * 4;
			_guests[_selectList[1]].transCache.position = Vector3.Lerp( _startPos[1], _endPos[1], fs );
			yield return null;
		}
		_guests[_selectList[1]].transCache.position = _endPos[1];
		_guests[_selectList[1]].SetAniState( CookGuest.AnimationState.Jump );
		_twoProc = null;
	}

	IEnumerator ThreeProc() {
		var fs = 0.0f;
		var speed = 5.0f;
		_guests[_selectList[2]].transCache.position = _startPos[2];
		_guests[_selectList[2]].gameObject.SetActive( true );
		while( fs < 1.0f ) {
			fs += Time.deltaTime * speed;
			speed -= Time.deltaTime * 4;
			_guests[_selectList[2]].transCache.position = Vector3.Lerp( _startPos[2], _endPos[2], fs );
			yield return null;
		}
		_guests[_selectList[2]].transCache.position = _endPos[2];
		_guests[_selectList[2]].SetAniState( CookGuest.AnimationState.Jump );
		_threeProc = null;
	}

	IEnumerator FourProc() {
		var fs = 0.0f;
		var speed = 5.0f;
		_guests[_selectList[3]].transCache.position = _startPos[3];
		_guests[_selectList[3]].gameObject.SetActive( true );
		while( fs < 1.0f ) {
			fs += Time.deltaTime * speed;
			speed -= Time.deltaTime * 4;
			_guests[_selectList[3]].transCache.position = Vector3.Lerp( _startPos[3], _endPos[3], fs );
			yield return null;
		}
		_guests[_selectList[3]].transCache.position = _endPos[3];
		_guests[_selectList[3]].SetAniState( CookGuest.AnimationState.Jump );
		_fourProc = null;
	}

	IEnumerator FiveProc() {
		var fs = 0.0f;
		var speed = 5.0f;
		_guests[_selectList[4]].transCache.position = _startPos[4];
		_guests[_selectList[4]].gameObject.SetActive( true );
		while( fs < 1.0f ) {
			fs += Time.deltaTime * speed;
			speed -= Time.deltaTime * 4;
			_guests[_selectList[4]].transCache.position = Vector3.Lerp( _startPos[4], _endPos[4], fs );
			yield return null;
		}
		_guests[_selectList[4]].transCache.position = _endPos[4];
		_guests[_selectList[4]].SetAniState( CookGuest.AnimationState.Jump );
		_fiveProc = null;
	}

	IEnumerator GuestOffProc() {
		if( _guestProc != null ) {
			StopCoroutine( _guestProc );
			_guestProc = null;
		}
		if( _oneProc != null ) {
			StopCoroutine( _oneProc );
			_oneProc = null;
		}
		if( _twoProc != null ) {
			StopCoroutine( _twoProc );
			_oneProc = null;
		}
		if( _threeProc != null ) {
			StopCoroutine( _threeProc );
			_oneProc = null;
		}
		if( _fourProc != null ) {
			StopCoroutine( _fourProc );
			_oneProc = null;
		}
		if( _fiveProc != null ) {
			StopCoroutine( _fiveProc );
			_oneProc = null;
		}
		// Only the guests picked for this win were shown, so only those are hidden.
		for( int i = 0; i < _selectList.Count; i++ ) {
			_guests[_selectList[i]].gameObject.SetActive( false );
		}
		yield return null;
	}

	IEnumerator GameWinStopProc() {
		StartCoroutine( GuestOffProc() );
		_animator.SetInteger( _paramId, 2 );
		// The wait uses the length of the layer-0 state that is current right after the parameter
		// is set.
		AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo( 0 );
		float fs = 0.0f;
		while( fs < info.length ) {
			fs += Time.deltaTime;
			yield return null;
		}
		_gameWinObj.SetActive( false );
	}
}
