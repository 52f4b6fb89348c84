/*
 * Plays a three-slide intro as a tap-driven state machine in Update. States 0, 4 and 8 wait for a
 * tap. Each tap moves to a state that resets the timer, then fades the current slide and the skip
 * button out over TIMER_FADE seconds, adds the next slide at zero alpha and fades it in. After the
 * third slide fades out, the pack's intro flag is saved, the music is switched and MainGame moves
 * to world select.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using RalveBex.Framework;
using RalveBex.Game;
using RalveBex.Game.DataModel;
using RalveBex.Game.Puzzle.Levels;
using Sce.PlayStation.Core.Graphics;

namespace RalveBex{
    class IntroScreen: RalveBex.Framework.UI.GameState{
        private const float INTRO_LENGTH = 13 * 60; 
        private const float TIMER_MAX = 4f;
        private const float TIMER_FADE = 1f;

        /// <summary>
        /// Pack attribute key, set to "True" on packId's data when the sequence finishes.
        /// </summary>
        public static string KEY_PLAYED_INTRO = "PlayedIntro";

        private int packId;

        private PenguinPanic.Sprite intro1;
        private PenguinPanic.Sprite intro2;
        private PenguinPanic.Sprite intro3;

        private PenguinPanic.Sprite tapButton;

        /// <summary>
        /// All three slides are created and centred here, but only intro1 enters the scene now;
        /// each later slide is added when its turn comes, and the previous one is removed.
        /// </summary>
        public IntroScreen(int packId) {
            Common.TransformForDevice(this);
            this.packId = packId;
            intro1 = new PenguinPanic.Sprite("Intro1");
            intro1.X = PenguinPanic.AppMain.Width / 2;
            intro1.Y = PenguinPanic.AppMain.Height / 2;
            intro1.CenterSprite();
            intro2 = new PenguinPanic.Sprite("Intro2");
            intro2.X = PenguinPanic.AppMain.Width / 2;
            intro2.Y = PenguinPanic.AppMain.Height / 2;
            intro2.CenterSprite();
            intro3 = new PenguinPanic.Sprite("Intro3");
            intro3.X = PenguinPanic.AppMain.Width / 2;
            intro3.Y = PenguinPanic.AppMain.Height / 2;
            intro3.CenterSprite();

            this.AddChild(intro1);

            tapButton = new PenguinPanic.Sprite("Button.TapToSkip");
            tapButton.X = PenguinPanic.AppMain.Width - 300;
            tapButton.Y = 50;
            this.AddChild(tapButton, 1);



            SoundManager.StopLoopedMusic();
            SoundManager.PlayMusic("music.intro", true);

            this.ScheduleUpdate(0);


        }

        /// <summary>
        /// state is the step of the sequence, timer counts seconds within a fade, touch records
        /// that a finger is down, and allowTouch is reopened only by the waiting states.
        /// </summary>
        private int state = 0;
        private float timer = 0;
        private bool touch = false;
        private bool allowTouch = true;

        public override void Update(float dt) {

            // A touch advances state once, then allowTouch closes until a waiting state reopens
            // it. touch is cleared on release only while allowTouch is set, so a finger held
            // through a fade does not skip the next slide.
            if (Touch.GetData(0).Count > 0) {
                if (allowTouch && !touch) {
                    allowTouch = false;
                    touch = true;
                    state++;
                }
            } else {
                if (allowTouch && touch) {
                    touch = false;
                }
            }

            // timer also grows during the waiting states, which is why states 1, 5 and 9 zero it
            // before each fade starts.
            timer += dt;

            switch (state) {
                case 0:
                    allowTouch = true;
                    break;
                case 1:
                    timer = 0;
                    state++;
                    break;
                case 2:
                    //
                    //  Fading out...
                    //
                    float fade = (TIMER_FADE - timer) / TIMER_FADE;
                    // fade runs from 1 down to 0 over TIMER_FADE; with TIMER_FADE 1, a timer of
                    // 0.25 gives alpha 0.75. At 0 or below, intro2 is added transparent and intro1
                    // is removed.
                    if (fade > 0) {
                        intro1.Color.A = fade;
                        tapButton.Color.A = fade;
                    } else {
                        intro2.Color.A = 0;
                        tapButton.Color.A = 0;
                        // Order 0 keeps the slide below tapButton, which was added at order 1, so
                        // the skip button stays on top.
                        this.AddChild(intro2, 0);
                        this.RemoveChild(intro1, true);
                        timer = 0;
                        state++;
                    }
                    break;
                case 3:
                    //
                    //  Fading In...
                    //
                    intro2.Color.A = timer / TIMER_FADE;
                    tapButton.Color.A = timer / TIMER_FADE;
                    // Alpha is clamped to exactly 1 once timer passes TIMER_FADE, because timer /
                    // TIMER_FADE on that frame is above 1.
                    if (timer > TIMER_FADE) {
                        intro2.Color.A = 1;
                        tapButton.Color.A = 1;
                        timer = 0;
                        state++;
                    }
                    break;
                case 4:
                    allowTouch = true;

                    break;
                case 5:
                    timer = 0;
                    state++;
                    break;
                // Same fade-out, swap and fade-in as states 2 and 3, moving from intro2 to intro3.
                case 6:
                    //
                    //  Fading out...
                    //
                    float fade2 = (TIMER_FADE - timer) / TIMER_FADE;
                    if (fade2 > 0) {
                        intro2.Color.A = fade2;
                        tapButton.Color.A = fade2;

                    } else {
                        intro3.Color.A = 0;
                        tapButton.Color.A = 0;
                        this.AddChild(intro3, 0);
                        this.RemoveChild(intro2, true);
                        timer = 0;
                        state++;
                    }
                    break;
                case 7:
                    //
                    //  Fading In...
                    //
                    intro3.Color.A = timer / TIMER_FADE;
                    tapButton.Color.A = timer / TIMER_FADE;
                    if (timer > TIMER_FADE) {
                        intro3.Color.A = 1;
                        tapButton.Color.A = 1;
                        timer = 0;
                        state++;
                    }
                    break;
                case 8:
                    allowTouch = true;
                    //
                    //  Wait for input
                    //
                    break;
                case 9:
                    timer = 0;
                    state++;
                    break;
                case 10:
                    //
                    //  Fading out...
                    //
                    float fade3 = (TIMER_FADE - timer) / TIMER_FADE;
                    // The last slide is neither removed nor replaced; once it has faded, the
                    // sequence goes straight to state 11.
                    if (fade3 > 0) {
                        intro3.Color.A = fade3;
                        tapButton.Color.A = fade3;


                    } else {
                        state++;
                    }
                    break;
                case 11:

                    //
                    //  Mark the intro as played, skip it next time, stop the music
                    //  and move on!
                    //
                    DmPlayer.instance.getPack(packId).setAttr(KEY_PLAYED_INTRO, "True");
                    // The flag is saved at once, before the music stops and the state changes.
                    DmPlayer.instance.saveData();

                    SoundManager.StopLoopedMusic();
                    SoundManager.StopAllSfx();

                    // Music depends on MainGame's current pack rather than packId: pack 1 gets the
                    // menu track, and any other pack gets the track named CurWorld.
                    if (MainGame.getCurPack() != 1){
                        SoundManager.PlayMusic("CurWorld", true);
                    }else{
                        SoundManager.PlayMusic("music.menu", true);
                    }

                    MainGame.setState(MainGame.STATE_WORLDSELECT);

                    break;
            }
        }
    }
}
