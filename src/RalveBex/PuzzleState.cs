/*
 * Runs one puzzle level: the constructor lays out the HUD sprites and touch rectangles, and
 * LoadPuzzle fills the tile grid from LevelGenerator and builds every tile, reflection, shadow and
 * object sprite. Each frame, Update advances the shared TurnState and fades the overlays. Outside
 * the setup phase it also settles minion interactions at turn boundaries. It then rebuilds the
 * draw order and calls processInput last. During setup, input places, rotates and deletes player
 * arrows; during play it starts or stops the simulation; afterwards it drives the end-of-level
 * buttons. Completion and failure are decided from the penguin and fish counters, and resetPuzzle
 * restores those counters together with the arrows.
 */
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using RalveBex.Game.Puzzle;
using RalveBex.Game.Puzzle.Objects;
using RalveBex.Game.Puzzle.Objects.Arrows;
using RalveBex.Game.Puzzle.Creatures;
using RalveBex.Game.Puzzle.Levels;
using RalveBex.Game.DataModel;
using RalveBex.Game.UI;
using PenguinPanic;
using RalveBex.Framework;
using RalveBex.Framework.UI;
using RalveBex.Game;
using Sprite = PenguinPanic.Sprite;

namespace RalveBex
{
	/// <summary>
	/// The constructor stores each new instance in the static Instance, so the most recently
	/// constructed puzzle state is the one other code reaches through it.
	/// </summary>
	public class PuzzleState : GameState
    {
        /// <summary>
        /// Seconds after the state starts at which the level name begins to fade, and at which it
        /// is fully gone. Update maps the one-second gap between them linearly onto an alpha of 1
        /// down to 0.
        /// </summary>
        private const float NAME_FADE_START = 3f;
        private const float NAME_FADE_OUT = 4f;

        /// <summary>
        /// Kept across frames while a touch lasts. processInput only replaces it with a fresh
        /// Gesture after it has expired. It starts out expired so that frames with no touches
        /// return early.
        /// </summary>
        private Gesture gesture = new Gesture();

        /// <summary>
        /// The tutorial currently on screen. While it is non-null, processInput sends every gesture
        /// to it, and the grid and arrow panel get no input.
        /// </summary>
        private Tutorial tut = null;
        /// <summary>
        /// Tutorials closed during this state. They are saved to the data model only when the level
        /// is completed.
        /// </summary>
        private List<Tutorial> tuts = new List<Tutorial>();

        /// <summary>
        /// Keys of closed tutorials, handed to lvl.getTutorialCandidate when choosing the next one.
        /// Pack tutorials get a different prefix from other tutorials.
        /// </summary>
        private List<string> completedTuts = new List<string>();

        //0 = basic
        //1 = rotate
        //2 = flip
        private int selArrow = 0;

        private PenguinPanic.Sprite background;
        /// <summary>
        /// Holds the tiles, minions, arrows and the in-game HUD buttons. popupNode holds the level
        /// name, tutorials, the arrow panel and the result screens.
        /// </summary>
        private Node gameNode;
        private Node popupNode;
        private Level lvl;
        /// <summary>
        /// Arrows placed by the player, per type, parallel to lvl.getArrowTypes(). The stock left
        /// for type i is getArrowTypes()[i] - usedArrows[i].
        /// </summary>
        private int[] usedArrows;
        /// <summary>
        /// Preview arrow built while a drag starts on an empty tile. It is never set as the tile's
        /// object, and createArrowAtTile(Tile, double) removes its sprite once a real arrow is
        /// placed.
        /// </summary>
        private Arrow tmpArrow;

        /// <summary>
        /// Non-null while the arrow selection panel is open. processInput then routes gestures to
        /// processArrowSelectInput instead of the grid.
        /// </summary>
        private ArrowSelectPanel asp;

        /// <summary>
        /// Set to the centred win sprite so that Update can spin it. It is null until a full win.
        /// </summary>
        private Sprite rotatorComplete = null;

        private PenguinPanic.Sprite mainBorderSprite;

        private bool hasReflections = true;
        private bool hasShadows = false;

        /// <summary>
        /// Grid of COL_SIZE by ROW_SIZE cells filled by LevelGenerator.loadLevel. Most per-frame
        /// work iterates every cell.
        /// </summary>
        private Tile[,] tiles;
        private List<Spawner> spawners;
        /// <summary>
        /// Live minions. LoadPuzzle hands this same list to the spawners through setPool, so the
        /// spawners and this state share it.
        /// </summary>
        private List<Minion> minions;
        /// <summary>
        /// Minions added through addMinion wait here and are merged into minions after the update
        /// loop, so minions is never changed while it is being enumerated.
        /// </summary>
        private List<Minion> minionsToAdd;
        /// <summary>
        /// Only arrows placed by the player, so a hard reset removes these and leaves the level's
        /// own objects alone.
        /// </summary>
        private List<Arrow> createdArrows;

        /// <summary>
        /// Minions in drawing order, rebuilt every frame in Update.
        /// </summary>
        private List<IHasY> drawOrder;

        /// <summary>
        /// Grey texture of the selected arrow type. While it is null, the selection panel cannot
        /// open and showButtons never adds the current-arrow icon.
        /// </summary>
        private Texture2D arrowTex = null;

        /// <summary>
        /// Penguin counters are weighted by each penguin's value, so one merged penguin of value 2
        /// counts twice towards cleared or failed.
        /// </summary>
        private int penguinsFailed = 0;
        private int penguinsCleared = 0;
        private int totalPenguins = 0;

        private int fishPicked = 0;
        private int totalFish = 0;

        /// <summary>
        /// Seconds elapsed in the result-screen fade, capped at FADE_TIME.
        /// </summary>
        private float fadeResultTimer = 0.0f;
        private float FADE_TIME = 0.5f;

        /// <summary>
        /// Result sprites fade up to full alpha. Sprites in specialFadeSprites fade only to 0.7 of
        /// full, and resetPuzzle removes both sets.
        /// </summary>
        private List<PenguinPanic.Sprite> popupSprites;
        private List<PenguinPanic.Sprite> specialFadeSprites;

        /// <summary>
        /// True while the player edits arrows. False while the simulation runs.
        /// </summary>
        private bool setupPhase;

        /// <summary>
        /// Holds a DmPack level state. LEVEL_UNLOCKED means the level is still in progress,
        /// LEVEL_WIN means it was cleared with every fish, and LEVEL_COMPLETE means it was cleared
        /// without every fish.
        /// </summary>
        private int completeState;

        /// <summary>
        /// The delete mode the player asked for. toggleDel tracks whether the delete sprites are
        /// actually shown on the tiles.
        /// </summary>
        private bool delPhase;

        /// <summary>
        /// Offsets added to Common.HUD_BOT_ICE.Y to stack the side buttons in one column, with menu
        /// at the largest offset and start/stop at the smallest.
        /// </summary>
        private static int OFFSET_MENU_Y = 480;
        private static int OFFSET_RESET_Y = 390;
        private static int OFFSET_DESTROY_Y = 300;
        private static int OFFSET_ARROW_Y = 190;
        private static int OFFSET_START_Y = 80;

        /// <summary>
        /// Set once when the level is lost. It blocks further completion checks and grid input
        /// until resetPuzzle clears it.
        /// </summary>
        private bool failed;

        private Vector2 startStopPos;

        private Vector2 buttonOrigin;
        private Vector2 selectOrigin;

        private Vector2 menuPos;
        private Vector2 resetPos;
        private Vector2 deletePos;
        private Vector2 arrowSelectPos;

        private Vector2 arrowNumTextPos;
        private Vector2 fishInfoPos;
        private Vector2 penInfoPos;

        private Vector2 completeBackPos;
        private Vector2 penIconPos;

        /// <summary>
        /// Hit areas centred on the matching button positions and sized to each button texture, so
        /// taps match the drawn button.
        /// </summary>
        private Rectangle menuTouchPos;
        private Rectangle resetTouchPos;
        private Rectangle deleteTouchPos;
        private Rectangle startTouchStopPos;
        private Rectangle arrowSelTouchPos;

        /// <summary>
        /// Result-screen hit areas of a fixed 338 by 75 size, stacked from continuePos.
        /// </summary>
        private Rectangle levelSelectPos;
        private Rectangle retryPos;
        private Rectangle continuePos;

        /// <summary>
        /// The shared MainGame.TurnState. Its isTurnOver gates all of the per-turn minion logic in
        /// Update.
        /// </summary>
        private TurnState ts;

        /// <summary>
        /// Pack whose save data is read and written for this level.
        /// </summary>
        private int thePackId;

        private SavingOverlay saveOlay;

        private Sprite buttonMenu;
        private Sprite buttonArrowSelect;
        private Sprite buttonReset;
        private Sprite buttonDestroy;
        private Sprite buttonStart;

        private Sprite hudCane;
        private Sprite hudCurArrow;
        private SpriteT hudPen;

        private TextSprite textPen;
        private TextSprite textCane;

        private TextSprite arrowCount;

        /// <summary>
        /// Stays null when a tutorial is shown instead of the level name; showName is false in that
        /// case, so Update never touches it.
        /// </summary>
        private Sprite hudLevelName = null;

        private TextSprite levelName;

        private float fadeTimer = 0.0f;

        private float alpha = 0.0f;

        /// <summary>
        /// Only while true does Update advance the name fade and touch hudLevelName and levelName.
        /// </summary>
        private bool showName = true;

        public bool HasReflections { get {return this.hasReflections;} }

        private Sprite buttonStop;

        /// <summary>
        /// True while the setup layout of buttons is on screen, false while the play layout is
        /// shown.
        /// </summary>
        private bool paused = false;

        /// <summary>
        /// Swaps between the setup layout (menu, reset, delete, arrow select, current arrow, count,
        /// start) and the play layout (stop, fish icon, penguin icon and their counts). It only
        /// acts when the requested layout differs from paused, so a repeated call with the same
        /// value changes nothing. Passing true shows the setup layout.
        /// </summary>
        public void showButtons(bool pause){
            if(!paused && pause){
                gameNode.RemoveChild(buttonStop,false);

                gameNode.RemoveChild(hudCane,false);
                gameNode.RemoveChild(hudPen,false);
                gameNode.RemoveChild(textCane,false);
                gameNode.RemoveChild(textPen,false);

                gameNode.AddChild(buttonMenu);
                gameNode.AddChild(buttonReset);
                gameNode.AddChild(buttonDestroy);
                gameNode.AddChild(buttonArrowSelect);
                // The current-arrow icon is only shown when an arrow texture exists, and the
                // matching removal below uses the same guard.
                if(arrowTex!=null) gameNode.AddChild(hudCurArrow);
                gameNode.AddChild(arrowCount);
                gameNode.AddChild(buttonStart);
            } else if(paused && !pause){
                gameNode.AddChild(buttonStop);

                gameNode.AddChild(hudCane);
                gameNode.AddChild(hudPen);
                gameNode.AddChild(textCane);
                gameNode.AddChild(textPen);

                gameNode.RemoveChild(buttonMenu,false);
                gameNode.RemoveChild(buttonReset,false);
                gameNode.RemoveChild(buttonDestroy,false);
                gameNode.RemoveChild(buttonArrowSelect,false);
                if(arrowTex!=null) gameNode.RemoveChild(hudCurArrow,false);
                gameNode.RemoveChild(arrowCount,false);
                gameNode.RemoveChild(buttonStart,false);
            }

            // Recorded last, so the next call compares against the layout that is now shown.
            paused = pause;
        }

