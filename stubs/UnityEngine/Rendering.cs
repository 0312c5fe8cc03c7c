// Stand-in for Unity's textures, sprites, materials and gizmos: pixels and values kept in memory.
using System;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        internal Color[] pixels;

        internal Color Sample(float u, float v)
        {
            int x = Math.Min((int)(u * width), width - 1), y = Math.Min((int)(v * height), height - 1);
            return pixels[y * width + x];
        }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new Color[width * height];
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, pixels.Length);

        /// <summary>Copies from RenderTexture.active into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
            for (int x = 0; x < (int)source.width; x++)
                pixels[(destY + y) * width + destX + x] = from.pixels[((int)source.y + y) * from.width + (int)source.x + x];
        }

        /// <summary>
        /// Apply does nothing here, since the pixels exist only in memory. In Unity it uploads the
        /// changes to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
    }

    public static class Graphics
    {
        /// <summary>Scales the source into the destination's size, nearest pixel.</summary>
        public static bool ConvertTexture(Texture src, Texture dst)
        {
            for (int y = 0; y < dst.height; y++)
            for (int x = 0; x < dst.width; x++)
                dst.pixels[y * dst.width + x] = src.Sample((x + 0.5f) / dst.width, (y + 0.5f) / dst.height);
            // This stub always reports success. Unity's ConvertTexture returns false when the
            // platform cannot convert between the two textures.
            return true;
        }

        public static void Blit(Texture source, RenderTexture dest) => ConvertTexture(source, dest);
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        private readonly System.Collections.Generic.Dictionary<string, float> floats = new System.Collections.Generic.Dictionary<string, float>();

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; } = new Material();
    }

    /// <summary>Editor drawing aids: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
