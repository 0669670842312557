// Stand-in for NGUI's UIRect: the base of widgets and panels, which knows the UI element above it.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    /// <summary>The nearest widget or panel on the objects above this one, else null.</summary>
    public UIRect parent
    {
        get
        {
            Transform above = transform.parent;
            return above != null ? NGUITools.FindInParents<UIRect>(above) : null;
        }
    }
}
