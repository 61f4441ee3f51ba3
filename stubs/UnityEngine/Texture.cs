// Stand-in for Unity's Texture, Texture2D, RenderTexture and Sprite (with TextureFormat; RenderTextureFormat is in Rendering.cs).
// No pixels are decoded or rendered: LoadImage reads the real size from a PNG or JPEG header and keeps the bytes;
// EncodeToPNG/EncodeToJPG give those bytes back while the texture is unchanged, else a valid blank image of width x height.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, ARGB32 = 5, RGB565 = 7, DXT1 = 10 }

    public class Texture : Object
    {
        internal int w, h;
        protected Texture() { }
        public virtual int width { get { return w; } }
        public virtual int height { get { return h; } }
    }

    public sealed class Texture2D : Texture
    {
        TextureFormat fmt;
        byte[] source;      // the encoded image LoadImage was given, while the texture still holds it
        bool sourceIsPng;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { w = Math.Max(0, width); h = Math.Max(0, height); fmt = format; }

        public bool LoadImage(byte[] data)
        {
            source = null;
            if (data != null && ReadPngSize(data, out int pw, out int ph)) { w = pw; h = ph; fmt = TextureFormat.ARGB32; source = data; sourceIsPng = true; return true; }
            if (data != null && ReadJpegSize(data, out int jw, out int jh)) { w = jw; h = jh; fmt = TextureFormat.RGB24; source = data; sourceIsPng = false; return true; }
            w = h = 8; fmt = TextureFormat.ARGB32;   // Unity shows an 8x8 question mark for data it cannot read
            return false;
        }
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        /// <summary>
        /// No pixels are read from the active render target, as Unity would read them. Only the
        /// kept source is dropped, so later encodes give a blank image of the current size.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { this.source = null; }
        public void Apply() { }

        public byte[] EncodeToPNG() { return source != null && sourceIsPng ? (byte[])source.Clone() : BlankPng(w, h, HasAlpha(fmt)); }
        public byte[] EncodeToJPG() { return EncodeToJPG(75); }
        /// <summary>
        /// The quality argument is ignored here, unlike Unity, which uses it as the compression
        /// level.
        /// </summary>
        public byte[] EncodeToJPG(int quality) { return source != null && !sourceIsPng ? (byte[])source.Clone() : BlankJpeg(w, h); }

        static bool HasAlpha(TextureFormat f) { return f != TextureFormat.RGB24 && f != TextureFormat.RGB565 && f != TextureFormat.DXT1; }
        static int Be16(byte[] b, int i) { return b[i] << 8 | b[i + 1]; }
        static int Be32(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }

        static bool ReadPngSize(byte[] b, out int width, out int height)
        {
            width = height = 0;
            byte[] sig = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (b.Length < 24) return false;
            for (int i = 0; i < 8; i++) if (b[i] != sig[i]) return false;
            if (b[12] != 'I' || b[13] != 'H' || b[14] != 'D' || b[15] != 'R') return false;
            width = Be32(b, 16); height = Be32(b, 20);
            return width > 0 && height > 0;
        }
        static bool ReadJpegSize(byte[] b, out int width, out int height)
        {
            width = height = 0;
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return false;
            int i = 2;
            while (i + 3 < b.Length)
            {
                if (b[i] != 0xFF) return false;
                int m = b[i + 1];
                if (m == 0xFF) { i++; continue; }
                if (m == 0x01 || m >= 0xD0 && m <= 0xD8) { i += 2; continue; }
                if (m == 0xD9 || m == 0xDA) return false;
                int len = Be16(b, i + 2);
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                {
                    if (i + 8 >= b.Length) return false;
                    height = Be16(b, i + 5); width = Be16(b, i + 7);
                    return width > 0 && height > 0;
                }
                i += 2 + len;
            }
            return false;
        }

        // A PNG of opaque black pixels (RGBA, or RGB for formats without alpha), written row by row through zlib.
        static byte[] BlankPng(int width, int height, bool alpha)
        {
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Optimal, true))
            {
                int px = alpha ? 4 : 3;
                var row = new byte[1 + width * px];
                if (alpha) for (int x = 0; x < width; x++) row[1 + x * 4 + 3] = 255;
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            PutBe32(ihdr, 0, width); PutBe32(ihdr, 4, height);
            ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }
        static void PutBe32(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            PutBe32(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc(Crc(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            PutBe32(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }
        static uint[] crcTable;
        static uint Crc(uint crc, byte[] b, int start, int count)
        {
            if (crcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
                crcTable = t;
            }
            for (int i = start; i < start + count; i++) crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }

        // A baseline greyscale JPEG of mid-grey: every 8x8 block codes DC difference 0 and end-of-block, one bit each.
        static byte[] BlankJpeg(int width, int height)
        {
            var s = new MemoryStream();
            s.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0, 16, (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0 });
            s.Write(new byte[] { 0xFF, 0xDB, 0, 67, 0 });
            for (int i = 0; i < 64; i++) s.WriteByte(1);
            s.Write(new byte[] { 0xFF, 0xC0, 0, 11, 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 1, 1, 0x11, 0 });
            foreach (byte tableClass in new byte[] { 0x00, 0x10 })
            {
                s.Write(new byte[] { 0xFF, 0xC4, 0, 20, tableClass, 1 });
                s.Write(new byte[15]);
                s.WriteByte(0);
            }
            s.Write(new byte[] { 0xFF, 0xDA, 0, 8, 1, 1, 0, 0, 63, 0 });
            long blocks = (long)((width + 7) / 8) * ((height + 7) / 8);
            long bits = blocks * 2;
            var scan = new byte[(bits + 7) / 8];
            int pad = (int)(scan.Length * 8 - bits);
            if (pad > 0) scan[scan.Length - 1] = (byte)((1 << pad) - 1);
            s.Write(scan, 0, scan.Length);
            s.Write(new byte[] { 0xFF, 0xD9 });
            return s.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        /// <summary>
        /// Depth and format are ignored here, whereas Unity uses depth for the depth buffer and
        /// format for the colour buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { w = width; h = height; }
        public static RenderTexture active { get; set; }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // Only the texture's name is kept: rect, pivot and pixelsPerUnit are ignored and the
            // sprite holds no texture. Unity's sprite reports all of these through its texture,
            // rect, pivot and pixelsPerUnit.
            return new Sprite { name = texture != null ? texture.name : "" };
        }
    }
}
