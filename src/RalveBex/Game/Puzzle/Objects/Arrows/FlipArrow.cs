/*
 * Implements an arrow that reverses its direction each time a minion uses it. NotifyUse picks the
 * opposite direction, swaps the sprite between the two frames of its texture and raises triggered.
 * Update commits the new direction on a later call made while the turn is still running. reset
 * returns to originalDir and the first frame. rotateOnce also updates originalDir, so a rotation
 * made during setup survives reset.
 */
using Sce.PlayStation.Core;
using PenguinPanic;
using Sce.PlayStation.HighLevel.GameEngine2D;

using RalveBex.Framework;
using RalveBex.Game.Puzzle.Creatures;


namespace RalveBex.Game.Puzzle.Objects.Arrows
{
    public class FlipArrow : Arrow
    {
        private int originalDir;

        private int OFFSET_X = 5;
        private int OFFSET_Y = 5;
        private Rectangle arrowSrcRect;
        private bool srcB = false;
        private int targetDir;
        private bool triggered = false;

        public FlipArrow(Node node, Tile parent, int dir) : base(node, parent, dir, ARROW_FLIP)
        {
            originalDir = dir;
            textureName = "Arrows.FlipArrow";
            // The source rectangle is half the texture width because the texture holds two frames
            // side by side, matching xTiles = 2.
            arrowSrcRect = new Rectangle(0, 0, RalveBex.Framework.ResourceManager.getTexture("Arrows.FlipArrow").Width / 2, RalveBex.Framework.ResourceManager.getTexture("Arrows.FlipArrow").Height);
            angle = (float) Common.toRadians(dir * 90);
            xTiles = 2;

            // The origin comes from one frame's size rather than the tile size, so pos is
            // recomputed before createSprite uses it.
            origin = new Vector2(arrowSrcRect.Width / 2f, arrowSrcRect.Height / 2f);
            pos = new Vector2(parentTile.getPos().X + origin.X, parentTile.getPos().Y + origin.Y);
            this.createSprite();
            sprite.X += OFFSET_X;
            sprite.Y += OFFSET_Y;
        }

        public override void processPotentialMove(int dir, Minion m) { }

        public override void Update(float dt, bool isSetupPhase)
        {
            if (!MainGame.TurnState.isTurnOver())
            {
                if (triggered)
                {
                    // The new direction is applied here, not in NotifyUse. The triggered flag
                    // stops further uses before this point from flipping the arrow again.
                    dir = targetDir;
                    triggered = false;
                }
            }
        }

        public override void Draw()
        {
        }

        public override void GenerateSprite(Node node)
        {
        }

        internal override void reset()
        {
            dir = originalDir;
            srcB = false;
            triggered = false;
            // Wraps stored directions above 3 back into 0 to 3.
            if (dir > 3)
            {
                dir -= 4;
            }
            sprite.setTile(0, 0);
        }

        protected override void NotifyUse()
        {
            if (!triggered)
            {
                // Adding two quarter turns reverses the arrow: dir 3 gives 5, which wraps to 1.
                targetDir = dir + 2;
                srcB = !srcB;
                if (targetDir > 3)
                {
                    targetDir -= 4;
                }
                if (srcB)
                {
                    sprite.setTile(1, 0);
                }
                else
                {
                    sprite.setTile(0, 0);
                }
                triggered = true;
                Framework.SoundManager.PlaySound("sound.arrow.flip", true);
            }
        }

        internal override void rotateOnce()
        {
            base.rotateOnce();
            originalDir = dir;
        }
    }
}
