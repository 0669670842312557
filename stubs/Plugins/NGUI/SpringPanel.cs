// Stand-in for NGUI's SpringPanel and SpringPosition: springs that move a panel or object to a target (here at once).
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public Vector3 target;

    /// <summary>
    /// Moves the panel object to the local position pos, shifting the panel's clip offset the other way
    /// so its clipping stays on the same content, and returns its SpringPanel.
    /// </summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel spring = go.GetComponent<SpringPanel>();
        if (spring == null)
        {
            spring = go.AddComponent<SpringPanel>();
        }
        spring.target = pos;

        Transform t = go.transform;
        Vector3 delta = pos - t.localPosition;
        t.localPosition = pos;
        UIPanel panel = go.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.clipOffset = new Vector2(panel.clipOffset.x - delta.x, panel.clipOffset.y - delta.y);
        }
        return spring;
    }
}

public class SpringPosition : MonoBehaviour
{
}
