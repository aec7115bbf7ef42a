using UnityEngine;

/// <summary>
/// 리뷰 팝업
/// </summary>
public class UIPopupReview : UIPopupBase
{
    protected override void OnAwake()
    {
        base.OnAwake();
    }

    /// <summary>
    /// 클릭 : 확인
    /// </summary>
    public void OnClickOK()
    {
        // A value of 1 records the OK choice before the popup's custom handler runs.
        popupParam.param = 1;
        OnPopupCustom();
    }

    /// <summary>
    /// 클릭 : 나중에
    /// </summary>
    public void OnClickLater()
    {
        popupParam.param = 2;
        OnPopupCustom();
    }

    /// <summary>
    /// 클릭 : 거절
    /// </summary>
    public void OnClickNope()
    {
        popupParam.param = 3;
        OnPopupCustom();
    }
}
