using System;
using System.Linq;

using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using RalveBex.Framework;

namespace PenguinPanic
{
    /// <summary>
    /// Customized spriteUV with source rectangle functions
    /// </summary>
    public class Sprite : SpriteUV
    {
        /// <summary>
        /// Full texture size, kept so the source setters compute fractions of the whole texture
        /// rather than of the already shrunk quad.
        /// </summary>
        float originWidth, originHeight;
        Vector2 pos;
        /// <summary>
        /// X and Y write through pos, so setting Position directly leaves pos behind and these
        /// getters return stale values.
        /// </summary>
        public float X { get { return pos.X; } set { pos.X = value; Position = pos; } }
        public float Y { get { return pos.Y; } set { pos.Y = value; Position = pos; } }

        public Sprite(String textureName)
        {
            this.TextureInfo = new TextureInfo(ResourceManager.getTexture(textureName));
            init();
        }

        public Sprite(Texture2D texture)
        {
            this.TextureInfo = new TextureInfo(texture);
            init();
        }

        private void init()
        {
            // One quad unit per texel; pos is still zero here, so the sprite starts at the origin.
            Quad.S = TextureInfo.TextureSizef;
            Position = pos;

            originWidth = TextureInfo.TextureSizef.X;
            originHeight = TextureInfo.TextureSizef.Y; //need original values to reset source rect correctly
        }

        //size in source of texture, 0-1
        public void setSourceSize(Vector2 size)
        {
            setSourceWidth(size.X);
            setSourceHeight(size.Y);
        }

        public void setSourceX(float newX)
        {
            // newX is in texels and becomes a 0..1 fraction, e.g. 64 on a 256 wide texture gives
            // 0.25.
            float percent = newX / originWidth;
            if (percent > 1)
                percent = 1;
            if (percent < 0)
                percent = 0;
            UV.T.X = percent;
        }

        public void setSourceY(float newY)
        {
            float percent = newY / originHeight;
            if (percent > 1)
                percent = 1;
            if (percent < 0)
                percent = 0;

            UV.T.Y = percent;
        }

        public void setSourceWidth(float width)
        {
            float percent = width / originWidth;
            if (percent > 1)
                percent = 1;
            if (percent < 0)
                percent = 0;

            UV.S.X = percent;
            // Example: width 128 of 256 gives UV.S.X 0.5 and a quad 128 wide, so texels keep their
            // scale.
            Quad.S.X = originWidth * percent; //gotta stretch it out
        }

        public void setSourceHeight(float height)
        {
            float percent = height / originHeight;
            if (percent > 1)
                percent = 1;
            if (percent < 0)
                percent = 0;

            // This overwrites UV.T.Y, so call setSourceY after setSourceHeight or setSourceSize,
            // not before.
            UV.S.Y = percent;
            Quad.S.Y = originHeight * percent; //gotta stretch it out, sadly
            UV.T.Y = 1 - percent; //need to offset it, as it starts off from the top in X only, but bottom in Y
        }

        //resets UV source, back to fullsize / full texture
        public void resetSource()
        {
            UV.S.X = 1;
            UV.S.Y = 1;
            UV.T.X = 0;
            UV.T.Y = 0;
            Quad.S.X = originWidth;
            Quad.S.Y = originHeight;
        }
        
        ~Sprite()
        {
        }
    }
}
