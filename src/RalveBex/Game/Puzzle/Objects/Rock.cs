/*
 * Blocking tile object drawn with one of three rock textures, chosen at random when it is built;
 * updates and potential moves do nothing.
 */
using PenguinPanic;

using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace RalveBex.Game.Puzzle.Objects {	
	public class Rock : TileObj {
        private string texture;
        private Vector2 pos;

        public Rock(Tile parent) : base(ROCK, parent) {
            // Next(3) yields 0 to 2, so the texture is Rock1, Rock2 or Rock3.
            int ind = 1 + Common.random.Next(3);
            texture = "Tiles.Objs.Rock" + ind;
            pos = new Vector2(parentTile.getPos().X, parentTile.getPos().Y);
        }

		public override void processPotentialMove(int dir, Creatures.Minion m) {}
		
		public override void Update(float dt, bool isSetupPhase) {}

		/// <summary>
		/// Creates a new sprite on each call.
		/// </summary>
		public override void GenerateSprite(Node node) {
			Sprite sprite = new Sprite(texture);
			sprite.X = pos.X;
			sprite.Y = pos.Y;
			node.AddChild(sprite);
		}

        public override void Draw() {}

		internal override bool isBlocking(int moveType, int minionType) { return true; }
		internal override void reset() {}
	}
}
