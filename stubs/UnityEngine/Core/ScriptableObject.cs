// Stand-in for the Unity engine: UnityEngine.ScriptableObject, a data object that lives outside scenes.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        /// <summary>For assets loaded by the stand-in: <paramref name="fill"/> sets the data before Awake
        /// and OnEnable run, as Unity does.</summary>
        internal static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> fill)
        {
            var created = (ScriptableObject)Activator.CreateInstance(type, true);
            fill(created);
            Messages.Send(created, "Awake");
            Messages.Send(created, "OnEnable");
            return created;
        }
    }
}
