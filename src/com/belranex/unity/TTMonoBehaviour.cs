using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.belranex.unity
{
    /// <summary>
    /// Runs actions handed over from other threads, such as the Java plug-ins' callbacks, on the
    /// main thread in its Update, in the order they came.
    /// </summary>
    public class TTMonoBehaviour : MonoBehaviour
    {
        readonly Queue<Action> _actions = new Queue<Action>();

        protected void ExecuteOnMainThread(Action action)
        {
            lock (_actions)
            {
                _actions.Enqueue(action);
            }
        }

        void Update()
        {
            while (true)
            {
                Action action;
                lock (_actions)
                {
                    if (_actions.Count == 0) return;
                    action = _actions.Dequeue();
                }
                action();
            }
        }
    }
}
