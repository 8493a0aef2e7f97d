// Stand-in for the Unity engine: UnityEngine.Shader (named shader objects; global properties as data).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, float> s_GlobalFloats = new Dictionary<string, float>();
        private static readonly Dictionary<string, Vector4> s_GlobalVectors = new Dictionary<string, Vector4>();
        private static readonly Dictionary<string, Texture> s_GlobalTextures = new Dictionary<string, Texture>();

        private Shader(string shaderName)
        {
            name = shaderName;
        }

        /// <summary>The one shader object of that name (every name exists here).</summary>
        public static Shader Find(string name)
        {
            Shader shader;
            // Any name gets a shader object here, unlike Unity, where Find returns null for a
            // shader that is neither built in nor included.
            if (!s_Shaders.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader(name);
                s_Shaders[name] = shader;
            }
            return shader;
        }

        public static void SetGlobalFloat(string name, float value)
        {
            s_GlobalFloats[name] = value;
        }

        public static float GetGlobalFloat(string name)
        {
            float value;
            return s_GlobalFloats.TryGetValue(name, out value) ? value : 0f;
        }

        public static void SetGlobalVector(string name, Vector4 value)
        {
            s_GlobalVectors[name] = value;
        }

        public static void SetGlobalTexture(string name, Texture value)
        {
            s_GlobalTextures[name] = value;
        }

        /// <summary>Nothing is compiled for a GPU here.</summary>
        public static void WarmupAllShaders()
        {
        }

        internal static void ResetState()
        {
            s_Shaders.Clear();
            s_GlobalFloats.Clear();
            s_GlobalVectors.Clear();
            s_GlobalTextures.Clear();
        }
    }
}
