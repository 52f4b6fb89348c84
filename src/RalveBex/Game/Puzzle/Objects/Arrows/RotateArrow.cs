/*
 * Implements an arrow that turns a quarter turn clockwise in dir terms after each use, animated
 * over the turn. NotifyUse records the start angle and the target direction dir + 1. Update then
 * blends the angle by TurnTime and commits the target when the turn is over. The triggered flag
 * allows one rotation per trigger and is cleared on every update made while the turn is not over.
 */
using Sce.PlayStation.Core;
using PenguinPanic;
using Sce.PlayStation.HighLevel.GameEngine2D;


using RalveBex.Framework;
using RalveBex.Game.Puzzle.Creatures;

namespace RalveBex.Game.Puzzle.Objects.Arrows
{
    public class RotateArrow : Arrow
    {
        private bool rotate;
        private int originalDir;

        private float startAngle;
        private float targetAngle;
        private int targetDir;
        private bool triggered = false;

        public RotateArrow(Node node, Tile parent, int dir) : base(node, parent, dir, ARROW_ROTATE)
        {
            rotate = false;
            originalDir = dir;

            textureName = "Arrows.RotateBase";
            this.createSprite();
        }

        public override void processPotentialMove(int dir, Minion m) { }

        public override void Update(float dt, bool isSetupPhase)
        {
            if (!MainGame.TurnState.isTurnOver())
            {
                triggered = false;
            }

            if (rotate)
            {
                // This is linear blending: a start of 0, a target of π/2 and a TurnTime of 0.5
                // give π/4.
                angle = startAngle + MainGame.TurnState.TurnTime * (targetAngle - startAngle);

                if (MainGame.TurnState.isTurnOver())
                {
                    rotate = false;
                    dir = targetDir;
                    angle = targetAngle;

                    // A target of 4 can only come from dir 3. It is set back to direction 0 and
                    // angle 0, so the next rotation starts from 0 rather than 2π.
                    if (dir == 4)
                    {
                        dir = 0;
                        angle = 0;
                    }
                }

                sprite.Angle = -angle;
            }
        }

        public override void GenerateSprite(Node node)
        {
        }

        public override void Draw()
        {
            base.Draw();
        }

        /// <summary>
        /// The start and target angles are set equal to the current angle, so no rotation is
        /// pending after reset.
        /// </summary>
        internal override void reset()
        {
            rotate = false;
            dir = originalDir;
            targetDir = dir;

            angle = (float)Common.toRadians(dir * 90);
            startAngle = angle;
            targetAngle = (float)Common.toRadians(targetDir * 90);
            sprite.Angle = -angle;
        }

        protected override void NotifyUse()
        {
            if (!triggered)
            {
                rotate = true;
                targetDir = dir + 1;
                targetAngle = (float)Common.toRadians(targetDir * 90);
                startAngle = angle;
                triggered = true;
                Framework.SoundManager.PlaySound("sound.arrow.rotate", true);
            }
        }

        /// <summary>
        /// Overridden to use Common.toRadians and to store originalDir, so a setup rotation is
        /// instant and survives reset.
        /// </summary>
        internal override void rotateOnce()
        {
            dir++;
            if (dir > 3)
            {
                dir = 0;
            }
            originalDir = dir;
            angle = (float)Common.toRadians(dir * 90);
            sprite.Angle = -angle;
        }
    }
}
