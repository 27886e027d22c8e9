// Stand-in for UnityEngine.SceneManagement: scenes are registered by build index by the host
// (EngineHost.RegisterScene). LoadSceneAsync's progress rises to exactly 0.9 and stops there until
// allowSceneActivation; the next frame then replaces the old scene by the new one.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal override bool keepWaiting => !isDone;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static AsyncOperation pending;

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => pending = new AsyncOperation { sceneIndex = sceneBuildIndex };

        internal static void Tick()
        {
            if (pending == null) return;
            if (pending.progress < 0.9f) pending.progress = Mathf.Min(pending.progress + 0.3f, 0.9f);
            else if (pending.allowSceneActivation)
            {
                AsyncOperation operation = pending;
                pending = null;
                EngineHost.LoadScene(operation.sceneIndex);
                operation.progress = 1;
                operation.isDone = true;
            }
        }
    }
}
