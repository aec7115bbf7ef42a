using UnityEngine;

/// <summary>
/// Lets the player drag the camera it sits on (the cooking tower's view). UICameraDrag forwards
/// NGUI's press, drag and scroll events here. A drag moves the camera against the finger, scaled
/// per axis by scale (0 locks an axis). On release the camera springs to the nearest item through
/// cameraOnCenter, which registers itself while it is enabled.
/// </summary>
public class UICameraDraggable : MonoBehaviour
{
    public Vector2 scale = Vector2.one;

    [HideInInspector]
    public UICameraOnCenter cameraOnCenter;

    // A scroll wheel step moves as far as a drag of this many pixels.
    const float ScrollWheelFactor = 50f;

    Transform cacheTrans;

    void Awake()
    {
        cacheTrans = transform;
    }

    public void Press(bool isPressed)
    {
        if (!enabled || !NGUITools.GetActive(gameObject))
        {
            return;
        }

        if (isPressed)
        {
            // A spring still running from the last release would fight the finger.
            SpringPosition sp = GetComponent<SpringPosition>();
            if (sp != null)
            {
                sp.enabled = false;
            }
        }
        else if (cameraOnCenter != null && cameraOnCenter.enabled)
        {
            cameraOnCenter.Recenter();
        }
    }

    public void Drag(Vector2 delta)
    {
        if (!enabled || !NGUITools.GetActive(gameObject))
        {
            return;
        }

        Vector3 offset = new Vector3(-delta.x * scale.x, -delta.y * scale.y, 0f);
        cacheTrans.localPosition += offset;
    }

    public void Scroll(float delta)
    {
        Drag(new Vector2(0f, delta * ScrollWheelFactor));
    }
}
