/*
 * Handles the platform-link popup. Each button records a PLATFORM_KIND and signs in through
 * FacebookManager or SocialManager, and skips the sign-in when a session already exists. A
 * successful sign-in stores the platform user ID and closes with Ok. A failed one clears the kind
 * and shows a notice while this popup stays open. When the popup is destroyed, a Cancel message
 * reopens the config popup. Any other message saves the kind and ID into UserSystem and opens the
 * data-sync popup.
 */
using UnityEngine;
using ApiProtocol;
using CodeStage.AntiCheat.ObscuredTypes;

#pragma warning disable 1591
/// <summary>
/// UIPopupPlatform.
/// </summary>
public class UIPopupPlatform : UIPopupBase
{
    private Transform cache_trans;

    private GameObject UIFaceBook;
    private GameObject UIGoogleGames;
    private GameObject UIGameCenter;

    private PLATFORM_KIND platformKind;
    private string PlatformUserID;

    protected override void OnAwake()
    {
        cache_trans = transform;

        UIFaceBook = cache_trans.Find("UIGrid/FaceBook").gameObject;
        UIGoogleGames = cache_trans.Find("UIGrid/GoogleGames").gameObject;
        UIGameCenter = cache_trans.Find("UIGrid/GameCenter").gameObject;

        UIButtonEvent.Get(UIFaceBook).onClick = OnClickFacebook;
        UIButtonEvent.Get(UIGoogleGames).onClick = OnClickGoogleGames;
        UIButtonEvent.Get(UIGameCenter).onClick = OnClickGameCenter;
        UIButtonEvent.Get(cache_trans.Find("Close").gameObject).onClick = OnClickBtnClose;

        // Google Games is shown and Game Center is hidden. The Facebook button keeps whatever
        // active state the prefab gives it.
        UIGoogleGames.SetActive(true);
        UIGameCenter.SetActive(false);
    }

    protected override void OnDestoryPopup()
    {
        // Destruction outside play mode opens no follow-up popup.
        if (!Application.isPlaying)
        {
            return;
        }

        // Only an explicit Cancel returns to config. Ok, and any other message, leads to the data
        // sync.
        if (popupParam.msg == UIPopupMsg.Cancel)
        {
            OpenConfigPopup();
        }
        else
        {
            OpenDataSyncPopup();
        }
    }

    private void OnClickBtnClose()
    {
        PlaySoundBtnClick();
        OnPopupCancel();
    }

    private void OnClickFacebook()
    {
        platformKind = PLATFORM_KIND.FACEBOOK;
        PlaySoundBtnClick();
        FacebookLoginProc();
    }

    private void OnClickGoogleGames()
    {
        platformKind = PLATFORM_KIND.GoogleGames;
        PlaySoundBtnClick();
        SocialLoginProc();
    }

    private void OnClickGameCenter()
    {
        platformKind = PLATFORM_KIND.GameCenter;
        PlaySoundBtnClick();
        SocialLoginProc();
    }

    /// <summary>
    /// 페이스북 로그인 처리.
    /// </summary>
    private void FacebookLoginProc()
    {
        if (UnitySingleton<FacebookManager>.Instance._isFacebookLogedIn)
        {
            PlatformUserID = UnitySingleton<FacebookManager>.Instance._userId;
            OnPopupOk();
        }
        else
        {
            // The progress overlay stays up during the asynchronous login. The callback hides it
            // before branching on the result.
            UnitySingleton<AppManager>.Instance.ShowProgress = true;
            UnitySingleton<FacebookManager>.Instance.Login( (result) => {
                UnitySingleton<AppManager>.Instance.ShowProgress = false;
                if(result)
                {
                    PlatformUserID = UnitySingleton<FacebookManager>.Instance._userId;
                    OnPopupOk();
                } else
                {
                    OpenLoginFailPopup();
                }
            });
        }
    }

    /// <summary>
    /// 소셜 매니저.
    /// </summary>
    private void SocialLoginProc()
    {
        if (UnitySingleton<SocialManager>.Instance.IsLogin)
        {
            PlatformUserID = UnitySingleton<SocialManager>.Instance.UserID;
            OnPopupOk();
        }
        else
        {
            UnitySingleton<AppManager>.Instance.ShowProgress = true;
            UnitySingleton<SocialManager>.Instance.SignIn( (result) => {
                UnitySingleton<AppManager>.Instance.ShowProgress = false;
                if(result)
                {
                    PlatformUserID = UnitySingleton<SocialManager>.Instance.UserID;
                    OnPopupOk();
                } else
                {
                    OpenLoginFailPopup();
                }
            });
        }
    }

    private void OpenLoginFailPopup()
    {
        // Clearing the kind after a failure keeps a failed platform from being saved if the popup
        // later closes with a non-Cancel message.
        platformKind = PLATFORM_KIND.NONE;
        UIPopupBase popupBase = UIPopupBase.Push(UIPopupPrefab.Ok);
        popupBase.popupTween = UIPopupTween.Tween;
        popupBase.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
        popupBase.PopupText = UnitySingleton<DataManager>.Instance.GetGameText("login_fail");
        popupBase.onPopupMessage = (popup) =>
        {
            UIPopupBase.Pop(popup);
        };
    }

    /// <summary>
    /// 데이터 동기화 팝업.
    /// </summary>
    private void OpenDataSyncPopup()
    {
        AppManager appManager = UnitySingleton<AppManager>.Instance;
        // The sync target is saved before the data-sync popup is pushed.
        appManager.UserSystem.syncPlatform = platformKind;
        appManager.UserSystem.syncID = PlatformUserID;
        appManager.UserSystemSave();

        // The cast requires the "ui_popup_datasync" prefab to carry a UIPopupDatasync component.
        // If it does not, an InvalidCastException is thrown.
        UIPopupDatasync popup = (UIPopupDatasync)UIPopupBase.Push("ui_popup_datasync");
        popup.onPopupMessage = (popupBase) =>
        {
            UIPopupBase.Pop(popupBase);
        };
    }

    private void OpenConfigPopup()
    {
        UIPopupBase popupBase = UIPopupBase.Push("ui_popup_config");
        popupBase.onPopupMessage = (popup) =>
        {
            UIPopupBase.Pop(popup);
        };
    }
}
