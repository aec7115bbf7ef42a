/*
 * Forwards a custom message with its int and object parameters to the UIPopupBase on this object
 * or a parent, found in Start when not assigned.
 */
using UnityEngine;

public class UIPopupCustomEvent : MonoBehaviour
{
    public UIPopupBase popupBase;
    public int param = 0;
    public object obj = null;
    public UIPopupMsg msg = UIPopupMsg.Custom;

    void Start()
    {
        if (popupBase == null)
            popupBase = GetComponentInParent<UIPopupBase>();
    }

    public void OnPopupCustomEvent()
    {
        if (popupBase == null)
            return;
        
        popupBase.OnMessageParam(msg, param, obj);
    }
}
