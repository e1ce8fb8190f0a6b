// Stand-in for the Unity engine (UnityEngine): Texture, Texture2D (pixels kept as RGBA32, rows bottom-up as in
// Unity; EncodeToPNG/LoadImage write and read real PNG data), TextureFormat, FilterMode, TextureWrapMode,
// Sprite and GUITexture.
using System;
using System.IO;
using System.IO.Compression;
namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public class Texture : Object
    {
        internal int w, h;
        public virtual int width { get => w; set => w = value; }
        public virtual int height { get => h; set => h = value; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
        public int anisoLevel = 1;
    }

    public class Texture2D : Texture
    {
        public TextureFormat format;
        byte[] px; // RGBA, 4 bytes a pixel, row 0 at the bottom

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        /// <summary>
        /// mipChain and linear are ignored: only one level of pixels is kept, while Unity builds a
        /// mip chain when asked.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            name = ""; format = textureFormat; Alloc(width, height);
        }
        void Alloc(int width, int height) { w = Math.Max(0, width); h = Math.Max(0, height); px = new byte[w * h * 4]; }
        public override int width { get => w; set => throw new Exception("Texture2D.width is read-only"); }
        public override int height { get => h; set => throw new Exception("Texture2D.height is read-only"); }

        int Wrap(int v, int n) => wrapMode == TextureWrapMode.Clamp ? Math.Clamp(v, 0, n - 1) : ((v % n) + n) % n;
        static byte B(float f) => (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);
        public Color GetPixel(int x, int y)
        {
            if (w == 0 || h == 0) return new Color(0f, 0f, 0f, 0f);
            int i = (Wrap(y, h) * w + Wrap(x, w)) * 4;
            return new Color(px[i] / 255f, px[i + 1] / 255f, px[i + 2] / 255f, px[i + 3] / 255f);
        }
        public void SetPixel(int x, int y, Color c)
        {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            int i = (y * w + x) * 4;
            px[i] = B(c.r); px[i + 1] = B(c.g); px[i + 2] = B(c.b); px[i + 3] = B(c.a);
        }
        public Color[] GetPixels() => GetPixels(0, 0, w, h);
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
            return r;
        }
        public void SetPixels(Color[] colors) => SetPixels(0, 0, w, h, colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        public Color32[] GetPixels32()
        {
            var r = new Color32[w * h];
            for (int i = 0; i < r.Length; i++) r[i] = new Color32(px[i * 4], px[i * 4 + 1], px[i * 4 + 2], px[i * 4 + 3]);
            return r;
        }
        public void SetPixels32(Color32[] colors)
        {
            for (int i = 0; i < colors.Length && i < w * h; i++)
            { px[i * 4] = colors[i].r; px[i * 4 + 1] = colors[i].g; px[i * 4 + 2] = colors[i].b; px[i * 4 + 3] = colors[i].a; }
        }
        /// <summary>
        /// Pixels live only in px, so Apply has nothing to upload; in Unity it copies the changed
        /// pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int width, int height) { Alloc(width, height); return true; }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; Alloc(width, height); return true; }
        // Nothing is rendered: the screen or the active RenderTexture reads as opaque black.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, new Color(0f, 0f, 0f, 1f));
        }
        /// <summary>
        /// Only RGB24, Alpha8, ARGB32 and BGRA32 are converted. Every other format, including
        /// 16-bit and compressed ones, is read as 4 bytes of RGBA a pixel, unlike Unity, which
        /// reads each format's own layout.
        /// </summary>
        public void LoadRawTextureData(byte[] data)
        {
            int bpp = format == TextureFormat.RGB24 ? 3 : format == TextureFormat.Alpha8 ? 1 : 4;
            if (data.Length < w * h * bpp) throw new Exception("LoadRawTextureData: not enough data provided (will result in overread).");
            for (int i = 0; i < w * h; i++)
            {
                int s = i * bpp, d = i * 4;
                switch (format)
                {
                    case TextureFormat.RGB24: px[d] = data[s]; px[d + 1] = data[s + 1]; px[d + 2] = data[s + 2]; px[d + 3] = 255; break;
                    case TextureFormat.Alpha8: px[d] = px[d + 1] = px[d + 2] = 255; px[d + 3] = data[s]; break;
                    case TextureFormat.ARGB32: px[d] = data[s + 1]; px[d + 1] = data[s + 2]; px[d + 2] = data[s + 3]; px[d + 3] = data[s]; break;
                    case TextureFormat.BGRA32: px[d] = data[s + 2]; px[d + 1] = data[s + 1]; px[d + 2] = data[s]; px[d + 3] = data[s + 3]; break;
                    default: Array.Copy(data, s, px, d, 4); break;
                }
            }
        }
        public byte[] GetRawTextureData() => (byte[])px.Clone();

        public byte[] EncodeToPNG()
        {
            var raw = new byte[h * (w * 4 + 1)];
            for (int y = 0; y < h; y++) Array.Copy(px, (h - 1 - y) * w * 4, raw, y * (w * 4 + 1) + 1, w * 4); // PNG rows go top-down
            return Png.Encode(w, h, raw);
        }
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        /// <summary>
        /// Only PNG loads here; JPG data, which Unity also accepts, makes Decode return null, so
        /// this returns false and the texture stays as it was. markNonReadable is ignored, so the
        /// pixels stay readable.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            byte[] rgba = Png.Decode(data, out int iw, out int ih);
            if (rgba == null) return false;
            format = TextureFormat.RGBA32;
            Alloc(iw, ih);
            for (int y = 0; y < ih; y++) Array.Copy(rgba, y * iw * 4, px, (ih - 1 - y) * iw * 4, iw * 4);
            return true;
        }
    }

    // Minimal PNG codec: writes 8-bit RGBA; reads 8-bit grey, grey+alpha, RGB, RGBA and palette, non-interlaced.
    static class Png
    {
        static readonly byte[] Sig = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static readonly uint[] CrcTable = MakeTable();
        static uint[] MakeTable()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
            return t;
        }
        static uint Crc(byte[] b, int off, int len)
        {
            uint c = 0xFFFFFFFFu;
            for (int i = off; i < off + len; i++) c = CrcTable[(c ^ b[i]) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }
        static void Be(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static uint Be(byte[] b, int i) => (uint)(b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]);
        static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) buf[i] = (byte)type[i];
            Array.Copy(data, 0, buf, 4, data.Length);
            Be(s, (uint)data.Length); s.Write(buf, 0, buf.Length); Be(s, Crc(buf, 0, buf.Length));
        }
        // raw: rows already prefixed with filter byte 0, 4 bytes a pixel
        public static byte[] Encode(int w, int h, byte[] raw)
        {
            var o = new MemoryStream();
            o.Write(Sig, 0, 8);
            var hdr = new MemoryStream();
            Be(hdr, (uint)w); Be(hdr, (uint)h); hdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(o, "IHDR", hdr.ToArray());
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            Chunk(o, "IDAT", z.ToArray());
            Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }
        // Returns RGBA rows top-down, or null when the data is not a PNG this reader handles.
        public static byte[] Decode(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 8) return null;
            for (int i = 0; i < 8; i++) if (d[i] != Sig[i]) return null;
            int depth = 0, type = 0, inter = 0;
            byte[] pal = null, trns = null;
            var idat = new MemoryStream();
            try
            {
                for (int p = 8; p + 8 <= d.Length;)
                {
                    int len = (int)Be(d, p);
                    string t = System.Text.Encoding.ASCII.GetString(d, p + 4, 4);
                    int s = p + 8;
                    if (t == "IHDR") { w = (int)Be(d, s); h = (int)Be(d, s + 4); depth = d[s + 8]; type = d[s + 9]; inter = d[s + 12]; }
                    else if (t == "PLTE") { pal = new byte[len]; Array.Copy(d, s, pal, 0, len); }
                    else if (t == "tRNS") { trns = new byte[len]; Array.Copy(d, s, trns, 0, len); }
                    else if (t == "IDAT") idat.Write(d, s, len);
                    else if (t == "IEND") break;
                    p = s + len + 4;
                }
                int ch = type switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => 0 };
                if (depth != 8 || inter != 0 || ch == 0 || w <= 0 || h <= 0 || (type == 3 && pal == null)) return null;
                idat.Position = 0;
                var raw = new MemoryStream();
                using (var zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
                byte[] r = raw.ToArray();
                int stride = w * ch;
                if (r.Length < h * (stride + 1)) return null;
                var cur = new byte[stride]; var prev = new byte[stride];
                var o = new byte[w * h * 4];
                for (int y = 0; y < h; y++)
                {
                    int f = r[y * (stride + 1)], b = y * (stride + 1) + 1;
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= ch ? cur[i - ch] : 0, up = prev[i], c = i >= ch ? prev[i - ch] : 0, x = r[b + i];
                        cur[i] = (byte)(f switch
                        {
                            1 => x + a,
                            2 => x + up,
                            3 => x + ((a + up) >> 1),
                            4 => x + Paeth(a, up, c),
                            _ => x
                        });
                    }
                    for (int i = 0; i < w; i++)
                    {
                        int q = (y * w + i) * 4, s = i * ch;
                        switch (type)
                        {
                            case 0: o[q] = o[q + 1] = o[q + 2] = cur[s]; o[q + 3] = 255; break;
                            case 4: o[q] = o[q + 1] = o[q + 2] = cur[s]; o[q + 3] = cur[s + 1]; break;
                            case 2: o[q] = cur[s]; o[q + 1] = cur[s + 1]; o[q + 2] = cur[s + 2]; o[q + 3] = 255; break;
                            case 6: Array.Copy(cur, s, o, q, 4); break;
                            case 3:
                                int k = cur[s];
                                if (k * 3 + 2 >= pal.Length) return null;
                                o[q] = pal[k * 3]; o[q + 1] = pal[k * 3 + 1]; o[q + 2] = pal[k * 3 + 2];
                                o[q + 3] = trns != null && k < trns.Length ? trns[k] : (byte)255; break;
                        }
                    }
                    var tmp = prev; prev = cur; cur = tmp;
                }
                return o;
            }
            catch (Exception) { return null; } // truncated or corrupt data
        }
        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot; // in pixels, as Unity reports it
        public float pixelsPerUnit = 100f;
        public Rect textureRect => rect;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) { Debug.LogError("Sprite.Create: texture is null"); return null; }
            if (rect.x < 0 || rect.y < 0 || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
            { Debug.LogError("Could not create a sprite: the rect is outside the texture"); return null; }
            return new Sprite { name = texture.name, texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
        }
    }

    public class GUITexture : Behaviour
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Texture texture;
        public Rect pixelInset;
    }
}
