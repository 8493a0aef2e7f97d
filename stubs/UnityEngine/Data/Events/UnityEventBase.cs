// Stand-in for the Unity engine: UnityEventBase, the listener list behind every UnityEvent.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not part of the event's data (Unity never serializes or clones
        // them), so they are kept outside the object: a cloned event starts without any.
        private static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> s_Listeners =
            new ConditionalWeakTable<UnityEventBase, List<Delegate>>();

        private List<Delegate> listeners
        {
            get { return s_Listeners.GetValue(this, _ => new List<Delegate>()); }
        }

        // Persistent listeners are the event's data, as a scene or prefab file holds them: a clone
        // copies them (pointing at the clone's own components), and they run before the runtime
        // listeners.
        private List<Delegate> m_PersistentCalls = new List<Delegate>();

        internal void AddPersistentCall(Delegate call)
        {
            m_PersistentCalls.Add(call);
        }

        protected void AddCall(Delegate call)
        {
            listeners.Add(call);
        }

        /// <summary>Removes every registration of the call (Unity removes all matching entries).</summary>
        protected void RemoveCall(Delegate call)
        {
            listeners.RemoveAll(d => d.Equals(call));
        }

        /// <summary>A snapshot, persistent calls first, then runtime listeners in registration order:
        /// listeners added during Invoke run from the next Invoke on.</summary>
        protected Delegate[] Calls()
        {
            var calls = new List<Delegate>(m_PersistentCalls);
            calls.AddRange(listeners);
            return calls.ToArray();
        }
    }
}
