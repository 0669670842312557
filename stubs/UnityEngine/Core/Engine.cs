// Stand-in for Unity's player loop (no Unity counterpart as a class): the object registry, the frame loop and the runner API.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runner API: the stand-in's player loop. Step() runs one frame; Build() makes objects with
    /// their Awake/OnEnable held until the whole build is done (as a scene load does); Reset()
    /// brings the engine back to a clean state.
    /// </summary>
    public static class Engine
    {
        /// <summary>The length of one frame in unscaled seconds.</summary>
        public const float FrameTime = 1f / 60f;

        private static readonly List<GameObject> s_roots = new List<GameObject>();
        private static readonly List<(Object target, float due)> s_pendingDestroys = new List<(Object, float)>();
        private static int s_buildDepth;

        /// <summary>True while a frame is running (Step); scene loads asked for then wait for its end.</summary>
        public static bool InFrame { get; private set; }

        /// <summary>Raised after each physics step's FixedUpdate: the runner sends Stay messages here.</summary>
        public static event Action PhysicsStep;

        // ---- Runner API ----

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Step()
        {
            InFrame = true;
            try
            {
                Time.BeginFrame(FrameTime);
                RunStarts();

                while (Time.NextFixedStep())
                {
                    Time.EnterFixed();
                    foreach (MonoBehaviour mb in Running())
                    {
                        if (mb.started)
                        {
                            Send(mb, "FixedUpdate");
                        }
                    }
                    PhysicsStep?.Invoke();
                    Coroutines.Tick(Coroutines.Phase.Fixed);
                    Time.ExitFixed();
                }

                MouseOver();
                foreach (MonoBehaviour mb in Running())
                {
                    if (mb.started)
                    {
                        Send(mb, "Update");
                    }
                }
                Invokes.Tick();
                Coroutines.Tick(Coroutines.Phase.Frame);
                foreach (MonoBehaviour mb in Running())
                {
                    if (mb.started)
                    {
                        Send(mb, "LateUpdate");
                    }
                }
                Render();
                Coroutines.Tick(Coroutines.Phase.EndOfFrame);
                // Pending destroys run after rendering and after the end-of-frame coroutines. In
                // Unity a Destroy takes effect before rendering, so here OnPostRender, OnGUI and
                // WaitForEndOfFrame routines can still see objects that Unity would already have
                // removed.
                RunDestroys();
            }
            finally
            {
                InFrame = false;
            }
            SceneManager.EndOfFrame();
            Input.EndFrame();
        }

        /// <summary>Runs frames until that much game time has passed.</summary>
        public static void Run(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup + FrameTime * 0.5f < end)
            {
                Step();
            }
        }

        /// <summary>
        /// Runs build (which makes objects) with Awake/OnEnable held back, then sends them to every
        /// active object made, as a scene load does after reading the scene.
        /// </summary>
        public static void Build(Action build)
        {
            s_buildDepth++;
            try
            {
                build();
            }
            finally
            {
                s_buildDepth--;
            }
            if (s_buildDepth == 0)
            {
                foreach (GameObject root in s_roots.ToArray())
                {
                    if (root.live)
                    {
                        Activate(root);
                    }
                }
            }
        }

        /// <summary>
        /// Destroys every object (OnDisable/OnDestroy sent) and clears time, input, scenes,
        /// invokes, registries and the runner's event handlers (PhysicsStep, sceneLoaded, Logged).
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject root in s_roots.ToArray())
            {
                DestroyNow(root);
            }
            s_roots.Clear();
            s_pendingDestroys.Clear();
            s_buildDepth = 0;
            s_mouseOver = null;
            PhysicsStep = null;
            Coroutines.Clear();
            Invokes.Clear();
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            Resources.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            Screen.Reset();
            Cursor.Reset();
            LayerMask.Reset();
            Debug.Reset();
        }

        // ---- Registry ----

        internal static void AddRoot(GameObject go)
        {
            s_roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_roots.Remove(go);
        }

        internal static List<Transform> RootTransforms(int sceneHandle)
        {
            List<Transform> list = new List<Transform>();
            foreach (GameObject go in s_roots)
            {
                if (go.sceneHandle == sceneHandle)
                {
                    list.Add(go.transform);
                }
            }
            return list;
        }

        internal static void MoveRoot(GameObject go, int index)
        {
            List<Transform> siblings = RootTransforms(go.sceneHandle);
            siblings.Remove(go.transform);
            index = Mathf.Clamp(index, 0, siblings.Count);
            s_roots.Remove(go);
            int at = index < siblings.Count ? s_roots.IndexOf(siblings[index].gameObject) : s_roots.Count;
            s_roots.Insert(at, go);
        }

        internal static IEnumerable<GameObject> Roots()
        {
            return s_roots.ToArray();
        }

        /// <summary>Every transform of every scene object (assets excluded), depth first.</summary>
        internal static IEnumerable<Transform> SceneTransforms()
        {
            foreach (GameObject root in s_roots.ToArray())
            {
                if (root.isAsset || root.destroyed)
                {
                    continue;
                }
                foreach (Transform t in root.transform.SelfAndDescendants())
                {
                    yield return t;
                }
            }
        }

        /// <summary>
        /// Objects of a type (GameObjects or components) in the scenes: active ones, or all with
        /// includeInactive (which also takes assets in).
        /// </summary>
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactiveAndAssets)
        {
            foreach (GameObject root in s_roots.ToArray())
            {
                if (root.destroyed || (root.isAsset && !includeInactiveAndAssets))
                {
                    continue;
                }
                foreach (Transform t in root.transform.SelfAndDescendants())
                {
                    GameObject go = t.gameObject;
                    if (!includeInactiveAndAssets && !go.activeInHierarchy)
                    {
                        continue;
                    }
                    if (type.IsInstanceOfType(go))
                    {
                        yield return go;
                    }
                    foreach (Component c in go.components.ToArray())
                    {
                        if (GameObject.Matches(c, type))
                        {
                            yield return c;
                        }
                    }
                }
            }
        }

        /// <summary>Scripts of active scene objects, enabled, in hierarchy order (a snapshot).</summary>
        private static IEnumerable<MonoBehaviour> Running()
        {
            // Unity does not run scripts in hierarchy order. Its order between scripts follows the
            // Script Execution Order settings and is otherwise unspecified.
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Transform t in SceneTransforms())
            {
                if (!t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in t.gameObject.components)
                {
                    if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed)
                    {
                        list.Add(mb);
                    }
                }
            }
            foreach (MonoBehaviour mb in list)
            {
                if (!mb.destroyed && mb.enabled && mb.gameObject.live)
                {
                    yield return mb;
                }
            }
        }

        // ---- Lifecycle ----

        private static void Send(MonoBehaviour mb, string message)
        {
            Messages.Lifecycle(mb, message);
        }

        /// <summary>Start for every running script that has not had it, before its first Update.</summary>
        private static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in Running())
                {
                    if (!mb.started && mb.awoken)
                    {
                        mb.started = true;
                        any = true;
                        Send(mb, "Start");
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        /// <summary>Awake (once) then OnEnable (if enabled) for a script whose object is active in a scene.</summary>
        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (s_buildDepth > 0)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.destroyed || !mb.gameObject.live)
            {
                return;
            }
            if (mb.enabled && !mb.enableSent)
            {
                mb.enableSent = true;
                Send(mb, "OnEnable");
            }
        }

        /// <summary>An object became active in a scene: its active part of the hierarchy wakes up.</summary>
        internal static void Activate(GameObject go)
        {
            if (s_buildDepth > 0)
            {
                return;
            }
            ActivateTree(go.transform);
        }

        private static void ActivateTree(Transform t)
        {
            GameObject go = t.gameObject;
            if (!go.live)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && go.live)
                {
                    AwakeAndEnable(mb);
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                if (!child.destroyed && ReferenceEquals(child.parentRef, t))
                {
                    ActivateTree(child);
                }
            }
        }

        /// <summary>An object left the active scene: OnDisable down its formerly active hierarchy.</summary>
        internal static void Deactivate(GameObject go)
        {
            DeactivateTree(go.transform);
        }

        private static void DeactivateTree(Transform t)
        {
            foreach (Component c in t.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb);
                    if (mb.enableSent)
                    {
                        mb.enableSent = false;
                        Send(mb, "OnDisable");
                    }
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    DeactivateTree(child);
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || mb.destroyed || !mb.gameObject.live)
            {
                return;
            }
            if (mb.enabled && !mb.enableSent)
            {
                mb.enableSent = true;
                Send(mb, "OnEnable");
            }
            else if (!mb.enabled && mb.enableSent)
            {
                mb.enableSent = false;
                Send(mb, "OnDisable");
            }
        }

        // ---- Mouse and rendering messages ----

        private static GameObject s_mouseOver;

        /// <summary>
        /// OnMouseEnter/OnMouseExit: the object whose collider is under the mouse, as the main
        /// camera's ray through the mouse position finds it.
        /// </summary>
        private static void MouseOver()
        {
            GameObject over = null;
            Camera camera = Camera.main;
            if (camera != null)
            {
                Ray ray = camera.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out RaycastHit hit, camera.farClipPlane, camera.cullingMask & Physics.DefaultRaycastLayers))
                {
                    over = hit.collider.gameObject;
                }
            }
            if (ReferenceEquals(over, s_mouseOver))
            {
                return;
            }
            GameObject left = s_mouseOver;
            s_mouseOver = over;
            if (left)
            {
                Messages.Send(left, "OnMouseExit", null, true);
            }
            if (over)
            {
                Messages.Send(over, "OnMouseEnter", null, true);
            }
        }

        /// <summary>What follows rendering: OnPostRender on each enabled camera's scripts (by depth), then OnGUI.</summary>
        private static void Render()
        {
            // No OnPreCull or OnPreRender is sent here. Unity's built-in pipeline sends both to
            // camera scripts before rendering.
            List<Camera> cameras = new List<Camera>(Camera.allCameras);
            cameras.Sort((a, b) => a.depth.CompareTo(b.depth));
            foreach (Camera camera in cameras)
            {
                if (camera)
                {
                    foreach (Component c in camera.gameObject.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.enabled && mb.started && !mb.destroyed)
                        {
                            Send(mb, "OnPostRender");
                        }
                    }
                }
            }
            foreach (MonoBehaviour mb in Running())
            {
                if (mb.started)
                {
                    // OnGUI is sent once per frame here. Unity calls it several times per frame:
                    // at least once for layout and once for repaint, plus once for each input
                    // event.
                    Send(mb, "OnGUI");
                }
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object target, float delay)
        {
            foreach ((Object o, float _) in s_pendingDestroys)
            {
                if (ReferenceEquals(o, target) && delay <= 0f)
                {
                    return;
                }
            }
            s_pendingDestroys.Add((target, delay > 0f ? Time.time + delay : float.NegativeInfinity));
        }

        private static void RunDestroys()
        {
            List<(Object, float)> due = new List<(Object, float)>();
            foreach ((Object o, float at) entry in s_pendingDestroys)
            {
                if (entry.at <= Time.time)
                {
                    due.Add(entry);
                }
            }
            foreach ((Object, float) entry in due)
            {
                s_pendingDestroys.Remove(entry);
            }
            foreach ((Object o, float _) in due)
            {
                DestroyNow(o);
            }
        }

        /// <summary>Destroys at once: OnDisable and OnDestroy sent, the object then equals null.</summary>
        internal static void DestroyNow(Object target)
        {
            if (target is null || target.destroyed)
            {
                return;
            }
            if (target is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (target is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (target is Component c)
            {
                DestroyComponent(c);
            }
            else
            {
                target.destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.live)
            {
                Deactivate(go);
            }
            List<Transform> all = new List<Transform>(go.transform.SelfAndDescendants());
            foreach (Transform t in all)
            {
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        Coroutines.StopAll(mb);
                        Invokes.Cancel(mb, null);
                        if (mb.awoken)
                        {
                            Send(mb, "OnDestroy");
                        }
                    }
                }
            }
            if (go.destroyed)
            {
                return;
            }
            Transform parent = go.transform.parentRef;
            if (parent is null)
            {
                s_roots.Remove(go);
            }
            else
            {
                parent.children.Remove(go.transform);
            }
            foreach (Transform t in all)
            {
                foreach (Component c in t.gameObject.components)
                {
                    c.destroyed = true;
                }
                t.gameObject.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
                if (mb.enableSent)
                {
                    mb.enableSent = false;
                    Send(mb, "OnDisable");
                }
                if (mb.awoken && !mb.destroyed)
                {
                    Send(mb, "OnDestroy");
                }
            }
            if (!(c.gameObjectRef is null))
            {
                c.gameObjectRef.components.Remove(c);
            }
            c.destroyed = true;
        }
    }
}
