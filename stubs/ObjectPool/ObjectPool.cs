// Stand-in for the object pool Unity UI keeps internally: reuses released objects.
using System;
using System.Collections.Generic;

public class ObjectPool<T> where T : new()
{
    readonly Stack<T> m_Stack = new Stack<T>();
    readonly Action<T> m_ActionOnGet;
    readonly Action<T> m_ActionOnRelease;

    public ObjectPool(Action<T> actionOnGet, Action<T> actionOnRelease)
    {
        m_ActionOnGet = actionOnGet;
        m_ActionOnRelease = actionOnRelease;
    }

    public T Get()
    {
        T element = m_Stack.Count == 0 ? new T() : m_Stack.Pop();
        if (m_ActionOnGet != null) m_ActionOnGet(element);
        return element;
    }

    /// <summary>
    /// Unlike Unity UI's pool, releasing the element just released logs no error.
    /// </summary>
    public void Release(T element)
    {
        if (m_ActionOnRelease != null) m_ActionOnRelease(element);
        m_Stack.Push(element);
    }
}
