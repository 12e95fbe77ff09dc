// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): plain headless replacement, not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// Only runtime listeners are held here; Unity's events also store persistent listeners set
        /// in the Inspector, and Invoke calls those too.
        /// </summary>
        private readonly List<Delegate> _listeners = new List<Delegate>();
        private int _ownerId;

        // Instantiate copies field values; a clone's component gets its own event, as Unity's runtime
        // listeners are not copied.
        internal static T Of<T>(ref T evt, Object owner) where T : UnityEventBase, new()
        {
            if (evt == null || (evt._ownerId != 0 && evt._ownerId != owner.GetInstanceID()))
            {
                evt = new T();
            }
            evt._ownerId = owner.GetInstanceID();
            return evt;
        }

        protected void AddDelegate(Delegate listener)
        {
            _listeners.Add(listener);
        }

        protected void RemoveDelegate(Delegate listener)
        {
            _listeners.Remove(listener);
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        protected Delegate[] Snapshot()
        {
            return _listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in Snapshot())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Snapshot())
            {
                call(arg0);
            }
        }
    }
}
