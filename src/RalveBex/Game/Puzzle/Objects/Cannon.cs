/*
 * Launches any minion that enters it toward a landing tile chosen once after the map loads.
 * processMapLoadComplete walks from the cannon's tile in its facing direction and stops at the
 * first tile holding a circus target. If the walk instead runs past the board edge, targetTile
 * ends up null. processMinionMove gives the minion a cannon-fly move in the cannon's direction
 * with that tile as its destination. Ice cube minions are blocked.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;

using PenguinPanic;
using RalveBex.Game.Puzzle;
using RalveBex.Game.Puzzle.Creatures;
using RalveBex.Framework;

namespace RalveBex.Game.Puzzle.Objects
{
    using Arrows;

    public class Cannon : Arrow
    {
        public const int TILE_OFFX = 3;
        public const int TILE_OFFY = 3;

        public string texture;
        Vector2 numPos;

        int facingDir;

        Tile targetTile = null;

        public Cannon(Tile parent, int facingDir) : base(null, parent, facingDir, ARROW_CANNON)
        {
            this.texture = "Tiles.Objs.Cannon";
            pos = new Vector2(parentTile.getPos().X + TILE_OFFX, parentTile.getPos().Y + TILE_OFFY);
            numPos = new Vector2(parentTile.getPos().X + TILE_OFFX + 20, parentTile.getPos().Y + TILE_OFFY + 17);

            this.facingDir = facingDir;

            // Converts the facing direction, counted in quarter turns, to radians.
            this.angle = (float) Common.toRadians(facingDir * Common.TURN_90);
        }
		
		
        /// <summary>
        /// Always reports itself as fixed.
        /// </summary>
        internal override bool isFixed()
        {
            return true;
        }

        public override void processMapLoadComplete()
        {
            bool found = false;
            Tile prevTile, curTile;
            prevTile = parentTile;
            
            // If no target lies in line, getTile eventually returns null and prevTile becomes null
            // too, so targetTile is null. If a target is found, prevTile is the target's tile.
            while (!found)
            {
                curTile = prevTile.getTile(facingDir);
                if (curTile == null)
                    found = true;
                else
                {
                    if (curTile.getObj() != null && curTile.getObj().getType() == TileObj.CIRCUS_TARGET)
                        found = true;
                }

                prevTile = curTile;
            }

            targetTile = prevTile;
        }
		
	    public override void processPotentialMove(int dir, Minion m){}
		
	    public override void processMinionMove(Minion min)
        {
            // Uses the cannon's own direction, whatever the direction the minion arrived from,
            // with expiry 1.
            min.setMoveType(Common.MOVE_CANNON_FLY, getDirection(), 1);
            min.setDestTile(targetTile);
            SoundManager.PlaySound("sound.arrow.cannon");
        }
		
		public override void Update(float dt, bool isSetupPhase){}
		
	    public override void GenerateSprite(Node node)
        {
            // The sheet has four frames in one row, and the facing direction selects the frame.
            SpriteT sprite = new SpriteT(texture, 4, 1);
            sprite.X = pos.X;
            sprite.Y = pos.Y;
            sprite.setTile(facingDir, 0);

            node.AddChild(sprite);
        }
		
		public override void Draw(){
		}
		
		internal override bool isBlocking(int moveType, int minionType)
        {
            // Only ice cube minions are blocked; every other minion type can enter.
            if (minionType == Common.MINION_ICECUBE)
                return true;
            return false;
        }

        internal override void reset()
        {
        }
		
        protected override void NotifyUse()
        {
        }
    }
}
