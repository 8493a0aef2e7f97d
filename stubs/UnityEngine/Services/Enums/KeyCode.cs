// Stand-in for the Unity engine: UnityEngine.KeyCode (the keyboard keys the game reads, with Unity's numbers).
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        H = 104,
        K = 107,
    }
}
