/*
 * Popup that shows a captured tower image with three share buttons and a close button. OnAwake
 * finds child widgets by fixed paths and binds their clicks through UIButtonEvent. SetTowerScreen
 * gives the popup ownership of the texture, which is destroyed when it is replaced or the popup is
 * destroyed. A share click records the chosen kind in shareKind, so ShareResult, called back by
 * ShareManager, can name the right service in its failure notice; afterwards shareKind is reset to
 * NONE.
 */
using UnityEngine;

public class UIPopupTowerScreen : UIPopupBase {
	
	Transform transCache;
	UIPanel ui_panel;
	UITexture ui_texture;
	GameObject btn_twiter;
	GameObject btn_facebook;
	GameObject btn_instar;
	GameObject btn_close;

	Texture2D ui_capture;

	SHARE_KIND shareKind;

	DataManager dataManager;

	protected override void OnAwake () {
		dataManager = UnitySingleton<DataManager>.Instance;
		transCache = transform;
		ui_panel = GetComponent <UIPanel> ();
		// Transform.Find returns null for a missing path, so a renamed child makes the following
		// GetComponent or gameObject access throw.
		ui_texture = transCache.Find ("ui_texture").GetComponent<UITexture> ();
		btn_twiter = transCache.Find ("ui_group/btn_twiter").gameObject;
		btn_facebook = transCache.Find ("ui_group/btn_facebook").gameObject;
		btn_instar = transCache.Find ("ui_group/btn_instar").gameObject;
		btn_close = transCache.Find ("ui_group/btn_close").gameObject;

		UIButtonEvent.Get (btn_twiter).onClick = OnClickTwiter;
		UIButtonEvent.Get (btn_facebook).onClick = OnClickFacebook;
		UIButtonEvent.Get (btn_instar).onClick = OnClickInstar;
		UIButtonEvent.Get (btn_close).onClick = OnClickClose;
	}

	void DestroyCaptrue () {
		if (ui_capture != null) {
			Destroy (ui_capture);
		}
		ui_capture = null;
	}

	void OnDestroy () {
		DestroyCaptrue ();
	}

	public void SetTowerScreen (Texture2D capture) {
		// The earlier capture is destroyed first, because the popup owns whichever texture it
		// currently holds.
		DestroyCaptrue ();
		ui_capture = capture;
		ui_texture.mainTexture = ui_capture;

		if (ui_capture != null) {
			ui_texture.SetAnchor (ui_panel.transform);
			// Width is scaled to keep the capture's aspect ratio at the widget's anchored height:
			// a 1080x1920 capture shown 960 high gives ratio 0.5 and width 540.
			float ratio = (float)ui_texture.height / (float)ui_capture.height;
			ui_texture.width = (int)(ui_capture.width * ratio);
		}
	}

    public void OnClickClose() {
		PlaySoundBtnClick ();
		OnPopupCancel ();
    }

    public void OnClickTwiter() {
		PlaySoundBtnClick ();
		ScreenShotShare (SHARE_KIND.TWITTER);
    }

    public void OnClickFacebook() {
		PlaySoundBtnClick ();
		ScreenShotShare (SHARE_KIND.FACEBOOK);
    }

    public void OnClickInstar() {
		PlaySoundBtnClick ();
		ScreenShotShare (SHARE_KIND.INSTA);
    }


	void ScreenShotShare (SHARE_KIND _shard) {
		// Stored so that the asynchronous ShareResult callback knows which service was used.
		shareKind = _shard;
		switch (shareKind) {
		case SHARE_KIND.TWITTER: {
				UnitySingleton<ShareManager>.Instance.TwitterShare (UnitySingleton<DataManager>.Instance.GetGameText ("app_name"), "#solitairecookingtower", ui_capture, ShareResult, SHARE_CALL.TOWER);
			}
			break;
		case SHARE_KIND.FACEBOOK:{
				UnitySingleton<ShareManager>.Instance.FacebookShare (UnitySingleton<DataManager>.Instance.GetGameText ("app_name"), "#solitairecookingtower", ui_capture, ShareResult, SHARE_CALL.TOWER);
			}
			break;
		case SHARE_KIND.INSTA:{
				UnitySingleton<ShareManager>.Instance.InstarShare (ui_capture, "#solitairecookingtower", ShareResult, SHARE_CALL.TOWER);
			}
			break;
		}
	}

	void ShareResult (bool success, int code) {
		// Only a failure with code 1 shows the notice; successes and other failure codes only
		// clear shareKind.
		if (success == false && code == 1) {
			string msg = string.Empty;
			switch (shareKind) {
			case SHARE_KIND.TWITTER: {
					// The localized template receives the service's localized name as its {0}
					// argument.
					msg = string.Format (dataManager.GetGameText ("installshareapp"), dataManager.GetGameText ("twitter"));
				}
				break;
			case SHARE_KIND.FACEBOOK:{
					msg = string.Format (dataManager.GetGameText ("installshareapp"), dataManager.GetGameText ("facebook"));
				}
				break;
			case SHARE_KIND.INSTA:{
					msg = string.Format (dataManager.GetGameText ("installshareapp"), dataManager.GetGameText ("instagram"));
				}
				break;
			}

			UIPopupBase popup = UIPopupBase.Push (UIPopupPrefab.Ok);
			popup.popupTween = UIPopupTween.Tween;
			popup.PopupTitle = dataManager.GetGameText ("notice");
			popup.PopupText = msg;
			// The notice's message handler simply pops that same popup.
			popup.onPopupMessage = (UIPopupBase popupBase)=>{
				UIPopupBase.Pop (popupBase);
			};
		}

		shareKind = SHARE_KIND.NONE;
	}
}
