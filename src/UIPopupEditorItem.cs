/*
 * Provides an editor popup where the coin, star, hint, undo and shuffle counts are adjusted with
 * slider, input and step-button bars and written back to the user's items. OnAwake attaches a
 * nested UIPopupEditorItemBar component to each bar object and wires the buttons. OnStart sets
 * each bar's maximum and current value from appManager.UserItem. Save copies the bar values into
 * UserItem, persists them with UserInfoSave and closes with OK. Other buttons toggle an FPS
 * display, or wipe all saved data and return to the title scene.
 */
using UnityEngine;
using System.IO;

public class UIPopupEditorItem : UIPopupBase
{
	Transform transCache;
	UIPopupEditorItemBar bar_coin;
	UIPopupEditorItemBar bar_star;
	UIPopupEditorItemBar bar_hint;
	UIPopupEditorItemBar bar_undo;
	UIPopupEditorItemBar bar_shuffle;

	AppManager appManager;

	protected override void OnAwake ()
	{
		appManager = UnitySingleton<AppManager>.Instance;

		transCache = transform;
		// The bars are added at runtime. Unity runs a component's Awake during AddComponent when
		// the object is active, so the bar's UI references exist before OnStart sets its values.
		bar_coin = transCache.Find("ui_item/ui_coin").gameObject.AddComponent<UIPopupEditorItemBar>();
		bar_star = transCache.Find("ui_item/ui_star").gameObject.AddComponent<UIPopupEditorItemBar>();
		bar_hint = transCache.Find("ui_item/ui_hint").gameObject.AddComponent<UIPopupEditorItemBar>();
		bar_undo = transCache.Find("ui_item/ui_undo").gameObject.AddComponent<UIPopupEditorItemBar>();
		bar_shuffle = transCache.Find("ui_item/ui_shuffle").gameObject.AddComponent<UIPopupEditorItemBar>();

		UIButtonEvent.Get(transCache.Find("btn_fps").gameObject).onClick = OnClickFPS;
		UIButtonEvent.Get(transCache.Find("btn_delete").gameObject).onClick = OnClickDelete;
		UIButtonEvent.Get(transCache.Find("btn_save").gameObject).onClick = OnClickSave;
		UIButtonEvent.Get(transCache.Find("btn_close").gameObject).onClick = OnClickClose;
	}
	
	protected override void OnStart ()
	{
		IniSetData();
	}

	// 데이타 셋팅
	void IniSetData()
	{
		// GageMax is set before GageValue because the value is clamped to [GageMin, GageMax], and
		// GageMin stays 0. For example, 400000 coins would show as 300000.
		bar_coin.GageMax = 300000;
		bar_coin.GageValue = appManager.UserItem.coin;
		bar_star.GageMax = PopupBaseDepth;
		bar_star.GageValue = appManager.UserItem.star;
		bar_hint.GageMax = 500;
		bar_hint.GageValue = appManager.UserItem.hint;
		bar_undo.GageMax = 500;
		bar_undo.GageValue = appManager.UserItem.undo;
		bar_shuffle.GageMax = 500;
		bar_shuffle.GageValue = appManager.UserItem.shuffle;
	}

	// 데이타 저장
	void SaveData()
	{
		// Coin and star raise change events only when they differ. Hint, undo and shuffle are
		// assigned unconditionally, with no event.
		if(appManager.UserItem.coin != bar_coin.GageValue)
		{
			appManager.UserItem.coin = bar_coin.GageValue;
			AppManager.AppEventMessage(AppEventType.CoinChange);
		}
		if(appManager.UserItem.star != bar_star.GageValue)
		{
			appManager.UserItem.star = bar_star.GageValue;
			AppManager.AppEventMessage(AppEventType.StarChange);
		}
		appManager.UserItem.hint = bar_hint.GageValue;
		appManager.UserItem.undo = bar_undo.GageValue;
		appManager.UserItem.shuffle = bar_shuffle.GageValue;
	}

	// FPS
	void OnClickFPS()
	{
		// Works as a toggle: adds FPSDisplay to AppManager's object if it is absent, otherwise
		// destroys it.
		FPSDisplay fps = appManager.GetComponent<FPSDisplay>();
		if(fps == null)
		{
			fps = appManager.gameObject.AddComponent<FPSDisplay>();
		}
		else
		{
			GameObject.Destroy(fps);
		}
	}

