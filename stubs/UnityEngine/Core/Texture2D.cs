// Stand-in for Unity's engine API (UnityEngine.Texture2D): plain headless replacement, not the real engine.
using System;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private static Texture2D _white;
        private readonly Color[] _pixels;
        private readonly int _width;
        private readonly int _height;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            _width = width;
            _height = height;
            _pixels = new Color[width * height];
        }

        public static Texture2D whiteTexture
        {
            get
            {
                if (!_white)
                {
                    _white = new Texture2D(4, 4);
                    _white.SetPixels(Array.ConvertAll(_white._pixels, c => Color.white));
                    _white.Apply();
                }
                return _white;
            }
        }

        public override int width
        {
            get { return _width; }
            set { }
        }

        public override int height
        {
            get { return _height; }
            set { }
        }

        public Color[] GetPixels()
        {
            return (Color[])_pixels.Clone();
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                // Unchecked here: a block past the right edge silently reads into the next row,
                // where Unity reports an out-of-bounds error.
                Array.Copy(_pixels, (y + j) * _width + x, block, j * blockWidth, blockWidth);
            }
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(0, 0, _width, _height, colors);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors.Length < blockWidth * blockHeight || x < 0 || y < 0 || x + blockWidth > _width || y + blockHeight > _height)
            {
                throw new ArgumentException("Texture2D.SetPixels: the block does not fit the texture or the array is too small.");
            }
            for (int j = 0; j < blockHeight; j++)
            {
                Array.Copy(colors, j * blockWidth, _pixels, (y + j) * _width + x, blockWidth);
            }
        }

        /// <summary>
        /// Empty here: pixels live only in the array, whereas Unity's Apply uploads them to the
        /// GPU.
        /// </summary>
        public void Apply()
        {
        }
    }
}
