// Stand-in for NGUI's UIButtonColor: a button's state (normal, hover, pressed, disabled) and the colours meant for it.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    // The colours meant for the Normal and Hover states (held only: nothing is drawn).
    public Color defaultColor = Color.white;
    public Color hover = Color.white;

    protected State mState = State.Normal;

    public State state
    {
        get { return mState; }
        set { SetState(value, false); }
    }

    /// <summary>Whether the button answers events.</summary>
    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    public virtual void SetState(State state, bool instant)
    {
        mState = state;
    }

    public virtual void OnHover(bool isOver)
    {
        if (isEnabled && mState != State.Pressed)
        {
            SetState(isOver ? State.Hover : State.Normal, false);
        }
    }

    public virtual void OnPress(bool isPressed)
    {
        if (!isEnabled)
        {
            return;
        }
        if (isPressed)
        {
            SetState(State.Pressed, false);
        }
        else
        {
            SetState(UICamera.hoveredObject == gameObject ? State.Hover : State.Normal, false);
        }
    }
}
