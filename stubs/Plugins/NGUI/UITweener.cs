// Stand-in for NGUI's UITweener and Tween*: playing applies the end value at once; onFinished runs at the next Update.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tween: playing it applies its end value at once; it finishes at its next Update (onFinished
/// runs with UITweener.current set, then it disables itself).
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    /// <summary>The tween whose onFinished list is running, else null.</summary>
    public static UITweener current;

    public float duration = 1f;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mForward = true;
    bool mPlayed;
    float mFactor;

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    /// <summary>Applies the end value of that direction (to, or from in reverse) and finishes next Update.</summary>
    public void Play(bool forward)
    {
        mForward = forward;
        Sample(forward ? 1f : 0f);
        mPlayed = true;
        enabled = true;
    }

    /// <summary>Plays back towards the start once moved from it, else forward.</summary>
    public void Toggle()
    {
        Play(!(mFactor > 0f));
    }

    /// <summary>Applies the start value of the current direction (from, or to in reverse).</summary>
    public void ResetToBeginning()
    {
        Sample(mForward ? 0f : 1f);
    }

    /// <summary>Applies the value at factor (0 = from, 1 = to).</summary>
    public void Sample(float factor)
    {
        mFactor = Mathf.Clamp01(factor);
        OnUpdate(mFactor);
    }

    protected abstract void OnUpdate(float factor);

    /// <summary>
    /// The finish of a play. Only a played tween acts: one merely left enabled (as in a scene) just
    /// disables itself, and disabling a played tween before its Update cancels its finish.
    /// </summary>
    protected virtual void Update()
    {
        enabled = false;
        if (!mPlayed)
        {
            return;
        }
        mPlayed = false;
        UITweener previous = current;
        current = this;
        try
        {
            EventDelegate.Execute(onFinished);
        }
        finally
        {
            current = previous;
        }
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    /// <summary>The local position.</summary>
    public Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor)
    {
        value = factor <= 0f ? from : factor >= 1f ? to : Vector3.Lerp(from, to, factor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    /// <summary>The local scale.</summary>
    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor)
    {
        value = factor <= 0f ? from : factor >= 1f ? to : Vector3.Lerp(from, to, factor);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    /// <summary>The alpha of the object's widget, else of its panel.</summary>
    public float value
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                return widget.alpha;
            }
            UIPanel panel = GetComponent<UIPanel>();
            return panel != null ? panel.alpha : 1f;
        }
        set
        {
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.alpha = value;
                return;
            }
            UIPanel panel = GetComponent<UIPanel>();
            if (panel != null)
            {
                panel.alpha = value;
            }
        }
    }

    protected override void OnUpdate(float factor)
    {
        value = factor <= 0f ? from : factor >= 1f ? to : Mathf.Lerp(from, to, factor);
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    /// <summary>The colour of the object's widget.</summary>
    public Color value
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            return widget != null ? widget.color : Color.white;
        }
        set
        {
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.color = value;
            }
        }
    }

    protected override void OnUpdate(float factor)
    {
        value = factor <= 0f ? from : factor >= 1f ? to : Color.Lerp(from, to, factor);
    }
}

public class TweenWidth : UITweener
{
    public int from = 100;
    public int to = 100;

    /// <summary>The width of the object's widget.</summary>
    public int value
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            return widget != null ? widget.width : 0;
        }
        set
        {
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.width = value;
            }
        }
    }

    protected override void OnUpdate(float factor)
    {
        value = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
    }
}

public class TweenHeight : UITweener
{
    public int from = 100;
    public int to = 100;

    /// <summary>The height of the object's widget.</summary>
    public int value
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            return widget != null ? widget.height : 0;
        }
        set
        {
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.height = value;
            }
        }
    }

    protected override void OnUpdate(float factor)
    {
        value = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
    }
}
