/*
 * Shows a multi-page tutorial overlay over a puzzle level and moves through its pages as the
 * player performs the gesture each page asks for. The constructor reads the RawTutorial's id, page
 * count and per-page type list, plus a "key=value;" data string holding screen offsets and
 * button-greying pages. initSprites must run next to load one texture per page into a node.
 * NotifyInput then advances curPage, and processPage shows only the current page. Passing the last
 * page sets closed; saveToDataModel records that the tutorial was seen, and unloadAll removes the
 * sprites and disposes their textures.
 */
using System;
using PenguinPanic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using RalveBex.Framework.UI;
using RalveBex.Game.Puzzle.Levels;
using RalveBex.Game.Puzzle.Objects;
using RalveBex.Game.Puzzle.Objects.Arrows;
using RalveBex.Game.DataModel;
using System.Collections.Generic;

namespace RalveBex.Game.Puzzle
{
    public class Tutorial : GameObj
    {
        /// <summary>
        /// Trigger type names; within this class only TYPE_LEVEL is compared, in saveToDataModel.
        /// </summary>
        public const String TYPE_LEVEL = "Level";
        public const String TYPE_ARROW = "Arrow";
        public const String TYPE_SCENARIO = "Scenario";
        public const String TYPE_OBJECT = "Object";
        public const String TYPE_MULTI_ARROW = "MultiArrow";
        public const String TYPE_MULTI_IGLOO = "MultiIgloo";

        /// <summary>
        /// Page type codes, looked up per page by getTutorialType and dispatched on in NotifyInput.
        /// </summary>
        public const int TUT_TAP = 1;
        public const int TUT_PLAY = 2;
        public const int TUT_STOP = 3;
        public const int TUT_ARROW_1 = 4;
        public const int TUT_ARROW_2 = 5;
        public const int TUT_SHARK_1 = 6;
        public const int TUT_BALLOON_1 = 7;
        public const int TUT_ARROW_SEL_1 = 8;
        public const int TUT_ARROW_SEL_2 = 9;

        /// <summary>
        /// One-based page number; the pages and offset arrays are zero-based, so page n lives at
        /// index n - 1.
        /// </summary>
        int curPage = 1;
        int tutorialNo, totalPages;
        /// <summary>
        /// Keyed "Tutorial.&lt;id&gt;.&lt;page&gt;"; Add throws on a duplicate key, so calling
        /// initSprites twice on one instance throws.
        /// </summary>
        Dictionary<String, Texture2D> loadedTextures = new Dictionary<String, Texture2D>();
        Sprite[] pages;

        Vector2 tutorialPos = new Vector2(60f, 130f);
        int[] xOffsets, yOffsets;

        /// <summary>
        /// Built as "id,pages,types…", so the type for page p sits at index 1 + p. For "3,2,1,4",
        /// page 1 reads index 2 ("1") and page 2 reads index 3 ("4").
        /// </summary>
        string tutorialTypes;

        public Boolean closed = false;

        RawTutorial rawTutorial = null;
        string packMod = "";
        string dmName = "";

        string data = "";

        public Tutorial(RawTutorial t)
        {
            dmName = "hasTutorial" + t.tutorialId;
            // A non-empty packMod both prefixes the art file names and sends saveToDataModel to
            // the current pack's attributes instead of the player's.
            if (t.pack >= 0)
                packMod = "Pack" + MainGame.getCurPack();
            this.rawTutorial = t;
            tutorialNo = t.tutorialId;
            this.totalPages = t.tutorialPages;

            this.tutorialTypes = this.tutorialNo + "," + this.totalPages + "," + t.tutorialType;
            data = t.tutorialData;

            pages = new Sprite[totalPages];

            xOffsets = new int[totalPages];
            for (int i = 0; i < totalPages; i ++)
                xOffsets[i] = 0;

            yOffsets = new int[totalPages];
            for (int i = 0; i < totalPages; i ++)
                yOffsets[i] = 0;

            // XOffset is a comma list, one value per page. A shorter list leaves the remaining
            // pages at 0. A longer list overruns the array, and a non-numeric entry makes
            // int.Parse throw.
            if (getProperty("XOffset") != null)
            {
                string[] temp = getProperty("XOffset").Split(',');
                for (int i = 0; i < temp.Length; i++)
                    xOffsets[i] = int.Parse(temp[i]);
            }

            if (getProperty("YOffset") != null)
            {
                string[] temp = getProperty("YOffset").Split(',');
                for (int i = 0; i < temp.Length; i++)
                    yOffsets[i] = int.Parse(temp[i]);
            }
        }

