// Stand-in for UnityEngine.Transform / RectTransform (Unity engine, not available here): the
// parent/children tree and local position, rotation and scale composed into world values.
// RectTransform keeps anchoredPosition tied to localPosition (x, y).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Positions, rotations and scales are composed through the parent chain each time they are
    /// read, with scale multiplied per axis. RectTransform keeps only anchor, pivot and size values
    /// and does no layout from them.
    /// </summary>
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_lp;
        internal Quaternion m_lr = Quaternion.identity;
        internal Vector3 m_ls = Vector3.one;

        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_parent)) return;
            for (var a = p; a != null; a = a.m_parent) if (a == this) return;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            m_parent?.m_children.Remove(this);
            m_parent = p;
            p?.m_children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                m_ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            EngineHost.SyncTree(m_go);
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];
        public Transform Find(string n)
        {
            var cur = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in cur.m_children) if (c.m_go.name == part && !c.m_go.m_destroyed) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

        public Vector3 localPosition { get => m_lp; set => m_lp = value; }
        public Quaternion localRotation { get => m_lr; set => m_lr = value; }
        public Vector3 localScale { get => m_ls; set => m_ls = value; }
        public Vector3 localEulerAngles { get => m_lr.eulerAngles; set => m_lr = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => m_parent != null ? m_parent.TransformPoint(m_lp) : m_lp;
            set => m_lp = m_parent != null ? m_parent.InverseTransformPoint(value) : value;
        }
        public Quaternion rotation
        {
            get => m_parent != null ? m_parent.rotation * m_lr : m_lr;
            set => m_lr = m_parent != null ? Quaternion.Inverse(m_parent.rotation) * value : value;
        }
        public Vector3 lossyScale => m_parent != null ? Vector3.Scale(m_parent.lossyScale, m_ls) : m_ls;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_lp + m_lr * Vector3.Scale(m_ls, p);
            return m_parent != null ? m_parent.TransformPoint(v) : v;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = (m_parent != null ? m_parent.InverseTransformPoint(p) : p) - m_lp;
            v = Quaternion.Inverse(m_lr) * v;
            return new Vector3(Div(v.x, m_ls.x), Div(v.y, m_ls.y), Div(v.z, m_ls.z));
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) m_lr = m_lr * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        // Used by Instantiate.
        internal virtual void CopyLocalTo(Transform t) { t.m_lp = m_lp; t.m_lr = m_lr; t.m_ls = m_ls; }

        // Turns this Transform into another one (a RectTransform) in place in the tree.
        internal void ReplaceWith(Transform n)
        {
            CopyLocalTo(n);
            var go = m_go;
            go.m_components[go.m_components.IndexOf(this)] = n;
            n.m_go = go;
            go.m_transform = n;
            n.m_parent = m_parent;
            if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(this)] = n;
            foreach (var c in m_children) { c.m_parent = n; n.m_children.Add(c); }
            m_children.Clear(); m_parent = null;
            m_destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Here this is simply the x and y of localPosition, whatever the anchors and the parent's
        /// size. In Unity it is measured from the anchor reference point, so it differs from
        /// localPosition whenever that point is not at the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(m_lp.x, m_lp.y);
            set => m_lp = new Vector3(value.x, value.y, m_lp.z);
        }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }

        internal override void CopyLocalTo(Transform t)
        {
            base.CopyLocalTo(t);
            if (t is RectTransform r) { r.sizeDelta = sizeDelta; r.anchorMin = anchorMin; r.anchorMax = anchorMax; r.pivot = pivot; }
        }
    }
}
