// Stand-in for the Unity engine API: textures with real pixels, render textures, sprites, Graphics.Blit and image conversion.
using System;
using System.IO;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width, m_Height;
        internal Color[] m_Pixels;
        public virtual int width => m_Width;
        public virtual int height => m_Height;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public int anisoLevel { get; set; } = 1;

        // Row-major pixels, row 0 at the bottom.
        internal Color[] Pixels
        {
            get
            {
                if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height) m_Pixels = new Color[m_Width * m_Height];
                return m_Pixels;
            }
        }
        internal Color Sample(float u, float v)
        {
            if (m_Width == 0 || m_Height == 0) return Color.clear;
            int x = Math.Min(m_Width - 1, Math.Max(0, (int)(u * m_Width)));
            int y = Math.Min(m_Height - 1, Math.Max(0, (int)(v * m_Height)));
            return Pixels[y * m_Width + x];
        }
        internal override void ResetCloneState()
        {
            base.ResetCloneState();
            if (m_Pixels != null) m_Pixels = (Color[])m_Pixels.Clone();
        }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The textureFormat and mipChain arguments are ignored, and every texture holds one
        /// full-size Color array with no mip levels. Unity allocates by format and builds a mip
        /// chain when asked.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width; m_Height = height;
        }

        public Color[] GetPixels() => (Color[])Pixels.Clone();
        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_Width * m_Height) throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than the size of data available.");
            // Every texture format the scripts use holds 8-bit channels, so values are kept within 0..1.
            m_Pixels = new Color[colors.Length];
            for (int i = 0; i < colors.Length; i++)
                m_Pixels[i] = new Color(Mathf.Clamp01(colors[i].r), Mathf.Clamp01(colors[i].g), Mathf.Clamp01(colors[i].b), Mathf.Clamp01(colors[i].a));
        }
        /// <summary>
        /// Does nothing here, because every read uses the same pixel array directly. In Unity,
        /// Apply uploads pixel changes to the GPU.
        /// </summary>
        public void Apply() { }

        // Copies pixels from RenderTexture.active (source rect in its pixels) to (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture src = RenderTexture.active;
            if (src == null) { Debug.LogError("ReadPixels was called to read pixels from system frame buffer, while not inside drawing frame."); return; }
            var sp = src.Pixels; var dp = Pixels;
            int sx0 = (int)source.x, sy0 = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int sx = sx0 + x, sy = sy0 + y, dx = destX + x, dy = destY + y;
                    if (sx < 0 || sy < 0 || sx >= src.width || sy >= src.height) continue;
                    if (dx < 0 || dy < 0 || dx >= m_Width || dy >= m_Height) continue;
                    dp[dy * m_Width + dx] = sp[sy * src.width + sx];
                }
        }

        internal bool Load(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img == null || img.Data == null) return false;
            m_Width = img.Width; m_Height = img.Height;
            var p = new Color[m_Width * m_Height];
            for (int y = 0; y < m_Height; y++)
                for (int x = 0; x < m_Width; x++)
                {
                    int s = ((m_Height - 1 - y) * m_Width + x) * 4;
                    p[y * m_Width + x] = new Color32(img.Data[s], img.Data[s + 1], img.Data[s + 2], img.Data[s + 3]);
                }
            m_Pixels = p;
            return true;
        }

        internal byte[] Png()
        {
            var p = Pixels;
            var data = new byte[m_Width * m_Height * 4];
            for (int y = 0; y < m_Height; y++)
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = p[y * m_Width + x];
                    int d = ((m_Height - 1 - y) * m_Width + x) * 4;
                    data[d] = c.r; data[d + 1] = c.g; data[d + 2] = c.b; data[d + 3] = c.a;
                }
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(data, m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data) => tex.Load(data);
        public static byte[] EncodeToPNG(this Texture2D tex) => tex.Png();
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width; m_Height = height;
        }
        /// <summary>
        /// Always allocates a new texture, and ReleaseTemporary discards nothing. Unity reuses
        /// temporary render textures from a pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer, format);
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }
        /// <summary>
        /// Only the texture's name is kept, and rect, pivot and the texture itself are ignored. In
        /// Unity, the sprite shows that region of the texture around that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { m_Name = texture != null ? texture.name : "" };
    }

    public static class Graphics
    {
        // Copies source into dest, scaling by nearest pixel.
        public static void Blit(Texture source, RenderTexture dest)
        {
            // source.filterMode is never consulted, and RenderTexture.active is left unchanged.
            // Unity filters according to the texture's mode, and after a Blit dest is the active
            // render target.
            if (source == null || dest == null) return;
            var dp = dest.Pixels;
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++)
                    dp[y * dest.width + x] = source.Sample((x + 0.5f) / dest.width, (y + 0.5f) / dest.height);
        }
    }
}
