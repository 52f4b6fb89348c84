/*
 * Clown punching glove on a tile, facing one of four directions. After the map loads, it places a
 * CircusGloveArrow on the tile it faces. That arrow calls punch when a penguin steps on it. Update
 * then drives the glove out and back by reading MainGame.TurnState.TurnTime. The glove draws four
 * stacked sprites and blocks every move into its tile.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using RalveBex.Framework;
using RalveBex.Game.Puzzle.Creatures;
using RalveBex.Game.Puzzle.Objects.Arrows;

namespace RalveBex.Game.Puzzle.Objects
{
    public class Glove : TileObj
    {
        /// <summary>
        /// Glove travel in units at full extension.
        /// </summary>
        const int PUNCH_DIST = 50;
        /// <summary>
        /// Extra arm travel, reached only in the last fifth of the glove's travel.
        /// </summary>
        const int ARM_DIST = 20;
        /// <summary>
        /// TurnTime at which the glove is fully out; the return then takes a further 0.5 of
        /// TurnTime.
        /// </summary>
        const float PERC_OUT = .2f;
        const float PERC_IN = .7f;
        private PenguinPanic.SpriteT glvSprite;
        private PenguinPanic.Sprite  armSprite;
        private Vector2           pos;
        private Vector2           glvPos;
        private Vector2           armPos;
        private Vector2           armStartPos;
        private int               facingDir;

        private bool punching = false;
        /// <summary>
        /// punching keeps the animation running. punchOut stays true until the return phase starts,
        /// so a later TurnTime below PERC_OUT ends the punch instead of repeating it.
        /// </summary>
        private bool punchOut = false;

        public Glove(Tile parent, int facingDir)
            :base(5, parent)
        {
            this.pos = new Vector2(parentTile.getPos().X, parentTile.getPos().Y);
            // Arm pivot is 39.5 units into the tile on both axes. For left and right facing, its Y
            // is reduced by half the arm texture height.
            this.armPos = new Vector2(parentTile.getPos().X + 39.5f, parentTile.getPos().Y + 39.5f);

            if (facingDir == Common.LEFT || facingDir == Common.RIGHT)
            {
                armPos.Y -= ResourceManager.getTexture("Tiles.Objs.Clown.GloveArm").Height / 2f;
            }

            // Rest position that Update and reset return the arm to.
            this.armStartPos = new Vector2(this.armPos.X, this.armPos.Y);

            this.facingDir = facingDir;
        }

        public override void processMapLoadComplete()
        {
            // No arrow is placed when getTile returns null.
            Tile next = parentTile.getTile(facingDir);
            if (next != null)
            {
                next.setObj(new CircusGloveArrow(this, next, facingDir));
            }
        }

        public override void GenerateSprite(Node node)
        {
            // Every layer uses frame facingDir of a 4-by-1 sheet. The adding order back, arm,
            // glove, front sets their stacking.
            PenguinPanic.SpriteT back = new PenguinPanic.SpriteT("Tiles.Objs.Clown.Back", 4, 1);
            back.X = this.pos.X;
            back.Y = this.pos.Y;
            back.setTile(facingDir, 0);
            node.AddChild(back);
            
            this.armSprite = new PenguinPanic.Sprite("Tiles.Objs.Clown.GloveArm");
            this.armSprite.CenterSprite();
            this.armSprite.X = this.armPos.X;
            this.armSprite.Y = this.armPos.Y;
            // Rotates the arm by (facingDir - 1) quarter turns; facingDir 3 gives 180 degrees, π
            // radians.
            this.armSprite.Angle = ((facingDir - 1) * 90) * (FMath.PI / 180);
            node.AddChild(this.armSprite);

            this.glvSprite = new PenguinPanic.SpriteT("Tiles.Objs.Clown.Glove", 4, 1);
            this.glvSprite.X = this.pos.X;
            this.glvSprite.Y = this.pos.Y;
            this.glvSprite.setTile(facingDir, 0);
            node.AddChild(this.glvSprite);

            PenguinPanic.SpriteT front = new PenguinPanic.SpriteT("Tiles.Objs.Clown.Front", 4, 1);
            front.X = this.pos.X;
            front.Y = this.pos.Y;
            front.setTile(facingDir, 0);
            node.AddChild(front);
        }

        /// <summary>
        /// Only sets the flags; Update performs the motion while setup is over.
        /// </summary>
        public void punch()
        {
            punching = true;
            punchOut = true;
        }
		/**
		 * Overridden methods
		 */

        public override void Draw()
        {

        }

        public override void processPotentialMove(int dir, Minion m)
        {
        }

        public override void Update(float dt, bool isSetupPhase)
        {
            if (!isSetupPhase)
            {
                if (punching)
                {
                    // Vector2 is a struct, so these copies restore the rest positions each frame
                    // and the offsets below never accumulate.
                    this.glvPos = this.pos;
                    this.armPos = this.armStartPos;

                    float pt = 1;

                    // Outward phase: pt goes from 0 to 1 as TurnTime goes from 0 to PERC_OUT.
                    // TurnTime 0.1 gives pt 0.5, a 25 unit glove offset.
                    if (MainGame.TurnState.TurnTime < PERC_OUT)
                    {
                        // A TurnTime below PERC_OUT after the return phase has begun ends the
                        // punch, leaving the sprites where the previous frame put them.
                        if (!punchOut)
                        {
                            punching = false;
                            return;
                        }

                        
                        pt = MainGame.TurnState.TurnTime / PERC_OUT;
                    }
                    else
                    {
                        
                        punchOut = false;

                        // Return phase: pt falls from 1 to 0 over 0.5 of TurnTime after PERC_OUT,
                        // then stays at 0. TurnTime 0.3 gives pt 0.8.
                        pt = 1 - ((MainGame.TurnState.TurnTime - PERC_OUT) / 0.5f);
                        if (pt < 0)
                        {
                            pt = 0;
                        }
                    }

                    switch (this.facingDir)
                    {
                        case Common.RIGHT:
                            this.glvPos.X += PUNCH_DIST * pt;
                            // The arm follows only for pt above 0.8, scaled to 0..ARM_DIST; pt 0.9
                            // gives 10 units.
                            if (pt > .8f)
                            {
                                this.armPos.X += ARM_DIST * ((pt - .8f) / (.2f));
                            }
                            break;
                        case Common.LEFT:
                            this.glvPos.X -= PUNCH_DIST * pt;
                            if (pt > .8f)
                            {
                                this.armPos.X -= ARM_DIST * ((pt - .8f) / (.2f));
                            }
                            break;
                        case Common.UP:
                            this.glvPos.Y += PUNCH_DIST * pt;
                            if (pt > .8f)
                            {
                                this.armPos.Y += ARM_DIST * ((pt - .8f) / (.2f));
                            }
                            break;
                        case Common.DOWN:
                            this.glvPos.Y -= PUNCH_DIST * pt;
                            if (pt > .8f)
                            {
                                this.armPos.Y -= ARM_DIST * ((pt - .8f) / (.2f));
                            }
                            break;
                    }

                    this.glvSprite.X = this.glvPos.X;
                    this.glvSprite.Y = this.glvPos.Y;

                    this.armSprite.X = this.armPos.X;
                    this.armSprite.Y = this.armPos.Y;

                    
                }
            }
        }

        // return true if the object does not allow moving through this tile/object in that direction
        internal override bool isBlocking(int moveType, int minionType)
        {
            return true;
        }

        /// <summary>
        /// Puts the sprites back at rest and clears both flags. It needs GenerateSprite to have run
        /// first, since it writes to the sprites created there.
        /// </summary>
        internal override void reset()
        {
            this.glvSprite.X = this.pos.X;
            this.glvSprite.Y = this.pos.Y;
            this.armSprite.X = this.armStartPos.X;
            this.armSprite.Y = this.armStartPos.Y;
            punching = false;
            punchOut = false;
        }
    }
}
