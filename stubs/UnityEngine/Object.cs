// Stand-in for UnityEngine.Object, GameObject, Component and Behaviour: the object model of the engine.
// A destroyed object compares equal to null; Instantiate copies a hierarchy the way Unity's
// serialisation does (see Engine.Copy).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        static int NextId;
        readonly int Id = ++NextId;
        internal bool Destroyed;
        string Name;
        public virtual string name { get { return Name; } set { Name = value; } }

        public int GetInstanceID() { return Id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && Destroyed); }
        public override int GetHashCode() { return Id; }
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.Destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null, null); }
        public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Instantiate(original, position, rotation); }
        public static void Destroy(Object obj) { Engine.Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.DontDestroy = true;
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.Components) if (c is T && !c.Destroyed) return (T)(Object)c;
            }
            return null;
        }
    }

    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool IsAsset, DontDestroy, ActiveSelf = true;
        /// <summary>
        /// Any int is stored as the layer in this stub, whereas Unity logs an error for a layer
        /// outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub, whereas Unity throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            Engine.Register(this);
            AddComponent(rect ? typeof(RectTransform) : typeof(Transform));
        }

        public Transform transform { get { return (Transform)Components[0]; } }
        public bool activeSelf { get { return ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent) if (!t.gameObject.ActiveSelf) return false;
                return !Destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (ActiveSelf == value) return;
            bool was = activeInHierarchy;
            ActiveSelf = value;
            if (was != activeInHierarchy) Engine.ActivityChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && Components.Count > 0 && !(Components[0] is RectTransform))
            {
                // A RectTransform replaces the plain Transform, keeping its place in the hierarchy.
                Transform old = transform;
                RectTransform rt = new RectTransform();
                rt.Attach(this);
                rt.TakeOver(old);
                Components[0] = rt;
                return rt;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            Components.Add(c);
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in Components) if (type.IsInstanceOfType(c) && !c.Destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in Components) if (c is T && !c.Destroyed) list.Add((T)(object)c);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive); }

        /// <summary>
        /// The options are ignored, so nothing is logged when no script has the method, whereas
        /// Unity logs an error under RequireReceiver.
        /// </summary>
        public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (Component c in Components.ToArray())
                if (c is MonoBehaviour m && !c.Destroyed) m.Call(method, value);
        }
        public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }

        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = path.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.name == path[i];
                }
                if (match && (!name.StartsWith("/") || t.parent == null)) return go;
            }
            return null;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public partial class Component : Object
    {
        [NonSerialized] GameObject Owner;
        internal virtual void Attach(GameObject go) { Owner = go; }
        public GameObject gameObject { get { return Owner; } }
        public Transform transform { get { return Owner.transform; } }
        public override string name { get { return Owner.name; } set { Owner.name = value; } }
        public string tag { get { return Owner.tag; } set { Owner.tag = value; } }
        // Unity 4's shortcut properties.
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public T GetComponent<T>() { return Owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return Owner.GetComponent(type); }
        public T[] GetComponents<T>() { return Owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return transform.FindInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            transform.CollectInChildren(list, includeInactive);
            return list.ToArray();
        }
    }

    public partial class Behaviour : Component
    {
        bool Enabled = true;
        public bool enabled
        {
            get { return Enabled; }
            set
            {
                if (Enabled == value) return;
                Enabled = value;
                if (this is MonoBehaviour m) Engine.EnabledChanged(m);
            }
        }
        public bool isActiveAndEnabled { get { return Enabled && gameObject.activeInHierarchy; } }
    }
}
