/*
 * Builds the screen shown after a clear and waits for a tap to leave it. The constructor picks one
 * of three layouts: a purchase prompt for pack 1 when its extra is registered but not bought, a
 * world-clear layout with a penguin picture and five lines of text, or a game-clear background
 * chosen by whether the pack is fully complete. Loaded textures are kept in fields so deconstruct
 * can dispose them. Update sends the tap to one of two states, depending on whether the purchase
 * prompt was shown.
 */
using System.Linq;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using RalveBex.Framework;
using RalveBex.Game;
using RalveBex.Game.DataModel;
using Sce.PlayStation.Core.Input;

namespace RalveBex{
    public class ClearScreen : RalveBex.Framework.UI.GameState{
        /// <summary>
        /// Copy of the constructor's clear index, assigned only when the purchase prompt is not
        /// shown.
        /// </summary>
        private int clearNo;

        private PenguinPanic.Sprite background;
        private PenguinPanic.Sprite pen;

        /// <summary>
        /// Background texture; every layout in the constructor assigns it, which deconstruct relies
        /// on when it disposes it without a null check.
        /// </summary>
        private Texture2D tex;
        /// <summary>
        /// Penguin texture, loaded only for the world-clear layout and null otherwise; the
        /// constructor uses that null to decide whether to add the penguin and text, and
        /// deconstruct checks it before disposing.
        /// </summary>
        private Texture2D penTex = null;

        private PenguinPanic.SavingOverlay saveOlay;


        /// <summary>
        /// Set only for pack 1 when its extra is not purchased; it selects the purchase art in the
        /// constructor and state 10 instead of 5 in Update.
        /// </summary>
        private bool requiresPurchase = false;