        public static PuzzleState Instance { get { return inst; } }
        private static PuzzleState inst = null;

        private bool toggleDel = false;

        /// <summary>
        /// Builds everything that does not depend on the level: the nodes, empty collections,
        /// button sprites, their positions and hit rectangles. LoadPuzzle must be called afterwards
        /// to fill the tile grid and the level-specific HUD.
        /// </summary>
        public PuzzleState()
        {
            // Instance refers to this state from the start of construction.
            inst = this;
            Common.TransformForDevice(this);

            thePackId = MainGame.getCurPack();
            // In 100 mode the pack id is forced to 2 instead of the current pack, and that id is
            // used for all later save-data reads and writes.
            if(MainGame.Is100Mode){
                thePackId = 2;
            }

            saveOlay = new SavingOverlay(this);

            background = new PenguinPanic.Sprite("PP.Back");
            // Z order -100 keeps the background behind everything added later.
            this.AddChild(background,-100);

            mainBorderSprite = new PenguinPanic.Sprite("Border");
            this.AddChild(mainBorderSprite);

            // Registers Update with the GameEngine2D scheduler so that it runs every frame.
            this.ScheduleUpdate(0);

            // popupNode is added after gameNode, so overlays follow the game in child order.
            gameNode = new Node();
            this.AddChild(gameNode);
            popupNode = new Node();
            this.AddChild(popupNode);

            // The first Gesture starts expired, so processInput returns early until a touch
            // arrives.
            gesture.Expired = true;

            tiles = new Tile[TileRenderer.COL_SIZE, TileRenderer.ROW_SIZE];
            spawners = new List<Spawner>();
            minions = new List<Minion>();
            minionsToAdd = new List<Minion>();
            createdArrows = new List<Arrow>();

            drawOrder = new List<IHasY>();

            popupSprites = new List<PenguinPanic.Sprite> ();
            specialFadeSprites = new List<PenguinPanic.Sprite>();

            SoundManager.StopLoopedMusic();
            SoundManager.PlayMusic("music.puzzle.setup",true);

            // The turn state is owned by MainGame and shared. resetPuzzle calls ts.reset() instead
            // of replacing it.
            ts = MainGame.TurnState;

            // A new state starts in setup with the level in progress and delete mode off.
            setupPhase = true;
            completeState = DmPack.LEVEL_UNLOCKED;

            this.delPhase = false;
            this.failed = false;

            // Half the menu texture size. Below it only offsets the arrow-count text position
            // vertically.
            buttonOrigin = new Vector2(ResourceManager.getTexture("Buttons.Menu").Width/2,ResourceManager.getTexture("Buttons.Menu").Height/2);

            // Every side button shares the HUD column X, except the arrow select button, which is
            // shifted 5 to the right. The hud icon later subtracts the 5 again.
            menuPos = new Vector2(Common.HUD_BOT_ICE.X,Common.HUD_BOT_ICE.Y+OFFSET_MENU_Y);
            resetPos = new Vector2(Common.HUD_BOT_ICE.X,Common.HUD_BOT_ICE.Y+OFFSET_RESET_Y);
            deletePos = new Vector2(Common.HUD_BOT_ICE.X,Common.HUD_BOT_ICE.Y+OFFSET_DESTROY_Y);
            arrowSelectPos = new Vector2(Common.HUD_BOT_ICE.X+5,Common.HUD_BOT_ICE.Y+OFFSET_ARROW_Y);
            startStopPos = new Vector2(Common.HUD_BOT_ICE.X,Common.HUD_BOT_ICE.Y+OFFSET_START_Y);

            // Each rectangle's corner is the button centre minus half the texture size. For
            // example, a 100x80 texture centred at (900, 500) gives a rectangle from (850, 460),
            // 100 wide and 80 high.
            menuTouchPos = new Rectangle((int)(menuPos.X - ResourceManager.getTexture("Buttons.Menu").Width/2),
                                         (int)(menuPos.Y- ResourceManager.getTexture("Buttons.Menu").Height/2),
                                         ResourceManager.getTexture("Buttons.Menu").Width,
                                         ResourceManager.getTexture("Buttons.Menu").Height);
            resetTouchPos = new Rectangle((int)(resetPos.X - ResourceManager.getTexture("Buttons.Reset").Width/2),
                                          (int)(resetPos.Y- ResourceManager.getTexture("Buttons.Reset").Height/2),
                                          ResourceManager.getTexture("Buttons.Reset").Width,
                                          ResourceManager.getTexture("Buttons.Reset").Height);
            deleteTouchPos = new Rectangle((int)(deletePos.X - ResourceManager.getTexture("Buttons.Del").Width/2),
                                           (int)(deletePos.Y- ResourceManager.getTexture("Buttons.Del").Height/2),
                                           ResourceManager.getTexture("Buttons.Del").Width,
                                           ResourceManager.getTexture("Buttons.Del").Height);
            startTouchStopPos = new Rectangle((int)(startStopPos.X - ResourceManager.getTexture("Buttons.Start").Width/2),
                                              (int)(startStopPos.Y- ResourceManager.getTexture("Buttons.Start").Height/2),
                                              ResourceManager.getTexture("Buttons.Start").Width,
                                              ResourceManager.getTexture("Buttons.Start").Height);

            arrowSelTouchPos = new Rectangle((int)(arrowSelectPos.X - ResourceManager.getTexture("Buttons.ArrowSelect2").Width/2),
                                              (int)(arrowSelectPos.Y- ResourceManager.getTexture("Buttons.ArrowSelect2").Height/2),
                                              ResourceManager.getTexture("Buttons.ArrowSelect2").Width,
                                              ResourceManager.getTexture("Buttons.ArrowSelect2").Height);
            arrowNumTextPos = new Vector2(330,Common.HUD_BOT_ICE.Y+75+buttonOrigin.Y);

            fishInfoPos = new Vector2(120,Common.HUD_BOT_ICE.Y+80);

            penIconPos = new Vector2(240,Common.HUD_BOT_ICE.Y+90);
            penInfoPos = new Vector2(280,Common.HUD_BOT_ICE.Y+80);

            // The result panel is centred horizontally on the grid's middle X and placed 80 above
            // the screen's vertical middle.
            completeBackPos = new Vector2(Tile.MIDGRID_X-ResourceManager.getTexture("HUD.LevelComplete").Width/2,AppMain.Height/2+80);

            // The three result rectangles are stacked: each next one has its Y lower by the
            // continue button height plus 20. All are 338 by 75, regardless of the texture sizes.
            continuePos = new Rectangle(Tile.MIDGRID_X-ResourceManager.getTexture("Buttons.Continue").Width/2, completeBackPos.Y - ResourceManager.getTexture("Buttons.Continue").Height - 20,338,75);
            retryPos = new Rectangle(continuePos.X,continuePos.Y - ResourceManager.getTexture("Buttons.Continue").Height - 20,338,75);
            levelSelectPos = new Rectangle(retryPos.X,retryPos.Y - ResourceManager.getTexture("Buttons.Continue").Height - 20,338,75);

            selectOrigin = new Vector2(ResourceManager.getTexture("Buttons.ArrowSelect").Width/2,ResourceManager.getTexture("Buttons.ArrowSelect").Height/2);

            // Buttons are centred on their positions so that the drawn sprite and the centred
            // touch rectangles line up.
            buttonMenu = new PenguinPanic.Sprite("Buttons.Menu");
            buttonMenu.CenterSprite();
            buttonMenu.X = menuPos.X;
            buttonMenu.Y = menuPos.Y;

            buttonReset = new PenguinPanic.Sprite("Buttons.Reset");
            buttonReset.CenterSprite();
            buttonReset.X = resetPos.X;
            buttonReset.Y = resetPos.Y;

            buttonDestroy = new PenguinPanic.Sprite("Buttons.Del");
            buttonDestroy.CenterSprite();
            buttonDestroy.X = deletePos.X;
            buttonDestroy.Y = deletePos.Y;

            buttonArrowSelect = new PenguinPanic.Sprite("Buttons.ArrowSelect2");
            buttonArrowSelect.CenterSprite();
            buttonArrowSelect.X = arrowSelectPos.X;
            buttonArrowSelect.Y = arrowSelectPos.Y;

            buttonStart = new PenguinPanic.Sprite("Buttons.Start");
            buttonStart.CenterSprite();
            buttonStart.X = startStopPos.X;
            buttonStart.Y = startStopPos.Y;
            // The stop button sits exactly where start does; showButtons swaps one for the other.
            buttonStop = new PenguinPanic.Sprite("Buttons.Stop");
            buttonStop.CenterSprite();
            buttonStop.X = startStopPos.X;
            buttonStop.Y = startStopPos.Y;

            // The fish counter icon takes the menu button's slot, 20 lower, because the menu is
            // hidden during play.
            hudCane = new PenguinPanic.Sprite("HUD.Pickup.Icon");
            hudCane.CenterSprite();
            hudCane.X = menuPos.X;
            hudCane.Y = menuPos.Y-20;

            // The penguin counter icon takes the delete button's slot and shows tile (0,0) of the
            // walk animation.
            hudPen = new PenguinPanic.SpriteT("Minions.Pengiun.WalkAnim",19,2);
            hudPen.setTile(0,0);
            hudPen.CenterSprite();
            hudPen.X = deletePos.X;
            hudPen.Y = deletePos.Y;

            // Placeholder icon for the selected arrow. LoadPuzzle replaces it with the grey
            // texture for the level's first available type.
            hudCurArrow = new Sprite("Arrows.Basic");
            hudCurArrow.CenterSprite();
            hudCurArrow.X = arrowSelectPos.X-5;
            hudCurArrow.Y = arrowSelectPos.Y-10;

            // Placeholder text, overwritten by LoadPuzzle once the totals are known.
            textCane = new TextSprite("1 / 1",150,50);
            textCane.X = 830;
            textCane.Y = 360;
            textCane.FontSize = 30;

            textPen = new TextSprite("1 / 1",150,50);
            textPen.X = 830;
            textPen.Y = 170;
            textPen.FontSize = 30;

            // The X of 912 is the single-digit position. Two-digit counts are shifted to 904
            // elsewhere.
            arrowCount = new TextSprite("1",50,50);
            arrowCount.CenterSprite();
            arrowCount.X = 912;
            arrowCount.Y = 212;
            arrowCount.FontSize = 30;
        }

