/*
 * Draws a frames-per-second label at the top left. Update rebuilds the label area and font when
 * the screen size changes, then counts frames into one of three one-second slots. OnGUI shows the
 * average of those slots, which is recomputed once per second of unscaled time.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    public const int FrameCountRate = 3;

    public Vector2 margin = new Vector2(20, 10);
    public Color textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
    private Rect guiRect;
    private GUIStyle style;

    private float deltaTime;
    private int[] frame_count = new int[FrameCountRate];
    private int screen_w, screen_h;
    private int fps_count, frame_index;

    void Start()
    {
        SetFontStyle();
        ScreenSizeCheck();
    }

    void SetFontStyle()
    {
        style = new GUIStyle();
        style.alignment = TextAnchor.UpperLeft;
        // Font size is 2% of screen height with integer division, e.g. 1080 gives 21.
        style.fontSize = Screen.height * 2 / 100;
        style.normal.textColor = textColor;
    }

    bool ScreenSizeCheck()
    {
        int w = Screen.width, h = Screen.height;

        // check screen is changed
        if (screen_w != w || screen_h != h)
        {
            screen_w = w;
            screen_h = h;
            guiRect = new Rect(margin.x, margin.y, w, h * 2 / 100);
            SetFontStyle();
            return true;
        }

        return false;
    }

    void Update()
    {
        ScreenSizeCheck();
        FrameUpdateRate();
    }

    void FrameUpdateRealTime()
    {
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    void FrameUpdateRate()
    {
        deltaTime += Time.unscaledDeltaTime;
        ++frame_count[frame_index];
        if (deltaTime >= 1.0f)
        {
            // Subtracting one second instead of zeroing keeps the overshoot, e.g. 1.02 s leaves
            // 0.02 s for the next window.
            --deltaTime;

            int total = 0;
            for (int i = 0; i < FrameCountRate; ++i)
                total += frame_count[i];
            // Integer average, e.g. 58+60+62 gives 60; until three windows have passed, the zero
            // slots lower it, e.g. 60+0+0 gives 20.
            fps_count = total / FrameCountRate;

            // next buffer
            ++frame_index;
            if (frame_index >= FrameCountRate)
                frame_index = 0;
            // The new slot still holds the count from three windows ago, so it is cleared before
            // counting resumes.
            frame_count[frame_index] = 0;
        }
    }

    void OnGUI()
    {
        Rect draw_rect = guiRect;
        // Position is re-read from margin on every draw, so margin changes apply without a
        // screen-size change.
        draw_rect.x = margin.x;
        draw_rect.y = margin.y;
        draw_rect = GUIDrawFrameRate(draw_rect);
    }

    Rect GUIDrawFrameRealTime(Rect rect)
    {
        float ms = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.} fps  ({1:0.0} ms)", fps, ms);
        GUI.Label(rect, text, style);
        return rect;
    }

    Rect GUIDrawFrameRate(Rect rect)
    {
        string text = string.Format("{0:0.} fps", fps_count);
        GUI.Label(rect, text, style);
        return rect;
    }
}
