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
			lights = new Sprite[ITEM_DIV];
			bases = new Sprite[ITEM_DIV];
		}

		public override void addNode (Node node, int yStart)
		{
			this.node = node;

			for (int i = 0; i < ITEM_DIV; i++)
			{
				lights [i] = new Sprite ("SpotLight.Light");
				lights [i].CenterSprite ();
				lights [i].X = AppMain.Width / ITEM_DIV * i + AppMain.Width / ITEM_DIV / 2;
				lights [i].Y = yStart;
				node.AddChild (lights [i]);
			}
		}

		public override void addNodeOverBG (Node node, int yStart)
		{
			overNode = node;

			for (int i = 0; i < ITEM_DIV; i++)
			{
				bases [i] = new Sprite ("SpotLight.Base");
				bases [i].CenterSprite ();
				bases [i].X = AppMain.Width / ITEM_DIV * i + AppMain.Width / ITEM_DIV / 2;
				bases [i].Y = yStart;
				node.AddChild (bases [i]);
			}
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
