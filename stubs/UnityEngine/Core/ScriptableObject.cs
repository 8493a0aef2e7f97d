// Stand-in for the Unity engine: UnityEngine.ScriptableObject, a data object that lives outside scenes.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        /// <summary>Creates the object and calls its Awake and OnEnable, as Unity does.</summary>
        public static ScriptableObject CreateInstance(Type type) => CreateInstance(type, null);

        /// <summary>For assets loaded by the stand-in: <paramref name="fill"/> sets the data before Awake and OnEnable run.</summary>
        internal static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> fill)
        {
            var created = (ScriptableObject)Activator.CreateInstance(type, true);
            fill?.Invoke(created);
            Messages.Send(created, "Awake");
            Messages.Send(created, "OnEnable");
            return created;
        }
    }
}
