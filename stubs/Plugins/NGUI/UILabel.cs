// Stand-in for NGUI's UILabel: a widget holding its text and text styling (nothing is drawn).
using UnityEngine;

public class UILabel : UIWidget
{
    string mText = "";

    public int fontSize = 16;
    public Color gradientTop = Color.white;
    public Color gradientBottom = Color.white;
    public Color effectColor = Color.black;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    /// <summary>The word drawn at that screen position; no text is laid out here, so none is found (null).</summary>
    public string GetWordAtPosition(Vector3 screenPos)
    {
        return null;
    }

    /// <summary>Typewriter progress: the whole text is always shown here, so there is nothing to advance.</summary>
    public void SetCurrentProgress()
    {
    }
}
