// Stand-in for Unity's scene manager (UnityEngine.SceneManagement). A load takes effect at the end of the
// frame; the host's builder for the scene creates its objects (EngineHost).
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public Scene(string pName)
        {
            name = pName;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string pName)
        {
            EngineHost.RequestScene(pName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(EngineHost.sActiveScene);
        }

        internal static void RaiseSceneLoaded(Scene pScene)
        {
            if (sceneLoaded != null)
                sceneLoaded(pScene, LoadSceneMode.Single);
        }

        internal static void ClearHandlers()
        {
            sceneLoaded = null;
        }
    }
}
