/*
 * Horizontal slider hit-testing and value tracking. A touch inside the bar texture's rectangle
 * sets a percent rounded to tenths and resizes the source rectangle of the fill graphic to match.
 * Update and Draw have empty bodies.
 */
using System;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using PenguinPanic;
using Sce.PlayStation.HighLevel.GameEngine2D;

namespace RalveBex.Framework.UI
{
    class ToggleBar : GameObj
    {
        Vector2 pos; //for clicking
        float percent;

        //progress bar
        Vector2 barPos;
        Rectangle srcBar;

        //little value text
        Vector2 valTxtPos;

        public ToggleBar(Vector2 pos, float percent)
        {
            this.percent = percent;

            this.pos = new Vector2(pos.X, pos.Y);
            barPos = new Vector2(pos.X, pos.Y);
            // The given point is treated as the bar's horizontal center, so pos becomes the bar's
            // left edge.
            this.pos.X -= ResourceManager.getTexture("HUD.Options.ProgressBar").Width / 2;
            // The fill starts 24 px right of the left edge and 11 px lower.
            barPos.X -= ResourceManager.getTexture("HUD.Options.ProgressBar").Width / 2 - 24;
            barPos.Y += 11;

            valTxtPos = new Vector2(this.pos.X + ResourceManager.getTexture("HUD.Options.ProgressBar").Width,
                this.pos.Y);
            valTxtPos.X += 10;
            valTxtPos.Y += 15;

            // The width keeps a fixed 24 px and scales the rest by percent; for example, a 224 px
            // switch texture at 0.5 gives 24 + 100 = 124.
            srcBar = new Rectangle(0, 0,
                24 + (int)((ResourceManager.getTexture("HUD.Options.ProgressSwitch").Width - 24) * percent),
                ResourceManager.getTexture("HUD.Options.ProgressSwitch").Height);
        }

        public bool attemptClick(Vector2 dragPos)
        {
            // Taps and drags share the same hit test and value update.
            return attemptDrag(dragPos);
        }

        public bool attemptDrag(Vector2 dragPos)
        {
            // Inclusive bounds run from pos to pos plus the bar texture's width and height.
            if (dragPos.X >= pos.X && dragPos.X <= pos.X + ResourceManager.getTexture("HUD.Options.ProgressBar").Width)
            {
                if (dragPos.Y >= pos.Y && dragPos.Y <= pos.Y + ResourceManager.getTexture("HUD.Options.ProgressBar").Height)
                {
                    // The bounds check keeps this within 0 to 1. Example: on a 200 px bar, a touch
                    // 73 px right of the left edge gives 0.365, which rounds to 0.4. Math.Round
                    // rounds halves to even, so 0.25 becomes 0.2.
                    percent = (dragPos.X - pos.X) / ResourceManager.getTexture("HUD.Options.ProgressBar").Width;
                    percent = (float)(Math.Round(percent * 10) / 10);

                    srcBar = new Rectangle(0, 0,
                        24 + (int)((ResourceManager.getTexture("HUD.Options.ProgressSwitch").Width - 24) * percent),
                        ResourceManager.getTexture("HUD.Options.ProgressSwitch").Height);
                    return true;
                }
            }
            return false;
        }

        public void Update(float dt)
        {
            
        }

        public void Draw()
        {
            
        }

        internal float getPercent()
        {
            return percent;
        }
    }
}
