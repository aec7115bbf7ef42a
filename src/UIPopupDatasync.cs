/*
 * Shows a popup that compares the player's local progress (latest stage, coins, stars) with a copy
 * fetched from the server for the linked platform account, and lets the player push local data up
 * or pull server data down. OnAwake caches the label, sprite and button references and wires the
 * click handlers. OnStart reads the sync platform and ID from the user system, draws local data
 * with RefreshData and then starts the download. The download and upload callbacks store the reply
 * in serverUserInfo and is_download and redraw, so the Load button stays disabled until a server
 * copy exists. Closing through the platform button opens the platform popup; any other close opens
 * the config popup.
 */
using UnityEngine;

public class UIPopupDatasync : UIPopupBase
{
	Transform cacheTrans;
	Transform _serverTransform;
	UILabel _serverStage;
	UILabel _serverCoin;
	UILabel _serverStar;

	Transform _localTransform;
	UILabel _localStage;
	UILabel _localCoin;
	UILabel _localStar;

	UISprite _btnSave;
	UISprite _IconSave;
	/// <summary>
	/// The original button tints are kept here so that RefreshData can restore a button after it
	/// has been greyed out.
	/// </summary>
	Color _btnSaveColor;
	UISprite _btnLoad;
	UISprite _IconLoad;
	Color _btnLoadColor;
	UILabel _PlatformID;


	AppManager appManager = null;
	DataManager dataManager = null;
	/// <summary>
	/// PlatformType and PlatformUserID are copied from UserSystem in OnStart. When UserSystem is
	/// null the ID stays null, so FtpDownloadUserData shows the failure popup.
	/// </summary>
	PLATFORM_KIND PlatformType;
	bool IsPlatformLogin;
	string PlatformUserID;
	/// <summary>
	/// Set to true only after a successful download or upload; OnClickLoad will not act until it is
	/// set.
	/// </summary>
	bool is_download;

	/// <summary>
	/// Stays null until the server replies. While it is null, Load is disabled and the server
	/// column shows the "notserverdata" text with zero coins and stars.
	/// </summary>
	UserInfoData serverUserInfo;


	/// <summary>
	/// 초기화
	/// </summary>
	protected override void OnAwake ()
	{
		base.OnAwake();

		// Init
		appManager = UnitySingleton<AppManager>.Instance;
		dataManager = UnitySingleton<DataManager>.Instance;

		// Init
		cacheTrans = transform;
		// These paths must match the prefab hierarchy. If Find returns null, the chained Find or
		// GetComponent call throws a NullReferenceException.
		_serverTransform = cacheTrans.Find("Bg/Server");
		_serverStage = _serverTransform.Find("Stage").GetComponent<UILabel>();
		_serverCoin = _serverTransform.Find("Coin").GetComponent<UILabel>();
		_serverStar = _serverTransform.Find("Star").GetComponent<UILabel>();

		_localTransform = cacheTrans.Find("Bg/Local");
		_localStage = _localTransform.Find("Stage").GetComponent<UILabel>();
		_localCoin = _localTransform.Find("Coin").GetComponent<UILabel>();
		_localStar = _localTransform.Find("Star").GetComponent<UILabel>();
		_PlatformID = cacheTrans.Find("Bg/PlatformID").GetComponent<UILabel>();

		_btnSave = cacheTrans.Find("Bg/btn_save").GetComponent<UISprite>();
		_btnLoad = cacheTrans.Find("Bg/btn_load").GetComponent<UISprite>();

		_IconSave = cacheTrans.Find("Bg/btn_save/icon").GetComponent<UISprite>();
		_IconLoad = cacheTrans.Find("Bg/btn_load/icon").GetComponent<UISprite>();
		// The colors are read here, before RefreshData can grey either button.
		_btnSaveColor = _btnSave.color;
		_btnLoadColor = _btnLoad.color;

		UIButtonEvent.Get(_btnSave.gameObject).onClick = OnClickSave;
		UIButtonEvent.Get(_btnLoad.gameObject).onClick = OnClickLoad;

		// Button
		UIButtonEvent.Get(cacheTrans.Find("Bg/btn_platform").gameObject).onClick = OnClickPlatform;
		UIButtonEvent.Get(cacheTrans.Find("Bg/btn_close").gameObject).onClick = OnClickClose;
	}

