/*
 * Makes a minion that lands on this tile hop up to two tiles along its heading, and bounces it the
 * other way if it used the trampette during the previous turn. processMinionMove works out the hop
 * direction, asks getTargetTile for the landing tile and records the minion in curMins. Update
 * moves that record into prevMins on the first frame after a turn ends. Both processMinionMove and
 * getTargetTile check prevMins, so the direction given to the minion and the tile it lands on
 * always agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;

using RalveBex.Game.Puzzle;
using RalveBex.Game.Puzzle.Creatures;
using RalveBex.Framework;

namespace RalveBex.Game.Puzzle.Objects.Arrows
{
    public class CircusTrampette : Arrow
    {
		/// <summary>
		/// Stores the construction direction; nothing in this class reads it again.
		/// </summary>
		int originalDir;
        Rectangle arrowSrcRect;
        int OFFSET_X = 5;
        int OFFSET_Y = 5;

        /// <summary>
        /// prevMins holds the minions that hopped during the previous turn and curMins those that
        /// hop during this one; Update rotates curMins into prevMins at each turn boundary.
        /// </summary>
        private List<Minion> prevMins = new List<Minion>();
        private List<Minion> curMins = new List<Minion>();
        /// <summary>
        /// Set while the turn-over state holds, so the list rotation runs exactly once, on the
        /// first update after the turn ends.
        /// </summary>
        Boolean pleaseDelete = false;
		
        public CircusTrampette(Node node, Tile parent, int dir)
            : base(node, parent, dir, ARROW_TRAMPETTE)
        {
            this.originalDir = dir;
            
            textureName = "Arrows.Trampette";

            arrowSrcRect = new Rectangle(0, 0, ResourceManager.getTexture("Arrows.Trampette").Width, ResourceManager.getTexture("Arrows.Trampette").Height);
            xTiles = 1;
            angle = 0.0f;
            // The pivot is the horizontal centre and one third down the texture, and pos adds that
            // pivot to the tile's corner.
            origin = new Vector2(arrowSrcRect.Width / 2, arrowSrcRect.Height / 3);
            pos = new Vector2(parentTile.getPos().X + origin.X, parentTile.getPos().Y + origin.Y);
			
			createSprite();
			// Nudges the sprite 5 pixels right and down after createSprite has placed it.
			sprite.X += OFFSET_X;
			sprite.Y += OFFSET_Y;
        }
		
	    /// <summary>
	    /// Does nothing; this arrow acts only through processMinionMove.
	    /// </summary>
	    public override void processPotentialMove(int dir, Minion m){}
		
		public override void Update(float dt, bool isSetupPhase)
		{
            if (MainGame.TurnState.isTurnOver())
            {
                pleaseDelete = true;

            }
            else
            {
                // Copying curMins into prevMins and then clearing curMins means a minion stays in
                // prevMins for exactly one turn unless it hops again.
                if (pleaseDelete == true)
                {
                    prevMins.Clear();
                    foreach (Minion tempMin in curMins)
                    {
                        prevMins.Add(tempMin);
                    }
                    curMins.Clear();

                    pleaseDelete = false;
                }
            }
		}

	    public override void processMinionMove(Minion min)
        {
            int dir = min.getDirection();

            // A minion that hopped here last turn has its direction turned by two steps, wrapped
            // into 0–3; for example 3 + 2 = 5 wraps to 1.
            if (prevMins.Contains(min))
            {
				int tempDir = min.getDirection() + 2;
                if (tempDir >= 4)
                    tempDir = tempDir - 4;
				
                dir = tempDir;
            }

            // getTargetTile repeats the prevMins check, so the landing tile follows the same
            // direction passed to setMoveType.
            min.setDestTile(getTargetTile(min));
            min.setMoveType(Common.MOVE_HOP, dir, 1);
            {
                // Recording the minion here makes its next visit bounce the other way.
                curMins.Add(min);
            }


            SoundManager.PlaySound("sound.arrow.trampette");
        }

        /// <summary>
        /// Tries the tile two steps away first. If that tile is missing or blocks a hop, it falls
        /// back to the adjacent tile, and if the adjacent tile blocks, it returns the trampette's
        /// own tile. When there is no adjacent tile at all it returns null.
        /// </summary>
        public Tile getTargetTile(Minion min)
        {
            int dir = 0;
            Tile newTile, endTile;

            if (!prevMins.Contains(min))
            {
                dir = min.getDirection();
                newTile = parentTile.getTile(min.getDirection());
                if (newTile != null)
                {
                    endTile = newTile.getTile(min.getDirection());
                    if (endTile != null && !endTile.isBlocking(Common.MOVE_HOP, min.GetMinionType()))
                    {
                        return endTile;
                    }
                    else
                    {
                        if (newTile.isBlocking(Common.MOVE_HOP, min.GetMinionType()))
                            return parentTile;
                        else
                            return newTile;
                    }
                }
                else
                    return newTile;
            }
            else
            {
                dir = min.getDirection();
                newTile = parentTile.getTile(min.getDirection());

                // This branch matches the first one except that it uses the direction turned by
                // two steps with wrap-around, the same rule used in processMinionMove.
                int tempDir = min.getDirection() + 2;
                if (tempDir >= 4)
                    tempDir = tempDir - 4;

                dir = tempDir;
                newTile = parentTile.getTile(tempDir);

                if (newTile != null)
                {
                    endTile = newTile.getTile(tempDir);

                    if (endTile != null && !endTile.isBlocking(Common.MOVE_HOP, min.GetMinionType()))
                        return endTile;
                    else
                    {
                        if (newTile.isBlocking(Common.MOVE_HOP, min.GetMinionType()))
                            return parentTile;
                        else
                            return newTile;
                    }
                }
                else
                    return newTile;
            }
        }
		
        public override void GenerateSprite(Node node)
        {
        }

        internal override void reset() { }
        protected override void NotifyUse() { }
        
        internal override void rotateOnce() { }
    }
}
