// Stand-in for Unity's engine API (UnityEngine.SceneManagement.SceneManager): plain headless replacement, not the real engine.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        /// <summary>
        /// Before any load the active scene has a null name and build index -1; in Unity a scene is
        /// always active while playing.
        /// </summary>
        private static Scene _active = new Scene(null, -1);
        public static event Action<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene()
        {
            return _active;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            EngineHost.RequestScene(sceneName, mode, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var operation = new AsyncOperation();
            return EngineHost.RequestScene(sceneName, mode, operation) ? operation : null;
        }

        internal static void SetActive(Scene scene)
        {
            _active = scene;
        }

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode, Scene previous)
        {
            if (mode == LoadSceneMode.Single)
            {
                activeSceneChanged?.Invoke(previous, scene);
            }
        }

        internal static void Reset()
        {
            _active = new Scene(null, -1);
            activeSceneChanged = null;
        }
    }
}
