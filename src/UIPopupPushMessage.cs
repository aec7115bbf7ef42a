/*
 * Shows received items. Init plays the purple menu particle, caches four item slots and count
 * labels, and hides them all. It then fills slots in the order shuffle, hint, undo, star, one for
 * each count above zero, and centres the shown slots. OnClickReward stops the particle and closes
 * with param 1.
 */
using UnityEngine;
using UnityEngine.UI;
using ApiProtocol;

/// <summary>
/// UIPopupPushMessage.
/// </summary>
public class UIPopupPushMessage : UIPopupBase
{
    private Transform[] _itemTrs = null;
    private UISprite[] _icons = null;
    private UILabel[]  _count = null;

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    public void Init(CRecieveItem item)
    {
        // 메인스트림에 퍼플 파티클을 재생
        UnitySingleton<TopUI>.Instance.PlayMenuPurchaseParticle(true, false);

        _itemTrs = new Transform[4];
        _icons = new UISprite[4];
        _count = new UILabel[4];

        for (int i = 0; i < _itemTrs.Length; i++)
        {
            // The slots are found under the names item1 to item4 and Count1 to Count4.
            _itemTrs[i] = transform.Find(string.Format("Bg/item{0}", i + 1));
            _icons[i] = _itemTrs[i].Find("Icon").GetComponent<UISprite>();
            _count[i] = transform.Find(string.Format("Bg/Count{0}", i + 1)).GetComponent<UILabel>();
            _itemTrs[i].gameObject.SetActive(false);
            _count[i].enabled = false;
        }

        // Holds the next free slot and, once all checks are done, the number shown. There are four
        // item types for four slots, so it never passes 3 when used as an index.
        int objIndex = 0;

        if (item._shuffle > 0)
        {
            _itemTrs[objIndex].gameObject.SetActive(true);
            _icons[objIndex].spriteName = "shuffle";
            _count[objIndex].enabled = true;
            _count[objIndex].text = string.Format("{0} x{1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("shuffle"), item._shuffle);
            objIndex++;
        }

        if (item._hint > 0)
        {
            _itemTrs[objIndex].gameObject.SetActive(true);
            _icons[objIndex].spriteName = "hint";
            _count[objIndex].enabled = true;
            _count[objIndex].text = string.Format("{0} x{1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("hint"), item._hint);
            objIndex++;
        }

        if (item._undo > 0)
        {
            _itemTrs[objIndex].gameObject.SetActive(true);
            _icons[objIndex].spriteName = "undo";
            _count[objIndex].enabled = true;
            _count[objIndex].text = string.Format("{0} x{1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("undo"), item._undo);
            objIndex++;
        }

        if(item._star > 0)
        {
            _itemTrs[objIndex].gameObject.SetActive(true);
            _icons[objIndex].spriteName = "star_effect";
            _count[objIndex].enabled = true;
            _count[objIndex].text = string.Format("{0} x{1:#,##0}", UnitySingleton<DataManager>.Instance.GetGameText("star"), item._star);
            objIndex++;
        }

        //위치 설정
        float posX = 0.0f;
        // Centres n slots spaced 120 apart: posX is -60 × (n - 1). Three items, for example, sit
        // at -120, 0 and 120. With zero items nothing is positioned.
        switch(objIndex)
        {
            case 1: posX = 0f; break;
            case 2: posX = -60f; break;
            case 3: posX = -120f; break;
            case 4: posX = -180f; break;
        }

        for (int i = 0; i < objIndex; i++)
        {
            _itemTrs[i].localPosition = new Vector3(posX + 120f * i, 82f, 0f);
        }
    }

    public void OnClickReward()
    {
        // 파티클 정지
        UnitySingleton<TopUI>.Instance.StopMenuPurchaseParticle();

        // Param 1 tells the listener the reward was accepted.
        popupParam.param = 1;
        OnPopupCustom();
    }
}
