// Stand-in for the PlayStation Mobile SDK (Sce.PlayStation.Core.Graphics): nothing is drawn; a texture
// opened from a file takes its width and height from the PNG header.
using System;
using System.IO;
using Sce.PlayStation.Core.Imaging;

namespace Sce.PlayStation.Core.Graphics
{
    public enum PixelFormat
    {
        Rgba
    }

    public enum TextureWrapMode
    {
        Repeat
    }

    public class PixelBuffer : IDisposable
    {
        public int Width { get; protected set; }
        public int Height { get; protected set; }

        public void Dispose()
        {
        }
    }

    public class Texture : PixelBuffer
    {
        public void SetWrap(TextureWrapMode mode)
        {
        }
    }

    public class Texture2D : Texture
    {
        // the file it was opened from, or "generated WxH"
        internal readonly string Source;

        public Texture2D(string fileName, bool mipmap)
        {
            byte[] header = new byte[24];
            using (FileStream file = File.OpenRead(fileName))
            {
                if (file.Read(header, 0, 24) < 24 || header[1] != 'P' || header[2] != 'N' || header[3] != 'G')
                    throw new InvalidDataException("not a PNG file: " + fileName);
            }
            Width = header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19];
            Height = header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23];
            Source = fileName;
        }

        public Texture2D(int width, int height, bool mipmap, PixelFormat format)
        {
            Width = width;
            Height = height;
            Source = "generated " + width + "x" + height;
        }

        /// <summary>
        /// The pixels are discarded here, whereas the SDK class copies them into the texture.
        /// </summary>
        public void SetPixels(int level, byte[] pixels)
        {
        }
    }

    public class GraphicsContext
    {
        /// <summary>
        /// This is fixed to one 960x544 size here, whereas the SDK reports the sizes the display
        /// supports.
        /// </summary>
        public static ImageSize[] ScreenSizes { get; } = { new ImageSize(960, 544) };
    }
}