        public ClearScreen(int clearNo){
            Common.TransformForDevice(this);
            saveOlay = new PenguinPanic.SavingOverlay(this);

            //
            // So that if the player decides it wants the extra
            // world, we can show them this and then redirect
            // them to store quickly.
            //
            if (MainGame.getCurPack() == 1) {
                // A null id leaves requiresPurchase false, so pack 1 falls through to the normal
                // clear layout.
                string id = PenguinPanic.DmExtra.Instance.getExtraIdFromInternalId(1);
                if (id != null) {
                    requiresPurchase = !PenguinPanic.DmExtra.Instance.isExtraPurchased(id);
                }
            }


            if (MainGame.getCurPack() == 1 && requiresPurchase) {
                tex = new Texture2D("/Application/Resources/Art/Splash/clear/Purchase1.png", false);
                background = new PenguinPanic.Sprite(tex);

                this.AddChild(background, -100);
            }
            else {


                //
                //  This is to decide which penguin and background we display
                //  depending on if the user just finished the game, or just
                //  finished a world.
                int offset = 1;
                // The penguin image number is clearNo plus offset: pack 0 with clearNo 2 loads
                // WorldClearPenguin3, and pack 1 with clearNo 2 loads WorldClearPenguin8.
                if (MainGame.getCurPack() == 1) {
                    offset = 6;
                }

                int worldTotal = 1;
                if (MainGame.getCurPack() == 1) {
                    worldTotal = 0;
                }

                // The cut-off is 3 for pack 0 and 2 for pack 1, so pack 0 gets the world-clear
                // layout for clearNo up to 3 and pack 1 up to 2. Higher values get the game-clear
                // art, with no penguin or text.
                if (clearNo <= 2 + worldTotal) {
                    tex = new Texture2D("/Application/Resources/Art/Splash/clear/WorldClearBG.png", false);
                    penTex = new Texture2D("/Application/Resources/Art/Splash/clear/WorldClearPenguin" + (clearNo + offset) + ".png", false);
                }
                else {
                    //
                    //  This is to decide which game clear background to show,
                    //  depending on if the whole pack has been completed.
                    //
                    if (DmPlayer.instance.getPack(MainGame.getCurPack()).PercentComplete == 100) {
                        // The pack number is the filename prefix, and the 2 variant is used only
                        // at exactly 100 percent; for example, pack 0 at 100 loads
                        // 0GameClear2.png, and at 99 it loads 0GameClear1.png.
                        tex = new Texture2D("/Application/Resources/Art/Splash/clear/" + MainGame.getCurPack() + "GameClear2.png", false);
                    }
                    else {
                        tex = new Texture2D("/Application/Resources/Art/Splash/clear/" + MainGame.getCurPack() + "GameClear1.png", false);
                    }
                }

                background = new PenguinPanic.Sprite(tex);

                // Order -100 keeps the background behind the penguin and text, which are added
                // afterwards without an explicit order.
                this.AddChild(background, -100);

                if (penTex != null) {
                    //
                    //  Show the penguin and tell them what they did
                    //
                    pen = new PenguinPanic.Sprite(penTex);
                    pen.CenterSprite();
                    // Set after CenterSprite, at X 200 and half the application height, leaving
                    // the right side for the tap prompt at X 570 and the message lines at X 380.
                    pen.X = 200;
                    pen.Y = PenguinPanic.AppMain.Height / 2;
                    this.AddChild(pen);

                    PenguinPanic.TextSprite tap = new PenguinPanic.TextSprite("Tap to continue...", 260, 50);
                    tap.X = 570;
                    tap.Y = 150;
                    tap.Color = new Vector4(0.3F, 0.3F, 0.3F, 1.0F);
                    tap.FontSize = 20;
                    this.AddChild(tap);

                    // Lines default to a single space, so a line a message does not fill still
                    // gets its TextSprite, just blank; for example, pack 0 with clearNo 0 fills
                    // four lines and the fifth shows a space.
                    string Text1 = " ";
                    string Text2 = " ";
                    string Text3 = " ";
                    string Text4 = " ";
                    string Text5 = " ";
                    // The message is picked by pack, then by clearNo; any pack other than 0 or 1,
                    // or a clearNo without a case, leaves all five lines blank.
                    if (MainGame.getCurPack() == 0) {
                        switch (clearNo) {
                            case 0:
                                Text1 = "You Completed The Tutorial";
                                Text2 = "World! You Are Ready To";
                                Text3 = "Move On To World Two,";
                                Text4 = "My Student.";
                                break;
                            case 1:
                                Text1 = "You Completed The Second";
                                Text2 = "World! You can move on to";
                                Text3 = "world three, but you can";
                                Text4 = "always come back here for";
                                Text5 = "any trophies you missed!";
                                break;
                            case 2:
                                Text1 = "You Completed The Third";
                                Text2 = "World! You can move on to";
                                Text3 = "world four, but you can";
                                Text4 = "always come back here for";
                                Text5 = "any trophies you missed!";
                                break;
                            case 3:
                                Text1 = "You Completed The Fourth";
                                Text2 = "World! You're onto the ";
                                Text3 = "final world - things are";
                                Text4 = "gonna get real tricky from";
                                Text5 = "here on out!";
                                break;
                            case 4:
                                Text1 = "You Completed The Finale";
                                Text2 = "World! Now Try For all";
                                Text3 = "the Gold Fish Trophies on";
                                Text4 = "Every Level...";
                                Text5 = " Good Luck!";
                                break;
                        }
                    } else if (MainGame.getCurPack() == 1) {
                        switch (clearNo) {
                            case 0:
                                Text1 = "You completed the first";
                                Text2 = "show! You can now start the";
                                Text3 = "second one...";
                                Text4 = "   It'll be a blast!";
                                break;
                            case 1:
                                Text1 = "You completed the second";
                                Text2 = "show! You can now start";
                                Text3 = "the third show but you can";
                                Text4 = "always come back for any";
                                Text5 = "trophies you missed!";
                                break;
                            case 2:
                                Text1 = "You completed the third";
                                Text2 = "show! You can now start";
                                Text3 = "the final show, where the";
                                Text4 = "fun really starts!";
                                break;
                            case 3:
                                Text1 = "You completed the final";
                                Text2 = "show! Now go back and perfect";
                                Text3 = "your performance to earn";
                                Text4 = "all the trophies!";
                                break;
                        }
                    }

                    // The five lines share X 380, font size 40 and opaque black, and step from Y
                    // 400 to 200 by 50, so Text1 is the highest; only the fifth box is 490 wide
                    // instead of 500.
                    PenguinPanic.TextSprite t1 = new PenguinPanic.TextSprite(Text1, 500, 50);
                    t1.X = 380;
                    t1.Y = 400;
                    t1.Color = new Vector4(0.0F, 0.0F, 0.0F, 1.0F);
                    t1.FontSize = 40;
                    this.AddChild(t1);

                    PenguinPanic.TextSprite t2 = new PenguinPanic.TextSprite(Text2, 500, 50);
                    t2.X = 380;
                    t2.Y = 350;
                    t2.Color = new Vector4(0.0F, 0.0F, 0.0F, 1.0F);
                    t2.FontSize = 40;
                    this.AddChild(t2);

                    PenguinPanic.TextSprite t3 = new PenguinPanic.TextSprite(Text3, 500, 50);
                    t3.X = 380;
                    t3.Y = 300;
                    t3.Color = new Vector4(0.0F, 0.0F, 0.0F, 1.0F);
                    t3.FontSize = 40;
                    this.AddChild(t3);

                    PenguinPanic.TextSprite t4 = new PenguinPanic.TextSprite(Text4, 500, 50);
                    t4.X = 380;
                    t4.Y = 250;
                    t4.Color = new Vector4(0.0F, 0.0F, 0.0F, 1.0F);
                    t4.FontSize = 40;
                    this.AddChild(t4);

                    PenguinPanic.TextSprite t5 = new PenguinPanic.TextSprite(Text5, 490, 50);
                    t5.X = 380;
                    t5.Y = 200;
                    t5.Color = new Vector4(0.0F, 0.0F, 0.0F, 1.0F);
                    t5.FontSize = 40;
                    this.AddChild(t5);
                }

                    // Assigned only on this path; the purchase branch leaves the field at its
                    // default 0.
                    this.clearNo = clearNo;
            }
            // Schedules Update every frame, so the tap check is polled continuously.
            this.ScheduleUpdate(0);

            saveOlay = new PenguinPanic.SavingOverlay(this);

        }
        /// <summary>
        /// Frees the textures this screen created; tex is always set by the constructor, penTex
        /// only on the world-clear path.
        /// </summary>
        public override void deconstruct() {
            this.tex.Dispose();
            if (penTex != null) {
                this.penTex.Dispose();
            }
        }
        /// <summary>
        /// Advances the saving overlay, then treats any touch data on device 0 as the tap to leave.
        /// The screen queues itself for destruction through ResourceManager before switching to
        /// state 10 after the purchase prompt, or to state 5 otherwise.
        /// </summary>
        public override void Update(float dt) {
            this.saveOlay.Update(dt);
            if (Touch.GetData(0).Count > 0) {
                ResourceManager.addObjectToDestroy(this);
                if (requiresPurchase) {
                    MainGame.setState(10);
                }
                else {
                    MainGame.setState(5);
                }
            }
        }
        /// <summary>
        /// Both blocking queries return true here, whereas LoadingState returns false for both.
        /// </summary>
        public bool blocksDraw() {
            return true;
        }

        public bool blocksUpdate() {
            return true;
        }
    }
}
