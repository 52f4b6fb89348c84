/*
 * Shows a ball preview on its tile during the setup phase and, when play begins, adds one Ball for
 * that tile to minionPool. The preview sprite and shadow are fully opaque during setup and fully
 * transparent afterwards. The spawned flag limits spawning to one ball until reset clears it,
 * after which the next non-setup update spawns again. The spawner never blocks movement.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;

using PenguinPanic;
using RalveBex.Game.Puzzle.Creatures;
using RalveBex.Framework;

namespace RalveBex.Game.Puzzle.Objects
{
    public class BallSpawner : GenericSpawner
    {
        Vector2 pos;
        Rectangle iceSrc;
        public string texture;

        private int shadowWidth;
        private int shadowHeight;
        private int shadowWidthOffset;
        private SpriteT sprite;
        private Sprite shadowSprite;
        private bool spawned = false;

        public BallSpawner(Tile parent) : base(TileObj.ICECUBE, parent)
        {
            texture = "Tiles.Objs.Ball";
            pos = new Vector2(parentTile.getPos().X, parentTile.getPos().Y);

            iceSrc = new Rectangle(0, 0, Tile.TILE_WIDTH, Tile.TILE_HEIGHT);

            // Uses frame (0, 0) of the same 15-frame sheet that Ball rests on, so the preview
            // looks like a stationary ball.
            sprite = new SpriteT("Tiles.Objs.Ball", 15, 1);
            sprite.setTile(0, 0);
            int cOffX = (Tile.TILE_WIDTH - sprite.getWidth()) / 2;
            int cOffY = (Tile.TILE_HEIGHT - sprite.getHeight()) / 2;

            sprite.X = pos.X + cOffX;
            sprite.Y = pos.Y + cOffY;

            float shadowScale = 0.9f;
            shadowWidth = (int)(ResourceManager.getTexture("Tiles.Objs.Shadow").Width * shadowScale);
            // Places the shadow the same way Ball does: 90% scale, centred horizontally and raised
            // by half its scaled height minus 5.
            shadowHeight = (int)(ResourceManager.getTexture("Tiles.Objs.Shadow").Height * shadowScale / 2 - 5);

            shadowWidthOffset = sprite.getWidth() / 2 - shadowWidth / 2;

            shadowSprite = new Sprite("Tiles.Objs.Shadow");
            shadowSprite.Scale = new Vector2(shadowScale, shadowScale);

            shadowSprite.X = sprite.X + shadowWidthOffset;
            shadowSprite.Y = parentTile.getPos().Y + cOffY - shadowHeight;
        }

        public override void processPotentialMove(int dir, Minion m) { }

        public override void Update(float dt, bool isSetupPhase)
        {
            // Spawns on the first update outside the setup phase.
            if (!isSetupPhase && !spawned)
            {
                minionPool.Add(new Ball(parentTile));
                spawned = true;
            }

			// Hides the preview once play starts, since the spawned Ball takes over drawing.
			if ( isSetupPhase)
            {
                sprite.Color.A = 1;
                shadowSprite.Color.A = 1;
            }
            else
            {
                sprite.Color.A = 0;
                shadowSprite.Color.A = 0;
            }
		}

        public override void GenerateSprite(Node node)
        {
            node.AddChild(shadowSprite);
            node.AddChild(sprite);
        }
        
        public override void GenerateReflection(Node node)
        {
        }
		
		public override void Draw(){}
		
		internal override bool isBlocking(int moveType, int minionType)
        {
            return false;
        }
        
        /// <summary>
        /// Clearing the flag lets the next play phase spawn a fresh ball.
        /// </summary>
        internal override void reset(){ spawned = false; }
    }
}
