/*
 * The concrete ice block, which draws the block, a faint reflection, a splash when it sinks, a
 * crush animation and a sunk overlay. Update first runs the base movement, then places every
 * sprite from pos. It advances the crush animation once crushed, or the splash while sinking. The
 * splash sets sunk at frame 4 and, once back on frame 0, sets endSplash, hiding the block and
 * showing the sunk sprite. addSprite and removeSprite attach and detach whichever sprites the
 * current flags call for. These must be called as a remove/add pair so their cached sprite
 * references match.
 */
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
    public class IceCube : IceCubeGeneric
    {
        public const int OFFSETX=5;
        public const int OFFSETY=5;
        /// <summary>
        /// curSprite1 and curSprite2 remember what addSprite attached, so removeSprite can detach
        /// the same sprites.
        /// </summary>
        PenguinPanic.SpriteT curSprite1;
        RalveBex.Framework.AnimSprite curSprite2;
        PenguinPanic.SpriteT sprite;
        PenguinPanic.SpriteT refSprite;
        RalveBex.Framework.AnimSprite splashImg;
        RalveBex.Framework.AnimSprite crushImg;
		PenguinPanic.Sprite sunkSprite;

        int ICE_CRUSH_OFF_X = 0;
        int ICE_CRUSH_OFF_Y = 0;

        int iceHeight = 0;

        public IceCube(Tile tile) : base(tile)
        {
            
            curTile = tile;
            pos = new Vector2 (tile.getPos().X, tile.getPos().Y);
            texture = ResourceManager.getTexture("Tiles.Objs.Ice");
            sprite = new PenguinPanic.SpriteT("Tiles.Objs.Ice",1,1);
            sprite.X = tile.getPos().X+OFFSETX;
            sprite.Y = tile.getPos().Y+OFFSETY;

            iceHeight = ResourceManager.getTexture("Tiles.Objs.Ice").Height;

            refSprite = new PenguinPanic.SpriteT("Tiles.Objs.Ice",1,1);
            refSprite.X = tile.getPos().X+OFFSETX;
            // The reflection is the block flipped vertically, placed one ice height below it at 20
            // percent opacity.
            refSprite.Y = tile.getPos().Y+OFFSETY-(iceHeight);
            refSprite.FlipV = true;
            refSprite.Color.A = 0.2f;


			splashImg = new AnimSprite( "Tiles.Objs.Ice.Splash",8 );
            // The splash has 8 frames at 1/7 second each; the crush below has 5 frames at 1/10
            // second.
            splashImg.initAnim( "Tiles.Objs.Ice.Splash", 8, 1.0f / 7.0f);
            splashImg.addAnim( "Splash", new int[]{0,1,2,3,4,5,6,7} );
            splashImg.setAnim("Splash");

			crushImg = new AnimSprite( "Tiles.Objs.Ice.Crush",5 );
            crushImg.initAnim( "Tiles.Objs.Ice.Crush", 5, 1.0f / 10.0f);
            crushImg.addAnim( "Crush", new int[]{0,1,2,3,4} );
            crushImg.setAnim("Crush");

			sunkSprite = new PenguinPanic.Sprite("Tiles.Objs.Ice.Sunk");
            sunkSprite.Scale = new Vector2( 0.8f, 0.8f );
        }

        public PenguinPanic.SpriteT getSprite()
        {
            return sprite;
        }

        /// <summary>
        /// The base class calls this only on the first crush, so the melt sound plays once.
        /// </summary>
        public override void crushSound() {
            SoundManager.PlaySound( "sound.arrow.melt", true );
        }

        public override void ProcessTurnOver() {
        // puzzle items don't have ai
        }

        /// <summary>
        /// Gives the tile the block will occupy after the turn: the destination if one is set, else
        /// the current tile.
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
        /// Holds the sunk sprite only while it is attached, so removeSprite knows to detach it.
        /// </summary>
        private PenguinPanic.Sprite sunkToAdd = null;

        public override void Update( float dt )
        {
            base.Update( dt );

            // Both animations are centred on the point 39 units right of and 39 units away from
            // pos in Y, using each image's own size.
            crushImg.X = (int) pos.X + ICE_CRUSH_OFF_X+39 - crushImg.getWidth() / 2;
            crushImg.Y = (int) pos.Y + ICE_CRUSH_OFF_Y+39 - crushImg.getHeight() / 2;

            splashImg.X = (int) pos.X+39 - splashImg.getWidth() / 2;
            splashImg.Y = (int) pos.Y + 39 - splashImg.getHeight() / 2;

            if( crushed ) {
                if( !endCrushAnim ) {
                    crushImg.UpdateAnim( dt );
                    // Reaching frame 4 stops further updates, so the crush stays on its last
                    // frame.
                    if( crushImg.getFrameNum() == 4) {
                        endCrushAnim = true;
                    }
                }
            } else {
                // This check runs before the splash is advanced, so it sees the frame left by the
                // previous update.
                if( sunk && splashImg.getFrameNum() == 0 ) {
                    endSplash = true;

                    sprite.Color.A = 0.0f;
                    sunkSprite.Color.A = 1.0f;
                }
                if( !endSplash ) {
                    if( sink ) {
                        // The block and overlay fade as the turn runs; for example at TurnTime
                        // 0.25 alpha is 0.75.
                        sprite.Color.A = 1.0f - MainGame.TurnState.TurnTime;
                        sunkSprite.Color.A = 1.0f - MainGame.TurnState.TurnTime;
                        if( !sunk && splashImg.getFrameNum() == 4 ) {
                            sunk = true;

                            // When the splash reaches frame 4, pos snaps to the current tile, cast
                            // to whole units.
                            pos.X = (int) curTile.getPos().X;
                            pos.Y = (int) curTile.getPos().Y;
                            sprite.X = pos.X + OFFSETX;
                            sprite.Y = pos.Y + OFFSETY;
                        }
                        splashImg.UpdateAnim( dt );
                    }
                }
            }

            // Sprites are always repositioned from pos, so movement from the base Update shows the
            // same frame.
            sprite.X = pos.X + OFFSETX;
            sprite.Y = pos.Y + OFFSETY;
            refSprite.X = pos.X + OFFSETX;
            refSprite.Y = pos.Y + OFFSETY - (iceHeight);
            
            if( endSplash || sink) {
                sunkSprite.X = pos.X + 12;
                sunkSprite.Y = pos.Y + 5;
            }
        }

        /// <summary>
        /// refAdded prevents removing a reflection that was never attached.
        /// </summary>
        public override void removeReflection(Node node) {
            if( refAdded ) {
                node.RemoveChild( refSprite, false );
                refAdded = false;
            }
        }

        public override void addReflection(Node node) {
            // Only an intact block that is not sinking or sunk gets a reflection.
            if( !crushed ) {
                if( !sunk && !sink ) {
                    node.AddChild( refSprite);
                    refAdded = true;
                }
            }
        }

        public override void removeShadow(Node node) {
        }

        public override void addShadow(Node node) {
        }

        private bool refAdded = false;

        /// <summary>
        /// curSprite2 and sunkToAdd are cleared so the next addSprite chooses again. curSprite1 is
        /// kept, and once sunk, addSprite reuses it: the block sprite, already made transparent.
        /// </summary>
        public override void removeSprite(Node node) {
            node.RemoveChild( curSprite1, false );
            if( curSprite2 != null ) {
                node.RemoveChild( curSprite2, false );
                curSprite2 = null;
            }
            if( sunkToAdd != null ) {
                node.RemoveChild( sunkToAdd, false );
                sunkToAdd = null;
            }
        }

        public override void addSprite(Node node) {
            if( crushed ) {
                curSprite1 = crushImg;
            } else {
                if( !sunk ) {
                    curSprite1 = sprite;
                }
                if( !endSplash ) {
                    if( sink ) {
                        curSprite2 = splashImg;
                    }
                }
                // The sunk overlay is attached from the moment sinking starts, under the fading
                // block.
                if( endSplash || sink ) {
                    sunkToAdd = sunkSprite;
                }                
            }
            if( sunkToAdd != null ) {
                node.AddChild( sunkToAdd );
            }
            node.AddChild( curSprite1 );
            if( curSprite2 != null ) {
                node.AddChild( curSprite2 );
            }
        }

		/// <summary>
		/// Movement type changes are always refused; the block keeps its default walk movement.
		/// </summary>
		public override bool setMoveType (int moveType, int dir, int expiry) {
			return false;
		}
    }
}
