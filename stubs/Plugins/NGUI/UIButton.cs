// Stand-in for NGUI's UIButton: runs its onClick list on OnClick (when enabled), with UIButton.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
    /// <summary>The button whose onClick list is running, else null.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    string mNormalSprite;

    /// <summary>
    /// Off when the button is disabled or its collider is (so clicks cannot reach it). Setting it
    /// switches the collider (or the button itself when it has none) and the Disabled state.
    /// </summary>
    public override bool isEnabled
    {
        get
        {
            if (!enabled)
            {
                return false;
            }
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            Collider col = GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = value;
            }
            else
            {
                enabled = value;
            }
            SetState(value ? State.Normal : State.Disabled, true);
        }
    }

    /// <summary>The sprite shown in the Normal state; set on the button's UISprite while the button is Normal.</summary>
    public string normalSprite
    {
        get
        {
            if (mNormalSprite == null)
            {
                UISprite sprite = TargetSprite();
                mNormalSprite = sprite != null ? sprite.spriteName : "";
            }
            return mNormalSprite;
        }
        set
        {
            mNormalSprite = value;
            UISprite sprite = TargetSprite();
            if (sprite != null && mState == State.Normal)
            {
                sprite.spriteName = value;
            }
        }
    }

    /// <summary>The sprite meant for the Hover state (held only).</summary>
    public string hoverSprite;

    public void OnClick()
    {
        if (!isEnabled)
        {
            return;
        }
        UIButton previous = current;
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = previous;
        }
    }

    UISprite TargetSprite()
    {
        return GetComponent<UISprite>();
    }
}
