// Stand-in for NGUI's UIToggle: a checkbox or group option switched by OnClick; changes run onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    /// <summary>The toggle whose onChange list is running, else null.</summary>
    public static UIToggle current;

    static readonly List<UIToggle> sToggles = new List<UIToggle>();

    /// <summary>Toggles sharing a non-zero group are exclusive: turning one on turns the others off.</summary>
    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mValue;

    public bool value
    {
        get { return mValue; }
        set
        {
            if (value == mValue)
            {
                return;
            }
            mValue = value;
            if (value && group != 0)
            {
                foreach (UIToggle other in sToggles.ToArray())
                {
                    if (other != this && other != null && other.group == group)
                    {
                        other.value = false;
                    }
                }
            }
            UIToggle previous = current;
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

    /// <summary>A click flips a checkbox; it turns an option of a group on.</summary>
    public void OnClick()
    {
        if (enabled)
        {
            value = group == 0 ? !mValue : true;
        }
    }

    protected virtual void OnEnable()
    {
        if (!sToggles.Contains(this))
        {
            sToggles.Add(this);
        }
    }

    protected virtual void OnDisable()
    {
        sToggles.Remove(this);
    }
}
