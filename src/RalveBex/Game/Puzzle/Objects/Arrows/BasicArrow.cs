/*
 * Implements the plain arrow, which only redirects minions through the base processMinionMove. It
 * builds its sprite when constructed and has no state during a turn, so its use notification,
 * update and reset do nothing.
 */
using Sce.PlayStation.Core;
using PenguinPanic;
using Sce.PlayStation.HighLevel.GameEngine2D;

using RalveBex.Framework;
using RalveBex.Game.Puzzle.Creatures;

namespace RalveBex.Game.Puzzle.Objects.Arrows
{
	public class BasicArrow : Arrow
    {
        public BasicArrow(Node node, Tile parent, int dir) : base(node, parent, dir, ARROW_BASIC)
        {
            this.createSprite();
        }

        protected override void NotifyUse()
        {
        }

        public override void processPotentialMove(int dir, Minion m) { }

        public override void Update(float dt, bool isSetupPhase)
        {
        }

        public override void GenerateSprite(Node node)
        {
        }

        internal override void reset()
        {
        }
    }
}
