// Stand-in for Unity's SceneManager and Scene: scenes are registered by name by the start, which builds them in code.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes are built by running code that the runner registers, not read from scene files. So a
    /// load accepts only a registered name, while Unity also takes a scene path. The empty, unnamed
    /// first scene has handle 0, DontDestroyOnLoad has -2, and each load takes the next number. A
    /// Single load destroys the roots of handles 0 and up, then builds the new scene as the active
    /// one.
    /// </summary>
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    /// <summary>A handle to a loaded (or once loaded) scene.</summary>
    public struct Scene
    {
        private readonly int _handle;

        internal Scene(int handle)
        {
            _handle = handle;
        }

        public string name
        {
            get { return SceneManager.Info(_handle)?.name; }
        }

        public int buildIndex
        {
            get { return SceneManager.Info(_handle)?.buildIndex ?? -1; }
        }

        public bool isLoaded
        {
            get { return SceneManager.Info(_handle)?.loaded ?? false; }
        }

        public bool IsValid()
        {
            return SceneManager.Info(_handle) != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (Transform t in Engine.RootTransforms(_handle))
            {
                list.Add(t.gameObject);
            }
            return list.ToArray();
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s._handle == _handle;
        }

        public override int GetHashCode()
        {
            return _handle;
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a._handle == b._handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a._handle != b._handle;
        }
    }

    public static class SceneManager
    {
        internal sealed class SceneInfo
        {
            internal string name;
            internal int buildIndex;
            internal bool loaded;
        }

        private sealed class SceneLoad : AsyncOperation
        {
            internal string name;
            internal LoadSceneMode mode;
            internal int askedFrame;

            internal void Finish()
            {
                SetDone();
            }
        }

        internal const int AssetHandle = -1;
        internal const int DontDestroyOnLoadHandle = -2;
        private const int FirstSceneHandle = 0;

        private static readonly List<string> s_buildOrder = new List<string>();
        private static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        private static readonly Dictionary<int, SceneInfo> s_scenes = new Dictionary<int, SceneInfo>();
        private static readonly List<int> s_loaded = new List<int>();
        private static readonly List<SceneLoad> s_pending = new List<SceneLoad>();
        private static int s_nextHandle;
        private static int s_active;

        static SceneManager()
        {
            Reset();
        }

        /// <summary>Raised after a scene is built (the runner prints the scene in force here).</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static int ActiveHandle
        {
            get { return s_active; }
        }

        internal static SceneInfo Info(int handle)
        {
            return s_scenes.TryGetValue(handle, out SceneInfo info) ? info : null;
        }

        // ---- Runner API ----

        /// <summary>Registers a scene: build makes its objects. Build indices follow registration order.</summary>
        public static void RegisterScene(string name, Action build)
        {
            if (!s_builders.ContainsKey(name))
            {
                s_buildOrder.Add(name);
            }
            s_builders[name] = build;
        }

        // ---- Unity API ----

        public static int sceneCount
        {
            get { return s_loaded.Count; }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_active);
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(s_loaded[index]);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        /// <summary>Loads at the end of the running frame, or at once between frames.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!Check(ref sceneName))
            {
                return;
            }
            // Unity's LoadScene always takes effect in the following frame. Here a call made
            // between frames builds the scene at once, before it returns.
            if (Engine.InFrame)
            {
                s_pending.Add(new SceneLoad { name = sceneName, mode = mode, askedFrame = -1 });
            }
            else
            {
                Load(sceneName, mode);
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        /// <summary>Loads at the end of the next frame (held at progress 0.9 while allowSceneActivation is false).</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Check(ref sceneName))
            {
                return null;
            }
            // Progress stays 0 until the end of the frame after this call, then jumps straight to
            // 0.9. If activation is allowed, the load finishes in that same pass. Unity instead
            // loads over several frames, with progress rising step by step.
            SceneLoad op = new SceneLoad { name = sceneName, mode = mode, askedFrame = Time.frameCount };
            s_pending.Add(op);
            return op;
        }

        /// <summary>Scene names match regardless of case, as in Unity; sceneName becomes the scene's own name.</summary>
        private static bool Check(ref string sceneName)
        {
            string asked = sceneName;
            string name = asked == null || s_builders.ContainsKey(asked) ? asked
                : s_buildOrder.Find(n => string.Equals(n, asked, StringComparison.OrdinalIgnoreCase));
            if (name != null)
            {
                sceneName = name;
                return true;
            }
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        /// <summary>After each frame: the loads that are due happen.</summary>
        internal static void EndOfFrame()
        {
            foreach (SceneLoad op in s_pending.ToArray())
            {
                if (op.askedFrame >= Time.frameCount)
                {
                    continue;
                }
                if (op.askedFrame >= 0)
                {
                    op.progress = 0.9f;
                    if (!op.allowSceneActivation)
                    {
                        continue;
                    }
                }
                s_pending.Remove(op);
                Load(op.name, op.mode);
                op.Finish();
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in Engine.Roots())
                {
                    if (root.sceneHandle >= FirstSceneHandle)
                    {
                        Engine.DestroyNow(root);
                    }
                }
                foreach (int handle in s_loaded)
                {
                    s_scenes[handle].loaded = false;
                }
                s_loaded.Clear();
            }
            int newHandle = s_nextHandle++;
            s_scenes[newHandle] = new SceneInfo
            {
                name = sceneName,
                buildIndex = s_buildOrder.IndexOf(sceneName),
                loaded = true
            };
            s_loaded.Add(newHandle);
            int previousActive = s_active;
            s_active = newHandle;
            try
            {
                Engine.Build(s_builders[sceneName]);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (mode == LoadSceneMode.Additive && s_scenes.ContainsKey(previousActive) && s_scenes[previousActive].loaded)
            {
                s_active = previousActive;
            }
            sceneLoaded?.Invoke(new Scene(newHandle), mode);
        }

        internal static void Reset()
        {
            s_buildOrder.Clear();
            s_builders.Clear();
            s_scenes.Clear();
            s_loaded.Clear();
            s_pending.Clear();
            sceneLoaded = null;
            // The scene in force before any load: empty and unnamed, as a player's first scene would be.
            s_scenes[FirstSceneHandle] = new SceneInfo { name = "", buildIndex = -1, loaded = true };
            s_loaded.Add(FirstSceneHandle);
            s_active = FirstSceneHandle;
            s_nextHandle = FirstSceneHandle + 1;
            s_scenes[DontDestroyOnLoadHandle] = new SceneInfo { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
        }
    }
}
