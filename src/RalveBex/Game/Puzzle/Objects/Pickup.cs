/*
 * A collectible fish on a tile, made of a shadow sprite, a fish sprite and an optional faint
 * mirrored reflection. The constructor picks a fish texture and initial offsets. GenerateSprite
 * must run before Update, reset, pickup or addAboveWaterSprites, since those use the fish and
 * shadow sprites without null checks. While uncollected, Update moves all three sprites in a small
 * looping bob and sideways weave. pickup hides them by alpha rather than removal, so reset can
 * show them again.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

using RalveBex.Framework;
using PenguinPanic;
using RalveBex.Game.Puzzle.Objects;
using RalveBex.Game.Puzzle.Creatures;

namespace RalveBex.Game.Puzzle.Objects
{
    public class Pickup : TileObj
    {
		private PenguinPanic.Sprite pickupSprite;
		private PenguinPanic.Sprite shadowSprite;
        private PenguinPanic.Sprite refSprite;
        
        private string fish;
        private string shadow;
        private string fishReflect;
        
        private Vector2 shadowPos;
        private Vector2 destRectFish;
        
        /// <summary>
        /// curY and curX are pixel offsets stepped once per 0.1 seconds, reversing direction at
        /// their limits.
        /// </summary>
        private int curY = 5;
        private bool bobDown = false;
        private float bobTimer = 0.1f;
        
        private int curX = 5;
        private bool weaveDown = false;
        private float weaveTimer = 0.1f;
        
        private bool collected = false;
        
        /// <summary>
        /// Texture sizes used to centre the sprites on a tile and to place the reflection.
        /// </summary>
        private static int SHADOW_WIDTH = 47;
        private static int FISH_WIDTH = 52;
        private static int FISH_HEIGHT = 51;
        
		public Pickup(Tile parent) : base(PICKUP, parent)
		{
            int packRandRange = 0;
            // Pack 0 picks one of five fish textures at random: Next(5) gives 0 to 4, so fishType
            // ranges from 1 to 5; other packs always use type 1.
            if (MainGame.getCurPack() == 0)
            {
                // have a randrange for fish pack 1
                packRandRange = 5;
            }
            
            int fishType = 1;
            if (packRandRange > 0)
            {
                fishType = Common.random.Next(packRandRange) + 1;
            }
            
            fish = "Tiles.Objs.Award." + fishType;
            fishReflect = "Tiles.Objs.Award." + fishType;
            shadow = "Tiles.Objs.Shadow";
            
			// Integer division centres the fish on the tile; Update later replaces this X with the
			// weave offset.
			destRectFish = new Vector2(parentTile.getPos().X + (Tile.TILE_WIDTH - FISH_WIDTH) / 2,
                                       parentTile.getPos().Y + 15f);
            shadowPos = new Vector2(parentTile.getPos().X + (Tile.TILE_WIDTH - SHADOW_WIDTH) / 2,
                                    destRectFish.Y - 25f); 
		}
		
		public override void processPotentialMove(int dir, Minion m)
		{
		}

        public override void Update(float dt, bool isSetupPhase)
		{
            if (!collected)
            {
                // The timer is reset to 0.1 rather than carrying over the excess, so at most one
                // step happens per frame.
                bobTimer -= dt;
                if (bobTimer <= 0.0f)
                {
                    if (bobDown)
                    {
                        // curY starts at 5 moving down and flips at -1, then climbs and flips at
                        // 6, so it cycles within -1 to 6.
                        curY++;
                        if (curY > 5)
                            bobDown = false;
                    }
                    else
                    {
                        curY--;
                        if (curY < 0)
                            bobDown = true;
                    }
                    bobTimer = 0.1f;
                }
                
                weaveTimer -= dt;
                if (weaveTimer <= 0.0f)
                {
                    if (weaveDown)
                    {
                        // curX flips when it drops to 2 and again when it reaches 16, so the weave
                        // covers 2 to 16.
                        curX++;
                        if (curX > 15)
                            weaveDown = false;
                    }
                    else
                    {
                        curX--;
                        if (curX < 2+1)
                            weaveDown = true;
                    }
                    weaveTimer = 0.1f;
                }
                
                destRectFish.Y = parentTile.getPos().Y + 15f + curY; 
                // The shadow moves by twice the bob offset, so it shifts more than the fish does.
                shadowPos.Y = destRectFish.Y - 15f + curY;
                
                destRectFish.X = parentTile.getPos().X + curX;
                shadowPos.X = parentTile.getPos().X + 5 + curX;
                
                pickupSprite.X = destRectFish.X;
                pickupSprite.Y = destRectFish.Y;
                shadowSprite.X = shadowPos.X;
                shadowSprite.Y = shadowPos.Y;
                
                if (refSprite != null)
                {
                    refSprite.X = destRectFish.X;
                    // Subtracting curY cancels the bob, so the reflection stays at the tile's Y
                    // minus 56 and only weaves sideways.
                    refSprite.Y = destRectFish.Y - FISH_HEIGHT - 20 - curY;
                }
            }
		}

        public override void Draw()
        {
        }
        
		/// <summary>
		/// The shadow is attached here, but the fish is attached later through
		/// addAboveWaterSprites, so it can sit in another node.
		/// </summary>
		public override void GenerateSprite(Node node)
        {              
            shadowSprite = new Sprite(shadow);
            shadowSprite.X = shadowPos.X;
            shadowSprite.Y = shadowPos.Y;
            if (MainGame.getCurPack() == 1)
            {
                // Pack 1 uses a shadow scaled down to 80%.
                shadowSprite.Scale = new Vector2( 0.8f, 0.8f );
            }
            node.AddChild(shadowSprite);
                
            pickupSprite = new Sprite(fish);
            pickupSprite.X = destRectFish.X;
            pickupSprite.Y = destRectFish.Y;
        }
        
		public override void GenerateReflection(Node node)
		{
            // No reflection is made for a fish that is already collected, so refSprite may stay
            // null; every later use of it checks for null first.
            if (!collected)
            {
                refSprite = new Sprite(fishReflect);
                refSprite.X = destRectFish.X;
                refSprite.Y = destRectFish.Y - FISH_HEIGHT - 10;
                refSprite.FlipV = true;
                refSprite.Color.A = 0.2f;
                node.AddChild(refSprite);
            }
        }
        
		public override void addAboveWaterSprites(Node node)
		{
			node.AddChild(pickupSprite);
        }
        
		public override void removeAboveWaterSprites(Node node)
		{
			node.RemoveChild(pickupSprite, false);
        }
        
        internal override bool isBlocking(int moveType, int minionType)
        {
            return false;
        }
        
        internal override void reset()
        {
            // Restores the same alphas the sprites were created with, including the 0.2
            // reflection.
            collected = false;
            pickupSprite.Color.A = 1.0f;
            shadowSprite.Color.A = 1.0f;
            if (refSprite != null)
            {
                refSprite.Color.A = 0.2f;
            }
        }
        
        internal void pickup()
        {
            // Setting collected also stops Update from moving the hidden sprites.
            collected = true;
            pickupSprite.Color.A = 0.0f;
            shadowSprite.Color.A = 0.0f;
            SoundManager.PlaySound("sound.pickup", true);
            if (refSprite != null)
            {
                refSprite.Color.A = 0.0f;
            }
        }
        
        internal bool isCollected()
        {
            return collected;
        }
    }
}