        /// <summary>
        /// Loads the given world and level into tiles, counts fish and penguins, connects the
        /// spawners to the shared minion list, builds the sprites in layer order, and finally shows
        /// either the first pending tutorial or the level name. The loops below call methods on
        /// every tile, so loadLevel has to fill every cell of the grid.
        /// </summary>
        public void LoadPuzzle(int worldId, int startLvl){
            lvl = LevelGenerator.loadLevel(worldId,startLvl, tiles);

            // Both flags come from the current theme. They decide whether the reflection and
            // shadow sprites are built and refreshed throughout this class.
            hasReflections = LevelGenerator.themeSupportsReflection(MainGame.getThemeResourceId());

            hasShadows = LevelGenerator.themeSupportsShadow(MainGame.getThemeResourceId());

            usedArrows = new int[lvl.getArrowTypes().Length];
            for(int i = 0; i < usedArrows.Length; i++){
                usedArrows[i] = 0;
            }

            // Selects the first arrow type that has stock. This starts from selArrow's current
            // value, which is 0 on a fresh state. For example, stock [0, 2, 1] leaves selArrow at
            // 1.
            for(int i = 0; i < lvl.getArrowTypes().Length; i++){
                if(lvl.getArrowTypes()[i] == 0){
                    selArrow++;
                } else {
                    break;
                }
            }
            // If no type has stock, the loop runs past the end, and this falls back to type 0 so
            // that the array indexing below stays in range.
            if(selArrow >= lvl.getArrowTypes().Length){
                selArrow = 0;
            }

            // Moves the count text left when the remaining stock has two digits. For example,
            // stock 12 with 2 used leaves 10, which is above 9, so X becomes 904; with 9 left it
            // stays at 912.
            if(lvl.getArrowTypes()[selArrow]-usedArrows[selArrow] > 9){
                arrowCount.X = 904;
            } else {
                arrowCount.X = 912;
            }
            arrowCount.Text = ""+(lvl.getArrowTypes()[selArrow]-usedArrows[selArrow]);

            // Grey icon texture for the chosen type. Its nullness decides whether the selector can
            // open.
            arrowTex = Common.getGreyTextureForArrowType(selArrow);

            // The new icon replaces the constructor's placeholder. It is not attached here; the
            // showButtons(true) call below adds it.
            hudCurArrow = null;
            hudCurArrow = new Sprite(arrowTex);
            hudCurArrow.CenterSprite();
            hudCurArrow.X = arrowSelectPos.X-5;
            hudCurArrow.Y = arrowSelectPos.Y-10;

            // One pass over the objects: pickups add to the fish total, and penguin spawners add
            // their spawn count to the penguin total. Every spawner kind is given the shared
            // minions list so that spawned minions land in it.
            foreach(Tile t in tiles){
                if(t.containsObj()){
                    if(t.getObj().getType() == TileObj.PICKUP){
                        totalFish++;
                    } else if(t.getObj().getType() == TileObj.SPAWNER){
                        ((Spawner)(t.getObj())).setPool(minions,gameNode);
                        // The penguin total is the sum of the spawn counts, so clearing needs
                        // every spawned penguin's value to reach a goal.
                        totalPenguins += ((Spawner)(t.getObj())).getSpawnCount();
                    } else if(t.getObj().getType() == TileObj.SHARKSPAWNER){
                        ((SharkSpawner)(t.getObj())).setPool(minions,gameNode);
                    } else if(t.getObj().getType() == TileObj.ICECUBE)
                    {
                        ((GenericSpawner)(t.getObj())).setPool(minions);
                    }
                }
            }

            // Sprites are generated in separate passes over the whole grid (bases, then
            // reflections, then shadows, then objects). This way each layer is added to gameNode
            // after the whole layer beneath it.
            foreach(Tile t in tiles){
                t.GenerateBaseSprite(gameNode);
            }

            if(hasReflections){
                foreach(Tile t in tiles){
                    t.GenerateReflection(gameNode);
                }
            }

            if(hasShadows){
                foreach(Tile t in tiles){
                    t.GenerateShadow(gameNode);
                }
            }

            foreach(Tile t in tiles){
                t.GenerateObjectSprite(gameNode);
            }

            // Both counters start at zero, for example "0 / 3" for three fish.
            textCane.Text = ""+fishPicked+" / "+totalFish;
            textPen.Text = ""+penguinsCleared+ " / "+totalPenguins;

            // Puts the setup buttons on screen. Before this call paused is false, so the setup
            // branch runs.
            showButtons(true);

            if(lvl.getArrowTypes()[selArrow]-usedArrows[selArrow] > 9){
                arrowCount.X = 904;
            } else {
                arrowCount.X = 912;
            }
            arrowCount.Text = ""+(lvl.getArrowTypes()[selArrow]-usedArrows[selArrow]);
            // A pending tutorial takes precedence over the level name banner. When one exists,
            // showName is cleared so that the name fade in Update never runs against null sprites.
            RawTutorial rt = lvl.getTutorialCandidate(completedTuts);
            if(rt != null){
                tut = new Tutorial(rt);
                tut.initSprites(this,popupNode);

                showName = false;
            } else {
                // Banner at the top centre, offset 70 left, with the level title drawn in
                // popupNode behind later popups at order -1.
                hudLevelName = new Sprite("HUD.LevelName.Overlay");
                hudLevelName.CenterSprite();
                hudLevelName.X = AppMain.Width/2-70;
                hudLevelName.Y = 25;
                popupNode.AddChild(hudLevelName,-1);

                // World and level ids are zero-based, so world 0, level 4 shows as "1-5: "
                // followed by the level name.
                levelName = new TextSprite((lvl.GetWorldId()+1)+"-"+(lvl.GetLevelId()+1)+": "+lvl.getLevelName(),ResourceManager.getTexture("HUD.LevelName.Overlay").Width,50);
                levelName.X = AppMain.Width/2-20-ResourceManager.getTexture("HUD.LevelName.Overlay").Width/2;
                levelName.Y = -10;
                levelName.FontSize = 30;
                popupNode.AddChild(levelName,-1);
            }
        }

