// Stand-in for NGUI's UIEventTrigger: lists of EventDelegates run on UICamera's events, with UIEventTrigger.current set.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists of EventDelegates run when UICamera sends the object its events (OnHover, OnPress, OnSelect,
/// OnClick, OnDoubleClick, OnDrag...), with UIEventTrigger.current set.
/// </summary>
public class UIEventTrigger : MonoBehaviour
{
    /// <summary>The trigger whose list is running, else null.</summary>
    public static UIEventTrigger current;

    public List<EventDelegate> onHoverOver = new List<EventDelegate>();
    public List<EventDelegate> onHoverOut = new List<EventDelegate>();
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
    public List<EventDelegate> onSelect = new List<EventDelegate>();
    public List<EventDelegate> onDeselect = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onDoubleClick = new List<EventDelegate>();
    public List<EventDelegate> onDragStart = new List<EventDelegate>();
    public List<EventDelegate> onDragEnd = new List<EventDelegate>();
    public List<EventDelegate> onDragOver = new List<EventDelegate>();
    public List<EventDelegate> onDragOut = new List<EventDelegate>();
    public List<EventDelegate> onDrag = new List<EventDelegate>();

    // UICamera's events. A disabled trigger ignores them.

    public void OnHover(bool isOver)
    {
        Run(isOver ? onHoverOver : onHoverOut);
    }

    public void OnPress(bool pressed)
    {
        Run(pressed ? onPress : onRelease);
    }

    public void OnSelect(bool selected)
    {
        Run(selected ? onSelect : onDeselect);
    }

    public void OnClick()
    {
        Run(onClick);
    }

    public void OnDoubleClick()
    {
        Run(onDoubleClick);
    }

    public void OnDragStart()
    {
        Run(onDragStart);
    }

    public void OnDragEnd()
    {
        Run(onDragEnd);
    }

    public void OnDragOver(GameObject dragged)
    {
        Run(onDragOver);
    }

    public void OnDragOut(GameObject dragged)
    {
        Run(onDragOut);
    }

    public void OnDrag(Vector2 delta)
    {
        Run(onDrag);
    }

    void Run(List<EventDelegate> list)
    {
        if (!enabled)
        {
            return;
        }
        UIEventTrigger previous = current;
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = previous;
        }
    }
}
