// Stand-in for Unity's physics: Box, Sphere and Capsule colliders (a capsule as a row of spheres),
// Linecast, Raycast and RaycastAll against a layer mask (triggers are not hit), trigger enter/exit
// after Update each frame, and a Rigidbody whose forces change a velocity that fades with drag
// (no gravity and no collision response).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Collider : Component
    {
        bool Enabled = true;
        // Turned off, the collider leaves its pairs, so turned on again (even within the frame) it
        // enters anew, as in Unity.
        public bool enabled { get { return Enabled; } set { if (!value) Physics.Leave(this); Enabled = value; } }
        public bool isTrigger { get; set; }
        internal bool Live { get { return Enabled && !Destroyed && gameObject.activeInHierarchy && !gameObject.IsAsset; } }
        internal virtual List<KeyValuePair<Vector3, float>> Spheres() { return new List<KeyValuePair<Vector3, float>>(); }
        internal virtual bool Ray(Vector3 origin, Vector3 dir, out float distance)
        {
            distance = float.MaxValue;
            bool hit = false;
            foreach (KeyValuePair<Vector3, float> s in Spheres())
                if (RaySphere(origin, dir, s.Key, s.Value, out float d) && d < distance) { distance = d; hit = true; }
            return hit;
        }
        internal static bool RaySphere(Vector3 o, Vector3 dir, Vector3 c, float r, out float d)
        {
            Vector3 m = o - c;
            float b = Vector3.Dot(m, dir), cc = Vector3.Dot(m, m) - r * r;
            d = 0;
            if (cc > 0 && b > 0) return false;
            float disc = b * b - cc;
            if (disc < 0) return false;
            d = Math.Max(0, -b - (float)Math.Sqrt(disc));
            return true;
        }
        internal static float MaxScale(Transform t) { Vector3 s = t.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
    }

    public partial class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override List<KeyValuePair<Vector3, float>> Spheres()
        {
            return new List<KeyValuePair<Vector3, float>> { new KeyValuePair<Vector3, float>(transform.TransformPoint(center), radius * MaxScale(transform)) };
        }
    }

    public partial class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        /// <summary>0, 1, 2: the axis x, y, z the capsule lies along.</summary>
        public int direction { get; set; } = 1;
        internal override List<KeyValuePair<Vector3, float>> Spheres()
        {
            List<KeyValuePair<Vector3, float>> list = new List<KeyValuePair<Vector3, float>>();
            float half = Math.Max(0, height / 2 - radius);
            Vector3 axis = Vector3.zero;
            axis[direction] = 1;
            int n = Math.Max(1, (int)Math.Ceiling(half * 2 / Math.Max(radius, 0.01f)) + 1);
            float r = radius * MaxScale(transform);
            for (int i = 0; i < n; i++)
            {
                float k = n == 1 ? 0 : -half + 2 * half * i / (n - 1);
                list.Add(new KeyValuePair<Vector3, float>(transform.TransformPoint(center + axis * k), r));
            }
            return list;
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal bool Contains(Vector3 p, float margin)
        {
            Vector3 l = transform.InverseTransformPoint(p) - center;
            Vector3 s = transform.lossyScale;
            for (int i = 0; i < 3; i++)
                if (Math.Abs(l[i]) > size[i] / 2 + margin / Math.Max(Math.Abs(s[i]), 1e-4f)) return false;
            return true;
        }
        internal override bool Ray(Vector3 origin, Vector3 dir, out float distance)
        {
            // Slab test in the box's own space.
            Vector3 o = transform.InverseTransformPoint(origin) - center;
            Vector3 d = transform.InverseTransformPoint(origin + dir) - center - o;
            float tMin = 0, tMax = float.MaxValue;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                float h = size[i] / 2;
                if (Math.Abs(d[i]) < 1e-8f) { if (Math.Abs(o[i]) > h) return false; continue; }
                float t1 = (-h - o[i]) / d[i], t2 = (h - o[i]) / d[i];
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                tMin = Math.Max(tMin, t1); tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            distance = tMin;
            return true;
        }
        internal Vector3[] Corners()
        {
            Vector3[] c = new Vector3[8];
            for (int i = 0; i < 8; i++)
                c[i] = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -size.x / 2 : size.x / 2, (i & 2) == 0 ? -size.y / 2 : size.y / 2, (i & 4) == 0 ? -size.z / 2 : size.z / 2));
            return c;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public partial class Rigidbody : Component, IFrameUpdate
    {
        [NonSerialized] Vector3 Velocity, AngularVelocity;
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        /// <summary>
        /// Stored but never read in this stub, so bodies do not fall. Unity pulls a body that has
        /// useGravity set by Physics.gravity on every physics step.
        /// </summary>
        public bool useGravity { get; set; } = true;
        public bool freezeRotation { get; set; }

        static Vector3 Change(Vector3 force, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Impulse: return force / mass;
                case ForceMode.VelocityChange: return force;
                case ForceMode.Acceleration: return force * Time.deltaTime;
                default: return force * Time.deltaTime / mass;
            }
        }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode) { Velocity += Change(force, mode, mass); }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
        public void AddRelativeForce(Vector3 force) { AddForce(transform.rotation * force); }
        public void AddRelativeForce(float x, float y, float z) { AddRelativeForce(new Vector3(x, y, z)); }
        /// <summary>
        /// Torque here is divided by mass alone. Unity turns torque into angular velocity through
        /// the body's inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque) { AngularVelocity += Change(torque, ForceMode.Force, mass); }
        public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }
        public void AddRelativeTorque(float x, float y, float z) { AddTorque(transform.rotation * new Vector3(x, y, z)); }

        /// <summary>
        /// Runs once per rendered frame with Time.deltaTime and moves the transform directly. Unity
        /// integrates rigidbodies on its fixed physics step instead.
        /// </summary>
        void IFrameUpdate.FrameUpdate()
        {
            float dt = Time.deltaTime;
            transform.position += Velocity * dt;
            Velocity *= 1f / (1f + drag * dt);
            if (!freezeRotation && AngularVelocity.sqrMagnitude > 1e-8f)
            {
                transform.rotation = Quaternion.AngleAxis(AngularVelocity.magnitude * Mathf.Rad2Deg * dt, AngularVelocity) * transform.rotation;
                AngularVelocity *= 1f / (1f + 0.05f * dt);
            }
        }
    }

    public static partial class Physics
    {
        public const int DefaultRaycastLayers = -5;
        static readonly HashSet<long> Touching = new HashSet<long>();
        static readonly Dictionary<long, KeyValuePair<Collider, Collider>> Pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        static IEnumerable<Collider> Live()
        {
            foreach (Component c in Engine.SceneComponents()) if (c is Collider col && col.Live) yield return col;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0) return hits.ToArray();
            foreach (Collider c in Live())
            {
                // Triggers are always skipped here. Unity's raycasts hit triggers by default,
                // unless Physics.queriesHitTriggers is off or the call asks to ignore them.
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // A ray that starts inside a sphere or box reports a hit at distance 0 here,
                // because RaySphere and the slab test clamp to 0. Unity's raycasts do not detect
                // colliders their origin is inside.
                if (c.Ray(origin, dir, out float d) && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = d, point = origin + dir * d });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hit = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) { return RaycastAll(start, end - start, (end - start).magnitude, layerMask).Length > 0; }

        static bool Overlap(Collider a, Collider b, Dictionary<Collider, List<KeyValuePair<Vector3, float>>> spheres)
        {
            BoxCollider ba = a as BoxCollider, bb = b as BoxCollider;
            if (ba != null && bb != null)
            {
                foreach (Vector3 p in ba.Corners()) if (bb.Contains(p, 0)) return true;
                foreach (Vector3 p in bb.Corners()) if (ba.Contains(p, 0)) return true;
                return ba.Contains(bb.transform.TransformPoint(bb.center), 0);
            }
            if (ba != null || bb != null)
            {
                BoxCollider box = ba ?? bb;
                foreach (KeyValuePair<Vector3, float> s in spheres[ba != null ? b : a]) if (box.Contains(s.Key, s.Value)) return true;
                return false;
            }
            foreach (KeyValuePair<Vector3, float> sa in spheres[a])
                foreach (KeyValuePair<Vector3, float> sb in spheres[b])
                    if ((sa.Key - sb.Key).sqrMagnitude <= (sa.Value + sb.Value) * (sa.Value + sb.Value)) return true;
            return false;
        }

        /// <summary>After Update: trigger enter and exit for pairs with at least one trigger.</summary>
        internal static void Step()
        {
            List<Collider> live = new List<Collider>(Live());
            List<Collider> triggers = live.FindAll(c => c.isTrigger);
            Dictionary<Collider, List<KeyValuePair<Vector3, float>>> spheres = new Dictionary<Collider, List<KeyValuePair<Vector3, float>>>();
            foreach (Collider c in live) spheres[c] = c.Spheres();
            HashSet<long> now = new HashSet<long>();
            List<long> enters = new List<long>();
            // Any live pair with a trigger gets messages here, with or without a Rigidbody, and
            // Step sends no OnTriggerStay. Unity needs a Rigidbody on one of the two and sends
            // OnTriggerStay while they touch.
            foreach (Collider t in triggers)
                foreach (Collider o in live)
                {
                    if (o == t || (o.isTrigger && o.GetInstanceID() < t.GetInstanceID()) || o.gameObject == t.gameObject) continue;
                    long key = Key(t, o);
                    if (now.Contains(key) || !Overlap(t, o, spheres)) continue;
                    now.Add(key);
                    Pairs[key] = new KeyValuePair<Collider, Collider>(t, o);
                    if (!Touching.Contains(key)) enters.Add(key);
                }
            List<long> exits = new List<long>(Touching);
            exits.RemoveAll(now.Contains);
            // The pairs stand before the messages go, so a collider a message turns off leaves them.
            Touching.Clear();
            Touching.UnionWith(now);
            foreach (long key in enters) Send("OnTriggerEnter", Pairs[key].Key, Pairs[key].Value);
            foreach (long key in exits)
            {
                KeyValuePair<Collider, Collider> p = Pairs[key];
                // Disabling or deactivating sends no exit, as in Unity.
                if (p.Key.Live && p.Value.Live) Send("OnTriggerExit", p.Key, p.Value);
            }
        }
        internal static void Leave(Collider c)
        {
            Touching.RemoveWhere(key => Pairs[key].Key == c || Pairs[key].Value == c);
        }
        static long Key(Collider a, Collider b)
        {
            int x = Math.Min(a.GetInstanceID(), b.GetInstanceID()), y = Math.Max(a.GetInstanceID(), b.GetInstanceID());
            return ((long)x << 32) | (uint)y;
        }
        static void Send(string message, Collider a, Collider b)
        {
            Receive(message, a.gameObject, b);
            Receive(message, b.gameObject, a);
        }
        static void Receive(string message, GameObject go, Collider other)
        {
            if (go.Destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.Components.ToArray())
                if (c is MonoBehaviour m && !m.Destroyed) m.Call(message, other);
        }
    }

}
