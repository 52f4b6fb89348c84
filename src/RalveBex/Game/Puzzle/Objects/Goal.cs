/*
 * Implements the goal tile, drawn as a fish bobbing in water. The constructor picks texture names
 * and positions, and it randomizes the bob offset, direction and step interval. GenerateSprite
 * creates the four sprites and must run before Update, which moves and crops the fish sprite.
 * addAboveRefSprites and removeAboveRefSprites attach and detach the four sprites together, with
 * addedSp stopping a double add or a double remove. Minions are never blocked by the goal.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.HighLevel.GameEngine2D;
using RalveBex.Framework;

using PenguinPanic;
using RalveBex.Game;


namespace RalveBex.Game.Puzzle.Objects
{
    public class Goal : TileObj
    {
        private bool addedSp = false;
        private Rectangle destRectWater;
        private Rectangle destRectFish;
        private Rectangle destRectUnderwater;
        private Rectangle destRectRipple;

        private string water;
        private string fishWater;
        private string fishUnderwater;
        private string ripples;
        private Vector2 fishPos;

        private PenguinPanic.Sprite refSprite;
        private PenguinPanic.Sprite fishUnderwaterSprite;
        private PenguinPanic.Sprite fishWaterSprite;
        private PenguinPanic.Sprite ripSprite;

        private int curY = 5;
        private int curHeight = 0;
        private bool bobDown = false;
        /// <summary>
        /// The first bob step happens after 0.1 s. Later steps use the randomized bobTimerVal.
        /// </summary>
        private float bobTimer = 0.1f;
        private float bobTimerVal;

        private static int FISH_WIDTH = 52;
        private static int FISH_HEIGHT = 51;

        public Goal(Tile parent) : base(GOAL, parent)
        {
            water = "Tiles.Objs.Fish.Water";
            fishWater = "Tiles.Objs.Fish.AboveWater";
            fishUnderwater = "Tiles.Objs.Fish.Underwater";
            ripples = "Tiles.Objs.Fish.Ripples";
            // On theme resource 9, a base-type tile swaps in the circus water texture. The other
            // textures stay the same.
            if(MainGame.getThemeResourceId() == 9) {
                if(parent.getTileType() == Tile.TILE_T_BASE)
                {
                    water = "Tiles.Objs.Fish.CircusWater";
                }
            }
            destRectWater = new Rectangle(parentTile.getPos().X + (Tile.TILE_WIDTH / 2), parentTile.getPos().Y + (Tile.TILE_HEIGHT / 2), Tile.TILE_WIDTH, Tile.TILE_HEIGHT - 10);
            destRectFish = new Rectangle(0, Tile.TILE_HEIGHT / 2, FISH_WIDTH, FISH_HEIGHT);
            destRectUnderwater = new Rectangle(0, Tile.TILE_HEIGHT / 2, FISH_WIDTH, FISH_HEIGHT);
            destRectRipple = new Rectangle(parentTile.getPos().X + (Tile.TILE_WIDTH / 2), parentTile.getPos().Y + (Tile.TILE_HEIGHT / 2), 60, 10);
            fishPos = new Vector2(parentTile.getPos().X + (Tile.TILE_WIDTH / 2), parentTile.getPos().Y + 5);
            // This is only an initial value. Update replaces it from the texture height at the
            // first bob step.
            curHeight = FISH_HEIGHT - 15;

            // Starts at a curY of 7 to 13, in a random direction, with a step interval of 0.080 to
            // 0.119 s, so neighbouring goals bob out of step.
            curY = 7 + Common.random.Next(7);
            bobDown = Common.random.Next(2) == 1;
            bobTimerVal = (80 + Common.random.Next(40)) / 1000f;
        }

        public override void processPotentialMove(int dir, Creatures.Minion m) { }

        public override void Update(float dt, bool isSetupPhase)
        {
            bobTimer -= dt;

            if (bobTimer <= 0)
            {
                // Moving down raises curY until it passes 14, and moving up lowers it until it
                // drops below 7, so curY ranges from 6 to 15.
                if (bobDown)
                {
                    curY++;
                    if (curY > 14)
                    {
                        bobDown = false;
                    }
                }
                else
                {
                     curY--;
                     if (curY < 7)
                     {
                            bobDown = true;
                     }
                }

                // A larger curY leaves more of the above-water fish visible. For a texture height
                // H and a curY of 10, curHeight is H - 31.
                curHeight = fishWaterSprite.TextureInfo.Texture.Height - (41 - curY);

                bobTimer = bobTimerVal;
            }

            // The fish's Y is rebuilt from the tile position on every update, offset by curY, so
            // it moves with each bob step.
            fishPos.Y = parentTile.getPos().Y + 26.333334f + curY;

            fishWaterSprite.X = fishPos.X;
            // The above-water sprite is pushed down by the cropped amount, H - curHeight, which
            // equals 41 - curY. A curY of 10 gives 31.
            fishWaterSprite.Y = fishPos.Y + (fishWaterSprite.TextureInfo.Texture.Height - curHeight);

            fishUnderwaterSprite.X = fishPos.X;
            fishUnderwaterSprite.Y = fishPos.Y;

            fishWaterSprite.setSourceHeight(curHeight);
        }

        public override void Draw()
        {
        }

        public override void GenerateSprite(Node node)
        {
            refSprite = new PenguinPanic.Sprite(water);
            refSprite.CenterSprite();
            refSprite.X = destRectWater.X;
            refSprite.Y = destRectWater.Y;

            fishUnderwaterSprite = new PenguinPanic.Sprite(fishUnderwater);
            fishUnderwaterSprite.CenterSprite();
            fishUnderwaterSprite.X = fishPos.X;
            fishUnderwaterSprite.Y = fishPos.Y;

            fishWaterSprite = new PenguinPanic.Sprite(fishWater);
            fishWaterSprite.CenterSprite();
            fishWaterSprite.X = fishPos.X;
            fishWaterSprite.Y = fishPos.Y;

            ripSprite = new PenguinPanic.Sprite(ripples);
            ripSprite.CenterSprite();
            ripSprite.X = destRectRipple.X;
            ripSprite.Y = destRectRipple.Y;
            ripSprite.Scale = new Vector2(0.35f, 0.35f);
        }

        public override void removeAboveRefSprites(Node node)
        {
            if (addedSp)
            {
                // Children are removed without cleanup, so addAboveRefSprites can attach the same
                // sprites again.
                node.RemoveChild(refSprite, false);
                node.RemoveChild(fishUnderwaterSprite, false);
                node.RemoveChild(fishWaterSprite, false);
                node.RemoveChild(ripSprite, false);
                addedSp = false;
            }
        }

        public override void addAboveRefSprites(Node node)
        {
            if (!addedSp)
            {
                node.AddChild(refSprite);
                node.AddChild(fishUnderwaterSprite);
                node.AddChild(fishWaterSprite);
                node.AddChild(ripSprite);
                addedSp = true;
            }
        }

        internal override bool isBlocking(int moveType, int minionType)
        {
            return false;
        }

        internal override void reset()
        {
        }
    }
}
