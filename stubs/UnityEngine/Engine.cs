// Stand-in for the Unity player itself (not part of Unity's API): it keeps the scene's objects in
// creation order, wakes them, runs the frame (Start, Update, coroutines, invokes, animators,
// physics, LateUpdate, OnGUI, end of frame), loads the scenes that start/ registers, builds
// prefabs as assets and copies hierarchies for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal enum Phase { AfterUpdate, EndOfFrame }
        internal class Invocation { public MonoBehaviour Owner; public string Method; public float At, Repeat; public int Frame = Time.frameCount; }

        static List<GameObject> Objects = new List<GameObject>();
        static List<GameObject> PendingWake = new List<GameObject>();
        internal static List<Coroutine> Routines = new List<Coroutine>();
        internal static List<Invocation> Invokes = new List<Invocation>();
        static List<KeyValuePair<Object, float>> TimedDestroys = new List<KeyValuePair<Object, float>>();
        static List<Object> DestroyQueue = new List<Object>();
        static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static int Building, AssetBuilding;
        static string LoadingScene;
        static AsyncOperation LoadingOperation;
        static int LoadingStage;
        internal static int Version;
        /// <summary>Set by Application.Quit; the host stops when it sees it.</summary>
        public static bool QuitRequested { get; internal set; }
        static List<Action> Later = new List<Action>();
        /// <summary>Runs an action at the start of the next frame (an SDK's answer, say).</summary>
        public static void NextFrame(Action action) { Later.Add(action); }

        /// <summary>Forgets every object, scene and setting, for a fresh game in the same process.</summary>
        public static void Reset(string persistentDataPath)
        {
            Objects = new List<GameObject>(); PendingWake = new List<GameObject>();
            Routines = new List<Coroutine>(); Invokes = new List<Invocation>();
            TimedDestroys = new List<KeyValuePair<Object, float>>(); DestroyQueue = new List<Object>();
            Scenes = new Dictionary<string, Action>();
            Building = AssetBuilding = 0; LoadingScene = null; LoadingOperation = null;
            QuitRequested = false; Later = new List<Action>(); Version++;
            Time.Reset(); Input.Reset(); LayerMask.Reset(); GUILayout.Reset(); Application.Reset();
            Application.persistentDataPath = persistentDataPath;
            Sdk.PaymentJoy.Reset();
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build) { Scenes[name] = build; }

        /// <summary>Builds a prefab: what is created inside belongs to no scene and is never woken.</summary>
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            AssetBuilding++;
            try { return build(); }
            finally { AssetBuilding--; }
        }

        /// <summary>Builds a registered scene at once (the boot scene), waking it when it stands.</summary>
        public static void LoadScene(string name)
        {
            if (!Scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            Application.loadedLevelName = name;
            Build(Scenes[name]);
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            if (!Scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return op; }
            LoadingScene = name; LoadingOperation = op; LoadingStage = 0;
            return op;
        }

        static void Build(Action build)
        {
            Building++;
            try { build(); }
            finally { Building--; }
            if (Building == 0) WakePending();
        }

        static void WakePending()
        {
            List<GameObject> list = PendingWake;
            PendingWake = new List<GameObject>();
            foreach (GameObject go in list)
                if (!go.Destroyed && go.activeInHierarchy) WakeObject(go);
        }

        static void WakeObject(GameObject go)
        {
            foreach (Component c in go.Components.ToArray())
            {
                if (!(c is MonoBehaviour m) || m.Destroyed || !go.activeInHierarchy) continue;
                if (!m.Awoken) { m.Awoken = true; m.Call("Awake"); }
                if (m.enabled && !m.EnableSent && go.activeInHierarchy) { m.EnableSent = true; m.Call("OnEnable"); }
            }
        }

        internal static void Register(GameObject go)
        {
            if (AssetBuilding > 0) { go.IsAsset = true; return; }
            Objects.Add(go);
            if (Building > 0) PendingWake.Add(go);
            Version++;
        }

        internal static void ComponentAdded(Component c)
        {
            Version++;
            GameObject go = c.gameObject;
            if (go.IsAsset || Building > 0 || !(c is MonoBehaviour m) || !go.activeInHierarchy) return;
            m.Awoken = true;
            m.Call("Awake");
            if (m.enabled && !m.EnableSent && go.activeInHierarchy) { m.EnableSent = true; m.Call("OnEnable"); }
        }

        internal static void ActivityChanged(GameObject go, bool nowActive)
        {
            Version++;
            if (go.IsAsset || Building > 0) return;
            List<GameObject> subtree = new List<GameObject>();
            Collect(go.transform, subtree);
            foreach (GameObject g in subtree)
            {
                if (nowActive) { if (g.activeInHierarchy) WakeObject(g); continue; }
                foreach (Component c in g.Components.ToArray())
                {
                    if (c is Animator a) a.Rebind();
                    if (!(c is MonoBehaviour m)) continue;
                    foreach (Coroutine r in Routines) if (r.Owner == m) r.Done = true;
                    if (m.EnableSent) { m.EnableSent = false; m.Call("OnDisable"); }
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour m)
        {
            GameObject go = m.gameObject;
            if (go.IsAsset || Building > 0 || !go.activeInHierarchy) return;
            if (m.enabled && !m.EnableSent)
            {
                if (!m.Awoken) { m.Awoken = true; m.Call("Awake"); }
                m.EnableSent = true; m.Call("OnEnable");
            }
            else if (!m.enabled && m.EnableSent) { m.EnableSent = false; m.Call("OnDisable"); }
        }

        static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform c in t.Children.ToArray()) Collect(c, list);
        }

        /// <summary>The running scene's objects that are not destroyed, in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in Objects.ToArray()) if (!go.Destroyed) yield return go;
        }

        /// <summary>The root objects of the running scene, in creation order.</summary>
        static IEnumerable<GameObject> Roots()
        {
            foreach (GameObject go in SceneObjects()) if (go.transform.parent == null) yield return go;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!Methods.TryGetValue(type, out Dictionary<string, MethodInfo> table)) Methods[type] = table = new Dictionary<string, MethodInfo>();
            if (table.TryGetValue(name, out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
            return table[name] = m;
        }

        // ---- Destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            if (t > 0) TimedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            else if (!DestroyQueue.Contains(obj)) DestroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            Version++;
            if (obj is GameObject go)
            {
                List<GameObject> subtree = new List<GameObject>();
                Collect(go.transform, subtree);
                foreach (GameObject g in subtree)
                    foreach (Component c in g.Components.ToArray()) DestroyComponent(c);
                foreach (GameObject g in subtree) { g.Destroyed = true; Objects.Remove(g); }
                if (go.transform.parent != null) go.transform.parent.Children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.gameObject.Components.Remove(c);
            }
            else obj.Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour m)
            {
                foreach (Coroutine r in Routines) if (r.Owner == m) r.Done = true;
                Invokes.RemoveAll(i => i.Owner == m);
                if (m.EnableSent) { m.EnableSent = false; m.Call("OnDisable"); }
                if (m.Awoken) m.Call("OnDestroy");
            }
            c.Destroyed = true;
        }

        // ---- The frame ----

        /// <summary>Runs one frame of dt seconds of real time.</summary>
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            StepSceneLoad();
            List<Action> later = Later;
            Later = new List<Action>();
            foreach (Action a in later) a();

            foreach (MonoBehaviour m in Behaviours())
                if (!m.Started && m.Awoken && m.isActiveAndEnabled) { m.Started = true; m.Call("Start"); }
            foreach (MonoBehaviour m in Behaviours()) if (m.isActiveAndEnabled) m.Call("Update");

            StepRoutines(Phase.AfterUpdate);
            foreach (Invocation i in Invokes.ToArray())
            {
                // An invoke made during this frame runs from the next one on.
                if (Time.time < i.At || i.Frame >= Time.frameCount || !Invokes.Contains(i)) continue;
                i.At += Math.Max(i.Repeat, 0.0001f);
                if (!i.Owner.Destroyed) i.Owner.Call(i.Method);
            }
            foreach (Component c in SceneComponents()) if (c is IFrameUpdate u && !c.Destroyed && c.gameObject.activeInHierarchy) u.FrameUpdate();
            // Physics steps on scaled time: while it is stopped there are no trigger events.
            if (Time.deltaTime > 0) Physics.Step();

            foreach (MonoBehaviour m in Behaviours()) if (m.isActiveAndEnabled) m.Call("LateUpdate");
            GUILayout.BeginFrame();
            // OnGUI runs once per frame here. Unity calls it once for each GUI event, with at
            // least a layout and a repaint pass per frame. GUI code that counts its calls or
            // changes state inside them behaves differently.
            foreach (MonoBehaviour m in Behaviours()) if (m.isActiveAndEnabled && Method(m.GetType(), "OnGUI") != null) m.Call("OnGUI");

            StepRoutines(Phase.EndOfFrame);
            foreach (KeyValuePair<Object, float> d in TimedDestroys.ToArray())
                if (Time.time >= d.Value) { TimedDestroys.Remove(d); Destroy(d.Key, 0); }
            while (DestroyQueue.Count > 0)
            {
                Object o = DestroyQueue[0];
                DestroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            Routines.RemoveAll(r => r.Done);
            Input.EndFrame();
        }

        static void StepRoutines(Phase phase)
        {
            foreach (Coroutine r in Routines.ToArray())
                if (r.Ready(phase) && !r.Owner.Destroyed && r.Owner.gameObject.activeInHierarchy) r.Step();
        }

        static void StepSceneLoad()
        {
            if (LoadingScene == null) return;
            // A load here always takes two frames: the first only sets progress to 0.5, and the
            // second swaps the scenes. In Unity, the timing and progress values depend on the load
            // and are not fixed.
            if (LoadingStage++ == 0) { LoadingOperation.progress = 0.5f; return; }
            // The old scene goes, then the new one is built and woken.
            foreach (GameObject go in Roots()) if (!go.DontDestroy) DestroyNow(go);
            string name = LoadingScene;
            AsyncOperation op = LoadingOperation;
            LoadingScene = null;
            Application.loadedLevelName = name;
            Build(Scenes[name]);
            op.progress = 1;
            op.isDone = true;
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (Component c in SceneComponents()) if (c is MonoBehaviour m && !m.Destroyed) yield return m;
        }

        static List<Component> ComponentCache = new List<Component>();
        static int CacheVersion = -1;
        /// <summary>Every component of the running scene, in creation order of their objects.</summary>
        internal static List<Component> SceneComponents()
        {
            if (CacheVersion != Version)
            {
                List<Component> list = new List<Component>();
                foreach (GameObject go in Objects) if (!go.Destroyed) list.AddRange(go.Components);
                ComponentCache = list;
                CacheVersion = Version;
            }
            return ComponentCache;
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Building++;
            GameObject copy;
            try
            {
                copy = CopyObject(source.transform, null, map).gameObject;
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<object, object> pair in map)
                    if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally { Building--; }
            if (Building == 0) WakePending();
            return original is GameObject ? copy : (Object)map[original];
        }

        static Transform CopyObject(Transform source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, source is RectTransform);
            go.layer = source.gameObject.layer;
            go.tag = source.gameObject.tag;
            go.ActiveSelf = source.gameObject.ActiveSelf;
            map[source.gameObject] = go;
            map[source] = go.transform;
            if (parent != null) { go.transform.Parent = parent; parent.Children.Add(go.transform); }
            foreach (Component c in source.gameObject.Components)
            {
                if (c is Transform || c.Destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(go);
                go.Components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.Children) CopyObject(child, go.transform, map);
            return go.transform;
        }

        static readonly Assembly StubAssembly = typeof(Engine).Assembly;

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f, t.Assembly == StubAssembly)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
                }
        }

        static bool Serialized(FieldInfo f, bool stubType)
        {
            if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly) return false;
            Type t = f.FieldType;
            // UnityEvent fields are left out of the copy, so the clone keeps whatever its
            // constructor built. Unity serializes UnityEvents and copies their persistent
            // listeners to the clone.
            if (typeof(Delegate).IsAssignableFrom(t) || typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t)) return false;
            if (stubType) return true;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return SerializableType(t);
        }

        static bool SerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            // Any struct is copied here, with or without [Serializable]. Unity copies a script's
            // own struct types only when they carry [Serializable], so a field that Unity would
            // reset can survive Instantiate in this stub.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.Assembly == StubAssembly || t.IsValueType || (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        static object CopyValue(object v, Type type, Dictionary<object, object> map)
        {
            // A null stays null in the clone. Unity never keeps null for a field of a plain
            // [Serializable] class and gives the clone a fresh instance instead.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map), i);
                return n;
            }
            if (v is IList list && t.IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in list) n.Add(CopyValue(e, t.GetGenericArguments()[0], map));
                return n;
            }
            if (t.IsValueType) return v;
            object copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, map);
            return copy;
        }
    }

    /// <summary>Built-in components that move on their own each frame (animators, particles, rigidbodies).</summary>
    internal interface IFrameUpdate { void FrameUpdate(); }
}
