// Stand-in for Unity's SceneManager: a scene is built in code by a builder the host registers under its name; an unloaded scene's root objects are destroyed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<string, List<GameObject>> loaded = new Dictionary<string, List<GameObject>>();

        /// <summary>The host's part: what loading the scene of this name builds.</summary>
        public static void Register(string name, Action build)
        {
            builders[name] = build;
        }

        /// <summary>Single first unloads the scenes loaded here before.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no builder is registered for it");
                return;
            }
            if (mode == LoadSceneMode.Single)
                foreach (var name in loaded.Keys.ToList())
                    UnloadSceneAsync(name);
            var before = new HashSet<GameObject>(Engine.Roots);
            builders[sceneName]();
            loaded[sceneName] = Engine.Roots.Where(go => !before.Contains(go)).ToList();
            Console.WriteLine("[scene] loaded " + sceneName);
        }

        public static void UnloadSceneAsync(string sceneName)
        {
            List<GameObject> roots;
            if (!loaded.TryGetValue(sceneName, out roots))
                return;
            foreach (var go in roots)
                Object.Destroy(go);
            loaded.Remove(sceneName);
            Console.WriteLine("[scene] unloaded " + sceneName);
        }
    }
}
