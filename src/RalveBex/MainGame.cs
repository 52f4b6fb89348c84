/*
 * Holds the game's screen state machine in static fields and switches GameEngine2D scenes through
 * Director. Callers set a target state through setState or one of the goto/set helpers, which
 * raise the pending flag and call processState. processState then replaces the scene for that
 * state, loading menu assets first where needed, and picks the menu music. Separately, a level
 * requested by startGame is started on any processState call once game textures are loaded. The
 * theme and tutorial screens are cached objects that are reinitialised on each visit and can be
 * dropped through the Nullify flags.
 */
using System;

using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;

using RalveBex.Framework;
using RalveBex.Framework.UI;
using RalveBex.Game;
using RalveBex.Game.DataModel;

namespace RalveBex
{
    public class MainGame
    {
        public const int STATE_INTRO = 2;
        public const int STATE_MENUSELECT = 3;
        public const int STATE_LVLSELECT = 4;
        public const int STATE_WORLDSELECT = 5;
        public const int STATE_OPTIONS = 6;
        public const int STATE_PUZZLE = 7;
        public const int STATE_CLEARED = 8;
        public const int STATE_MOVIE = 9;
        public const int STATE_EXTRAS = 10;
        public const int STATE_THEMESELECT = 11;
        public const int STATE_TUTORIALS = 12;

        /// <summary>
        /// Set when the intro movie loads its assets. While it is true, each state switch unloads
        /// the intro textures and songs if they are all still loaded.
        /// </summary>
        public static bool unload_intro = false;

        private static int packId = 1; //currently used pack, 1 == regular pack, 2 == task pack;
        private static int startLvl = -1; //level to load next frame
        private static int nodeId = 1; //the current world node being played
        private static int worldResourceId = 0; //the current world node pic resource id
        private static int themeResourceId = 0; //the current theme resource id


        private static int state = 0; //0 is game is starting, 1 is loading, all other values are the STATE_ constants
        private static int oldState = 0;
        /// <summary>
        /// Pending-switch flag: processState changes scenes only while this is true.
        /// </summary>
        private static bool ps = false;

        private static bool nullifyTutorial = false;
        private static bool nullifyTheme = false;
        public static bool NullifyTutorial { set { nullifyTutorial = value; } }
        public static bool NullifyTheme { set { nullifyTheme = value; } }

        private static TurnState ts;
        public static TurnState TurnState { get { return ts; } }

        private static RalveBex.Framework.UI.TutorialsState preStateTutorial;
        private static RalveBex.Framework.UI.ThemeSelectState preStateTheme;

