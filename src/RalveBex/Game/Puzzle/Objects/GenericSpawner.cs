/*
 * Base for tile objects that add minions to a list handed in through setPool. minionPool stays
 * null until setPool is called, and it holds the caller's own list.
 */
using System.Collections.Generic;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;

using PenguinPanic;
using RalveBex.Framework;
using RalveBex.Game.Puzzle.Creatures;

namespace RalveBex.Game.Puzzle.Objects
{
	public abstract class GenericSpawner : TileObj {
		protected List<Minion> minionPool = null;
		
		public GenericSpawner(int type, Tile parent)
			: base(type, parent)
		{}
		
		public void setPool(List<Minion> pool) {
			minionPool = pool;
		}
	}
}
