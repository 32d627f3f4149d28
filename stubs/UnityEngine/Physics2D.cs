// Stand-in for UnityEngine.Physics2D, Collider2D, BoxCollider2D, RaycastHit2D and LayerMask (Unity
// engine, not available here): rays are cast against the axis-aligned world boxes of the enabled
// BoxCollider2Ds on active objects whose layer is in the mask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Rays here meet only BoxCollider2Ds, each taken as an axis-aligned world box that ignores the
    /// object's rotation. Unity instead casts against every 2D collider shape in its rotated pose.
    /// NameToLayer reads the fixed name table below, while Unity reads the project's layer
    /// settings.
    /// </summary>
    public struct LayerMask
    {
        // Unity's built-in layers, then the project's own (8 and up).
        static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Wall", "BothLayer" };
        public static int NameToLayer(string layerName) => Array.IndexOf(s_names, layerName) is int i && i >= 0 && layerName != "" ? i : -1;
    }

    public abstract class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> s_all = new List<Collider2D>();
        protected Collider2D() { s_all.RemoveAll(c => c.m_destroyed); s_all.Add(this); }
        public bool isTrigger;
        public Vector2 offset;
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0f);
                return new Bounds(c, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f));
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static bool queriesHitTriggers = true;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 d = direction.normalized;
            var best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            foreach (var c in Collider2D.s_all.ToArray())
            {
                if (c.m_destroyed || !c.enabled || c.m_go == null || !c.m_go.activeInHierarchy) continue;
                if ((layerMask & (1 << c.m_go.layer)) == 0 || (c.isTrigger && !queriesHitTriggers)) continue;
                Bounds b = c.bounds;
                if (!Slab(origin.x, d.x, b.min.x, b.max.x, out float t0x, out float t1x, out float nx)) continue;
                if (!Slab(origin.y, d.y, b.min.y, b.max.y, out float t0y, out float t1y, out float ny)) continue;
                float tin = Math.Max(t0x, t0y), tout = Math.Min(t1x, t1y);
                if (tin > tout || tout < 0f) continue;
                float t = Math.Max(tin, 0f);
                if (t > distance || t >= bestT) continue;
                bestT = t;
                Vector2 n = tin <= 0f ? Vector2.zero : t0x > t0y ? new Vector2(nx, 0f) : new Vector2(0f, ny);
                if (tin <= 0f) n = -d;
                best = new RaycastHit2D
                {
                    collider = c, point = origin + d * t, normal = n, distance = t,
                    fraction = float.IsInfinity(distance) || distance <= 0f ? 0f : t / distance
                };
            }
            return best;
        }

        // Entry/exit ray parameters on one axis; false when the ray runs parallel outside the slab.
        static bool Slab(float o, float d, float min, float max, out float t0, out float t1, out float n)
        {
            if (Math.Abs(d) < 1e-9f)
            {
                t0 = float.NegativeInfinity; t1 = float.PositiveInfinity; n = 0f;
                return o >= min && o <= max;
            }
            float a = (min - o) / d, b = (max - o) / d;
            if (a <= b) { t0 = a; t1 = b; n = -1f; } else { t0 = b; t1 = a; n = 1f; }
            return true;
        }
    }
}
