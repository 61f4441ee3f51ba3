// Stand-in for Unity's rendering types: Renderer (Mesh, SkinnedMesh, Line), Mesh, MeshFilter, Material, Shader,
// Light, Projector, TextMesh, Gizmos and the quality/rendering enums. Nothing is drawn; each keeps the values it is
// given (materials keep their colours, floats and textures by property name) so the game's logic can read them back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }
    public enum ShadowProjection { CloseFit = 0, StableFit = 1 }
    public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }
    public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9 }
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly Dictionary<int, Color> globalColors = new Dictionary<int, Color>();

        Shader(string name) { this.name = name; }
        public static Shader Find(string name)
        {
            if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader(name);
            return s;
        }
        public int maximumLOD { get; set; } = int.MaxValue;
        public static int globalMaximumLOD { get; set; } = int.MaxValue;
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
        public static void SetGlobalColor(int nameID, Color color) { globalColors[nameID] = color; }
        public static void SetGlobalColor(string propertyName, Color color) { SetGlobalColor(PropertyToID(propertyName), color); }
        public static Color GetGlobalColor(int nameID) { return globalColors.TryGetValue(nameID, out Color c) ? c : new Color(0f, 0f, 0f, 0f); }
        public static Color GetGlobalColor(string propertyName) { return GetGlobalColor(PropertyToID(propertyName)); }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors); floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets); scales = new Dictionary<string, Vector2>(source.scales);
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        public bool HasProperty(string propertyName)
        {
            return propertyName == "_Color" || propertyName == "_MainTex" || colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
        }
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
        public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : (propertyName == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f)); }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public float GetFloat(string propertyName) { return floats.TryGetValue(propertyName, out float f) ? f : 0f; }
        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { return textures.TryGetValue(propertyName, out Texture t) ? t : null; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero; }
        public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
        public Vector2 GetTextureScale(string propertyName) { return scales.TryGetValue(propertyName, out Vector2 v) ? v : new Vector2(1f, 1f); }
    }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Mesh() { }
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); } }
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount { get { return verts.Length; } }
        public Bounds bounds { get; set; }
        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 lo = verts[0], hi = verts[0];
            foreach (Vector3 v in verts)
            {
                lo = new Vector3(Mathf.Min(lo.x, v.x), Mathf.Min(lo.y, v.y), Mathf.Min(lo.z, v.z));
                hi = new Vector3(Mathf.Max(hi.x, v.x), Mathf.Max(hi.y, v.y), Mathf.Max(hi.z, v.z));
            }
            bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
        }
        public void Clear() { verts = new Vector3[0]; triangles = new int[0]; bounds = new Bounds(Vector3.zero, Vector3.zero); }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        readonly List<Material> owned = new List<Material>();

        public bool enabled { get; set; } = true;
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
        }
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = value == null ? new Material[0] : (Material[])value.Clone(); } }
        // As in Unity, reading material or materials gives this renderer its own copies of the shared materials.
        Material Own(Material m)
        {
            if (m == null || owned.Contains(m)) return m;
            var copy = new Material(m) { name = m.name + " (Instance)" };
            owned.Add(copy);
            return copy;
        }
        public Material material
        {
            get { if (shared.Length > 0) shared[0] = Own(shared[0]); return sharedMaterial; }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < shared.Length; i++) shared[i] = Own(shared[i]); return (Material[])shared.Clone(); }
            set { sharedMaterials = value; }
        }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public sealed class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                if (f == null || f.sharedMesh == null) return base.bounds;
                Bounds b = f.sharedMesh.bounds;
                return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, transform.lossyScale));
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public bool updateWhenOffscreen { get; set; }
        // The pose is the mesh as it is: the baked mesh takes the shared mesh's vertices and triangles.
        public void BakeMesh(Mesh mesh)
        {
            if (mesh == null) return;
            mesh.Clear();
            if (sharedMesh == null) return;
            mesh.vertices = sharedMesh.vertices;
            mesh.triangles = (int[])sharedMesh.triangles.Clone();
        }
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public bool useWorldSpace { get; set; } = true;
        // The stand-in's own read-back of what was set.
        public int vertexCount { get { return points.Length; } }
        public float startWidth { get; private set; } = 1f;
        public float endWidth { get; private set; } = 1f;
        public Color startColor { get; private set; } = Color.white;
        public Color endColor { get; private set; } = Color.white;
        public Vector3 GetPosition(int index) { return points[index]; }

        public void SetVertexCount(int count) { Array.Resize(ref points, Mathf.Max(0, count)); }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            points[index] = position;
        }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }

    public sealed class Projector : Behaviour
    {
        public float orthographicSize { get; set; } = 2f;
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
    }
}
