/*
 * Places the circus spotlights on a world map. addNode hangs the rotating lights on one node, and
 * addNodeOverBG hangs their bases on a node drawn over the background; addSpots spreads each set
 * one per screen column. Update turns only the lights. removeFromNode detaches both sets, so both
 * add calls must have run before it. The one shared instance is reused, and each add call replaces
 * its array with new sprites.
 */
using Sce.PlayStation.HighLevel.GameEngine2D;
using RalveBex.Game;

namespace PenguinPanic
{
	public class BGAnimCircusWorld : BGAnim
	{
		public static BGAnimCircusWorld inst = null;

		Node node;
		Node overNode;

		int ITEM_DIV = 2;

		Sprite[] lights;
		Sprite[] bases;

		public static BGAnim Instance
		{
			get
			{
				if (inst == null) {
					inst = new BGAnimCircusWorld();
				}
				return inst;
			}
		}

		public BGAnimCircusWorld ()
			: base ()
		{
		}

		public override void addNode (Node node, int yStart)
		{
			this.node = node;
			lights = addSpots (node, "SpotLight.Light", yStart);
		}

		public override void addNodeOverBG (Node node, int yStart)
		{
			overNode = node;
			bases = addSpots (node, "SpotLight.Base", yStart);
		}

		// one spot a column of the screen
		private Sprite[] addSpots (Node node, string textureName, int yStart)
		{
			Sprite[] spots = new Sprite[ITEM_DIV];
			for (int i = 0; i < ITEM_DIV; i++)
			{
				spots [i] = new Sprite (textureName);
				spots [i].CenterSprite ();
				// With a width of 960, the two centres fall at 960/2*0+240 = 240 and 960/2*1+240 =
				// 720.
				spots [i].X = AppMain.Width / ITEM_DIV * i + AppMain.Width / ITEM_DIV / 2;
				spots [i].Y = yStart;
				node.AddChild (spots [i]);
			}
			return spots;
		}

        public override void removeFromNode()
        {
            foreach (Sprite sprite in lights)
            {
                node.RemoveChild(sprite, true);
            }
            foreach (Sprite sprite in bases)
            {
                overNode.RemoveChild(sprite, true);
            }
        }

		public override void Update (float dt)
		{
			for (int i = 0; i < ITEM_DIV; i++)
			{
				lights[i].Angle -= dt * 90 * Common.DEG2RAD / 2;
			}
		}
	}
}
