/*
 * Moves a shark one water tile per turn across a grid of Tile objects, turning or reversing when
 * the way ahead is blocked, and drives swim, attack and eat animations on one AnimSprite. Update
 * runs every frame. During a turn it slides the sprite from curTile toward destTile by
 * TurnState.TurnTime. When the turn is over it snaps the sprite to destTile and calls
 * processNextTile to choose the next step. prepareAttack, attack and stayPut set flags that hold
 * the shark in place; Update clears them and restores the swim animation once the turn ends. The
 * sprite is attached to a Node supplied by the caller, and the reflection and shadow hooks do
 * nothing.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using RalveBex.Framework.UI;
using RalveBex.Framework;
using RalveBex.Game.Puzzle.Objects;
namespace RalveBex.Game.Puzzle.Creatures
{
    public class Shark : Minion, GameObj, IHasY
    {
        /// <summary>
        /// Every vertical placement adds WIDTH - HEIGHT to the tile Y, which is 79 - 67 = 12
        /// pixels.
        /// </summary>
        public const int WIDTH = 79;
        public const int HEIGHT = 67;
        /// <summary>
        /// These are the horizontal sprite offsets for each state, which curOffsetX switches
        /// between: swim 10, horizontal attack -8, vertical attack -4 and eating 0.
        /// </summary>
        public const int REG_OFFSETX = 10;
        public const int ATTACK_OFFSETX = -8;
        public const int ATTACK_UP_OFFSETX = -4;
        public const int EAT_OFFSETX = 0;
        
        /// <summary>
        /// curTile is the tile the shark occupies. destTile is the water tile it is heading for, or
        /// null when it is not moving this turn. curTile stays null until the first processNextTile
        /// promotes destTile.
        /// </summary>
        Tile curTile;
        Tile destTile;
        int dir; //with each step down one dir until roll back.
        AnimSprite sprite;

        public int GetMinionType()
        {
            return Common.MINION_SHARK;
        }

        /// <summary>
        /// Holds the highest eat-animation frame seen so far; Update uses it to detect when the eat
        /// cycle wraps back to frame 0.
        /// </summary>
        int maxFrame = 0;
        public int curOffsetX = REG_OFFSETX; // for adjustment of sprite, otherwise, stop moving until end of turn
        /// <summary>
        /// attacking is cleared when the turn ends. stay and eating also suppress the per-frame
        /// slide, and they are cleared at turn end too.
        /// </summary>
        bool attacking = false;
        bool eating = false;
        bool stay = false;
        int mvType = Common.MOVE_WALK;

        /// <summary>
        /// destTile starts as the spawn tile and curTile as null, so the first turn-over Update
        /// snaps to parentTile and processNextTile then makes it curTile. The swim anims index an
        /// 8-frame sheet with two frames per direction; the attack anims index a 4-frame sheet with
        /// one frame each.
        /// </summary>
        public Shark(Tile parentTile, int dir)
        {
            sprite = new AnimSprite("Minions.Shark.SwimAnim", 8);
            sprite.initAnim("Minions.Shark.SwimAnim", 8, 0.1f);
            sprite.addAnim("Walk.Up", new int[]{0, 1});
            sprite.addAnim("Walk.Right", new int[]{2, 3});
            sprite.addAnim("Walk.Down", new int[]{4, 5});
            sprite.addAnim("Walk.Left", new int[]{6, 7});

            sprite.addAnim("Eat", new int[]{0,1,2});
            sprite.addAnim("Attack.Left", new int[]{3});
            sprite.addAnim("Attack.Right", new int[]{1});
            sprite.addAnim("Attack.Down", new int[]{2});
            sprite.addAnim("Attack.Up", new int[]{0});

            sprite.X = parentTile.getPos().X + curOffsetX;
            sprite.Y = parentTile.getPos().Y + WIDTH - HEIGHT;
            //We set going towards direction, but current location is at parentTile
            destTile = parentTile;
            this.dir = dir;
            setDirAnim();
        }

        public void ProcessTurnOver()
        {

        }
        
        public void ProcessPotentialMove (int dir, Minion m){
		}

        /// <summary>
        /// Picks the next step at a turn boundary. The previous destTile becomes curTile, and the
        /// tile in dir is kept only if it is water.
        /// </summary>
        private void processNextTile()
        {
            if(destTile != null){
				curTile = destTile;
			}
            destTile = curTile.getTile(dir);
			//if can't get to destTile, move in next direction
            if(destTile != null && destTile.getTileType() != Tile.TILE_T_WATER){
				destTile = null;
			}
            if(destTile == null)
            {
                // Counts the water tiles around curTile. Indices dir+3 to dir+6 mod 4 visit each
                // direction once, starting at dir-1 and ending at the reverse direction. The
                // forward tile is already known not to be water at this point.
                int dirFailCount = 0;
                for (int i = 3; i < 7; i++)
                {
                    Tile tempTile = curTile.getTile((dir + i) % 4);
                    if(tempTile != null && tempTile.getTileType() == Tile.TILE_T_WATER)
                    {
                        dirFailCount++;
                    }
                }
                // When exactly two neighbours are water, the first one in that order is taken. For
                // dir 1 with water at 0 and 3, the loop checks 0 first and turns to 0.
                if(dirFailCount == 2)
                {
                    for (int i = 3; i < 7; i++)
                    {
                        Tile tempTile = curTile.getTile((dir + i) % 4);
                        if (tempTile != null && tempTile.getTileType() == Tile.TILE_T_WATER)
                        {
                            dir = (dir + i) % 4;
                            break;
                        }
                    }
                }
                else //look at the next side to see if water is available and turn that direction, otherwise roll back
                {
					// Otherwise only dir+1 mod 4 is tried, and if that fails the shark reverses:
					// dir 3 becomes 5 and wraps to 1.
					int newDir = -1;
					Tile tempTile = curTile.getTile ((dir+1)%4);
					if (tempTile != null && tempTile.getTileType () == Tile.TILE_T_WATER) {
						newDir = (dir+1)%4;
					}
					if (newDir == -1) {
						dir += 2;
						if (dir > 3) {
							dir -= 4;
						}
					} else {
						dir = newDir;
					}
                }

                //recalculate the new destTile and animation
                destTile = curTile.getTile(dir);
                // The animation follows the new dir even when the new destTile turns out to be
                // blocked.
                setDirAnim();
            }
            // The tile turned to may still be land or missing. destTile then stays null, and
            // Update holds the shark on curTile for the turn.
            if(destTile != null && destTile.getTileType() != Tile.TILE_T_WATER){
				destTile = null;
			}
        }

        /// <summary>
        /// Returns where the shark will be after this turn: destTile if it is moving, otherwise
        /// curTile.
        /// </summary>
        public Tile getEndofTurnTile()
        {
            if (destTile != null)
            {
                return destTile;
            }
            return curTile;
		}
        
		//This method is used to set a direction animation.
		//It resets the sprite's uv, and resets direction if the shark has to change direction before attacking.
        private void setDirAnim()
        {
            curOffsetX = REG_OFFSETX;
			// The swim sheet is reloaded before setAnim because the attack and eat states swap in
			// sheets with fewer frames.
			sprite.setAnimImg ("Minions.Shark.SwimAnim", 8, false);
            switch (dir)
            {
                case Common.LEFT:
                    sprite.setAnim("Walk.Left");
                    break;
                case Common.UP:
                    sprite.setAnim("Walk.Up");
                    break;
                case Common.DOWN:
                    sprite.setAnim("Walk.Down");
                    break;
                case Common.RIGHT:
                    sprite.setAnim("Walk.Right");
                    break;
            }
        }

        private void setAttackAnim()
        {
			// Vertical attacks shift the sprite to X offset -4 from the tile, horizontal attacks
			// to -8.
			if(dir == Common.UP || dir == Common.DOWN){
				curOffsetX = ATTACK_UP_OFFSETX;
			} else {
				curOffsetX = ATTACK_OFFSETX;
			}
			sprite.setAnimImg ("Minions.Shark.SwimAttackAnim", 4, false);
            switch (dir)
            {
                case Common.LEFT:
                    sprite.setAnim("Attack.Left");
                    break;
                case Common.UP:
                    sprite.setAnim("Attack.Up");
                    break;
                case Common.DOWN:
                    sprite.setAnim("Attack.Down");
                    break;
                case Common.RIGHT:
                    sprite.setAnim("Attack.Right");
                    break;
            }
        }

        public void Update(float dt)
        {
            sprite.UpdateAnim(dt);
            
			//This is a tricky situation, is the end of the turn, but we are still in the middle of a tile
			if ((MainGame.TurnState.isTurnOver() || curTile==null || destTile==null) ) {
				
				// At turn end, any leftover attack, stay or eat state is dropped and the swim
				// animation and offset are restored before the next move is chosen.
				if ( MainGame.TurnState.isTurnOver()) {
					if (attacking) {
						attacking = false;
						setDirAnim();
					}
					if (stay || eating) {
						stay = false;
						eating = false;
						setDirAnim();
					}
				}
				// The sprite is snapped to destTile before processNextTile, so it sits exactly on
				// the tile that is about to become curTile.
				if(!stay && !eating){		
					if (curTile != null && destTile != null) {
						sprite.X = destTile.getPos().X+curOffsetX;
						sprite.Y = destTile.getPos().Y + WIDTH - HEIGHT;
					}
					if (MainGame.TurnState.isTurnOver())
						processNextTile();

				}
			} else if(!stay && !eating){
				// The mid-turn slide computes X = cur + offset + (dest - cur) * TurnTime. With cur
				// X 100, dest X 179, offset 10 and TurnTime 0.5 this gives 149.5, cast to 149. For
				// Y, the interpolated value is cast before the 12-pixel lift is added.
				sprite.X = (int)(curTile.getPos().X + curOffsetX + (destTile.getPos().X - curTile.getPos().X)*MainGame.TurnState.TurnTime);
				sprite.Y = (int)(curTile.getPos().Y + (destTile.getPos().Y - curTile.getPos().Y)*MainGame.TurnState.TurnTime) + (WIDTH - HEIGHT);
			}

			// A shark with no destination during a turn is pinned to curTile. This covers stayPut,
			// attack and a blocked step.
			if (!MainGame.TurnState.isTurnOver()&& destTile == null){
				sprite.X = curTile.getPos().X+curOffsetX;
				sprite.Y = curTile.getPos().Y + WIDTH - HEIGHT;
			}

			//This figures out when to start the sharks next move based on the attack animation frames.
			if(eating){
				// The eat cycle ends when the frame wraps to 0 after frame 2 was seen. The sprite
				// then returns to the swim sheet at the 0.1 frame time the constructor used.
				if(sprite.getFrameNum() == 0){
					if(maxFrame == 2){
						setDirAnim ();
						sprite.setAnimTimer (0.1f);
						maxFrame = 0;
					}
				}else {
					maxFrame = sprite.getFrameNum();
				}
			}
        }
        
        //This is essentially taken care of by the parent TileRenderer.
        public void Draw()
        {

        }

        public void DrawReflection()
        {

        }

        public void removeReflection(Node node)
        {
            
        }

        public void addReflection(Node node)
        {
            
        }

        public void removeShadow(Node node)
        {
            
        }

        public void addShadow(Node node)
        {
            
        }

        public void removeSprite(Node node)
        {
			// Passes false to RemoveChild, so the same sprite can be attached again through
			// addSprite.
			node.RemoveChild(sprite, false);
        }

        public void addSprite(Node node)
        {
            node.AddChild(sprite);
        }

        public Tile GetTile()
        {
            return curTile;
        }

        public Tile GetDestTile()
        {
            return destTile;
        }

        public int getMoveType(){
			return mvType;
		}
		
		public int getDirection(){
			return dir;
		}

		/// <summary>
		/// A shark standing still turns to face against penDir: penDir 3 gives 5, which wraps to 1.
		/// A moving shark keeps its dir.
		/// </summary>
		internal void prepareAttack (int penDir)
		{
			if(destTile == null){
				dir = penDir+2;
				if(dir > 3){
					dir -= 4;
				}
				
			}
			attacking = true;
			setAttackAnim();
		}
		
		/// <summary>
		/// Switches to the 3-frame eat sheet at a slower 0.2 frame time and snaps X (but not Y) to
		/// curTile. Clearing destTile makes Update keep the shark in place until the eat cycle or
		/// the turn ends.
		/// </summary>
		internal void attack ()
		{
			curOffsetX = EAT_OFFSETX;
			eating = true;
			sprite.setAnimTimer(0.2f);
			sprite.setAnimImg("Minions.Shark.EatAnim",3, false);
			sprite.setAnim("Eat");
			sprite.X = curTile.getPos().X + curOffsetX;
			destTile = null;
		}

		/// <summary>
		/// Keeps the shark on curTile for the rest of the turn; Update clears stay once the turn is
		/// over.
		/// </summary>
		internal void stayPut ()
		{
			stay = true;
			destTile = null;
		}

		/// <summary>
		/// Returns the sprite's Y in pixels, which includes the 12-pixel lift.
		/// </summary>
		public float getY ()
		{
			return sprite.Y;
		}
		
		public void setDestTile(Tile dest){
			destTile = dest;
		}

		/// <summary>
		/// Stores moveType and dir, ignores expiry and always returns true. The new dir is used at
		/// the next processNextTile, and the animation is not changed here.
		/// </summary>
		public bool setMoveType (int moveType, int dir, int expiry)
		{
			mvType = moveType;
			this.dir = dir;
			return true;
		}

		/// <summary>
		/// Returns false in every case.
		/// </summary>
		public bool pleaseRemoveMe ()
		{
			return false;
		}
    }
}
