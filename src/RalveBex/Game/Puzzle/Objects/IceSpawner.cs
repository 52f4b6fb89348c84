/*
 * Tile object that shows an ice block and its faint mirrored reflection during setup. On the first
 * update outside setup it adds one IceCube to the shared minion pool and hides both sprites. reset
 * re-arms the spawn for the next run.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

using PenguinPanic;
using RalveBex.Framework;
using RalveBex.Game.Puzzle.Creatures;

namespace RalveBex.Game.Puzzle.Objects {
    public class IceSpawner : GenericSpawner {

		private Vector2 pos;
		private Rectangle iceSrc;
		private Sprite sprite;
		
		private Sprite refSprite;
		
		private int iceHeight = 0;
		
		public string texture;
		
		private bool spawned = false;

        public IceSpawner(Tile parent) : base(ICECUBE, parent) {
			texture = "Tiles.Objs.Ice";
			pos = new Vector2 (parentTile.getPos().X,parentTile.getPos().Y);
			iceSrc = new Rectangle (0, 0, Tile.TILE_WIDTH, Tile.TILE_HEIGHT);
			sprite = new PenguinPanic.Sprite(texture);
			sprite.X = pos.X + IceCube.OFFSETX;
			sprite.Y = pos.Y + IceCube.OFFSETY;
			
			iceHeight = ResourceManager.getTexture("Tiles.Objs.Ice").Height;
			
			refSprite = new PenguinPanic.Sprite(texture);
			refSprite.X = pos.X + IceCube.OFFSETX;
			// The reflection is flipped vertically, placed one ice texture height lower on Y and
			// drawn at 20% alpha.
			refSprite.Y = pos.Y + IceCube.OFFSETY - iceHeight;
			refSprite.FlipV = true;
			refSprite.Color.A = 0.2f;
		}
		
		public override void processPotentialMove(int dir, Minion m) {
		}
		
		public override void Update(float dt, bool isSetupPhase){
			if(!isSetupPhase && !spawned) {
				// Requires setPool to have been called first; the spawned flag limits this to one
				// cube until reset.
				minionPool.Add(new IceCube(parentTile));
				spawned = true;
			}
			
			if(isSetupPhase){
				sprite.Color.A = 1.0f;
				refSprite.Color.A = 0.2f;
			} else {
				sprite.Color.A = 0.0f;
				refSprite.Color.A = 0.0f;
			}
		}
		
		public override void GenerateSprite (Node node)
		{
			node.AddChild(sprite);
			node.AddChild(refSprite);
		}
		
		public override void Draw() {}
		
		/// <summary>
		/// Never blocks any move.
		/// </summary>
		internal override bool isBlocking(int moveType, int minionType) { return false; }
		internal override void reset() { spawned = false; }
    }
}