	protected override void OnStart ()
	{
		if(appManager.UserSystem != null)
		{
			PlatformType = appManager.UserSystem.syncPlatform;
			PlatformUserID = appManager.UserSystem.syncID;
		}
	
		// Local values appear at once. The server column shows its placeholder because
		// serverUserInfo is still null until the download callback redraws.
		RefreshData();

		FtpDownloadUserData();
	}

	public override void OnCloseComplete()
	{
		// The message is Custom only when OnClickPlatform started the close through
		// OnMessageParam. Ok and Cancel closes open the config popup instead.
		if(popupParam.msg == UIPopupMsg.Custom)
		{
			OpenPlatformPopup();
		}
		else
		{
			OpenConfigPopup();
		}
	}

	/// <summary>
	/// 화면 갱신
	/// </summary>
	void RefreshData()
	{
		// For example, with a comma group separator {0:#,##0} turns 1234567 into "1,234,567", and
		// 0 into "0".
		_localStage.text = GetFinalStageName(appManager.UserCook);
		_localCoin.text = string.Format("{0:#,##0}",appManager.UserItem.coin);
		_localStar.text = string.Format("{0:#,##0}",appManager.UserItem.star);



		// Any platform value other than the two checked here, including no platform, falls through
		// to the third icon.
		if(PlatformType == PLATFORM_KIND.GoogleGames)
		{
			_IconSave.spriteName = "icon_google";
			_IconLoad.spriteName = "icon_google";
		}
		else if(PlatformType == PLATFORM_KIND.GameCenter)
		{
			_IconSave.spriteName = "icon_gamecenter";
			_IconLoad.spriteName = "icon_gamecenter";
		}
		else
		{
			_IconSave.spriteName = "facebookicon";
			_IconLoad.spriteName = "facebookicon";
		}
		_IconSave.MakePixelPerfect();
		_IconLoad.MakePixelPerfect();

		// With an ID, the ID label is filled in. Without one, Save is greyed and its collider is
		// disabled so taps do not reach it. The Load state set here is always overwritten by the
		// serverUserInfo block below.
		if(string.IsNullOrEmpty(PlatformUserID) == false)
		{
			_PlatformID.text = string.Format("ID : {0}", PlatformUserID);
			_btnLoad.color = _btnSaveColor;
			_btnLoad.GetComponent<BoxCollider2D>().enabled = true;
		}
		else
		{
			_PlatformID.text = string.Empty;
			_btnSave.color = Color.gray;
			_btnSave.GetComponent<BoxCollider2D>().enabled = false;
		}
		
		// This block runs last, so it has the final say on whether Load is usable.
		if(serverUserInfo == null)
		{
			_btnLoad.color = Color.gray;
			_btnLoad.GetComponent<BoxCollider2D>().enabled = false;

			_serverStage.text = dataManager.GetGameText("notserverdata");
			_serverCoin.text = string.Format("{0:#,##0}", 0);
			_serverStar.text = string.Format("{0:#,##0}", 0);
		}
		else
		{
			_btnLoad.color = _btnLoadColor;
			_btnLoad.GetComponent<BoxCollider2D>().enabled = true;

			_serverStage.text = GetFinalStageName(serverUserInfo.cookData);
			_serverCoin.text = string.Format("{0:#,##0}", serverUserInfo.item.coin);
			_serverStar.text = string.Format("{0:#,##0}", serverUserInfo.item.star);
		}	
	}

