/*
 * Builds and animates one level button for the level-select grid. The constructor reads the
 * level's lock and completion state from the player's current pack and adds a cake or locked
 * sprite straight into the given scene, plus digit tiles and a blinking badge where they apply.
 * The X and Y setters then move all of those sprites and the touch rectangle together, so a caller
 * must set both before the button lines up. Update drives the badge's fade cycle each frame, and
 * the id getters let a tap handler start the matching puzzle.
 */
using RalveBex.Framework.UI;
using RalveBex.Game.Puzzle.Levels;
using Sce.PlayStation.HighLevel.GameEngine2D;
using PenguinPanic;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using RalveBex.Game.DataModel;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using RalveBex.Framework;

namespace RalveBex.Game.UI
{
    public class UiLevel : GameObj
    {
        private Sprite sprite;
        private SpriteT spriteNum1;
        private SpriteT spriteNum2;
        /// <summary>
        /// Hit area sized from the Unplayed cake texture in every state; its corner is only set by
        /// the X and Y setters, so it sits at 0,0 until they run.
        /// </summary>
        private Rectangle touchBounds;
        private Sprite newSprite = null;
        private RawLevel rawLvl;

        /// <summary>
        /// Horizontal offsets from the button's centre for the tens tile, the units tile and a lone
        /// digit; NUM1_OFFSET_Y is subtracted in the Y setter, so the digits end up 50 above the
        /// centre.
        /// </summary>
        private int NUM10_OFFSET_X = -64;
        private int NUM2_OFFSET_X = -34;
        private int NUM_OFFSET_X = -60;
        private int NUM1_OFFSET_Y = -50;

        private bool locked;

        /// <summary>
        /// Badge fade state: startTimer is a hold before the next fade, fadeTimer is time spent in
        /// the current fade, fadeIn picks its direction, and each fade lasts FADE_TIME seconds.
        /// </summary>
        private float startTimer = 0;
        private float fadeTimer = 0;
        private bool fadeIn = false;
        private float FADE_TIME = 1f;

        public UiLevel(Scene sc, RawLevel rawLvl)
        {
            this.locked = DmPlayer.instance.getPack(MainGame.getCurPack()).isLevelLocked(rawLvl.setNum, rawLvl.puzzleNum);
            this.rawLvl = rawLvl;
            this.touchBounds = new Rectangle(0, 0, ResourceManager.getTexture("Buttons.Cake.Unplayed").Width, ResourceManager.getTexture("Buttons.Cake.Unplayed").Height);

            // Locked levels get only the lock sprite, with no digits and no badge, which is why
            // the setters skip the digit sprites when locked and newSprite stays null.
            if (locked)
            {
                this.sprite = new Sprite("Buttons.WorldLocked");
                this.sprite.CenterSprite();
                sc.AddChild(this.sprite);
            }
            else
            {
                // Only the unlocked-but-unplayed state gets a badge; any state other than unlocked
                // or complete falls through to the trophy.
                if (DmPlayer.instance.getPack(MainGame.getCurPack()).getLevelCompleteState(rawLvl.setNum, rawLvl.puzzleNum) == DmPack.LEVEL_UNLOCKED)
                {
                    this.sprite = new Sprite("Buttons.Cake.Unplayed");
                    this.sprite.CenterSprite();
                    sc.AddChild(this.sprite);
                    this.newSprite = new Sprite("HUD.New");
                    this.sprite.CenterSprite();
                    sc.AddChild(this.newSprite);
                }
                else if (DmPlayer.instance.getPack(MainGame.getCurPack()).getLevelCompleteState(rawLvl.setNum, rawLvl.puzzleNum) == DmPack.LEVEL_COMPLETE)
                {
                    this.sprite = new Sprite("Buttons.Cake.Balloons");
                    this.sprite.CenterSprite();
                    sc.AddChild(this.sprite);
                }
                else
                {
                    this.sprite = new Sprite("Buttons.Cake.Trophy");
                    this.sprite.CenterSprite();
                    sc.AddChild(this.sprite);
                }

                // puzzleNum is zero-based, so the shown number is puzzleNum + 1. For puzzleNum 9
                // the shown number is 10: the tens tile is always tile 1 and the units tile is 9 -
                // 10 + 1 = 0.
                if (rawLvl.puzzleNum + 1 > 9)
                {
                    spriteNum1 = new SpriteT("HUD.Numbers", 10, 1);
                    spriteNum1.setTile(1, 0);
                    spriteNum1.CenterSprite();
                    sc.AddChild(spriteNum1);

                    spriteNum2 = new SpriteT("HUD.Numbers", 10, 1);
                    spriteNum2.setTile(rawLvl.puzzleNum - 10 + 1, 0);
                    spriteNum2.CenterSprite();
                    sc.AddChild(spriteNum2);
                }
                else
                {
                    // For puzzleNum 4 this picks tile 5 of the ten-tile strip.
                    spriteNum1 = new SpriteT("HUD.Numbers", 10, 1);
                    spriteNum1.setTile(rawLvl.puzzleNum + 1, 0);
                    spriteNum1.CenterSprite();
                    sc.AddChild(spriteNum1);
                }
            }
        }

