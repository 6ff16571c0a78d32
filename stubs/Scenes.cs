// Stand-in for Unity's scene manager (UnityEngine.SceneManagement): a list of loaded scene names.
// No scene content loads; a load is queued and, at the start of the next frame, changes the list and
// raises sceneLoaded.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        internal static readonly List<string> loaded = new List<string>();
        internal static string[] buildScenes = new string[0];
        internal static readonly List<(string name, LoadSceneMode mode)> queued = new List<(string, LoadSceneMode)>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount => loaded.Count;

        public static Scene GetActiveScene() => new Scene(loaded.Count > 0 ? loaded[0] : "");

        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            queued.Add((sceneName, mode));
        }

        /// <summary>Completes the loads queued before this frame, in order.</summary>
        internal static void ApplyQueued()
        {
            var loads = queued.ToArray();
            queued.Clear();
            foreach (var (sceneName, mode) in loads)
            {
                if (mode == LoadSceneMode.Single)
                {
                    loaded.Clear();
                }
                loaded.Add(sceneName);
                sceneLoaded?.Invoke(new Scene(sceneName), mode);
            }
        }

        public static void LoadSceneAsync(int sceneBuildIndex)
        {
            LoadScene(buildScenes[sceneBuildIndex]);
        }

        public static void UnloadSceneAsync(string sceneName)
        {
            loaded.Remove(sceneName);
        }

        internal static void Reset()
        {
            loaded.Clear();
            queued.Clear();
            buildScenes = new string[0];
            sceneLoaded = null;
        }
    }
}
