// Stand-in for NGUI's NGUITools: add a prefab copy under a parent, find a component upwards, mark parents changed, destroy.
using UnityEngine;

public static class NGUITools
{
    /// <summary>A copy of prefab under parent, at the parent's origin with no rotation and unit scale, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab, parent != null ? parent.transform : null);
        Transform t = go.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        if (parent != null)
        {
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>The first T on the object or its parents, active or not; null when there is none.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go != null ? FindInParents<T>(go.transform) : null;
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T found = t.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>Tells the object's widgets their parent changed (they are marked as changed).</summary>
    public static void MarkParentAsChanged(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        foreach (UIWidget widget in go.GetComponentsInChildren<UIWidget>(true))
        {
            widget.MarkAsChanged();
        }
    }

    /// <summary>Destroys an object; a GameObject leaves its parent at once, so layouts skip it before it is gone.</summary>
    public static void Destroy(Object obj)
    {
        if (obj == null)
        {
            return;
        }
        GameObject go = obj as GameObject;
        if (go != null)
        {
            go.transform.parent = null;
        }
        Object.Destroy(obj);
    }
}
