// Stand-in for UnityEngine.GameObject / Component / Behaviour (Unity engine, not available here):
// active state in the hierarchy, the component list and lookups; activation changes send the
// messages the way Unity does (see EngineHost.SyncTree).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_active = true, m_assetRoot, m_building;
        public int layer;
        /// <summary>
        /// Any string is accepted as a tag in this stub; Unity throws when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            m_transform = rect ? new RectTransform() : new Transform();
            Attach(m_transform);
            EngineHost.Track(this);
            foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_active;
        public bool activeInHierarchy
        {
            get
            {
                if (!m_active || m_destroyed || m_building) return false;
                var p = m_transform.m_parent;
                return p == null ? !m_assetRoot : p.m_go.activeInHierarchy;
            }
        }
        internal bool isAsset { get { var t = m_transform; while (t.m_parent != null) t = t.m_parent; return t.m_go.m_assetRoot; } }

        public void SetActive(bool value)
        {
            if (m_active == value || m_destroyed) return;
            m_active = value;
            EngineHost.SyncTree(this);
        }

        internal void Attach(Component c) { c.m_go = this; m_components.Add(c); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            if (type == typeof(RectTransform))
            {
                if (m_transform is RectTransform) return m_transform;
                var rt = new RectTransform();
                m_transform.ReplaceWith(rt);
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            EngineHost.ApplySerializerDefaults(c);
            if (c is MonoBehaviour mb) { EngineHost.Register(mb); EngineHost.SyncComponent(mb); }
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in m_components) if (!c.m_destroyed && c is T t) l.Add(t);
            return l.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !isAsset) return default;
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (var ch in m_transform.m_children)
            {
                if (ch.m_go.m_destroyed || (!includeInactive && !ch.m_go.m_active)) continue;
                var r = ch.m_go.GetComponentInChildren<T>(includeInactive);
                if (r != null) return r;
            }
            return default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            Collect(l, includeInactive, true);
            return l.ToArray();
        }
        void Collect<T>(List<T> l, bool includeInactive, bool top)
        {
            if (m_destroyed || (!includeInactive && !m_active)) return;
            if (top && !includeInactive && !activeInHierarchy && !isAsset) return;
            foreach (var c in m_components) if (!c.m_destroyed && c is T t) l.Add(t);
            foreach (var ch in m_transform.m_children) ch.m_go.Collect(l, includeInactive, false);
        }
    }

    public class Component : Object
    {
        internal GameObject m_go;
        public GameObject gameObject => m_go;
        public Transform transform => m_go?.m_transform;
        public override string name { get => m_go != null ? m_go.name : base.name; set { if (m_go != null) m_go.name = value; else base.name = value; } }
        public string tag { get => m_go.tag; set => m_go.tag = value; }

        public T GetComponent<T>() => m_go.GetComponent<T>();
        public T[] GetComponents<T>() => m_go.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_go.GetComponentInChildren<T>(false);
        public T[] GetComponentsInChildren<T>() => m_go.GetComponentsInChildren<T>(false);
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set { if (m_enabled == value) return; m_enabled = value; if (this is MonoBehaviour mb && m_go != null) EngineHost.SyncComponent(mb); }
        }
        public bool isActiveAndEnabled => m_enabled && m_go != null && m_go.activeInHierarchy;
    }
}
