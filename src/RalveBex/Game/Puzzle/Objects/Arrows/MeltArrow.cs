/*
 * Implements a one-shot arrow that melts after its first use. NotifyUse plays the melt sound once
 * and starts melting. While melting, Update marks the arrow used up and inactive, then cross-fades
 * the arrow sprite out and a puddle sprite in, driven by TurnTime, until the turn is over. reset
 * restores both alphas and the flags so the level can be replayed.
 */
using Sce.PlayStation.Core;
using PenguinPanic;
using Sce.PlayStation.HighLevel.GameEngine2D;

using RalveBex.Framework;
using RalveBex.Game.Puzzle.Creatures;

namespace RalveBex.Game.Puzzle.Objects.Arrows
{
    public class MeltArrow : Arrow
    {
        private SpriteT meltSprite;
        private bool isMelting;
        private bool melted;

        public MeltArrow(Node node, Tile parent, int dir) : base(node, parent, dir, ARROW_MELT)
        {
            isMelting = false;
            melted = false;

            textureName = "Arrows.MeltArrow";
            angle = (float)Common.toRadians(dir * 90);
            pos = new Vector2(parentTile.getPos().X + origin.X, parentTile.getPos().Y + origin.Y);
            this.createSprite();

            // The puddle sits at the same centre as the arrow but starts fully transparent.
            meltSprite = new SpriteT("Arrows.MeltArrowPuddle", 1, 1);
            meltSprite.CenterSprite();
            meltSprite.X = pos.X;
            meltSprite.Y = pos.Y;
            meltSprite.Color.A = 0f;
            node.AddChild(meltSprite);
        }

        /// <summary>
        /// This hides rather than overrides the base method. A call made through an Arrow reference
        /// runs the base version, which removes only the arrow sprite.
        /// </summary>
        public new void removeSprite()
        {
            node.RemoveChild(meltSprite, true);
            node.RemoveChild(sprite, true);
        }

        public override void processPotentialMove(int dir, Minion m) { }

        public override void Update(float dt, bool isSetupPhase)
        {
            if (isMelting)
            {
                melted = true;
                arrowActive = false;

                if (MainGame.TurnState.isTurnOver())
                {
                    isMelting = false;
                }
                else
                {
                    // The alphas move in opposite directions, so a TurnTime of 0.25 gives the
                    // arrow 0.75 and the puddle 0.25.
                    sprite.Color.A = 1f - MainGame.TurnState.TurnTime;
                    meltSprite.Color.A = MainGame.TurnState.TurnTime;
                }
            }
        }

        public override void GenerateSprite(Node node)
        {
        }

        public override void Draw()
        {
            
        }

        internal override void reset()
        {
            sprite.Color.A = 1f;
            meltSprite.Color.A = 0f;
            arrowActive = true;
            isMelting = false;
            melted = false;
        }

        protected override void NotifyUse()
        {
            // Once Update has set melted, later uses do nothing. Between use and that update,
            // repeat uses keep melting on without replaying the sound.
            if (!melted)
            {
                if (!isMelting)
                {
                    Framework.SoundManager.PlaySound("sound.arrow.melt", true);
                }
                isMelting = true;
            }
        }
    }
}
