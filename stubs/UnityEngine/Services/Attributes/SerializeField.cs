// Stand-in for the Unity engine: UnityEngine.SerializeField (a non-public field that is still
// serialized: JsonUtility and Instantiate's field copy honour it).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
