// Stands in for Unity's Transform: the parent/child tree and positions (no rendering).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps local position, rotation and scale per object and works out world values on each read
    /// by walking up parentTr, so moving a parent moves every child with no update step.
    /// </summary>
    public class Transform : Component, System.Collections.IEnumerable
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 pos, scale = new Vector3(1, 1, 1);
        Quaternion rot = new Quaternion(0, 0, 0, 1);

        internal Transform() { }

        public Vector3 localPosition { get { return pos; } set { pos = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        public Quaternion localRotation { get { return rot; } set { rot = value; } }
        public Vector3 localEulerAngles { get { return rot.eulerAngles; } set { rot = Quaternion.Euler(value.x, value.y, value.z); } }

        public Vector3 position
        {
            get { return parentTr == null ? pos : parentTr.TransformPoint(pos); }
            set { pos = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTr == null ? rot : parentTr.rotation * rot; }
            set { rot = parentTr == null ? value : Inverse(parentTr.rotation) * value; }
        }

        // World scale, ignoring the skew that rotated parents would add.
        internal Vector3 lossyScale
        {
            get { return parentTr == null ? scale : Mul(parentTr.lossyScale, scale); }
        }

        // Setting the parent keeps the world position, rotation and scale, as in Unity.
        public Transform parent
        {
            get { return parentTr; }
            set
            {
                if (value == null) value = null;
                if (value == parentTr) return;
                // As in Unity, making an object a child of itself (PopupBase does) or of its own child does nothing.
                for (Transform t = value; t != null; t = t.parentTr)
                    if (t == (object)this) return;
                Vector3 wp = position, ws = lossyScale;
                Quaternion wr = rotation;
                SetParentRaw(value);
                position = wp;
                rotation = wr;
                Vector3 ps = value == null ? new Vector3(1, 1, 1) : value.lossyScale;
                scale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
                Engine.Refresh(go);
            }
        }

        /// <summary>
        /// Re-links the object while keeping its local values as they are and without
        /// Engine.Refresh; ViewReader uses it while building, so the local settings read from a
        /// view stay as written.
        /// </summary>
        internal void SetParentRaw(Transform p)
        {
            if (parentTr != null) parentTr.children.Remove(this);
            parentTr = p;
            if (p != null) p.children.Add(this);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(pos, rot, scale);
                return parentTr == null ? m : parentTr.localToWorldMatrix * m;
            }
        }

        // Finds a child (inactive ones too) by name, or a descendant by path "A/B".
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.children) if (c.go.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }

        public void Rotate(Vector3 eulerAngles) { rot = rot * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z); }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 v = rot * Mul(position, scale) + pos;
            return parentTr == null ? v : parentTr.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 v = parentTr == null ? position : parentTr.InverseTransformPoint(position);
            v = Inverse(rot) * (v - pos);
            return new Vector3(Div(v.x, scale.x), Div(v.y, scale.y), Div(v.z, scale.z));
        }

        // Enumerates a copy of the child list, so the loop body may re-parent or destroy children.
        public System.Collections.IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        internal static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
        static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
    }
}
