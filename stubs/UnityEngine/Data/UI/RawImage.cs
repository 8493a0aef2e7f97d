// Stand-in for the Unity engine: UnityEngine.UI.RawImage (plain data).
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}
