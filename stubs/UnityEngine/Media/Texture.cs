// Stand-in for Unity's Texture, Texture2D and Sprite: pixels in memory (bottom row first), PNG/JPEG/GIF through StbImageSharp.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Pixels live in one array with row 0 at the bottom, and no GPU copy exists, so Apply only
    /// checks the calling thread and changes no pixel.
    /// </summary>
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }

    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        private Color32[] pixels;
        private int w, h;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The mipmap flag is ignored and no mip levels are kept, whereas Unity allocates a mip
        /// chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            EngineHost.MainThreadOnly("Texture2D");
            this.format = format;
            Alloc(width, height);
        }

        public TextureFormat format { get; private set; }
        public override int width { get { EngineHost.MainThreadOnly("get_width"); return w; } }
        public override int height { get { EngineHost.MainThreadOnly("get_height"); return h; } }

        private void Alloc(int width, int height)
        {
            w = Math.Max(width, 0);
            h = Math.Max(height, 0);
            pixels = new Color32[w * h];
        }

        private int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Clamp)
            {
                x = Math.Min(Math.Max(x, 0), w - 1);
                y = Math.Min(Math.Max(y, 0), h - 1);
            }
            else
            {
                x = ((x % w) + w) % w;
                y = ((y % h) + h) % h;
            }
            return y * w + x;
        }

        private static Color ToColor(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }

        private static byte ToByte(float v)
        {
            return (byte)Math.Round(Math.Min(Math.Max(v, 0f), 1f) * 255f);
        }

        private static Color32 ToColor32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        public Color GetPixel(int x, int y)
        {
            EngineHost.MainThreadOnly("GetPixel");
            return w == 0 || h == 0 ? new Color(0, 0, 0, 0) : ToColor(pixels[Index(x, y)]);
        }

        public void SetPixel(int x, int y, Color color)
        {
            EngineHost.MainThreadOnly("SetPixel");
            if (x >= 0 && y >= 0 && x < w && y < h)
            {
                pixels[y * w + x] = ToColor32(color);
            }
        }

        public Color[] GetPixels()
        {
            return GetPixels(0, 0, w, h);
        }

        /// <summary>
        /// There is no bounds check here. A block past the right edge reads into the next row, and
        /// one past the top throws IndexOutOfRangeException. Unity rejects a block outside the
        /// texture.
        /// </summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            EngineHost.MainThreadOnly("GetPixels");
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    result[j * blockWidth + i] = ToColor(pixels[(y + j) * w + x + i]);
                }
            }
            return result;
        }

        public Color32[] GetPixels32()
        {
            EngineHost.MainThreadOnly("GetPixels32");
            return (Color32[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(0, 0, w, h, colors);
        }

        /// <summary>
        /// This has the same missing bounds check as GetPixels: a block past the right edge writes
        /// into the next row instead of being rejected as in Unity.
        /// </summary>
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            EngineHost.MainThreadOnly("SetPixels");
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Texture2D.SetPixels: array size does not match the block");
            }
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    pixels[(y + j) * w + x + i] = ToColor32(colors[j * blockWidth + i]);
                }
            }
        }

        public void SetPixels32(Color32[] colors)
        {
            EngineHost.MainThreadOnly("SetPixels32");
            if (colors == null || colors.Length != pixels.Length)
            {
                throw new ArgumentException("Texture2D.SetPixels32: array size must be width*height");
            }
            Array.Copy(colors, pixels, pixels.Length);
        }

        public void Apply() { EngineHost.MainThreadOnly("Apply"); }

        /// <summary>
        /// makeNoLongerReadable is ignored, so the pixels stay readable afterwards. In Unity a
        /// later GetPixels on such a texture fails.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { EngineHost.MainThreadOnly("Apply"); }

        public bool Resize(int width, int height)
        {
            EngineHost.MainThreadOnly("Resize");
            Alloc(width, height);
            return true;
        }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            this.format = format;
            return Resize(width, height);
        }

        // The screen of the stand-in renders nothing, so what is read is blank opaque black.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            int sw = (int)source.width, sh = (int)source.height;
            for (int j = 0; j < sh; j++)
            {
                for (int i = 0; i < sw; i++)
                {
                    SetPixel(destX + i, destY + j, new Color(0, 0, 0, 1));
                }
            }
        }

        private byte[] Raw(bool alpha)
        {
            int n = alpha ? 4 : 3;
            var data = new byte[w * h * n];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    Color32 c = pixels[(h - 1 - y) * w + x];
                    int o = (y * w + x) * n;
                    data[o] = c.r;
                    data[o + 1] = c.g;
                    data[o + 2] = c.b;
                    if (alpha)
                    {
                        data[o + 3] = c.a;
                    }
                }
            }
            return data;
        }

        public byte[] EncodeToPNG()
        {
            EngineHost.MainThreadOnly("EncodeToPNG");
            bool alpha = format != TextureFormat.RGB24 && format != TextureFormat.RGB565;
            using (var stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(Raw(alpha), w, h,
                    alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
                return stream.ToArray();
            }
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            EngineHost.MainThreadOnly("EncodeToJPG");
            using (var stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(Raw(false), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, quality);
                return stream.ToArray();
            }
        }

        // PNG, JPEG or GIF (first frame); false and the texture unchanged when the bytes are no image.
        public bool LoadImage(byte[] data)
        {
            EngineHost.MainThreadOnly("LoadImage");
            StbImageSharp.ImageResult image;
            try
            {
                image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (image == null || image.Data == null)
            {
                return false;
            }
            Alloc(image.Width, image.Height);
            format = image.SourceComp == StbImageSharp.ColorComponents.RedGreenBlue ? TextureFormat.RGB24 : TextureFormat.RGBA32;
            byte[] d = image.Data;
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int o = (y * w + x) * 4;
                    pixels[(h - 1 - y) * w + x] = new Color32(d[o], d[o + 1], d[o + 2], d[o + 3]);
                }
            }
            return true;
        }

        // What Unity hands out for bytes that are no image: an 8x8 placeholder.
        internal static Texture2D FromBytes(byte[] data)
        {
            var texture = new Texture2D(8, 8);
            if (data == null || data.Length == 0 || !texture.LoadImage(data))
            {
                var magenta = new Color32(255, 0, 255, 255);
                for (int i = 0; i < texture.pixels.Length; i++)
                {
                    texture.pixels[i] = magenta;
                }
            }
            return texture;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        // Pivot is given normalized (0..1) as in Unity and kept in pixels as Sprite.pivot has it.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null)
            {
                Debug.LogError("Sprite.Create: texture is null");
                return null;
            }
            if (rect.x < 0 || rect.y < 0 || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
            {
                Debug.LogError("Could not create a sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height
                    + ") from a " + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
            };
        }
    }
}
