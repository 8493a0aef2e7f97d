// Stand-in for the Unity engine: UnityEngine.AudioBehaviour, the base of AudioSource and AudioListener.
namespace UnityEngine
{
    public class AudioBehaviour : Behaviour
    {
    }
}