        public bool Locked
        {
            get
            {
                return locked;
            }
        }

        public float X
        {
            set
            {
                this.sprite.X = value;

                // Width / 2 is integer division, so the rectangle's left edge sits half the
                // texture width left of value, centring it under the sprite.
                this.touchBounds.X = value - ResourceManager.getTexture("Buttons.Cake.Unplayed").Width / 2;

                if (!locked)
                {
                    if (rawLvl.puzzleNum + 1 > 9)
                    {
                        this.spriteNum1.X = value + NUM10_OFFSET_X;
                        this.spriteNum2.X = value + NUM2_OFFSET_X;
                    }
                    else
                    {
                        this.spriteNum1.X = value + NUM_OFFSET_X;
                    }
                }

                if (this.newSprite != null)
                {
                    this.newSprite.X = value - ResourceManager.getTexture("HUD.New").Width / 2;
                }
            }
            get
            {
                return this.sprite.X;
            }
        }

        public float Y
        {
            set
            {
                this.sprite.Y = value;

                this.touchBounds.Y = value - ResourceManager.getTexture("Buttons.Cake.Unplayed").Height / 2;

                if (!locked)
                {
                    if (rawLvl.puzzleNum + 1 > 9)
                    {
                        // Subtracting the -50 offset places both digits 50 above value.
                        this.spriteNum1.Y = value - NUM1_OFFSET_Y;
                        this.spriteNum2.Y = value - NUM1_OFFSET_Y;
                    }
                    else
                    {
                        this.spriteNum1.Y = value - NUM1_OFFSET_Y;
                    }
                }

                if (this.newSprite != null)
                {
                    // The badge goes half its texture height below value in pack 0 and half its
                    // height above it in any other pack.
                    if (MainGame.getCurPack() == 0)
                    {
                        this.newSprite.Y = value - ResourceManager.getTexture("HUD.New").Height / 2;
                    }
                    else
                    {
                        this.newSprite.Y = value + ResourceManager.getTexture("HUD.New").Height / 2;
                    }
                }
            }
            get
            {
                return this.sprite.Y;
            }
        }

        public Rectangle getTouchBounds()
        {
            return this.touchBounds;
        }

        public void Draw()
        {

        }

        public void Update(float dt)
        {
            if (this.newSprite != null)
            {
                // Worked cycle: with startTimer 0 and fadeIn false, the badge first fades out over
                // one second (fadeTimer 0.25 gives alpha 0.75), then fades in over one second,
                // then stays opaque while startTimer counts down from FADE_TIME, and repeats.
                if (startTimer <= 0)
                {
                    this.fadeTimer += dt;

                    if (fadeIn)
                    {
                        float alpha = this.fadeTimer / FADE_TIME;
                        if (alpha > 1)
                            alpha = 1;

                        this.newSprite.Color.A = alpha;

                        // The clamp above makes this exact comparison reachable once fadeTimer
                        // passes FADE_TIME; resetting startTimer starts the hold before the next
                        // fade-out.
                        if (alpha == 1)
                        {
                            this.fadeTimer = 0;
                            startTimer = FADE_TIME;
                            this.fadeIn = false;
                        }
                    }
                    else
                    {
                        float alpha = this.fadeTimer / FADE_TIME;
                        if (alpha > 1)
                            alpha = 1;

                        this.newSprite.Color.A = 1 - alpha;

                        // No hold after fading out: the next frame starts fading back in.
                        if (alpha == 1)
                        {
                            this.fadeTimer = 0;
                            this.fadeIn = true;
                        }
                    }
                }
                else
                {
                    startTimer -= dt;
                }
            }
        }

        /// <summary>
        /// Zero-based puzzle index, passed with GetWorldId to MainGame.startGame.
        /// </summary>
        internal int GetLevelId()
        {
            return rawLvl.puzzleNum;
        }

        internal int GetWorldId()
        {
            return rawLvl.setNum;
        }
    }
}
