// Stand-in for UnityEngine.Camera (Unity engine, not available here): an orthographic camera whose
// point conversions use its position, orthographicSize, aspect (Screen size) and viewport rect.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_all = new List<Camera>();
        public Camera() { lock (s_all) { s_all.RemoveAll(c => c.m_destroyed); s_all.Add(this); } }

        public static Camera main
        {
            get
            {
                if (EngineHost.MainCamera != null) return EngineHost.MainCamera;
                foreach (var c in s_all)
                    if (!c.m_destroyed && c.m_go != null && c.enabled && c.m_go.activeInHierarchy && c.m_go.tag == "MainCamera") return c;
                return null;
            }
        }

        /// <summary>
        /// Defaults to orthographic in this stub, while a Unity camera starts out with a
        /// perspective projection.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        float? m_aspect;
        public float aspect { get => m_aspect ?? (float)Screen.width / Screen.height; set => m_aspect = value; }

        /// <summary>
        /// Always projects orthographically along the z axis and ignores rotation and the
        /// orthographic flag, unlike Unity, which applies the camera's full view and projection.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3((p.x - c.x) / (2f * w) + 0.5f, (p.y - c.y) / (2f * h) + 0.5f, p.z - c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(c.x + (v.x - 0.5f) * 2f * w, c.y + (v.y - 0.5f) * 2f * h, c.z + v.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) =>
            new Vector3((rect.x + v.x * rect.width) * Screen.width, (rect.y + v.y * rect.height) * Screen.height, v.z);
        public Vector3 ScreenToViewportPoint(Vector3 s) =>
            new Vector3((s.x / Screen.width - rect.x) / rect.width, (s.y / Screen.height - rect.y) / rect.height, s.z);
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
    }
}
