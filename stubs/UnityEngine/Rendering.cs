// Stand-in for Unity's rendering types: Renderer (SkinnedMesh, Line), Mesh, Material, Shader, Light, Projector,
// TextMesh, Gizmos and the quality/rendering enums. Nothing is drawn; properties keep the values they are given (a
// material its colours and texture offsets and scales by property name), so the game's logic can read them back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1 }
    public enum ShadowProjection { StableFit = 1 }
    public enum AnisotropicFiltering { Enable = 1 }
    public enum BlendWeights { TwoBones = 2 }
    public enum RenderTextureFormat { Default = 7 }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        Shader(string name) { this.name = name; }
        public static Shader Find(string name)
        {
            // Any name gives a shader here, one per distinct name; Unity's Find returns null when
            // no shader of that name exists.
            if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader(name);
            return s;
        }
        public static int globalMaximumLOD { get; set; } = int.MaxValue;
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
        public static void SetGlobalColor(int nameID, Color color) { }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        /// <summary>
        /// The shader argument is dropped here; a Unity material keeps it as its shader.
        /// </summary>
        public Material(Shader shader) { name = ""; }
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            offsets = new Dictionary<string, Vector2>(source.offsets); scales = new Dictionary<string, Vector2>(source.scales);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
        public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : (propertyName == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f)); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero; }
        public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
        public Vector2 GetTextureScale(string propertyName) { return scales.TryGetValue(propertyName, out Vector2 v) ? v : new Vector2(1f, 1f); }
    }

    public sealed class Mesh : Object
    {
        public Mesh() { }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        readonly List<Material> owned = new List<Material>();

        public bool enabled { get; set; } = true;
        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
        }
        // As in Unity, reading material gives this renderer its own copy of the shared material.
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
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public bool updateWhenOffscreen { get; set; }
        /// <summary>
        /// This does nothing, so the mesh is left as it was; Unity fills it with the renderer's
        /// current skinned pose.
        /// </summary>
        public void BakeMesh(Mesh mesh) { }
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        // The stand-in's own read-back of what was set.
        public int vertexCount { get { return points.Length; } }
        public Vector3 GetPosition(int index) { return points[index]; }

        public void SetVertexCount(int count) { Array.Resize(ref points, Mathf.Max(0, count)); }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            points[index] = position;
        }
    }

    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
    }

    public sealed class Projector : Behaviour
    {
        public float orthographicSize { get; set; } = 2f;
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}
