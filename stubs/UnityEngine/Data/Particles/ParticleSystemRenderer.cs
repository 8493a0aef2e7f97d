// Stand-in for the Unity engine: UnityEngine.ParticleSystemRenderer (plain data; nothing is drawn).
namespace UnityEngine
{
    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
