/*
 * Runs the extras screen: a row of three slides scrolled one step at a time, with a back button
 * and left and right arrows. The constructor resets DmExtra's store processing, fills the slots
 * from DmExtra.Instance.extrasData, lays the slides side by side and builds touch rectangles. Each
 * Update keeps calling ProcessStore until processing is reported done, then either animates a step
 * or, when idle, turns touch data into a Gesture and acts on taps and drags. Only exSprites[0] is
 * moved during a step; the others are placed relative to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using RalveBex;
using PenguinPanic;
using RalveBex.Framework.UI;
using RalveBex.Game;
using RalveBex.Framework;
using RalveBex.Game.Puzzle.Levels;

namespace RalveBex
{
    class ExtrasState : GameState
    {
        /// <summary>
        /// SLIDE_OFFSET is the gap between slides and their downward shift from center; MOVE_SPEED
        /// is travel per second of dt; DRAG_OFFSET is how far a drag must go to count as a swipe.
        /// </summary>
        const int SLIDE_OFFSET = 50;
        const int MOVE_SPEED = 1800;
        const float NONACTIVE_ALPHA = 0.4f;
        const int DRAG_OFFSET = 200;

        Sprite backButton;
        Sprite swipeLeft, swipeRight;

        Rectangle backTouch, leftTouch, rightTouch, extraTouch;

        Gesture gesture = new Gesture();

        ExtraSprite[] exSprites;
        /// <summary>
        /// Index of the slide in the center spot; it changes only when a step animation finishes.
        /// </summary>
        int curExtra = 0;

        /// <summary>
        /// A step moves exSprites[0] from startX to targetX, one slide width plus SLIDE_OFFSET
        /// away; while moving is true, touch is not read.
        /// </summary>
        int startX = 0, targetX = 0;
        bool moving = false, movingLeft = false;

        SavingOverlay saveOlay;

        public ExtrasState()
        {
            Common.TransformForDevice(this);

            // Runs before Update first checks IsStoreProcessed and calls ProcessStore.
            DmExtra.Instance.ResetStoreProcessing();
            
            saveOlay = new SavingOverlay(this);
            this.AddChild(new Sprite("Background.Extras.Back"), -100);
            // Registers Update to run every frame with the scene scheduler, at priority 0.
            ScheduleUpdate(0);

            exSprites = new ExtraSprite[3];

            int i = 0;
            // At most three extras get sprites; the loop stops after index 2.
            foreach (RealExtra extra in DmExtra.Instance.extrasData)
            {
                if (i > 2) break;
                exSprites[i] = new ExtraSprite(this, extra);
                i++;
            }
            // Unused slots get blank ExtraSprites, so no element is null in the layout and update
            // loops.
            for (int j = i; j < exSprites.Length; j++)
            {
                exSprites[j] = new ExtraSprite(this);
            }

            for (int q = 0; q < exSprites.Length; q++)
            {
                // Slide q sits q steps right of center; with 300-wide slides, slide 1 is 350 and
                // slide 2 is 700 to the right. Only slide 0 starts fully opaque.
                exSprites[q].X = AppMain.Width / 2 + (exSprites[q].Width + SLIDE_OFFSET) * q;
                exSprites[q].Y = AppMain.Height / 2 + SLIDE_OFFSET;
                if (q > 0)
                {
                    exSprites[q].Alpha = NONACTIVE_ALPHA;
                }
            }

            backButton = new Sprite("Buttons.Back");
            backButton.CenterSprite();
            backButton.X = 880; backButton.Y = 120;
            this.AddChild(backButton);

            swipeLeft = new Sprite("Button.Extras.Swipe.Left");
            swipeLeft.CenterSprite();
            swipeLeft.X = 50;
            swipeLeft.Y = AppMain.Height / 2 + SLIDE_OFFSET;
            // The left arrow starts dimmed because curExtra starts at 0.
            swipeLeft.Color.A = NONACTIVE_ALPHA;
            this.AddChild(swipeLeft, 18);
            swipeRight = new Sprite("Button.Extras.Swipe.Right");
            swipeRight.CenterSprite();
            swipeRight.X = AppMain.Width - SLIDE_OFFSET;
            swipeRight.Y = AppMain.Height / 2 + SLIDE_OFFSET;
            this.AddChild(swipeRight, 19);

            backTouch = new Rectangle(
                (int)(backButton.X - ResourceManager.getTexture("Buttons.Options.Back").Width / 2),
                (int)(backButton.Y - ResourceManager.getTexture("Buttons.Options.Back").Height / 2),
                ResourceManager.getTexture("Buttons.Options.Back").Width,
                ResourceManager.getTexture("Buttons.Options.Back").Height);

            // Both arrow rectangles are as tall as a slide and centered on the arrow's Y.
            leftTouch = new Rectangle(
                swipeLeft.X - swipeLeft.TextureInfo.Texture.Width / 2,
                swipeLeft.Y - exSprites[0].Height / 2,
                swipeLeft.X + swipeLeft.TextureInfo.Texture.Width / 2,
                exSprites[0].Height
                );

            rightTouch = new Rectangle(
                swipeRight.X - swipeRight.TextureInfo.Texture.Width,
                swipeRight.Y - exSprites[0].Height / 2,
                AppMain.Width - (swipeRight.X - swipeRight.TextureInfo.Texture.Width / 2),
                exSprites[0].Height
                );

            // Covers the center position, where the current slide rests after every finished step,
            // so taps there go to exSprites[curExtra].
            extraTouch = new Rectangle(
                exSprites[0].X - exSprites[0].Width / 2,
                exSprites[0].Y - exSprites[0].Height / 2,
                exSprites[0].Width,
                exSprites[0].Height
                );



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
            // While processing is not reported done, ProcessStore runs each frame; when it returns
            // true, every slide refreshes its sprites.
            if (!DmExtra.Instance.IsStoreProcessed())
            {
                if (DmExtra.Instance.ProcessStore())
                {
                    for (int i = 0; i < exSprites.Length; i++)
                    {
                        exSprites[i].updateSprites();
                    }
                }
            }
            saveOlay.Update(dt);

            if (moving)
            {
                // Moving left shows the previous extra: the row shifts right toward targetX, then
                // curExtra drops by one.
                if (movingLeft)
                {
                    exSprites[0].X += (int)(MOVE_SPEED * dt);
                    setMoveAlpha(curExtra - 1, true);
                    setMoveAlpha(curExtra, false);
                    // The row can pass targetX by up to one frame's travel, so X is snapped back;
                    // at dt 0.016 a frame moves (int)(1800*0.016) = 28.
                    if (exSprites[0].X > targetX)
                    {
                        exSprites[0].X = targetX;
                        curExtra--;
                        moving = false;
                    }
                }
                else
                {
                    exSprites[0].X -= (int)(MOVE_SPEED * dt);
                    setMoveAlpha(curExtra + 1, true);
                    setMoveAlpha(curExtra, false);
                    if (exSprites[0].X < targetX)
                    {
                        exSprites[0].X = targetX;
                        curExtra++;
                        moving = false;
                    }
                }

                // Arrows dim at the ends of extrasData to show which way can still move.
                if (curExtra == 0)
                {
                    swipeLeft.Color.A = NONACTIVE_ALPHA;
                }
                else
                {
                    swipeLeft.Color.A = 1.0f;
                }
                if (curExtra == DmExtra.Instance.extrasData.Length - 1)
                {
                    swipeRight.Color.A = NONACTIVE_ALPHA;
                }
                else
                {
                    swipeRight.Color.A = 1.0f;
                }

                // Lines the other slides up to exSprites[0] with the constructor's spacing.
                for (int i = 0; i < exSprites.Length; i++)
                {
                    exSprites[i].X = exSprites[0].X + (exSprites[i].Width + SLIDE_OFFSET) * i;
                }
            }
            else
            {
                List<TouchData> touchList = Touch.GetData(0);
                // With no touch, the gesture is marked expired once and later idle frames return
                // early; the next touch then starts a fresh Gesture.
                if (touchList.Count == 0)
                {
                    if (gesture.Expired) { return; }
                    gesture.Expired = true;
                }
                else
                {
                    if (gesture.Expired)
                    {
                        gesture = new Gesture();
                    }
                }

                gesture.UpdateGesture(dt, touchList);

                // A gesture already marked handled is ignored for the rest of its life, so holding
                // one drag moves only one slide.
                if (gesture.Handled)
                {
                    return;
                }

                // Taps are checked against the center slide, then back, then the left and right
                // areas, so overlaps resolve in that order.
                if (gesture.Type == Gesture.Tap)
                {
                    if (Common.Contains(extraTouch, gesture.Position))
                    {
                        exSprites[curExtra].handleGesture(gesture);
                    }
                    else if (Common.Contains(backTouch, gesture.Position))
                    {
                        SoundManager.PlaySound("sound.tap");
                        MainGame.setState(MainGame.STATE_MENUSELECT);
                    }
                    else if (Common.Contains(leftTouch, gesture.Position))
                    {
                        // Taps at the first or last extra do nothing and leave the gesture
                        // unhandled.
                        if (curExtra > 0)
                        {
                            SoundManager.PlaySound("sound.tap");
                            moving = true;
                            movingLeft = true;
                            startX = exSprites[0].X;
                            targetX = exSprites[0].X + (exSprites[0].Width + SLIDE_OFFSET);
                            gesture.Handled = true;
                        }
                    }
                    else if (Common.Contains(rightTouch, gesture.Position))
                    {
                        if (curExtra < DmExtra.Instance.extrasData.Length - 1)
                        {
                            SoundManager.PlaySound("sound.tap");
                            moving = true;
                            movingLeft = false;
                            startX = exSprites[0].X;
                            targetX = exSprites[0].X - (exSprites[0].Width + SLIDE_OFFSET);
                            gesture.Handled = true;
                        }
                    }
                }
                else if (gesture.Type == Gesture.Drag)
                {
                    // A rightward drag over DRAG_OFFSET goes back one extra: start X 300 and
                    // current X 520 pass since 300 < 320. A leftward drag over 200 goes forward.
                    if (gesture.StartPosition.X < gesture.Position.X - DRAG_OFFSET)
                    {
                        if (curExtra > 0)
                        {
                            SoundManager.PlaySound("sound.tap");
                            moving = true;
                            movingLeft = true;
                            startX = exSprites[0].X;
                            targetX = exSprites[0].X + (exSprites[0].Width + SLIDE_OFFSET);
                            gesture.Handled = true;
                        }
                    }
                    else if (gesture.StartPosition.X > gesture.Position.X + DRAG_OFFSET)
                    {
                        if (curExtra < DmExtra.Instance.extrasData.Length - 1)
                        {
                            SoundManager.PlaySound("sound.tap");
                            moving = true;
                            movingLeft = false;
                            startX = exSprites[0].X;
                            targetX = exSprites[0].X - (exSprites[0].Width + SLIDE_OFFSET);
                            gesture.Handled = true;
                        }
                    }
                }
            }


        }
        /// <summary>
        /// Alpha is 0.4 + p * 0.6 for the slide coming in and uses 1 - p for the one leaving, so p
        /// 0 gives 0.4 and p 1 gives 1.0; p is clamped to 0..1 first.
        /// </summary>
        void setMoveAlpha(int pos, bool fadeIn)
        {
            if (pos < 0 || pos > DmExtra.Instance.extrasData.Length) { return; }
            float percentDone = Math.Abs((startX - exSprites[0].X) / (targetX - startX));
            if (percentDone > 1.0f) { percentDone = 1.0f; }
            if (percentDone < 0.0f) { percentDone = 0.0f; }
            if (fadeIn)
            {
                exSprites[pos].Alpha = NONACTIVE_ALPHA + (percentDone * 0.6f);
            }
            else
            {
                exSprites[pos].Alpha = NONACTIVE_ALPHA + ((1.0f - percentDone) * 0.6f);
            }
        }

        internal bool handleBack()
        {
            return false;
        }
    }
}
