// Stand-in for the Unity engine: UnityEngine.SystemLanguage (operating system language; the languages the game names, with Unity's numbers, since the game persists the value).
namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10,
        French = 14,
    }
}
