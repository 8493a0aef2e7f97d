// Stand-in for the Unity engine: UnityEngine.SceneManagement.SceneManager. Scenes are the ones the
// host registered (UnityEngine.StandIn.Host.RegisterScene) with a builder in place of a scene
// file. A load happens at the end of the current frame, as in Unity: every object not kept by
// DontDestroyOnLoad is destroyed, the builder runs, the new objects get Awake and OnEnable, then
// sceneLoaded fires. Scene names match without regard to case.
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) => Engine.RequestLoad(Engine.FindDefinition(sceneName), sceneName);

        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(Engine.FindDefinition(sceneBuildIndex), "#" + sceneBuildIndex);

        /// <summary>Progress rises to 0.9 over the next frames; the scene is loaded (and isDone set)
        /// at the end of the first frame in which progress is 0.9 and allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.RequestLoadAsync(Engine.FindDefinition(sceneName), sceneName);

        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene.handle);

        /// <summary>A loaded scene of that name, or an invalid Scene.</summary>
        public static Scene GetSceneByName(string name)
        {
            SceneData data = Engine.LoadedSceneNamed(name);
            return data != null ? new Scene(data.handle) : default;
        }

        internal static System.Delegate[] SceneLoadedHandlers() => sceneLoaded?.GetInvocationList() ?? new System.Delegate[0];

        internal static void ClearSceneLoaded() => sceneLoaded = null;
    }
}
