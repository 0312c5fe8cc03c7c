// Stand-in for UnityEngine.SceneManagement: the active scene's name, loads that finish on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal readonly long startFrame = EngineLoop.frame;
        internal Action<AsyncOperation> finish;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Scene names by build index, as the host's build settings list them.</summary>
        public static readonly List<string> BuildScenes = new List<string>();
        /// <summary>Every scene loaded, in order (stand-in only, for a host to read additive loads).</summary>
        public static readonly List<Scene> Loaded = new List<Scene>();
        private static Scene active;
        private static readonly List<(AsyncOperation op, Scene scene, LoadSceneMode mode)> pending = new List<(AsyncOperation, Scene, LoadSceneMode)>();

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// Loads here take effect at once and destroy no objects. Unity's synchronous LoadScene
        /// finishes in the next frame and, in Single mode, unloads the current scene's objects.
        /// </summary>
        public static void LoadScene(string sceneName) => Open(ByName(sceneName), LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => Open(ByIndex(sceneBuildIndex), LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(ByName(sceneName), mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(ByIndex(sceneBuildIndex), mode);

        /// <summary>
        /// Any name is accepted here. Unity refuses to load a scene name that is not in the build
        /// settings.
        /// </summary>
        private static Scene ByName(string name) => new Scene { name = name };

        private static Scene ByIndex(int index) => index >= 0 && index < BuildScenes.Count
            ? new Scene { name = BuildScenes[index] }
            : throw new ArgumentException("Scene with build index " + index + " is not in the build settings");

        private static AsyncOperation Queue(Scene scene, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pending.Add((op, scene, mode));
            return op;
        }

        private static void Open(Scene scene, LoadSceneMode mode)
        {
            Loaded.Add(scene);
            if (mode == LoadSceneMode.Single) active = scene;
        }

        internal static void CompleteLoads()
        {
            foreach (var load in pending.ToArray())
            {
                if (load.op.startFrame >= EngineLoop.frame) continue;
                pending.Remove(load);
                Open(load.scene, load.mode);
                load.op.progress = 1;
                load.op.isDone = true;
                load.op.finish?.Invoke(load.op);
            }
        }

        internal static void Reset()
        {
            BuildScenes.Clear();
            Loaded.Clear();
            pending.Clear();
            active = default;
        }
    }
}
