// Stand-in for NGUI's UIPanel: a group of widgets holding its alpha, depth and clipping region (nothing is drawn).
using UnityEngine;

public class UIPanel : UIRect
{
    public float alpha = 1f;
    public int depth;
    /// <summary>The clipping region: centre x, y and size z (width), w (height).</summary>
    public Vector4 baseClipRegion;
    public Vector2 clipOffset;

    public float height
    {
        get { return baseClipRegion.w; }
    }

    public void Refresh()
    {
    }

    public void SetDirty()
    {
    }

    public void RebuildAllDrawCalls()
    {
    }
}
