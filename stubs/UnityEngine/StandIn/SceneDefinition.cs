// Stand-in for the Unity engine, internal: a scene the host registered, built by code in place of
// a scene file. Not part of Unity's API.
using System;

namespace UnityEngine.StandIn
{
    internal sealed class SceneDefinition
    {
        internal readonly string name;
        internal readonly int buildIndex;
        internal readonly Action build;

        internal SceneDefinition(string name, int buildIndex, Action build)
        {
            this.name = name;
            this.buildIndex = buildIndex;
            this.build = build;
        }
    }
}
