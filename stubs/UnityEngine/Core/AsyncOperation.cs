// Stand-in for the Unity engine: UnityEngine.AsyncOperation. Scene loads (SceneManager) and web
// requests (UnityWebRequestAsyncOperation) finish it through Complete(); a coroutine that yields it
// resumes on the first frame after it is done.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private volatile bool done;
        private volatile float progressValue;

        internal AsyncOperation()
        {
        }

        public bool isDone => done;

        public float progress => done ? 1f : progressValue;

        /// <summary>For a scene load: while false the load stops at progress 0.9 and the scene is not shown.</summary>
        public bool allowSceneActivation { get; set; } = true;

        internal void SetProgress(float value) => progressValue = value;

        /// <summary>Marks the operation done; may be called from any thread.</summary>
        internal void Complete()
        {
            progressValue = 1f;
            done = true;
        }
    }
}
