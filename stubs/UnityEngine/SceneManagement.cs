// Stand-in for the engine's scene manager (UnityEngine.SceneManagement). The engine loads scenes
// its editor saved; here the host registers, under each scene's name and build index, the code that
// builds the scene's objects, and the manager loads and unloads them by the engine's rules.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { int h = handle; return SceneManager.loaded.Any(s => s.handle == h); } }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, (int index, Action build)> registry = new Dictionary<string, (int, Action)>();
        internal static readonly List<Scene> loaded = new List<Scene>();
        private static readonly List<Action> pending = new List<Action>();
        private static Scene active, building;
        private static int nextHandle = 1;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Registers the code that builds a scene, under its name and build index.</summary>
        public static void Register(string name, int buildIndex, Action build) { registry[name] = (buildIndex, build); }

        internal static Scene sceneForNewObjects => building.handle != 0 ? building : active;

        internal static void Reset()
        {
            loaded.Clear();
            pending.Clear();
            active = building = default(Scene);
            sceneLoaded = null;
        }

        public static Scene GetActiveScene() => active;
        public static int sceneCount => loaded.Count;
        /// <summary>The names of the open scenes, for the host.</summary>
        public static string[] loadedSceneNames => loaded.Select(s => s.name).ToArray();

        private static string NameOf(int buildIndex) => registry.First(r => r.Value.index == buildIndex).Key;

        /// <summary>Replaces the open scenes on the next frame; objects kept by DontDestroyOnLoad stay.</summary>
        public static void LoadScene(string name) { pending.Add(() => LoadNow(name, LoadSceneMode.Single)); }
        public static void LoadScene(int buildIndex) => LoadScene(NameOf(buildIndex));

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            pending.Add(() => { LoadNow(name, mode); op.isDone = true; });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(int buildIndex)
        {
            var op = new AsyncOperation();
            pending.Add(() => { Unload(loaded.FirstOrDefault(s => s.buildIndex == buildIndex)); op.isDone = true; });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            pending.Add(() => { Unload(loaded.FirstOrDefault(s => s.name == name)); op.isDone = true; });
            return op;
        }

        internal static void ProcessPending()
        {
            var now = pending.ToList();
            pending.Clear();
            foreach (var a in now) a();
        }

        private static void Unload(Scene scene)
        {
            if (scene.handle == 0) return;
            Engine.DestroyScene(scene);
            loaded.RemoveAll(s => s.handle == scene.handle);
            if (active == scene) active = loaded.FirstOrDefault();
        }

        private static void LoadNow(string name, LoadSceneMode mode)
        {
            if (!registry.TryGetValue(name, out var entry)) throw new ArgumentException("Scene '" + name + "' is not registered");
            if (mode == LoadSceneMode.Single)
                foreach (var s in loaded.ToList()) Unload(s);
            var scene = new Scene { handle = nextHandle++, name = name, buildIndex = entry.index };
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || active.handle == 0) active = scene;
            building = scene;
            Engine.BeginLoad();
            try { entry.build(); }
            finally
            {
                building = default(Scene);
                Engine.EndLoad(Engine.SceneRoots(scene));
            }
            sceneLoaded?.Invoke(scene, mode);
        }
    }
}
