/*
 * On/off switch drawn as a bar sprite and a knob sprite, both added to the given scene and
 * centered on their positions. checkClick flips the state at once when the touch falls inside the
 * bar and starts a timed slide. Update, called each frame with elapsed seconds, moves the knob
 * between the two end positions over MOVE_TIME and then snaps it there. isSelected reports the
 * state.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.Core.Imaging;
using PenguinPanic;

namespace RalveBex.Framework.UI
{
    class ToggleSwitch : GameObj
    {
        Sprite toggle;
        Sprite tSwitch;
        Vector2 pos;

        bool switchBar = false;
        bool switchOn;

        float moveTimer = 0;
        /// <summary>
        /// Slide duration in seconds, in the same units as the dt passed to Update.
        /// </summary>
        float MOVE_TIME = 0.2f;
        Vector2 offPos;
        Vector2 onPos;

        public ToggleSwitch(Scene scene, Vector2 pos, bool on)
        {
            this.pos = new Vector2(pos.X, pos.Y);
            offPos = new Vector2(pos.X, pos.Y);
            onPos = new Vector2(pos.X, pos.Y);
            switchOn = on;

            //main bar
            toggle = new Sprite("HUD.Options.Bar");
            toggle.CenterSprite();


            //set off and on positions for switch
            offPos.X = this.pos.X + ResourceManager.getTexture("HUD.Options.Bar").Width / 2 -
                ResourceManager.getTexture("HUD.Options.Switch").Width / 2;
            // Off sits near the right end and on near the left end, each inset 20 px. For example,
            // a 200 px bar and a 60 px knob give off = x + 50 and on = x − 50.
            offPos.X -= 20;
            onPos.X = this.pos.X - ResourceManager.getTexture("HUD.Options.Bar").Width / 2 + 
                ResourceManager.getTexture("HUD.Options.Switch").Width / 2;
            onPos.X += 20;

            toggle.X = pos.X;
            toggle.Y = pos.Y;
            scene.AddChild(toggle);
            
            //switch / knob
            tSwitch = new Sprite("HUD.Options.Switch");
            tSwitch.CenterSprite();

            // The knob starts at its resting place without animation.
            if (on)
            {
                tSwitch.X = onPos.X;
                tSwitch.Y = onPos.Y;
            }
            else
            {
                tSwitch.X = offPos.X;
                tSwitch.Y = offPos.Y;
            }
            scene.AddChild(tSwitch);
        }

        public bool checkPos(Vector2 clickPos)
        {
            // Because the bar is centered on pos, the hit box spans half its size each way; edges
            // count as inside.
            if (clickPos.X >= pos.X - ResourceManager.getTexture("HUD.Options.Bar").Width / 2 &&
                clickPos.X <= pos.X + ResourceManager.getTexture("HUD.Options.Bar").Width / 2)
            {
                if (clickPos.Y >= pos.Y - ResourceManager.getTexture("HUD.Options.Bar").Height / 2 &&
                    clickPos.Y <= pos.Y + ResourceManager.getTexture("HUD.Options.Bar").Height / 2)
                {
                    return true;
                }
            }
            return false;
        }

        public bool checkClick(Vector2 clickPos)
        {
            if (checkPos(clickPos))
            {
                // The state changes immediately, so isSelected reflects it before the slide
                // finishes.
                switchOn = !switchOn;
                
                switchBar = true;
                return true;
            }
            else
                return false;
        }

        public void Update(float dt)
        {
            if (switchBar)
            {
                moveTimer += dt;
                if (switchOn)
                {
                    // Linear move from off to on. With the example ends above, at 0.1 s of 0.2 the
                    // knob is at x.
                    tSwitch.X = offPos.X - (offPos.X - onPos.X) * (moveTimer / MOVE_TIME);

                    //snapping effect + resetting bar
                    if (moveTimer >= MOVE_TIME)
                    {
                        // The last frame can push moveTimer past MOVE_TIME and the knob past its
                        // end, so it is snapped to the exact position and the timer is reset for
                        // the next toggle.
                        switchBar = false;
                        moveTimer = 0;
                        tSwitch.X = onPos.X;
                    }
                }
                else
                {
                    // Mirror of the on case, moving from on to off.
                    tSwitch.X = onPos.X + (offPos.X - onPos.X) * (moveTimer / MOVE_TIME);

                    //snapping effect + resetting bar
                    if (moveTimer >= MOVE_TIME)
                    {
                        switchBar = false;
                        moveTimer = 0;
                        tSwitch.X = offPos.X;
                    }
                }
            }
        }

        internal bool isSelected()
        {
            return switchOn;
        }
    }
}
