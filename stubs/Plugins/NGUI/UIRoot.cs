// Stand-in for NGUI's UIRoot: the top of a UI hierarchy and the height in virtual pixels it is laid out for.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;

    /// <summary>The UI's height in virtual pixels (the manual height).</summary>
    public int activeHeight
    {
        get { return manualHeight; }
    }
}
