using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain-data copy of WaypointNode for searching, so the scores can change without touching scene
/// objects.
/// </summary>
public class WaypointListNode {
    public Vector3 position;
    //HACK: Need To Lookup ID Of the Node! For Mutator Algo, This lookup is inevitable!
    public int ID;
    // Because we're using a linked-list, we need to store info about our parent.
    public WaypointListNode parent;

    // Path scores.
    public float F;
    public float H;
    public float G;

    public List<WaypointNode> neighbors;
    public bool active;

    /// <summary>
    /// -1 means not placed yet.
    /// </summary>
    public int sortedIndex = -1;

    public WaypointListNode() { }

    public WaypointListNode(Vector3 p, int id, WaypointListNode wpParent = null, List<WaypointNode> n = null, float f = 0, float g = 0, float h = 0) {
        position = p;
        ID = id;
        parent = wpParent;
        neighbors = n;
        F = f;
        G = g;
        H = h;
    }

    void Start() {

    }
}
