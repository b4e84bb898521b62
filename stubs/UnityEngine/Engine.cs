// Not Unity API: the stand-in's own runner (frames, messages, coroutines, Invoke, triggers, destruction,
// scene changes, input feeding). The player program and the tests drive the engine stand-in through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
#pragma warning disable SYSLIB0050 // IsSerializable/IsNotSerialized: Unity's serialization rules for Instantiate

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, List<Object>> resources = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static string pendingLevel;
        static bool pendingAdditive;
        static AsyncOperation pendingOperation;

        class InvokeEntry { public MonoBehaviour mb; public string method; public float time, repeat; }

        /// <summary>Called by Application.LoadLevel with the scene name after the old scene's objects are gone; creates the new scene's root objects.</summary>
        public static Action<string> SceneHook;
        /// <summary>Scene names in build order (Application.loadedLevel/levelCount/LoadLevel(int)); a loaded name not listed is appended.</summary>
        public static readonly List<string> Scenes = new List<string>();
        /// <summary>Unscaled length of one frame in seconds (default 1/30).</summary>
        public static float FrameStep = 1f / 30f;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Destroys every object and resets time, input, screen, scenes, resources and the scene hook.</summary>
        public static void Reset()
        {
            foreach (GameObject g in gameObjects.ToArray()) if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
            gameObjects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            resources.Clear(); contacts.Clear(); Scenes.Clear();
            pendingLevel = null; pendingOperation = null; SceneHook = null; QuitRequested = false;
            FrameStep = 1f / 30f;
            Time.Reset(); Input.Reset(); Screen.Reset(); Application.Reset(); Resources.Reset(); QualitySettings.SetQualityLevel(3); PlayerPrefs.Load();
        }

        /// <summary>Sets Application.persistentDataPath (and temporaryCachePath) and (re)loads PlayerPrefs from that folder.</summary>
        public static void SetDataPath(string path) { Application.SetPersistentPath(path); PlayerPrefs.Load(); }
        /// <summary>Sets Application.dataPath (default: the program's folder).</summary>
        public static void SetApplicationDataPath(string path) { Application.dataPathValue = path; }
        public static void SetScreen(int width, int height) { Screen.SetSize(width, height); }

        /// <summary>
        /// Makes Resources.Load(path) return obj, in place of one of its type (as in Unity, assets of other types may share
        /// the path). A GameObject registered here becomes a prefab (not part of the scene).
        /// </summary>
        public static void RegisterResource(string path, Object obj)
        {
            if (!resources.TryGetValue(path, out List<Object> shared)) resources[path] = shared = new List<Object>();
            shared.RemoveAll(o => o.GetType() == obj.GetType());
            shared.Add(obj);
            GameObject g = obj as GameObject ?? (obj as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.assetRoot = true;
        }
        /// <summary>Creates an empty prefab object: components added to it (or to objects parented under it) get no messages until instantiated.</summary>
        public static GameObject NewPrefab(string name)
        {
            GameObject g = new GameObject(name, true);
            g.assetRoot = true;
            gameObjects.Add(g);
            return g;
        }
        internal static IEnumerable<Object> FindResources(string path) { return resources.TryGetValue(path, out List<Object> shared) ? shared.FindAll(o => o) : new List<Object>(); }
        /// <summary>What the source is playing: its clip while it plays, and its one-shots until each has played through (clip, volume).</summary>
        public static IEnumerable<(AudioClip clip, float volume)> SoundsPlaying(AudioSource source)
        {
            if (source.isPlaying && source.clip != null) yield return (source.clip, source.volume);
            foreach (var shot in source.oneShots) if (!AudioSource.Over(shot.clip, shot.startedAt)) yield return (shot.clip, shot.volume * source.volume);
        }
        internal static IEnumerable<Object> ResourcesUnder(string folder)
        {
            foreach (KeyValuePair<string, List<Object>> kv in resources)
                if (kv.Key.StartsWith(folder, StringComparison.OrdinalIgnoreCase)) foreach (Object o in kv.Value) if (o) yield return o;
        }

        // ---------------------------------------------------------------- input feeding
        public static void SetMousePosition(Vector3 position) { Input.mousePos = position; }
        public static void SetMouseButton(int button, bool down) { Input.SetButton(button, down); }
        public static void PressKey(KeyCode key) { Input.SetKey(key, true); }
        public static void ReleaseKey(KeyCode key) { Input.SetKey(key, false); }
        /// <summary>Input.inputString for the next frame.</summary>
        public static void TypeText(string text) { Input.typed += text; }
        /// <summary>"Horizontal"/"Vertical" keep their value; "Mouse X", "Mouse Y", "Mouse ScrollWheel", "Scroll" last one frame.</summary>
        public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }
        /// <summary>Current touches; after each frame Began/Moved become Stationary and Ended/Canceled ones are removed.</summary>
        public static void SetTouches(params Touch[] touches) { Input.touchList = new List<Touch>(touches); }
        public static void SetAcceleration(Vector3 acceleration) { Input.accel = acceleration; }
        /// <summary>Sends OnApplicationPause(paused) / OnApplicationFocus(focused) to every active behaviour.</summary>
        public static void SetPause(bool paused) { Broadcast("OnApplicationPause", paused); }
        public static void SetFocus(bool focused) { Broadcast("OnApplicationFocus", focused); }

        // ---------------------------------------------------------------- frames
        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) RunFrame();
        }

        static void RunFrame()
        {
            ProcessLevelLoad();
            Time.BeginFrame(FrameStep);
            Input.BeginFrame();
            StartPending();
            while (Time.NextFixedStep())
            {
                foreach (MonoBehaviour mb in Live()) if (mb.started) Send(mb, "FixedUpdate");
            }
            Time.EndFixed();
            foreach (MonoBehaviour mb in Live()) if (mb.started) Send(mb, "Update");
            RunCoroutines(false);
            RunInvokes();
            // Contacts are checked once per frame, after Update and the coroutines, so OnTrigger
            // and OnCollision Enter, Stay and Exit come at most once a frame; Unity sends them
            // from its physics step after each FixedUpdate.
            UpdateContacts();
            foreach (MonoBehaviour mb in Live()) if (mb.started) Send(mb, "LateUpdate");
            Render();
            RunCoroutines(true);
            ProcessDestroyQueue();
            ProcessLevelLoad();
            Input.EndFrame();
            if (behaviours.Exists(b => b.destroyed)) behaviours.RemoveAll(b => b.destroyed);
            if (gameObjects.Exists(g => g.destroyed)) gameObjects.RemoveAll(g => g.destroyed);
        }

        // No drawing: each enabled camera (by depth) gets the render messages its scripts count on.
        static void Render()
        {
            foreach (Camera cam in Camera.allCameras)
            {
                SendToCamera(cam, "OnPreCull");
                if (!cam.isActiveAndEnabled) continue;
                SendToCamera(cam, "OnPreRender");
                Broadcast("OnRenderObject");
                SendToCamera(cam, "OnPostRender");
            }
        }

        static void SendToCamera(Camera cam, string method)
        {
            foreach (Component c in cam.go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken && mb.isActiveAndEnabled) Send(mb, method);
        }

        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.isActiveAndEnabled && !mb.go.IsAsset) list.Add(mb);
            return list;
        }

        static void StartPending()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in Live())
                {
                    if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                    mb.started = any = true;
                    Send(mb, "Start");
                }
                if (!any) break;
            }
        }

        // ---------------------------------------------------------------- objects
        internal static void Register(GameObject g) { gameObjects.Add(g); }

        internal static IEnumerable<GameObject> SceneGameObjects()
        {
            foreach (GameObject g in gameObjects.ToArray()) if (!g.destroyed && !g.IsAsset) yield return g;
        }

        internal static IEnumerable<Object> SceneObjects(Type type)
        {
            foreach (GameObject g in SceneGameObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            behaviours.Add(mb);
            if (c.go.activeInHierarchy && !c.go.IsAsset) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.EnabledRaw && !mb.destroyed && mb.go.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject g, bool nowActive)
        {
            if (g.IsAsset || g.destroyed) return;
            foreach (Component c in g.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                if (nowActive) Wake(mb);
                else
                {
                    if (mb.awoken && mb.EnabledRaw) Send(mb, "OnDisable");
                    StopCoroutines(mb, co => true);
                }
            }
            foreach (Transform child in g.transform.children.ToArray())
                if (child.go.isActive) ActivationChanged(child.go, nowActive);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void ProcessDestroyQueue()
        {
            foreach (KeyValuePair<Object, float> kv in destroyQueue.ToArray())
            {
                if (kv.Value > Time.time) continue;
                destroyQueue.Remove(kv);
                DestroyNow(kv.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject g)
            {
                bool active = g.activeInHierarchy;
                g.transform.Detach();
                DestroyTree(g, active);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c.go != null)
                {
                    DestroyComponent(c, c.go.activeInHierarchy);
                    c.go.components.Remove(c);
                }
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject g, bool active)
        {
            foreach (Component c in g.components.ToArray()) DestroyComponent(c, active);
            g.destroyed = true;
            foreach (Transform child in g.transform.children.ToArray()) DestroyTree(child.go, active && child.go.isActive);
            foreach (Component c in g.components) c.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.awoken && !c.go.IsAsset && !mb.destroyed)
            {
                if (active && mb.EnabledRaw) Send(mb, "OnDisable");
                Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---------------------------------------------------------------- Instantiate
        static readonly object Skip = new object();

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                Object copy = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(original.GetType());
                copy.instanceId = ++Object.nextId;
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject root = CloneTree(src, map);
            foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
            root.name = src.name + "(Clone)";
            root.transform.localScale = src.transform.localScale;
            root.transform.position = position ?? src.transform.position;
            root.transform.rotation = rotation ?? src.transform.rotation;
            foreach (object o in map.Values)
            {
                if (o is GameObject g) gameObjects.Add(g);
                else if (o is MonoBehaviour mb) behaviours.Add(mb);
            }
            if (root.activeInHierarchy) ActivationChanged(root, true);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, isActive = src.isActive };
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = g;
                if (c is Behaviour b) ((Behaviour)copy).EnabledRaw = b.EnabledRaw;
                g.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cg = CloneTree(child.go, map);
                cg.transform.Reparent(g.transform);
            }
            return g;
        }

        // Engine (UnityEngine) types copy all their state, collections and helper objects deeply; game types
        // copy what Unity serializes: public or [SerializeField] fields, not static/readonly/[NonSerialized],
        // of serializable types (others keep the value the new object's constructor gave them).
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && !Serialized(f)) continue;
                    object v = CopyValue(f.GetValue(from), map, engine, 0);
                    if (v != Skip) f.SetValue(to, v);
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized) return false;
            if (f.IsPublic) return true;
            foreach (object a in f.GetCustomAttributes(true)) if (a.GetType().Name == "SerializeField") return true;
            return false;
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool engine, int depth)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out object mapped)) return mapped;
            if (v is Object) return v;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (depth > 7) return engine ? v : Skip;
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                Array a = (Array)v;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map, engine, depth + 1);
                    if (e != Skip) copy.SetValue(e, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                {
                    object ce = CopyValue(e, map, engine, depth + 1);
                    list.Add(ce == Skip ? null : ce);
                }
                return list;
            }
            if (engine && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary d = (IDictionary)Activator.CreateInstance(t, t.GetProperty("Comparer").GetValue(v));
                foreach (DictionaryEntry e in (IDictionary)v) d[CopyValue(e.Key, map, true, depth + 1)] = CopyValue(e.Value, map, true, depth + 1);
                return d;
            }
            bool engineClass = engine && t.Assembly == typeof(Object).Assembly;
            bool serializableClass = !engine && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
            if (!engineClass && !serializableClass) return engine ? v : Skip;
            object obj = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            map[v] = obj;
            if (serializableClass) t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(obj, null);
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (serializableClass && !Serialized(f)) continue;
                    object fv = CopyValue(f.GetValue(v), map, engine, depth + 1);
                    if (fv != Skip) f.SetValue(obj, fv);
                }
            return obj;
        }

        // ---------------------------------------------------------------- messages
        static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
            MethodInfo best = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && best == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == argc) { best = m; break; }
                    if (n == 0 && best == null) best = m;
                }
            methodCache[key] = best;
            return best;
        }

        /// <summary>Calls a message method on a MonoBehaviour by name; logs exceptions; returns its result.</summary>
        internal static object Call(Component target, string method, object[] args, bool logMissing)
        {
            if (!(target is MonoBehaviour) || target.destroyed) return null;
            MethodInfo m = FindMethod(target.GetType(), method, args.Length);
            if (m == null)
            {
                if (logMissing) Debug.LogError("Trying to call method " + target.GetType().Name + "." + method + " which does not exist.");
                return null;
            }
            if (m.GetParameters().Length < args.Length) args = Array.Empty<object>();
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        internal static void Send(Component target, string method, params object[] args)
        {
            // Any message whose method returns an IEnumerator runs as a coroutine here, Update and
            // FixedUpdate included; Unity allows this for messages such as Start and the collision
            // ones but rejects a coroutine Update.
            if (Call(target, method, args, false) is IEnumerator e && target is MonoBehaviour mb && !mb.destroyed)
                StartCoroutine(mb, e, null);
        }

        internal static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour mb in Live()) Send(mb, method, args);
        }

        static void SendToObject(GameObject g, string method, object arg)
        {
            foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour && !c.destroyed) Send(c, method, arg);
        }

        // ---------------------------------------------------------------- coroutines and Invoke
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.go == null || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { routine = routine, owner = owner, methodName = methodName };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { Finish(co); return; }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish(co);
                return;
            }
            co.wait = co.routine.Current;
            co.waitFrame = Time.frameCount;
            if (co.wait is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
        }

        // A coroutine waiting on this one resumes at once, as in Unity.
        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
            foreach (Coroutine waiting in coroutines.ToArray())
                if (waiting.wait == co && !waiting.done && !waiting.owner.destroyed) Step(waiting);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { Finish(co); continue; }
                bool ready;
                if (co.wait is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (co.wait is WaitForSeconds) ready = Time.time >= co.waitUntil && Time.frameCount > co.waitFrame;
                else if (co.wait is Coroutine inner) ready = inner.done;
                else if (co.wait is WWW www) ready = www.isDone;
                else if (co.wait is AsyncOperation op) ready = op.isDone;
                else ready = Time.frameCount > co.waitFrame;
                if (ready) Step(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in coroutines.ToArray()) if (co.owner == (object)owner && match(co)) Finish(co);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { mb = mb, method = method, time = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(e => e.mb == (object)mb && (method == null || e.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return invokes.Exists(e => e.mb == (object)mb && (method == null || e.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.mb.destroyed) { invokes.Remove(e); continue; }
                if (e.time > Time.time || !invokes.Contains(e)) continue;
                if (e.repeat >= 0f) e.time += Math.Max(e.repeat, 1e-4f);
                else invokes.Remove(e);
                Call(e.mb, e.method, Array.Empty<object>(), true);
            }
        }

        // ---------------------------------------------------------------- triggers and collisions
        static void UpdateContacts()
        {
            List<Collider> cols = new List<Collider>();
            List<Bounds> bounds = new List<Bounds>();
            foreach (Object o in SceneObjects(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (!c.enabled) continue;
                cols.Add(c);
                bounds.Add(c.bounds);
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (a.go == b.go || (ra != null && ra == rb)) continue;
                    // As in Unity: a contact needs a Rigidbody; without a trigger it needs a non-kinematic one.
                    if (ra == null && rb == null) continue;
                    if (!a.isTrigger && !b.isTrigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    // Overlap is judged by the two colliders' axis-aligned bounds, not their
                    // shapes, so two spheres whose bounding boxes overlap near the corners count
                    // as touching where Unity's physics finds no contact; finding a contact moves
                    // nothing.
                    if (!bounds[i].Intersects(bounds[j])) continue;
                    (Collider, Collider) key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now.Add(key);
                }
            HashSet<(Collider, Collider)> old = contacts;
            contacts = now;
            foreach ((Collider, Collider) p in now)
                SendContact(p.Item1, p.Item2, old.Contains(p) ? "Stay" : "Enter");
            foreach ((Collider, Collider) p in old)
                if (!now.Contains(p) && Alive(p.Item1) && Alive(p.Item2)) SendContact(p.Item1, p.Item2, "Exit");
        }

        static bool Alive(Collider c) { return c != null && c.enabled && c.go.activeInHierarchy; }

        static void SendContact(Collider a, Collider b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
            {
                if (!Alive(self) || !Alive(other)) continue;
                object arg = trigger ? (object)other : new Collision(other, self);
                string method = (trigger ? "OnTrigger" : "OnCollision") + phase;
                SendToObject(self.go, method, arg);
                Rigidbody body = self.attachedRigidbody;
                if (body != null && body.gameObject != self.go) SendToObject(body.gameObject, method, arg);
            }
        }

        // ---------------------------------------------------------------- scenes
        internal static AsyncOperation RequestLevel(string name, bool additive, bool async)
        {
            pendingLevel = name;
            pendingAdditive = additive;
            pendingOperation = async ? new AsyncOperation() : null;
            return pendingOperation;
        }

        static void ProcessLevelLoad()
        {
            if (pendingLevel == null) return;
            AsyncOperation op = pendingOperation;
            // An async load finishes in one step at the next frame boundary, its progress going
            // from 0 straight to 1, or holding at 0.9 while allowSceneActivation is false; Unity
            // loads over several frames with progress rising as it goes.
            if (op != null && !op.allowSceneActivation) { op.progress = 0.9f; return; }
            string name = pendingLevel;
            bool additive = pendingAdditive;
            pendingLevel = null;
            pendingOperation = null;
            if (!additive)
            {
                foreach (GameObject g in SceneGameObjects())
                    if (g.transform.parent == null && !g.dontDestroyOnLoad && !g.destroyed) DestroyNow(g);
                destroyQueue.RemoveAll(kv => kv.Key == null);
                contacts.Clear();
            }
            // Any name loads, and an unknown one is added to the scene list; Unity logs an error
            // and loads nothing for a level not in the build settings.
            if (!Scenes.Contains(name)) Scenes.Add(name);
            Application.loadedLevelNameValue = name;
            Time.LevelLoaded();
            if (SceneHook != null)
            {
                try { SceneHook(name); }
                catch (Exception e) { Debug.LogException(e); }
            }
            if (op != null) { op.progress = 1f; op.isDone = true; }
            Broadcast("OnLevelWasLoaded", Scenes.IndexOf(name));
        }
    }
}
