// Stand-in for the Unity engine: UnityEngine.SceneManagement.Scene, a handle to a loaded scene.
// Each load of a scene gets a new handle; default(Scene) is invalid.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly int handle;

        internal Scene(int handle)
        {
            this.handle = handle;
        }

        private SceneData Data => Engine.SceneByHandle(handle);

        public string name => Data?.name;

        public int buildIndex => Data?.buildIndex ?? -1;

        /// <summary>The live root objects of the scene, in creation order.</summary>
        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            SceneData data = Data;
            if (data != null && data.loaded)
            {
                foreach (GameObject go in Engine.LiveObjects())
                {
                    if (go.transform.parent == null && go.ownerScene == data)
                    {
                        roots.Add(go);
                    }
                }
            }
            return roots.ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs) => lhs.handle == rhs.handle;

        public static bool operator !=(Scene lhs, Scene rhs) => lhs.handle != rhs.handle;

        public override bool Equals(object other) => other is Scene scene && scene.handle == handle;

        public override int GetHashCode() => handle;
    }
}
