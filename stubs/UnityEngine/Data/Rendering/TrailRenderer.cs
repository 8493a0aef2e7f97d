// Stand-in for the Unity engine: UnityEngine.TrailRenderer (colour as data; no trail is built).
namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
        public Color startColor { get; set; } = Color.white;
    }
}