        /// <summary>
        /// Passing false cancels a switch queued by an earlier setter, and passing true forces the
        /// current state to be re-entered.
        /// </summary>
        public static void processState(bool overridePs)
        {
            ps = overridePs;
            processState();
        }
        public static void processState()
        {
            if (ps)
            {
                bool updateSong = false;
                //clean vars
                if (unload_intro)
                {
                    //unload the intro resources
                    if (ResourceManager.isAllTexturesLoaded(ResourceManager.LOAD_INTRO)) // since several pixelslide levels are using the gold panel resources, the intro coud be currently used. Therefore we check if it has been unloaded
                    {
                        ResourceManager.unloadGameResources(ResourceManager.LOAD_INTRO);
                        ResourceManager.unloadGameSongs(ResourceManager.LOAD_INTRO);
                    }
                }
                // The flag is cleared here, so a later processState call without a new request
                // skips the scene switch.
                ps = false;
                //perform loading first
                if (state == 1)
                { //replace the scene
                    Director.Instance.ReplaceScene(new LoadingState());
                }
                if (state == STATE_MENUSELECT)
                { //replace the scene
                    Director.Instance.ReplaceScene(new MenuState());
                    packId = 1; //highlight red state
                    updateSong = true;

                }
                if (state == STATE_LVLSELECT)
                {
                    // If the menus are not loaded yet, a loading scene is shown and state stays
                    // STATE_LVLSELECT.
                    if (!ResourceManager.isAllTexturesLoaded(ResourceManager.LOAD_MENUS))
                    {
                        Director.Instance.ReplaceScene(new MenuLoadingState());
                    }
                    else
                    {
                        Director.Instance.ReplaceScene(new SelectState(nodeId));
                        updateSong = true;
                    }
                }
                if (state == STATE_WORLDSELECT)
                {
                    // The attribute is stored as text. Null means the intro has never been
                    // recorded, and Boolean.Parse throws on any text other than true or false.
                    String playedIntro = DmPlayer.instance.getPack(packId).getAttr(IntroScreen.KEY_PLAYED_INTRO);

                    if (packId != 2 && (playedIntro == null || !Boolean.Parse(playedIntro)))
                    {
                        // The branches are plain ifs in sequence, so the STATE_MOVIE block below
                        // runs in this same call and plays the intro instead of showing the world
                        // map.
                        state = STATE_MOVIE;
                    }
                    else
                    {
                        if (!ResourceManager.isAllTexturesLoaded(ResourceManager.LOAD_MENUS))
                        {
                            Director.Instance.ReplaceScene(new MenuLoadingState());

                        }
                        else
                        {
                            // Pack 2 gets its own world screen, and other packs share WorldState.
                            if (packId == 2)
                                Director.Instance.ReplaceScene(new ClubWorldState(packId));
                            else
                                Director.Instance.ReplaceScene(new WorldState(packId));
                            updateSong = true;
                        }
                    }
                }
                if ( state == STATE_THEMESELECT )
                {
                    // The cached screen is reused and reinitialised on each visit. It is rebuilt
                    // only after NullifyTheme has cleared it.
                    if (preStateTheme == null)
                    {
                        preStateTheme = new ThemeSelectState();
                    }
                    preStateTheme.init();
                    Director.Instance.ReplaceScene(preStateTheme);
                }
                if (state == STATE_OPTIONS)
                {
                    //replace the scene
                    Director.Instance.ReplaceScene(new OptionsState());
                    updateSong = true;

                }
                if ( state == STATE_EXTRAS)
                {
                    if (!ResourceManager.isAllTexturesLoaded(ResourceManager.LOAD_MENUS))
                    {
                        Director.Instance.ReplaceScene(new MenuLoadingState());
                    }
                    else
                    {
                        Director.Instance.ReplaceScene(new ExtrasState());
                        updateSong = true;
                    }
                }
                if (state == STATE_CLEARED)
                {
                    // Game assets are released before the clear screen for the node replaces the
                    // puzzle.
                    ResourceManager.unloadGameResources(ResourceManager.LOAD_GAME); //clean up before we leave
                    //replace the scene
                    Director.Instance.ReplaceScene(new ClearScreen(nodeId));
                }
                if (state == STATE_MOVIE)
                {
                    // The intro is loaded here and marked for unloading, so the next state switch
                    // frees it through the unload_intro check at the top.
                    ResourceManager.loadGameResources(ResourceManager.LOAD_INTRO);
                    ResourceManager.loadSongResources(ResourceManager.LOAD_INTRO);
                    unload_intro = true;
                    //replace the scene
                   Director.Instance.ReplaceScene(new IntroScreen(packId));
                }
                if ( state == STATE_TUTORIALS)
                {
                    // Uses the same caching as the theme screen, cleared by NullifyTutorial.
                    if (preStateTutorial == null)
                    {
                        preStateTutorial = new TutorialsState();
                    }
                    preStateTutorial.init();
                    Director.Instance.ReplaceScene(preStateTutorial);
                }




                oldState = state;
                // Pack 1 plays the menu tune and any other pack plays the CurWorld track. Menu
                // select resets packId to 1 above, so it always gets the menu tune.
                if (updateSong)
                {
                    if ( getCurPack() == 1)
                        SoundManager.PlayMusic("music.menu", true);
                    else
                        SoundManager.PlayMusic("CurWorld", true);
                }

            }

            // Runs whether or not a switch was pending. Until game textures are loaded, a puzzle
            // loading scene is shown and startLvl stays set, so the request is retried on the next
            // call.
            if (startLvl >= 0)
            { //we need to start a game specified by the levels pack nodeId and level number....
                if (!ResourceManager.isAllTexturesLoaded(ResourceManager.LOAD_GAME))
                {//need to load game 
                    Director.Instance.ReplaceScene(new PuzzleLoadingState(startLvl));
                }
                else
                {
                    ts = new TurnState();
                    // This local ps shadows the static pending flag, which is left untouched here.
                    PuzzleState ps = new PuzzleState();
                    Director.Instance.ReplaceScene(ps);
                    // The puzzle is loaded after its scene is installed. startLvl is then reset so
                    // the level starts only once.
                    ps.LoadPuzzle(nodeId, startLvl);
                    state = STATE_PUZZLE;
                    startLvl = -1;
                }
            }
            
            // While a Nullify flag stays true, every call drops the cached screen again, and
            // nothing here resets the flags.
            if ( nullifyTheme)
            {
                preStateTheme = null;
            }
            if ( nullifyTutorial)
            {
                preStateTutorial = null;
            }
        }

