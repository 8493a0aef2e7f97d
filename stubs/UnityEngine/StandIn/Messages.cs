// Stand-in for the Unity engine, internal: calls Unity message methods (Awake, Start, Update,
// OnTriggerEnter2D, ...) by name, as Unity does: private, protected or public, declared on the
// class or a base class (the most derived declaration wins; a virtual override is called once).
// An exception thrown by a message is logged and does not stop the caller. Not part of Unity's API.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, Type), MethodInfo> cache = new Dictionary<(Type, string, Type), MethodInfo>();

        internal static void Send(Object target, string message) => Invoke(target, Find(target.GetType(), message, null), null);

        internal static void Send(Object target, string message, object argument)
            => Invoke(target, Find(target.GetType(), message, argument.GetType()), new[] { argument });

        private static void Invoke(Object target, MethodInfo method, object[] arguments)
        {
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static MethodInfo Find(Type type, string message, Type argumentType)
        {
            var key = (type, message, argumentType);
            if (cache.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && !IsCoreType(t); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != message || method.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = method.GetParameters();
                    if (argumentType == null ? parameters.Length == 0
                        : parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(argumentType))
                    {
                        found = method;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            cache[key] = found;
            return found;
        }

        /// <summary>The stand-in's own base classes, which declare no messages.</summary>
        internal static bool IsCoreType(Type t)
            => t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component)
            || t == typeof(ScriptableObject) || t == typeof(Object) || t == typeof(object);
    }
}
