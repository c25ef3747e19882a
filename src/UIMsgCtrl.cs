/*
 * Base for components that react to one Messenger message carrying a T. The msg field's name, via
 * ToString, is the message key: Awake subscribes Handler, OnDestroy unsubscribes, and Broadcast
 * sends an argument to all listeners of that key. UIMsg.None skips subscription.
 */
using UnityEngine;

public abstract class UIMsgCtrl<T> : MonoBehaviour
{
	public UIMsg msg;

	/// <summary>
	/// Static and generic per T, so the argument type must match the listeners' T for the same key.
	/// </summary>
	public static void Broadcast(UIMsg msg, T arg1)
	{
		Messenger.Broadcast<T>(msg.ToString(), arg1);
	}

	protected virtual void Awake()
	{
		if (msg != UIMsg.None)
		{
			Messenger.AddListener<T>(msg.ToString(), Handler);
			Messenger.MarkAsPermanent(msg.ToString());
		}
	}

	protected virtual void OnDestroy()
	{
		if (msg != UIMsg.None)
		{
			Messenger.RemoveListener<T>(msg.ToString(), Handler);
		}
	}

	protected abstract void Handler(T value);
}
