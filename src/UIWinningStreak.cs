/*
 * Shows and hides the wins-in-a-row panel. WinningObjInit caches the panel's child widgets and
 * registers a font-change callback; OnWinningStreakObj places the panel for the current game state
 * and fills its count, gauge and bonus from AppManager's streak data; OffWinningStreakObj hides it
 * at once or after the off animation. The running hide coroutine is kept in a field so that a new
 * show can cancel it.
 */
using UnityEngine;
using System.Collections;

public class UIWinningStreak : UnitySingleton<UIWinningStreak>
{
	private Transform _transform;
	private StageManager _stageManager;
	private GameObject _winningObj;
	private UILabel _winsInARowLabel;
	private Animation _ani;
	private UISlider _guage;
	private UILabel _guageLabel;
	private UILabel _guageBonusLabel;
	private UISprite _coinIconSpr;

	private string[] _aniName = { "WinsinaRowOn","WinsinaRowOff"};
	private Vector3[] _pos = { new Vector3(-230f,-500,0),
							   new Vector3(-230f,132,0),
							   new Vector3(-230f,-613,0)};

	/// <summary>
	/// Handle of the running hide coroutine, or null; cleared when it ends or is cancelled.
	/// </summary>
	IEnumerator _winningOffPorc = null;

	protected override void Init()
	{
	}

	/// <summary>
	/// Must run before OnWinningStreakObj or OffWinningStreakObj, which use the references cached
	/// here.
	/// </summary>
	public void WinningObjInit()
	{
		_stageManager = GameObject.Find("StageManager").GetComponent<StageManager>();
		_transform = transform;
		_winningObj = _transform.Find("Container/Bg").gameObject;
		_ani = _winningObj.GetComponent<Animation>();
		_winsInARowLabel = _winningObj.transform.Find("Label").GetComponent<UILabel>();
		_guage = _winningObj.transform.Find("Guage").GetComponent<UISlider>();
		_coinIconSpr = _guage.transform.Find("coin").GetComponent<UISprite>();
		_guageLabel =_guage.transform.Find("Label").GetComponent<UILabel>();
		_guageBonusLabel = _guage.transform.Find("Bonus").GetComponent<UILabel>();

		if (AppManager.Instance._isIphoneX)
		{
			_pos[0].y = -544;
		}

		AppManager.AddAppEventCallabck(FontChangeEventCallBack);
	}

	void FontChangeEventCallBack(AppEventType type)
	{
		if (type != AppEventType.FontChange)
		{
			return;
		}

		WINNINGSTREAK_DATA data = AppManager.Instance.GetWinningStreakPercent();
		_guageLabel.text = string.Format("{0:#,##0} {1}", data._nextStreak, DataManager.Instance.GetGameText("winsinarow_sub"));
	}

	public void OnWinningStreakObj()
	{
		if (CardManager.Instance._currentCardParentPos == CARD_PARENT_POS.DOWN)
			return;

		// A streak of 0 or 1 shows nothing; the panel appears from 2 wins.
		if (AppManager.Instance.UserPlay.winningStreak <= 1)
			return;

		if (UICookingTower.Instance.IsExistNextRestaurant)
		{
			_coinIconSpr.enabled = true;
		}
		else
		{
			_coinIconSpr.enabled = false;
		}

		// Stops a pending hide so it cannot deactivate the panel that is about to be shown.
		if (_winningOffPorc != null)
		{
			StopCoroutine(_winningOffPorc);
			_winningOffPorc = null;
		}

		// GAMEPLAY and LOBBY follow the bottom UI anchor in world space, RESULT uses a fixed local
		// position, and any other state keeps the last position.
		switch ((GAME_STATUS)_stageManager.CurrentState)
		{
			case GAME_STATUS.GAMEPLAY:
			case GAME_STATUS.LOBBY:
				_transform.position = BotUI.Instance._winningStreakAnchor.position;
				break;
			case GAME_STATUS.RESULT:
				_transform.localPosition = _pos[1];
				break;
		}

		WINNINGSTREAK_DATA data = AppManager.Instance.GetWinningStreakPercent();

		_winningObj.SetActive(true);
		_ani.Play(_aniName[0]);

		// The #,##0 pattern groups thousands and drops decimals, so 1234 becomes 1,234 and a bonus
		// of 12.4 shows as +12%.
		_winsInARowLabel.text = string.Format("{0:#,##0}", data._currentStreak);
		_guageLabel.text = string.Format("{0:#,##0} {1}", data._nextStreak, DataManager.Instance.GetGameText("winsinarow_sub"));
		_guageBonusLabel.text = string.Format("+{0:#,##0}%", data._nextPercent);
		_guage.value = data._amount;
	}

	public void OffWinningStreakObj(bool now = false)
	{
		if (_winningObj.activeSelf == false)
			return;

		if (now)
			_winningObj.SetActive(false);
		else
		{
			_winningOffPorc = WinningOffProc();
			StartCoroutine(_winningOffPorc);
		}
	}

	/// <summary>
	/// Polls once per frame until the off clip finishes, then deactivates the panel and clears the
	/// handle.
	/// </summary>
	IEnumerator WinningOffProc()
	{
		_ani.Play(_aniName[1]);

		while (_ani.isPlaying)
			yield return null;

		_winningObj.SetActive(false);
		_winningOffPorc = null;
	}

	void OnDestroy()
	{
		AppManager.RemoveAppEventCallback(FontChangeEventCallBack);
	}
}
