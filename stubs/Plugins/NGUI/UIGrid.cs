// Stand-in for NGUI's UIGrid and UITable: lay out their children in cells or by widget size.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lays out its children in cells on Reposition, at Start, or when repositionNow is set.</summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom,
    }

    public delegate void OnReposition();

    /// <summary>Horizontal fills rows left to right; Vertical fills columns top to bottom.</summary>
    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    /// <summary>Cells per row (or column) before the next one starts; 0 for no limit.</summary>
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>Inactive children take no cell.</summary>
    public bool hideInactive = true;
    public bool repositionNow;
    public OnReposition onReposition;
    /// <summary>The order used when sorting is Custom.</summary>
    public Comparison<Transform> onCustomSort;

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void Update()
    {
        if (repositionNow)
        {
            Reposition();
        }
    }

    /// <summary>The children that take cells, in cell order.</summary>
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        Transform t = transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf)
            {
                list.Add(child);
            }
        }
        Comparison<Transform> order = null;
        switch (sorting)
        {
            case Sorting.Alphabetic:
                order = (a, b) => string.CompareOrdinal(a.name, b.name);
                break;
            case Sorting.Horizontal:
                order = (a, b) => a.localPosition.x.CompareTo(b.localPosition.x);
                break;
            case Sorting.Vertical:
                order = (a, b) => b.localPosition.y.CompareTo(a.localPosition.y);
                break;
            case Sorting.Custom:
                order = onCustomSort;
                break;
        }
        if (order != null)
        {
            // A stable sort, so equal children keep their sibling order.
            List<Transform> sorted = new List<Transform>(list);
            list.Sort((a, b) =>
            {
                int c = order(a, b);
                return c != 0 ? c : sorted.IndexOf(a).CompareTo(sorted.IndexOf(b));
            });
        }
        return list;
    }

    /// <summary>
    /// Puts each child in its cell: the first at (0, 0), then cellWidth to the right (or cellHeight
    /// down), a new line after maxPerLine. Children keep their z. Then onReposition runs.
    /// </summary>
    public void Reposition()
    {
        repositionNow = false;
        int x = 0;
        int y = 0;
        foreach (Transform child in GetChildList())
        {
            float z = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, 0f - cellHeight * y, z)
                : new Vector3(cellWidth * y, 0f - cellHeight * x, z);
            if (maxPerLine > 0 && ++x >= maxPerLine)
            {
                x = 0;
                ++y;
            }
            else if (maxPerLine <= 0)
            {
                ++x;
            }
        }
        if (onReposition != null)
        {
            onReposition();
        }
    }
}

/// <summary>Lays out its active children in rows by widget size on Reposition, at Start, or when repositionNow is set.</summary>
public class UITable : MonoBehaviour
{
    /// <summary>Children per row before the next row starts; 0 for one row.</summary>
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool repositionNow;

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void Update()
    {
        if (repositionNow)
        {
            Reposition();
        }
    }

    /// <summary>
    /// Places the active children left to right in rows of columns, each column as wide and each
    /// row as tall as its largest widget (plus padding), rows going down.
    /// </summary>
    public void Reposition()
    {
        repositionNow = false;
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }
        int perRow = columns > 0 ? columns : Math.Max(1, children.Count);
        int rows = (children.Count + perRow - 1) / perRow;
        float[] widths = new float[perRow];
        float[] heights = new float[rows];
        for (int i = 0; i < children.Count; ++i)
        {
            UIWidget widget = children[i].GetComponent<UIWidget>();
            Vector2 size = widget != null ? widget.localSize : Vector2.zero;
            widths[i % perRow] = Math.Max(widths[i % perRow], size.x + padding.x * 2f);
            heights[i / perRow] = Math.Max(heights[i / perRow], size.y + padding.y * 2f);
        }
        float y = 0f;
        for (int row = 0; row < rows; ++row)
        {
            float x = 0f;
            for (int col = 0; col < perRow && row * perRow + col < children.Count; ++col)
            {
                Transform child = children[row * perRow + col];
                child.localPosition = new Vector3(x + padding.x, 0f - y - padding.y, child.localPosition.z);
                x += widths[col];
            }
            y += heights[row];
        }
    }
}
