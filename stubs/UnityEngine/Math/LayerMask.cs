// Stand-in for the Unity engine: UnityEngine.LayerMask (bit mask of layers).
// Unity's built-in layers keep their numbers; a layer the project names (e.g. "LevelItem")
// gets the next free user slot (8..31) the first time it is asked for, standing in for the
// project's layer table.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] private int m_Mask;

        private static readonly string[] layers = new string[32];

        static LayerMask()
        {
            layers[0] = "Default";
            layers[1] = "TransparentFX";
            layers[2] = "Ignore Raycast";
            layers[4] = "Water";
            layers[5] = "UI";
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        /// <summary>Layer index of a layer name; -1 for an empty name or when all 32 slots are taken.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            int free = -1;
            for (int i = 0; i < 32; i++)
            {
                if (layers[i] == layerName)
                {
                    return i;
                }
                if (free < 0 && i >= 8 && layers[i] == null)
                {
                    free = i;
                }
            }
            if (free >= 0)
            {
                layers[free] = layerName;
            }
            return free;
        }

        /// <summary>Mask with the bit of each named layer set.</summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
