/*
 * Loads, looks up and disposes the game's textures, music and sound effects, grouped into sets
 * that are named by integer load-type constants. Each set is a pair of parallel arrays, a key list
 * and a file-path list matched by index, and it is held in a static dictionary that some sets
 * share. The loadNext methods add one item per call and use the store's current Count as the index
 * of the next item, so a caller can call them once per frame and poll the isAll methods, or let
 * the loadX methods run that loop to the end. The get methods search the stores in a fixed order
 * and return null for unknown names, and the unload methods dispose and clear a store so that a
 * set can be loaded into it again. A separate list holds game states until destroyObjects
 * deconstructs them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Audio;
using RalveBex.Framework.UI;

namespace RalveBex.Framework
{
    /// <summary>
    /// Every member is static, so the stores are shared by all callers. Each group of dictionaries
    /// is created on the first loadNext or isAll call of its kind.
    /// </summary>
    public class ResourceManager
    {
        /// <summary>
        /// Load-type ids for the load, isAll and unload methods; each switch maps an id to one key
        /// array, one path array and one store. LOAD_INTRO, LOAD_MENUS, LOAD_GAME and LOAD_LOAD
        /// select textures; LOAD_MENUS, LOAD_GAME and LOAD_LOAD also select music; LOAD_GAME and
        /// LOAD_LOAD also select sound effects.
        /// </summary>
        public const int LOAD_INTRO = 1;
        public const int LOAD_MENUS = 2;
        public const int LOAD_GAME = 3;
        public const int LOAD_LOAD = 4;
        /// <summary>
        /// MENUS is recognised only by unloadGameResources, where it clears the menu-theme store.
        /// MENUS_DEFAULT, MENUS_CIRCUS and MENUS_100CLUB all fill that store, but passing any of
        /// them to unloadGameResources matches no case and does nothing.
        /// </summary>
        public const int MENUS = 5;
        public const int MENUS_DEFAULT = 6;
        /// <summary>
        /// THEME_DEFAULT and THEME_CIRCUS both load into the same theme store, so that store must
        /// be unloaded with either id before the other theme is loaded.
        /// </summary>
        public const int THEME_DEFAULT = 7;
        public const int MENUS_CIRCUS = 8;
        public const int THEME_CIRCUS = 9;
        public const int MENUS_100CLUB = 10;

        //loadscreen
        private static string[] loadTexRefs = new string[]{
							"Load.Puzzle.BG",
							"Load.Puzzle.Loading",
							"Load.Puzzle.Loading.Text",
                            "Load.Puzzle.Loading.Dot",
                            "Background.Back",
                            "SavingOverlay",
                            "Penguin.Fly.Side"
        };

        /// <summary>
        /// Paired by index with loadTexRefs. The key at position i is stored with the texture read
        /// from "/Application/" plus the path at position i plus ".png", so both arrays must keep
        /// the same length and order.
        /// </summary>
        private static string[] loadTexUris = new string[]{
							"Resources/Art/Splash/puzzleLoadBack",
							"Resources/Art/Splash/puzzleLoadBackLoading",
							"Resources/Art/Game/HUD/Loading",
							"Resources/Art/Game/HUD/LoadingDot",
                            "Resources/Art/Splash/worldBG1",
                            "Resources/Art/Game/HUD/Saving",
                            "Resources/Art/Game/Circus/PenguinFlySide"
        };

        //shared textures
        private static string[] coreTexRefs = new string[]{
            
							"PP.Back",
                            "Tiles.RedBorder",
							"Tiles.Objs.Spawner",
                            "Tiles.Objs.Fish.Water",
                            "Tiles.Objs.Fish.Ripples",
                            "Tiles.Objs.Fish.Underwater",
                            "Tiles.Objs.Fish.AboveWater",
                            "Minions.Pengiun.WalkAnim",
                            "Minions.Pengiun.DizzyAnim",
                            "Pengiun.Dizzy.Stars",
                            "Minions.Shark.SwimAnim",
                            "Minions.Shark.SwimAttackAnim",
                            "Minions.Shark.EatAnim",
							"Arrows.Basic",
                            "Arrows.RotateBase",
                            "Arrows.FlipArrow",
                            "Arrows.MeltArrow",
                            "Arrows.MeltArrowPuddle",
							"HUD.PenguinIcon",
							"HUD.LevelFailed",
							"HUD.LevelPassed",
							"HUD.LevelComplete",
                            "HUD.LevelComplete2",
                            "HUD.LevelComplete3",
							"HUD.LevelName.Overlay",
                            "HUD.ArrowSelectPanel",
							"Buttons.Start",
							"Buttons.Stop",
							"Buttons.Reset",
							"Buttons.Del",
							"Buttons.Menu",
							"Buttons.Continue",
                            "Buttons.LevelSelect2",
							"Buttons.Close",
							"Buttons.Retry",
							"HUD.2",
							"HUD.3",
                            "HUD.ArrowGrey.Basic",
                            "HUD.ArrowGrey.Rotate",
                            "HUD.ArrowGrey.Flip",
                            "HUD.ArrowGrey.Melt",
                            "Buttons.ArrowSelect",
                            "Buttons.ArrowSelect2"
		};

        /// <summary>
        /// Paired by index with coreTexRefs, 43 entries each. Inserting a path without its key at
        /// the same position moves every later texture onto the wrong name.
        /// </summary>
        private static string[] coreTexUris = new string[]{
							"Resources/Art/Game/GameBack",
                            "Resources/Art/Game/Tiles/RedBorder",
							"Resources/Art/Game/Tiles/Objs/Igloo",
                            "Resources/Art/Game/Tiles/Objs/FishWater",
                            "Resources/Art/Game/Tiles/Objs/FishRipples",
                            "Resources/Art/Game/Tiles/Objs/FishUnderwater",
                            "Resources/Art/Game/Tiles/Objs/FishAboveWater",
                            "Resources/Art/Game/Minions/Penguin/PenguinWalkAnim",
                            "Resources/Art/Game/Minions/Penguin/PenguinDizzyAnim",
                            "Resources/Art/Game/Minions/Penguin/PenguinDizzyStarsOverlay",
                            "Resources/Art/Game/Minions/Shark",
                            "Resources/Art/Game/Minions/SharkAttack",
                            "Resources/Art/Game/Minions/SharkEat",
							"Resources/Art/Game/Tiles/Arrows/basicArrow",
                            "Resources/Art/Game/Tiles/Arrows/rotateArrow",
                            "Resources/Art/Game/Tiles/Arrows/flipArrow",
                            "Resources/Art/Game/Tiles/Arrows/meltArrow",
                            "Resources/Art/Game/Tiles/Arrows/meltArrowPuddle",
							"Resources/Art/Game/HUD/penguinIcon",
							"Resources/Art/Game/HUD/LevelFailed",
							"Resources/Art/Game/HUD/LevelPassed",
							"Resources/Art/Game/HUD/LevelComplete",
                            "Resources/Art/Game/HUD/LevelComplete2",
                            "Resources/Art/Game/HUD/LevelComplete3",
                            "Resources/Art/Game/HUD/LevelName",
                            "Resources/Art/Game/HUD/ArrowSelectPanel",
                            "Resources/Art/Game/HUD/Buttons/ButtonStart",
							"Resources/Art/Game/HUD/Buttons/ButtonStop",
							"Resources/Art/Game/HUD/Buttons/ButtonReset",
							"Resources/Art/Game/HUD/Buttons/ButtonDel",
							"Resources/Art/Game/HUD/Buttons/ButtonMenu",
							"Resources/Art/Game/HUD/Buttons/ButtonContinue",
                            "Resources/Art/Game/HUD/Buttons/ButtonLevelSelect",
							"Resources/Art/Game/HUD/Buttons/ButtonClose",
							"Resources/Art/Game/HUD/Buttons/ButtonRetry",
							"Resources/Art/Game/HUD/Numbers/Number2",
							"Resources/Art/Game/HUD/Numbers/Number3",
                            "Resources/Art/Game/Tiles/Arrows/greyBasicArrow",
                            "Resources/Art/Game/Tiles/Arrows/greyRotateArrow",
                            "Resources/Art/Game/Tiles/Arrows/greyFlipArrow",
                            "Resources/Art/Game/Tiles/Arrows/greyMeltArrow",
                            "Resources/Art/Game/HUD/ArrowSelect",
                            "Resources/Art/Game/HUD/ArrowSelect2"
		};

        //textures to load when a default theme is required
        private static string[] defaultTexRefs = new string[]{
							"Tiles.BaseTile",
                            "Border",
                            "Tiles.WaterTile",
                            "Tiles.Objs.Rock1",
                            "Tiles.Objs.Rock2",
                            "Tiles.Objs.Rock3",
							"Tiles.Objs.Ice",
							"Tiles.Objs.Ice.Water",
							"Tiles.Objs.Ice.Splash",
							"Tiles.Objs.Ice.Crush",
							"Tiles.Objs.Ice.Sunk",
                            "HUD.Pickup.Icon",
                            "Tiles.Objs.Award.1",
                            "Tiles.Objs.Award.2",
                            "Tiles.Objs.Award.3",
                            "Tiles.Objs.Award.4",
                            "Tiles.Objs.Award.5",
                            "Tiles.Objs.Award.6",
                            "Tiles.Objs.Shadow"
		};

        /// <summary>
        /// Paired with defaultTexRefs, 19 entries each. The six award keys read the same balloon
        /// files as defWorldTexUris, but each store gets its own Texture2D instance because every
        /// load constructs a new one.
        /// </summary>
        private static string[] defaultTexUris = new string[]{
							"Resources/Art/Game/Default/baseTile",
                            "Resources/Art/Game/Default/IceBorder",
                            "Resources/Art/Game/Default/waterTile",
                            "Resources/Art/Game/Default/Rock1",
                            "Resources/Art/Game/Default/Rock2",
                            "Resources/Art/Game/Default/Rock3",
							"Resources/Art/Game/Default/IceCube",
							"Resources/Art/Game/Default/IceCubeWater",
							"Resources/Art/Game/Default/splash",
							"Resources/Art/Game/Default/IceCubeCrush",
							"Resources/Art/Game/Default/IceCubeSunk",
                            "Resources/Art/Game/Default/HUDPickup",
                            "Resources/Art/Game/Tiles/Objs/Balloon1",
                            "Resources/Art/Game/Tiles/Objs/Balloon2",
                            "Resources/Art/Game/Tiles/Objs/Balloon3",
                            "Resources/Art/Game/Tiles/Objs/Balloon4",
                            "Resources/Art/Game/Tiles/Objs/Balloon5",
                            "Resources/Art/Game/Tiles/Objs/Balloon6",
                            "Resources/Art/Game/Tiles/Objs/FishShadow"
		};

        //textures to load when the circus theme is required
        private static string[] circusTexRefs = new string[]{
							"Tiles.BaseTile",
							"Border",
							"Tiles.WaterTile",
							"Tiles.Objs.Cannon",
							"Tiles.Objs.Target",
							"Tiles.Objs.Clown.Front",
							"Tiles.Objs.Clown.Glove",
							"Tiles.Objs.Clown.GloveArm",
							"Tiles.Objs.Clown.Back",
							"Tiles.Objs.Clown.Cross",
							"Tiles.Objs.Rock1",
							"Tiles.Objs.Rock2",
							"Tiles.Objs.Rock3",
							"Tiles.Objs.Ball",
							"Tiles.Objs.Ball.Single",
							"Tiles.Objs.Ball.Sunk",
							"Tiles.Objs.Ice.Splash",
							"Tiles.Objs.Ball.Burst",
                            "Tiles.Objs.Shadow",
                            "HUD.Pickup.Icon",
                            "Arrows.Trampette",
                            "HUD.ArrowGrey.Trampette",
                            "Penguin.Fly.Side",
                            "Penguin.Fly.Down",
                            "Tiles.Objs.Award.1",
                            "Anim.DustCloud",
                            "Tiles.Objs.Fish.CircusWater"
		};

        /// <summary>
        /// Paired with circusTexRefs, 27 entries each. Many keys here also appear in
        /// defaultTexRefs, so getTexture returns whichever theme's texture is currently loaded
        /// under that name.
        /// </summary>
        private static string[] circusTexUris = new string[]{
							"Resources/Art/Game/Circus/baseTile",
							"Resources/Art/Game/Circus/CircusBorder",
							"Resources/Art/Game/Circus/waterTile",
							"Resources/Art/Game/Circus/Cannon",
							"Resources/Art/Game/Circus/Target",
							"Resources/Art/Game/Circus/ClownFront",
							"Resources/Art/Game/Circus/ClownGlove",
							"Resources/Art/Game/Circus/ClownGloveArm",
							"Resources/Art/Game/Circus/ClownBack",
							"Resources/Art/Game/Circus/RedCross",
							"Resources/Art/Game/Circus/CircusRock1",
							"Resources/Art/Game/Circus/CircusRock2",
							"Resources/Art/Game/Circus/CircusRock3",
							"Resources/Art/Game/Circus/Ball",
							"Resources/Art/Game/Circus/BallSingle",
							"Resources/Art/Game/Circus/BallSunk",
							"Resources/Art/Game/Circus/splash",
							"Resources/Art/Game/Circus/BallBurst",
							"Resources/Art/Game/Circus/ShadowDark",
							"Resources/Art/Game/Circus/HUDPickup",
                            "Resources/Art/Game/Circus/Trampette",
                            "Resources/Art/Game/Circus/HUDTrampette",
							"Resources/Art/Game/Circus/PenguinFlySide",
                            "Resources/Art/Game/Circus/PenguinFlyUpDown",
							"Resources/Art/Game/Circus/PickupTicket",
							"Resources/Art/Game/Circus/DustCloudAnimation",
							"Resources/Art/Game/Circus/FishWater"
		};
        

        //intro textures
        private static string[] introTexRefs = new string[]{
							"Button.TapToSkip"
		};

        /// <summary>
        /// A one-item set, so LOAD_INTRO is complete after a single loadNextTexture call.
        /// </summary>
        private static string[] introTexUris = new string[]{
							"Resources/Art/Game/HUD/Buttons/ButtonTapSkip"
		};

        //menus textures
        private static string[] menuTexRefs = new string[]{
            							"Logo",
							"Background.Extras.Back",
							"Background.Options.Back",
							"Background.MainMenu.Back",
							"Background.MainMenu.Fore",
							"Background.ThemeSelect.Back",
							"Background.ThemeSelect.Fore",
							"Background.ThemeSelect.Overlay",
							"Background.Generic.Back",
							"UI.Back.Credits",
							"HUD.Tutorials",
							"HUD.SelectALevel",
							"AlwaysLoadedTutorial",
							"Panel.Reset",
                            "Buttons.Back",
							"Buttons.Options.Back",
                            "Buttons.Options",
							"Buttons.Forward",
							"Buttons.Puzzle",
							"Buttons.Extras",
							"Buttons.ResetData",
							"Buttons.Tutorials",
							"UI.Buttons.Info",
							"HUD.New",
							"HUD.Numbers",
							"HUD.Options.Bar",
							"HUD.Options.Switch",
							"Buttons.WorldLocked",
							"Buttons.Movie",
							"Node.Unavailable",
							"Node.Available",
							"Node.Partial",
							"Node.Complete",
							"Node.Glow",
							"Node.TapText",
							"Node.BuyIcon",
							"Extras.NoExtra",
							"Extras.Store.Down",
							"Button.Extras.Owned",
							"Button.Extras.Buy",
							"Button.Extras.Enable",
                            "Button.Extras.Swipe.Left",
                            "Button.Extras.Swipe.Right",
                            "Button.Extras.Wearable.Enable",
                            "Button.Extras.Wearable.Disable",
							"Dialog.Papa",
							"Poleroids.Default",
							"Poleroids.Circus",
							"Poleroids.Club"
		};

        /// <summary>
        /// Paired with menuTexRefs, 49 entries each. This is the set that getTotalItemsToLoad
        /// counts for the progress bar.
        /// </summary>
        private static string[] menuTexUris = new string[]{
							"Resources/Art/Splash/Title",
							"Resources/Art/Splash/extrasBack",
							"Resources/Art/Splash/optionsBack",
							"Resources/Art/Game/Circus/PartyTitleBackground",
							"Resources/Art/Game/Circus/PartyTitleForeground",
							"Resources/Art/Splash/WorldSelectGrey",
							"Resources/Art/Splash/WorldSelectGray",
							"Resources/Art/Game/HUD/WorldSelectOverlayGeneric",
							"Resources/Art/Splash/LevelSelectBackground",
							"Resources/Art/creditsBack",
							"Resources/Art/Game/HUD/Tutorials",
							"Resources/Art/Game/HUD/SelectALevel",
							"Resources/Art/Tutorials/HelpTutorial1",
							"Resources/Art/Game/HUD/ResetPanel",
                            "Resources/Art/Game/HUD/Buttons/ButtonBack",
							"Resources/Art/Game/HUD/Buttons/ButtonBackOptions",
							"Resources/Art/Game/HUD/Buttons/ButtonOptions",
							"Resources/Art/Game/HUD/PlayButton",
							"Resources/Art/Game/HUD/Buttons/ButtonPuzzleMode",
							"Resources/Art/Game/HUD/Buttons/ButtonExtras",
							"Resources/Art/Game/HUD/Buttons/ButtonResetData",
							"Resources/Art/Game/HUD/Buttons/ButtonTutorials",
							"Resources/Art/UI/InfoButton",
							"Resources/Art/Game/HUD/New",
							"Resources/Art/Game/HUD/Numbers/Numbers",
							"Resources/Art/Game/HUD/OptionsBar",
							"Resources/Art/Game/HUD/OptionsSwitch",
							"Resources/Art/Game/HUD/lockedEntry",
							"Resources/Art/Game/HUD/Buttons/ButtonMovie",
							"Resources/Art/Game/HUD/NodeGrey",
							"Resources/Art/Game/HUD/NodeRed",
							"Resources/Art/Game/HUD/NodeAmber",
							"Resources/Art/Game/HUD/NodeGreen",
							"Resources/Art/Game/HUD/NodeGlow",
							"Resources/Art/Game/HUD/NodeTapMe",
							"Resources/Art/Game/HUD/NodeBuy",
							"Resources/Art/Game/HUD/Extras/ExtraEmpty",
							"Resources/Art/Game/HUD/Extras/NoStoreAccess",
							"Resources/Art/Game/HUD/Extras/ButtonOwned",
							"Resources/Art/Game/HUD/Extras/ButtonBuy",
							"Resources/Art/Game/HUD/Extras/ButtonEnableDisable",
                            "Resources/Art/Game/HUD/Extras/SwipeLeft",
                            "Resources/Art/Game/HUD/Extras/SwipeRight",
                            "Resources/Art/Game/HUD/Extras/WearableEnabled",
                            "Resources/Art/Game/HUD/Extras/WearableDisabled",
							"Resources/Art/Game/HUD/PapaSpeaks",
							"Resources/Art/Game/ThemeIcons/PostcardBirthday",
							"Resources/Art/Game/ThemeIcons/PostcardCircus",
							"Resources/Art/Game/ThemeIcons/PostcardClub"
		};

        //default world textures
        private static string[] defWorldTexRefs = new string[]{
							"Background.World.Fore",
							"Background.World.Overlay",
							"Icon.Req.Node",
							"Icon.Req.Pickup",
							"Buttons.Cake.Unplayed",
							"Buttons.Cake.Trophy",
							"Buttons.Cake.Balloons",
							"Path.1",
							"Path.2",
							"Path.3",
							"Path.4",
                            "Path.5",
                            "Path.6",
                            "Tiles.Objs.Award.1",
                            "Tiles.Objs.Award.2",
                            "Tiles.Objs.Award.3",
                            "Tiles.Objs.Award.4",
                            "Tiles.Objs.Award.5",
                            "Tiles.Objs.Award.6",
                            "Intro1",
                            "Intro2",
                            "Intro3"
		};

        /// <summary>
        /// Paths for the MENUS_DEFAULT set, which is loaded into the menu-theme store.
        /// </summary>
        private static string[] defWorldTexUris = new string[]{
							"Resources/Art/Splash/worldBG2",
							"Resources/Art/Splash/worldBG3",
							"Resources/Art/Game/Default/nodeReq",
							"Resources/Art/Game/Default/pickupReq",
                            "Resources/Art/Game/Default/LevelUnplayed",
                            "Resources/Art/Game/HUD/Buttons/LevelTrophy",
							"Resources/Art/Game/HUD/Buttons/LevelCandy",
							"Resources/Art/Game/Default/PathPart1",
							"Resources/Art/Game/Default/PathPart2",
							"Resources/Art/Game/Default/PathPart3",
							"Resources/Art/Game/Default/PathPart4",
                            "Resources/Art/Game/Default/PathPart5",
                            "Resources/Art/Game/Default/PathComplete",
                            "Resources/Art/Game/Tiles/Objs/Balloon1",
                            "Resources/Art/Game/Tiles/Objs/Balloon2",
                            "Resources/Art/Game/Tiles/Objs/Balloon3",
                            "Resources/Art/Game/Tiles/Objs/Balloon4",
                            "Resources/Art/Game/Tiles/Objs/Balloon5",
                            "Resources/Art/Game/Tiles/Objs/Balloon6",
                            "Resources/Art/Splash/PartyIntro1",
                            "Resources/Art/Splash/PartyIntro2",
                            "Resources/Art/Splash/PartyIntro3"
		};

        //circus world textures

        private static string[] circusWorldTexRefs = new string[]{
							"Background.World.Fore",
							"Background.World.Overlay",
							"Icon.Req.Node",
							"Icon.Req.Pickup",
							"Buttons.Cake.Unplayed",
							"Buttons.Cake.Trophy",
							"Buttons.Cake.Balloons",
							"Path.1",
							"Path.2",
							"Path.3",
							"Path.4",
                            "Path.5",
                            "Path.6",
                            "Intro1",
                            "Intro2",
                            "Intro3",
                            "SpotLight.Base",
                            "SpotLight.Light"
		};

        /// <summary>
        /// Paths for MENUS_CIRCUS. The set shares the menu-theme store with the other world sets,
        /// so that store is unloaded with MENUS before a different world set is loaded.
        /// </summary>
        private static string[] circusWorldTexUris = new string[]{
							"Resources/Art/Game/Circus/circusBG",
							"Resources/Art/Game/Circus/worldBGOverlay",
							"Resources/Art/Game/Circus/nodeReq",
							"Resources/Art/Game/Circus/pickupReq",
                            "Resources/Art/Game/Circus/LevelUnplayed",
                            "Resources/Art/Game/HUD/Buttons/LevelTrophy",
							"Resources/Art/Game/HUD/Buttons/LevelCandy",
							"Resources/Art/Game/Circus/PathPart1",
                            "Resources/Art/Game/Circus/PathPart2",
                            "Resources/Art/Game/Circus/PathPart3",
                            "Resources/Art/Game/Circus/PathPart4",
                            "Resources/Art/Game/Circus/PathPart5",
                            "Resources/Art/Game/Circus/PathComplete",
                            "Resources/Art/Splash/CircusIntro1",
                            "Resources/Art/Splash/CircusIntro2",
                            "Resources/Art/Splash/CircusIntro3",
                            "Resources/Art/Game/Circus/SpotlightBase",
                            "Resources/Art/Game/Circus/SpotlightRotate"
		};

        //club world textures
        private static string[] clubWorldTexRefs = new string[]{
							"Background.World.Back",
							"Background.World.Anim",
							"Background.World.Fore",
							"Buttons.Cake",
							"Buttons.Clown",
							"Buttons.Cake.Unplayed",
							"Buttons.Cake.Trophy",
							"Buttons.Cake.Balloons",
							"ClubComplete.Banner",
							"BigTrophy"
		};

        /// <summary>
        /// Paths for MENUS_100CLUB. getMenuResourceIdForTheme selects this set for THEMEID_100CLUB,
        /// while getResourceIdForTheme sends that same id to THEME_DEFAULT.
        /// </summary>
        private static string[] clubWorldTexUris = new string[]{
							"Resources/Art/Game/Club/WorldSelect100BG",
							"Resources/Art/Game/Club/WorldSelect100Anim",
							"Resources/Art/Game/Club/WorldSelect100FG",
							"Resources/Art/Game/Club/CakeIcon100a",
							"Resources/Art/Game/Club/ClownIcon100a",
                            "Resources/Art/Game/Club/LevelUnplayed",
                            "Resources/Art/Game/HUD/Buttons/LevelTrophy",
							"Resources/Art/Game/HUD/Buttons/LevelCandy",
							"Resources/Art/Game/Club/ClubSectionComplete",
							"Resources/Art/Game/Club/GoldenTrophy"
		};

        //always loaded sfx
        private static string[] alwaysLoadedSfxRefs = new string[]{
            				"sound.squark",
							"sound.tap"
		};

        /// <summary>
        /// These paths feed two stores under LOAD_LOAD. loadNextSong opens them as Bgm from .mp3
        /// files into sounds_intro, and loadNextSfx opens them as Sound from .wav files into
        /// sfx_all_game, so each name needs both file types.
        /// </summary>
        private static string[] alwaysLoadedSfxUris = new string[]{
            				"Resources/Sound/Effects/squark1",
							"Resources/Sound/Effects/tap1"
		};

        //ambient music menus
        private static string[] menuSongRefs = new string[]{
							"music.menu",
                            "music.intro"
		};

        /// <summary>
        /// Paired with menuSongRefs for LOAD_MENUS. loadAndReplaceMenuMusic opens title tracks by
        /// full path, separately from this store.
        /// </summary>
        private static string[] menuSongUris = new string[]{
							"Resources/Sound/Music/PP-Title1",
							"Resources/Sound/Music/PenPanPiano"
		};

        //ambient music core game
        private static string[] gameSongRefs = new string[]{
							"jingle.fail",
							"jingle.pass",
							"jingle.done",
							"music.puzzle.setup",
							"music.puzzle.play.initial",
							"music.puzzle.play"
		};

        /// <summary>
        /// Paired with gameSongRefs and used for LOAD_GAME unless MainGame.getCurPack() returns 1.
        /// </summary>
        private static string[] gameSongUris = new string[]{
							"Resources/Sound/Music/jingleFail",
							"Resources/Sound/Music/jinglePass",
							"Resources/Sound/Music/jingleDone",
							"Resources/Sound/Music/PP-Setup",
							"Resources/Sound/Music/PP-Play-Coda",
							"Resources/Sound/Music/PP-Play"
		};
        /// <summary>
        /// Alternative paths for the same gameSongRefs keys, chosen by loadNextSong when
        /// MainGame.getCurPack() returns 1. Callers ask for the same names whichever list was
        /// loaded.
        /// </summary>
        private static string[] circusSongUris = new string[]{
							"Resources/Sound/Music/jingleFail",
							"Resources/Sound/Music/jinglePass",
							"Resources/Sound/Music/jingleDone",
							"Resources/Sound/Music/PP-Setup1",
							"Resources/Sound/Music/PP-Play-Coda1",
							"Resources/Sound/Music/PP-Play1"
		};

        //sounds effects
        private static string[] gameSfxRefs = new string[]{
			                "sound.plunge",
							"sound.bite",
							"sound.splash",
							"sound.pickup",
							"sound.balloon.pop",
                            "sound.arrow.flip",
                            "sound.arrow.rotate",
                            "sound.arrow.melt",
                            "sound.arrow.cannon",
                            "sound.arrow.trampette",
            				"sound.arrow.punch"
		};

        /// <summary>
        /// Paired with gameSfxRefs, 11 entries each, loaded as .wav Sound objects into sfx_game.
        /// </summary>
        private static string[] gameSfxUris = new string[]{
                            "Resources/Sound/Effects/plunge1",
							"Resources/Sound/Effects/bite1",
							"Resources/Sound/Effects/splash1",
							"Resources/Sound/Effects/pickup1",
							"Resources/Sound/Effects/ballpop",
                            "Resources/Sound/Effects/ArrowFlip",
                            "Resources/Sound/Effects/ArrowRotate",
                            "Resources/Sound/Effects/ArrowMelt",
                            "Resources/Sound/Effects/ArrowCannon",
                            "Resources/Sound/Effects/ArrowTrampette",
            				"Resources/Sound/Effects/ArrowPunch"
		};

        /// <summary>
        /// Game states queued by addObjectToDestroy. They are deconstructed together only when
        /// destroyObjects is called, not at the moment they are queued.
        /// </summary>
        private static List<GameState> destructObjs = new List<GameState>();



        private static int lastSfxRefLoadedId;

        /// <summary>
        /// Queues the state without checking whether it is already in the list; nothing happens to
        /// it until destroyObjects runs.
        /// </summary>
        public static void addObjectToDestroy(GameState gs)
        {
            destructObjs.Add(gs);
        }

        public static void destroyObjects()
        {
            // Calls deconstruct on each queued state in the order they were queued, then empties
            // the list. A state queued twice is deconstructed twice.
            foreach (GameState r in destructObjs)
            {
                r.deconstruct();
            }
            // Clearing after the loop rather than inside it leaves the list unchanged while
            // foreach enumerates it, which List requires.
            destructObjs.Clear();
        }

        //loaded textures
        private static Dictionary<string, Texture2D> textures_intro;
        /// <summary>
        /// loadNextTexture and isAllTexturesLoaded test only textures_intro for null and then
        /// create all six texture stores together, so these fields are either all null or all set.
        /// </summary>
        private static Dictionary<string, Texture2D> textures_load;
        private static Dictionary<string, Texture2D> textures_menu;
        private static Dictionary<string, Texture2D> textures_game;
        /// <summary>
        /// Shared by THEME_DEFAULT and THEME_CIRCUS.
        /// </summary>
        private static Dictionary<string, Texture2D> textures_theme;
        /// <summary>
        /// Shared by MENUS_DEFAULT, MENUS_CIRCUS and MENUS_100CLUB, and cleared only by
        /// unloadGameResources(MENUS).
        /// </summary>
        private static Dictionary<string, Texture2D> textures_menu_theme;

        //loaded sounds
        private static Dictionary<string, Bgm> sounds_intro;
        private static Dictionary<string, Bgm> sounds_menu;
        private static Dictionary<string, Bgm> sounds_game;
        /// <summary>
        /// sfx_game holds the LOAD_GAME effects and sfx_all_game holds the LOAD_LOAD ones, plus any
        /// entries added by loadExtraSfx; unloadGameSounds clears only sfx_game.
        /// </summary>
        private static Dictionary<string, Sound> sfx_game;
        private static Dictionary<string, Sound> sfx_all_game;

        /// <summary>
        /// Returned by getSong for the name "CurWorld". It stays null until loadAndReplaceMenuMusic
        /// first stores a track, and the old track is disposed whenever it is replaced.
        /// </summary>
        private static Bgm curWorldMusic;

        /// <summary>
        /// Replaces curWorldMusic with a theme's title track. PP-Title1 is opened first and kept
        /// for ids that match no case. The default and club ids dispose it and open PP-Title or
        /// PP-Title2 instead. Example with THEMEID_100CLUB: PP-Title1 is opened and then disposed,
        /// PP-Title2 is opened, the previous curWorldMusic is disposed, and PP-Title2 is stored.
        /// </summary>
        public static void loadAndReplaceMenuMusic(int themeId)
        {
            Bgm tempWorldMusic = new Bgm("/Application/Resources/Sound/Music/PP-Title1.mp3");
            switch (themeId)
            {
                case Game.Common.THEMEID_DEFAULT:
                    tempWorldMusic.Dispose();
                    tempWorldMusic = new Bgm("/Application/Resources/Sound/Music/PP-Title.mp3");
                    break;
                case Game.Common.THEMEID_CIRCUS:
                    tempWorldMusic.Dispose();
                    // Returning here skips the swap, so under the circus id curWorldMusic keeps
                    // whatever track it already held.
                    return;
                case Game.Common.THEMEID_100CLUB:
                    tempWorldMusic.Dispose();
                    tempWorldMusic = new Bgm("/Application/Resources/Sound/Music/PP-Title2.mp3");
                    break;
                default:
                    break;
            }
            
            // The old track is disposed only after the new one has been opened, and the null check
            // covers the first call.
            if (curWorldMusic != null)
            {
                curWorldMusic.Dispose();
            }
            curWorldMusic = tempWorldMusic;
        }

        /// <summary>
        /// Maps a theme id to the gameplay texture set. Only the circus id gives THEME_CIRCUS;
        /// every other id, including THEMEID_100CLUB and unknown ids, gives THEME_DEFAULT.
        /// </summary>
        public static int getResourceIdForTheme(int themeId)
        {
            switch (themeId)
            {
                case Game.Common.THEMEID_DEFAULT:
					return THEME_DEFAULT;
				case Game.Common.THEMEID_CIRCUS:
					return THEME_CIRCUS;
				default:
					return THEME_DEFAULT;
            } 
        }

        /// <summary>
        /// Maps a theme id to its world-select texture set and falls back to MENUS_DEFAULT for
        /// unknown ids. The result loads into the shared menu-theme store, which
        /// unloadGameResources clears only when given MENUS.
        /// </summary>
        public static int getMenuResourceIdForTheme(int themeId)
        {
            switch (themeId)
            {
                case Game.Common.THEMEID_DEFAULT:
                    return MENUS_DEFAULT;
                case Game.Common.THEMEID_CIRCUS:
                    return MENUS_CIRCUS;
                case Game.Common.THEMEID_100CLUB:
                    return MENUS_100CLUB;
                default:
                    return MENUS_DEFAULT;
            }
        }

        /// <summary>
        /// Searches the stores in a fixed order: intro, menu, game, theme, menu theme, then load
        /// screen. It returns the first match, or null when no store holds the name. The order
        /// decides names held twice: "Tiles.Objs.Award.1" in both the default theme and default
        /// world sets resolves to the theme copy, and "Penguin.Fly.Side" resolves to the circus
        /// theme copy before the load-screen one. The stores must already exist.
        /// </summary>
        public static Texture2D getTexture(string textureName){
			if (textures_intro.ContainsKey(textureName))
			{
                // ContainsKey has already matched at this point, so the indexer read below finds
                // the key.
                Texture2D value = null;
                bool success = textures_intro.TryGetValue(textureName, out value);
                if (!success)
                {
                    return null;
                }
                return textures_intro[textureName];
			}
			else if (textures_menu.ContainsKey(textureName))
			{
                Texture2D value = null;
                bool success = textures_menu.TryGetValue(textureName, out value);
                if (!success)
                {
                    return null;
                }
                return textures_menu[textureName];
			}
			else if (textures_game.ContainsKey(textureName))
			{
                Texture2D value = null;
                bool success = textures_game.TryGetValue(textureName, out value);
                if (!success)
                {
                    return null;
                }
                return textures_game[textureName];
			}
            else if (textures_theme.ContainsKey(textureName))
            {
                Texture2D value = null;
                bool success = textures_theme.TryGetValue(textureName, out value);
                if (!success)
                {
                    return null;
                }
                return textures_theme[textureName];
            }
            else if (textures_menu_theme.ContainsKey(textureName))
            {
                Texture2D value = null;
                bool success = textures_menu_theme.TryGetValue(textureName, out value);
                if (!success)
                {
                    return null;
                }
                return textures_menu_theme[textureName];
            }
			else if (textures_load.ContainsKey(textureName))
			{
                Texture2D value = null;
                bool success = textures_load.TryGetValue(textureName, out value);
                if (!success)
                {
                    return null;
                }
                return textures_load[textureName];
			}
			return null;
		}

        /// <summary>
        /// Checks the reserved name "CurWorld" first, so no store key can shadow it, then searches
        /// the intro, menu and game song stores in that order, returning null when none match.
        /// soundName must not be null because Equals is called on it, and the song stores must
        /// already exist.
        /// </summary>
        public static Bgm getSong(string soundName)
        {
            if (soundName.Equals("CurWorld"))
            {
                return curWorldMusic;
            }
            // sounds_intro holds the LOAD_LOAD names, so "sound.squark" and "sound.tap" come back
            // from here as Bgm objects, separate from the Sound objects that getSfx returns for
            // the same names.
            if (sounds_intro.ContainsKey(soundName))
            {
                Bgm value = null;
                bool success = sounds_intro.TryGetValue(soundName, out value);
                if (!success)
                {
                    return null;
                }
                return sounds_intro[soundName];
            }
            else if (sounds_menu.ContainsKey(soundName))
            {
                Bgm value = null;
                bool success = sounds_menu.TryGetValue(soundName, out value);
                if (!success)
                {
                    return null;
                }
                return sounds_menu[soundName];
            }	
			else if (sounds_game.ContainsKey(soundName))
            {
                Bgm value = null;
                bool success = sounds_game.TryGetValue(soundName, out value);
                if (!success)
                {
                    return null;
                }
                return sounds_game[soundName];
            }
			return null;
		}

        /// <summary>
        /// Looks in the game effects first and then in the always-loaded ones, returning null if
        /// neither holds the name; both stores must already exist. An id added by loadExtraSfx is
        /// found the same way as a listed one.
        /// </summary>
        public static Sound getSfx(string soundName)
		{
			if (sfx_game.ContainsKey (soundName)){
                Sound value = null;
			    bool success = sfx_game.TryGetValue(soundName, out value);
                if (!success)
                {
                    return null;
                }
                return sfx_game[soundName];
			}else if (sfx_all_game.ContainsKey (soundName)){
				Sound value = null;
				bool success = sfx_all_game.TryGetValue(soundName, out value);
	            if (!success)
	            {
	                return null;
	            }
	            return sfx_all_game[soundName];
			}
			return null;
		}

        /// <summary>
        /// Loads at most one texture of the set chosen by loadType, using the store's Count as the
        /// cursor. Example: if textures_theme holds 3 entries under THEME_DEFAULT, the call adds
        /// "Tiles.Objs.Rock1" from "/Application/Resources/Art/Game/Default/Rock1.png". Once Count
        /// reaches the array length, further calls add nothing. The store must therefore hold only
        /// this set's items, added in order.
        /// </summary>
        public static void loadNextTexture(int loadType)
        {
            //reset textures array if null
            if (textures_intro == null)
            {
                textures_intro = new Dictionary<string, Texture2D>();
                textures_menu = new Dictionary<string, Texture2D>();
                textures_game = new Dictionary<string, Texture2D>();
                textures_theme = new Dictionary<string, Texture2D>();
                textures_menu_theme = new Dictionary<string, Texture2D>();
                textures_load = new Dictionary<string, Texture2D>();
            }

            string[] texNames = null;
            string[] texFilenames = null;
            Dictionary<string, Texture2D> activeTexStore = null;

            switch (loadType)
			{
				case LOAD_INTRO:
					texNames = introTexRefs;
					texFilenames = introTexUris;
					activeTexStore = textures_intro;
					break;
				case LOAD_MENUS:
					texNames = menuTexRefs;
					texFilenames = menuTexUris;
					activeTexStore = textures_menu;
					break;
				case LOAD_GAME:
					texNames = coreTexRefs;
					texFilenames = coreTexUris;
					activeTexStore = textures_game;
					break;
				case THEME_DEFAULT:
					texNames = defaultTexRefs;
					texFilenames = defaultTexUris;
					activeTexStore = textures_theme;
					break;
                case THEME_CIRCUS:
                    texNames = circusTexRefs;
                    texFilenames = circusTexUris;
                    activeTexStore = textures_theme;
                    break;
                case MENUS_DEFAULT:
                    texNames = defWorldTexRefs;
                    texFilenames = defWorldTexUris;
                    activeTexStore = textures_menu_theme;
                    break;
                case MENUS_CIRCUS:
                    texNames = circusWorldTexRefs;
                    texFilenames = circusWorldTexUris;
                    activeTexStore = textures_menu_theme;
                    break;
                case MENUS_100CLUB:
                    texNames = clubWorldTexRefs;
                    texFilenames = clubWorldTexUris;
                    activeTexStore = textures_menu_theme;
                    break;
                case LOAD_LOAD:
					texNames = loadTexRefs;
					texFilenames = loadTexUris;
					activeTexStore = textures_load;
					break;
            }

			// texNames stays null for ids that have no case here, such as MENUS, and then nothing
			// is loaded.
			if (texNames != null)
            {
				if (activeTexStore.Count < texNames.Length)
                {
					// Count is read for both the key and the path before Add changes it, so both
					// come from the same index. A key already present in the store would make Add
					// throw.
					activeTexStore.Add(texNames[activeTexStore.Count],new Texture2D ("/Application/" + texFilenames[activeTexStore.Count] + ".png", false));
				}
			}
        }

        /// <summary>
        /// Uses the same one-item-per-call scheme as loadNextTexture for music, opening .mp3 files
        /// as Bgm. LOAD_INTRO and the theme ids have no song set and load nothing.
        /// </summary>
        public static void loadNextSong(int loadType)
        {
            //reset song stores if null
            if (sounds_intro == null)
            {
                sounds_intro = new Dictionary<string, Bgm>();
                sounds_menu = new Dictionary<string, Bgm>();
                sounds_game = new Dictionary<string, Bgm>();
            }

            string[] songNames = null;
            string[] songFilenames = null;
            Dictionary<string, Bgm> activeSongStore = null;

            switch (loadType)
            {
				case LOAD_LOAD:
					songNames = alwaysLoadedSfxRefs;
					songFilenames = alwaysLoadedSfxUris;
					// LOAD_LOAD puts the always-loaded effect names into the intro song store, so
					// those files are opened as music here and again as effects in loadNextSfx.
					activeSongStore = sounds_intro;
					break;
				case LOAD_MENUS:
					songNames = menuSongRefs;
					songFilenames = menuSongUris;
					activeSongStore = sounds_menu;
					break;
				case LOAD_GAME:
					songNames = gameSongRefs;
					// The pack is read on every call and picks the path for that one item only;
					// the keys are the same for both packs.
					if (MainGame.getCurPack () == 1){
						songFilenames = circusSongUris;
					}else{
						songFilenames = gameSongUris;
					}
					activeSongStore = sounds_game;
					break;
            }

			if (songNames != null)
            {
				if (activeSongStore.Count < songNames.Length)
                {
					// As with textures, the key and the path share the Count index before Add
					// increments it.
					activeSongStore.Add(songNames[activeSongStore.Count],new Bgm ("/Application/" + songFilenames[activeSongStore.Count] + ".mp3"));
				}
			}
        }

        /// <summary>
        /// Loads one sound effect per call from a .wav file, using the store's Count as the index
        /// the same way loadNextTexture does. Only LOAD_GAME and LOAD_LOAD have effect sets.
        /// </summary>
        public static void loadNextSfx(int loadType)
        {
            //reset sound effect stores if null
            if (sfx_game == null)
            {
                sfx_game = new Dictionary<string, Sound>();
                sfx_all_game = new Dictionary<string, Sound>();
            }

            string[] sfxNames = null;
            string[] sfxFilenames = null;
            Dictionary<string, Sound> activeSfxStore = null;
			
			switch (loadType)
			{
				case LOAD_GAME:
					sfxNames = gameSfxRefs;
					sfxFilenames = gameSfxUris;
					activeSfxStore = sfx_game;
					break;
                case LOAD_LOAD:
					sfxNames = alwaysLoadedSfxRefs;
					sfxFilenames = alwaysLoadedSfxUris;
					activeSfxStore = sfx_all_game;
					break;
            }

			if (sfxNames != null){
				if(activeSfxStore.Count < sfxNames.Length){
					activeSfxStore.Add( sfxNames[activeSfxStore.Count], new Sound("/Application/" + sfxFilenames[activeSfxStore.Count] + ".wav"));
				}
			}
        }

		/// <summary>
		/// Adds a sound that is not in the fixed lists, under a caller-chosen id, to the LOAD_GAME
		/// or LOAD_LOAD effects store. Other ids, or a call made before the stores exist, add
		/// nothing. The entry raises the store's Count, which loadNextSfx uses as its cursor, so
		/// extras go in after loadSfxResources has finished that set. A repeated id makes Add
		/// throw.
		/// </summary>
		public static void loadExtraSfx( int loadType, String id, String file ) {
			Dictionary<string, Sound> activeSfxStore = null;
			switch (loadType) {
				case LOAD_GAME:		activeSfxStore = sfx_game;	break;
				case LOAD_LOAD:		activeSfxStore = sfx_all_game;	break;
			}
			if (activeSfxStore != null)
				activeSfxStore.Add (id, new Sound ("/Application/" + file + ".wav"));
		}


        //gets the total items to load for the progress bar
        internal static int getTotalItemsToLoad()
        {
			// Counts only the menu set for the progress bar: 49 textures plus 2 songs gives 51.
			return menuTexRefs.Length + menuSongRefs.Length;
        }

        //gets the number of items loaded for the progress bar
        internal static int getTexturesLoaded()
        {
            return 0;
        }

        //gets the number of items loaded for the progress bar
        internal static int getSoundsLoaded()
        {
            return lastSfxRefLoadedId;
        }

        //check if all textures loaded
        internal static bool isAllTexturesLoaded(int loadType)
        {
            //reset textures array if null
            if (textures_intro == null)
            {
                textures_intro = new Dictionary<string, Texture2D>();
                textures_menu = new Dictionary<string, Texture2D>();
                textures_game = new Dictionary<string, Texture2D>();
                textures_theme = new Dictionary<string, Texture2D>();
                textures_menu_theme = new Dictionary<string, Texture2D>();
                textures_load = new Dictionary<string, Texture2D>();
            }

            // Creates the stores if needed, so this can be polled before any load. It returns true
            // when the chosen store holds exactly as many entries as the set has keys, and also
            // for ids with no texture set. Because the test is equality, a store holding a larger
            // set, such as the 27 circus theme textures, does not count as the 19-entry
            // THEME_DEFAULT set.
            string[] texNames = null;
            Dictionary<string, Texture2D> activeTexStore = null;

            switch (loadType)
			{
				case LOAD_INTRO:
					texNames = introTexRefs;
					activeTexStore = textures_intro;
					break;
				case LOAD_MENUS:
					texNames = menuTexRefs;
					activeTexStore = textures_menu;
					break;
				case LOAD_GAME:
					texNames = coreTexRefs;
					activeTexStore = textures_game;
					break;
				case THEME_DEFAULT:
					texNames = defaultTexRefs;
					activeTexStore = textures_theme;
					break;
                case THEME_CIRCUS:
                    texNames = circusTexRefs;
                    activeTexStore = textures_theme;
                    break;
                case MENUS_DEFAULT:
                    texNames = defWorldTexRefs;
                    activeTexStore = textures_menu_theme;
                    break;
                case MENUS_CIRCUS:
                    texNames = circusWorldTexRefs;
                    activeTexStore = textures_menu_theme;
                    break;
                case MENUS_100CLUB:
                    texNames = clubWorldTexRefs;
                    activeTexStore = textures_menu_theme;
                    break;
                case LOAD_LOAD:
					texNames = loadTexRefs;
					activeTexStore = textures_load;
					break;
            }

			if (texNames != null)
            {
				return activeTexStore.Count == texNames.Length;
			}
            return true;
        }

        //check if all songs loaded
        internal static bool isAllSongsLoaded(int loadType)
        {
            //reset song stores if null
            if (sounds_intro == null)
            {
                sounds_intro = new Dictionary<string, Bgm>();
                sounds_menu = new Dictionary<string, Bgm>();
                sounds_game = new Dictionary<string, Bgm>();
            }

            // Same test as isAllTexturesLoaded, applied to the song stores: true when the count
            // equals the set's key count, or when the id has no song set.
            string[] songNames = null;
            Dictionary<string, Bgm> activeSongStore = null;

            switch (loadType)
            {
				case LOAD_LOAD:
					songNames = alwaysLoadedSfxRefs;
					activeSongStore = sounds_intro;
					break;
				case LOAD_MENUS:
					songNames = menuSongRefs;
					activeSongStore = sounds_menu;
					break;
				case LOAD_GAME:
					songNames = gameSongRefs;
					activeSongStore = sounds_game;
					break;
            }

			if (songNames != null)
            {
				if(activeSongStore.Count == songNames.Length){
					return true;
				}else{
					return false;
				}
			}
            return true;
        }

        /// <summary>
        /// Uses &gt;= rather than equality, so extra entries from loadExtraSfx still count as
        /// complete. Ids without an effect set return true.
        /// </summary>
        internal static bool isAllSoundsLoaded(int loadType)
        {
            //reset sound effect stores if null
            if (sfx_game == null)
            {
                sfx_game = new Dictionary<string, Sound>();
                sfx_all_game = new Dictionary<string, Sound>();
            }

            string[] sfxNames = null;
            Dictionary<string, Sound> activeSfxStore = null;

            switch (loadType)
			{
				case LOAD_GAME:
					sfxNames = gameSfxRefs;
					activeSfxStore = sfx_game;
					break;
                case LOAD_LOAD:
					sfxNames = alwaysLoadedSfxRefs;
					activeSfxStore = sfx_all_game;
					break;
            }

			if (sfxNames != null){
				return activeSfxStore.Count >= sfxNames.Length;
			}

            return true;
        }

        //loads all of one of the game's texture sets
        public static void loadGameResources(int loadType)
        {
            // Repeats the one-item loader until the set reports complete, so the whole set loads
            // synchronously. Each pass adds one item while Count is below the set size, so when
            // the store starts empty or holds an earlier prefix of the same set, the loop ends
            // within that many passes. A shared theme or menu-theme store holding another set must
            // be unloaded first.
            while (!isAllTexturesLoaded(loadType))
            {
                loadNextTexture(loadType);
            }
        }
        //loads all of one of the game's song sets
        public static void loadSongResources(int loadType)
        {
            // Same loop for music; for LOAD_GAME, each pass reads MainGame.getCurPack() to choose
            // that item's path.
            while (!isAllSongsLoaded(loadType))
            {
                loadNextSong(loadType);
            }
        }

        //loads all of one of the game's sound effect sets
        public static void loadSfxResources(int loadType)
        {
            // Same loop for effects; it stops once the store holds at least as many entries as the
            // set has names.
            while (!isAllSoundsLoaded(loadType))
            {
                loadNextSfx(loadType);
            }
        }


        //unloads one of the game's texture sets
        public static void unloadGameResources(int loadType)
        {
			// Disposes every texture in the chosen store and empties it, so a set can be loaded
			// into it again from index 0. Either theme id clears the one shared theme store, and
			// the world-select store is reached only through MENUS. If the stores have not been
			// created yet, the chosen store is null and nothing happens.
			Dictionary<string, Texture2D> activeTexStore = null;

			switch (loadType)
            {
				case LOAD_INTRO: activeTexStore = textures_intro; break;
				case LOAD_MENUS: activeTexStore = textures_menu; break;
				case LOAD_GAME: activeTexStore = textures_game; break;
                case MENUS: activeTexStore = textures_menu_theme; break;
				case THEME_DEFAULT: activeTexStore = textures_theme; break;
                case THEME_CIRCUS: activeTexStore = textures_theme; break;
                case LOAD_LOAD: activeTexStore = textures_load; break;
            }

			if (activeTexStore != null)
            {
				//dispose of all the textures in the store
				foreach(string key in activeTexStore.Keys){
					Texture2D tex = activeTexStore[key];
					tex.Dispose();
				}
				activeTexStore.Clear();
			}
            
        }

        //unloads one of the game's song sets
        public static void unloadGameSongs(int loadType)
        {
            // Disposes and clears one song store by walking the set's key list rather than the
            // store. Call it only when the set is fully loaded and the stores exist, because the
            // indexer throws KeyNotFoundException for a missing key. curWorldMusic is left
            // untouched.
            string[] songNames = null;
            Dictionary<string, Bgm> activeSongStore = null;

            switch (loadType)
            {
				case LOAD_LOAD:
					songNames = alwaysLoadedSfxRefs;
					activeSongStore = sounds_intro;
					break;
				case LOAD_MENUS:
					songNames = menuSongRefs;
					activeSongStore = sounds_menu;
					break;
				case LOAD_GAME:
					songNames = gameSongRefs;
					activeSongStore = sounds_game;
					break;
            }

			if (songNames != null)
            {
				//dispose of all the songs in the store
				foreach(string key in songNames){
					Bgm sound = activeSongStore[key];
					sound.Dispose();
				}
				activeSongStore.Clear();
			}
        }

        //unloads one of the game's sound sets
        public static void unloadGameSounds(int loadType)
        {
            // Only the LOAD_GAME effects can be unloaded here; the always-loaded effects store has
            // no case and stays loaded.
            string[] sfxNames = null;
            Dictionary<string, Sound> activeSfxStore = null;

            switch (loadType)
            {
				case LOAD_GAME:
					sfxNames = gameSfxRefs;
					activeSfxStore = sfx_game;
					break;
            }

			if (sfxNames != null)
            {
				//dispose of all the sounds in the store
				foreach(KeyValuePair<string, Sound> sound in activeSfxStore){
					sound.Value.Dispose();
				}
				activeSfxStore.Clear();
			}
        }
    }
}
