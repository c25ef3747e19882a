using System.Collections.Generic;
using UnityEngine;

public static class ContainersUtils
{
    /// <summary>A random element, or the default value of T for an empty list.</summary>
    public static T GetRandomItem<T>(this List<T> list)
    {
        return list == null || list.Count == 0 ? default(T) : list[Random.Range(0, list.Count)];
    }

    public static T GetRandomItem<T>(this T[] array)
    {
        return array == null || array.Length == 0 ? default(T) : array[Random.Range(0, array.Length)];
    }
}
