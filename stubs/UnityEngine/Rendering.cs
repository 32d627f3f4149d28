// Stand-in for UnityEngine's Vector4, Renderer, SpriteRenderer, MeshRenderer, TextMesh, Material, Shader, Sprite,
// Texture, RenderTexture, Font, Graphics, AssetBundle and UnityEngine.Rendering (Unity engine, not
// available here): data holders that keep what the scripts set. Nothing is drawn; a renderer's world
// bounds come from its transform (and a sprite's size in units).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Only as Material.SetVector takes it.</summary>
    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static implicit operator Vector4(Vector2 v) { return new Vector4(v.x, v.y, 0f, 0f); }
    }

    public class Texture : Object { }
    public class RenderTexture : Texture { }

    /// <summary>A placeholder sprite is 100 x 100 pixels at 100 pixels per unit: one unit square,
    /// its pivot in the middle.</summary>
    public class Sprite : Object
    {
        public Rect rect = new Rect(0f, 0f, 100f, 100f);
        public float pixelsPerUnit = 100f;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        public static int PropertyToID(string name)
        {
            if (!s_ids.TryGetValue(name, out int id)) s_ids[name] = id = s_ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, Vector4> m_vectors = new Dictionary<int, Vector4>();
        public Texture mainTexture;
        public Vector2 mainTextureScale = Vector2.one;
        public Vector2 mainTextureOffset;
        public void SetVector(int nameID, Vector4 value) { m_vectors[nameID] = value; }
    }

    public class Font : Object
    {
        Material m_material;
        public Material material { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }
    }

    public class Renderer : Component
    {
        Material m_material;
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        /// <summary>Made on first use, as Unity gives each renderer its own material.</summary>
        public Material material { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }
        protected virtual Bounds localBounds { get { return new Bounds(Vector3.zero, Vector3.one); } }
        /// <summary>Local bounds scaled by the world scale and moved to the world position (no rotation).</summary>
        public Bounds bounds
        {
            get
            {
                Bounds b = localBounds;
                Vector3 s = transform.lossyScale, c = b.center, z = b.size;
                return new Bounds(transform.position + new Vector3(c.x * s.x, c.y * s.y, c.z * s.z),
                    new Vector3(Mathf.Abs(z.x * s.x), Mathf.Abs(z.y * s.y), Mathf.Abs(z.z * s.z)));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        protected override Bounds localBounds { get { return sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero); } }
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
        public Font font;
    }

    public static class Graphics
    {
        /// <summary>Nothing is drawn here: the image is left as it is.</summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public class AssetBundle : Object
    {
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>Imported by LevelSpawner.cs; nothing of it is used.</summary>
    public class SortingGroup : Behaviour { }
}
