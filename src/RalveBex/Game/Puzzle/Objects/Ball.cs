/*
 * Simulates a ball that rolls from tile to tile each turn with a direction-matched roll animation.
 * It hops when standing on a trampette, and when it reaches water it sinks and fills that tile
 * with ice. It can also burst. setDest chooses the roll animation and ProcessTurnOver commits
 * destTile as curTile. Update, run every frame, places the sprites, hands the ball to a trampette
 * at turn end and advances the splash and burst animations. addSprite/removeSprite and
 * addShadow/removeShadow attach and detach whichever sprites match the crushed, sink, sunk and
 * endSplash flags.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;

using PenguinPanic;
using RalveBex.Game.Puzzle;
using RalveBex.Framework;
using RalveBex.Game.Puzzle.Objects.Arrows;

namespace RalveBex.Game.Puzzle.Objects
{
    public class Ball : IceCubeGeneric
    {
        /// <summary>
        /// The starting values are replaced in the constructor by offsets that centre the sprite on
        /// its tile.
        /// </summary>
        public int OFFSETX = 5;
        public int OFFSETY = 5;
        public int OFFSETBOBY = 35;

        private int shadowWidth;
        private int shadowHeight;
        private int shadowWidthOffset;
        /// <summary>
        /// Remember exactly which sprites addSprite attached, so removeSprite detaches only those
        /// and then clears them.
        /// </summary>
        private SpriteT curSprite1;
        private AnimSprite curSprite2;

        private AnimSprite sprite;
        private Sprite shadowSprite;
        private Sprite sunkSprite;
        private Sprite sunkToAdd = null;
        private AnimSprite splashImg;
        private AnimSprite crushImg;


        /// <summary>
        /// Keeps removeShadow from detaching a shadow that addShadow never attached.
        /// </summary>
        private bool shadAdded = false;

        public Ball(Tile parentTile)
            : base(parentTile)
        {
            this.curTile = parentTile;
            this.pos = new Vector2(parentTile.getPos().X, parentTile.getPos().Y);
            
            texture = ResourceManager.getTexture("Tiles.Objs.Ball");
            sprite = new AnimSprite("Tiles.Objs.Ball", 15, 1);

            sprite.initAnim("Tiles.Objs.Ball", 15, 1.0f / 10.0f);
            // The sheet has 15 frames. Frames 1–7 form the horizontal roll and 8–14 the vertical
            // roll; left and down play those frames in reverse, and each sequence starts on frame
            // 0.
            sprite.addAnim("Roll.Left", new int[] { 0, 7, 6, 5, 4, 3, 2, 1 }, 0);
            sprite.addAnim("Roll.Right", new int[] { 0, 1, 2, 3, 4, 5, 6, 7 }, 0);
            sprite.addAnim("Roll.Up", new int[] { 0, 8, 9, 10, 11, 12, 13, 14 }, 0);
            sprite.addAnim("Roll.Down", new int[] { 0, 14, 13, 12, 11, 10, 9, 8 }, 0);


            // Centres the sprite on the tile; for example, a 60-pixel sprite on an 80-pixel tile
            // gives an offset of 10.
            OFFSETX = (Tile.TILE_WIDTH - sprite.getWidth()) / 2;
            OFFSETY = (Tile.TILE_HEIGHT - sprite.getHeight()) / 2;

            sprite.X = parentTile.getPos().X + OFFSETX;
            sprite.Y = parentTile.getPos().Y + OFFSETY;

            float shadowScale = 0.9f;
            shadowWidth = (int)(ResourceManager.getTexture("Tiles.Objs.Shadow").Width * shadowScale);
            // The shadow height is half the scaled texture height minus 5, truncated; a 40-pixel
            // texture gives 40 × 0.9 / 2 − 5 = 13, so the shadow is drawn 13 pixels above the
            // ball's top edge.
            shadowHeight = (int)(ResourceManager.getTexture("Tiles.Objs.Shadow").Height * shadowScale / 2 - 5);

            // Centres the shadow under the ball; a 60-pixel ball and a 54-pixel shadow give 30 −
            // 27 = 3.
            shadowWidthOffset = sprite.getWidth() / 2 - shadowWidth / 2;

            shadowSprite = new Sprite("Tiles.Objs.Shadow");
            shadowSprite.Scale = new Vector2(shadowScale, shadowScale);

            shadowSprite.X = parentTile.getPos().X + shadowWidthOffset;
            shadowSprite.Y = parentTile.getPos().Y + OFFSETY - shadowHeight;

            sunkSprite = new Sprite("Tiles.Objs.Ball.Sunk");
            sunkSprite.Scale = new Vector2(0.85f, 0.85f);

            splashImg = new AnimSprite("Tiles.Objs.Ice.Splash", 8);
            // The splash runs 8 frames at 1/7 s each, and the burst below runs 5 frames at 1/10 s.
            splashImg.initAnim("Tiles.Objs.Ice.Splash", 8, 1.0f / 7.0f);
            splashImg.addAnim("Splash", new int[] { 0, 1, 2, 3, 4, 5, 6, 7 });
            splashImg.setAnim("Splash");

            crushImg = new AnimSprite("Tiles.Objs.Ball.Burst", 5);
            crushImg.initAnim("Tiles.Objs.Ball.Burst", 5, 1.0f / 10.0f);
            crushImg.addAnim("Crush", new int[] { 0, 1, 2, 3, 4 });
            crushImg.setAnim("Crush");
            
        }
		
		public SpriteT getSprite()
		{
			return sprite;
		}
		
		/// <summary>
		/// Returns the pending destination if the ball has one, otherwise the tile it stands on.
		/// </summary>
		public Tile getEndofTurnTile()
		{
			if (destTile != null)
			{
				return destTile;
			}
			return curTile;
		}
		
		/// <summary>
		/// Commits the move. Landing on a water tile starts sinking and fills that tile with ice.
		/// </summary>
		public override void ProcessTurnOver()
		{
		    if (destTile != null)
		    {
		        curTile = destTile;
                if (curTile.getTileType() == Tile.TILE_T_WATER)
                {
                    sink = true;
                    curTile.fillIce();
                }
		    }
		    
		}

        public override void Update(float dt)
        {
            // When the ball stands on a trampette it switches to a hop. A missing destination is
            // set to the current tile, so destTile is non-null and the roll animation keeps
            // advancing below.
            if (curTile.getObj() != null && curTile.getObj().getType() == TileObj.ARROW && ((Arrow)curTile.getObj()).getArrowType() == Arrow.ARROW_TRAMPETTE)
            {
                mvType = Common.MOVE_HOP;
                if (destTile == null)
                    destTile = curTile;
            }

            // Saves the direction from before base.Update, so the trampette below gets that value
            // even if the base update changes dir.
            int tempDir = dir;
            if(MainGame.TurnState.isTurnOver())
                this.mvType = Common.MOVE_WALK;

            base.Update(dt);

			if (MainGame.TurnState.isTurnOver())
			{
				// Snaps the ball to its tile's integer position once the turn is over.
				pos.X = (int)(curTile.getPos().X);
				pos.Y = (int)(curTile.getPos().Y);
			}

			if (MainGame.TurnState.isTurnOver())
			{
                if ( curTile != null && curTile.containsObj() && curTile.getObj().getType() == TileObj.ARROW)
				{
                    this.dir = tempDir;
					Arrow arrow = (Arrow) curTile.getObj();
                    if (arrow.getArrowType() == Arrow.ARROW_TRAMPETTE) {
						// Passes the ball to the trampette as a minion; the trampette sets its
						// destination and move type through this class's setMoveType override.
						arrow.processMinionMove(this);
					}
				}
			}

            // The roll animation advances only while a destination exists; otherwise the sprite
            // rests on frame (0, 0).
            if (destTile != null)
            {
                sprite.UpdateAnim(dt);
            }
            else
            {
                sprite.setTile(0, 0);
            }

            // Centres the splash on the point 39 pixels right and 39 pixels down from the ball's
            // position.
            splashImg.X = (int)(pos.X) + 39 - splashImg.getWidth() / 2;
            splashImg.Y = (int)(pos.Y) + 39 - splashImg.getHeight() / 2;

            if (crushed)
            {
                if (!endCrushAnim)
                {
                    crushImg.UpdateAnim(dt);

                    // Frame 4 is the last of the five burst frames, so the burst stops on it.
                    if (crushImg.getFrameNum() == 4)
                        endCrushAnim = true;
                }
            }

            if (!crushed)
            {
                if (!endSplash)
                {
                    // After the ball is marked sunk, the splash ending on frame 0 means the
                    // animation has wrapped around. At that point the ball is hidden and the sunk
                    // sprite is shown fully.
                    if (sunk && splashImg.getFrameNum() == 0)
                    {
                        endSplash = true;
                        sprite.Color.A = 0f;
                        sunkSprite.Color.A = 1f;
                    }
                }

                if (!endSplash)
                {
                    if (sink)
                    {
                        // Both sprites fade with turn progress; for example, TurnTime 0.25 gives
                        // alpha 0.75.
                        sprite.Color.A = 1f - MainGame.TurnState.TurnTime;
                        sunkSprite.Color.A = 1f - MainGame.TurnState.TurnTime;
                        // On splash frame 4 the ball counts as sunk and is snapped onto its tile.
                        if (!sunk && splashImg.getFrameNum() == 4)
                        {
                            sunk = true;
                            pos.X = (int)(curTile.getPos().X);
                            pos.Y = (int)(curTile.getPos().Y);
                            sprite.X = pos.X + OFFSETX;
                            sprite.Y = pos.Y + OFFSETY;
                        }
                        splashImg.UpdateAnim(dt);
                    }
                }
            }

            sprite.X = pos.X + OFFSETX;
            sprite.Y = pos.Y + OFFSETY;

            crushImg.X = pos.X + OFFSETX;
            crushImg.Y = pos.Y + OFFSETY;


            // While the ball moves, the shadow's Y is interpolated linearly between the two tiles.
            // For example, with tile Y values 100 and 180 and TurnTime 0.5 the shadow sits at 140
            // + OFFSETY − shadowHeight.
            if (destTile == null || MainGame.TurnState.isTurnOver())
            {
                shadowSprite.X = sprite.X + shadowWidthOffset;
                shadowSprite.Y = pos.Y + OFFSETY - shadowHeight;
            }
            else
            {
                shadowSprite.X = sprite.X + shadowWidthOffset;
                shadowSprite.Y = (int)(curTile.getPos().Y + (destTile.getPos().Y - curTile.getPos().Y) * MainGame.TurnState.TurnTime) + OFFSETY - shadowHeight;
            }

            if(endSplash || sink)
            {
                // Places the sunk sprite 5 pixels right and 10 pixels above the ball's offset
                // line.
                sunkSprite.X = pos.X + 5f;
                sunkSprite.Y = pos.Y + OFFSETY - 10f;
            }
         
        }

        public override void crushSound()
        {
            SoundManager.PlaySound("sound.balloon.pop", true);
        }


        public override void removeReflection(Node node)
        {
        }

        public override void addReflection(Node node)
        {
        }

        public override void removeShadow(Node node)
        {
            if (shadAdded)
            {
				node.RemoveChild(shadowSprite, false);
                shadAdded = false;
            }
        }

        public override void addShadow(Node node)
        {
            // No shadow is attached once the ball is burst, sinking or sunk.
            if (!crushed)
            {
                if (!sunk && !sink)
                {
					node.AddChild(shadowSprite);
                    shadAdded = true;
                }
            }
        }

        public override void removeSprite(Node node)
        {
            if (curSprite1 != null)
            {
				node.RemoveChild(curSprite1, false);
                curSprite1 = null;
            }
            if (curSprite2 != null)
            {
				node.RemoveChild(curSprite2, false);
                curSprite2 = null;
            }
            if (sunkToAdd != null)
            {
				node.RemoveChild(sunkToAdd, false);
                sunkToAdd = null;
            }
        }

        public override void addSprite(Node node)
        {
            // A burst ball shows only the burst sprite. Otherwise the ball shows while not sunk,
            // the splash shows while sinking before it ends, and the sunk sprite shows from the
            // start of sinking onward.
            if (crushed)
            {
                curSprite1 = crushImg;
            }
            else
            {
                if (!sunk)
                {
                    curSprite1 = sprite;
                }

                if (!endSplash)
                {
                    if (sink)
                    {
                        curSprite2 = splashImg;
                    }
                }

                if (endSplash || sink)
                {
                    sunkToAdd = sunkSprite;
                }
            }

            // Children are attached in order: sunk sprite first, then the ball or burst sprite,
            // then the splash.
            if (sunkToAdd != null)
            {
				node.AddChild(sunkToAdd);
            }
            if (curSprite1 != null)
            {
				node.AddChild(curSprite1);
            }
            if (curSprite2 != null)
            {
				node.AddChild(curSprite2);
            }
        }

        internal override void setDest(int dir, Tile destTile)
        {
            base.setDest(dir, destTile);

            // A sinking or burst ball, or one with no destination, keeps its current animation.
            // Otherwise the direction picks the roll sequence, each with a 1/16 s frame time, and
            // any other direction value changes nothing.
            if (!sink && !crushed)
            {
                if (destTile != null)
                {
                    switch (dir)
                    {
                        case Common.UP:
                            sprite.setAnim("Roll.Up");
                            sprite.setAnimTimer(1.0f / 16.0f);
                            break;
                        case Common.LEFT:
                            sprite.setAnim("Roll.Left");
                            sprite.setAnimTimer(1.0f / 16.0f);
                            break;
                        case Common.RIGHT:
                            sprite.setAnim("Roll.Right");
                            sprite.setAnimTimer(1.0f / 16.0f);
                            break;
                        case Common.DOWN:
                            sprite.setAnim("Roll.Down");
                            sprite.setAnimTimer(1.0f / 16.0f);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
		
		/// <summary>
		/// Stores only the move type and direction, ignores expiry and always returns true.
		/// </summary>
		public override bool setMoveType(int moveType, int dir, int expiry)
		{
			mvType = moveType;
			this.dir= dir;
			return true;
		}
    }
}
