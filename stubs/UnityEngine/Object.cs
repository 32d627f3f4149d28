// Stand-in for UnityEngine.Object (Unity engine, not available here): name, "destroyed compares
// equal to null", deferred Destroy, Instantiate (copies a GameObject tree, remapping references
// into the copy), FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        string m_name = "";

        public virtual string name { get => m_name; set => m_name = value; }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && m_destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineHost.QueueDestroy(obj, t); }
        /// <summary>
        /// A component passed here is ignored in this stub; Unity keeps the GameObject the
        /// component is attached to.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { if (target is GameObject g) EngineHost.s_kept.Add(g); }

        /// <summary>
        /// Only components are searched in this stub, so asking for GameObject gives null; Unity
        /// can return an active GameObject for that type.
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in EngineHost.SceneObjects)
                if (go.activeInHierarchy)
                    foreach (var c in go.m_components)
                        if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var l = new List<T>();
            foreach (var go in EngineHost.SceneObjects)
                if (go.activeInHierarchy)
                    foreach (var c in go.m_components)
                        if (c is T t && !c.m_destroyed) l.Add(t);
            return l.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, null, true, position, rotation);

        // ---- copying ----
        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return CloneAsset(original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject copy = CopyStructure(src, map, pairs);
            copy.m_building = true; // no messages until the copy is complete
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            copy.name = src.name + "(Clone)";
            Transform t = copy.transform;
            if (parent != null) t.SetParent(parent, worldStays);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            foreach (var (_, to) in pairs) EngineHost.ApplySerializerDefaults(to);
            foreach (var (_, to) in pairs) if (to is MonoBehaviour mb) EngineHost.Register(mb);
            copy.m_building = false;
            EngineHost.SyncTree(copy);
            return (Object)map[original];
        }

        static Object CloneAsset(Object original)
        {
            var o = (Object)Activator.CreateInstance(original.GetType(), true);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = o };
            for (Type t = original.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(o, CopyValue(f.GetValue(original), f.GetValue(o), map));
            o.name = original.name + "(Clone)";
            return o;
        }

        static GameObject CopyStructure(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, src.transform.GetType() == typeof(Transform) ? Type.EmptyTypes : new[] { src.transform.GetType() });
            go.m_active = src.m_active; go.layer = src.layer; go.tag = src.tag;
            map[src] = go;
            src.transform.CopyLocalTo(go.transform);
            map[src.transform] = go.transform;
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in src.transform.m_children)
            {
                if (child.gameObject.m_destroyed) continue;
                var cc = CopyStructure(child.gameObject, map, pairs);
                cc.transform.m_parent = go.transform;
                go.transform.m_children.Add(cc.transform);
            }
            return go;
        }

        // Fields declared by the stand-in's own bases (message state, coroutines) are not copied.
        static bool IsCoreType(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) ||
            t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform);

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).m_enabled = b.m_enabled;
            // Every instance field of the script's own classes is copied in this stub, private and
            // non-serialized ones included; Unity's Instantiate carries over only serialized
            // fields and leaves the rest at the values the new object was constructed with.
            for (Type t = from.GetType(); t != null && !IsCoreType(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && f.FieldType.IsValueType) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), f.GetValue(to), map));
                }
        }

        static readonly Dictionary<Type, bool> s_deepStruct = new Dictionary<Type, bool>();
        static bool NeedsDeep(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || !t.IsValueType) return false;
            lock (s_deepStruct)
            {
                if (s_deepStruct.TryGetValue(t, out bool r)) return r;
                s_deepStruct[t] = false;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if ((!f.FieldType.IsValueType && f.FieldType != typeof(string)) || NeedsDeep(f.FieldType)) { r = true; break; }
                return s_deepStruct[t] = r;
            }
        }

        // Copies one value for a copied component: engine objects inside the copied tree become the
        // copies, collections and [Serializable] objects become new ones, other objects keep the
        // copy's own (constructed) value when it has one, like Unity's serializer leaves them.
        internal static object CopyValue(object v, object own, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            if (v is string) return v;
            Type t = v.GetType();
            if (t.IsValueType)
            {
                if (!NeedsDeep(t)) return v;
                object box = RuntimeHelpers.GetUninitializedObject(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(box, CopyValue(f.GetValue(v), null, map));
                return box;
            }
            if (map.TryGetValue(v, out var done)) return done;
            // Unity does not serialize plain C# delegates, so a cloned script in Unity would not
            // inherit these listeners, while this stub copies them and points them at the copy.
            if (v is Delegate d)
            {
                // a listener on a copied object (directly or through a lambda's captures) calls the copy
                Delegate res = null;
                foreach (var one in d.GetInvocationList())
                {
                    object nt = RemapTarget(one.Target, map);
                    res = Delegate.Combine(res, ReferenceEquals(nt, one.Target) ? one : Delegate.CreateDelegate(one.GetType(), nt, one.Method));
                }
                return res;
            }
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = na;
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), null, map), i);
                return na;
            }
            if (v is IList list && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in list) nl.Add(CopyValue(e, null, map));
                return nl;
            }
            // Unity's serializer does not copy Dictionary fields, but this stub builds a new
            // dictionary with copied keys and values.
            if (v is IDictionary dict && t.IsGenericType)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in dict) nd[CopyValue(e.Key, null, map)] = CopyValue(e.Value, null, map);
                return nd;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))
            {
                object n = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(n, CopyValue(f.GetValue(v), null, map));
                return n;
            }
            return own ?? v;
        }

        static object RemapTarget(object t, Dictionary<object, object> map)
        {
            if (t is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            if (t == null || !t.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false)) return t;
            if (map.TryGetValue(t, out var done)) return done;
            object n = RuntimeHelpers.GetUninitializedObject(t.GetType());
            map[t] = n;
            foreach (var f in t.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(n, RemapTarget(f.GetValue(t), map));
            return n;
        }
    }
}
