using System;
using System.Collections.Generic;

/// <summary>
/// Search entry that refers to a node by id; A* fills F, best-first fills Fv.
/// </summary>
public class NodeSearch : IComparable<NodeSearch> {
    private int id;  // References the ID of WaypointListNode
    public int F; // For others (A*)
    public float Fv; // This is for BestFirst Search!

    public NodeSearch(int i, int f) // Native F, not Fvalue
    {
        this.id = i;
        this.F = f;
    }
    public NodeSearch(int i, float f) // New F, Fvalue, not Native F
    {
        this.id = i;
        this.Fv = f;
    }
    public int ID {
        get { return id; }
        private set { this.id = value; }
    }
    public int CompareTo(NodeSearch b) {
        // Orders by the integer F only; entries built with the float constructor all have F 0 and
        // compare equal.
        return this.F.CompareTo(b.F);
    }
}

/// <summary>
/// Orders by the best-first Fv, usable as an external comparer.
/// </summary>
public class SortOnFvalue : IComparer<NodeSearch> {
    public int Compare(NodeSearch a, NodeSearch b) {
        if (a.Fv > b.Fv)
            return 1;
        else if (a.Fv < b.Fv)
            return -1;
        return 0;
    }
}
