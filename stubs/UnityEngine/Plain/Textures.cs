// Stand-in for Unity's textures (Texture, Texture2D, TextureFormat, RenderTexture, ImageConversion): a Texture2D is a plain pixel array; nothing is rendered.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        /// <summary>The format of a texture made without one.</summary>
        RGBA32,
        Alpha8,
        RGB24,
        RGBAFloat
    }

    /// <summary>An image asset of some size.</summary>
    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    /// <summary>
    /// A width × height array of colours, row by row from the bottom (x to the right, y up).
    /// Every format keeps full colours. The pixels are made on first use, transparent black.
    /// </summary>
    public class Texture2D : Texture
    {
        private Color[] _pixels;

        /// <summary>An empty 0 × 0 texture (the placeholder for a missing asset).</summary>
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            if (width < 0 || height < 0)
            {
                throw new ArgumentException("Texture size must not be negative: " + width + " x " + height);
            }
            this.width = width;
            this.height = height;
            format = textureFormat;
        }

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        private Color[] Pixels
        {
            get
            {
                if (_pixels == null)
                {
                    _pixels = new Color[width * height];
                }
                return _pixels;
            }
        }

        /// <summary>Sets one pixel; a point outside the texture is ignored.</summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                Pixels[y * width + x] = color;
            }
        }

        /// <summary>One pixel; a point outside the texture reads the nearest edge pixel.</summary>
        public Color GetPixel(int x, int y)
        {
            if (width == 0 || height == 0)
            {
                return Color.clear;
            }
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return Pixels[y * width + x];
        }

        /// <summary>Every pixel, row by row from the bottom.</summary>
        public Color[] GetPixels()
        {
            return (Color[])Pixels.Clone();
        }

        /// <summary>The pixels of a block, row by row from its bottom. The block must lie inside the texture.</summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            Color[] block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
            {
                Array.Copy(Pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
            }
            return block;
        }

        /// <summary>Sets every pixel; the array must hold width × height colours.</summary>
        public void SetPixels(Color[] colors)
        {
            SetPixels(0, 0, width, height, colors);
        }

        /// <summary>Sets a block, row by row from its bottom. The block must lie inside the texture.</summary>
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("SetPixels needs " + blockWidth * blockHeight + " colours.");
            }
            for (int row = 0; row < blockHeight; row++)
            {
                Array.Copy(colors, row * blockWidth, Pixels, (y + row) * width + x, blockWidth);
            }
        }

        /// <summary>Uploads the pixels to the graphics card: nothing to do here.</summary>
        public void Apply()
        {
        }

        /// <summary>
        /// Copies a rectangle of the screen into the texture. Nothing is rendered, so the screen
        /// holds nothing and the texture is left as it is.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
        }

        /// <summary>
        /// Loads bytes as written by ImageConversion (4 bytes RGBA a pixel, same size as this
        /// texture). Other data (a real PNG or JPG) cannot be read here: false, texture unchanged.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0 || data.Length != width * height * 4)
            {
                return false;
            }
            Color[] pixels = Pixels;
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = new Color32(data[4 * i], data[4 * i + 1], data[4 * i + 2], data[4 * i + 3]);
            }
            return true;
        }

        internal byte[] ToBytes()
        {
            Color[] pixels = Pixels;
            byte[] data = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                Color32 c = pixels[i];
                data[4 * i] = c.r;
                data[4 * i + 1] = c.g;
                data[4 * i + 2] = c.b;
                data[4 * i + 3] = c.a;
            }
            return data;
        }

        private void CheckBlock(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
            {
                throw new ArgumentException("Block " + x + "," + y + " " + blockWidth + "x" + blockHeight
                    + " is outside the " + width + "x" + height + " texture.");
            }
        }
    }

    /// <summary>A texture a camera draws into: holds its size (nothing is drawn).</summary>
    public class RenderTexture : Texture
    {
        public RenderTexture()
        {
        }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        /// <summary>Bits of the depth buffer.</summary>
        public int depth { get; set; }
    }

    /// <summary>
    /// Image encoding. No image codec here: every encoding gives the plain pixel bytes (RGBA, one
    /// byte a channel, rows from the bottom), which Texture2D.LoadImage reads back.
    /// </summary>
    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(Texture2D tex)
        {
            return tex.ToBytes();
        }

        public static byte[] EncodeToJPG(Texture2D tex)
        {
            return tex.ToBytes();
        }

        public static byte[] EncodeToEXR(Texture2D tex)
        {
            return tex.ToBytes();
        }
    }
}
