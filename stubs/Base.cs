// Stand-in for the PlayStation Mobile SDK (Sce.PlayStation.HighLevel.GameEngine2D.Base).
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Sce.PlayStation.HighLevel.GameEngine2D.Base
{
    public struct Vector2i
    {
        public int X;
        public int Y;

        public Vector2i(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    // translation T and size S of a rectangle
    public struct TRS
    {
        public Vector2 S;
        public Vector2 T;
    }

    public class TextureInfo
    {
        public Texture2D Texture;

        public TextureInfo()
        {
        }

        public TextureInfo(Texture2D texture)
        {
            Texture = texture;
        }

        /// <summary>
        /// The numTiles argument is ignored here, whereas the SDK class splits the texture into
        /// that grid of tiles.
        /// </summary>
        public TextureInfo(Texture2D texture, Vector2i numTiles)
        {
            Texture = texture;
        }

        public Vector2 TextureSizef
        {
            get { return new Vector2(Texture.Width, Texture.Height); }
        }
    }
}
