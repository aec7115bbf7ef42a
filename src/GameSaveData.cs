/*
 * Captures the running card game into a serializable snapshot and stores it under one encrypted
 * player-prefs key. SaveGamePlayData reads the CardManager singleton, the StageManager found by
 * name and the user options. It turns each card reference into that card's _index, using -1 or
 * CARD_LINE.NONE for missing links. It then serializes the whole object with ConvertData and
 * stores the result. LoadGamePlayData returns a new deserialized instance, or null when no save
 * exists; it does not fill this one. DeleteData removes the key if present.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameSaveData {
	/// <summary>
	/// The capacities 52 and 24 only presize the lists; they set no limit on length.
	/// </summary>
	public List<SAVE_CARD_INFO> _wholeCardInfo = new List<SAVE_CARD_INFO>( 52 );
	public List<int> _appearCardList = new List<int>( 24 );
	public List<int> _upCardBaseList = new List<int>( 52 );
	public List<int> _cardBaseList = new List<int>( 52 );
	public List<MOVE_INFO> _moveInfoStack = new List<MOVE_INFO>();
	public List<int>[] _lineCardList;
	public List<int>[] _resultCardList;
	public List<int> _isMoveOneMoreCard = new List<int>();
	public List<int> _appear3Card = new List<int>();
	public List<RETRY_INFO> _retryData = new List<RETRY_INFO>();
	public bool _gameClear;
	public bool _canAutoCheckClick;
	public bool _canAppearCard;
	public int _appearThreeCardCount;					// 3장 등장하고 몇번째 이동인지 확인
	public int _canUndoCount;
	public int _autoCompleteCount;
	public int _currentAppearIndex;
	public int _currentClickCardIndex;
	public int _appear1Card;							// 적성 등장
	public int _appear2Card;							// 적성 직전 등장
	public int _coin;
	public float _gameTime;
	public GameMode _gameKind;
	public int[] _cardLineCount;
	/// <summary>
	/// A const is not an instance field, so the key name is not part of the serialized data.
	/// </summary>
	private const string _saveFileName = "SAVED_GAME_DATA";
	public bool _isBalloonOn;
	public float _balloonDelay;
	public bool[] _botBaseCollider;
	public int _clickShuffleCount;
	public int _moveCount;
	public int _comboRunCount;
	public int _combo;
	public int _comboStar;

	public GameSaveData() {
	}

	public void SaveGamePlayData() {
		var LIST = UnitySingleton<CardManager>.Instance.WholeCardList;
		SAVE_CARD_INFO cardInfo = new SAVE_CARD_INFO();
		CCard card = null;
		_wholeCardInfo.Clear();
		_retryData = UnitySingleton<CardManager>.Instance.RetryCardInfo;
		for( int i = 0; i < LIST.Count; i++ ) {
			card = LIST[i];
			cardInfo._index = card._index;
			cardInfo._isActive = card._isActive;
			cardInfo._isActiveCard = card._isActiveCard;
			cardInfo._cardNum = card._cardNum;
			cardInfo._depth = card._depth;
			cardInfo._preDepth = card._preDepth;
			cardInfo._line = card._cardLine;
			// Card links are saved as the linked card's _index, or -1 when there is no parent. A
			// loader must rebuild references from these indices.
			if( null != card._parentCard ) {
				cardInfo._parentCardIndex = card._parentCard._index;
			} else {
				cardInfo._parentCardIndex = -1;
			}
			// A missing base or result position is saved as CARD_LINE.NONE instead of a line.
			if( null != card._cardBasePos ) {
				cardInfo._basePosLine = card._cardBasePos._cardLine;
			} else {
				cardInfo._basePosLine = CARD_LINE.NONE;
			}
			if( null != card._cardResultPos ) {
				cardInfo._resultPosLine = card._cardResultPos._cardLine;
			} else {
				cardInfo._resultPosLine = CARD_LINE.NONE;
			}
			cardInfo._poolName = card._poolName;
			cardInfo._status = card._status;
			cardInfo._position = card._position;
			_wholeCardInfo.Add( cardInfo );
		}

		var appearList = UnitySingleton<CardManager>.Instance.AppearCardList;
		_appearCardList.Clear();
		for( int i = 0; i < appearList.Count; i++ ) {
			_appearCardList.Add( appearList[i]._index );
		}

		var UpbaseList = UnitySingleton<CardManager>.Instance.UpCardBaseList;
		_upCardBaseList.Clear();
		for( int i = 0; i < UpbaseList.Count; i++ ) {
			_upCardBaseList.Add( UpbaseList[i]._index );
		}

		var baseList = UnitySingleton<CardManager>.Instance.CardBaseList;
		_cardBaseList.Clear();
		for( int i = 0; i < baseList.Count; i++ ) {
			_cardBaseList.Add( baseList[i]._index );
		}

		// The array is walked from last to first, so the saved list holds the reverse of ToArray's
		// order. For a Stack, ToArray starts at the top: with moves A, B, C pushed in that order,
		// ToArray gives C,B,A and the saved list becomes A,B,C. Pushing the saved list in order
		// would rebuild the same stack.
		var moveList = UnitySingleton<CardManager>.Instance.MoveInfoStack.ToArray();
		_moveInfoStack.Clear();
		for( int i = moveList.Length - 1; i >= 0; i-- ) {
			_moveInfoStack.Add( moveList[i] );
		}

		if( null != UnitySingleton<CardManager>.Instance._appear1Card ) {
			_appear1Card = UnitySingleton<CardManager>.Instance._appear1Card._index;
		} else {
			_appear1Card = -1;
		}
		if( null != UnitySingleton<CardManager>.Instance._appear2Card ) {
			_appear2Card = UnitySingleton<CardManager>.Instance._appear2Card._index;
		} else {
			_appear2Card = -1;
		}
		_appear3Card.Clear();
		// The same reversal is applied here, so the stored indices run from the last array element
		// to the first.
		var list = UnitySingleton<CardManager>.Instance.Appear3Card.ToArray();
		for( int i = list.Length - 1; i >= 0; i-- ) {
			_appear3Card.Add( list[i]._index );
		}

		var lineCardList = UnitySingleton<CardManager>.Instance.LineCardList;
		// Each line keeps its cards' indices in their list order. The outer array length follows
		// LineCardList, so the saved shape matches the live layout.
		_lineCardList = new List<int>[lineCardList.Length];
		for( int i = 0; i < lineCardList.Length; i++ ) {
			_lineCardList[i] = new List<int>();
			for( int j = 0; j < lineCardList[i].Count; j++ ) {
				_lineCardList[i].Add( lineCardList[i][j]._index );
			}
		}

		lineCardList = UnitySingleton<CardManager>.Instance.ResultCardList;
		_resultCardList = new List<int>[lineCardList.Length];
		for( int i = 0; i < lineCardList.Length; i++ ) {
			_resultCardList[i] = new List<int>();
			for( int j = 0; j < lineCardList[i].Count; j++ ) {
				_resultCardList[i].Add( lineCardList[i][j]._index );
			}
		}

		_cardLineCount = UnitySingleton<CardManager>.Instance.CardLineCount;
		_gameClear = UnitySingleton<CardManager>.Instance._gameClear;
		_canAutoCheckClick = UnitySingleton<CardManager>.Instance._canAutoCheckClick;
		_canAppearCard = UnitySingleton<CardManager>.Instance._canAppearCard;
		_appearThreeCardCount = UnitySingleton<CardManager>.Instance._appearThreeCardCount;
		_canUndoCount = UnitySingleton<CardManager>.Instance._canUndoCount;
		_autoCompleteCount = UnitySingleton<CardManager>.Instance._autoCompleteCount;
		_currentAppearIndex = UnitySingleton<CardManager>.Instance._currentAppearIndex;
		_currentClickCardIndex = UnitySingleton<CardManager>.Instance._currentClickCardIndex;
		// GameObject.Find returns null when no active object has this name, and the GetComponent
		// call then throws. Saving therefore needs the StageManager object present and active.
		StageManager stage = GameObject.Find( "StageManager" ).GetComponent<StageManager>();
		_coin = stage._coin;
		_gameTime = stage._gameTime;
		_gameKind = UnitySingleton<AppManager>.Instance.UserOption.game_mode;
		_isMoveOneMoreCard = UnitySingleton<CardManager>.Instance.IsMoveOneMoreCard;
		// One flag per bottom base records whether its collider was enabled.
		_botBaseCollider = new bool[UnitySingleton<CardManager>.Instance._botBase.Length];
		for( int i = 0; i < _botBaseCollider.Length; i++ ) {
			_botBaseCollider[i] = UnitySingleton<CardManager>.Instance._botBase[i].GetColliderEnable;
		}
		_clickShuffleCount = UnitySingleton<CardManager>.Instance._clickShuffleCount;
		_moveCount = UnitySingleton<CardManager>.Instance._moveCount;
		_combo = stage._combo;
		_comboStar = stage._comboStar;
		_comboRunCount = stage._comboRun;
		// Serialization runs only after every field above is filled, so the stored string holds
		// this full snapshot.
		var data = ConvertData.SaveData( this );
		EncryptedPlayerPrefs.SetString( _saveFileName, data );
	}

	public GameSaveData LoadGamePlayData() {
		// When nothing has been saved, this returns null and callers must check for it.
		if( !EncryptedPlayerPrefs.HasKey( _saveFileName ) ) {
			return null;
		}
		var data = EncryptedPlayerPrefs.GetString( _saveFileName );
		return (GameSaveData)ConvertData.LoadData( data );
	}

	public void DeleteData() {
		if( EncryptedPlayerPrefs.HasKey( _saveFileName ) ) {
			EncryptedPlayerPrefs.DeleteKey( _saveFileName );
		}
	}
}
