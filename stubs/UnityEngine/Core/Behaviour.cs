// Stand-in for the Unity engine: UnityEngine.Behaviour, a component that can be enabled or disabled.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledSelf = true;

        /// <summary>Changing it on an active, awake MonoBehaviour calls OnEnable / OnDisable.</summary>
        public bool enabled
        {
            get => enabledSelf;
            set
            {
                if (enabledSelf == value)
                {
                    return;
                }
                enabledSelf = value;
                if (this is MonoBehaviour behaviour)
                {
                    Engine.EnabledChanged(behaviour);
                }
            }
        }

        /// <summary>Enabled, on an active object of a loaded scene (false on a prefab asset).</summary>
        public bool isActiveAndEnabled => enabledSelf && go != null && go.activeInHierarchy && Engine.IsLive(go);
    }
}
