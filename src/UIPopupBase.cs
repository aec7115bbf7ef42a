using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every popup, and the popup stack. Push loads a prefab from Resources/Prefab/Popup,
/// opens it under the UI root above the popups already open, and returns it; the caller then sets
/// popupTween, texts and onPopupMessage. A button reports through OnPopupOk / OnPopupCancel /
/// OnPopupCustom (or OnMessageParam): popupParam gets the result, onPopupMessage is called, and the
/// popup is popped. The back key reaches the top popup through MainScene, which calls OnKeyBack.
/// </summary>
public class UIPopupBase : MonoBehaviour
{
    public class PopupParam
    {
        public UIPopupMsg msg = UIPopupMsg.None;
        public int param;
    }

    private const string PrefabPath = "Prefab/Popup/";
    private const string CommonPrefabName = "ui_popup_common";
    private const float OpenTweenTime = 0.2f;

    /// <summary>
    /// Panel depth of the first popup; each popup above it gets 10 more.
    /// </summary>
    public const int PopupBaseDepth = 100;

    /// <summary>
    /// Open popups, the last one on top.
    /// </summary>
    private static readonly List<UIPopupBase> _popupStack = new List<UIPopupBase>();

    public UIPopupTween popupTween = UIPopupTween.None;
    public PopupMessage onPopupMessage;
    public PopupParam popupParam;
    public bool IsKeyBackUsed = true;
    /// <summary>
    /// Called by OnClickBackground, a tap outside the popup's panel.
    /// </summary>
    public Action onClickBackground;

    /// <summary>
    /// The object that is scaled when the popup opens; others attach to it (TopUI's coin panel).
    /// </summary>
    protected GameObject popupRoot;
    protected UILabel popupTitle;
    private UILabel _popupText;
    private string _prefabName;

    public static int PopupCount
    {
        get
        {
            RemoveDestroyed();
            return _popupStack.Count;
        }
    }

    /// <summary>
    /// The common popup (UIPopupCommon) with the buttons of type.
    /// </summary>
    public static UIPopupBase Push(UIPopupPrefab type)
    {
        UIPopupBase popup = Push(CommonPrefabName);
        popup.SetButtonType(type);
        return popup;
    }

    public static UIPopupBase Push(string prefabName)
    {
        RemoveDestroyed();

        UIRoot root = FindObjectOfType<UIRoot>();
        GameObject parent = root != null ? root.gameObject : NGUITools.CreateUI(false, 5).gameObject;
        GameObject go = NGUITools.AddChild(parent, ResourceHelper.LoadAssetPrefab(PrefabPath + prefabName));
        go.name = prefabName;

        UIPopupBase popup = go.GetComponent<UIPopupBase>();
        popup._prefabName = prefabName;
        go.GetComponent<UIPanel>().depth = PopupBaseDepth + 10 * _popupStack.Count;
        _popupStack.Add(popup);
        return popup;
    }

    /// <summary>
    /// Closes the popup. A popup that is no longer open (popped already) is left alone, so the
    /// message handler and OnPopupOk may both pop it.
    /// </summary>
    public static void Pop(UIPopupBase popup)
    {
        if (popup == null || !_popupStack.Remove(popup))
        {
            return;
        }

        popup.OnDestoryPopup();
        popup.OnCloseComplete();
        Destroy(popup.gameObject);
    }

    public static UIPopupBase CurrentPopup()
    {
        RemoveDestroyed();
        return _popupStack.Count > 0 ? _popupStack[_popupStack.Count - 1] : null;
    }

    /// <summary>
    /// The open popup pushed from the prefab of that name, the topmost if there are several.
    /// </summary>
    public static UIPopupBase GetPopupTagName(string prefabName)
    {
        RemoveDestroyed();
        return _popupStack.FindLast(popup => popup._prefabName == prefabName);
    }

    /// <summary>
    /// Popups destroyed with their scene leave the stack.
    /// </summary>
    private static void RemoveDestroyed()
    {
        _popupStack.RemoveAll(popup => popup == null);
    }

    public string PopupTitle
    {
        set
        {
            if (popupTitle == null)
            {
                popupTitle = transform.Find("ui_title").GetComponent<UILabel>();
            }
            popupTitle.text = value;
        }
    }

    public string PopupText
    {
        set
        {
            if (_popupText == null)
            {
                _popupText = transform.Find("ui_text").GetComponent<UILabel>();
            }
            _popupText.text = value;
        }
    }

    protected void Awake()
    {
        popupParam = new PopupParam();
        popupRoot = gameObject;
        OnAwake();
    }

    /// <summary>
    /// Runs on the frame after Push, when the caller has set popupTween.
    /// </summary>
    protected void Start()
    {
        OnStart();

        if (popupTween == UIPopupTween.Tween)
        {
            TweenScale tween = TweenScale.Begin(popupRoot, OpenTweenTime, Vector3.one);
            tween.from = Vector3.one * 0.5f;
            tween.SetOnFinished(OnOpenComplete);
        }
        else
        {
            OnOpenComplete();
        }
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnDestoryPopup()
    {
    }

    public virtual void OnOpenComplete()
    {
    }

    public virtual void OnCloseComplete()
    {
    }

    /// <summary>
    /// The back key cancels the popup unless IsKeyBackUsed is off. Returns whether it was used.
    /// </summary>
    public virtual bool OnKeyBack()
    {
        if (IsKeyBackUsed)
        {
            OnPopupCancel();
        }
        return IsKeyBackUsed;
    }

    public virtual void SetButtonType(UIPopupPrefab type)
    {
    }

    /// <summary>
    /// A button's result (UIPopupCustomEvent): param is stored, then the popup reports msg.
    /// </summary>
    public void OnMessageParam(UIPopupMsg msg, int param, object obj)
    {
        popupParam.param = param;
        SendPopupMessage(msg);
    }

    /// <summary>
    /// Bound to the popup's background collider.
    /// </summary>
    public void OnClickBackground()
    {
        if (onClickBackground != null)
        {
            onClickBackground();
        }
    }

    protected void OnPopupOk()
    {
        SendPopupMessage(UIPopupMsg.Ok);
    }

    protected void OnPopupCancel()
    {
        SendPopupMessage(UIPopupMsg.Cancel);
    }

    protected void OnPopupCustom()
    {
        SendPopupMessage(UIPopupMsg.Custom);
    }

    protected void PlaySoundBtnClick()
    {
        UnitySingleton<SoundManager>.Instance.PlayButtonClick();
    }

    private void SendPopupMessage(UIPopupMsg msg)
    {
        popupParam.msg = msg;
        if (onPopupMessage != null)
        {
            onPopupMessage(this);
        }
        Pop(this);
    }
}
