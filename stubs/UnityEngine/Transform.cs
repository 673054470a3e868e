// Stand-in for Transform and RectTransform: hierarchy, sibling order, local and world position,
// rotation and scale. World values are computed from the parents on each read.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public partial class Transform : Component, IEnumerable
    {
        [System.NonSerialized] internal Transform Parent;
        internal readonly List<Transform> Children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition; localRotation = old.localRotation; localScale = old.localScale;
            Parent = old.Parent;
            if (Parent != null) Parent.Children[Parent.Children.IndexOf(old)] = this;
            foreach (Transform c in old.Children) { c.Parent = this; Children.Add(c); }
        }

        public Transform parent { get { return Parent; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.Parent != null) t = t.Parent; return t; } }
        public int childCount { get { return Children.Count; } }
        public Transform GetChild(int i) { return Children[i]; }
        /// <summary>
        /// A root transform gives 0 here, and SetSiblingIndex leaves it in place. Unity orders root
        /// transforms within their scene, so there a root's index is its position among the scene's
        /// roots.
        /// </summary>
        public int GetSiblingIndex() { return Parent == null ? 0 : Parent.Children.IndexOf(this); }
        public void SetSiblingIndex(int i) { if (Parent != null) { Parent.Children.Remove(this); Parent.Children.Insert(Mathf.Clamp(i, 0, Parent.Children.Count), this); } }
        public IEnumerator GetEnumerator() { return Children.ToArray().GetEnumerator(); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            if (Parent != null) Parent.Children.Remove(this);
            Parent = p;
            if (p != null) p.Children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(scale.x / NonZero(ps.x), scale.y / NonZero(ps.y), scale.z / NonZero(ps.z));
            }
            if (was != gameObject.activeInHierarchy) Engine.ActivityChanged(gameObject, !was);
        }
        static float NonZero(float f) { return f == 0 ? 1 : f; }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.Children) if (c.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        internal T FindInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) return default(T);
            T c = gameObject.GetComponent<T>();
            if (c != null) return c;
            foreach (Transform ch in Children)
            {
                c = ch.FindInChildren<T>(includeInactive);
                if (c != null) return c;
            }
            return default(T);
        }
        internal void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) return;
            list.AddRange(gameObject.GetComponents<T>());
            foreach (Transform ch in Children) ch.CollectInChildren(list, includeInactive);
        }

        public Vector3 position
        {
            get { return Parent == null ? localPosition : Parent.TransformPoint(localPosition); }
            set { localPosition = Parent == null ? value : Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return Parent == null ? localRotation : Parent.rotation * localRotation; }
            set { localRotation = Parent == null ? value : Quaternion.Inverse(Parent.rotation) * value; }
        }
        public Vector3 lossyScale { get { return Parent == null ? localScale : Vector3.Scale(Parent.lossyScale, localScale); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(l.x / NonZero(s.x), l.y / NonZero(s.y), l.z / NonZero(s.z));
        }

        public void Translate(Vector3 v) { Translate(v, Space.Self); }
        public void Translate(Vector3 v, Space space) { position += space == Space.Self ? rotation * v : v; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Translate(Vector3 v, Transform relativeTo) { position += relativeTo == null ? v : relativeTo.rotation * v; }
        public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
        public void Rotate(Vector3 euler, Space space)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (space == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
    }

    public partial class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
    }
}
