/*
 * Marks a waypoint in the scene and draws it in the editor: a text icon chosen from the object's
 * name or a cube, plus a line to each neighbor. It runs in edit mode, so Start and OnDrawGizmos
 * copy the transform position into the position field, which neighbors use as line ends. In play
 * mode, Start turns off the node's collider.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class WaypointNode : MonoBehaviour {
    public Vector3 position;
    //HACK: Need To Lookup ID Of the Node! For Mutator Algo, This lookup is inevitable!
    public int ID;
    // Because we're using a linked-list, we need to store info about our parent.
    public WaypointNode parent;

    // Path scores.
    public float F;
    public float H;
    public float G;

    public List<WaypointNode> neighbors;
    public bool isActive;

    public WaypointNode() { }

    public WaypointNode(Vector3 p, int id, WaypointNode wpParent = null, List<WaypointNode> n = null, float f = 0, float g = 0, float h = 0) {
        position = p;
        ID = id;
        parent = wpParent;
        neighbors = n;
        F = f;
        G = g;
        H = h;
    }

    // Use this for initialization
    void Start() {
        // Edit mode leaves the collider enabled.
        if (Application.isPlaying) {
            Collider col = GetComponent<Collider>();
            if (col != null) {
                col.enabled = false;
            }
        }
        position = gameObject.transform.position;
    }
    void OnDrawGizmos() {
        position = transform.position;
        // Green when inactive and yellow when active; lines use red instead of green.
        Gizmos.color = !isActive ? Color.green : Color.yellow;
        // A single-character name "B" gives text_B.tif, "A12" gives text_12.tif, and any other
        // name gets a unit cube.
        if (gameObject.name.Length == 1) {
            Gizmos.DrawIcon(position + new Vector3(0, 0.5f, 0), "text_" + gameObject.name + ".tif");
        } else if (gameObject.name.StartsWith("A") && gameObject.name.Length > 1) {
            Gizmos.DrawIcon(position + new Vector3(0, 0.5f, 0), "text_" + gameObject.name.Substring(1) + ".tif");
        } else {
            Gizmos.DrawCube(position + new Vector3(0, 0.5f, 0), new Vector3(1, 1, 1));
        }
        // neighbors must not be null here; null entries in it are skipped.
        foreach (WaypointNode connection in neighbors) {
            if (connection != null) {
                Gizmos.color = !isActive ? Color.red : Color.yellow;
                // Uses the neighbor's stored position, which changes only when that node's own
                // Start or gizmo pass runs.
                Gizmos.DrawLine(position + Vector3.up * .5f, connection.position + Vector3.up * .5f);
            }
        }
    }
}
