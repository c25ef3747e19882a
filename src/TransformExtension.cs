using UnityEngine;

public static class TransformExtension
{
    /// <summary>
    /// The first descendant with this name, searched depth first; null when there is none.
    /// </summary>
    public static Transform FindChildByName(this Transform transform, string name)
    {
        foreach (Transform child in transform)
        {
            if (child.name == name) return child;
            var found = child.FindChildByName(name);
            if (found != null) return found;
        }
        return null;
    }
}
