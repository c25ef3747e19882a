// Stand-in for NGUI: EventDelegate, a callback kept in a widget's list and run by the widget.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    // A method of a component is kept by target and name, so a copied widget calls the copy's own component.
    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [NonSerialized] Callback mCachedCallback;

    public bool oneShot;

    public EventDelegate() { }

    EventDelegate(Callback call, bool oneShot)
    {
        mCachedCallback = call;
        mTarget = call.Target as MonoBehaviour;
        if (mTarget != null) mMethodName = call.Method.Name;
        this.oneShot = oneShot;
    }

    bool Matches(Callback call)
    {
        if (mCachedCallback != null) return mCachedCallback.Equals(call);
        return mTarget != null && ReferenceEquals(mTarget, call.Target) && mMethodName == call.Method.Name;
    }

    /// <summary>Runs the callback; false when there is none or its component is destroyed.</summary>
    public bool Execute()
    {
        if ((object)mTarget != null && mTarget == null) return false;
        if (mCachedCallback == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
        {
            MethodInfo method = Engine.FindMethod(mTarget.GetType(), mMethodName, 0);
            if (method != null) mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, method);
        }
        if (mCachedCallback == null) return false;
        mCachedCallback();
        return true;
    }

    /// <summary>Runs the delegates that are in the list when it starts; a one-shot one leaves the list first.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
        {
            if (del == null || !list.Contains(del)) continue;
            if (del.oneShot) list.Remove(del);
            del.Execute();
        }
    }

    public static void Add(List<EventDelegate> list, Callback callback) { Add(list, callback, false); }

    public static void Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        foreach (EventDelegate del in list)
            if (del != null && del.Matches(callback)) return;
        list.Add(new EventDelegate(callback, oneShot));
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        for (int i = 0; i < list.Count; ++i)
            if (list[i] != null && list[i].Matches(callback))
            {
                list.RemoveAt(i);
                return true;
            }
        return false;
    }
}