	// 데이타 지우기
	void OnClickDelete()
	{
		// Clears all PlayerPrefs, recursively deletes the persistent data folder, destroys the
		// AppManager and DataManager objects, then loads the title scene.
		PlayerPrefs.DeleteAll();
		DirectoryInfo catchpath = new DirectoryInfo(Application.persistentDataPath);
		catchpath.Delete(true);

		GameObject.Destroy(appManager.gameObject);
		GameObject.Destroy(UnitySingleton<DataManager>.Instance.gameObject);

		SceneHelper.LoadScene(SceneType.SCENE_TITLE);
	}

	void OnClickSave()
	{
		SaveData();
		appManager.UserInfoSave();

		OnPopupOk();
	}

	void OnClickClose()
	{
		OnPopupCancel();
	}

	void OnChangeValueData(UIPopupEditorItemBar itembar)
	{
	}

	/// <summary>
	/// 미션 한단계로 업그레이드 
	/// </summary>
	public void MissionOne()
	{
		UnitySingleton<AppManager>.Instance.UserMission.UpdateCount(3, 10);
	}

	/// <summary>
	/// 미션 한단계로 업그레이드 
	/// </summary>
	public void MissionTwo()
	{
		UnitySingleton<AppManager>.Instance.UserMission.UpdateCount(4, 10);
	}

	/// <summary>
	/// 미션 한단계로 업그레이드 
	/// </summary>
	public void MissionThree()
	{
		UnitySingleton<AppManager>.Instance.UserMission.UpdateCount(5, 10);
	}

	/// <summary>
	/// Keeps gageValue clamped. The slider, the text input and the left and right buttons all route
	/// through SetValueData.
	/// </summary>
	public class UIPopupEditorItemBar : MonoBehaviour
	{
		UILabel ui_name, ui_value;
		UISlider ui_slider;
		UIInput ui_input;

		public int GageMin { get; set; }
		public int GageMax { get; set; }
		int gageValue;
		public int GageValue
		{
			get { return gageValue; }
			// Assigning through the property always moves the slider as well.
			set { SetValueData(value, true); }
		}

		void Awake()
		{
			Transform transCache = transform;

			ui_name = transCache.Find("name").GetComponent<UILabel>();
			ui_value = transCache.Find("value").GetComponent<UILabel>();
			ui_slider = transCache.Find("slider").GetComponent<UISlider>();
			ui_input = ui_value.GetComponent<UIInput>();

			EventDelegate.Add(ui_input.onSubmit, OnInputSubmit);
			// Set replaces any existing onChange delegates, while Add appends to onSubmit.
			EventDelegate.Set(ui_slider.onChange, OnChangeSlider);
			ui_slider.onDragFinished = OnChangeSlider;

			UIButtonEvent.Get(transCache.Find("btn_left").gameObject).onClick = OnClickLeft;
			UIButtonEvent.Get(transCache.Find("btn_right").gameObject).onClick = OnClickRight;
		}

		void SetValueData(int value, bool chage_bar)
		{
			// For example, with Min 0, Max 500 and an input of 600, the value becomes 500, the
			// text shows "500" and the slider is set to 1.0.
			gageValue = Mathf.Clamp(value, GageMin, GageMax);
			ui_value.text = string.Format("{0:N0}", gageValue);
			if(chage_bar)
			{
				int maxValue = GageMax - GageMin;

				// For example, 250 out of a range of 0..500 puts the slider at 0.5.
				ui_slider.value = ((float)gageValue) / ((float)maxValue);
			}
		}

		void OnInputSubmit()
		{
			int result;
			// Non-numeric input is ignored and leaves the value unchanged.
			if(int.TryParse(ui_input.value, out result))
			{
				GageValue = result;
			}
		}

		void OnChangeSlider()
		{
			// The result is truncated. A slider at 0.333 over 0..500 gives 166.5, which becomes
			// 166. Passing false keeps the slider from being re-set while it is dragged.
			int gageValue = (int)Mathf.Lerp(GageMin, GageMax, ui_slider.value);
			SetValueData(gageValue, false);
		}

		void OnClickLeft()
		{
			// Steps by one, and the clamp stops the value at either end of the range.
			GageValue -= 1;
		}

		void OnClickRight()
		{
			GageValue += 1;
		}
	}
}
