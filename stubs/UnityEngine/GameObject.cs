// Stand-in for UnityEngine.GameObject: components, activation, tags, layers and lookups.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a game object's components in one list, with its Transform first, and answers every
    /// component lookup by scanning that list and skipping destroyed entries; the InChildren forms
    /// also walk child transforms depth first and skip inactive branches unless told otherwise. The
    /// public constructor registers the object with Engine, and activation changes and added
    /// components are reported to Engine, while tag and layer are plain stored values.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isActive = true, dontDestroyOnLoad, assetRoot;
        Transform tr;

        /// <summary>
        /// Any string is stored, where Unity throws for a tag that is not defined in the project's
        /// tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored, where Unity only accepts layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tr = new Transform { go = this };
            this.components.Add(tr);
            Engine.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool bare)
        {
            this.name = name;
            tr = new Transform { go = this };
            components.Add(tr);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }

        // Part of a registered resource (a prefab): gets no messages and is not part of the scene.
        internal bool IsAsset { get { return tr.root.go.assetRoot; } }

        public bool activeSelf { get { return isActive; } }
        public bool activeInHierarchy { get { return isActive && (tr.parent == null || tr.parent.go.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (isActive == value) return;
            bool was = activeInHierarchy;
            isActive = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform child in tr.children.ToArray()) child.go.SetActiveRecursively(state);
            SetActive(state);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public T[] GetComponents<T>() where T : Component { return ToArray<T>(GetComponents(typeof(T))); }
        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            Collect(type, false, true, list);
            return Typed(type, list);
        }

        public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
        public Component GetComponentInChildren(Type type)
        {
            List<Component> list = new List<Component>();
            Collect(type, true, false, list);
            return list.Count > 0 ? list[0] : null;
        }
        public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return ToArray<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            Collect(type, true, includeInactive, list);
            return Typed(type, list);
        }

        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = tr; t != null; t = t.parent)
                if (t.go.activeInHierarchy) { T c = t.go.GetComponent<T>(); if (c != null) return c; }
            return null;
        }

        void Collect(Type type, bool recurse, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            if (recurse) foreach (Transform child in tr.children) child.go.Collect(type, true, includeInactive, list);
        }

        static Component[] Typed(Type type, List<Component> list)
        {
            Component[] a = (Component[])Array.CreateInstance(typeof(Component).IsAssignableFrom(type) ? type : typeof(Component), list.Count);
            list.CopyTo(a);
            return a;
        }
        static T[] ToArray<T>(Component[] a) { T[] r = new T[a.Length]; Array.Copy(a, r, a.Length); return r; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(className) ?? a.GetType("UnityEngine." + className);
                if (t != null && typeof(Component).IsAssignableFrom(t)) return AddComponent(t);
            }
            Debug.LogError("AddComponent: script '" + className + "' not found");
            return null;
        }
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            if (componentType == typeof(Transform) || (componentType.IsAbstract))
            {
                Debug.LogError("AddComponent: can't add " + componentType.Name);
                return null;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                foreach (GameObject g in Engine.SceneGameObjects())
                    if (g.tr.parent == null && g.activeInHierarchy && g.name == path.Substring(0, slash))
                    {
                        Transform t = g.tr.Find(path.Substring(slash + 1));
                        if (t != null && t.go.activeInHierarchy) return t.go;
                    }
                return null;
            }
            foreach (GameObject g in Engine.SceneGameObjects()) if (g.activeInHierarchy && g.name == name) return g;
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            // A tag that is not defined just gives an empty array in this stub, unlike Unity,
            // which throws.
            foreach (GameObject g in Engine.SceneGameObjects()) if (g.activeInHierarchy && g.tag == tag) list.Add(g);
            return list.ToArray();
        }
    }
}
