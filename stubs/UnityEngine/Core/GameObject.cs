// Stand-in for Unity's GameObject: a named node of the hierarchy holding components, an active flag, a tag and a layer.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private Transform _transform;
        private bool _activeSelf = true;

        /// <summary>The scene this object belongs to (kept on every object of a hierarchy).</summary>
        internal int sceneHandle;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, SceneManager.ActiveHandle)
        {
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        private GameObject(string name, int sceneHandle)
        {
            this.name = name;
            this.sceneHandle = sceneHandle;
            _transform = (Transform)CreateComponent(typeof(Transform));
            components.Add(_transform);
            Engine.AddRoot(this);
        }

        /// <summary>
        /// Runner API: makes a prefab-like asset that lives outside every scene (not found, updated or
        /// destroyed by scene loads). Children parented under it become part of the asset.
        /// </summary>
        public static GameObject CreateAsset(string name)
        {
            return new GameObject(name, SceneManager.AssetHandle);
        }

        /// <summary>True when this object belongs to no scene (a prefab or other asset).</summary>
        public bool isAsset
        {
            get { return sceneHandle == SceneManager.AssetHandle; }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = _transform.parentRef;
                return _activeSelf && (parent is null || parent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>Active in a scene: the objects whose scripts receive messages.</summary>
        internal bool live
        {
            get { return !destroyed && !isAsset && activeInHierarchy; }
        }

        public Scene scene
        {
            get { return new Scene(sceneHandle); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value || destroyed)
            {
                return;
            }
            bool wasLive = live;
            _activeSelf = value;
            bool nowLive = live;
            if (!wasLive && nowLive)
            {
                Engine.Activate(this);
            }
            else if (wasLive && !nowLive)
            {
                Engine.Deactivate(this);
            }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        /// <summary>Sets the flag alone, with no message (for copies being made).</summary>
        internal void SetActiveFlag(bool value)
        {
            _activeSelf = value;
        }

        internal void MoveToScene(int handle)
        {
            foreach (Transform t in _transform.SelfAndDescendants())
            {
                t.gameObject.sceneHandle = handle;
            }
        }

        // ---- Components ----

        internal Component CreateComponent(Type type)
        {
            GameObject previousOwner = Component.s_owner;
            Component.s_owner = this;
            try
            {
                return (Component)Activator.CreateInstance(type, true);
            }
            finally
            {
                Component.s_owner = previousOwner;
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
            {
                return _transform;
            }
            // As in the editor, a [RequireComponent] type brings the components it needs first.
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in require.Types)
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            Component c = CreateComponent(componentType);
            components.Add(c);
            if (c is MonoBehaviour mb && live)
            {
                Engine.AwakeAndEnable(mb);
            }
            return c;
        }

        internal static bool Matches(Component c, Type type)
        {
            return !c.destroyed && type.IsInstanceOfType(c);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (Matches(c, type))
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>Finds a component by its class name (as Unity's string overload does).</summary>
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in components)
            {
                if (Matches(c, typeof(T)))
                {
                    results.Add((T)(object)c);
                }
            }
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in components)
            {
                if (Matches(c, type))
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (Component c in ComponentsInChildren(type, includeInactive))
            {
                return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (Component c in ComponentsInChildren(typeof(T), includeInactive))
            {
                results.Add((T)(object)c);
            }
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return new List<Component>(ComponentsInChildren(type, includeInactive)).ToArray();
        }

        internal IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                yield break;
            }
            foreach (Transform t in _transform.SelfAndDescendants())
            {
                GameObject go = t.gameObject;
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (Matches(c, type))
                    {
                        yield return c;
                    }
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            foreach (Component c in ComponentsInParent(type, includeInactive))
            {
                return c;
            }
            return null;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            foreach (Component c in ComponentsInParent(typeof(T), includeInactive))
            {
                list.Add((T)(object)c);
            }
            return list.ToArray();
        }

        internal IEnumerable<Component> ComponentsInParent(Type type, bool includeInactive)
        {
            for (Transform t = _transform; !(t is null); t = t.parentRef)
            {
                GameObject go = t.gameObject;
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (Matches(c, type))
                    {
                        yield return c;
                    }
                }
            }
        }

        // ---- Messages ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Messages.Send(this, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessageUpwards(string methodName, object value = null,
            SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = _transform; !(t is null); t = t.parentRef)
            {
                received |= Messages.Send(t.gameObject, methodName, value, true);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (Transform t in _transform.SelfAndDescendants())
            {
                if (t.gameObject.activeInHierarchy)
                {
                    received |= Messages.Send(t.gameObject, methodName, parameter, true);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        // ---- Finding ----

        /// <summary>
        /// Finds an active object by name, or by path ("A/B/C" anywhere, "/A/B" from a root).
        /// </summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (Transform t in Engine.SceneTransforms())
            {
                GameObject go = t.gameObject;
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
                {
                    continue;
                }
                Transform cursor = t;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0; i--)
                {
                    cursor = cursor.parentRef;
                    if (cursor is null || cursor.gameObject.name != parts[i])
                    {
                        ok = false;
                        break;
                    }
                }
                if (ok && fromRoot && !(cursor.parentRef is null))
                {
                    ok = false;
                }
                if (ok)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// Any string is accepted as a tag here, and a tag that was never defined just matches
        /// nothing, so the result is an empty array. Unity throws a UnityException for an undefined
        /// tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (Transform t in Engine.SceneTransforms())
            {
                if (t.gameObject.tag == tag && t.gameObject.activeInHierarchy)
                {
                    list.Add(t.gameObject);
                }
            }
            return list.ToArray();
        }

        /// <summary>An object named after the primitive, with a renderer and the matching collider.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            // Type.GetType with a name that is not assembly-qualified only searches the calling
            // assembly and mscorlib, so the filter and renderer are added only when those classes
            // are found that way. Unity always gives a primitive both components.
            Type filter = Type.GetType("UnityEngine.MeshFilter");
            if (filter != null)
            {
                go.AddComponent(filter);
            }
            Type renderer = Type.GetType("UnityEngine.MeshRenderer");
            if (renderer != null)
            {
                go.AddComponent(renderer);
            }
            switch (type)
            {
                case PrimitiveType.Sphere:
                    go.AddComponent<SphereCollider>();
                    break;
                case PrimitiveType.Capsule:
                    go.AddComponent<CapsuleCollider>();
                    break;
                case PrimitiveType.Plane:
                case PrimitiveType.Quad:
                    go.AddComponent<MeshCollider>();
                    break;
                // Cylinder also falls to this default and gets a BoxCollider here, while Unity
                // gives its cylinder primitive a CapsuleCollider.
                default:
                    go.AddComponent<BoxCollider>();
                    break;
            }
            return go;
        }
    }

    public enum PrimitiveType
    {
        Sphere,
        Capsule,
        Cylinder,
        Cube,
        Plane,
        Quad
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
