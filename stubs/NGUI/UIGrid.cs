// Stand-in for NGUI: UIGrid, which lays its active children out in cells.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public enum Sorting { None, Alphabetic, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    /// <summary>Cells in a row (or column) before the next one starts; 0 keeps one line.</summary>
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>Set to lay the children out on the next Update.</summary>
    public bool repositionNow;
    /// <summary>The order used when sorting is Custom.</summary>
    public Comparison<Transform> onCustomSort;

    void Update()
    {
        if (repositionNow) Reposition();
    }

    /// <summary>Places the active children in order (by name when Alphabetic), left to right and top down.</summary>
    public void Reposition()
    {
        repositionNow = false;
        List<Transform> children = new List<Transform>();
        foreach (Transform child in transform)
            if (child.gameObject.activeSelf) children.Add(child);
        if (sorting == Sorting.Alphabetic) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        else if (sorting == Sorting.Custom && onCustomSort != null) children.Sort(onCustomSort);

        for (int i = 0; i < children.Count; ++i)
        {
            int cell = maxPerLine > 0 ? i % maxPerLine : i;
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            Vector3 p = children[i].localPosition;
            children[i].localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cell * cellWidth, -line * cellHeight, p.z)
                : new Vector3(line * cellWidth, -cell * cellHeight, p.z);
        }
    }
}
