/*
 * Holds the in-game UI references and fades the tap-to-play label. IngameUiInit must run before
 * the other methods, because it finds the stage manager, UI root, UI camera, tap-to-play label and
 * new-game panel by their scene names. CheckCornerPos reads the UI camera it stores and fills two
 * static fields once per process. MenuProc and SwitchTabToPlay act only on the tap-to-play objects
 * that IngameUiInit found.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;

public class IngameUIController : UnitySingleton<IngameUIController>
{
    private StringBuilder _sb = new StringBuilder();
    #region Json Data
    // 컨트롤러는 데이터만 가진다.
    public Camera _uiCamera { get; private set; }
    public UIRoot _uiRoots { get; private set; }
    public Transform _uiRootTr { get; private set; }
    public GameObject _newGamePanel { get; private set; }
    public bool _isInit { get; private set; }
    #endregion

    private Transform _transform;
    private StageManager _stageManager;

    private GameObject _tapToPlay;
    private UILabel _tapToPlayLabel;


    private IEnumerator _bonusBalloonProc;
    private float _balloonTime = 0f;
    public static Vector3[] _cornerPos;     // 코너에서 너무 멀리 떨어져서 나오지 않도록 재정리
    public static Vector3 _cardPanelCenter;

    protected override void Init()
    {

    }

    public void IngameUiInit()
    {
        _transform = transform;
        // GameObject.Find returns null when no object has that name, so each lookup here then
        // throws on GetComponent or transform.
        _stageManager = GameObject.Find("StageManager").GetComponent<StageManager>();
        _uiRootTr = GameObject.Find("UI Root").transform;
        _uiRoots = _uiRootTr.GetComponent<UIRoot>();
        _uiCamera = _uiRootTr.Find("Camera").GetComponent<Camera>();
        _tapToPlay = _transform.Find("TouchToStart").gameObject;
        _tapToPlayLabel = _tapToPlay.GetComponent<UILabel>();
        _newGamePanel = _transform.Find("NewGamePanel").gameObject;
        _isInit = true;
    }

    public void CheckCornerPos()
    {
        // The corners are static, so they are computed once and shared, and later camera or screen
        // changes do not refresh them.
        if (_cornerPos != null)
            return;

        _cornerPos = new Vector3[4];

        // Both anchors are moved into viewport space so that only their heights are kept and the
        // width can be set as fixed fractions.
        Vector3 viewPortCard = _uiCamera.WorldToViewportPoint(CardManager.Instance._appearCardPos.position);
        Vector3 viewPortScore = _uiCamera.WorldToViewportPoint(BotUI.Instance._winningStreakAnchor.position);

        // Points 0 and 1 sit at the card height at 10% and 90% of the width, and points 2 and 3 at
        // the streak height run back right to left, so the four points go around one rectangle.
        // The z of 1 places them one unit in front of the camera.
        _cornerPos[0] = _uiCamera.ViewportToWorldPoint(new Vector3(0.1f, viewPortCard.y, 1f));
        _cornerPos[1] = _uiCamera.ViewportToWorldPoint(new Vector3(0.9f, viewPortCard.y, 1f));
        _cornerPos[2] = _uiCamera.ViewportToWorldPoint(new Vector3(0.9f, viewPortScore.y, 1f));
        _cornerPos[3] = _uiCamera.ViewportToWorldPoint(new Vector3(0.1f, viewPortScore.y, 1f));

        // The viewport height is the midpoint of the two anchors: with a card height of 0.2 and a
        // streak height of 0.8, (0.2 - 0.8) * 0.5 + 0.8 gives 0.5.
        _cardPanelCenter = _uiCamera.ViewportToWorldPoint(new Vector3(0.5f, (viewPortCard.y - viewPortScore.y) * 0.5f + viewPortScore.y, 1f));

    }

    public void MenuProc(bool value, float speed = 10f)
    {
       StartCoroutine(MenuAlphaProc(value, speed));
    }
    private IEnumerator MenuAlphaProc(bool value, float spd)
    {
        float fs = 0f;
        float speed = spd;
        float start = 1f;
        float end = 0f;
        if (value)
        {
            // alpha : 0 to 1
            start = 0f;
            end = 1f;
        }
        else
        {
            // alpha : 1 to 0
            start = 1f;
            end = 0f;
        }

        // With the default speed of 10, fs reaches 1 in about 0.1 seconds. The last step can
        // overshoot 1, but Mathf.Lerp clamps it.
        while (fs < 1f)
        {
            fs += Time.deltaTime * speed;
            _tapToPlayLabel.alpha = Mathf.Lerp(start, end, fs);
            yield return null;
        }
        // This sets the exact target alpha after the loop, so the label ends fully shown or fully
        // hidden whatever the frame timing.
        _tapToPlayLabel.alpha = end;
    }

    public void SwitchTabToPlay(bool value = true)
    {
        _tapToPlay.SetActive(value);
    }
}