        public void initSprites(PuzzleState ps, Node node)
        {
            for (int i = 1; i <= totalPages; i++)
            {
                // With packMod "Pack2", tutorial 3 and page 1, this loads
                // "/Application/Resources/Art/Tutorials/Pack2Tutorial3Overlay1.png".
                loadedTextures.Add("Tutorial." + tutorialNo + "." + i, new Texture2D("/Application/Resources/Art/Tutorials/" + packMod + "Tutorial" + tutorialNo + "Overlay" + i + ".png", false));
                pages[i - 1] = new Sprite(loadedTextures["Tutorial." + tutorialNo + "." + i]);
                pages[i - 1].CenterSprite();
                // Each page is centred on the screen, then shifted by its configured offset.
                pages[i - 1].X = AppMain.Width / 2 + xOffsets[i - 1];
                pages[i - 1].Y = AppMain.Height / 2 + yOffsets[i - 1];
                
                if (i != 1)
                    pages[i - 1].Color.A = 0;

                node.AddChild(pages[i - 1]);
            }

            // Runs once here so visibility and button greying match curPage before any input
            // arrives.
            processPage(ps);
        }

        public void unloadAll(Node node)
        {
            // Undoes initSprites page by page: it detaches each sprite from the node and disposes
            // the texture it used.
            for (int i = 1; i <= totalPages; i++)
            {
                node.RemoveChild(pages[i - 1], true);
                pages[i - 1] = null;
                loadedTextures["Tutorial." + tutorialNo + "." + i].Dispose();
            }
        }

        public void Update(float dt)
        {
            
        }

        /// <summary>
        /// Splits data on ';' and each part on '='. Parts without exactly one '=' are skipped, the
        /// first matching key wins, and null means the key is absent. For
        /// "XOffset=0,10;greyButtons=2", the key "greyButtons" returns "2".
        /// </summary>
        public String getProperty(String key)
        {
            String[] pairs = data.Split(';');
            foreach (String pair in pairs)
            {
                if (pair.Split('=').Length == 2)
                {
                    String tempKey = pair.Split('=')[0];
                    String tempVal = pair.Split('=')[1];

                    if (tempKey.Equals(key))
                        return tempVal;
                }
            }

            return null;
        }

        internal bool isClosed()
        {
            return closed;
        }

        public RawTutorial getRawTutorial()
        {
            return rawTutorial;
        }

        /// <summary>
        /// Defaults to 1 (TUT_TAP) when the page is past totalPages or has no entry. An entry that
        /// fails to parse leaves type at 0, because TryParse writes 0 on failure, and 0 matches no
        /// page type.
        /// </summary>
        public int getTutorialType(int page)
        {
            int type = 1;
            
            if (page <= totalPages && tutorialTypes.Split(',').Length > 1 + page)
                int.TryParse(tutorialTypes.Split(',')[1 + page], out type);
            
            return type;
        }

