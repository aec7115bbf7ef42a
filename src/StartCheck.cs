/*
 * Lobby-only click handler. It does nothing unless the stage allows a start and no card up/down
 * coroutine is running. Otherwise it turns off tower touches when a tower UI exists and hides the
 * card drop-down.
 */
using UnityEngine;

public class StartCheck : MonoBehaviour
{
    StageManager _stageManager;

    void Awake()
    {
        _stageManager = GameObject.Find("StageManager").GetComponent<StageManager>();
    }

    void OnClick()
    {
        if(_stageManager.CurrentState == GAME_STATUS.LOBBY)
        {
            if(_stageManager._canStart == false)
                return;
            
            if(CardManager.Instance._upDownProc != null)
                return;
                
            UICookingTower uiTower = UICookingTower.Instance;
            if(uiTower != null)
                uiTower.IsEnableTouch = false;
            
            CardManager.Instance.DropDownHide();
        }
    }
}
