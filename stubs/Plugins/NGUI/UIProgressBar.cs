// Stand-in for NGUI's UIProgressBar, UISlider and UIScrollBar: a 0..1 value whose changes run onChange.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A value from 0 to 1 (snapped to numberOfSteps when set); a change runs onChange with
/// UIProgressBar.current set. The runner slides by setting value.
/// </summary>
public class UIProgressBar : MonoBehaviour
{
    /// <summary>The bar whose onChange list is running, else null.</summary>
    public static UIProgressBar current;

    /// <summary>More than 1: the value snaps to that many evenly spaced steps.</summary>
    public int numberOfSteps;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    float mValue;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (numberOfSteps > 1)
            {
                v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
            }
            if (v == mValue)
            {
                return;
            }
            mValue = v;
            UIProgressBar previous = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = previous;
            }
        }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}
