/*
 * Loading screen shown while the game switches from a puzzle back to the menus. Update runs once
 * per frame. The first call does nothing, and the second unloads game sounds, objects, textures,
 * songs and effects, each only if fully loaded. After that, each frame loads one menu item,
 * textures first, then songs, then sound effects, and recomputes the progress bar width. When
 * everything is loaded it loads the current world's resources, stops sounds and hands control back
 * through MainGame.processState(true). The three loading dots blink the whole time.
 */
using System.Collections.Generic;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using RalveBex.Game.DataModel;
using RalveBex.Game.Puzzle;
using RalveBex.Game;
using RalveBex.Framework.AI;

namespace RalveBex.Framework.UI
{
    public class MenuLoadingState : GameState
    {
        public List<string> options;

        PenguinPanic.Sprite dotSp1;
        PenguinPanic.Sprite dotSp2;
        PenguinPanic.Sprite dotSp3;

        float timer;
        const float DOT_TIME=0.2f;

        int dots =0;
        /// <summary>
        /// firstTick skips all work on the first update; unloadTick makes the unload run exactly
        /// once, on the second.
        /// </summary>
        bool firstTick = true;
        bool unloadTick = true;
        Vector2 progressPos;
        Rectangle progressBarDest;
        const float PROGRESS_WIDTH= 130.0f;

        public MenuLoadingState() {
            
            Common.TransformForDevice(this);
            
            AddChild(new PenguinPanic.Sprite("Load.Puzzle.BG"),-100);
            AddChild(new PenguinPanic.Sprite("Load.Puzzle.Loading"));

            // Registers Update with the scheduler; without it no loading would happen.
            ScheduleUpdate((int)UpdatePriorities.GAMESTATE);

            dotSp1 = new PenguinPanic.Sprite("Load.Puzzle.Loading.Dot");
            dotSp2 = new PenguinPanic.Sprite("Load.Puzzle.Loading.Dot");
            dotSp3 = new PenguinPanic.Sprite("Load.Puzzle.Loading.Dot");

            // The three dots sit 17 units apart on one row.
            dotSp1.X = 428;dotSp1.Y = 54;
            dotSp2.X = 445;dotSp2.Y = 54;
            dotSp3.X = 462;dotSp3.Y = 54;


            AddChild(dotSp1);
            AddChild(dotSp2);
            AddChild(dotSp3);

            
            progressPos = new Vector2(177, 500);

            // this rect is the loading bar
            progressBarDest = new Rectangle(177, 500, 0, 26);

        }

        public override void Update(float dt) {
            if (firstTick)
            {
                firstTick = false;
                return;
            }
            if (unloadTick)
            {
                // Unloading happens before any menu loading starts, so both sets are not held in
                // memory at once.
                SoundManager.DisposeAll();
                ResourceManager.destroyObjects();

                // Each group is unloaded only when all of it is loaded, so nothing is freed that
                // was never loaded.
                if (ResourceManager.isAllTexturesLoaded(ResourceManager.LOAD_GAME))
                {
                    ResourceManager.unloadGameResources(ResourceManager.LOAD_GAME);
                }

                if (ResourceManager.isAllTexturesLoaded( MainGame.getThemeResourceId() ))
                {
                    ResourceManager.unloadGameResources( MainGame.getThemeResourceId() );
                }

                if (ResourceManager.isAllSongsLoaded(ResourceManager.LOAD_GAME))
                {
                    ResourceManager.unloadGameSongs(ResourceManager.LOAD_GAME);
                }

                if (ResourceManager.isAllSoundsLoaded(ResourceManager.LOAD_GAME))
                {
                    ResourceManager.unloadGameSounds(ResourceManager.LOAD_GAME);
                }
                unloadTick=false;
            }
                        
            // Only one item loads per frame, so the dots and screen keep updating between loads.
            if (!ResourceManager.isAllTexturesLoaded(ResourceManager.LOAD_MENUS))
            {
                ResourceManager.loadNextTexture(ResourceManager.LOAD_MENUS);
                // Width is PROGRESS_WIDTH divided by the total item count, times the textures plus
                // sounds loaded; for example with 50 items and 25 loaded, 130 / 50 * 25 gives 65.
                progressBarDest.Width = (int) ((PROGRESS_WIDTH / ResourceManager.getTotalItemsToLoad()) * (ResourceManager.getTexturesLoaded() + ResourceManager.getSoundsLoaded()));
            }
            else if (!ResourceManager.isAllSongsLoaded(ResourceManager.LOAD_MENUS))
            {
                ResourceManager.loadNextSong(ResourceManager.LOAD_MENUS);
                progressBarDest.Width = (int) ((PROGRESS_WIDTH / ResourceManager.getTotalItemsToLoad()) * (ResourceManager.getTexturesLoaded() + ResourceManager.getSoundsLoaded()));
            }
            else if (!ResourceManager.isAllSoundsLoaded(ResourceManager.LOAD_MENUS))
            {
                ResourceManager.loadNextSfx(ResourceManager.LOAD_MENUS);
                progressBarDest.Width = (int) ((PROGRESS_WIDTH / ResourceManager.getTotalItemsToLoad()) * (ResourceManager.getTexturesLoaded() + ResourceManager.getSoundsLoaded()));
            }
            else
            {
                ResourceManager.loadGameResources( MainGame.getWorldResourceId() );
                SoundManager.stopAll();

                
                DmPlayer playerModel = DmPlayer.instance;

                // The world resources are only requested here, just before the state change.
                MainGame.processState(true);
            }

            updateDots ( dt );
        }

        /// <summary>
        /// The dot count steps 0, 1, 2, 3 and back to 0, one step each time more than 0.2 seconds
        /// have built up. A full cycle takes about 0.8 seconds. dots visible dots are shown out of
        /// three.
        /// </summary>
        private void updateDots(float dt)
        {
            timer += dt;
            if (timer > DOT_TIME)
            {
                // Resetting to zero drops any time past the threshold, so steps are never shorter
                // than DOT_TIME.
                timer = 0.0f;

                dots++;
                if (dots > 3)
                {
                    dots = 0;
                }
            }

            // All dots are hidden first, then the first dots count of them are made opaque.
            dotSp1.Color.A = 0.0f;
            dotSp2.Color.A = 0.0f;
            dotSp3.Color.A = 0.0f;

            if (dots > 0)
            {
                dotSp1.Color.A = 1.0f;
            }
            if (dots > 1)
            {
                dotSp2.Color.A = 1.0f;
            }
            if (dots > 2)
            {
                dotSp3.Color.A = 1.0f;
            }
        }

        /// <summary>
        /// Returning false lets states below this one keep drawing and updating.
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
