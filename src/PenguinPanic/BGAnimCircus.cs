/*
 * Animates eight side-view flying penguins across the background, each on its own arc. The sprites
 * are built once, by whichever of addNode or Update runs first. They are kept between attaches
 * because removeFromNode detaches them without cleanup. Each Update call starts one more penguin
 * with a random delay and height. It then moves every started penguin from the right edge to the
 * left along a parabola and relaunches it once it passes X 0.
 */
using System;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using RalveBex.Framework;

namespace PenguinPanic
{
	public class BGAnimCircus : BGAnim
	{
		/// <summary>
		/// Shared instance, created on the first read of Instance.
		/// </summary>
		public static BGAnimCircus inst = null;

		Node node;
		int yStart = 0;

		int ITEM_DIV = 8;
        /// <summary>
        /// Number of penguins started so far. Update raises it by one per call until it reaches
        /// ITEM_DIV, so launches are staggered.
        /// </summary>
        int initI = 0;
        Random r = new Random();

        /// <summary>
        /// Seconds a penguin takes to go from X = AppMain.Width to X = 0.
        /// </summary>
        float CROSS_TIME = 1.5f;

		Sprite[] sprites;
		float[] spritesYMod;
        /// <summary>
        /// Elapsed crossing time per penguin. It starts negative, so the penguin waits beyond the
        /// right edge before it appears.
        /// </summary>
        float[] curCrossTime;

		public static BGAnim Instance
		{
			get
			{
				if (inst == null) {
					inst = new BGAnimCircus();
				}
				return inst;
			}
		}
        /// <summary>
        /// Set by whichever of addNode or Update builds the sprites first, so they are built only
        /// once.
        /// </summary>
        bool created = false;

		public BGAnimCircus ()
			: base ()
		{
			sprites = new Sprite[ITEM_DIV];
			spritesYMod = new float[ITEM_DIV];
            curCrossTime = new float[ITEM_DIV];
		}

		public override void addNode (Node node, int yStart)
		{
			this.node = node;
			this.yStart = yStart;

            if (!created)
            {
                created = true;
                for (int i = 0; i < ITEM_DIV; i++)
                {
                    Texture2D t = ResourceManager.getTexture("Penguin.Fly.Side");
                    sprites[i] = new Sprite(t);
                    sprites[i].FlipU = true;
                    sprites[i].Y = yStart - (t.Height);
                    sprites[i].X = AppMain.Width + t.Width;
                }
            }

            for (int i = 0; i < ITEM_DIV; i++)
            {
                node.AddChild(sprites[i]);
            }
		}

		public override void addNodeOverBG (Node node, int yStart)
		{
		}

        /// <summary>
        /// Detaches without cleanup (second argument false), so a later addNode can add the same
        /// sprites again.
        /// </summary>
        public override void removeFromNode()
        {
            foreach (Sprite sprite in sprites)
            {
                node.RemoveChild(sprite, false);
            }
        }

		public override void Update (float dt)
		{
            if (!created)
            {
                created = true;
                for (int i = 0; i < ITEM_DIV; i++)
                {

                    Texture2D t = ResourceManager.getTexture("Penguin.Fly.Side");
                    sprites[i] = new Sprite(t);
                    sprites[i].Y = yStart - (t.Height);
                    sprites[i].X = AppMain.Width + t.Width;
                    spritesYMod[i] = r.Next(10, 120) * 1f;
                }
            }

            if (initI < sprites.Length)
            {
                spritesYMod[initI] = r.Next(10, 120) * 1f;
                // Start delay of 0 to 1.1 seconds in 0.1 steps. For example, r.Next(0, 12) = 7
                // gives -0.7, and while curCrossTime is negative X stays beyond AppMain.Width.
                curCrossTime[initI] = -r.Next(0, 12) * 100f / (1000f);
                initI++;
            }

			for (int i = 0; i < initI; i++) 
			{
				if(sprites[i] != null)
				{
					// Once past the left edge, the penguin restarts at elapsed time 0 with a new
					// peak height.
					if(sprites[i].X < 0)
                    {
                        sprites[i].Y = yStart - (sprites[i].TextureInfo.Texture.Height);
                        sprites[i].X = AppMain.Width + (sprites[i].TextureInfo.Texture.Width);
                        spritesYMod[i] = r.Next(10, 120) * 1f;
                        curCrossTime[i] = 0;
					}

                    curCrossTime[i] += dt;

                    // Peak height above yStart is 210 to 319, because spritesYMod comes from
                    // r.Next(10, 120).
                    float ys = 200 + spritesYMod[i];

                    // Maps elapsed time to x in -1..1, so 1 - x² is 0 at both edges and 1 halfway.
                    // At 0.375 s, x = -0.5 and the height is 0.75 of 200 + spritesYMod.
                    float x = (curCrossTime[i] / CROSS_TIME) * 2 - 1;
                    float x2 = x * x;

                    ys *= (1 - x2);

                    // Linear crossing: at 0.75 s of 1.5 s the sprite sits at half of
                    // AppMain.Width.
                    sprites[i].X = (1 - curCrossTime[i] / CROSS_TIME) * AppMain.Width;

                    sprites[i].Y = yStart + ys;
				}
			}
		}
		}
}