        public static void initStates()
        {
            preStateTheme = new ThemeSelectState();  // yield some better performance by creating static states with data of the first theme
            preStateTutorial = new TutorialsState(); //  // yield some better performance by creating static states with data of the first puzzle
        }

        private static bool is100 = false;
        public static bool Is100Mode { get { return is100; } set { is100 = value; } }

        private static int complete100Node = -1;
        public static int Completed100Node { get { return complete100Node; } set { complete100Node = value; } }

        public static void setCurPack(int pack)
        {
            packId = pack;
        }

        public static int getCurPack()
        {
            return packId;
        }


        public static int getThemeResourceId()
        {
            return themeResourceId;
        }

        public static void setThemeResourceId(int theme)
        {
            // Theme ids other than these two leave the previous resource id in place.
            switch (theme)
            {
                case Common.THEMEID_DEFAULT:
                    themeResourceId = ResourceManager.THEME_DEFAULT;
                    break;
                case Common.THEMEID_CIRCUS:
                    themeResourceId = ResourceManager.THEME_CIRCUS;
                    break;

            }
        }

        public static int getWorldResourceId()
        {
            return worldResourceId;
        }

        public static void setWorldResourceId(int resource)
        {
            worldResourceId = resource;
        }

        /// <summary>
        /// Does not raise the pending flag, so only the level-start step of processState runs
        /// unless a switch was already queued.
        /// </summary>
        public static void startGame(int worldNum, int levelNumber)
        {
            nodeId = worldNum;
            startLvl = levelNumber;
            processState();
        }

        public static void setWorldState(int pack)
        {
            if (packId != pack)
            { //changed state...yay!
                packId = pack;
            }
            state = STATE_WORLDSELECT;
            ps = true;
            processState();
        }

        public static void setLevelView(int worldNum, int loadId)
        {
            state = STATE_LVLSELECT;
            nodeId = worldNum;
            ps = true;
            processState();
        }

        public static void setClearState(int worldNum)
        {
            //load new stuff
            state = STATE_CLEARED;
            nodeId = worldNum;
            ps = true;
            processState();
        }

        public static void setState(int newState)
        {
            state = newState;
            ps = true;
            processState();
        }

        /// <summary>
        /// Shows the loading scene directly, without changing state or going through processState.
        /// </summary>
        public static void gotoLoadState()
        {
            Director.Instance.ReplaceScene(new LoadingState());
        }

        public static void gotoMenuState()
        {
            state = STATE_MENUSELECT;
            ps = true;
            processState();
        }

        public static void gotoMovieState(int world)
        {
            state = STATE_MOVIE;
            ps = true;
            processState();
        }

        public static int getCurState()
        {
            return state;
        }

        internal bool HandleBack()
        {
            // Always reports the back action as not handled.
            return false;
            
        }
    }
}
