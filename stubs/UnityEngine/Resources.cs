// Stand-in for Unity's Resources, TextAsset and AudioClip: prefabs the host registers, else files under Resources/ beside the build.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd" };

        internal static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; loaded.Remove(path); }
        internal static void Clear() { prefabBuilders.Clear(); loaded.Clear(); }
        public static string folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!loaded.TryGetValue(path, out Object asset) || asset == null)
            {
                asset = LoadUncached(path);
                if (asset == null) return null;
                loaded[path] = asset;
            }
            // Every texture loaded this way is wrapped in a new Sprite on each call, whatever its
            // import settings. Unity instead returns the sprite stored with the texture, and null
            // for a texture that was not imported as a sprite.
            if (systemTypeInstance == typeof(Sprite) && asset is Texture2D tex) return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        /// <summary>
        /// The asset is loaded inside this call, before the request is returned, whereas Unity
        /// loads it in the background.
        /// </summary>
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path) }; }
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var kv in loaded.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).ToList()) loaded.Remove(kv.Key);
        }
        /// <summary>
        /// Nothing is freed here and the cache is kept, whereas Unity unloads every asset that is
        /// no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        static Object LoadUncached(string path)
        {
            if (prefabBuilders.TryGetValue(path, out Func<GameObject> build))
            {
                bool was = Engine.buildingAsset;
                Engine.buildingAsset = true;
                try { return build(); } finally { Engine.buildingAsset = was; }
            }
            string dir = Path.GetDirectoryName(Path.Combine(folder, path));
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            if (file == null) return null;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            byte[] bytes = File.ReadAllBytes(file);
            if (textExtensions.Contains(ext)) return new TextAsset(bytes) { name = name };
            if (imageExtensions.Contains(ext))
            {
                var tex = new Texture2D(2, 2) { name = name };
                tex.LoadImage(bytes);
                return tex;
            }
            if (ext == ".wav" || ext == ".ogg" || ext == ".mp3") return new AudioClip(name, AudioClip.WavLength(bytes));
            return new TextAsset(bytes) { name = name };
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] data) { this.data = data; }
        public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
        public override string ToString() { return text; }
    }

    public sealed class AudioClip : Object
    {
        readonly float seconds;
        public AudioClip(string name, float length) { this.name = name; seconds = length; }
        public float length { get { return seconds; } }

        /// <summary>The length of a PCM WAV file from its header; one second for anything else.</summary>
        internal static float WavLength(byte[] b)
        {
            if (b.Length < 44 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF") return 1f;
            int byteRate = BitConverter.ToInt32(b, 28);
            for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4))
                if (Encoding.ASCII.GetString(b, i, 4) == "data") return byteRate > 0 ? BitConverter.ToInt32(b, i + 4) / (float)byteRate : 1f;
            return 1f;
        }
    }
}
