/*
 * Base for background animations that attach sprites to a scene node, detach them, and move them
 * each frame.
 */
using Sce.PlayStation.HighLevel.GameEngine2D;

namespace PenguinPanic
{
	public abstract class BGAnim
	{
		protected BGAnim ()
		{
		}

		public abstract void addNode (Node node, int yStart);

		public abstract void addNodeOverBG (Node node, int yStart);

		public abstract void removeFromNode ();

		public abstract void Update (float dt);
	}
}
