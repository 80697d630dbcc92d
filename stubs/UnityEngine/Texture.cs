// Stand-in of the Unity engine (textures and image conversion), written from the project's callers.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGB24, RGBA32, ARGB32, BGRA32 }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    // Holds decoded RGBA pixels, rows from the top.
    public class Texture2D : Texture
    {
        internal byte[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored and no mip levels are kept, unlike Unity, which allocates them when
        /// it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Resize(width, height);
        }

        public TextureFormat format { get; private set; }

        internal void Resize(int w, int h)
        {
            width = Math.Max(0, w);
            height = Math.Max(0, h);
            pixels = new byte[width * height * 4];
        }

        internal void SetImage(int w, int h, byte[] rgba, TextureFormat textureFormat)
        {
            width = w;
            height = h;
            pixels = rgba;
            format = textureFormat;
        }

        /// <summary>
        /// Apply does nothing here, where Unity uploads the pixel data to the graphics card.
        /// </summary>
        public void Apply() { }

        // There is no renderer: the screen area reads back blank (opaque black).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            int w = Math.Min((int)source.width, width - destX), h = Math.Min((int)source.height, height - destY);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int i = ((height - 1 - (destY + y)) * width + destX + x) * 4;
                    pixels[i] = pixels[i + 1] = pixels[i + 2] = 0;
                    pixels[i + 3] = 255;
                }
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            try
            {
                var image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                bool png = data.Length > 3 && data[0] == 0x89 && data[1] == (byte)'P';
                tex.SetImage(image.Width, image.Height, image.Data, png ? TextureFormat.RGBA32 : TextureFormat.RGB24);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            using var stream = new MemoryStream();
            new ImageWriter().WritePng(tex.pixels, tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }
    }
}
