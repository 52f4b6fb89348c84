/*
 * Loading screen shown while the game switches from the menus into a puzzle. Update runs once per
 * frame. The first call does nothing, and the second frees the menu sounds, textures, songs and
 * effects that are fully loaded. Each later frame loads one game item in this order: shared game
 * textures, the current theme's textures, game songs, then game effects. Once all are in, it stops
 * sounds, loads three extra jingles when an extra is active, and calls MainGame.processState().
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using RalveBex.Game.DataModel;
using RalveBex.Game.Puzzle;
using RalveBex.Game;
using RalveBex.Framework.AI;

namespace RalveBex.Framework.UI
{
    public class PuzzleLoadingState : GameState
    {
        PenguinPanic.Sprite dotSp1;
        PenguinPanic.Sprite dotSp2;
        PenguinPanic.Sprite dotSp3;

        float timer;
        const float DOT_TIME=0.2f;

        /// <summary>
        /// firstTick skips the first update; unloadTick makes the unload step run only once.
        /// </summary>
        bool firstTick =true;
        bool unloadTick =true;
        int dots =0;
        const float PROGRESS_WIDTH= 130.0f;
        
        public PuzzleLoadingState(int startLvl)
        {
            Common.TransformForDevice(this);
                      
            AddChild(new PenguinPanic.Sprite("Load.Puzzle.BG"),-100);
            AddChild(new PenguinPanic.Sprite("Load.Puzzle.Loading"));

            dotSp1 = new PenguinPanic.Sprite("Load.Puzzle.Loading.Dot");
            dotSp2 = new PenguinPanic.Sprite("Load.Puzzle.Loading.Dot");
            dotSp3 = new PenguinPanic.Sprite("Load.Puzzle.Loading.Dot");

            dotSp1.X = 428;dotSp1.Y = 54;
            dotSp2.X = 445;dotSp2.Y = 54;
            dotSp3.X = 462;dotSp3.Y = 54;

            AddChild(dotSp1);
            AddChild(dotSp2);
            AddChild(dotSp3);

            // Scheduling is done last, after every sprite is in place.
            ScheduleUpdate((int)UpdatePriorities.GAMESTATE);
        }

        public override void Update(float dt)
        {
            if (firstTick)
            {
                firstTick = false;
                return;
            }
            if (unloadTick)
            {
                // Sounds are disposed before the menu groups are unloaded and before any game
                // audio loads.
                SoundManager.DisposeAll();
                
                //only do these unloads if they are loaded.
                if (ResourceManager.isAllTexturesLoaded(ResourceManager.LOAD_MENUS))
                {
                    // The menu texture group is unloaded under both the LOAD_MENUS and MENUS ids.
                    ResourceManager.unloadGameResources(ResourceManager.LOAD_MENUS);
                    ResourceManager.unloadGameResources(ResourceManager.MENUS);
                }
                // unload menu Song before loading in the game song
                if (ResourceManager.isAllSongsLoaded(ResourceManager.LOAD_MENUS))
                {
                    ResourceManager.unloadGameSongs(ResourceManager.LOAD_MENUS);
                }

                if (ResourceManager.isAllSoundsLoaded(ResourceManager.LOAD_MENUS))
                {
                    ResourceManager.unloadGameSounds(ResourceManager.LOAD_MENUS);
                }

                unloadTick=false;
            }

            // Only one item loads per frame, so the dot animation keeps running between loads.
            if (!ResourceManager.isAllTexturesLoaded( ResourceManager.LOAD_GAME ))//global game assets
            {
                ResourceManager.loadNextTexture(ResourceManager.LOAD_GAME);
            }
            else if (!ResourceManager.isAllTexturesLoaded( MainGame.getThemeResourceId() ))//theme assets
            {
                ResourceManager.loadNextTexture( MainGame.getThemeResourceId() );                
            }
            else if (!ResourceManager.isAllSongsLoaded( ResourceManager.LOAD_GAME ))
            {
                ResourceManager.loadNextSong(ResourceManager.LOAD_GAME);
            }
            else if (!ResourceManager.isAllSoundsLoaded( ResourceManager.LOAD_GAME ))
            {
                ResourceManager.loadNextSfx(ResourceManager.LOAD_GAME);
            }
            else
            {
                SoundManager.stopAll();

                // load extras
                if( SoundManager.HasExtraCompleteSounds() ) {
                    // Each jingle path joins a fixed prefix, the enabled extra's id and a suffix;
                    // for id 3 this gives "Resources/Sound/Effects/extrawear3complete". The three
                    // jingles are added to the LOAD_GAME group after the regular effects.
                    ResourceManager.loadExtraSfx( ResourceManager.LOAD_GAME, "jingle.worn.done", "Resources/Sound/Effects/extrawear" + PenguinPanic.DmExtra.Instance.getEnabledExtraId() + "complete" );
                    ResourceManager.loadExtraSfx( ResourceManager.LOAD_GAME, "jingle.worn.pass", "Resources/Sound/Effects/extrawear" + PenguinPanic.DmExtra.Instance.getEnabledExtraId() + "clear" );
                    ResourceManager.loadExtraSfx( ResourceManager.LOAD_GAME, "jingle.worn.fail", "Resources/Sound/Effects/extrawear" + PenguinPanic.DmExtra.Instance.getEnabledExtraId() + "fail" );
                }

                DmPlayer playerModel = DmPlayer.instance;

                // processState is called every frame once loading is done, until the state is
                // replaced.
                MainGame.processState();
            }
            updateDots ( dt );
        }

        /// <summary>
        /// Steps the dot count 0 to 3 and back each time more than 0.2 seconds have built up,
        /// showing that many dots; extra time past the threshold is discarded.
        /// </summary>
        private void updateDots(float dt)
        {
            timer += dt;
            if (timer > DOT_TIME)
            {
                timer = 0.0f;

                dots++;
                if (dots > 3)
                {
                    dots = 0;
                }
            }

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
