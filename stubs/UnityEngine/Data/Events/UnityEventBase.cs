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

        public void RemoveAllListeners()
        {
            listeners.Clear();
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

        /// <summary>A snapshot in registration order: listeners added during Invoke run from the next Invoke on.</summary>
        protected Delegate[] Calls()
        {
            return listeners.ToArray();
        }
    }
}
