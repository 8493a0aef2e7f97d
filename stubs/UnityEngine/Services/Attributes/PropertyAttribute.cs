// Stand-in for the Unity engine: UnityEngine.PropertyAttribute (base of the inspector attributes).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
    }
}
