/*
 * Shared state and movement for ice blocks pushed around the puzzle grid. setDest gives a
 * direction and destination tile. Update then slides pos between the two tiles using
 * MainGame.TurnState.TurnTime, with an arc for hopping moves. When the turn is over it makes the
 * destination the current tile and starts sinking if that tile is water. ProcessPotentialMove
 * counts penguin pushes per direction, and pushes from two different directions crush the block.
 * Subclasses supply the sprites, reflection, shadow and crush sound.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using RalveBex.Framework;
using RalveBex.Framework.UI;
using RalveBex.Game.Puzzle.Creatures;
using RalveBex.Game;

namespace RalveBex.Game.Puzzle.Objects
{
    public abstract class IceCubeGeneric : Minion, GameObj, IHasY
    {
		
        /// <summary>
        /// A direction of -1 or below means the block is not moving.
        /// </summary>
        protected int dir = -1;//stand still
        protected Vector2 pos;
		
        protected bool sink = false;
        protected bool sunk = false;
        protected bool endSplash = false;

        protected bool crushed = false;
        protected bool endCrushAnim =false;

        // ignore hc for destTile if coming from this dir, could be diff sizes if T junc
        protected Dictionary<int, int> hitCount;
		
        protected int mvType = Common.MOVE_WALK;
        public Texture2D texture;

        // dest vars conform themselves to their dest
        // for updating ice cases...
        protected Tile destTile;
        protected Tile curTile;
		
        public IceCubeGeneric(Tile tile)
        {
            hitCount = new Dictionary<int,int>();

            hitCount.Add( Common.UP, 0 );
            hitCount.Add( Common.DOWN, 0 );
            hitCount.Add( Common.LEFT, 0 );
            hitCount.Add( Common.RIGHT, 0 );

            curTile = tile;
            pos = new Vector2 (tile.getPos().X, tile.getPos().Y);
        }

        public abstract void ProcessTurnOver();

        /// <summary>
        /// A push increments its own direction's count; if any other direction already has a push,
        /// the block is crushed. Two pushes from the same direction never crush it, and other
        /// minions change nothing.
        /// </summary>
        public void ProcessPotentialMove(int dir, Minion m) {
            if (m is Penguin) {
                hitCount[dir] = hitCount[dir]+1;//signal

                for (int i = 0; i < 4; i++)
                {
                    if (i == dir)
                        continue;
                    else
                    {
                        if (hitCount[i] >0)
                            crush();
                    }
                }
            } else {
                // puzzle items don't change anything
            }
        }

        public Tile getEndofTurnTile()
        {
            if (destTile != null)
            {
                return destTile;
            }
            return curTile;
        }

        public virtual void Update( float dt )
        {
            //update HCS
            //reset hitcounter if new turn.
            if (!MainGame.TurnState.isTurnOver())
            {
                for( int i = 0; i < 4; i++ ) {
                    hitCount[i] = 0;
                }
            }

            // Crushed blocks stop moving, and a block with no direction has nothing to update.
            if (crushed)
                return;
            if (dir <=-1)
                return ;
            if (MainGame.TurnState.isTurnOver())
            {
                // At turn end the move is committed: the destination becomes current and the
                // direction is cleared.
                if (destTile != null)
                {
                    dir = -1;
                    curTile = destTile;
                    destTile = null;
                }
                
                // Landing on water starts sinking, plays the plunge sound and calls fillIce on the
                // tile.
                if (curTile.getTileType() == Tile.TILE_T_WATER)
                {
                    sink = true;
                    SoundManager.PlaySound( "sound.plunge", true );
                    curTile.fillIce();
                }
            }
            // After a commit, or with no destination, pos is left where it is.
            if (dir == -1 || destTile == null)
                return;
            if( getMoveType () == Common.MOVE_HOP ) {
                // t runs from -1 to 1 as TurnTime goes 0 to 1, so h = 60 * (1 - t*t) is 0 at both
                // ends and 60 at the midpoint. For example, TurnTime 0.25 gives t -0.5 and h 45,
                // added to Y.
                float bh = 60.0f;
                float t = MainGame.TurnState.TurnTime * 2.0f-1.0f;

                float h = t*t;

                h = bh*(1.0f-h);

                pos.X = (int) ((curTile.getPos().X) + (destTile.getPos().X - curTile.getPos().X) * MainGame.TurnState.TurnTime);
                pos.Y = (int) ((curTile.getPos().Y +h) + (destTile.getPos().Y - curTile.getPos().Y) * MainGame.TurnState.TurnTime);
            } else {
                // Straight-line interpolation truncated to whole units; from X 100 to 180 at
                // TurnTime 0.5 gives 140.
                pos.X = (int) ((curTile.getPos().X) + (destTile.getPos().X - curTile.getPos().X) * MainGame.TurnState.TurnTime);
                pos.Y = (int) ((curTile.getPos().Y) + (destTile.getPos().Y - curTile.getPos().Y) * MainGame.TurnState.TurnTime);
            }
        }

        public void DrawReflection()
        {}

        /// <summary>
        /// Checks the destination tile if one is set, otherwise the current one; on water it calls
        /// fillIce on curTile.
        /// </summary>
        public void PerformSinkCheck()
        {
            Tile t = curTile;
            if (destTile != null)
            {
                t = destTile;
            } 
            if (t.getTileType() == Tile.TILE_T_WATER)
            {
                curTile.fillIce ();
            }
        }

        public Tile GetTile()
        {
            return curTile;
        }

        public Tile GetDestTile()
        {
            return destTile;
        }

        //default movement (basic)
        public int getMoveType()
        {
            return mvType;
        }

        public int getDirection()
        {
            return dir;
        }

        /// <summary>
        /// Crushed or sunk blocks report -1 and a sinking block reports 800; sunk is tested first,
        /// so a block both sinking and sunk reports -1.
        /// </summary>
        public float getY()
        {
            if (crushed)
                return -1.0f;
            if (sunk)
                return -1.0f;
            if (sink)
                return 800.0f;
            return pos.Y;
        }

        /// <summary>
        /// Ignored once the block is sinking or crushed; a null destination leaves both direction
        /// and destination unchanged.
        /// </summary>
        internal virtual void setDest(int dir, Tile destTile)
        {
            if (sink || crushed) return;
            if (destTile != null)
            {
                this.dir = dir;
                this.destTile = destTile;
            }
        }

        /// <summary>
        /// Returns false when the block already moves in the ignored direction; otherwise any set
        /// direction counts, even with no destination tile.
        /// </summary>
        internal bool hasDest(int ignoreFrom)
        {
            if (ignoreFrom == dir)
            {
                    return false;
            }
            return (dir > -1);//if dest is set, then a destination tile is set, thus we don' care if destTile is valid
        }

        /// <summary>
        /// Clears only the direction; destTile is left as it was.
        /// </summary>
        internal void reset()
        {
            dir = -1;
        }

        /// <summary>
        /// Sinking or sunk blocks cannot be crushed, and the sound plays only on the change from
        /// intact to crushed.
        /// </summary>
        internal void crush() {
            if( !sink && !sunk ) {
                if( !crushed ) {
                    crushSound();
                }
                crushed = true;
            }
        }

        internal bool isCrushed() {
            return crushed;
        }

        /// <summary>
        /// Returns the sink flag, which is true from the start of sinking onward.
        /// </summary>
        internal bool isSunk() {
            return sink;
        }

        /// <summary>
        /// Sets the destination without changing the direction, unlike setDest.
        /// </summary>
        public void setDestTile(Tile dest){
            destTile = dest;
        }

        public bool pleaseRemoveMe() {
            return false;
        }

        public int GetMinionType() {
		    return Common.MINION_ICECUBE;
	    }

        public abstract void removeReflection(Node node);
        public abstract void addReflection(Node node);

        public abstract void removeShadow(Node node);
        public abstract void addShadow(Node node);

        public abstract void removeSprite(Node node);
        public abstract void addSprite(Node node);
        public abstract void crushSound();

		public abstract bool setMoveType (int moveType, int dir, int expiry);
    }

}
