/*
 * Wraps a GameEngine2D SpriteTile whose texture is cut into an xTiles by yTiles grid, and sizes
 * the quad to one cell. Position is set through X and Y, which add a per-axis offset. setTile
 * picks a cell with its row counted from the opposite end of TileIndex2D. changeTexture swaps the
 * sheet and can restore the last cell chosen by setTile.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;

using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace PenguinPanic
{
	public class SpriteT : SpriteTile
	{
		private Vector2 pos;
		private int curTileX = 0;
		private int curTileY = 0;
		
		protected int xTiles=1;
		protected int yTiles=1;
		
		private Vector2 offset = new Vector2();
		
		public float X {
        	get { return pos.X; }
        	// The getter returns the stored sum, so after X = 10 with OffsetX 5, X reads 15. Set
        	// the offset first, because changing it later does not move the sprite.
        	set { pos.X = (value + offset.X);
				Position = pos;
			}
    	}

    	public float Y {
        	get { return pos.Y; }
        	set { pos.Y = (value + offset.Y); 
				Position = pos;
			}
    	}
		
		public int OffsetX {
        	get { return (int)offset.X; }
        	set { offset.X = value;}
    	}

    	public int OffsetY {
        	get { return (int)offset.Y; }
        	set { offset.Y = value;}
    	}

		
		public SpriteT (string textureName, int xTiles, int yTiles) : this(RalveBex.Framework.ResourceManager.getTexture(textureName), xTiles, yTiles)
		{}
		
		public SpriteT (Texture2D texture, int xTiles, int yTiles)
		{
			this.xTiles = xTiles;
			this.yTiles = yTiles;
			
			TextureInfo = new TextureInfo(texture, new Vector2i(xTiles, yTiles));
			Quad.S = TextureInfo.TextureSizef;
			// This is one cell's size: a 256x64 texture with xTiles 4 and yTiles 1 gives a 64x64
			// quad.
			Quad.S = new Sce.PlayStation.Core.Vector2(Quad.S.X / xTiles, Quad.S.Y / yTiles);
			TileIndex2D = new Vector2i(0, 0);
			Position = pos;
		} 
		
		~SpriteT ()
		{ 
		}
		
		public void changeTexture(string textureName, int xTiles, int yTiles, bool keepTile)
		{
			TextureInfo = new TextureInfo( RalveBex.Framework.ResourceManager.getTexture(textureName), new Vector2i(xTiles, yTiles) );
			Quad.S = TextureInfo.TextureSizef;
			Quad.S = new Sce.PlayStation.Core.Vector2(Quad.S.X / xTiles, Quad.S.Y / yTiles);
			
			if(keepTile) {
				TileIndex2D = new Vector2i(curTileX, curTileY);
			} else {
				TileIndex2D = new Vector2i(0, 0);
				curTileX = 0;
				curTileY = 0;
			}
		}
		
		public void setTile(int xTile, int yTile)
		{
			// The row is flipped: with yTiles 4, yTile 0 becomes TileIndex2D row 3. curTileY keeps
			// the flipped value, which changeTexture reuses as is.
			TileIndex2D = new Vector2i(xTile, (yTiles - 1) - yTile);
			curTileX = xTile;
			curTileY = (yTiles - 1) - yTile;
		}
		
		public int getWidth()
		{
			return (int)Quad.S.X;
		}
		
		public int getHeight()
		{
			return (int)Quad.S.Y;
		}
	}
}
