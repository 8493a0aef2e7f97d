// Stand-in for the Unity engine: UnityEngine.ExecuteInEditMode (editor-only; no effect here).
// Deliberately without AttributeUsage: src also puts it on a method, which Unity allows.
using System;

namespace UnityEngine
{
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
