/*
 * Drives the club world selection screen, which offers two bonus worlds that open only after the
 * matching main pack is 100% complete. The constructor builds a fixed scene of backgrounds, two
 * world buttons, a back button, and either a trophy or a lock over each world. It also prepares a
 * warning dialog that stays detached until it is needed. Each Update turns the background and
 * plays the one-off "world cleared" overlay when MainGame.Completed100Node is set. It then fades
 * the warning dialog in or out and turns a finished tap gesture into navigation or the warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;

using RalveBex.Framework.UI;
using RalveBex.Framework;
using RalveBex.Game;
using RalveBex.Game.DataModel;
using RalveBex.Game.Puzzle;
using RalveBex.Game.Puzzle.Levels;
using PenguinPanic;

namespace RalveBex
{    
	/// <summary>
	/// Scene node for the bonus world menu; all of its per-frame behaviour runs in Update, which
	/// the constructor registers with ScheduleUpdate.
	/// </summary>
	public class ClubWorldState : GameState
	{
        /// <summary>
        /// Seconds the warning dialog takes to fade in; fading out uses half of this, so 0.25
        /// seconds.
        /// </summary>
        private const float PURCHASE_FADE_IN = 0.5f;
        
        // Constant Sprites
        private Sprite background1; 
        private Sprite background2;
        private Sprite background3;
        
        /// <summary>
        /// Rotated every frame in Update and drawn between the back and fore background layers.
        /// </summary>
        private Sprite backgroundAnim;
        private Sprite buttonBack;
        
        /// <summary>
        /// The warning dialog pieces start at alpha 0 and are attached to the scene only by
        /// showWarningPopup(true).
        /// </summary>
        private Sprite papaSpeakDlg;
        private Sprite blkBack;
        private TextSprite purTxt1;
        private TextSprite purTxt2;
        private TextSprite purTxt3;
        
        Vector2 buttonOrigin;
        Vector2 backPos;
        
        /// <summary>
        /// Index 0 is the cake world and index 1 the clown world; worldTouch, worldOrigin and
        /// trophyPos all share this indexing.
        /// </summary>
        private Rectangle backTouch;
        private Rectangle[] worldTouch;
        private Vector2[] worldOrigin;
        private List<Vector2> trophyPos;
        
        private Gesture gesture = new Gesture();
        
        /// <summary>
        /// Final size of a trophy over a world button; the clear animation shrinks its trophy down
        /// to this value.
        /// </summary>
        private float finalTrophyScale = 0.2f;
        private float finalLockScale = 0.6f;
        
        private SavingOverlay saveOlay;
        
        /// <summary>
        /// purTimer is shared by the fade-in and the fade-out; purAlpha runs from 0 (hidden) to 1
        /// (fully shown).
        /// </summary>
        private float purTimer = 0.0f;
        private float purAlpha = 0.0f;
        /// <summary>
        /// showingWarningDlg is the state the dialog is fading toward, while addedPopup records
        /// whether its sprites are currently children of the scene.
        /// </summary>
        private bool showingWarningDlg = false;
        private bool addedPopup = false;
        
        /// <summary>
        /// These stay null unless the state is built with MainGame.Completed100Node &gt;= 0.
        /// </summary>
        private Sprite clearScreenAnim = null;
        private Sprite clearTrophy = null;
        private Sprite clearBanner = null;
        private float clearTimer = 0.0f;
        /// <summary>
        /// Seconds after construction at which the clear overlay starts fading out and at which it
        /// is removed.
        /// </summary>
        float CLEAR_AWAY_START = 2.0f;
        float CLEAR_AWAY_END = 3.5f;
        
		public ClubWorldState(int worldId) 
			: base()
		{
			Common.TransformForDevice(this);
            
            MainGame.Is100Mode = true;

            saveOlay = new SavingOverlay(this);
            
            // CONSTANT VISUALS
            background1 = new Sprite("Background.World.Back");
            // Y is the screen height minus the texture height, so the texture's far edge lines up
            // with the screen's edge.
            background1.Position = new Vector2(0, AppMain.Height -
                                                    ResourceManager.getTexture("Background.World.Back").Height);
            // Z orders -100, -99 and -98 put the spinning layer between the back and fore images,
            // behind every sprite added at the default z.
            AddChild(background1, -100);
            background2 = new Sprite("Background.World.Fore");
            AddChild(background2, -98);
            backgroundAnim = new Sprite("Background.World.Anim");
            backgroundAnim.CenterSprite();
            backgroundAnim.Scale = new Vector2(2, 2);
            backgroundAnim.Position = new Vector2(AppMain.Width / 2, AppMain.Height - ResourceManager.getTexture("Background.World.Anim").Height / 2 + 50);
            AddChild(backgroundAnim, -99);
            
            ScheduleUpdate(0);
            
            // Hit rectangles sit at fixed screen coordinates and take their size from the button
            // textures, so touch areas match the art whatever its size.
            worldTouch = new Rectangle[] { new Rectangle(161,
                                                         255,
                                                         ResourceManager.getTexture("Buttons.Cake").Width,
                                                         ResourceManager.getTexture("Buttons.Cake").Height),
                                           new Rectangle(349,
                                                         196,
                                                         ResourceManager.getTexture("Buttons.Clown").Width,
                                                         ResourceManager.getTexture("Buttons.Clown").Height) };
            worldOrigin = new Vector2[] { new Vector2(ResourceManager.getTexture("Buttons.Cake").Width/2, ResourceManager.getTexture("Buttons.Cake").Height / 2),
                                          new Vector2(ResourceManager.getTexture("Buttons.Clown").Width / 2, ResourceManager.getTexture("Buttons.Clown").Height / 2)};

            Sprite center1 = new Sprite("Buttons.Cake");
			center1.CenterSprite();
            // Each button sprite is centred on its hit rectangle; for example, a 100-pixel-wide
            // cake texture gives X = 161 + 50 = 211.
            center1.Position = new Vector2(worldTouch[0].X + worldOrigin[0].X,
                                           worldTouch[0].Y + worldOrigin[0].Y);
            AddChild(center1);
            center1 = new Sprite("Buttons.Clown");
			center1.CenterSprite();
            center1.Position = new Vector2(worldTouch[1].X + worldOrigin[1].X,
                                           worldTouch[1].Y + worldOrigin[1].Y);
            AddChild(center1);
            
            buttonOrigin = new Vector2(ResourceManager.getTexture("Buttons.Back").Width / 2,
                                       ResourceManager.getTexture("Buttons.Back").Height / 2);
            // The back button is placed by fixed offsets from the top-right screen corner, and its
            // touch rectangle is the texture-sized box centred there.
            backPos = new Vector2(AppMain.Width - Common.BACK_X,
                                  AppMain.Height - Common.BACK_Y);
			backTouch = new Rectangle((int)(backPos.X - ResourceManager.getTexture("Buttons.Back").Width / 2),
                                      (int)(backPos.Y - ResourceManager.getTexture("Buttons.Back").Height / 2),
                                      ResourceManager.getTexture("Buttons.Back").Width,
                                      ResourceManager.getTexture("Buttons.Back").Height);

            buttonBack = new Sprite("Buttons.Back");
			buttonBack.CenterSprite();
            buttonBack.X = backPos.X;
            buttonBack.Y = backPos.Y;
            AddChild(buttonBack);
            
            papaSpeakDlg = new Sprite("Dialog.Papa");
            papaSpeakDlg.CenterSprite();
            papaSpeakDlg.X = AppMain.Width/2;
            papaSpeakDlg.Y = AppMain.Height/2;
            papaSpeakDlg.Color.A = 0.0f;
            blkBack = new Sprite("Background.Back");
            blkBack.Color.A = 0.0f;
            
            // Three lines at X 390, each 30 units apart; a tap on a locked world replaces purTxt3
            // with that world's name.
            purTxt1 = new TextSprite("Extra challenging puzzles await", ResourceManager.getTexture("Dialog.Papa").Width, 50);
            purTxt1.X = 390;
            purTxt1.Y = 270;
            purTxt1.Color = new Vector4(1.0f,1.0f,1.0f, 1.0f);
            purTxt1.FontSize = 25;
            purTxt2 = new TextSprite("you, but first you need to 100%", ResourceManager.getTexture("Dialog.Papa").Width, 50);
            purTxt2.X = 390;
            purTxt2.Y = 240;
            purTxt2.Color = new Vector4(1.0f,1.0f,1.0f, 1.0f);
            purTxt2.FontSize = 25;
            purTxt3 = new TextSprite("the world!", ResourceManager.getTexture("Dialog.Papa").Width, 50);
            purTxt3.X = 390;
            purTxt3.Y = 210;
            purTxt3.Color = new Vector4(1.0f,1.0f,1.0f, 1.0f);
            purTxt3.FontSize = 25;
            
            // Trophy anchors lie 20 units from the hit rectangle origins on Y.
            trophyPos = new List<Vector2>();
            trophyPos.Add(new Vector2(161, 275));
            trophyPos.Add(new Vector2(349, 216));
            
            // Clubworld completion trophies
            for (int world = 0; world < 2; world++)
            {
                // The node celebrated this visit is skipped here, because clearTrophy animates
                // into that spot instead; a world without a trophy gets a lock when its main pack
                // is not at 100%.
                if (DmPlayer.instance.getPack(2).isNodeComplete(world) && MainGame.Completed100Node != world)
                {
                    Sprite trophy = new Sprite("BigTrophy");
                    trophy.CenterSprite();
                    trophy.Position = new Vector2(trophyPos[world].X,
                                                   trophyPos[world].Y);
                    trophy.Scale = new Vector2(finalTrophyScale, finalTrophyScale);
                    AddChild(trophy);
                }
                else if (!DmPlayer.instance.getPack(DmPlayer.getPackId(world)).is100Percent())
                {
                    Sprite but = new Sprite("Buttons.WorldLocked");
                    but.CenterSprite();
                    but.Position = new Vector2(worldTouch[world].X + worldOrigin[world].X,
                                                   worldTouch[world].Y + worldOrigin[world].Y - ResourceManager.getTexture("Buttons.WorldLocked").Height/2);
                    but.Scale = new Vector2(finalLockScale, finalLockScale);
                    AddChild(but);
                }
            }
            
            // Clear world state
            if (MainGame.Completed100Node >= 0)
            {
                clearScreenAnim = new Sprite("Background.World.Anim");
                clearScreenAnim.CenterSprite();
                clearScreenAnim.Scale = new Vector2(2, 2);
                clearScreenAnim.Position = new Vector2(AppMain.Width / 2, AppMain.Height - ResourceManager.getTexture("Background.World.Anim").Height / 2 + 50);
                AddChild(clearScreenAnim);
                
                clearTrophy = new Sprite("BigTrophy");
                clearTrophy.CenterSprite();
                clearTrophy.Position = new Vector2(AppMain.Width / 2, AppMain.Height - ResourceManager.getTexture("Background.World.Anim").Height / 2 + 50);
                AddChild(clearTrophy);
                
                clearBanner = new Sprite("ClubComplete.Banner");
                clearBanner.CenterSprite();
                clearBanner.Position = new Vector2(AppMain.Width / 2, 150);
                AddChild(clearBanner);
            }
		}
        
        public bool blocksDraw()
        {
            return false;
        }
        
        public bool blocksUpdate()
        {
            return false;
        }
        
		public override void Update(float dt)
		{
            // dt * 90 / 2 gives a turn of 45 per second, scaled by Common.DEG2RAD; the negative
            // sign keeps decreasing the angle.
            backgroundAnim.Angle -= dt * 90 * Common.DEG2RAD / 2;
            if (clearScreenAnim != null)
            {
                clearScreenAnim.Angle = backgroundAnim.Angle;
                
                clearTimer += dt;
                // Before 2.0 seconds the overlay only spins; from 2.0 to 3.5 seconds it fades and
                // the trophy travels; after that the overlay is removed.
                if (clearTimer > CLEAR_AWAY_START)
                {
                    if (clearTimer > CLEAR_AWAY_END)
                    {
                        // Completed100Node is reset in the same step that nulls clearScreenAnim,
                        // so the trophyPos lookups below only run while the node index is still
                        // valid.
                        RemoveChild(clearScreenAnim, false);
                        clearScreenAnim = null;
                        MainGame.Completed100Node = -1;
                    }
                    else
                    {
                        // fadeVal goes from 0 to 1 across the 1.5-second window; at clearTimer
                        // 2.75 it is 0.5, giving a trophy scale of 0.2 + (0.8 - 0.4) = 0.6.
                        float fadeVal = (clearTimer - CLEAR_AWAY_START) / (CLEAR_AWAY_END - CLEAR_AWAY_START);   
                        float trophyScale = finalTrophyScale + (1.0f - finalTrophyScale - (1.0f - finalTrophyScale) * fadeVal);
                        clearTrophy.Scale = new Vector2(trophyScale, trophyScale);
                        clearScreenAnim.Color.A = 1.0f - fadeVal;
                        clearBanner.Color.A = 1.0f - fadeVal;
                        
                        // Linear move from the overlay centre (fadeVal 0) to the world's trophyPos
                        // (fadeVal 1), where the static trophy would otherwise be drawn.
                        clearTrophy.X = trophyPos[MainGame.Completed100Node].X + ((AppMain.Width / 2.0f) - trophyPos[MainGame.Completed100Node].X) * (1.0f - fadeVal);
                        clearTrophy.Y = trophyPos[MainGame.Completed100Node].Y + ((AppMain.Height - ResourceManager.getTexture("Background.World.Anim").Height / 2 + 50.0f) - trophyPos[MainGame.Completed100Node].Y) * (1.0f - fadeVal);
                    }
                }
            }
            
            // Fade-in: for example, after 0.25 seconds purAlpha is 0.5 and the black backdrop is
            // 0.25, since the backdrop never goes above half opacity.
            if (showingWarningDlg && purAlpha != 1.0f)
            {
                purTimer += dt;
                purAlpha = purTimer / PURCHASE_FADE_IN;
                if (purAlpha > 1.0f)
                {
                    purAlpha = 1.0f;
                    // Resetting purTimer when full alpha is reached means a later fade-out counts
                    // from zero.
                    purTimer = 0.0f;
                }
                papaSpeakDlg.Color.A = purAlpha;
                purTxt1.Color.A = purAlpha;
                purTxt2.Color.A = purAlpha;
                purTxt3.Color.A = purAlpha;
                blkBack.Color.A = 0.5f * purAlpha;
            }
            
            if (!showingWarningDlg && purAlpha != 0.0f)
            {
                purTimer += dt;
                // The fade-out runs at twice the fade-in speed; for example, 0.1 seconds after
                // starting it gives 1 - 0.1 / 0.25 = 0.6.
                purAlpha = 1.0f - purTimer / (PURCHASE_FADE_IN / 2);
                if (purAlpha < 0.0f)
                {
                    purAlpha = 0.0f;
                    purTimer = 0.0f;
                    // The sprites stay attached during the whole fade-out and are detached only
                    // once fully transparent.
                    showWarningPopup(false);
                }
                else
                {
                    papaSpeakDlg.Color.A = purAlpha;
                    purTxt1.Color.A = purAlpha;
                    purTxt2.Color.A = purAlpha;
                    purTxt3.Color.A = purAlpha;
                    blkBack.Color.A = 0.5f * purAlpha;
                }
            }
             
            saveOlay.Update(dt);
            
			var touches = Touch.GetData( 0 );
			// With no touches, an already expired gesture ends the frame early; otherwise the
			// gesture is marked expired and gets one more UpdateGesture call with the empty touch
			// list.
			if (touches.Count == 0)
			{
				if (gesture.Expired)
					return;
				gesture.Expired = true;
			}
			else
			{
				if (gesture.Expired)
				{
					// Touching again after the gesture expired starts a new Gesture, so state from
					// the previous touch does not carry over.
					gesture = new Gesture();
				}
			}
            
			gesture.UpdateGesture(dt, touches);
            
			if (gesture.Handled) return;
            
			if (gesture.Type == Gesture.Tap)
			{
                // While the dialog is up, any tap only dismisses it, which starts the fade-out; no
                // button underneath reacts.
                if (showingWarningDlg)
                {
                    showingWarningDlg = false;
                }
                else if (Common.Contains(backTouch, gesture.Position))
                {
                    SoundManager.PlaySound("sound.tap");
                    SoundManager.PlayMusic("music.menu", true);
                    
					MainGame.setState(MainGame.STATE_THEMESELECT);
                }
                else if (DmPlayer.instance.getPack(MainGame.getCurPack()).getNodeCount() > 0 && Common.Contains(worldTouch[0], gesture.Position)) 		{
                    // Entering the cake world needs main pack 0 at 100%; otherwise the dialog
                    // opens with that world's name.
                    if (DmPlayer.instance.getPack(0).is100Percent())
                    {
                        SoundManager.PlaySound("sound.tap");
                        MainGame.setLevelView(0, ResourceManager.THEME_DEFAULT);
                        MainGame.setThemeResourceId(Common.THEMEID_DEFAULT);
                    }
                    else
                    {
                        purTxt3.Text = "the Birthday Party World!";
                        showWarningPopup(true);
                    }
				}
                else if (DmPlayer.instance.getPack(MainGame.getCurPack()).getNodeCount() > 1 && Common.Contains(worldTouch[1], gesture.Position)) 		{
                    // Same gate for the clown world, using main pack 1.
                    if (DmPlayer.instance.getPack(1).is100Percent())
                    {
                        SoundManager.PlaySound("sound.tap");
                        MainGame.setLevelView(1, ResourceManager.THEME_CIRCUS);
                        MainGame.setThemeResourceId(Common.THEMEID_CIRCUS);
                    }
                    else
                    {
                        purTxt3.Text = "the Circus Party World!";
                        showWarningPopup(true);
                    }
				}
			}
		}
        
        /// <summary>
        /// Attaches or detaches the dialog sprites; fades are handled in Update, which calls this
        /// with false once the fade-out ends.
        /// </summary>
        internal void showWarningPopup(bool show)
        {
            if (show)
            {
                showingWarningDlg = true;
                // addedPopup stops the sprites from being added twice when the dialog is reopened
                // while it is still fading out.
                if (!addedPopup)
                {
                    addedPopup = true;
                    AddChild(blkBack);
                    AddChild(papaSpeakDlg);
                    AddChild(purTxt1);
                    AddChild(purTxt2);
                    AddChild(purTxt3);
                }
            }
            else
            {
                if (addedPopup)
                {
                    addedPopup = false;
                    RemoveChild(blkBack, false);
                    RemoveChild(papaSpeakDlg, false);
                    RemoveChild(purTxt1, false);
                    RemoveChild(purTxt2, false);
                    RemoveChild(purTxt3, false);
                }
            }
        }
        
		/// <summary>
		/// Always reports false.
		/// </summary>
		internal bool handleBack()
		{
            return false;
        }
	}
}
