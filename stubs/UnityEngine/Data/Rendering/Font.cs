// Stand-in for the Unity engine: UnityEngine.Font (a named font asset; no glyphs).
namespace UnityEngine
{
    public class Font : Object
    {
        public Font()
        {
        }
    }
}
