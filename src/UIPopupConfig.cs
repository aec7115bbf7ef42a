/*
 * Drives a settings popup whose controls write options on the AppManager singleton's UserOption.
 * Each control has a Check or Refresh method that recolours its sprites from that option. OnAwake
 * resolves every widget by child path and runs all of these once to show the stored state. Click
 * handlers change an option, usually save it with UserInfoSave, and then re-run the matching Check
 * method. A Save click leads to a follow-up data-sync or platform popup.
 */
using UnityEngine;
using System;

public class UIPopupConfig : UIPopupBase
{
	private UISprite _bgmSpr;
	private UISprite _effectSpr;
	private UISprite _bgmBtnSpr;
	private UISprite _effectBtnSpr;
	private UISprite _localNotiBtnSpr;
	UISprite _cardPosLeft = null;
	UISprite _cardPosRight = null;
	UISprite _oneCardGameMode = null;
	UISprite _threeCardGameMode = null;
	
	UILabel _languageLabel = null;
	UILabel _facebookId = null;
	UILabel _version = null;

	/// <summary>
	/// Index 0 colours a sound icon whose option is on (white) and index 1 one that is off (gray,
	/// 155 per channel).
	/// </summary>
	Color[] _soundColor = new Color[] { Color.white, new Color(155.0f / 255.0f, 155.0f / 255.0f, 155.0f / 255.0f) };
	
	/// <summary>
	/// Shared by every toggle and choice in the popup, not just sound: index 0 marks the active or
	/// on state and index 1 the inactive or off state.
	/// </summary>
	Color[] _soundBtnColor = new Color[] { new Color(166.0f / 255.0f, 215.0f / 255.0f, 2.0f / 255.0f), new Color(54.0f / 255.0f, 54.0f / 255.0f, 54.0f / 255.0f) };

	static PopupMessage adr;
	static PopupMessage adt;
	protected override void OnAwake()
	{
		base.OnAwake();

		// Each Find path must match the prefab's hierarchy; a missing child makes GetComponent
		// throw here and leaves the popup unusable.
		_bgmBtnSpr = transform.Find("Bg/Bgm").GetComponent<UISprite>();
		_bgmSpr = _bgmBtnSpr.transform.Find("Sprite").GetComponent<UISprite>();

		_effectBtnSpr = transform.Find("Bg/Effect").GetComponent<UISprite>();
		_effectSpr = _effectBtnSpr.transform.Find("Sprite").GetComponent<UISprite>();

		_localNotiBtnSpr = transform.Find("Bg/LocalNoti").GetComponent<UISprite>();

		_cardPosLeft = transform.Find("Bg/CardPos/Left").GetComponent<UISprite>();
		_cardPosRight = transform.Find("Bg/CardPos/Right").GetComponent<UISprite>();
		_oneCardGameMode = transform.Find("Bg/GameMode/Left").GetComponent<UISprite>();
		_threeCardGameMode = transform.Find("Bg/GameMode/Right").GetComponent<UISprite>();

		_languageLabel = transform.Find("Bg/Language/Label").GetComponent<UILabel>();
		_facebookId = transform.Find("Bg/FacebookId/ID").GetComponent<UILabel>();
		_version = transform.Find("Bg/Version").GetComponent<UILabel>();
		
		// The version label is filled from a fixed string, not read from the build.
		_version.text = string.Format("v{0}", "1.0.3");
		
		CheckCardPos();

		CheckSoundIcon();
		RefreshFacebookId();
		CheckLanguageLabel();
		CheckLocalNoti();
		CheckGameModeSpr();
	}

	protected override void OnDestoryPopup()
	{
		// OnClickSave sends UIPopupMsg.Custom, so only a Save close reaches OpenPlatformDataSync;
		// Close and any other message do nothing here.
		switch(popupParam.msg)
		{
		case UIPopupMsg.Custom:
			OpenPlatformDataSync();
			break;
		default:
			break;
		}
	}

	void CheckLocalNoti()
	{
		// The local notification toggle reuses the shared button colours, so it looks like the
		// sound buttons.
		if (UnitySingleton<AppManager>.Instance.UserOption.isLocalNotiOn)
		{
			_localNotiBtnSpr.color = _soundBtnColor[0];
		}
		else
		{
			_localNotiBtnSpr.color = _soundBtnColor[1];
		}
	}

	void CheckLanguageLabel()
	{
		// The label text comes from the game text table under the key "language", so it shows the
		// name in the current language. The card-position colours are then reapplied.
		_languageLabel.text = UnitySingleton<DataManager>.Instance.GetGameText("language");
		CheckCardPos();
	}

	void RefreshFacebookId()
	{
		// When not logged in, the label is cleared rather than showing an old ID.
		if (UnitySingleton<FacebookManager>.Instance._isFacebookLogedIn)
		{
			_facebookId.text = string.Format("{0}", UnitySingleton<FacebookManager>.Instance._userId);
		}
		else
		{
			_facebookId.text = string.Empty;
		}
	}

