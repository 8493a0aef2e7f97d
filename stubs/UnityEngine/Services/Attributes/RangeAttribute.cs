// Stand-in for the Unity engine: UnityEngine.RangeAttribute (inspector slider limits; no effect here).
// Spelled with the Attribute suffix so [Range(a, b)] resolves to it although src has a class Range.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
