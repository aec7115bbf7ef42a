/*
 * Walks the intro through a chain of states, each enter coroutine setting the next one: wait for
 * loaded data, start services and preload the lobby with activation held back, pass through login,
 * then release the lobby. _op carries the pending load from the init step to the exit step.
 */
using System.Collections;
using UnityEngine;


public class IntroScene : StateMachineBase
{
	public enum State
	{
		StartState,
		InitState,
		LoginState,
		ExitState,
	}

	protected UIPanel root_panel;
	protected Transform root_trans;
	UnityEngine.Animation _splashAni;

	public bool _isIphoneXTest = false;

	private AppManager	 appManager;
	private DataManager  dataManager;

	private AsyncOperation _op;

	private GameObject editor_mode;

	/// <summary>
	/// Singletons and the NGUI root are set up before StartState is entered; the splash lookup
	/// throws if ui_title/title is missing, because Find then returns null.
	/// </summary>
	protected override void OnAwake() {
		
		appManager = UnitySingleton<AppManager>.Instance;
		dataManager = UnitySingleton<DataManager>.Instance;

		UnitySingleton<SocialManager>.Instance.InitSocialManager();

		appManager.UserInfo.mainMission.SyncMainMission();

		root_panel = NGUITools.CreateUI(false, 5);
		root_trans = root_panel.transform;
		_splashAni = root_trans.Find("ui_title/title").GetComponent<UnityEngine.Animation>();

		CurrentState = State.StartState;
	}

	private void OnClickPlayButton() {
		// Advances only while the machine is already in LoginState, so when LoginStateEnter runs
		// in that state it moves straight on to ExitState.
		if (this.CurrentState.Equals(State.LoginState))
		{
			CurrentState = State.ExitState;
		}
	}

	private void TestUIPopup()
	{
		var popup = UIPopupBase.Push(UIPopupPrefab.Ok);
		popup.popupTween = UIPopupTween.Tween;
		popup.PopupTitle = "팝업 제목";
		popup.PopupText = "팝업 메세지 내용";
		popup.onPopupMessage = (UIPopupBase popupBase) =>
		{
			switch (popupBase.popupParam.msg)
			{
				case UIPopupMsg.Ok:
				case UIPopupMsg.Cancel:
				case UIPopupMsg.Custom:
					break;
			}

			UIPopupBase.Pop(popupBase);
		};
	}

	#region StartState
	IEnumerator StartStateEnter()
	{

		// 데이터 로드 이전 비동기 로직을 넣지 마세요
		do
		{
			// The do-while yields at least one frame even when data is already loaded.
			yield return null;
		}
		while (!UnitySingleton<DataManager>.Instance.IsLoadedData);
		CurrentState = State.InitState;
	}
	#endregion

	#region InitState
	IEnumerator InitStateEnter()
	{
		UnitySingleton<FirebaseMessageManager>.Instance.FirebaseMessageInit();

		UnitySingleton<FirebaseDatabaseManager>.Instance.FirebaseDataInit();
		UnitySingleton<FireBaseAnalyticsManager>.Instance.FirebaseAnalyticeInit();

		UnitySingleton<FacebookManager>.Instance.FacebookManagerInit();
		UnitySingleton<LocalNotiManager>.Instance.LocalNotiInit();
		UnitySingleton<ObjectPool>.Instance.ObjectPoolInit();

		UnitySingleton<AdsManager>.Instance.FullBannerInit();

		
		_op = SceneHelper.LoadSceneAsync((int)SceneName.Lobby);
		// Unity stops a load with activation disabled at progress 0.9, so the lobby waits there
		// until ExitStateEnter releases it.
		_op.allowSceneActivation = false;

		yield return new WaitForSeconds(2f);

		CurrentState = State.LoginState;
	}

	#endregion

	#region LoginState
	IEnumerator LoginStateEnter() {
		OnClickPlayButton();
		yield break;
	}
	#endregion

	#region ExitState
	IEnumerator ExitStateEnter()
	{
		// Needs _op from InitStateEnter; it waits frame by frame until the held load reaches 0.9,
		// then one extra frame before activation.
		while (_op.progress < 0.9f)
		{
			yield return null;
		}

		yield return null;
		_op.allowSceneActivation = true;
	}
	#endregion

}
