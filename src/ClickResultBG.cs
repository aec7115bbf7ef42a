/*
 * Forwards a click on this object to the result screen's background-click handler.
 */
using UnityEngine;

public class ClickResultBG : MonoBehaviour
{
	void OnClick()
	{
		UnitySingleton<UIResult>.Instance.OnClickBG();
	}
}
