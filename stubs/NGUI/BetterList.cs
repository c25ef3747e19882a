// Stand-in for NGUI: BetterList, a list whose buffer and size are read directly.
using System;

public class BetterList<T>
{
    public T[] buffer = new T[0];
    public int size;

    public void Add(T item)
    {
        if (size == buffer.Length) Array.Resize(ref buffer, Math.Max(8, size * 2));
        buffer[size++] = item;
    }

    public bool Remove(T item)
    {
        int index = Array.IndexOf(buffer, item, 0, size);
        if (index < 0) return false;
        --size;
        Array.Copy(buffer, index + 1, buffer, index, size - index);
        buffer[size] = default(T);
        return true;
    }
}
