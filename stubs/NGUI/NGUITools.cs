// Stand-in for NGUI: NGUITools, helpers for building UI hierarchies.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Instantiates the prefab under the parent, keeping its name, at the parent's origin and layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab, parent.transform);
        go.name = prefab.name;
        go.layer = parent.layer;
        Transform t = go.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        return go;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go) go.SetActive(state);
    }
}
