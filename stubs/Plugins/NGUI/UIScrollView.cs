// Stand-in for NGUI's UIScrollView and UIDragScrollView: a panel scrolled by moving it; ResetPosition moves it back.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public UIProgressBar verticalScrollBar;

    Vector3 mStartPosition;
    Vector2 mStartClipOffset;
    bool mRemembered;

    public UIPanel panel
    {
        get { return GetComponent<UIPanel>(); }
    }

    protected virtual void Awake()
    {
        Remember();
    }

    /// <summary>Back to the starting position and clip offset, the scroll bar at 0.</summary>
    public void ResetPosition()
    {
        Remember();
        transform.localPosition = mStartPosition;
        UIPanel p = panel;
        if (p != null)
        {
            p.clipOffset = mStartClipOffset;
        }
        if (verticalScrollBar != null)
        {
            verticalScrollBar.value = 0f;
        }
    }

    void Remember()
    {
        if (mRemembered)
        {
            return;
        }
        mRemembered = true;
        mStartPosition = transform.localPosition;
        UIPanel p = panel;
        mStartClipOffset = p != null ? p.clipOffset : Vector2.zero;
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
