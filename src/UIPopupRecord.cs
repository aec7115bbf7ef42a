/*
 * Shows the player's stored play statistics and a seven-day play-count bar chart, and can share a
 * rendered image of them. OnAwake fills two matching sets of widgets from AppManager's UserPlay
 * data with the same text: the visible ones under "Bg" and a copy under "Bg/ShareTexture".
 * InitGraph colours and sizes the bars and starts GraphProc, which animates only the visible chart
 * and writes the final values to both sets when it ends. The share buttons do nothing while that
 * coroutine runs. Otherwise RenderToTexture draws the share copy through a dedicated camera into a
 * texture and hands it to ShareManager, which reports back through ShareResult.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 내 기록 팝업
/// </summary>
public class UIPopupRecord : UIPopupBase
{
    [Header("Top")]
    private UILabel _rateValue = null; // 승률 값
    private UILabel _winningStreakValue = null; // 최고연승 값
    private UILabel _totalGameCountValue = null; // 총 시작횟수 값
    private UILabel _winGameCountValue = null; // 총 승리횟수 값
    private UILabel _bestCoinCountValue = null; // 모은 코인 수 값
    private UILabel _totalGameTimeValue = null; // 총 플레이시간 값
    private UILabel _bestWinTimeValue = null; // 빠른 클리어 시간 값
    private UILabel _avgWinTimeValue = null; // 평균 클리어 시간 값
    private GameObject _rankingObj = null; // 랭킹 오브젝트
    private UISprite _rankingIcon = null; // 랭킹 아이콘
    private GameObject _closeBtn = null; // 닫기버튼

    [Header("Bottom")]
    private GameObject[] _graphObjs = null; // 그래프 오브젝트
    private UILabel[] _date = null; // 날짜
    private UILabel[] _playCount = null; // 플레이 횟수
    private UISprite[] _graph = null; // 바 그래프
    private UISprite[] _bubble = null; // 버블
    /// <summary>
    /// Label colours by index: 1 is used for the bubble count of the top three bars, 2 for the date
    /// of the top bar, and 0 for the other dates and for the counts of bars outside the top three.
    /// </summary>
    private Color[] _labelColor =
    {
            new Color(0.329f, 0.329f, 0.329f, 1), // dadada9 high
            new Color(1f, 1f, 1f, 1), // fff low
            new Color(1f, 0f, 0.447f, 1), // ff0072 data
        };
    /// <summary>
    /// Bar and bubble colours by rank: 0 for the highest distinct count, 1 for the second, 2 for
    /// the third, 3 for every other day, including days with no plays.
    /// </summary>
    private Color[] _spriteColor =
    {
            new Color(1f, 0f, 0.447f, 1), // high ff0072
            new Color(0f, 0.729f, 1f, 1), // middle 00baff
            new Color(0.521f, 0.792f, 0.129f, 1), // low 85ca21
            new Color(0.662f, 0.701f, 0.717f, 1), // none b1b3b7
        };
    /// <summary>
    /// x is the fixed bar width; y is the full bar height that the highest count reaches. Other
    /// bars get y scaled by count / highest.
    /// </summary>
    private Dimension _baseDimension = new Dimension(30, 130); // 그래프 사이즈
    /// <summary>
    /// Holds the running GraphProc coroutine. While it is non-null, sharing is blocked and closing
    /// stops it; GraphProc clears it when it finishes.
    /// </summary>
    private IEnumerator _graphProc = null; // 그래프 효과 코루틴

    // 공유
    private SHARE_KIND _shareKind = SHARE_KIND.NONE; // 공유 종류
    /// <summary>
    /// Root of the off-screen copy of the record layout that the share camera renders. Every
    /// _share* widget is looked up relative to it.
    /// </summary>
    private GameObject _shareObj = null; // 공유 오브젝트
    [Header("Share")]
    [Header("Top")]
    private UILabel _shareRateValue = null; // 승률 값
    private UILabel _shareWinningStreakValue = null; // 최고연승 값
    private UILabel _shareTotalGameCountValue = null; // 총 시작횟수 값
    private UILabel _shareWinGameCountValue = null; // 총 승리횟수 값
    private UILabel _shareBestCoinCountValue = null; // 모은 코인 수 값
    private UILabel _shareTotalGameTimeValue = null; // 총 플레이시간 값
    private UILabel _shareBestWinTimeValue = null; // 빠른 클리어 시간 값
    private UILabel _shareAvgWinTimeValue = null; // 평균 클리어 시간 값

    [Header("Bottom")]
    private GameObject[] _shareGraphObjs = null; // 그래프 오브젝트
    private UILabel[] _shareDate = null; // 날짜
    private UILabel[] _sharePlayCount = null; // 플레이 횟수
    private UISprite[] _shareGraph = null; // 바 그래프
    private UISprite[] _shareBubble = null; // 버블

    [Header("Render")]
    private Camera _shareCamera = null; // 캡쳐용 캠
    /// <summary>
    /// Size in pixels of the render texture and the captured image. rendery also sets the share
    /// camera's orthographic size.
    /// </summary>
    private int renderx = 1024; // 캡쳐 해상도 X
    private int rendery = 1024; // 캡쳐 해상도 Y
    /// <summary>
    /// Pixel offset passed to ReadPixels. Nothing in this class assigns these, so the read starts
    /// at the texture's corner (0,0).
    /// </summary>
    private int rectx;
    private int recty;
    
    private static PopupMessage _popupMessage;

    protected override void OnAwake()
    {
        base.OnAwake();

        // Looked up first because every _share* lookup below is relative to this object.
        _shareObj = transform.Find("Bg/ShareTexture").gameObject;

        _rateValue = transform.Find("Bg/Rate/Value").GetComponent<UILabel>();
        _shareRateValue = _shareObj.transform.Find("Rate/Value").GetComponent<UILabel>();
        // A zero win count shows "0%" directly. Otherwise the rate is wins / total × 100 with one
        // decimal, for example 3 wins of 8 games gives "37.5%".
        if (UnitySingleton<AppManager>.Instance.UserPlay.winGameCount == 0)
        {
            _shareRateValue.text = _rateValue.text = "0%";
        }
        else
        {
            // The chained assignment writes the same string to the visible label and to its share
            // copy. Every statistic below follows this pattern, so the captured image matches the
            // screen.
            _shareRateValue.text = _rateValue.text = string.Format("{0:#,##0.0}%", (((float)UnitySingleton<AppManager>.Instance.UserPlay.winGameCount / (float)UnitySingleton<AppManager>.Instance.UserPlay.totalGameCount) * 100.0f));
        }
        _winningStreakValue = transform.Find("Bg/WinningStreak/Value").GetComponent<UILabel>();
        _shareWinningStreakValue = _shareObj.transform.Find("WinningStreak/Value").GetComponent<UILabel>();
        _shareWinningStreakValue.text = _winningStreakValue.text = string.Format("{0:#,##0}", UnitySingleton<AppManager>.Instance.UserPlay.bestWinningStreak);
        _totalGameCountValue = transform.Find("Bg/TotalGameCount/Value").GetComponent<UILabel>();
        _shareTotalGameCountValue = _shareObj.transform.Find("TotalGameCount/Value").GetComponent<UILabel>();
        _shareTotalGameCountValue.text= _totalGameCountValue.text = string.Format("{0:#,##0}", UnitySingleton<AppManager>.Instance.UserPlay.totalGameCount);
        _winGameCountValue = transform.Find("Bg/WinGameCount/Value").GetComponent<UILabel>();
        _shareWinGameCountValue = _shareObj.transform.Find("WinGameCount/Value").GetComponent<UILabel>();
        _shareWinGameCountValue.text = _winGameCountValue.text = string.Format("{0:#,##0}", UnitySingleton<AppManager>.Instance.UserPlay.winGameCount);
        _bestCoinCountValue = transform.Find("Bg/BestCoinCount/Value").GetComponent<UILabel>();
        _shareBestCoinCountValue = _shareObj.transform.Find("BestCoinCount/Value").GetComponent<UILabel>();
        _shareBestCoinCountValue.text = _bestCoinCountValue.text = string.Format("{0:#,##0}", UnitySingleton<AppManager>.Instance.UserPlay.bestCoinCount);
        _totalGameTimeValue = transform.Find("Bg/TotalGameTime/Value").GetComponent<UILabel>();
        _shareTotalGameTimeValue = _shareObj.transform.Find("TotalGameTime/Value").GetComponent<UILabel>();
        _shareTotalGameTimeValue.text = _totalGameTimeValue.text = GetTime(UnitySingleton<AppManager>.Instance.UserPlay.totalGameTime);
        _bestWinTimeValue = transform.Find("Bg/BestWinTime/Value").GetComponent<UILabel>();
        _shareBestWinTimeValue = _shareObj.transform.Find("BestWinTime/Value").GetComponent<UILabel>();
        _shareBestWinTimeValue.text = _bestWinTimeValue.text = GetTime(UnitySingleton<AppManager>.Instance.UserPlay.bestWinTime);
        _avgWinTimeValue = transform.Find("Bg/AvgWinTime/Value").GetComponent<UILabel>();
        _shareAvgWinTimeValue = _shareObj.transform.Find("AvgWinTime/Value").GetComponent<UILabel>();
        _shareAvgWinTimeValue.text = _avgWinTimeValue.text = GetTime(UnitySingleton<AppManager>.Instance.GetAvgWinTime());
        _rankingObj = transform.Find("Bg/Ranking").gameObject;
        _rankingIcon = _rankingObj.transform.Find("icon").GetComponent<UISprite>();

        // Each button gets two click handlers: the action and then the click sound.
        UIButtonEvent buttonEvent = UIButtonEvent.Get(_rankingObj);
        buttonEvent.AddClickEvent(OnClickRanking);
        buttonEvent.AddClickEvent(buttonEvent.PlaySoundClick);

        // MakePixelPerfect resizes the NGUI sprite to the native size of the sprite set on the
        // line before, so it must come after spriteName.
        _rankingIcon.spriteName = "AOS_leaderboard";
        _rankingIcon.MakePixelPerfect();

        _closeBtn = transform.Find("Bg/Close").gameObject;
        
        buttonEvent = UIButtonEvent.Get(_closeBtn);
        buttonEvent.AddClickEvent(OnClickClose);
        buttonEvent.AddClickEvent(buttonEvent.PlaySoundClick);

        _graphObjs = new GameObject[7];
        _date = new UILabel[7];
        _playCount = new UILabel[7];
        _graph = new UISprite[7];
        _bubble = new UISprite[7];

        _shareGraphObjs = new GameObject[7];
        _shareDate = new UILabel[7];
        _sharePlayCount = new UILabel[7];
        _shareGraph = new UISprite[7];
        _shareBubble = new UISprite[7];
        // Seven fixed slots, named "0" to "6" in the hierarchy, for both the visible chart and the
        // share chart. InitGraph indexes these arrays, so it can only run after this loop.
        for (int i = 0; i < 7; i++)
        {
            _graphObjs[i] = transform.Find(string.Format("Bg/Graph/{0}", i)).gameObject;
            _date[i] = _graphObjs[i].transform.Find("Label").GetComponent<UILabel>();
            _graph[i] = _graphObjs[i].transform.Find("Graph").GetComponent<UISprite>();
            _bubble[i] = _graphObjs[i].transform.Find("Bubble").GetComponent<UISprite>();
            _playCount[i] = _bubble[i].transform.Find("Label").GetComponent<UILabel>();

            _shareGraphObjs[i] = _shareObj.transform.Find(string.Format("Graph/{0}", i)).gameObject;
            _shareDate[i] = _shareGraphObjs[i].transform.Find("Label").GetComponent<UILabel>();
            _shareGraph[i] = _shareGraphObjs[i].transform.Find("Graph").GetComponent<UISprite>();
            _shareBubble[i] = _shareGraphObjs[i].transform.Find("Bubble").GetComponent<UISprite>();
            _sharePlayCount[i] = _shareBubble[i].transform.Find("Label").GetComponent<UILabel>();
        }
        InitGraph();

        _shareCamera = transform.Find("Camera").GetComponent<Camera>();
    }

    /// <summary>
    /// Assigns dates, colours and target heights to the seven bars and leaves each bar at zero
    /// height so GraphProc can grow it. It reads entries 0 to 6 of playCountGraph and places entry
    /// i in slot 6 - i, so the list is expected to hold seven entries. Entry 0 goes in the last
    /// slot and entry 6 in the first.
    /// </summary>
    private void InitGraph()
    {
        List<PlayCountGraph> playCountGraph = UnitySingleton<AppManager>.Instance.UserPlay.playCountGraph;

        int max = 0; // 최대값
        int index = 0; // 라벨 인덱스

        // Walks entries 6 down to 0 while index goes 0 up to 6, filling the date labels in reverse
        // entry order.
        for (int i = 6; i >= 0; i--)
        {
            if (max < playCountGraph[i].count) max = playCountGraph[i].count;

            DateTime date = new DateTime(playCountGraph[i]._dateTime);
            // The entry's tick value becomes a DateTime and is shown as "MM.dd", for example
            // 03.07.
            _date[index].text = _shareDate[index].text =  string.Format("{0:00}.{1:00}", date.Month, date.Day);
            // Counts start at 0 and GraphProc animates them up to the real value.
            _playCount[index].text = _sharePlayCount[index].text = string.Format("{0:#,##0}", 0);

            index++;
        }

        // Collects the distinct positive counts. Days with zero plays are skipped, so they can
        // never be ranked high, middle or low.
        List<int> list = new List<int>();
        for (int i = 0; i < playCountGraph.Count; i++)
        {
            if (playCountGraph[i].count <= 0)
            {
                continue;
            }

            if (list.Count <= 0)
            {
                list.Add(playCountGraph[i].count);
            }
            else if (!list.Contains(playCountGraph[i].count))
            {
                list.Add(playCountGraph[i].count);
            }
        }
        // The comparer sorts in descending order, so for counts {3,5,5,0,2,1,4} the list becomes
        // [5,4,3,2,1].
        list.Sort(new PlayCountGraphComparer());

        // The first three distinct values become high, middle and low (5, 4 and 3 in the example).
        // Ranks with no value stay -1, which no positive count can match.
        int high = -1;
        int middle = -1;
        int low = -1;
        for (int i = 0; i < list.Count; i++)
        {
            if (i == 0)
            {
                high = list[i];
            }
            else if (i == 1)
            {
                middle = list[i];
            }
            else if (i == 2)
            {
                low = list[i];
            }
        }

        float rate = 0f; // 비율
        // Slots are filled from the end, so entry i lands in slot Count-1-i, which is the same
        // slot the date loop above gave it.
        index = playCountGraph.Count - 1;
        List<int> maxList = new List<int>(); // 바 그래프 데이터

        for (int i = 0; i < playCountGraph.Count; i++)
        {

            // The highest count gets the full height _baseDimension.y (130) and is the only bar
            // whose date uses the highlight colour.
            if (high.Equals(playCountGraph[i].count))
            {
                _playCount[index].color = _sharePlayCount[index].color = _labelColor[1];
                _date[index].color = _shareDate[index].color = _labelColor[2];
                _bubble[index].color = _shareBubble[index].color = _spriteColor[0];
                _graph[index].color = _shareGraph[index].color = _spriteColor[0];
                // maxList is filled in entry order, so maxList[i] is the target height of entry i.
                // GraphProc depends on that pairing.
                maxList.Add(_baseDimension.y);
                _graph[index].SetDimensions(_baseDimension.x, 0);
                _shareGraph[index].SetDimensions(_baseDimension.x, 0);
            }
            else if (middle.Equals(playCountGraph[i].count))
            {
                _playCount[index].color = _sharePlayCount[index].color = _labelColor[1];
                _date[index].color = _shareDate[index].color =_labelColor[0];
                _bubble[index].color = _shareBubble[index].color = _spriteColor[1];
                _graph[index].color = _shareGraph[index].color = _spriteColor[1];
                // Height is proportional to the highest count. With high 5, a count of 4 gives 130
                // × 0.8 = 104.
                rate = (float)playCountGraph[i].count / high;
                maxList.Add((int)(_baseDimension.y * rate));
                _graph[index].SetDimensions(_baseDimension.x, 0);
                _shareGraph[index].SetDimensions(_baseDimension.x, 0);
            }
            else if (low.Equals(playCountGraph[i].count))
            {
                _playCount[index].color = _sharePlayCount[index].color = _labelColor[1];
                _date[index].color = _shareDate[index].color = _labelColor[0];
                _bubble[index].color = _shareBubble[index].color = _spriteColor[2];
                _graph[index].color = _shareGraph[index].color = _spriteColor[2];
                rate = (float)playCountGraph[i].count / high;
                maxList.Add((int)(_baseDimension.y * rate));
                _graph[index].SetDimensions(_baseDimension.x, 0);
                _shareGraph[index].SetDimensions(_baseDimension.x, 0);
            }
            else
            {
                _playCount[index].color = _sharePlayCount[index].color = _labelColor[0];
                _date[index].color = _shareDate[index].color = _labelColor[0];
                _bubble[index].color = _shareBubble[index].color = _spriteColor[3];
                _graph[index].color = _shareGraph[index].color = _spriteColor[3];

                // Zero-play days get height 0. Any other count outside the top three is still
                // scaled, for example count 2 with high 5 gives (int)52.
                if (playCountGraph[i].count <= 0)
                {
                    rate = 0;
                }
                else
                {
                    rate = (float)playCountGraph[i].count / high;
                }

                maxList.Add((int)(_baseDimension.y * rate));
                _graph[index].SetDimensions(_baseDimension.x, 0);
                _shareGraph[index].SetDimensions(_baseDimension.x, 0);
            }

            index--;
        }
        // The coroutine is stored so that OnClickClose can stop it and so the share handlers can
        // tell the animation is still running.
        _graphProc = GraphProc(playCountGraph, maxList);
        StartCoroutine(_graphProc);
    }

    /// <summary>
    /// Grows the visible bars and their count labels from zero to the targets over about half a
    /// second, then sets the final heights and counts on both the visible and share charts. The
    /// reversed loop pairs slot i with entry index; with seven entries, index = Count-1-i, which is
    /// the mapping InitGraph used.
    /// </summary>
    private IEnumerator GraphProc(List<PlayCountGraph> data, List<int> dimension)
    {
        float time = 0;
        float maxTime = 1f;
        UnitySingleton<SoundManager>.Instance.PlayEFT(SoundClip.DATA_BAR, 1f);
        while (time < maxTime)
        {
            // Doubling deltaTime makes time reach maxTime 1 after about 0.5 seconds. Lerp clamps
            // its factor to 1, so an overshoot on the last frame is harmless.
            time += Time.deltaTime * 2;

            int index = 0;
            for (int i = data.Count - 1; i >= 0; i--)
            {
                // CeilToInt makes a bar show at least 1 pixel and a count at least 1 as soon as
                // time is positive, for any non-zero target.
                _graph[i].SetDimensions(_baseDimension.x, Mathf.CeilToInt(Mathf.Lerp(0, dimension[index], time)));
                _playCount[i].text = string.Format("{0:#,##0}", Mathf.CeilToInt(Mathf.Lerp(0, data[index].count, time)));
                index++;
            }

            yield return null;
        }
        
        // The share chart is set only here, so a capture taken before this point would show empty
        // bars. That is why the share buttons wait for _graphProc to be cleared.
        int num = 0;
        for (int i = data.Count - 1; i >= 0; i--)
        {
            _graph[i].SetDimensions(_baseDimension.x, dimension[num]);
            _shareGraph[i].SetDimensions(_baseDimension.x, dimension[num]);
            _playCount[i].text = _sharePlayCount[i].text = string.Format("{0:#,##0}", data[num].count);
            num++;
        }

        _graphProc = null;
    }

    /// <summary>
    /// Formats a tick count as localized hour/minute/second text, using the "hour", "min" and "sec"
    /// game texts as unit suffixes.
    /// </summary>
    private string GetTime(long tick)
    {
        TimeSpan time = new TimeSpan(tick);

        // Under one hour the hours are left out, and under one minute only seconds are shown, for
        // example 45s or 12min 5s.
        if (time.TotalHours < 1)
        {
            if (time.TotalMinutes < 1)
            {
                return string.Format("{0:#0}{1}", time.Seconds, UnitySingleton<DataManager>.Instance.GetGameText("sec"));
            }
            return string.Format("{0:#0}{1}{2:#0}{3}", time.Minutes, UnitySingleton<DataManager>.Instance.GetGameText("min"), time.Seconds, UnitySingleton<DataManager>.Instance.GetGameText("sec"));
        }
        else if (time.TotalDays > 1)
        {
            // Above one day the days are folded into the hours, for example 1 day 1h 1m 1s is
            // shown as 25 hours, 1 minute and 1 second.
            int hour = (time.Days * 24) + time.Hours;
            return string.Format("{0:#,##0}{1}{2:#0}{3}{4:#0}{5}", hour, UnitySingleton<DataManager>.Instance.GetGameText("hour"), time.Minutes, UnitySingleton<DataManager>.Instance.GetGameText("min"), time.Seconds, UnitySingleton<DataManager>.Instance.GetGameText("sec"));
        }

        // From one hour up to a day: TimeSpan.Hours, Minutes and Seconds each shown with their
        // unit.
        return string.Format("{0:#0}{1}{2:#0}{3}{4:#0}{5}", time.Hours, UnitySingleton<DataManager>.Instance.GetGameText("hour"), time.Minutes, UnitySingleton<DataManager>.Instance.GetGameText("min"), time.Seconds, UnitySingleton<DataManager>.Instance.GetGameText("sec"));
    }

    /// <summary>
    /// 클릭 : 랭킹
    /// </summary>
    private void OnClickRanking()
    {
        UnitySingleton<SocialManager>.Instance.ShowLeaderBoard();
    }
    
    /// <summary>
    /// 클릭 : 닫기
    /// </summary>
    private void OnClickClose()
    {
        // Stops the bar animation, if it is still running, before the popup is closed.
        if (_graphProc != null)
        {
            StopCoroutine(_graphProc);
            _graphProc = null;
        }

        UnitySingleton<AdsManager>.Instance.ShowFullBanner();

        OnPopupCustom();
    }

    /// <summary>
    /// 클릭 : 트위터
    /// </summary>
    public void OnClickTwitter()
    {
        // Ignored while the chart is still animating, so the captured share copy always has its
        // final bars.
        if (_graphProc != null)
        {
            return;
        }
        _shareKind = SHARE_KIND.TWITTER;
        CaptureScreen();
    }

    /// <summary>
    /// 클릭 : 페이스북
    /// </summary>
    public void OnClickFacebook()
    {
        if (_graphProc != null)
        {
            return;
        }
        _shareKind = SHARE_KIND.FACEBOOK;
        CaptureScreen();
    }

    /// <summary>
    /// 클릭 : 인스타
    /// </summary>
    public void OnClickInsta()
    {
        if (_graphProc != null)
        {
            return;
        }
        _shareKind = SHARE_KIND.INSTA;
        CaptureScreen();
    }

    /// <summary>
    /// Starts the capture coroutine. It reads _shareKind, so that field must be set before this is
    /// called.
    /// </summary>
    public void CaptureScreen()
    {
        StartCoroutine(RenderToTexture());
    }

    private IEnumerator RenderToTexture()
    {
        // Scales the camera's orthographic size by the capture height relative to the UI root's
        // active height.
        _shareCamera.orthographicSize = (float)rendery / (float)UnitySingleton<IngameUIController>.Instance._uiRoots.activeHeight;
        // Waits until the current frame has finished rendering before the camera is rendered by
        // hand.
        yield return new WaitForEndOfFrame();
        int Width = renderx; //1024
        int Height = rendery;  //1024

        int targetHigh = renderx; //1024;
        int targetheight = rendery; //1024;

        // Temporary 1024×1024 target with a 24-bit depth buffer. It is destroyed below once its
        // pixels have been copied.
        RenderTexture rt = new RenderTexture(Width, Height, 24);

        _shareCamera.targetTexture = rt;
        _shareCamera.Render();

        RenderTexture.active = rt;


        // RGB24 without mipmaps, so the image has no alpha channel.
        Texture2D screenShot = new Texture2D(targetHigh, targetheight, TextureFormat.RGB24, false);
        // ReadPixels copies from the active render texture, which is why RenderTexture.active is
        // set to rt beforehand.
        screenShot.ReadPixels(new Rect(rectx, recty, Width, Height), 0, 0);

        // Apply uploads the copied pixels to the texture before it is handed to the share call.
        screenShot.Apply();
        RenderTexture.active = null;
        _shareCamera.targetTexture = null;

        // Restores the active target and the camera target before freeing rt, so neither still
        // points at the destroyed texture.
        Destroy(rt);

        
        // Sends the image to the service chosen by the button, with a Japanese hashtag when the
        // app language is JPN and the romanized one otherwise. Twitter and Facebook also get the
        // localized app name; Instagram gets only the image and the hashtag.
        switch (_shareKind)
        {
            case SHARE_KIND.TWITTER:
                switch (AppManager.Language)
                {
                    case AppLanguage.JPN: UnitySingleton<ShareManager>.Instance.TwitterShare(UnitySingleton<DataManager>.Instance.GetGameText("app_name"), "#ソリティアクッキングタワー", screenShot, ShareResult, SHARE_CALL.STAT); break;
                    default: UnitySingleton<ShareManager>.Instance.TwitterShare(UnitySingleton<DataManager>.Instance.GetGameText("app_name"), "#solitairecookingtower", screenShot, ShareResult, SHARE_CALL.STAT); break;
                }
                break;
            case SHARE_KIND.FACEBOOK:
                switch (AppManager.Language)
                {
                    case AppLanguage.JPN: UnitySingleton<ShareManager>.Instance.FacebookShare(UnitySingleton<DataManager>.Instance.GetGameText("app_name"), "#ソリティアクッキングタワー", screenShot, ShareResult, SHARE_CALL.STAT); break;
                    default: UnitySingleton<ShareManager>.Instance.FacebookShare(UnitySingleton<DataManager>.Instance.GetGameText("app_name"), "#solitairecookingtower", screenShot, ShareResult, SHARE_CALL.STAT); break;
                }
                break;
            case SHARE_KIND.INSTA:
                switch (AppManager.Language)
                {
                    case AppLanguage.JPN: UnitySingleton<ShareManager>.Instance.InstarShare(screenShot, "#ソリティアクッキングタワー", ShareResult, SHARE_CALL.STAT); break;
                    default: UnitySingleton<ShareManager>.Instance.InstarShare(screenShot, "#solitairecookingtower", ShareResult, SHARE_CALL.STAT); break;
                }
                break;
        }
    }

    /// <summary>
    /// 공유 결과
    /// </summary>
    private void ShareResult(bool value, int code)
    {
        // Only a failure with code 1 shows a popup: an OK dialog whose text is the
        // "installshareapp" format string filled with the localized service name.
        if (value == false && code == 1)
        {
            string message = string.Empty;
            switch (_shareKind)
            {
                case SHARE_KIND.TWITTER: message = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("installshareapp"), UnitySingleton<DataManager>.Instance.GetGameText("twitter")); break;
                case SHARE_KIND.FACEBOOK: message = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("installshareapp"), UnitySingleton<DataManager>.Instance.GetGameText("facebook")); break;
                case SHARE_KIND.INSTA: message = string.Format(UnitySingleton<DataManager>.Instance.GetGameText("installshareapp"), UnitySingleton<DataManager>.Instance.GetGameText("instagram")); break;
            }
            UIPopupBase popup = UIPopupBase.Push(UIPopupPrefab.Ok);
            popup.popupTween = UIPopupTween.Tween;
            popup.PopupTitle = UnitySingleton<DataManager>.Instance.GetGameText("notice");
            popup.PopupText = message;
            popup.onPopupMessage = (popupBase) =>
            {
                UIPopupBase.Pop(popupBase);
            };
        }

        // Cleared after every result, success or failure, so a later callback cannot reuse a stale
        // service choice.
        _shareKind = SHARE_KIND.NONE;
    }
}

/// <summary>
/// Orders integers from largest to smallest. For example Compare(5, 3) returns -1, so 5 is placed
/// first; equal values return 0.
/// </summary>
public class PlayCountGraphComparer : IComparer<int>
{
    public int Compare(int a, int b)
    {
        if (a > b)
        {
            return -1;
        }
        if (a < b)
        {
            return 1;
        }
        return 0;
    }
}