	void CheckCardPos()
	{
		// No default case: a card_pos other than Left or Right leaves both sprites at their
		// previous colours.
		switch (UnitySingleton<AppManager>.Instance.UserOption.card_pos)
		{
		case CardPos.Left:
			_cardPosLeft.color = _soundBtnColor[0];
			_cardPosRight.color = _soundBtnColor[1];
			break;
		case CardPos.Right:
			_cardPosLeft.color = _soundBtnColor[1];
			_cardPosRight.color = _soundBtnColor[0];
			break;
		}
	}

	void CheckSoundIcon()
	{
		if(UnitySingleton<AppManager>.Instance.UserOption.bgm)
		{
			_bgmSpr.color = _soundColor[0];
			_bgmBtnSpr.color = _soundBtnColor[0];
		}
		else
		{
			_bgmSpr.color = _soundColor[1];
			_bgmBtnSpr.color = _soundBtnColor[1];
		}


		if(UnitySingleton<AppManager>.Instance.UserOption.effect)
		{
			_effectSpr.color = _soundColor[0];
			_effectBtnSpr.color = _soundBtnColor[0];
		}
		else
		{
			_effectSpr.color = _soundColor[1];
			_effectBtnSpr.color = _soundBtnColor[1];
		}

		// Runs after every sound toggle, so the on-screen icon state and the applied volume come
		// from the same UserOption values.
		UnitySingleton<AppManager>.Instance.SetUserSoundVolume();
	}

	public void OnClickLocalNoti()
	{
		// The assignment inside the argument flips the stored flag and passes the new value. For
		// example, true becomes false, SetLocalNoti(false) is called, and then the flag is saved.
		UnitySingleton<AppManager>.Instance.SetLocalNoti(UnitySingleton<AppManager>.Instance.UserOption.isLocalNotiOn = !UnitySingleton<AppManager>.Instance.UserOption.isLocalNotiOn);
		UnitySingleton<AppManager>.Instance.UserInfoSave();
		CheckLocalNoti();
	}

	public void OnClickBgm()
	{
		// SwitchBgm changes the option in AppManager, so CheckSoundIcon must run after it to read
		// the new value.
		UnitySingleton<AppManager>.Instance.SwitchBgm();
		UnitySingleton<AppManager>.Instance.UserInfoSave();

		CheckSoundIcon();
	}

	public void OnClickEffect()
	{
		UnitySingleton<AppManager>.Instance.SwitchEffect();
		UnitySingleton<AppManager>.Instance.UserInfoSave();
		CheckSoundIcon();
	}
	
	public void OnClickCardPosLeft()
	{
		// The option is saved before CardManager.SwitchCardPos is called, and the button colours
		// are refreshed last from the stored value.
		UnitySingleton<AppManager>.Instance.SetCardPos(CardPos.Left);
		UnitySingleton<AppManager>.Instance.UserInfoSave();
		UnitySingleton<CardManager>.Instance.SwitchCardPos();
		CheckCardPos();
	}
	
	public void OnClickCardPosRight()
	{
		UnitySingleton<AppManager>.Instance.SetCardPos(CardPos.Right);
		UnitySingleton<AppManager>.Instance.UserInfoSave();
		UnitySingleton<CardManager>.Instance.SwitchCardPos();
		CheckCardPos();
	}

	public void OnClickOneCardGameMode()
	{
		// Unlike the card-position handlers, this notifies only AppManager; the popup just
		// recolours its two mode buttons.
		UnitySingleton<AppManager>.Instance.SwitchGameMode(GameMode.One);
		UnitySingleton<AppManager>.Instance.UserInfoSave();
		CheckGameModeSpr();
	}
	
	public void OnClickThreeCardGameMode()
	{
		UnitySingleton<AppManager>.Instance.SwitchGameMode(GameMode.Three);
		UnitySingleton<AppManager>.Instance.UserInfoSave();
		CheckGameModeSpr();
	}

	public void CheckGameModeSpr()
	{
		// As with card position, a mode other than One or Three leaves both sprites unchanged.
		switch (UnitySingleton<AppManager>.Instance.UserOption.game_mode)
		{
		case GameMode.One:
			_oneCardGameMode.color = _soundBtnColor[0];
			_threeCardGameMode.color = _soundBtnColor[1];
			break;
		case GameMode.Three:
			_oneCardGameMode.color = _soundBtnColor[1];
			_threeCardGameMode.color = _soundBtnColor[0];
			break;
		}
	}