        /// <summary>
        /// Called at the end of every Update. It advances the gesture with the frame's touches,
        /// then gives the gesture to the first consumer that applies: an open tutorial, then the
        /// arrow panel, then the grid and buttons. A consumer sets gesture.Handled so that later
        /// frames of the same gesture are ignored.
        /// </summary>
        public void processInput(float dt){
            // Touch data for the first touch device.
            List<TouchData> data = Touch.GetData(0);
            // When the touches stop, an active gesture is marked expired but still processed once
            // more, so drag completions and taps that end on release are handled. Further empty
            // frames return here.
            if(data.Count == 0)
            {
                if(gesture.Expired)
                    return;
                gesture.Expired = true;
            }
            else
            {
                // A touch after an expired gesture starts a new gesture.
                if(gesture.Expired)
                {
                    gesture = new Gesture();
                }
            }

            // Updates the gesture with the elapsed time and this frame's touches before any type
            // checks below.
            gesture.UpdateGesture(dt,data);

            // Once a consumer handled this gesture, the rest of its frames are ignored.
            if(gesture.Handled){
                return;
            }

            // While a tutorial is open it sees every gesture. The only other action allowed is the
            // menu tap during setup, which unloads the tutorial and goes to level select.
            if(tut != null){
                tut.NotifyInput(this,gesture);
                if(gesture.Type == Gesture.Tap){
                    if(Common.Contains(menuTouchPos,gesture.Position)){
                        if(setupPhase){
                            tut.unloadAll(popupNode);
                            MainGame.setState(MainGame.STATE_LVLSELECT);
                            gesture.Handled = true;
                            return;
                        }
                    }
                }
                // When the tutorial closes, its key is recorded so that it is not offered again,
                // it is kept for saving, and the next candidate for this level is opened straight
                // away.
                if(tut.isClosed()){
                    tut.unloadAll(popupNode);

                    RawTutorial rt = tut.getRawTutorial();
                    if(rt != null){
                        // A non-negative pack marks a pack tutorial and gets the "PackhasTutorial"
                        // prefix; others get "hasTutorial".
                        if(rt.pack >= 0){
                            completedTuts.Add("PackhasTutorial"+rt.tutorialId);
                        } else {
                            completedTuts.Add("hasTutorial"+rt.tutorialId);
                        }
                    }

                    tuts.Add(tut);
                    tut = null;
                    RawTutorial tutCan = lvl.getTutorialCandidate(completedTuts);
                    if(tutCan != null){
                        tut = new Tutorial(tutCan);
                        tut.initSprites(this,popupNode);
                    }
                }
            } else if(asp != null){
                // An open arrow panel takes every gesture until it closes.
                processArrowSelectInput(gesture);
            } else {
                // Any drag turns delete mode off first. Then, during setup and while the level is
                // in progress, a drag starting on an empty base tile builds or re-aims the preview
                // arrow for the selected type, if stock remains.
                if(gesture.Type == Gesture.Drag){
                    this.delPhase = false;
                    toggleDeleteMode(delPhase);

                    if(!failed && completeState == DmPack.LEVEL_UNLOCKED){
                        if(setupPhase){
                            //Cursor over tile and dragging
                            if(usedArrows[selArrow] < lvl.getArrowTypes()[selArrow]){
                                // The start tile is taken from where the drag began, not where the
                                // finger is now.
                                Tile t = getTileFromPos(gesture.StartPosition.X,gesture.StartPosition.Y);
                                if(t != null && t.getTileType() == Tile.TILE_T_BASE){

                                    //magic: this places the ice arrow in the direction relative to its starting position
                                    //whereas the actual positional coordinates cause it to be placed as if they came from
                                    //the opposite direction
                                    Vector2 st = new Vector2(gesture.StartPosition.X,gesture.StartPosition.Y);
                                    Vector2 en = new Vector2(gesture.Position.X,gesture.Position.Y);
                                        float tmpY = st.Y;
                                        st.Y = en.Y;
                                        en.Y = tmpY;
                                    // The preview is only built for empty tiles. Dragging from an
                                    // occupied tile is handled on completion instead.
                                    if(t.getObj()==null){
                                        // The angle is bucketed into four directions. For example,
                                        // 90 gives RIGHT, 180 gives DOWN, 300 gives LEFT, and 0 or
                                        // 330 fall through to the default UP. Each upper bound is
                                        // inclusive, so exactly 45 stays UP.
                                        double angle = Common.AngleBetweenInDegrees(st,en);
                                        int direc = Common.UP;
                                        if(angle>45 && angle<=135) direc = Common.RIGHT;
                                        if(angle>135 && angle<=225) direc = Common.DOWN;
                                        if(angle>225 && angle<=315) direc = Common.LEFT;

                                        // Built once per drag. Later drag frames only turn the
                                        // same preview.
                                        if(tmpArrow==null) {
                                            if(selArrow == Arrow.ARROW_BASIC){
                                                tmpArrow = new BasicArrow(gameNode,t,direc);
                                            } else if(selArrow == Arrow.ARROW_ROTATE){
                                                tmpArrow = new RotateArrow(gameNode,t,direc);
                                            } else if(selArrow == Arrow.ARROW_FLIP){
                                                tmpArrow = new FlipArrow(gameNode,t,direc);
                                            } else if(selArrow == Arrow.ARROW_MELT){
                                                tmpArrow = new MeltArrow(gameNode,t,direc);
                                            } else if(selArrow == Arrow.ARROW_TRAMPETTE){
                                                tmpArrow = new CircusTrampette(gameNode,t,direc);
                                            }
                                        }

                                        if(tmpArrow != null){
                                            // Trampettes are never turned to the drag direction.
                                            // The other types are rotated one step at a time until
                                            // they face direc, which relies on rotateOnce
                                            // eventually reaching every direction.
                                            if(selArrow != Arrow.ARROW_TRAMPETTE){
                                                while(tmpArrow.getDirection() != direc){
                                                    tmpArrow.rotateOnce();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // On drag release during setup, a drag that started on the player's unfixed arrow
                // re-aims that arrow. A drag from an empty tile places a new arrow facing the drag
                // direction, if stock remains. Fixed arrows and other objects are left as they
                // are.
                if(gesture.Type == Gesture.DragComplete){
                    this.delPhase = false;
                    toggleDeleteMode(delPhase);

                    if(!failed && completeState == DmPack.LEVEL_UNLOCKED){
                        if(setupPhase){
                            // As with the preview, the tile under the drag start is the one acted
                            // on.
                            Tile st = getTileFromPos(gesture.StartPosition.X,gesture.StartPosition.Y);
                            if(st != null && st.getTileType() == Tile.TILE_T_BASE){
                                if(st.getObj() != null && st.getObj().getType() == TileObj.ARROW){
                                    Arrow ac = (Arrow)st.getObj();
                                    // Fixed arrows belong to the level and cannot be re-aimed.
                                    if(!ac.isFixed()){
                                        Vector2 s = new Vector2(gesture.StartPosition.X,gesture.StartPosition.Y);
                                        Vector2 e = new Vector2(gesture.Position.X,gesture.Position.Y);
                                            float tmpY = s.Y;
                                            s.Y = e.Y;
                                            e.Y = tmpY;
                                        double angle = Common.AngleBetweenInDegrees(s,e);
                                        int direc = Common.UP;
                                        if(angle>45 && angle<=135) direc = Common.RIGHT;
                                        if(angle>135 && angle<=225) direc = Common.DOWN;
                                        if(angle>225 && angle<=315) direc = Common.LEFT;

                                        // Same rule as the preview: trampettes keep their
                                        // direction, and other arrows rotate until they face
                                        // direc.
                                        if(ac.getArrowType() != Arrow.ARROW_TRAMPETTE){
                                            while(ac.getDirection() != direc){
                                                ac.rotateOnce();
                                            }
                                        }

                                        SoundManager.PlaySound("sound.tap");
                                        gesture.Handled = true;
                                    }
                                } else {
                                    //magic: this places the ice arrow in the direction relative to its starting position
                                    //whereas the actual positional coordinates cause it to be placed as if they came from
                                    //the opposite direction
                                    if(usedArrows[selArrow] < lvl.getArrowTypes()[selArrow]){
                                        Vector2 stTmp = new Vector2(gesture.StartPosition.X,gesture.StartPosition.Y);
                                        Vector2 enTmp = new Vector2(gesture.Position.X,gesture.Position.Y);
                                        float tmpYTmp = stTmp.Y;
                                        stTmp.Y = enTmp.Y;
                                        enTmp.Y = tmpYTmp;
                                        double angle = Common.AngleBetweenInDegrees(stTmp,enTmp);
                                        // Places the arrow facing the bucketed angle and removes
                                        // the drag preview's sprite. It does nothing if the tile
                                        // already holds an object.
                                        createArrowAtTile(st,angle);
                                    }
                                }
                            }
                        }
                    }
                }
                // Taps first act on the grid (deleting in delete mode, otherwise placing or
                // rotating during setup), then on the side buttons. Once the level is won or lost,
                // only the three result buttons respond.
                if(gesture.Type == Gesture.Tap){
                    if(!failed && completeState == DmPack.LEVEL_UNLOCKED){
                        bool hitArrow = false;
                        bool hitTouchSpace = false;

                        // In delete mode a tap on an unfixed arrow removes it and returns it to
                        // the stock of its own type. The count shown is still for the selected
                        // type.
                        if(delPhase){
                            Tile tmp2 = getTileFromPos(gesture.Position.X,gesture.Position.Y);
                            if(tmp2 != null && tmp2.getObj() != null && tmp2.getObj().getType() == TileObj.ARROW){
                                Arrow ac = (Arrow)tmp2.getObj();
                                if(!ac.isFixed()){
                                    SoundManager.PlaySound("sound.tap");
                                    // Stock is returned to the removed arrow's type, which can
                                    // differ from selArrow.
                                    usedArrows[ac.getArrowType()]--;
                                    ac.removeSprite();
                                    createdArrows.Remove(ac);
                                    tmp2.setObj(null);
                                    tmp2.HideDeleteSprite(gameNode);

                                    hitArrow = true;

                                    // Recomputes the shown stock, and greys the icon (green and
                                    // blue at 0.1, alpha 0.7) when none is left, otherwise
                                    // restores full colour.
                                    if(lvl.getArrowTypes()[selArrow]-usedArrows[selArrow] > 9){
                                        arrowCount.X = 904;
                                    } else {
                                        arrowCount.X = 912;
                                    }
                                    int arrowsLeft = lvl.getArrowTypes()[selArrow]-usedArrows[selArrow];
                                    arrowCount.Text = ""+arrowsLeft;
                                    if(arrowsLeft==0){
                                        hudCurArrow.Color.G = 0.1f;
                                        hudCurArrow.Color.B = 0.1f;
                                        hudCurArrow.Color.A = 0.7f;
                                    } else {
                                        hudCurArrow.Color.G = 1f;
                                        hudCurArrow.Color.B = 1f;
                                        hudCurArrow.Color.A = 1f;
                                    }

                                    //turn off anyway if no more
                                    bool anyMore = true;
                                    // If no arrow of any type remains placed, delete mode is
                                    // switched off because there is nothing left to delete.
                                    for(int i = 0; i< usedArrows.Length; i++){
                                        if(usedArrows[i]>0){
                                            anyMore = false;
                                        }
                                    }
                                    if(anyMore){
                                        this.delPhase = false;
                                        toggleDeleteMode(delPhase);
                                    }
                                }
                            }
                        } else if(setupPhase){
                            // During setup, a tap places a new upward-facing arrow while stock
                            // remains. With no stock, the tap rotates an unfixed arrow already on
                            // the tile instead.
                            Tile tmp = getTileFromPos(gesture.Position.X,gesture.Position.Y);
                            if(usedArrows[selArrow] < lvl.getArrowTypes()[selArrow]){
                                if(tmp != null && tmp.getTileType() == Tile.TILE_T_BASE){
                                    // When the tapped tile is occupied, createArrowAtTile rotates
                                    // its unfixed arrow once instead of placing a new one.
                                    createArrowAtTile(tmp);
                                    gesture.Handled = true;
                                }
                            } else {
                                if(tmp != null && tmp.getObj() != null && tmp.getObj().getType() == TileObj.ARROW){
                                    Arrow ac = (Arrow)tmp.getObj();
                                    if(!ac.isFixed()){
                                        SoundManager.PlaySound("sound.tap");
                                        ac.rotateOnce();
                                        gesture.Handled = true;
                                    }
                                }
                            }
                        }

                        // Button checks run for the same tap even after the grid acted on it, and
                        // only the first matching button is used. Menu, reset and delete only
                        // respond during setup.
                        if(Common.Contains(menuTouchPos,gesture.Position)){
                            if(setupPhase){
                                SoundManager.PlaySound("sound.tap");
                                int worldId = lvl.GetWorldId();
                                // In 100 mode the current pack is set back to 2 before returning
                                // to the level view.
                                if(MainGame.Is100Mode){
                                    MainGame.setCurPack(2);
                                }
                                MainGame.setLevelView(worldId,Framework.ResourceManager.getResourceIdForTheme(lvl.GetThemeId()));
                                gesture.Handled = true;
                            }
                        } else if(Common.Contains(startTouchStopPos,gesture.Position)){
                            // Start/stop responds in both phases: triggerStartStop starts play
                            // from setup, or stops it through a soft reset.
                            SoundManager.PlaySound("sound.tap");
                            triggerStartStop();
                            gesture.Handled = true;
                        } else if(Common.Contains(resetTouchPos,gesture.Position)){
                            if(setupPhase){
                                SoundManager.PlaySound("sound.tap");
                                resetPuzzle(true,false);
                                gesture.Handled = true;
                            }
                        } else if(Common.Contains(deleteTouchPos,gesture.Position)){
                            if(setupPhase){
                                SoundManager.PlaySound("sound.tap");
                                // Toggles delete mode. hitTouchSpace keeps the check below from
                                // switching it straight back off.
                                delPhase = !delPhase;
                                toggleDeleteMode(delPhase);
                                hitTouchSpace = true;
                                gesture.Handled = true;
                            }
                        } else if(isArrowSelectClicked(gesture)){
                            triggerArrowSelect();
                            gesture.Handled = true;
                        }
                        // Any tap that neither deleted an arrow nor hit the delete button leaves
                        // delete mode, including taps that placed an arrow or pressed another
                        // button.
                        if(!hitArrow && !hitTouchSpace){
                            delPhase = false; //just turn off delete when click empty space
                            toggleDeleteMode(delPhase);
                            gesture.Handled = true;
                        }
                    } else {
                        // Result-screen taps: retry does a soft reset that keeps the placed arrows
                        // and restarts the setup music.
                        if(Common.Contains(retryPos,gesture.Position)){
                            SoundManager.PlaySound("sound.tap");
                            resetPuzzle(false,true);
                            gesture.Handled = true;
                        } else if(Common.Contains(continuePos,gesture.Position)){
                            // Continue requires a win or completion, a level id below the level
                            // count, and an unlocked next level in this pack. Otherwise the tap is
                            // ignored, which includes the greyed continue button shown after
                            // failure.
                            if((completeState == DmPack.LEVEL_WIN || completeState == DmPack.LEVEL_COMPLETE)
                                && lvl.GetLevelId()<LevelGenerator.getLevelCount(MainGame.getCurPack(),lvl.GetWorldId())
                                &&!DmPlayer.instance.getPack(thePackId).isLevelLocked(lvl.GetWorldId(),lvl.GetLevelId()+1)){
                                SoundManager.PlaySound("sound.tap");
                                MainGame.startGame(lvl.GetWorldId(),lvl.GetLevelId()+1);
                                gesture.Handled = true;
                            }
                        } else if(Common.Contains(levelSelectPos,gesture.Position)){
                            SoundManager.PlaySound("sound.tap");
                            MainGame.setState(MainGame.STATE_LVLSELECT);
                            gesture.Handled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Per-frame driver. The order is: advance turns, fade the result and name overlays, switch
        /// the music, update the tiles, then, outside setup, settle minion interactions at turn
        /// boundaries and check for completion or failure. After that it rebuilds the draw order
        /// and re-adds the sprites in that order, and processes input last so that taps act on this
        /// frame's state. The early returns after a final-level completion skip the rest of the
        /// frame.
        /// </summary>
        public override void Update (float dt)
        {
            // The turn state advances first, so every isTurnOver check below in this frame refers
            // to the same turn boundary.
            ts.Update(dt);

            // Result sprites fade in over FADE_TIME. For example, with dt 0.1 after three frames
            // the timer is 0.3, giving alpha 0.6 for popups and 0.42 for the greyed continue
            // button.
            if(completeState != DmPack.LEVEL_UNLOCKED || failed){
                if(fadeResultTimer < FADE_TIME){
                    fadeResultTimer += dt;
                    if(fadeResultTimer >= FADE_TIME){
                        fadeResultTimer = FADE_TIME;
                    }
                    foreach(Sprite s in popupSprites){
                        s.Color.A = fadeResultTimer/FADE_TIME;
                    }
                    foreach(Sprite s in specialFadeSprites){
                        s.Color.A = fadeResultTimer/FADE_TIME*0.7f;
                    }
                }
            }

            // The level name stays opaque for 3 seconds, then fades over one second. At 3.5
            // seconds the alpha is 0.5.
            if(showName){
                fadeTimer += dt;
                if(fadeTimer > NAME_FADE_START){
                    // Entered only if the previous frame was still inside the fade window. The
                    // first frame past 4 seconds gives a negative alpha, which removes the banner
                    // and clears showName. For example, with dt 0.2 and timer 4.1, the check 3.9 <
                    // 4 passes, alpha is -0.1, and the banner is removed.
                    if(fadeTimer - dt < NAME_FADE_OUT){
                        alpha = 1f-(fadeTimer-NAME_FADE_START)/(NAME_FADE_OUT-NAME_FADE_START);
                        if(alpha < 0f){
                            alpha = 0f;
                            popupNode.RemoveChild(hudLevelName,true);
                            popupNode.RemoveChild(levelName,true);
                            showName = false;
                        } else {
                            hudLevelName.Color.A = alpha;
                            levelName.Color.A = alpha;
                        }
                    }
                }
            }

            // Once the non-looping play intro finishes, the looping play music takes over.
            if(!setupPhase){
                if(SoundManager.isCurMusic("music.puzzle.play.initial")){
                    if(!SoundManager.isPlaying("music.puzzle.play.initial")){
                        SoundManager.PlayMusic("music.puzzle.play",true);
                    }
                }
            }

            // At each turn boundary while the level is in progress, sound effects blocked by
            // SoundManager earlier are allowed to play again.
            if(!failed && completeState == DmPack.LEVEL_UNLOCKED){
                if(ts.isTurnOver()){
                    SoundManager.ResetSfxPrevents();
                }
            }

            // Tiles update every frame in both phases, and they are told whether setup is active.
            foreach(Tile t in tiles){
                t.Update(dt,setupPhase);
            }

            if(!failed || completeState == DmPack.LEVEL_UNLOCKED){
                if(!setupPhase){
                    if(ts.isTurnOver()){
                        foreach(Minion m in minions){
                            m.ProcessTurnOver();
                        }
                    }

                    // Minions move only while the simulation runs. New minions from addMinion are
                    // merged afterwards, so spawning during this loop does not change the list
                    // being enumerated.
                    foreach(Minion m in minions){
                        m.Update(dt);
                    }

                    foreach(Minion ma in minionsToAdd){
                        minions.Add(ma);
                    }
                    minionsToAdd.Clear();
                }

                // The win sprite spins at 90 degrees per second. For example, at dt 1/60 it turns
                // by 1.5 degrees.
                if(rotatorComplete != null){
                    rotatorComplete.Angle -= (dt*90)*Common.DEG2RAD;
                }

                // Everything below runs once per turn boundary. The first pass crushes any ice
                // cube that shares a tile with a penguin.
                if(ts.isTurnOver()){
                    foreach(Minion m in minions){
                        if(m.GetMinionType() == Common.MINION_PENGUIN){
                            foreach(Minion m2 in minions){
                                if(m2.GetMinionType() == Common.MINION_ICECUBE){
                                    if(((Penguin)m).GetTile() == ((IceCubeGeneric)m2).GetTile()){
                                        ((IceCubeGeneric)m2).crush();
                                    }
                                }
                            }
                        }
                    }

                    // Penguins standing on an uncollected pickup collect it. Penguins on a goal
                    // are removed and add their value to the cleared count. Removals are collected
                    // first and applied after the loop, because minions cannot change while it is
                    // enumerated.
                    List<Minion> mtRem = new List<Minion>();
                    foreach(Minion m in minions){
                        if(m.GetMinionType() == Common.MINION_PENGUIN){
                            // Each penguin's tile is expected to be non-null here, since GetTile()
                            // is dereferenced directly.
                            if(m.GetTile().containsObj()){
                                if(m.GetTile().getObj().getType() == TileObj.PICKUP){
                                    Pickup tmp = (Pickup)m.GetTile().getObj();
                                    if(!tmp.isCollected()){
                                        tmp.pickup();
                                        fishPicked++;
                                        textCane.Text = ""+fishPicked+" / "+totalFish;
                                    }
                                }
                                // A merged penguin adds its whole value. For example, a penguin of
                                // value 2 moves the count from "1 / 3" to "3 / 3".
                                if(m.GetTile().getObj().getType() == TileObj.GOAL){
                                    mtRem.Add(m);
                                    penguinsCleared+=((Penguin)m).getValue();
                                    textPen.Text = ""+penguinsCleared+ " / "+totalPenguins;
                                    SoundManager.PlaySound("sound.squark");
                                }
                            }
                        }
                    }
                    // Reflection and shadow sprites are removed only when the theme built them,
                    // matching how they were added.
                    foreach(Minion m in mtRem){
                        if(hasReflections){
                            m.removeReflection(gameNode);
                        }
                        if(hasShadows){
                            m.removeShadow(gameNode);
                        }
                        m.removeSprite(gameNode);
                    }
                    foreach(Minion m in mtRem){
                        minions.Remove(m);
                    }
                    mtRem.Clear();

                    // Clearing requires every penguin's value home, and in 100 mode also every
                    // fish. This block runs only once, because completeState leaves LEVEL_UNLOCKED
                    // inside it.
                    if(penguinsCleared == totalPenguins && (!MainGame.Is100Mode || totalFish == fishPicked)){
                        if(completeState == DmPack.LEVEL_UNLOCKED){
                            SoundManager.StopLoopedMusic();
                            SoundManager.StopAllSfx();
                            // Collecting every fish gives a win; otherwise the level is only
                            // passed.
                            if(totalFish == fishPicked){
                                completeState = DmPack.LEVEL_WIN;
                                SoundManager.PlayMusic("jingle.done",false);
                                if(SoundManager.HasExtraCompleteSounds()){
                                    SoundManager.PlaySound("jingle.worn.done",true);
                                }
                            } else {
                                completeState = DmPack.LEVEL_COMPLETE;
                                SoundManager.PlayMusic("jingle.pass",false);
                                if(SoundManager.HasExtraCompleteSounds()){
                                    SoundManager.PlaySound("jingle.worn.pass",true);
                                }
                            }
                            // Records whether the pack was already at 100% before this result is
                            // saved, so that the check below can detect the change to 100%.
                            bool was100 = false;
                            if(DmPlayer.instance.getPack(thePackId).is100Percent()){
                                was100 = true;
                            }
                            // Tutorials closed during this attempt are saved together with the
                            // level result.
                            foreach(Tutorial tutorial in tuts){
                                tutorial.saveToDataModel();
                            }

                            // The next level is unlocked only the first time this level is
                            // finished. Replays of a finished level leave the unlocks alone.
                            if(DmPlayer.instance.getPack(thePackId).getLevelCompleteState(lvl.GetWorldId(),lvl.GetLevelId()) == DmPack.LEVEL_UNLOCKED){
                                DmPlayer.instance.getPack(thePackId).unlockNextLevel(lvl.GetWorldId());
                            }
                            DmPlayer.instance.getPack(thePackId).setLevelCompleteState(lvl.GetWorldId(),lvl.GetLevelId(),completeState);

                            // The result is saved before any state change below, so leaving
                            // through an early return keeps it.
                            DmPlayer.instance.saveData();

                            // In 100 mode, finishing the world's last level records the world and
                            // returns to world select. Other levels fall through to the normal
                            // result screen.
                            if(MainGame.Is100Mode){
                                if(lvl.GetLevelId() == LevelGenerator.getLevelCount(MainGame.getCurPack(),lvl.GetWorldId())-1){
                                    MainGame.Completed100Node = lvl.GetWorldId();
                                    MainGame.setState(MainGame.STATE_WORLDSELECT);
                                }
                            } else {
                                // Outside 100 mode, reaching 100% for the pack, or finishing the
                                // last level of a 100% pack, switches to clear state 5 and returns
                                // before any popup is built.
                                if((DmPlayer.instance.getPack(thePackId).is100Percent() && !was100)
                                   ||
                                   (DmPlayer.instance.getPack(thePackId).is100Percent() && LevelGenerator.getLevelCount(MainGame.getCurPack(),lvl.GetWorldId())==lvl.GetLevelId()+1)
                                    ){
                                    saveOlay.Update(dt);
                                    MainGame.setClearState(5);
                                    return;
                                }
                                // Finishing the world's last level also leaves without a popup:
                                // the clear state is 5 if the pack is at 100%, otherwise the world
                                // id. The puzzle is soft-reset without restarting the music.
                                if(lvl.GetLevelId() == LevelGenerator.getLevelCount(MainGame.getCurPack(),lvl.GetWorldId())-1){
                                    saveOlay.Update(dt);
                                    if(DmPlayer.instance.getPack(thePackId).is100Percent()){
                                        MainGame.setClearState(5);
                                        resetPuzzle(false,false);
                                        return;
                                    }
                                    MainGame.setClearState(lvl.GetWorldId());
                                    resetPuzzle(false,false);
                                    return;
                                }
                            }

                            // A win shows a three-part panel whose middle sprite becomes
                            // rotatorComplete. A pass shows a single panel. Every result sprite
                            // starts transparent and fades in through popupSprites.
                            if(completeState == DmPack.LEVEL_WIN){
                                Sprite complete1 = new PenguinPanic.Sprite("HUD.LevelComplete");
                                complete1.X = completeBackPos.X;
                                complete1.Y = completeBackPos.Y;
                                complete1.Color.A = 0.0f;

                                popupSprites.Add(complete1);
                                popupNode.AddChild(complete1);

                                Sprite complete2 = new PenguinPanic.Sprite("HUD.LevelComplete2");
                                complete2.CenterSprite();
                                complete2.X = completeBackPos.X + Framework.ResourceManager.getTexture("HUD.LevelComplete3").Width/2+22;
                                complete2.Y = completeBackPos.Y + Framework.ResourceManager.getTexture("HUD.LevelComplete3").Height/2;
                                complete2.Color.A = 0.0f;
                                rotatorComplete = complete2;

                                popupSprites.Add(complete2);
                                popupNode.AddChild(complete2);

                                Sprite complete3 = new PenguinPanic.Sprite("HUD.LevelComplete3");
                                complete3.X = completeBackPos.X+12;
                                complete3.Y = completeBackPos.Y;
                                complete3.Color.A = 0.0f;

                                popupSprites.Add(complete3);
                                popupNode.AddChild(complete3);
                            } else {
                                Sprite complete1 = new PenguinPanic.Sprite("HUD.LevelPassed");
                                complete1.X = completeBackPos.X;
                                complete1.Y = completeBackPos.Y;
                                complete1.Color.A = 0.0f;

                                popupSprites.Add(complete1);
                                popupNode.AddChild(complete1);
                            }

                            // The continue, retry and level select buttons are drawn at their hit
                            // rectangles' corners.
                            Sprite continueButton = new PenguinPanic.Sprite("Buttons.Continue");
                            continueButton.X = continuePos.X;
                            continueButton.Y = continuePos.Y;
                            continueButton.Color.A = 0.0f;

                            popupSprites.Add(continueButton);
                            popupNode.AddChild(continueButton);

                            Sprite retryButton = new PenguinPanic.Sprite("Buttons.Retry");
                            retryButton.X = retryPos.X;
                            retryButton.Y = retryPos.Y;
                            retryButton.Color.A = 0.0f;

                            popupSprites.Add(retryButton);
                            popupNode.AddChild(retryButton);

                            Sprite lvlselButton = new PenguinPanic.Sprite("Buttons.LevelSelect2");
                            lvlselButton.X = levelSelectPos.X;
                            lvlselButton.Y = levelSelectPos.Y;
                            lvlselButton.Color.A = 0.0f;

                            popupSprites.Add(lvlselButton);
                            popupNode.AddChild(lvlselButton);
                        }
                    } else if(penguinsCleared+penguinsFailed == totalPenguins || (totalPenguins==penguinsCleared && MainGame.Is100Mode && totalFish != fishPicked)){
                        // The failed flag keeps the fail jingle and panel from being built again
                        // on later turns.
                        if(!failed){
                            failed = true;
                            SoundManager.StopAllSfx();
                            SoundManager.StopLoopedMusic();
                            SoundManager.PlayMusic("jingle.fail",false);
                            if(SoundManager.HasExtraCompleteSounds()){
                                SoundManager.PlaySound("jingle.worn.fail",true);
                            }

                            Sprite main = new PenguinPanic.Sprite("HUD.LevelFailed");
                            main.X = completeBackPos.X;
                            main.Y = completeBackPos.Y;
                            main.Color.A = 0.0f;

                            popupSprites.Add(main);

                            popupNode.AddChild(main);

                            Sprite l = new PenguinPanic.Sprite("Buttons.LevelSelect2");
                            l.X = levelSelectPos.X;
                            l.Y = levelSelectPos.Y;
                            l.Color.A = 0.0f;

                            popupSprites.Add(l);

                            popupNode.AddChild(l);

                            Sprite r = new PenguinPanic.Sprite("Buttons.Retry");
                            r.X = retryPos.X;
                            r.Y = retryPos.Y;
                            r.Color.A = 0.0f;

                            popupSprites.Add(r);

                            popupNode.AddChild(r);

                            // The continue button on the fail panel is tinted to 0.7 and fades
                            // only to 0.7 alpha. The continue tap check rejects it because
                            // completeState is still LEVEL_UNLOCKED.
                            Sprite c = new PenguinPanic.Sprite("Buttons.Continue");
                            c.X = continuePos.X;
                            c.Y = continuePos.Y;
                            c.Color.R = 0.7f;
                            c.Color.G = 0.7f;
                            c.Color.B = 0.7f;
                            c.Color.A = 0.0f;

                            specialFadeSprites.Add(c);

                            popupNode.AddChild(c);
                        }
                    }


                    // Removes minions that asked to be removed, then lets each remaining ice cube
                    // check whether it sinks.
                    mtRem = new List<Minion>();
                    foreach(Minion m in minions){
                        if(m.pleaseRemoveMe()){
                            mtRem.Add(m);
                        }
                    }
                    foreach(Minion m in mtRem){
                        if(hasReflections){
                            m.removeReflection(gameNode);
                        }
                        if(hasShadows){
                            m.removeShadow(gameNode);
                        }
                        m.removeSprite(gameNode);
                        minions.Remove(m);
                    }
                    mtRem.Clear();
                    foreach(Minion m in minions){
                        if(m.GetMinionType() == Common.MINION_ICECUBE){
                            ((IceCubeGeneric)m).PerformSinkCheck();
                        }
                    }

                    // A shark sharing a tile with an uncrushed ice cube is removed. A shark
                    // matching several cubes is listed more than once, which only repeats its
                    // removal.
                    foreach(Minion m in minions){
                        if(m.GetMinionType() == Common.MINION_SHARK){
                            foreach(Minion m2 in minions){
                                if(m2.GetMinionType() == Common.MINION_ICECUBE && !((IceCubeGeneric)m2).isCrushed()){
                                    if(m.GetTile().Equals(m2.GetTile())){
                                        mtRem.Add(m);
                                    }
                                }
                            }
                        }
                    }
                    foreach(Minion m in mtRem){
                        if(hasReflections){
                            m.removeReflection(gameNode);
                        }
                        if(hasShadows){
                            m.removeShadow(gameNode);
                        }
                        m.removeSprite(gameNode);
                        minions.Remove(m);
                    }
                    mtRem.Clear();

                    // Penguins on the same tile heading the same way merge: the first one found
                    // absorbs the other's value, and the absorbed one is hidden and removed. For
                    // example, two penguins of value 1 become one of value 2. Because hidden
                    // penguins are skipped, each pair merges only once.
                    foreach(Minion m in minions){
                        if(m.GetMinionType() == Common.MINION_PENGUIN){
                            foreach(Minion m2 in minions){
                                if(m2.GetMinionType() == Common.MINION_PENGUIN && m != m2){
                                    if(((Penguin)m).GetTile() == ((Penguin)m2).GetTile() && ((Penguin)m).getDirection()==((Penguin)m2).getDirection()){
                                        if(!((Penguin)m).isHidden() && !((Penguin)m2).isHidden()){
                                            ((Penguin)m).increaseValue(((Penguin)m2).getValue());
                                            ((Penguin)m2).hide();
                                            mtRem.Add(m2);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    foreach(Minion m in mtRem){
                        if(hasReflections){
                            m.removeReflection(gameNode);
                        }
                        if(hasShadows){
                            m.removeShadow(gameNode);
                        }
                        m.removeSprite(gameNode);
                        minions.Remove(m);
                    }
                    mtRem.Clear();

                    // For each shark and penguin pair, the first matching case applies: a shared
                    // tile is a bite, a shared destination makes the shark aim, swapping tiles
                    // makes it aim and hold, and a penguin heading onto a stationary shark makes
                    // it aim and wait.
                    foreach(Minion m in minions){
                        if(m.GetMinionType() == Common.MINION_SHARK){
                            foreach(Minion m2 in minions){
                                if(m2.GetMinionType() == Common.MINION_PENGUIN){
                                    if(m.GetTile().Equals(m2.GetTile())){
                                        //shark hits penguin
                                        ((Shark)m).attack();
                                        mtRem.Add(m2);
                                        SoundManager.PlaySound("sound.bite");
                                        // A bitten penguin's full value counts as failed, so
                                        // merged penguins fail together.
                                        penguinsFailed += ((Penguin)m2).getValue();
                                    } else if(m.GetDestTile() != null && m.GetDestTile() == m2.GetDestTile()){
                                        //shark targets penguin
                                        ((Shark)m).prepareAttack(((Penguin)m2).getDirection());
                                    } else if(m.GetDestTile() != null && m2.GetDestTile() != null && m.GetDestTile().Equals(m2.GetTile()) && m2.GetDestTile().Equals(m.GetTile())){
                                        //shark Chases penguin and penguin chases shark
                                        ((Shark)m).prepareAttack(((Penguin)m2).getDirection());
                                        ((Shark)m).stayPut();
                                    } else if(m.GetDestTile() == null && m2.GetDestTile() != null && m2.GetDestTile().Equals(m.GetTile())){
                                        //shark waits for penguin
                                        ((Shark)m).prepareAttack(((Penguin)m2).getDirection());
                                        ((Shark)m).stayPut();
                                    }
                                }
                            }
                        }
                    }
                    foreach(Minion m in mtRem){
                        if(hasReflections){
                            m.removeReflection(gameNode);
                        }
                        if(hasShadows){
                            m.removeShadow(gameNode);
                        }
                        m.removeSprite(gameNode);
                    }
                    foreach(Minion m in mtRem){
                        minions.Remove(m);
                    }
                    mtRem.Clear();

                    // A walking penguin about to step onto an active ice cube pushes the cube one
                    // tile further in the penguin's direction, if that tile can take it. Otherwise
                    // the cube blocks, and every penguin heading into it recalculates its
                    // destination.
                    foreach(Minion m in minions){
                        if(m.GetMinionType() == Common.MINION_PENGUIN && m.getMoveType() == Common.MOVE_WALK){
                            foreach(Minion  m2 in minions){
                                if(m2.GetMinionType() == Common.MINION_ICECUBE && !((IceCubeGeneric)m2).isCrushed() && !((IceCubeGeneric)m2).isSunk()){
                                    if(m.GetDestTile() == m2.GetTile()){
                                        // The push direction is the penguin's direction.
                                        // beforeMove is the tile beyond the cube in that
                                        // direction.
                                        int td = ((Penguin)m).getDirection();
                                        bool canMove = true;
                                        Tile curItemDest = m2.GetTile();
                                        Tile beforeMove = m2.GetTile().getTile(td);
                                        
                                        // The push is refused when a trampette on the cube's tile
                                        // sends the cube back onto that same tile.
                                        if(m.GetDestTile().getObj()!= null && m.GetDestTile().getObj().getType() == TileObj.ARROW && ((Arrow)m.GetDestTile().getObj()).getArrowType() == Arrow.ARROW_TRAMPETTE
                                           && ((CircusTrampette)m.GetDestTile().getObj()).getTargetTile((IceCubeGeneric)m2) == m.GetDestTile()){
                                            canMove = false;
                                        } else if(beforeMove == null){
                                            canMove = false;
                                        } else {
                                            // Another active ice cube on the next tile stops the
                                            // push, so cubes never chain.
                                            foreach(Minion m3 in minions){
                                                if(m3.GetMinionType() == Common.MINION_ICECUBE && m3.GetTile() == beforeMove && !((IceCubeGeneric)m3).isCrushed() && !((IceCubeGeneric)m3).isSunk()){
                                                    canMove = false;
                                                }
                                            }
                                            if(canMove){
                                                // An occupied next tile refuses the push only when
                                                // it is also blocking for an ice cube, and not when
                                                // a trampette under the cube sends it somewhere
                                                // other than the penguin's destination.
                                                if(!beforeMove.isEmpty(minions,true,Common.MINION_ICECUBE)
                                                   && !(curItemDest.getObj() != null && curItemDest.getObj().getType() == TileObj.ARROW && ((Arrow)curItemDest.getObj()).getArrowType() == Arrow.ARROW_TRAMPETTE
                                                        && ((CircusTrampette)curItemDest.getObj()).getTargetTile((IceCubeGeneric)m2) != m.GetDestTile())
                                                   && beforeMove.isBlocking(Common.MOVE_WALK,Common.MINION_ICECUBE)){
                                                    canMove = false;
                                                }
                                            }
                                        }

                                        // When a trampette under the cube sends it elsewhere, no
                                        // destination is set here.
                                        if(canMove){
                                            if(!(m.GetDestTile().getObj() != null && m.GetDestTile().getObj().getType() == TileObj.ARROW && ((Arrow)m.GetDestTile().getObj()).getArrowType() == Arrow.ARROW_TRAMPETTE
                                               && ((CircusTrampette)m.GetDestTile().getObj()).getTargetTile((IceCubeGeneric)m2) != m.GetDestTile())){
                                                ((IceCubeGeneric)m2).setDest(td,beforeMove);
                                            }
                                        } else {
                                            // The cube's tile is marked blocking only while
                                            // penguins recalculate, so that they route around it,
                                            // and the mark is then cleared again.
                                            m2.GetTile().overrideBlock(true);
                                            foreach(Minion m3 in minions){
                                                if(m3.GetMinionType() == Common.MINION_PENGUIN && m3.GetDestTile() == m2.GetTile()){
                                                    ((Penguin)m3).recalculateDest();
                                                }
                                            }
                                            m2.GetTile().overrideBlock(false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    foreach(Minion m in mtRem){
                        if(hasReflections){
                            m.removeReflection(gameNode);
                        }
                        if(hasShadows){
                            m.removeShadow(gameNode);
                        }
                        m.removeSprite(gameNode);
                    }
                    foreach(Minion m in mtRem){
                        minions.Remove(m);
                    }
                    mtRem.Clear();
                }
            }
            // Builds the draw order: minions are inserted so that greater getY() comes first, and
            // sunk or crushed ice cubes are put at the very front. For example, Y values 5, 8, 3
            // become 8, 5, 3.
            drawOrder.Clear();
            if(minions.Count>0){
                List<Minion> iceMesh = new List<Minion>();

                // The first minion seeds the list and is sorted only implicitly. If it is a sunk
                // or crushed cube, it is moved into the cube group below.
                drawOrder.Add(minions.ElementAt(0));
                foreach(Minion m in minions){
                    if(m != minions.ElementAt(0)){
                        if(m is IceCubeGeneric && (((IceCubeGeneric)m).isSunk() || ((IceCubeGeneric)m).isCrushed())){
                            iceMesh.Add(m);
                        } else {
                            bool insert = false;
                            // Inserted before the first entry with a smaller Y. Equal Ys keep
                            // their arrival order, and a minion smaller than all entries is
                            // appended.
                            for(int i = 0;i < drawOrder.Count; i++){
                                if(m.getY() > drawOrder.ElementAt(i).getY()){
                                    drawOrder.Insert(i,m);
                                    insert = true;
                                    break;
                                }
                            }
                            if(!insert){
                                drawOrder.Add(m);
                            }
                        }
                    }
                }

                Minion firstMinion = minions.ElementAt(0);
                if(firstMinion is IceCubeGeneric && (((IceCubeGeneric)firstMinion).isSunk() || ((IceCubeGeneric)firstMinion).isCrushed())){
                    drawOrder.Remove(firstMinion);
                    iceMesh.Add(firstMinion);
                }

                // Each inserted cube goes to index 0, so the cube group ends up in reverse
                // collection order at the front.
                foreach(IceCubeGeneric m in iceMesh){
                    drawOrder.Insert(0,m);
                }
            }

            // Removing and re-adding every reflection, then the tile layers, then every minion
            // sprite puts gameNode's children in drawOrder sequence. Reflections and shadows stay
            // below the tile sprites above them, and the minions come last.
            if(hasReflections){
                foreach(Minion m in drawOrder){
                    m.removeReflection(gameNode);
                    m.addReflection(gameNode);
                }
            }

            if(hasShadows){
                foreach(Minion m in drawOrder){
                    m.removeShadow(gameNode);
                    m.addShadow(gameNode);
                }
            }

            foreach(Tile t in tiles){
                t.removeAboveRefSprites(gameNode);
                t.addAboveRefSprites(gameNode);
            }

            foreach(Tile t in tiles){
                t.removeAboveWaterSprites(gameNode);
                t.addAboveWaterSprites(gameNode);
            }

            foreach(Minion m in drawOrder){
                m.removeSprite(gameNode);
                m.addSprite(gameNode);
            }

            // Updates the save overlay each frame, in addition to the updates in the completion
            // branch.
            saveOlay.Update(dt);

            // Input comes last, so a reset or state change made by a tap takes effect after this
            // frame's simulation.
            processInput(dt);
        }

        /// <summary>
        /// Deferred add: the minion joins minions after the next minion update loop, so callers may
        /// use this while minions is being enumerated.
        /// </summary>
        public void addMinion(Minion m){
            minionsToAdd.Add(m);
        }

        /// <summary>
        /// Shows or hides the delete sprites on every tile. toggleDel makes repeated calls with the
        /// same value do nothing, so the sprites are never added twice.
        /// </summary>
        public void toggleDeleteMode(bool delOn){
            if(delOn){
                if(!toggleDel){
                    foreach(Tile t in tiles){
                        t.AddDeleteSprite(gameNode);
                    }
                    toggleDel = true;
                }
            } else {
                if(toggleDel){
                    foreach(Tile t in tiles){
                        t.HideDeleteSprite(gameNode);
                    }
                    toggleDel = false;
                }
            }
        }

        /// <summary>
        /// Opens the selection panel with the level's stock and current usage, but only during
        /// setup and with a loaded arrow texture. While it is open, processInput routes input to
        /// it.
        /// </summary>
        public void triggerArrowSelect(){
            if(setupPhase && arrowTex != null){
                SoundManager.PlaySound("sound.tap");
                asp = new ArrowSelectPanel(popupNode,lvl,usedArrows);
            }
        }

        /// <summary>
        /// Returns the first tile whose collision bounds contain the point, or null when the point
        /// lies outside every tile, for example on the HUD.
        /// </summary>
        public Tile getTileFromPos(float x, float y){
            foreach(Tile t in tiles){
                if(Common.Contains(t.getCollisionBounds(),new Vector2(x,y))){
                    return t;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns to setup. It clears minions, result popups, counters and the turn state, and
        /// resets every tile. A hard reset also removes every player-placed arrow and restores the
        /// full stock. A soft reset keeps the arrows and resets them in place. playMusic restarts
        /// the setup music.
        /// </summary>
        public void resetPuzzle(bool hardReset, bool playMusic){
            if(playMusic){
                SoundManager.StopLoopedMusic();
                SoundManager.PlayMusic("music.puzzle.setup",true);
            }

            // Minion sprites are detached before the list is cleared, since nothing else refers to
            // them afterwards.
            foreach(Minion s in minions){
                if(hasReflections){
                    s.removeReflection(gameNode);
                }
                if(hasShadows){
                    s.removeShadow(gameNode);
                }
                s.removeSprite(gameNode);
            }
            foreach(Sprite s in popupSprites){
                popupNode.RemoveChild(s,false);
            }
            foreach(Sprite s in specialFadeSprites){
                popupNode.RemoveChild(s,false);
            }

            // Counters and flags return to their values from construction. The totals stay as
            // counted by LoadPuzzle.
            setupPhase = true;
            ts.reset();
            minions.Clear();
            popupSprites.Clear();
            specialFadeSprites.Clear();
            fadeResultTimer = 0.0f;
            this.penguinsFailed = 0;
            this.penguinsCleared = 0;
            this.fishPicked = 0;
            failed = false;
            this.completeState = DmPack.LEVEL_UNLOCKED;

            // Only player arrows are removed. Each arrow clears its own tile through getParent(),
            // so level objects on other tiles stay.
            if(hardReset){
                foreach(Arrow a in createdArrows){
                    a.removeSprite();
                    a.getParent().setObj(null);
                }
                createdArrows.Clear();
                for(int i = 0; i< usedArrows.Length; i++){
                    usedArrows[i]=0;
                }
                arrowCount.Text = ""+(lvl.getArrowTypes()[selArrow]-usedArrows[selArrow]);
            } else {
                // A soft reset calls reset() on each placed arrow and leaves it on its tile and in
                // createdArrows.
                foreach(TileObj a in createdArrows){
                    a.reset();
                }
            }

            // Same two-digit shift and grey-icon rule as elsewhere, applied to the selected type's
            // remaining stock.
            if(lvl.getArrowTypes()[selArrow]-usedArrows[selArrow] > 9){
                arrowCount.X = 904;
            } else {
                arrowCount.X = 912;
            }

            int arrowsLeft = lvl.getArrowTypes()[selArrow]-usedArrows[selArrow];
            arrowCount.Text = ""+arrowsLeft;
            if(arrowsLeft==0){
                hudCurArrow.Color.G = 0.1f;
                hudCurArrow.Color.B = 0.1f;
                hudCurArrow.Color.A = 0.7f;
            } else {
                hudCurArrow.Color.G = 1f;
                hudCurArrow.Color.B = 1f;
                hudCurArrow.Color.A = 1f;
            }

            // Tiles reset after the arrows, so any tile state changed during play is restored for
            // the next run.
            foreach(Tile t in tiles){
                t.reset();
            }

            // Brings the setup buttons back. Nothing changes if they are already shown.
            showButtons(true);

            textCane.Text = ""+fishPicked+" / "+totalFish;
            textPen.Text = ""+penguinsCleared+ " / "+totalPenguins;
        }

        /// <summary>
        /// Passes the gesture to the open panel. PANEL_NULL means nothing was chosen yet, and
        /// PANEL_CLOSE closes the panel without a change. Any other value is taken as the new arrow
        /// type index.
        /// </summary>
        public void processArrowSelectInput(Gesture gesture){
            asp.NotifyInput(gesture);
            if(asp.getSelection() != ArrowSelectPanel.PANEL_NULL){
                if(asp.getSelection() == ArrowSelectPanel.PANEL_CLOSE){
                    asp.removeSprites(popupNode);
                    asp = null;
                } else {
                    // The selection is used directly as selArrow, so the panel's values must match
                    // the Arrow type indices.
                    selArrow = asp.getSelection();
                    arrowTex = Common.getGreyTextureForArrowType(selArrow);

                    // The old icon is removed and a new one built from the new grey texture, at
                    // the same spot.
                    gameNode.RemoveChild(hudCurArrow,true);
                    hudCurArrow = null;
                    hudCurArrow = new Sprite(arrowTex);
                    hudCurArrow.CenterSprite();
                    hudCurArrow.X = arrowSelectPos.X-5;
                    hudCurArrow.Y = arrowSelectPos.Y-10;
                    gameNode.AddChild(hudCurArrow);

                    asp.removeSprites(popupNode);
                    asp = null;

                    if(lvl.getArrowTypes()[selArrow]-usedArrows[selArrow] > 9){
                        arrowCount.X = 904;
                    } else {
                        arrowCount.X = 912;
                    }
                    int arrowsLeft = lvl.getArrowTypes()[selArrow]-usedArrows[selArrow];
                    if(arrowTex!=null){
                        if(arrowsLeft==0){
                            hudCurArrow.Color.G = 0.1f;
                            hudCurArrow.Color.B = 0.1f;
                            hudCurArrow.Color.A = 0.7f;
                        } else {
                            hudCurArrow.Color.G = 1f;
                            hudCurArrow.Color.B = 1f;
                            hudCurArrow.Color.A = 1f;
                        }
                    }
                    arrowCount.Text = ""+arrowsLeft;
                }
            }
        }

        /// <summary>
        /// Back handling: returns true when it consumed the press, by closing the panel or by
        /// stopping play through a soft reset with music. Returns false during setup with no panel
        /// open, leaving the press to the caller.
        /// </summary>
        internal bool handleBack(){
            if(this.asp != null){
                this.asp.removeSprites(popupNode);
                asp = null;
                return true;
            } else if(!setupPhase){
                resetPuzzle(false,true);
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Hit test of the gesture's current position against the start/stop rectangle.
        /// </summary>
        public bool isPlayStopClicked(Gesture gesture){
            return Common.Contains(this.startTouchStopPos,gesture.Position);
        }

        public bool isArrowSelectClicked(Gesture gesture){
            return Common.Contains(this.arrowSelTouchPos,gesture.Position);
        }

        public bool isArrowSelectOpen(){
            return this.asp != null;
        }

        /// <summary>
        /// True when the tile under the gesture's start position has the given grid coordinates. If
        /// several tiles contain the point, the last one checked is used.
        /// </summary>
        public bool isClickedAtGrid(Gesture gesture, float gridX, float gridY){
            Tile clickTile = null;
            foreach(Tile t in tiles){
                if(Common.Contains(t.getCollisionBounds(),new Vector2(gesture.StartPosition.X,gesture.StartPosition.Y))){
                    clickTile = t;
                }
            }

            if(clickTile!=null){
                if(gridX == clickTile.getGridX() && gridY == clickTile.getGridY()){
                    return true;
                }
            }
            return false;
        }

        public List<Minion> getMinions(){
            return this.minions;
        }

        /// <summary>
        /// Linear search by grid coordinates. Returns null when no tile matches.
        /// </summary>
        public Tile getTileAtGrid(int x, int y){
            foreach(Tile t in tiles){
                if(t.getGridX() == x && t.getGridY() == y){
                    return t;
                }
            }
            return null;
        }

        /// <summary>
        /// Tap placement: on an empty tile it builds an upward-facing arrow of the selected type,
        /// records it as player-placed and takes one from the stock. On a tile holding an unfixed
        /// arrow it rotates that arrow once. Other objects are left alone.
        /// </summary>
        public void createArrowAtTile(Tile startT){
            if(startT.getObj() == null){
                int direc = Common.UP;

                // This local shadows the preview field. The preview field is cleared below, but
                // its sprite is not removed here.
                Arrow tmpArrow = null;

                if(selArrow == Arrow.ARROW_BASIC){
                    tmpArrow = new BasicArrow(gameNode,startT,direc);
                } else if(selArrow == Arrow.ARROW_ROTATE){
                    tmpArrow = new RotateArrow(gameNode,startT,direc);
                } else if(selArrow == Arrow.ARROW_FLIP){
                    tmpArrow = new FlipArrow(gameNode,startT,direc);
                } else if(selArrow == Arrow.ARROW_MELT){
                    tmpArrow = new MeltArrow(gameNode,startT,direc);
                } else if(selArrow == Arrow.ARROW_TRAMPETTE){
                    tmpArrow = new CircusTrampette(gameNode,startT,direc);
                }

                if(tmpArrow != null){
                    createdArrows.Add(tmpArrow);
                    startT.setObj(tmpArrow);

                    // Placing takes one from the stock. For example, stock 3 with 1 used shows 1
                    // before the placement and 2 after... rather, 2 left before and 1 left after,
                    // which greys the icon only when the count reaches 0.
                    usedArrows[selArrow]++;
                    this.tmpArrow = null;

                    if(lvl.getArrowTypes()[selArrow]-usedArrows[selArrow] > 9){
                        arrowCount.X = 904;
                    } else {
                        arrowCount.X = 912;
                    }
                    int arrowsLeft = lvl.getArrowTypes()[selArrow]-usedArrows[selArrow];
                    if(arrowTex!=null){
                        if(arrowsLeft==0){
                            hudCurArrow.Color.G = 0.1f;
                            hudCurArrow.Color.B = 0.1f;
                            hudCurArrow.Color.A = 0.7f;
                        } else {
                            hudCurArrow.Color.G = 1f;
                            hudCurArrow.Color.B = 1f;
                            hudCurArrow.Color.A = 1f;
                        }
                    }
                    arrowCount.Text = ""+arrowsLeft;
                }
            } else {
                // startT was already dereferenced above, so the null check here never changes the
                // outcome.
                if(startT!=null && startT.getObj() != null && startT.getObj().getType() == TileObj.ARROW){
                    Arrow ac = (Arrow)startT.getObj();
                    if(!ac.isFixed()){
                        ac.rotateOnce();
                    }
                }
            }
        }

        /// <summary>
        /// Drag placement: buckets the angle like the drag preview, places the selected arrow only
        /// on an empty tile, plays the tap sound, and removes the preview sprite once the real
        /// arrow exists. An occupied tile is left unchanged.
        /// </summary>
        public void createArrowAtTile(Tile t, double angle){
            if(t.getObj() == null){
                int direc = Common.UP;
                if(angle>45 && angle<=135) direc = Common.RIGHT;
                if(angle>135 && angle<=225) direc = Common.DOWN;
                if(angle>225 && angle<=315) direc = Common.LEFT;

                Arrow tmpArrow = null;

                if(selArrow == Arrow.ARROW_BASIC){
                    tmpArrow = new BasicArrow(gameNode,t,direc);
                } else if(selArrow == Arrow.ARROW_ROTATE){
                    tmpArrow = new RotateArrow(gameNode,t,direc);
                } else if(selArrow == Arrow.ARROW_FLIP){
                    tmpArrow = new FlipArrow(gameNode,t,direc);
                } else if(selArrow == Arrow.ARROW_MELT){
                    tmpArrow = new MeltArrow(gameNode,t,direc);
                } else if(selArrow == Arrow.ARROW_TRAMPETTE){
                    tmpArrow = new CircusTrampette(gameNode,t,direc);
                }

                if(tmpArrow != null){
                    SoundManager.PlaySound("sound.tap");
                    createdArrows.Add(tmpArrow);
                    t.setObj(tmpArrow);

                    usedArrows[selArrow]++;
                    // The preview is only discarded after the real arrow is in place. If no arrow
                    // type matched, the preview stays.
                    if(this.tmpArrow!=null){
                        this.tmpArrow.removeSprite();
                        this.tmpArrow = null;
                    }

                    if(lvl.getArrowTypes()[selArrow]-usedArrows[selArrow] > 9){
                        arrowCount.X = 904;
                    } else {
                        arrowCount.X = 912;
                    }
                    int arrowsLeft = lvl.getArrowTypes()[selArrow]-usedArrows[selArrow];
                    if(arrowTex!=null){
                        if(arrowsLeft==0){
                            hudCurArrow.Color.G = 0.1f;
                            hudCurArrow.Color.B = 0.1f;
                            hudCurArrow.Color.A = 0.7f;
                        } else {
                            hudCurArrow.Color.G = 1f;
                            hudCurArrow.Color.B = 1f;
                            hudCurArrow.Color.A = 1f;
                        }
                    }
                    arrowCount.Text = ""+arrowsLeft;
                }
            }
        }

        /// <summary>
        /// From setup, starts the simulation with the non-looping play intro, which Update later
        /// replaces with the looping play track, and shows the play layout. During play, it
        /// performs a soft reset that keeps the placed arrows.
        /// </summary>
        public void triggerStartStop(){
            if(setupPhase){
                SoundManager.StopLoopedMusic();
                SoundManager.PlayMusic("music.puzzle.play.initial",false);
                setupPhase = false;

                showButtons(false);
            } else {
                resetPuzzle(false,true);
            }
        }

        /// <summary>
        /// Dims the delete and reset buttons to alpha 0.3, or restores them to 1. Only those two
        /// buttons are affected.
        /// </summary>
        public void greyButtons(bool applyGray){
            float sh = 1f;
            if(applyGray){
                sh = 0.3f;
            }
            buttonDestroy.Color.A = sh;
            buttonReset.Color.A = sh;
        }
    }
}
