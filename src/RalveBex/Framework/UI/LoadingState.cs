/*
 * Shows a loading background and spreads menu asset loading across frames. Each Update loads one
 * more menu texture until all are in, then one song per frame. Once both are done, it reads the
 * player singleton, loads the raw levels, builds the game states and moves to the menu. The
 * background texture is disposed in the finalizer rather than in deconstruct.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using RalveBex.Game;
using RalveBex.Game.DataModel;
using RalveBex.Game.Puzzle.Levels;

namespace RalveBex.Framework.UI
{
    public class LoadingState : GameState
    {
        private Texture2D tex;
        public LoadingState()
        {
            Common.TransformForDevice(this);

            tex = new Texture2D("/Application/Resources/Art/Splash/loadBack.png", false);
            this.AddChild(new PenguinPanic.Sprite(tex), -100);

            this.ScheduleUpdate(0);
        }

        ~LoadingState() {
            tex.Dispose();
        }

        public override void Update(float dt)
        {
            // Only one asset is loaded per call, so the background keeps being drawn between
            // loads.
            if (!ResourceManager.isAllTexturesLoaded(ResourceManager.LOAD_MENUS))
            {
                ResourceManager.loadNextTexture(ResourceManager.LOAD_MENUS);
            }
            else if (!ResourceManager.isAllSongsLoaded(ResourceManager.LOAD_MENUS))
            {
                ResourceManager.loadNextSong(ResourceManager.LOAD_MENUS);
            }
            else
            {
                DmPlayer player = DmPlayer.instance;
                LevelGenerator.loadAllRawLevels();

                MainGame.initStates();
                MainGame.gotoMenuState();
            }
        }

        /// <summary>
        /// Both blocking queries return false here, the opposite of ClearScreen.
        /// </summary>
        public bool blocksDraw()
        {
            return false;
        }

        public bool blocksUpdate()
        {
            return false;
        }
    }
}
