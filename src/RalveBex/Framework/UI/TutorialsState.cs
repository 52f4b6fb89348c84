/*
 * Runs the tutorials screen, which shows one page sprite at a time with back and forward buttons.
 * The constructor builds the list of page image paths. It takes each tutorial that belongs to no
 * pack (a negative pack) or to the current pack. init must then be called to schedule updates and
 * show page 0, the help page built from a named resource. Update turns touches into a gesture and
 * acts only on taps. Back switches to the menu-select state, and Forward steps through the pages,
 * wrapping round to the help page. Only the page on screen holds a file texture, and changing page
 * disposes it.
 */
using System.Collections.Generic;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;

using RalveBex.Game;
using RalveBex.Game.Puzzle.Levels;

namespace RalveBex.Framework.UI
{
    /// <summary>
    /// Tutorials screen of the main menu: the help page, then the pages of the current pack's tutorials.
    /// </summary>
    public class TutorialsState : GameState
    {
        PenguinPanic.Sprite background;
        PenguinPanic.Sprite title;
        PenguinPanic.Sprite page;
        PenguinPanic.Sprite buttonBack;
        PenguinPanic.Sprite buttonForward;

        // page 0 is the always loaded help page, the others are loaded from these files
        List<string> pageFiles;
        /// <summary>
        /// Texture read from a file for the current page. It is null on page 0, is owned by this
        /// state and is disposed when the page changes.
        /// </summary>
        Texture2D pageTex = null;
        int curPage = 0;

        Vector2 backPos;
        Rectangle backTouch;

        Vector2 forwardPos;
        Rectangle forwardTouch;

        PenguinPanic.Gesture gesture = new PenguinPanic.Gesture();

        public TutorialsState()
        {
            Common.TransformForDevice(this);

            background = new PenguinPanic.Sprite("Background.Generic.Back");
            AddChild(background, -100);

            title = new PenguinPanic.Sprite("HUD.Tutorials");
            title.X = 20;
            title.Y = PenguinPanic.AppMain.Height - 60;
            AddChild(title);

            // Starting expired means idle frames return early and the first touch creates a fresh
            // Gesture.
            gesture.Expired = true;

            pageFiles = new List<string>();
            foreach (RawTutorial t in LevelGenerator.getTutorials())
            {
                if (t.pack >= 0 && t.pack != MainGame.getCurPack())
                    continue;

                string packMod = "";
                // Tutorial id 3 with 2 pages in pack 1 gives "Pack1Tutorial3Overlay1.png" and
                // "Pack1Tutorial3Overlay2.png". A tutorial for every pack has no Pack prefix.
                if (t.pack >= 0)
                    packMod = "Pack" + MainGame.getCurPack();

                for (int i = 1; i <= t.tutorialPages; i++)
                {
                    pageFiles.Add("/Application/Resources/Art/Tutorials/" + packMod + "Tutorial" + t.tutorialId + "Overlay" + i + ".png");
                }
            }

            backPos = new Vector2(PenguinPanic.AppMain.Width - Common.BACK_X, PenguinPanic.AppMain.Height - Common.BACK_Y);
            // The tap area is the button texture centred on backPos. A 100x100 texture centred at
            // (x, y) covers x-50..x+50 and y-50..y+50.
            backTouch = new Rectangle((int)(backPos.X - ResourceManager.getTexture("Buttons.Back").Width / 2), (int)(backPos.Y - ResourceManager.getTexture("Buttons.Back").Height / 2), ResourceManager.getTexture("Buttons.Back").Width, ResourceManager.getTexture("Buttons.Back").Height);

            // Forward shares Back's X, but its Y is BACK_Y from the other end of the range.
            forwardPos = new Vector2(PenguinPanic.AppMain.Width - Common.BACK_X, Common.BACK_Y);
            forwardTouch = new Rectangle((int)(forwardPos.X - ResourceManager.getTexture("Buttons.Forward").Width / 2), (int)(forwardPos.Y - ResourceManager.getTexture("Buttons.Forward").Height / 2), ResourceManager.getTexture("Buttons.Forward").Width, ResourceManager.getTexture("Buttons.Forward").Height);

            buttonBack = new PenguinPanic.Sprite("Buttons.Back");
            buttonBack.CenterSprite();
            buttonBack.X = backPos.X;
            buttonBack.Y = backPos.Y;
            AddChild(buttonBack);

            buttonForward = new PenguinPanic.Sprite("Buttons.Forward");
            buttonForward.CenterSprite();
            buttonForward.X = forwardPos.X;
            buttonForward.Y = forwardPos.Y;
            AddChild(buttonForward);
        }

        public void init()
        {
            ScheduleUpdate(0);
            showPage(0);
        }

        private void showPage(int num)
        {
            // The old sprite and its file texture go before the new page loads, so at most one
            // page texture is held.
            RemoveChild(page, true);
            if (pageTex != null)
            {
                pageTex.Dispose();
                pageTex = null;
            }

            curPage = num;
            if (curPage == 0)
            {
                page = new PenguinPanic.Sprite("AlwaysLoadedTutorial");
            }
            else
            {
                // Page n reads pageFiles[n-1], because page 0 is the help page and has no file.
                pageTex = new Texture2D(pageFiles[curPage - 1], false);
                page = new PenguinPanic.Sprite(pageTex);
            }
            page.CenterSprite();
            page.X = PenguinPanic.AppMain.Width / 2;
            page.Y = PenguinPanic.AppMain.Height / 2;
            // Order -1 keeps the page above the background, which was added at -100.
            AddChild(page, -1);
        }

        public override void Update(float dt)
        {
            List<TouchData> touches = Touch.GetData(0);
            if (touches.Count == 0)
            {
                // With no touch and the gesture already finished, there is nothing to update.
                if (gesture.Expired)
                    return;

                // The live gesture still gets this update with an empty touch list, so it sees the
                // release.
                gesture.Expired = true;
            }
            else
            {
                if (gesture.Expired)
                {
                    gesture = new PenguinPanic.Gesture();
                }
            }
            gesture.UpdateGesture(dt, touches);
            if (gesture.Handled)
                return;

            if (gesture.Type == PenguinPanic.Gesture.Tap)
            {
                if (Common.Contains(backTouch, gesture.Position))
                {
                    SoundManager.PlaySound("sound.tap");
                    MainGame.setState(MainGame.STATE_MENUSELECT);
                }
                else if (Common.Contains(forwardTouch, gesture.Position))
                {
                    SoundManager.PlaySound("sound.tap");
                    // With 3 files there are 4 pages: from page 3, (3+1)%4 = 0 returns to the help
                    // page. With no files, %1 keeps reloading page 0.
                    showPage((curPage + 1) % (pageFiles.Count + 1));
                }
            }
        }
    }
}
