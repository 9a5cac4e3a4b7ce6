// Stand-in for NGUI 2's UIGrid and UITable: they place their children (by localPosition) on Start and on the next
// Update after repositionNow is set, as NGUI does. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted;
    public bool hideInactive = true;
    public bool repositionNow;

    private void Start()
    {
        Reposition();
    }

    private void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    /// <summary>NGUI's layout: cells of cellWidth × cellHeight, maxPerLine to a line (0 = one line), in name order when sorted.</summary>
    public void Reposition()
    {
        List<Transform> children = Children(transform, hideInactive);
        if (sorted)
        {
            children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        }
        int x = 0;
        int y = 0;
        foreach (Transform child in children)
        {
            float z = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }

    internal static List<Transform> Children(Transform parent, bool activeOnly)
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (!activeOnly || child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }
        return children;
    }
}

public class UITable : MonoBehaviour
{
    /// <summary>Children per row (0 = all in one row).</summary>
    public int columns;
    public Vector2 padding;
    public bool repositionNow;

    private void Start()
    {
        Reposition();
    }

    private void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    /// <summary>
    /// Simplified NGUI table: the active children in a grid of `columns`, each column as wide and each row as tall as its
    /// largest child, children top-left aligned in their cells with `padding` around each, rows going down.
    /// A child's extent is the box of its active widgets (relativeSize × localScale, drawn right and down from the widget).
    /// </summary>
    public void Reposition()
    {
        List<Transform> children = UIGrid.Children(transform, true);
        int perRow = columns > 0 ? columns : Math.Max(1, children.Count);
        Vector4[] bounds = new Vector4[children.Count];
        float[] widths = new float[perRow];
        float[] heights = new float[children.Count / perRow + 1];
        for (int i = 0; i < children.Count; i++)
        {
            bounds[i] = Bounds(children[i]);
            widths[i % perRow] = Math.Max(widths[i % perRow], bounds[i].z - bounds[i].x);
            heights[i / perRow] = Math.Max(heights[i / perRow], bounds[i].w - bounds[i].y);
        }
        float top = 0f;
        for (int row = 0; row * perRow < children.Count; row++)
        {
            float left = 0f;
            for (int column = 0; column < perRow && row * perRow + column < children.Count; column++)
            {
                int i = row * perRow + column;
                Transform child = children[i];
                child.localPosition = new Vector3(left + padding.x - bounds[i].x, -top - padding.y - bounds[i].w, child.localPosition.z);
                left += widths[column] + padding.x * 2f;
            }
            top += heights[row] + padding.y * 2f;
        }
    }

    // (minX, minY, maxX, maxY) of the child's active widgets, relative to the child
    private static Vector4 Bounds(Transform child)
    {
        bool any = false;
        Vector4 box = new Vector4(0f, 0f, 0f, 0f);
        Vector3 origin = child.position;
        foreach (UIWidget widget in child.GetComponentsInChildren<UIWidget>())
        {
            Vector3 at = widget.transform.position;
            Vector3 scale = widget.transform.localScale;
            Vector2 size = widget.relativeSize;
            float x = at.x - origin.x;
            float y = at.y - origin.y;
            float width = size.x * scale.x;
            float height = size.y * scale.y;
            box = any
                ? new Vector4(Math.Min(box.x, x), Math.Min(box.y, y - height), Math.Max(box.z, x + width), Math.Max(box.w, y))
                : new Vector4(x, y - height, x + width, y);
            any = true;
        }
        return box;
    }
}
