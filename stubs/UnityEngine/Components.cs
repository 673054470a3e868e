// Stand-ins for Unity's built-in components and assets: Animator (a plain state machine from a
// RuntimeAnimatorController that start/ builds), Camera (projection), Renderer and Material,
// Texture, Sprite, AudioSource and AudioClip (state only) and ParticleSystem (playing state,
// and OnParticleCollision for the colliders within its reach while it plays with collision on).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    /// <summary>States and transitions of an animated prefab, only those the scripts look for.</summary>
    public partial class RuntimeAnimatorController : Object
    {
        internal class State { public string Name; public float Length; public bool Loop; }
        internal class Transition { public string From, To; public Func<Animator, bool> When; }
        internal readonly Dictionary<int, List<State>> States = new Dictionary<int, List<State>>();
        internal readonly List<KeyValuePair<int, Transition>> Transitions = new List<KeyValuePair<int, Transition>>();
        public void AddState(int layer, string name, float length, bool loop)
        {
            if (!States.ContainsKey(layer)) States[layer] = new List<State>();
            States[layer].Add(new State { Name = name, Length = length, Loop = loop });
        }
        /// <summary>from may be "Any"; when reads the animator's parameters and state.</summary>
        public void AddTransition(int layer, string from, string to, Func<Animator, bool> when)
        {
            Transitions.Add(new KeyValuePair<int, Transition>(layer, new Transition { From = from, To = to, When = when }));
        }
    }

    public struct AnimatorStateInfo
    {
        internal string Name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool loop { get; internal set; }
        public bool IsName(string name) { return Name == name; }
    }

    public partial class Animator : Behaviour, IFrameUpdate
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public float speed { get; set; } = 1;
        [NonSerialized] Dictionary<string, float> Parameters = new Dictionary<string, float>();
        [NonSerialized] Dictionary<int, RuntimeAnimatorController.State> Current = new Dictionary<int, RuntimeAnimatorController.State>();
        [NonSerialized] Dictionary<int, float> StateTime = new Dictionary<int, float>();

        public void SetBool(string name, bool value) { Parameters[name] = value ? 1 : 0; }
        public void SetInteger(string name, int value) { Parameters[name] = value; }
        public void SetFloat(string name, float value) { Parameters[name] = value; }
        public bool GetBool(string name) { return Parameters.TryGetValue(name, out float v) && v != 0; }
        public int GetInteger(string name) { return Parameters.TryGetValue(name, out float v) ? (int)v : 0; }

        /// <summary>Back to the default states and parameters, as when its object is deactivated.</summary>
        public void Rebind() { Parameters.Clear(); Current.Clear(); StateTime.Clear(); }

        void Play(string stateName, int layer, float normalizedTime)
        {
            if (runtimeAnimatorController == null) return;
            foreach (KeyValuePair<int, List<RuntimeAnimatorController.State>> l in runtimeAnimatorController.States)
                if (layer < 0 || l.Key == layer)
                    foreach (RuntimeAnimatorController.State s in l.Value)
                        if (s.Name == stateName) { Current[l.Key] = s; StateTime[l.Key] = normalizedTime * s.Length; }
        }

        RuntimeAnimatorController.State StateOf(int layer)
        {
            if (Current.TryGetValue(layer, out RuntimeAnimatorController.State s)) return s;
            if (runtimeAnimatorController == null || !runtimeAnimatorController.States.TryGetValue(layer, out List<RuntimeAnimatorController.State> list) || list.Count == 0) return null;
            Current[layer] = list[0];
            StateTime[layer] = 0;
            return list[0];
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            RuntimeAnimatorController.State s = StateOf(layer);
            if (s == null) return new AnimatorStateInfo { Name = "" };
            float length = Math.Max(s.Length, 0.0001f);
            return new AnimatorStateInfo { Name = s.Name, length = s.Length, loop = s.Loop, normalizedTime = StateTime[layer] / length };
        }

        void IFrameUpdate.FrameUpdate()
        {
            if (!enabled || runtimeAnimatorController == null) return;
            float dt = (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
            foreach (int layer in runtimeAnimatorController.States.Keys)
            {
                RuntimeAnimatorController.State s = StateOf(layer);
                StateTime[layer] += dt;
                foreach (KeyValuePair<int, RuntimeAnimatorController.Transition> t in runtimeAnimatorController.Transitions)
                {
                    // A transition switches state at once in this stub, with no blend or exit
                    // time, both of which Unity's transitions can have.
                    if (t.Key != layer || t.Value.To == s.Name || (t.Value.From != "Any" && t.Value.From != s.Name) || !t.Value.When(this)) continue;
                    Play(t.Value.To, layer, 0);
                    break;
                }
            }
        }
    }

    public partial class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float aspect { get { return Screen.width * rect.width / Math.Max(1f, Screen.height * rect.height); } }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float w = Screen.width * rect.width, h = Screen.height * rect.height;
            float x0 = Screen.width * rect.x, y0 = Screen.height * rect.y;
            // A point behind a perspective camera comes out mirrored through the centre, as in Unity.
            float halfH = orthographic ? orthographicSize : l.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            if (Math.Abs(halfH) < 1e-6f) halfH = 1e-6f;
            float nx = l.x / (halfH * aspect), ny = l.y / halfH;
            return new Vector3(x0 + (nx + 1) / 2 * w, y0 + (ny + 1) / 2 * h, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float w = Screen.width * rect.width, h = Screen.height * rect.height;
            float nx = (s.x - Screen.width * rect.x) / w * 2 - 1, ny = (s.y - Screen.height * rect.y) / h * 2 - 1;
            float halfH = orthographic ? orthographicSize : s.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return transform.position + transform.rotation * new Vector3(nx * halfH * aspect, ny * halfH, s.z);
        }

    }

    public partial class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }
    public partial class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public partial class Sprite : Object { }

    public partial class Material : Object
    {
        readonly Dictionary<string, Texture> Textures = new Dictionary<string, Texture>();
        public Color color { get; set; } = Color.white;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; foreach (var p in source.Textures) Textures[p.Key] = p.Value; }
        public void SetTexture(string property, Texture texture) { Textures[property] = texture; }
        /// <summary>
        /// A property ID is stored under its own "#" key, so it never meets the same property set
        /// by name. In Unity both refer to one property.
        /// </summary>
        public void SetTexture(int nameID, Texture texture) { Textures["#" + nameID] = texture; }
    }

    public partial class Renderer : Component
    {
        [NonSerialized] Material Instance;
        public Material sharedMaterial { get; set; }
        /// <summary>Reading material gives this renderer its own copy, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (Instance == null) Instance = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
                return Instance;
            }
            set { Instance = value; sharedMaterial = value; }
        }
    }
    public partial class MeshRenderer : Renderer { }

    public partial class AudioClip : Object { }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        [NonSerialized] bool Playing;
        public bool isPlaying { get { return Playing; } }
        /// <summary>
        /// Nothing ever ends playback here: isPlaying stays true until Stop, while in Unity it
        /// turns false when a non-looping clip finishes.
        /// </summary>
        public void Play() { Playing = clip != null; }
        public void Stop() { Playing = false; }
        /// <summary>
        /// Both one-shot overloads do nothing and leave isPlaying unchanged, whereas Unity plays
        /// the clip over the source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public partial class ParticleSystem : Component, IFrameUpdate
    {
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 1;
        /// <summary>With collision on, a playing system reaches the colliders within this distance.</summary>
        public bool collisionEnabled { get; set; }
        public float collisionRadius { get; set; } = 1;
        public int collisionLayerMask { get; set; } = -1;
        [NonSerialized] bool Playing;
        [NonSerialized] float PlayTime;
        [NonSerialized] int LastFrame = -2;
        public void Play() { Play(true); }
        /// <summary>
        /// withChildren is ignored and only this system plays, while Unity also plays child
        /// particle systems when it is true.
        /// </summary>
        public void Play(bool withChildren) { Playing = true; PlayTime = 0; }
        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren, bool restart)
        {
            PlayTime = restart ? t : PlayTime + t;
            if (!loop && PlayTime >= duration) Playing = false;
        }

        void IFrameUpdate.FrameUpdate()
        {
            // Each time its object becomes active, the system starts again (play on awake).
            if (LastFrame < Time.frameCount - 1) { Playing = true; PlayTime = 0; }
            LastFrame = Time.frameCount;
            if (!Playing) return;
            PlayTime += Time.deltaTime;
            if (!loop && PlayTime >= duration) { Playing = false; return; }
            if (!collisionEnabled) return;
            foreach (Component c in Engine.SceneComponents().ToArray())
            {
                if (!(c is Collider col) || !col.Live || col.isTrigger || (collisionLayerMask & (1 << c.gameObject.layer)) == 0) continue;
                // A collider counts as hit by the distance from its position to the system's
                // centre, not by particle contacts as in Unity. Every enabled script on the
                // system's object then receives OnParticleCollision once per such collider, every
                // frame.
                if (Vector3.Distance(col.transform.position, transform.position) > collisionRadius) continue;
                foreach (Component m in gameObject.Components.ToArray())
                    if (m is MonoBehaviour mb && mb.enabled && !mb.Destroyed) mb.Call("OnParticleCollision", c.gameObject);
            }
        }
    }
}
