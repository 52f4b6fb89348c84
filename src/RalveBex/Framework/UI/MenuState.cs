/*
 * Runs the main menu: layered backgrounds with an animated circus node, four navigation buttons
 * plus an info button, and a credits image toggled over them. Each button has a touch rectangle
 * built from its position and texture size. Update turns raw touch data into one Gesture per touch
 * sequence and hit-tests taps against those rectangles. A navigation tap plays a sound, detaches
 * the background animation and switches MainGame to the matching state. The info button instead
 * hides the buttons behind the credits image until the next tap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using RalveBex.Game;
using RalveBex.Game.DataModel;
using RalveBex.Game.Puzzle.Levels;
using RalveBex.Framework;

namespace RalveBex.Framework.UI
{
    public class MenuState : GameState
    {
        // backgrounds
        private PenguinPanic.Sprite background;
        /// <summary>
        /// Sits between the background at -100 and the foreground at -98. It is handed to
        /// BGAnimCircus, whose Update this menu drives, and every navigation branch detaches it
        /// before changing state.
        /// </summary>
        private Node bgNode;
        private PenguinPanic.Sprite foreground;

        // buttons
        private PenguinPanic.Sprite buttonPlay;
        private PenguinPanic.Sprite buttonTutorials;
        private PenguinPanic.Sprite buttonOptions;
        private PenguinPanic.Sprite buttonExtras;
        private PenguinPanic.Sprite buttonInfo;
        private PenguinPanic.Sprite creditsSp;

        /// <summary>
        /// Placed 20 pixels right of the extras button at the same Y, using the same expression as
        /// buttonInfo.X so the hit area lines up with the info sprite.
        /// </summary>
        private Rectangle creditsTouch;

        /// <summary>
        /// Each Pos and Touch pair keeps a button sprite and its hit rectangle in step; the
        /// constructor derives both from the same vector.
        /// </summary>
        private Vector2 puzzlePos;
        private Rectangle puzzleTouch;

        private Vector2 tutorialsPos;
        private Rectangle tutorialsTouch;

        private Vector2 optionsPos;
        private Rectangle optionsTouch;

        private Vector2 extrasPos;
        private Rectangle extrasTouch;

        //          INPUT STUFF

        private PenguinPanic.Gesture gesture = new PenguinPanic.Gesture();

        /// <summary>
        /// True while the credits image is visible; while it is set, any tap only closes the
        /// credits, so the hidden buttons cannot be hit.
        /// </summary>
        private bool isCredits = false;

        public MenuState()
        {
            // transform and set up backgrounds
            Common.TransformForDevice(this);

            background = new PenguinPanic.Sprite("Background.MainMenu.Back");
            this.AddChild(background, -100);

            bgNode = new Node();
            this.AddChild(bgNode, -99);
            PenguinPanic.BGAnimCircus.Instance.addNode(bgNode, 100);

            foreground = new PenguinPanic.Sprite("Background.MainMenu.Fore");
            this.AddChild(foreground, -98);

            // auto-update scenes
            this.ScheduleUpdate(0);


            // Starts expired so the first touch seen by Update creates a fresh Gesture instead of
            // continuing this one.
            gesture.Expired = true;
        
            // set up position vectors + touch + sprites

            puzzlePos = new Vector2(20, 220);
            tutorialsPos = new Vector2(20, 150);
            optionsPos = new Vector2(20, 80);
            extrasPos = new Vector2(20, 10);

            // The rectangle size is read from the loaded button texture, so these textures must
            // already be in ResourceManager when the menu is constructed.
            puzzleTouch = new Rectangle((int)puzzlePos.X, (int)puzzlePos.Y,
                ResourceManager.getTexture("Buttons.Puzzle").Width,
                ResourceManager.getTexture("Buttons.Puzzle").Height);

            tutorialsTouch = new Rectangle((int)tutorialsPos.X, (int)tutorialsPos.Y,
                ResourceManager.getTexture("Buttons.Tutorials").Width,
                ResourceManager.getTexture("Buttons.Tutorials").Height);

            optionsTouch = new Rectangle((int)optionsPos.X, (int)optionsPos.Y,
                ResourceManager.getTexture("Buttons.Options").Width,
                ResourceManager.getTexture("Buttons.Options").Height);

            extrasTouch = new Rectangle((int)extrasPos.X, (int)extrasPos.Y,
                ResourceManager.getTexture("Buttons.Extras").Width,
                ResourceManager.getTexture("Buttons.Extras").Height);

            creditsTouch = new Rectangle((int)(extrasPos.X + extrasTouch.Width + 20), (int)extrasPos.Y,
                ResourceManager.getTexture("UI.Buttons.Info").Width,
                ResourceManager.getTexture("UI.Buttons.Info").Height);

            buttonPlay = new PenguinPanic.Sprite("Buttons.Puzzle");
            buttonPlay.X = puzzlePos.X;
            buttonPlay.Y = puzzlePos.Y;
            this.AddChild(buttonPlay, 0);

            buttonTutorials = new PenguinPanic.Sprite("Buttons.Tutorials");
            buttonTutorials.X = tutorialsPos.X;
            buttonTutorials.Y = tutorialsPos.Y;
            this.AddChild(buttonTutorials, 1);

            buttonOptions = new PenguinPanic.Sprite("Buttons.Options");
            buttonOptions.X = optionsPos.X;
            buttonOptions.Y = optionsPos.Y;
            this.AddChild(buttonOptions, 2);

            buttonExtras = new PenguinPanic.Sprite("Buttons.Extras");
            buttonExtras.X = extrasPos.X;
            buttonExtras.Y = extrasPos.Y;
            this.AddChild(buttonExtras, 3);

            buttonInfo = new PenguinPanic.Sprite("UI.Buttons.Info");
            buttonInfo.X = extrasPos.X + extrasTouch.Width + 20;
            buttonInfo.Y = extrasPos.Y;
            this.AddChild(buttonInfo, 4);

            creditsSp = new PenguinPanic.Sprite("UI.Back.Credits");
            // The credits image starts fully transparent; it is shown and hidden by alpha alone
            // and stays in the scene throughout.
            creditsSp.Color.A = 0;
            this.AddChild(creditsSp);
        }

        public override void Update(float dt)
        {
            // UPDATE INPUT
            PenguinPanic.BGAnimCircus.Instance.Update(dt);
            List<TouchData> data = Touch.GetData(0);

            // With no touches and an expired gesture, the frame ends early. The first touchless
            // frame after contact marks the gesture expired but still feeds it the empty list, and
            // the next touch after that starts a new Gesture.
            if (data.Count == 0)
            {
                if (gesture.Expired)
                    return;
                else
                    gesture.Expired = true;
            } else if (gesture.Expired) {
                gesture = new PenguinPanic.Gesture();
            }

            gesture.UpdateGesture(dt, data);

            if (gesture.Handled)
                return;

            if (gesture.Type == PenguinPanic.Gesture.Tap)
            {
                // Any tap while the credits show closes them and restores all five buttons to
                // alpha 1, wherever the tap lands.
                if (isCredits) {
                    SoundManager.PlaySound("sound.tap");
                    isCredits = false;
                    creditsSp.Color.A = 0;
                    buttonPlay.Color.A = 1;
                    buttonTutorials.Color.A = 1;
                    buttonOptions.Color.A = 1;
                    buttonExtras.Color.A = 1;
                    buttonInfo.Color.A = 1;
                }
                else {
                    // Rectangles are tested in the order puzzle, tutorials, extras, options,
                    // credits, and the first hit wins; a tap outside all of them does nothing.
                    if (Common.Contains(puzzleTouch, gesture.Position))
                    {
                        SoundManager.PlaySound("sound.tap");
                        // Navigation branches detach the background animation before setState; the
                        // credits branch stays on this screen and leaves it attached.
                        PenguinPanic.BGAnimCircus.Instance.removeFromNode();
                        MainGame.setState(MainGame.STATE_THEMESELECT);
                    }
                    else if (Common.Contains(tutorialsTouch, gesture.Position))
                    {
                        SoundManager.PlaySound("sound.tap");
                        PenguinPanic.BGAnimCircus.Instance.removeFromNode();
                        MainGame.setState(MainGame.STATE_TUTORIALS);
                    }
                    else if (Common.Contains(extrasTouch, gesture.Position))
                    {
                        SoundManager.PlaySound("sound.tap");
                        PenguinPanic.BGAnimCircus.Instance.removeFromNode();
                        MainGame.setState(MainGame.STATE_EXTRAS);
                        
                    }
                    else if (Common.Contains(optionsTouch, gesture.Position))
                    {
                        SoundManager.PlaySound("sound.tap");
                        PenguinPanic.BGAnimCircus.Instance.removeFromNode();
                        MainGame.setState(MainGame.STATE_OPTIONS);
                    }
                    else if (Common.Contains(creditsTouch, gesture.Position))
                    {
                        SoundManager.PlaySound("sound.tap");
                        // Mirrors the close branch above: credits alpha 1, all five buttons alpha
                        // 0.
                        isCredits = true;
                        creditsSp.Color.A = 1;
                        buttonPlay.Color.A = 0;
                        buttonTutorials.Color.A = 0;
                        buttonOptions.Color.A = 0;
                        buttonExtras.Color.A = 0;
                        buttonInfo.Color.A = 0;
                    }
                }

               
            }
            
        }
    }
}
