// Stand-in for NGUI's UIWidget: a 2D UI element holding its colour, alpha, size and depth (nothing is drawn).
using UnityEngine;

public class UIWidget : UIRect
{
    Color mColor = Color.white;
    int mWidth = 100;
    int mHeight = 100;
    int mDepth;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor = new Color(mColor.r, mColor.g, mColor.b, value); }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = Mathf.Max(0, value); }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = Mathf.Max(0, value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    /// <summary>Width and height.</summary>
    public Vector2 localSize
    {
        get { return new Vector2(mWidth, mHeight); }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    /// <summary>Fits a BoxCollider on the widget to its size (centred, its depth kept).</summary>
    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box != null)
        {
            box.size = new Vector3(mWidth, mHeight, box.size.z);
        }
    }

    // Nothing is drawn here, so there is no geometry to rebuild.
    public virtual void MarkAsChanged()
    {
    }

    public void SetDirty()
    {
        MarkAsChanged();
    }

    public void Update()
    {
    }
}
