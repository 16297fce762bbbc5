// Stand-in for UnityEngine.SceneManagement: scenes are names; a load empties the world but for DontDestroyOnLoad objects.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(Player.ActiveScene);

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // The load happens at once, unlike Unity, which finishes it in the next frame.
            Player.UnloadScene();
            Player.ActiveScene = sceneName;
            sceneLoaded?.Invoke(new Scene(sceneName), mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
            => new AsyncOperation(() => LoadScene(sceneName, mode));
    }
}
