// Stand-in for the Unity engine's scene loading (UnityEngine.SceneManagement): the scenes are
// builders that the host registers in build order; loading one destroys every object that
// DontDestroyOnLoad did not keep and builds the next at the end of the frame. An asynchronous load
// makes progress over frames and stops at 0.9 until its activation is allowed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal float loaded;
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
        public float progress => isDone ? 1f : Math.Min(loaded, 0.9f);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene active;
        static string pending;
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();

        public static void Register(string name, Action build)
        {
            scenes.RemoveAll(s => s.name == name);
            scenes.Add((name, build));
        }
        public static Scene GetActiveScene() => active;

        public static void LoadScene(string name) => pending = Find(name).name;
        public static void LoadScene(int index) => pending = scenes[index].name;
        public static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation { scene = Find(name).name };
            loading.Add(op);
            return op;
        }

        static (string name, Action build) Find(string name)
        {
            var s = scenes.Find(x => x.name == name);
            if (s.name == null) throw new ArgumentException("Scene '" + name + "' is not in the build");
            return s;
        }

        // Loads a scene now, as the frame's end does.
        public static void Load(string name)
        {
            var s = Find(name);
            Loop.UnloadScene();
            active = new Scene { name = s.name, buildIndex = scenes.IndexOf(s) };
            using (Loop.Building()) s.build();
        }

        internal static void EndFrame()
        {
            foreach (var op in loading.ToArray())
            {
                op.loaded += 0.3f;
                if (op.loaded >= 0.9f && op.allowSceneActivation)
                {
                    loading.Remove(op);
                    pending = op.scene;
                    op.isDone = true;
                }
            }
            if (pending == null) return;
            string name = pending;
            pending = null;
            Load(name);
        }
    }
}