        public void NotifyInput(PuzzleState ps, Gesture gesture)
        {
            bool pagesUpdated = false;

            //if a drag occurs
            if (gesture.Type == Gesture.Drag)
            {
                // On a TUT_ARROW_2 page, a drag starting at grid (7,4) places an arrow aimed along
                // the drag.
                if (getTutorialType(curPage) == TUT_ARROW_2)
                {
                    if (ps.isClickedAtGrid(gesture, 7, 4))
                    {
                        Vector2 startPos = new Vector2(gesture.StartPosition.X, gesture.StartPosition.Y);
                        Vector2 endPos = new Vector2(gesture.Position.X, gesture.Position.Y);

                        // The start and end Y values are exchanged before the angle is computed,
                        // which flips the vertical axis relative to gesture coordinates.
                        float temp = startPos.Y;
                        startPos.Y = endPos.Y;
                        endPos.Y = temp;

                        Tile tile = ps.getTileAtGrid(7, 4);

                        double angle = Common.AngleBetweenInDegrees(startPos, endPos);
                        ps.createArrowAtTile(tile, angle);

                        // The page advances only if the arrow left on the tile points LEFT; a drag
                        // in any other direction places an arrow but keeps the page.
                        if (tile.getObj() != null && tile.getObj() is BasicArrow)
                        {
                            if (((BasicArrow)tile.getObj()).getDirection() == Common.LEFT)
                            {
                                curPage++;
                                pagesUpdated = true;
                            }
                        }
                    }
                }
            }

            //if a tap occurs
            //does not include any dragging
            if (gesture.Type == Gesture.Tap)
            {
                // The current page's type picks the branch. A tap that misses the required target
                // is swallowed without advancing.
                if (getTutorialType(curPage) == TUT_TAP)
                {
                    this.curPage++;
                    pagesUpdated = true;
                }
                else if (getTutorialType(curPage) == TUT_PLAY)
                {
                    // The tap is also forwarded to the level so that play actually starts, or
                    // stops on a TUT_STOP page.
                    if (ps.isPlayStopClicked(gesture))
                    {
                        ps.triggerStartStop();

                        this.curPage++;
                        pagesUpdated = true;
                    }
                }
                else if (getTutorialType(curPage) == TUT_STOP)
                {
                    if (ps.isPlayStopClicked(gesture))
                    {
                        ps.triggerStartStop();

                        this.curPage++;
                        pagesUpdated = true;
                    }
                }
                else if (getTutorialType(curPage) == TUT_ARROW_1)
                {
                    if (ps.isClickedAtGrid(gesture, 7, 1))
                    {
                        // The arrow goes on the tile under the tap's start position, which
                        // isClickedAtGrid has already matched to (7,4).
                        ps.createArrowAtTile(ps.getTileFromPos(gesture.StartPosition.X, gesture.StartPosition.Y));

                        this.curPage++;
                        pagesUpdated = true;
                    }
                }
                else if (getTutorialType(curPage) == TUT_ARROW_2)
                {
                    // Tapping (7,4) creates an arrow there. The LEFT check below runs on every
                    // tap, so a page whose tile already holds a left arrow advances on a tap
                    // anywhere.
                    if (ps.isClickedAtGrid(gesture, 7, 4))
                        ps.createArrowAtTile(ps.getTileFromPos(gesture.StartPosition.X, gesture.StartPosition.Y));

                    Tile tile = ps.getTileAtGrid(7, 4);

                    if (tile.getObj() != null && tile.getObj() is BasicArrow)
                    {
                        if (((BasicArrow)tile.getObj()).getDirection() == Common.LEFT)
                        {
                            curPage++;
                            pagesUpdated = true;
                        }
                    }
                }
                else if (getTutorialType(curPage) == TUT_SHARK_1)
                {
                    if (ps.isClickedAtGrid(gesture, 5, 4))
                    {
                        this.curPage++;
                        pagesUpdated = true;
                    }
                }
                else if (getTutorialType(curPage) == TUT_BALLOON_1)
                {
                    if (ps.isClickedAtGrid(gesture, 2, 5))
                    {
                        this.curPage++;
                        pagesUpdated = true;
                    }
                }
                else if (getTutorialType(curPage) == TUT_ARROW_SEL_1)
                {
                    if (ps.isArrowSelectClicked(gesture))
                    {
                        ps.triggerArrowSelect();

                        this.curPage++;
                        pagesUpdated = true;
                    }
                }
                else if (getTutorialType(curPage) == TUT_ARROW_SEL_2)
                {
                    // Every tap is handed to the arrow selector, and the page advances once the
                    // selector is no longer open.
                    ps.processArrowSelectInput(gesture);

                    if (!ps.isArrowSelectOpen())
                    {
                        this.curPage++;
                        pagesUpdated = true;
                    }
                }

                // Every tap is marked handled, whether or not the page advanced; drags are never
                // marked.
                gesture.Handled = true;
            }

            // Stepping past the last page clamps curPage and closes the tutorial. With 3 pages,
            // curPage 4 becomes 3 and closed becomes true.
            if (curPage > totalPages)
            {
                curPage = totalPages;
                closed = true;
            }

            if (pagesUpdated)
                processPage(ps);
        }

        /// <summary>
        /// Level-triggered tutorials are not recorded. Otherwise "hasTutorial&lt;id&gt;" is set to
        /// "True", the C# text form of true, on the player or on the current pack.
        /// </summary>
        public void saveToDataModel()
        {
            if (!dmName.Equals(""))
            {
                if (!rawTutorial.triggerType.Equals(Tutorial.TYPE_LEVEL))
                {
                    if (packMod.Equals(""))
                        DmPlayer.instance.addAttr(dmName, "" + true);
                    else
                        DmPlayer.instance.getPack(MainGame.getCurPack()).setAttr(dmName, "" + true);
                }
            }
        }

        /// <summary>
        /// Sets alpha 1 on the current page and 0 on all others. greyButtons lists the page numbers
        /// during which the level's buttons are greyed: "2,3" greys them on pages 2 and 3 and
        /// restores them elsewhere. With no greyButtons key, the buttons are never greyed.
        /// </summary>
        public void processPage(PuzzleState ps)
        {
            for (int i = 1; i <= totalPages; i++)
            {
                if (i != curPage)
                    pages[i - 1].Color.A = 0;
                else
                    pages[i - 1].Color.A = 1;
            }

            if (getProperty("greyButtons") != null)
            {
                String[] buttons = getProperty("greyButtons").Split(',');
                bool shouldGrey = false;

                foreach (String page in buttons)
                {
                    // A non-numeric entry in greyButtons makes int.Parse throw.
                    if (int.Parse(page) == curPage)
                        shouldGrey = true;
                }

                if (shouldGrey)
                    ps.greyButtons(true);
                else
                    ps.greyButtons(false);
            }
            else
                ps.greyButtons(false);
        }
    }
}
