/*
 * Fixed arrow that a Glove places on the tile it faces, shown with the clown cross texture. When a
 * penguin moves onto it, the arrow makes that glove punch. It also sends the penguin to the next
 * tile in the arrow's direction with a glove-slide move and plays the punch sound. Other minions
 * are not affected, and the remaining overrides do nothing.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using RalveBex.Framework;
using RalveBex.Game.DataModel;
using RalveBex.Game.Puzzle.Creatures;

namespace RalveBex.Game.Puzzle.Objects.Arrows
{
    public class CircusGloveArrow : Arrow
    {
        private Glove       glove;

        public CircusGloveArrow(Glove glv, Tile parent, int dir)
            :base(null, parent, dir,  ARROW_CIRCUS_GLOVE)
        {
            textureName = "Tiles.Objs.Clown.Cross";
            this.glove = glv;
            // Position is the parent tile position offset by origin.
            this.pos = new Vector2(parentTile.getPos().X + origin.X, parentTile.getPos().Y + origin.Y);
        }

        internal override bool isFixed()
        {
            return true;
        }

        // process when a minion has moved over the tile
        public override void processMinionMove(Minion min)
        {
            if (min is Penguin)
            {
                glove.punch();

                // The destination is the neighbouring tile in the arrow's direction, and the
                // glove-slide move keeps that same direction.
                min.setDestTile(parentTile.getTile(getDirection()));
                min.setMoveType(Common.MOVE_GLOVE_SLIDE, dir, 0);

                SoundManager.PlaySound("sound.arrow.punch");
            }
        }

        protected override void NotifyUse()
        {
        }

		//Processes a potential move
		public override void processPotentialMove(int dir, Minion m)
        {

        }

		//Update the arrow every frame
		public override void Update(float dt, bool isSetupPhase)
        {
        }
		//Create the sprite for the arrow
		public override void GenerateSprite(Node node)
		{
			// The node is stored first, so it is already set when createSprite runs.
			this.node = node;


			createSprite();
		}

        internal override void reset()
        {

        }
    }
}