	public void OnClickRightLanguage()
	{
		// Steps forward through a fixed cycle: ENG, KOR, JPN, CHI, TAI, RUS, SPA, GER, then back
		// to ENG. Both the saved option and the static AppManager.Language are set, so the two
		// stay equal. A language outside these eight matches no case and is left as it is.
		switch(UnitySingleton<AppManager>.Instance.UserOption.language )
		{
		case AppLanguage.ENG:
			UnitySingleton<AppManager>.Instance.UserOption.language = AppLanguage.KOR;
			AppManager.Language = AppLanguage.KOR;
			break;
		case AppLanguage.KOR:
			UnitySingleton<AppManager>.Instance.UserOption.language = AppLanguage.JPN;
			AppManager.Language = AppLanguage.JPN;
			break;
		case AppLanguage.JPN:
			UnitySingleton<AppManager>.Instance.UserOption.language = AppLanguage.CHI;
			AppManager.Language = AppLanguage.CHI;
			break;
		case AppLanguage.CHI:
			UnitySingleton<AppManager>.Instance.UserOption.language = AppLanguage.TAI;
			AppManager.Language = AppLanguage.TAI;
			break;
		case AppLanguage.TAI:
			UnitySingleton<AppManager>.Instance.UserOption.language = AppLanguage.RUS;
			AppManager.Language = AppLanguage.RUS;
			break;
		case AppLanguage.RUS:
			UnitySingleton<AppManager>.Instance.UserOption.language = AppLanguage.SPA;
			AppManager.Language = AppLanguage.SPA;
			break;
			
		case AppLanguage.SPA:
			UnitySingleton<AppManager>.Instance.UserOption.language = AppLanguage.GER;
			AppManager.Language = AppLanguage.GER;
			break;
			
		case AppLanguage.GER:
			UnitySingleton<AppManager>.Instance.UserOption.language = AppLanguage.ENG;
			AppManager.Language = AppLanguage.ENG;
			break;
			
		}
		// The language is not saved here. It reaches storage through UserInfoSave on Close, Save or a
		// later toggle.
		CheckLanguageLabel();
		// The top bar's star and coin displays are re-initialised after the language changes.
		UnitySingleton<TopUI>.Instance.InitStar();
		UnitySingleton<TopUI>.Instance.InitCoin();
	}

	public void OnClickLeftLanguage()
	{
		// Mirror of OnClickRightLanguage that walks the same cycle backwards; ENG wraps round to
		// GER.
		switch(UnitySingleton<AppManager>.Instance.UserOption.language )
		{
		case AppLanguage.ENG:
			UnitySingleton<AppManager>.Instance.UserOption.language = AppLanguage.GER;
			AppManager.Language = AppLanguage.GER;
			break;
		case AppLanguage.KOR:
			UnitySingleton<AppManager>.Instance.UserOption.language = AppLanguage.ENG;
			AppManager.Language = AppLanguage.ENG;
			break;
		case AppLanguage.JPN:
			UnitySingleton<AppManager>.Instance.UserOption.language = AppLanguage.KOR;
			AppManager.Language = AppLanguage.KOR;
			break;
		case AppLanguage.CHI:
			UnitySingleton<AppManager>.Instance.UserOption.language = AppLanguage.JPN;
			AppManager.Language = AppLanguage.JPN;
			break;
		case AppLanguage.TAI:
			UnitySingleton<AppManager>.Instance.UserOption.language = AppLanguage.CHI;
			AppManager.Language = AppLanguage.CHI;
			break;
		case AppLanguage.RUS:
			UnitySingleton<AppManager>.Instance.UserOption.language = AppLanguage.TAI;
			AppManager.Language = AppLanguage.TAI;
			break;
		case AppLanguage.SPA:
			UnitySingleton<AppManager>.Instance.UserOption.language = AppLanguage.RUS;
			AppManager.Language = AppLanguage.RUS;
			break;
		case AppLanguage.GER:
			UnitySingleton<AppManager>.Instance.UserOption.language = AppLanguage.SPA;
			AppManager.Language = AppLanguage.SPA;
			break;

		}
		// As in the forward handler, nothing is saved here.
		CheckLanguageLabel();
		UnitySingleton<TopUI>.Instance.InitStar();
		UnitySingleton<TopUI>.Instance.InitCoin();
	}

	public void OnClickClose()
	{
		// Saving before OnPopupCancel keeps options that were changed without their own save, such
		// as the language.
		UnitySingleton<AppManager>.Instance.UserInfoSave();
		OnPopupCancel();
	}

	public void OnClickSave()
	{
		UnitySingleton<AppManager>.Instance.UserInfoSave();
		// The Custom message with value 1 is the one OnDestoryPopup checks for to open the
		// data-sync flow.
		OnMessageParam(UIPopupMsg.Custom, 1, null);
	}

	void OpenPlatformDataSync()
	{
		// Shows the data-sync popup if AppManager reports a data-sync platform in use, and
		// otherwise the platform popup. Either one pops itself when it sends its popup message.
		if(UnitySingleton<AppManager>.Instance.IsDataSyncPlatformUsed()){
			UIPopupBase datasyncPopup = UIPopupBase.Push("ui_popup_datasync");
			datasyncPopup.onPopupMessage = new PopupMessage((UIPopupBase popupBase)=> {
				UIPopupBase.Pop(popupBase);
			});
		}
		else{
			UIPopupBase platformPopup = UIPopupBase.Push("ui_popup_platform");
			platformPopup.onPopupMessage = new PopupMessage((UIPopupBase popupBase)=> {
				UIPopupBase.Pop(popupBase);
			});
		}
	}

	public void OnClickStickyGame(){
		// The page address is read from a field on FirebaseDatabaseManager at click time, so it
		// follows whatever value that manager holds then.
		Application.OpenURL(UnitySingleton<FirebaseDatabaseManager>.Instance._stickyHandsPage);
	}
}