	/// <summary>
	/// 마지막 스테이지 이름 
	/// </summary>
	/// <returns>The final stage name.</returns>
	/// <param name="cook_data">User cook.</param>
	string GetFinalStageName(UserCookData cook_data)
	{
		// Returns an empty string when cook_data is null or no menu is found.
		string final_stage_name = string.Empty;
		if(cook_data != null)
		{
			ExportCookMenu playing_menu = GetLastPlayMenuData(cook_data);
			if(playing_menu != null)
			{
				ExportCookStore store_data = dataManager.GetCookStoreById(playing_menu.sid);
				// Both indices are shown 1-based. If FindIndex misses, it returns -1, which
				// becomes 0. For example, the third store "A" with its second menu "B" gives "3.A
				// / 2.B".
				int store_index = dataManager.GetCookStoreIndexById(store_data.sid) + 1;
				int menu_index = store_data.menuDataList.FindIndex(a => a.mid == playing_menu.mid) + 1;
				final_stage_name = string.Format("{0}.{1} / {2}.{3}", store_index, store_data.Name, menu_index, playing_menu.Name);
			}
		}
		return final_stage_name;
	}

	ExportCookMenu GetLastPlayMenuData(UserCookData cookData)
	{
		// Stays 0 when clearMenu is null or empty, or when no key is above 0.
		int clear_menu_id = 0;

		if(cookData != null && cookData.clearMenu != null)
		{
			foreach(var raw in cookData.clearMenu)
			{
				// Keeps the largest key. For keys {101, 105, 103} the result is 105.
				if(clear_menu_id < raw.Key)
				{
					clear_menu_id = raw.Key;
				}
			}
		}


		ExportCookMenu finish_menu = dataManager.GetCookMenuById(clear_menu_id);

		// 처음 시작마다
		if(finish_menu == null)
		{
			return dataManager.GetCookMenuListAll()[0];
		}


		// 마지막 클리어 데이타 NEXT로 반환
		ExportCookMenu UpdateMenu = finish_menu.Next;
		if(UpdateMenu != null)
		{
			return UpdateMenu;
		}

		// 모두 클리어 합니다.
		return finish_menu; 
	}

