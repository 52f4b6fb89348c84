// Stand-in for the PlayStation Mobile SDK (Sce.PlayStation.Core.Imaging): images are not rasterised
// and fonts are not read.
using System;

namespace Sce.PlayStation.Core.Imaging
{
    public enum ImageMode
    {
        Rgba
    }

    public enum FontStyle
    {
        Regular
    }

    public struct ImageSize
    {
        public int Width;
        public int Height;

        public ImageSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public struct ImageColor
    {
        public int R;
        public int G;
        public int B;
        public int A;

        public ImageColor(int r, int g, int b, int a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }
    }

    public struct ImagePosition
    {
        public int X;
        public int Y;

        public ImagePosition(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    public class Font
    {
        public Font(string fileName, int size, FontStyle style)
        {
        }
    }

    public class Image : IDisposable
    {
        private readonly ImageSize size;

        /// <summary>
        /// The fill colour is ignored here, whereas the SDK fills the new image with it.
        /// </summary>
        public Image(ImageMode mode, ImageSize size, ImageColor color)
        {
            this.size = size;
        }

        public void DrawText(string text, ImageColor color, Font font, ImagePosition position)
        {
        }

        // RGBA, 4 bytes a pixel
        public byte[] ToBuffer()
        {
            // Only the length matches the SDK. The SDK returns the drawn pixels, but these bytes
            // are all zero whatever was drawn.
            return new byte[size.Width * size.Height * 4];
        }

        public void Dispose()
        {
        }
    }
}
