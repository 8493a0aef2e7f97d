// Stand-in for the Unity engine: UnityEngine.Keyframe (one key of an AnimationCurve).
// The JSON names are the ones Unity's serializer writes for a key.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        [SerializeField, JsonProperty("time")] private float m_Time;
        [SerializeField, JsonProperty("value")] private float m_Value;
        [SerializeField, JsonProperty("inSlope")] private float m_InTangent;
        [SerializeField, JsonProperty("outSlope")] private float m_OutTangent;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = 0f;
            m_OutTangent = 0f;
        }

        public float time { get => m_Time; set => m_Time = value; }
        public float value { get => m_Value; set => m_Value = value; }
        public float inTangent { get => m_InTangent; set => m_InTangent = value; }
        public float outTangent { get => m_OutTangent; set => m_OutTangent = value; }
    }
}
