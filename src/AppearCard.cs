/*
 * Calls CardManager.ResetAppearCard(false) whenever this object receives OnClick.
 */
using UnityEngine;

public class AppearCard : MonoBehaviour 
{
    void OnClick()
    {
        UnitySingleton<CardManager>.Instance.ResetAppearCard(false);
    }
}
