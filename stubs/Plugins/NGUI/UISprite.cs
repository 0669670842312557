// Stand-in for NGUI's UISprite: a widget naming a sprite of an atlas, with a fill amount (nothing is drawn).
using UnityEngine;

public class UISprite : UIWidget
{
    string mSpriteName = "";
    float mFillAmount = 1f;

    public UIAtlas atlas;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value ?? ""; }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }

    /// <summary>The atlas's data for spriteName, or null when there is no atlas or no such sprite.</summary>
    public UISpriteData GetAtlasSprite()
    {
        return atlas != null ? atlas.GetSprite(mSpriteName) : null;
    }
}
