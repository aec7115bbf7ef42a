/*
 * Routes the Escape key, which is also the Android back button, to the top popup or, when there is
 * none, to an action chosen by the current game status; it also gives the object a touch effect if
 * it lacks one.
 */
using System;
using ApiProtocol;
using UnityEngine;
using Nps;


public class MainScene : MonoBehaviour
{
	private void Awake()
	{
		if (GetComponent<UITouchEffect>() == null)
		{
			gameObject.AddComponent<UITouchEffect>();

		}
	}

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// During a tutorial the key is ignored entirely.
			if (UnitySingleton<CardManager>.Instance._tutorialManager._isTutorialOn) return;

			UIPopupBase popupBase = UIPopupBase.CurrentPopup();
			if (popupBase != null)
			{
				popupBase.OnKeyBack();
			}
			else
			{
				OnBackKey();
			}
		}
	}

	void OnBackKey()
	{
		// Expects a StageManager in the scene; statuses other than the three handled do nothing.
		var stageManager = UnityEngine.Object.FindObjectOfType<StageManager>();
		switch ((GAME_STATUS)stageManager.CurrentState)
		{
			case GAME_STATUS.GAMEPLAY:
				UnitySingleton<TopUI>.Instance.OnClickPause();
				break;
			case GAME_STATUS.LOBBY:
				var popup = UIPopupBase.Push(UIPopupPrefab.OkCancel);
				popup.PopupTitle = null;
				popup.PopupText = UnitySingleton<DataManager>.Instance.GetGameText("game_exit_msg");
				popup.onPopupMessage = (UIPopupBase popupBase) =>
				{
					// The popup closes before its result is read; only Ok saves user data and
					// quits.
					UIPopupBase.Pop(popupBase);

					switch (popupBase.popupParam.msg)
					{
						case UIPopupMsg.Ok:
							UnitySingleton<AppManager>.Instance.UserInfoSave();
							Application.Quit();
							break;
					}
				};
				break;
			case GAME_STATUS.RESULT:
				UnitySingleton<UIResult>.Instance.ClickEscOkButton();
				break;
		}

	}

}
