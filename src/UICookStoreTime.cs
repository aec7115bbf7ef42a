/*
 * Runs a timed star reward for one cleared cooking store. RefreshUI compares the saved clear time
 * plus retime minutes against NowUTC and picks a state. In the waiting state, a coroutine refills
 * the gauge each second and calls RefreshUI once the wait is over. Tapping in the waiting state
 * flashes the remaining time. Tapping in the complete state runs GetCoinProc, which adds restar
 * stars, restarts the timer from now, saves, and plays AniShowGetCoin. SetCookStoreData must run
 * before Start, or the widget stays hidden.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class UICookStoreTime : MonoBehaviour {

	public enum StoreTimeState {
		None,
		Waiting,
		Complete,
		GetCoin,
	};

	private UISprite ui_coin_set;
	private UISprite ui_time_set;
	private UISprite ui_gage;
	private UILabel ui_time_diff;
	private UILabel ui_count;
	private BoxCollider2D ui_collider;

	/// <summary>
	/// OnClick only handles Waiting and Complete, so the GetCoin state set during the reward
	/// animation ignores taps.
	/// </summary>
	private StoreTimeState state;
	private ExportCookStore cookStoreData;
	private System.DateTime clearStoreTime;
	private System.DateTime rewardCompleteTime;
	private Coroutine timeGageRoutine;

	private AppManager appManager;
	public Transform transCache { get; private set; }
	/// <summary>
	/// Each child path must exist, or GetComponent is called on a null Find result and throws.
	/// </summary>
	void Awake()
	{
		appManager = UnitySingleton<AppManager>.Instance;
		transCache = this.transform;
		ui_coin_set 	= transCache.Find("ui_coin_set").GetComponent<UISprite> ();
		ui_time_set 	= transCache.Find("ui_time_set").GetComponent<UISprite> ();
		ui_gage 		= transCache.Find("ui_time_set/ui_gage").GetComponent<UISprite> ();
		ui_time_diff 	= transCache.Find("ui_time_set/ui_time_diff").GetComponent<UILabel> ();
		ui_count 		= transCache.Find("ui_count").GetComponent<UILabel> ();
		ui_collider 	= transCache.GetComponent<BoxCollider2D> ();
	}


	// Use this for initialization
	void Start ()
	{
		RefreshUI ();
	}

	public void SetCookStoreData(ExportCookStore data)
	{
		cookStoreData = data;
	}

	public void RefreshUI()
	{
		// Stopping the previous routine keeps at most one gauge coroutine running, even when
		// RefreshUI is reached from inside that routine.
		if (timeGageRoutine != null) {
			StopCoroutine (timeGageRoutine);
		}

		UserCookData cook = appManager.UserCook;
		// Missing data or a non-positive retime or restar hides every part and disables the
		// collider, so no tap reaches OnClick.
		if (cook == null || cookStoreData == null || !cookStoreData.IsClear || cookStoreData.retime <= 0 || cookStoreData.restar <= 0) {
			state = StoreTimeState.None;
			ui_coin_set.gameObject.SetActive (false);
			ui_time_set.gameObject.SetActive (false);
			ui_count.gameObject.SetActive (false);
			ui_collider.enabled = false;
			return;
		} 

		System.DateTime now = appManager.NowUTC;
		long nLastStoreTime = cook.GetClearStoreTime (cookStoreData.sid);
		// With no saved time, the countdown begins now and that start is stored through
		// SetClearStoreTime.
		if (nLastStoreTime > 0) {
			clearStoreTime = new System.DateTime(nLastStoreTime, System.DateTimeKind.Utc);
		} else {
			clearStoreTime = now;
			cook.SetClearStoreTime (cookStoreData.sid, clearStoreTime.Ticks);
		}

		// For example, a clear at 12:00 with retime 30 completes at 12:30, and a refresh at 12:31
		// gives Complete.
		rewardCompleteTime = clearStoreTime.AddMinutes (cookStoreData.retime);
		// The comparison is strict, so a refresh at exactly the completion tick still counts as
		// Waiting.
		if (rewardCompleteTime.Ticks < now.Ticks) {
			state = StoreTimeState.Complete;
			ui_coin_set.gameObject.SetActive (true);
			ui_time_set.gameObject.SetActive (false);
			ui_count.gameObject.SetActive (false);
			ui_collider.enabled = true;
		} else {
			state = StoreTimeState.Waiting;
			ui_coin_set.gameObject.SetActive (false);
			ui_time_set.gameObject.SetActive (true);
			ui_count.gameObject.SetActive (false);
			ui_collider.enabled = true;
			timeGageRoutine = StartCoroutine (SetTiemGageRoutine ());
		}
		ui_time_diff.enabled = false;
		ui_count.text = string.Format ("{0:#,##0}", cookStoreData.restar);
	}


	private void OnClick()
	{
		if (state == StoreTimeState.Waiting) {
			UnitySingleton<SoundManager>.Instance.PlayButtonClick ();
			AniShowTimeDiff ();
		} else if (state == StoreTimeState.Complete) {
			UICookingTower towerUI = UICookingTower.Instance;
			if (towerUI != null) {
				// A missing tower does not block the tap; only a tower that reports touch disabled
				// does.
				if (!towerUI.IsEnableTouch) {
					return;
				}
			}
			UnitySingleton<SoundManager>.Instance.PlayButtonClick ();
			GetCoinProc ();
		}
	}


	/// <summary>
	/// The state is checked before each one-second step, so leaving Waiting ends the loop and
	/// clears the handle.
	/// </summary>
	private	IEnumerator SetTiemGageRoutine()
	{
		WaitForSeconds waite = new WaitForSeconds (1f);
		while (true) {
			if (state != StoreTimeState.Waiting) {
				break;
			}
			SetTimeGage ();
			yield return waite;
		} // while end
		
		timeGageRoutine = null;
	}

	private void SetTimeGage()
	{
		System.DateTime now = appManager.NowUTC;

		long totalTime = rewardCompleteTime.Ticks - clearStoreTime.Ticks;
		long pastTime = now.Ticks - clearStoreTime.Ticks;
		// For example, with a 30-minute wait and 15 minutes gone, the fill is 0.5; at 1 or more,
		// RefreshUI switches to Complete.
		double percent = (double)pastTime/(double)totalTime;
		ui_gage.fillAmount = (float)percent;

		System.TimeSpan diff = rewardCompleteTime - now;
		ui_time_diff.text = string.Format ("{0:00}:{1:00}:{2:00}", diff.Hours, diff.Minutes, diff.Seconds);
		if (percent >= 1) {
			RefreshUI ();
		}
	}


	private void GetCoinProc()
	{
		UserCookData cook = appManager.UserCook;
		if (cook == null) {
			return;
		} 
		if (!cookStoreData.IsClear || state != StoreTimeState.Complete) {
			return;
		}

		System.DateTime now = appManager.NowUTC;
		// If the completion time is still ahead of NowUTC, the UI is re-evaluated and no stars are
		// granted.
		if (rewardCompleteTime.Ticks > now.Ticks) {
			RefreshUI ();
			return;
		}

		int beforeStar = appManager.UserItem.star;
		int addStar = cookStoreData.restar;
		appManager.SetStarAdd (addStar, true); // 保存は下の方にある
		// Storing now as the clear time makes the next RefreshUI start a fresh retime countdown.
		cook.SetClearStoreTime (cookStoreData.sid, now.Ticks);
		appManager.UserDailyMission.UpdateDailyMission (addStar, 0, 0, 0f, 0, 0);
		appManager.UserInfoSave ();
		StartCoroutine (AniShowGetCoin (beforeStar, addStar));
		CookingMessage.PushEventMessage (CookingEvent.StoreTimeReward);
	}

	private void AniShowTimeDiff()
	{
		ui_time_diff.enabled = true;
		ui_time_diff.alpha = 1;
		// The label stays fully visible for 3.5 seconds, fades over 0.5 seconds, and is then
		// disabled by the finish callback.
		TweenAlpha ta = TweenAlpha.Begin(ui_time_diff.gameObject, 0.5f, 0.0f, 3.5f);
		ta.SetOnFinished(delegate() {
			ui_time_diff.enabled = false;
		});
	}

	IEnumerator AniShowGetCoin(int have_star, int add_star)
	{
		if (state != UICookStoreTime.StoreTimeState.Complete) {
			yield break;
		} 

		state = StoreTimeState.GetCoin;
		// The top label first shows the star count from before the reward, then counts up later.
		UnitySingleton<TopUI>.Instance.RefreshComboLabel (have_star);
		ui_coin_set.gameObject.SetActive (false);
		ui_count.gameObject.SetActive (true);
		Transform trans = ui_count.transform;
		ui_count.alpha = 1.0f;
		Vector3 local_pos = trans.localPosition;
		trans.DOLocalMoveY (25, 0.35f);

		yield return new WaitForSeconds (0.5f);
		float fs = 0;

		int starCount = add_star;
		int starEnd = have_star + add_star;
		UICookingTower towerUI = UICookingTower.Instance;
		Vector3 screen_point = towerUI.camera_cache.WorldToScreenPoint(trans.position);
		Vector3 ui_wold_point = towerUI.targetCamera.ScreenToWorldPoint(screen_point);
		ui_wold_point.y -= 0.05f;
		// The step of deltaTime times 5 lasts about 0.2 seconds, with at most one star group
		// spawned per frame, so fewer than add_star groups appear when frames are few.
		while (fs < 1) {
			fs += Time.deltaTime * 5.0f;
			int count_coin = (int)Mathf.Lerp (add_star, 0, fs);

			if (starCount >= 1) {
				UnitySingleton<ObjectPool>.Instance.GetObject (POOL_NAME.COMBOSTARGROUP).SetPosition (trans, ui_wold_point);
				starCount--;
			}
			yield return null;
		}

		// The count label fades to zero over 0.5 seconds after a 1-second delay.
		DOTween.To (delegate() {
			return ui_count.alpha;
		}, delegate(float val) {
			ui_count.alpha = val;
		}, 0, 0.5f).SetDelay (1.0f);

		yield return new WaitForSeconds (0.7f);

		fs = 0;
		// The count runs from have_star to starEnd over about one second; the int cast truncates,
		// so the final line sets the exact total.
		while (fs < 1) {
			fs += Time.deltaTime;
			int showStar = (int)Mathf.Lerp (have_star, starEnd, fs);
			UnitySingleton<TopUI>.Instance.RefreshComboLabel (showStar);
			yield return null;
		}

		UnitySingleton<TopUI>.Instance.RefreshComboLabel (starEnd);
		ui_count.alpha = 1.0f;
		trans.localPosition = local_pos;
		// Since the clear time is now, this refresh returns the widget to Waiting.
		RefreshUI ();

		// デイリーミッションクリア済み処理
		if (UnitySingleton<AppManager>.Instance.UserDailyMission.CanRewardDailyMission ()) {
			UIPopupMission dailypopup = (UIPopupMission)UIPopupBase.Push ("ui_popup_mission");
			dailypopup.SetMissionKind (MISSION_KIND.DAILY);
			dailypopup.onPopupMessage = delegate (UIPopupBase popupBaseDaily) { // ミッションボードに戻ってくるため、スタックから登録してある自分自身を削除する
				UIPopupBase.Pop (dailypopup);
			};
		}
	}
}
