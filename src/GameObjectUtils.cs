using UnityEngine;

public static class GameObjectUtils
{
    /// <summary>
    /// A copy of the prefab that keeps the prefab's name, without "(Clone)".
    /// </summary>
    public static GameObject Instantiate(GameObject original)
    {
        var go = Object.Instantiate(original);
        go.name = original.name;
        return go;
    }
}
