/*
 * Moves eight award tile sprites at steady speeds, one per column an eighth of the screen wide.
 * addNode builds a new set on each call, with random type, column jitter and speed. Update raises
 * each sprite's Y and puts it back just under yStart once it passes AppMain.Height.
 */
using System;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using RalveBex.Framework;

namespace PenguinPanic
{
	public class BGAnimDefault : BGAnim
	{
		public static BGAnimDefault inst = null;

		int ITEM_COUNT = 6;

		Node node;
		int yStart = 0;

		int ITEM_DIV = 8;
		
		Random r = new Random();

		Sprite[] sprites;
		int[] spritesYRate;

		public static BGAnim Instance
		{
			get
			{
				if (inst == null) {
					inst = new BGAnimDefault();
				}
				return inst;
			}
		}

		public BGAnimDefault ()
			: base ()
		{
			sprites = new Sprite[ITEM_DIV];
			spritesYRate = new int[ITEM_DIV];
		}

		public override void addNode (Node node, int yStart)
		{
			this.node = node;
			this.yStart = yStart;

			for (int i = 0; i < ITEM_DIV; i++) 
			{
				// Picks award texture 1 to ITEM_COUNT - 1, which is 1 to 5.
				int type = r.Next (ITEM_COUNT - 1) + 1;
				Texture2D t = ResourceManager.getTexture ("Tiles.Objs.Award." + type);
				sprites [i] = new Sprite (t);
				sprites [i].Y = yStart - t.Height;
				// Column i starts at AppMain.Width / ITEM_DIV * i (integer division) plus half the
				// texture width, jittered by up to half a width either way.
				sprites [i].X = t.Width / 2 + AppMain.Width / ITEM_DIV * i + r.Next (-t.Width / 2, t.Width / 2);
				// Speed in units per second, 70 to 119.
				spritesYRate [i] = r.Next (70, 120);
			}

			for (int i = 0; i < ITEM_DIV; i++)
			{
				node.AddChild (sprites [i]);
			}

		}

		public override void addNodeOverBG (Node node, int yStart)
		{
		}

        /// <summary>
        /// Detaches with cleanup. addNode creates fresh sprites, so none of these are reused.
        /// </summary>
        public override void removeFromNode()
        {
            foreach (Sprite sprite in sprites)
            {
                node.RemoveChild(sprite, true);
            }
        }

		public override void Update (float dt)
		{
			for (int i = 0; i < ITEM_DIV; i++) 
			{
				if(sprites[i] != null)
				{
					// Respawns in the same column with fresh jitter, keeping the same texture and
					// speed.
					if(sprites[i].Y > AppMain.Height)
					{
                        sprites[i].Y = yStart - (sprites[i].TextureInfo.Texture.Height);
                        sprites[i].X = sprites[i].TextureInfo.Texture.Width / 2 + AppMain.Width / ITEM_DIV * i + r.Next(-sprites[i].TextureInfo.Texture.Width / 2, sprites[i].TextureInfo.Texture.Width / 2);
					}

					sprites[i].Y += spritesYRate[i] * dt;
				}
			}
		}
		}
}
