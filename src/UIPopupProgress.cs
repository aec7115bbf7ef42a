/*
 * Shows a loading indicator while AppManager.ShowProgress is true. OnAwake starts two coroutines.
 * One cycles the sprite through four names, advancing after each full play of its Animation. The
 * other adds "Loading" dots every 0.4 s. Both end on their own once ShowProgress turns false, and
 * StopLoading stops them early.
 */
using System.Collections;
using UnityEngine;

#pragma warning disable 1591

/// <summary>
/// UIPopupProgress.
/// </summary>
public class UIPopupProgress : UIPopupBase
{
    private UISprite _spr = null;
    private UILabel _label = null;
    private AppManager _appManager = null;
    private Animation _ani = null;

    private IEnumerator _loadingProc = null;
    private IEnumerator _loadingLabelProc = null;

    private string[] _sprName = new string[] {
		"L_D", "L_C", "L_S", "L_H"
	};

    private string[] _loaindLabel = new string[] {
        "Loading", "Loading.", "Loading..", "Loading..."
    };

    protected override void OnAwake()
    {
        base.OnAwake();
        if (null == _appManager)
        {
            _appManager = UnitySingleton<AppManager>.Instance;
        }

        _spr = transform.Find("Sprite").GetComponent<UISprite>();
        _ani = _spr.GetComponent<Animation>();
        _label = transform.Find("Label").GetComponent<UILabel>();

        _loadingProc = Loading();
        _loadingLabelProc = LoadingLabel();

        StartCoroutine(_loadingProc);
        StartCoroutine(_loadingLabelProc);
    }

    private IEnumerator Loading()
    {
        int index = 0;
        _spr.spriteName = _sprName[index];

        while (_appManager.ShowProgress)
        {
            _ani.Play();
            while (_ani.isPlaying)
            {
                yield return null;
            }

            // Wraps the sprite index from 3 back to 0.
            if (++index >= _sprName.Length) { index = 0; }
            _spr.spriteName = _sprName[index];
        }
    }

    private IEnumerator LoadingLabel()
    {
        int index = 0;
        float fs = 0.0f;

        _label.text = _loaindLabel[index];

        while(_appManager.ShowProgress)
        {
            fs += Time.deltaTime;
            // Subtracting instead of zeroing keeps the overshoot. For example, fs 0.45 becomes
            // 0.05, so the rhythm stays near 0.4 s.
            if(fs >= 0.4f)
            {
                fs -= 0.4f;
                // The bound comes from _sprName. Both arrays hold four entries, so the index stays
                // between 0 and 3.
                if (++index >= _sprName.Length) { index = 0; }
            }

            _label.text = _loaindLabel[index];
            yield return null;
        }
    }

    public void StopLoading()
    {
        // Nulling the references after stopping makes repeated calls harmless.
        if (_loadingProc != null)
        {
            StopCoroutine(_loadingProc);
            _loadingProc = null;
        }

        if (_loadingLabelProc != null)
        {
            StopCoroutine(_loadingLabelProc);
            _loadingLabelProc = null;
        }
    }
}
