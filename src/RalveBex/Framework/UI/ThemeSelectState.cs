/*
 * Theme selection screen: three theme cards and a back button over a scrolling tiled backdrop,
 * with a caption line that cycles through three progress percentages. Update fades the captions,
 * scrolls the backdrop, then turns touches into a gesture. A tap on a card records resourceId and
 * themeId and shows a loading overlay. The following Update sees resourceId set and calls
 * loadWorld, which swaps resources and music and switches to the world state. A tap on back goes
 * to the menu-select state instead.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;

using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

using RalveBex.Game;

using RalveBex.Game.DataModel;
using RalveBex.Game.Puzzle;
using RalveBex.Game.Puzzle.Creatures;
using RalveBex.Game.Puzzle.Objects;

using RalveBex.Framework;

namespace RalveBex.Framework.UI
{
	public class ThemeSelectState : GameState
	{
        bool ignoreTick = true;

        PenguinPanic.Sprite background;
        PenguinPanic.Sprite scrollSp;
        /// <summary>
        /// UV offset of the backdrop, advanced each frame and kept within 0..1 on each axis.
        /// </summary>
        Vector2 scrollSpT;

        float prevScroll = 0;

        PenguinPanic.Gesture gesture = new PenguinPanic.Gesture();

        /// <summary>
        /// Both stay -1 until a card is tapped; resourceId &gt;= 0 is what makes Update call
        /// loadWorld.
        /// </summary>
        int resourceId = -1;
        int themeId = -1;

        /// <summary>
        /// Caption timeline in seconds: hold until 2, fade out until 3, fade the next caption in
        /// until 4, then restart at 0.
        /// </summary>
        private const float STAT_FADE_START = 2f;
        private const float STAT_FADE_SWAP = 3f;
        private const float STAT_FADE_IN = 4f;

        /// <summary>
        /// Which caption, 1 to 3, is showing or fading.
        /// </summary>
        int curStat = 1;
        float statTimer = 0;
        float alpha = 0;

        List<bool> leftCenter;
        List<PenguinPanic.Sprite> buttons;
        PenguinPanic.Sprite buttonDefault;
        PenguinPanic.Sprite buttonCircus;
        PenguinPanic.Sprite buttonClub;
        PenguinPanic.Sprite buttonBack;

		Vector2 centerPos;

        Vector2 defaultPos;
        Rectangle defaultTouch;

        Vector2 circusPos;
        Rectangle circusTouch;

        Vector2 clubPos;
        Rectangle clubTouch;

        Vector2 backPos;
        Rectangle backTouch;

        PenguinPanic.TextSprite stat1;
        PenguinPanic.TextSprite stat2;
        PenguinPanic.TextSprite stat3;

		public ThemeSelectState()
		{
            Common.TransformForDevice(this);

            MainGame.Is100Mode = false;

            background = new PenguinPanic.Sprite("Background.ThemeSelect.Back");
            AddChild(background, -100);

            scrollSp = new PenguinPanic.Sprite("Background.ThemeSelect.Fore");
            // Scaling the sprite by 4 and its UVs by 4 with repeat wrap tiles the texture four
            // times each way at its own size.
            scrollSp.Scale = new Vector2(4f, 4f);
            scrollSp.UV.S = new Vector2(4f, 4f);
            scrollSp.TextureInfo.Texture.SetWrap(TextureWrapMode.Repeat);
            scrollSpT = new Vector2();

            AddChild(scrollSp);

            // Starts expired, so an Update with no touches returns early instead of updating a
            // gesture.
            gesture.Expired = true;

            PenguinPanic.Sprite ol = new PenguinPanic.Sprite("Background.ThemeSelect.Overlay");
            ol.X = 65f;
            ol.Y = PenguinPanic.AppMain.Height - 20f - ResourceManager.getTexture("Background.ThemeSelect.Overlay").Height;
            AddChild(ol);

			backPos = new Vector2 (PenguinPanic.AppMain.Width - Common.BACK_X, PenguinPanic.AppMain.Height - Common.BACK_Y);

            // Cards sit 300 units apart on one row: X 65, 365 and 665 at Y 70.
            defaultPos = new Vector2(65f, 70f);
            circusPos = new Vector2(defaultPos.X + 300f, defaultPos.Y);
            clubPos = new Vector2(circusPos.X + 300f, circusPos.Y);

            centerPos = new Vector2(circusPos.X, circusPos.Y);

            // Each touch area is anchored at its card position and sized to that card's texture.
            defaultTouch = new Rectangle((int)defaultPos.X, (int)defaultPos.Y, ResourceManager.getTexture("Poleroids.Default").Width, ResourceManager.getTexture("Poleroids.Default").Height);
            circusTouch = new Rectangle((int)circusPos.X, (int)circusPos.Y, ResourceManager.getTexture("Poleroids.Circus").Width, ResourceManager.getTexture("Poleroids.Circus").Height);
            clubTouch = new Rectangle((int)clubPos.X, (int)clubPos.Y, ResourceManager.getTexture("Poleroids.Club").Width, ResourceManager.getTexture("Poleroids.Club").Height);
            // The back button is centred on backPos, so its touch area is shifted back by half the
            // texture size.
            backTouch = new Rectangle((int)(backPos.X - ResourceManager.getTexture("Buttons.Back").Width / 2), (int)(backPos.Y - ResourceManager.getTexture("Buttons.Back").Height / 2), ResourceManager.getTexture("Buttons.Back").Width, ResourceManager.getTexture("Buttons.Back").Height);

            //Create sprites
            buttons = new List<PenguinPanic.Sprite>();
            leftCenter = new List<bool>();
            
            buttonDefault = new PenguinPanic.Sprite("Poleroids.Default");
            buttonDefault.X = defaultPos.X;
            buttonDefault.Y = defaultPos.Y;
            AddChild(buttonDefault);
			buttons.Add(buttonDefault);
            leftCenter.Add(true);

            buttonCircus = new PenguinPanic.Sprite("Poleroids.Circus");
            buttonCircus.X = circusPos.X;
            buttonCircus.Y = circusPos.Y;
            AddChild(buttonCircus);
            buttons.Add(buttonCircus);
            leftCenter.Add(false);

            buttonClub = new PenguinPanic.Sprite("Poleroids.Club");
            buttonClub.X = clubPos.X;
            buttonClub.Y = clubPos.Y;
            AddChild(buttonClub);
            buttons.Add(buttonClub);
            leftCenter.Add(false);

            buttonBack = new PenguinPanic.Sprite("Buttons.Back");
            buttonBack.CenterSprite();
            buttonBack.X = backPos.X;
            buttonBack.Y = backPos.Y;
            AddChild(buttonBack);
            
            // All three captions share one spot. Only stat1 starts opaque; the others start at
            // alpha 0 and are revealed by the fade cycle in Update.
            stat1 = new PenguinPanic.TextSprite("Puzzles Unlocked: " + DmPlayer.instance.LevelUnlockedPercent + "%", 700, 50);
            stat1.X = 120;
            stat1.Y = PenguinPanic.AppMain.Height - 90;
            stat1.Color = new Sce.PlayStation.Core.Vector4(0f, 0f, 0f, 1f);
            stat1.FontSize = 50;
            AddChild(stat1);

            stat2 = new PenguinPanic.TextSprite("Puzzles Completed: " + DmPlayer.instance.LevelCompletePercent + "%", 700, 50);
            stat2.X = 120;
            stat2.Y = PenguinPanic.AppMain.Height - 90;
            stat2.Color = new Sce.PlayStation.Core.Vector4(0f, 0f, 0f, 0f);
            stat2.FontSize = 50;
            AddChild(stat2);

            stat3 = new PenguinPanic.TextSprite("Puzzles Cleared: " + DmPlayer.instance.LevelClearedPercent + "%", 700, 50);
            stat3.X = 120;
            stat3.Y = PenguinPanic.AppMain.Height - 90;
            stat3.Color = new Sce.PlayStation.Core.Vector4(0f, 0f, 0f, 0f);
            stat3.FontSize = 50;
            AddChild(stat3);
		}

		/// <summary>
		/// Asks the GameEngine2D scheduler to call Update every frame.
		/// </summary>
		public void init()
		{
			ScheduleUpdate (0);
		}

        public override void Update(float dt)
		{
            // True if the timer was still before the swap point at the start of this frame, so the
            // caption switch below happens on exactly one frame per cycle.
            bool firstPass = false;
            if (statTimer < STAT_FADE_SWAP)
            {
                firstPass = true;
            }

            statTimer += dt;

            if (statTimer > STAT_FADE_START)
            {
                if (statTimer < STAT_FADE_SWAP)
                {
                    // Fade-out from 1 to 0 across 2..3 s; at 2.5 s alpha is 0.5.
                    alpha = 1 - (statTimer - STAT_FADE_START) / (STAT_FADE_SWAP - STAT_FADE_START);
                    if (alpha < 0)
                    {
                        alpha = 0;
                    }

                    switch (curStat)
                    {
                        case 1:
                            stat1.Color.A = alpha;
                            break;
                        case 2:
                            stat2.Color.A = alpha;
                            break;
                        case 3:
                            stat3.Color.A = alpha;
                            break;
                    }
                }
                else
                {
                    // On the frame that crosses 3 s, the outgoing caption gets the last fade-out
                    // alpha and curStat advances, wrapping 3 back to 1.
                    if (firstPass)
                    {
                        switch (curStat)
                        {
                            case 1:
                                stat1.Color.A = alpha;
                                break;
                            case 2:
                                stat2.Color.A = alpha;
                                break;
                            case 3:
                                stat3.Color.A = alpha;
                                break;
                        }

                        curStat++;
                        if (curStat > 3)
                        {
                            curStat = 1;
                        }
                    }

                    // Fade-in of the new caption across 3..4 s; at 3.25 s alpha is 0.25.
                    alpha = (statTimer - STAT_FADE_SWAP) / (STAT_FADE_IN - STAT_FADE_SWAP);
                    if (alpha > 1)
                    {
                        alpha = 1;
                    }

                    switch (curStat)
                    {
                        case 1:
                            stat1.Color.A = alpha;
                            break;
                        case 2:
                            stat2.Color.A = alpha;
                            break;
                        case 3:
                            stat3.Color.A = alpha;
                            break;
                    }

                    // Once the caption is fully shown the timer restarts, which gives it a 2 s
                    // hold before its own fade-out.
                    if (alpha == 1)
                    {
                        statTimer = 0;
                    }
                }
            }

            // Scrolls the backdrop diagonally at 0.1 UV per second, a full wrap every 10 seconds.
            scrollSpT.X += 0.1f * dt;
            scrollSpT.Y += 0.1f * dt;

            if (scrollSpT.X > 1f)
            {   
                scrollSpT.X -= 1f;
            }
            if (scrollSpT.Y > 1f)
            {
                scrollSpT.Y -= 1f;
            }

            scrollSp.UV.T = scrollSpT;

            // A selection is acted on one frame after the tap, once the loading overlay added
            // below is attached.
            if (resourceId >= 0)
            {
                loadWorld();
            }

			for (int i = 0; i < buttons.Count; i++) 
			{
				if(buttons[i].X < centerPos.X)
				{
					leftCenter[i] = true;
				}
				else
				{
					leftCenter[i] = false;
				}
				if(buttons[i].X == centerPos.X)
				{
					leftCenter[i] = true;
				}
			}

            List<TouchData> touches = Touch.GetData(0);

            // With no touches, return at once if the gesture already ended. Otherwise mark it
            // expired and still pass this empty frame to UpdateGesture.
            if (touches.Count == 0)
            {
                if (gesture.Expired) return;
                else
                {
                    gesture.Expired = true;
                }
            }
            else
            {
                // A new touch after an expired gesture starts a fresh Gesture object.
                if (gesture.Expired)
                {
                    gesture = new PenguinPanic.Gesture();
                }
            }

            gesture.UpdateGesture(dt, touches);

            if (gesture.Handled) {
                return;
            }
            if (gesture.Type == PenguinPanic.Gesture.Tap)
            {
                //Back button
                bool loading = false;

                // The hit tests are separate ifs, not else-ifs, so a position inside several areas
                // runs every matching branch in order, and later ones overwrite resourceId and
                // themeId.
                if (Common.Contains(backTouch, gesture.Position))
                {
                    SoundManager.PlaySound("sound.tap");
                    MainGame.NullifyTheme = true;
                    MainGame.setState(MainGame.STATE_MENUSELECT);
                }
                if (Common.Contains(defaultTouch, gesture.Position))
                {
                    resourceId = ResourceManager.MENUS_DEFAULT;
                    themeId = Common.THEMEID_DEFAULT;
                    loading = true;
                    MainGame.NullifyTutorial = true;
                    MainGame.setThemeResourceId(themeId);
                }
                if (Common.Contains(circusTouch, gesture.Position))
                {
                    resourceId = ResourceManager.MENUS_CIRCUS;
                    themeId = Common.THEMEID_CIRCUS;
                    loading = true;
                    MainGame.NullifyTutorial = true;
                    MainGame.setThemeResourceId(themeId);
                }
                // Unlike the other two cards, this branch does not call
                // MainGame.setThemeResourceId.
                if (Common.Contains(clubTouch, gesture.Position))
                {
                    resourceId = ResourceManager.MENUS_100CLUB;
                    themeId = Common.THEMEID_100CLUB;
                    MainGame.NullifyTutorial = true;
                    loading = true;
                }

                // Dims the screen with a 60% opaque backdrop and centres the loading text while
                // loadWorld waits for the next frame.
                if (loading)
                {
                    //Create load buffer
                    PenguinPanic.Sprite bk = new PenguinPanic.Sprite("Background.Back");
                    bk.Color.A = 0.6f;
                    AddChild(bk);

                    PenguinPanic.Sprite txt = new PenguinPanic.Sprite("Load.Puzzle.Loading.Text");
                    txt.CenterSprite();
                    txt.X = PenguinPanic.AppMain.Width / 2;
                    txt.Y = PenguinPanic.AppMain.Height / 2;
                    AddChild(txt);
                }

            }
		}

        /// <summary>
        /// Replaces the menu resources with those of the chosen world, using resourceId and themeId
        /// set by a tap in Update.
        /// </summary>
        public void loadWorld()
        {

            //Load Resources
            ResourceManager.unloadGameResources(ResourceManager.MENUS);
            ResourceManager.loadGameResources(resourceId);
            MainGame.setWorldResourceId(resourceId);

            ResourceManager.loadAndReplaceMenuMusic(themeId);

            // Looped music keeps playing for the circus theme and is stopped for the others.
            if (themeId != Common.THEMEID_CIRCUS)
            {
                SoundManager.StopLoopedMusic();
            }

            SoundManager.PlaySound("sound.tap");

            MainGame.NullifyTheme = true;
            MainGame.setWorldState(themeId);
        }
	}
}