	/// <summary>
	/// 게임 서버에 저장하기
	/// </summary>
	public void OnClickSave()
	{
		PlaySoundBtnClick();

		// The upload runs only if the player confirms. The confirm popup is popped before the
		// upload starts.
		UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.OkCancel);
		popup.PopupTitle = null;
		popup.PopupText = dataManager.GetGameText("local_to_server");
		popup.onPopupMessage = (popupBase) =>
		{
			UIPopupBase.Pop(popupBase);
			if(popupBase.popupParam.msg == UIPopupMsg.Ok)
			{
				FtpUploadUserData();
			}
		};
	}

	/// <summary>
	/// 게임 서버에서 불러오기
	/// </summary>
	public void OnClickLoad()
	{
		PlaySoundBtnClick();
		// Guards against acting before a server copy exists, even though RefreshData normally
		// disables the button's collider in that state.
		if(is_download == false || serverUserInfo == null)
		{
			return;
		}

		UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.OkCancel);
		popup.PopupTitle = null;
		popup.PopupText = dataManager.GetGameText("server_to_local");
		popup.onPopupMessage = (popupBase) =>
		{
			UIPopupBase.Pop(popupBase);
			if(popupBase.popupParam.msg == UIPopupMsg.Ok)
			{
				// The server data replaces the in-memory user info and is saved locally, then the
				// view is redrawn so the local column matches the server.
				appManager.UserInfoLoadData(serverUserInfo);
				appManager.UserInfoSave();
				RefreshData();

				// 갱신 완료 메시지 보여주기
				ShowPopupSyncMessage(delegate
				{
					// This reload runs only after the player dismisses the sync message.
					appManager.ReloadUserDataSync();//데이타 동기화 메시지 받기 전에 현재 데이타 리로드
				});
			}
		};
	}

	/// <summary>
	/// 플랫폼 버튼.
	/// </summary>
	public void OnClickPlatform()
	{
		PlaySoundBtnClick();
		// Sends Custom with 1, so that when this popup closes OnCloseComplete opens the platform
		// popup.
		OnMessageParam(UIPopupMsg.Custom, 1, null);		//HACK : 플랛폰 윈도우 불러오기 위해서 일부러 불러만듬.
	}

	public void OnClickClose()
	{
		PlaySoundBtnClick();
		OnPopupCancel();
	}


	/// <summary>
	/// Downloads the server user data.
	/// </summary>
	void FtpDownloadUserData()
	{
		// With no platform or no ID there is nothing to fetch. Dismissing the failure popup also
		// cancels this popup.
		if(PlatformType == PLATFORM_KIND.NONE || string.IsNullOrEmpty(PlatformUserID))
		{
			ShowPopupFailConnect(delegate
			{
				OnPopupCancel();
			});
			return;
		}

		// The progress indicator is cleared first in the callback, whether the request succeeds or
		// fails.
		appManager.ShowProgress = true;
		UnitySingleton<NetworkManager>.Instance.FtpUserInfoDownload(PlatformUserID, delegate(FtpUserResult a) {
			appManager.ShowProgress = false;

			if(a.is_success)
			{
				is_download = true;
				serverUserInfo = a.userInfo;
				RefreshData();
			}
			else
			{
				ShowPopupFailConnect(delegate
				{
					OnPopupCancel();
				});
			}
		});
	}

	void FtpUploadUserData()
	{
		appManager.ShowProgress = true;
		// Uploads appManager.UserInfo under PlatformUserID, and the reply's userInfo becomes the
		// server copy shown. On failure, only a message is shown and this popup stays open, unlike
		// a failed download, which closes it.
		UnitySingleton<NetworkManager>.Instance.FtpUseInfoUpload(PlatformUserID, appManager.UserInfo, delegate(FtpUserResult a) {
			appManager.ShowProgress = false;

			if(a.is_success)
			{
				is_download = true;
				serverUserInfo = a.userInfo;
				RefreshData();
				ShowPopupSyncMessage();
			}
			else
			{
				ShowPopupFailConnect();
			}
		});
	}

	/// <summary>
	/// Pushes an Ok popup that pops itself and then runs the optional callback.
	/// </summary>
	void ShowPopupFailConnect(System.Action onPopupClose = null)
	{
		UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.Ok);
		popup.PopupTitle = null;
		popup.PopupText = dataManager.GetGameText("fail_connection");
		popup.onPopupMessage = (popupBase) =>
		{
			UIPopupBase.Pop(popupBase);
			if(onPopupClose != null)
			{
				onPopupClose();
			}
		};
	}


	/// <summary>
	/// Same pattern as ShowPopupFailConnect, but with the in-sync text.
	/// </summary>
	void ShowPopupSyncMessage(System.Action onPopupClose = null)
	{
		UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.Ok);
		popup.PopupTitle = null;
		popup.PopupText = dataManager.GetGameText("server_in_sync");;
		popup.onPopupMessage = (popupBase) =>
		{
			UIPopupBase.Pop(popupBase);
			if(onPopupClose != null)
			{
				onPopupClose();
			}
		};
	}

	/// <summary>
	/// 설정 보여주기
	/// </summary>
	void OpenConfigPopup()
	{
		// Opened after this popup closes by any route other than the platform button. It pops
		// itself on any message.
		UIPopupBase popup = UIPopupBase.Push("ui_popup_config");
		popup.onPopupMessage = (popupBase) =>
		{
			UIPopupBase.Pop(popupBase);
		};
	}

	/// <summary>
	/// 구글 페이스북 연결 팝업 보여주기
	/// </summary>
	void OpenPlatformPopup()
	{
		UIPopupBase popup = UIPopupBase.Push("ui_popup_platform");
		popup.onPopupMessage = (popupBase) =>
		{
			UIPopupBase.Pop(popupBase);
		};
	}	
}
