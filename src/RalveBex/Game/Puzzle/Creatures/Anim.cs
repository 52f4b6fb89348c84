/*
 * An animated effect that sits on a tile as a Minion, playing its sprite animation once and then
 * asking to be removed. It never moves, blocks, reflects or casts a shadow. Update advances the
 * animation and sets the removal flag. The owner reads that flag through pleaseRemoveMe and
 * attaches or detaches the sprite with addSprite and removeSprite.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

using RalveBex.Game.Puzzle.Creatures;
using RalveBex.Framework;
using RalveBex.Framework.UI;
using PenguinPanic;
using RalveBex.Game.Puzzle.Objects;

namespace RalveBex.Game.Puzzle.Creatures
{
	public class Anim : Minion, GameObj, IHasY
    {
        int y;
        Tile aTile;
        AnimSprite sprite;
		/// <summary>
		/// Set once any frame other than 0 has been shown, so returning to frame 0 can be told
		/// apart from the starting frame 0.
		/// </summary>
		bool passedZero = false;
		
        bool added = false;
        bool del = false;
        
		public Anim(Tile aTile, AnimSprite sprite, int y)
		{
			this.sprite = sprite;
            this.aTile = aTile;
            this.y = y;
		}
        
        public int GetMinionType()
        {
            return Common.MINION_ANIM;
        }
        
		public void ProcessTurnOver()
		{
        }
        
		public void ProcessPotentialMove(int dir, Minion m)
		{
        }

		public Tile getEndofTurnTile()
		{
            return aTile;
        }

		/// <summary>
		/// For frames 0, 1, 2, 3, 0, del is set on the second 0, after exactly one cycle; an
		/// animation that never leaves frame 0 is never flagged.
		/// </summary>
		public void Update(float dt)
		{
            sprite.UpdateAnim(dt);
            if (sprite.getFrameNum() == 0)
            {
                if (passedZero)
                {
                    // Hack
                    del = true;
                }
            }
            else
            {
                passedZero = true;
            }
		}
		
		public void DrawReflection()
		{
            // Don't reflect
        }
        
		public void removeReflection(Node node)
		{
			// Don't reflect
		}
        
		public void addReflection(Node node)
		{
            // Don't reflect
        }
        
		public void removeShadow(Node node)
		{
            // Don't do Shadows
		}
        
        
		public void addShadow(Node node)
		{
            // Don't do Shadows
        }
        
		/// <summary>
		/// The added guard makes removal a no-op when the sprite was never attached or was already
		/// removed.
		/// </summary>
		public void removeSprite(Node node)
		{
			if (added)
			{
				node.RemoveChild(sprite, false);
				added = false;
			}
		}
        
		/// <summary>
		/// Once flagged for removal, the sprite is no longer attached.
		/// </summary>
		public void addSprite(Node node)
		{
            if (!del)
            {
                node.AddChild(sprite);
                added = true;
            }
        }
        
		public Tile GetTile()
		{
            return aTile;
        }
        
		public Tile GetDestTile()
		{
            return aTile;
        }
        
		public int getMoveType()
		{
            return Common.MOVE_NONE;
		}
        
		public int getDirection()
		{            
            return -1;
		}

		/// <summary>
		/// Depth value taken from the sprite's screen Y, not from the y given to the constructor.
		/// </summary>
		public float getY()
		{
			return sprite.Y;
		}

		/// <summary>
		/// Both GetTile and GetDestTile return this same field, so changing it moves the effect for
		/// both.
		/// </summary>
		public void setDestTile(Tile dest)
		{
            aTile = dest;
		}
        
        public bool setMoveType(int moveType, int dir, int expiry)
        {   
            // Does nothing
            return false;
}
        
        /// <summary>
        /// Becomes true after one full animation cycle; see Update.
        /// </summary>
        public bool pleaseRemoveMe()
        {
            return del;
        }
	}
}
