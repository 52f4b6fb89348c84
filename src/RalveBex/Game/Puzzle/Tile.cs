/*
 * One square of the puzzle grid. It holds a fixed screen position, whether the square is plain or
 * water, the optional TileObj standing on it, links to its four neighbours, and the sprites it
 * draws. setNeighbour also picks the water frame for water tiles, so all four links should be set
 * before GenerateObjectSprite uses that frame and checks the diagonal tiles for inner corners.
 * Most drawing, update and move calls are passed on to the TileObj, while isEmpty and
 * processPotentialMove also look at minions from PuzzleState. Filling a tile with ice makes it
 * report as a base tile until reset.
 */
using System.Collections.Generic;

using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.Core.Graphics;

using PenguinPanic;
using RalveBex.Framework;
using RalveBex.Game.Puzzle.Objects;
using RalveBex.Game.Puzzle.Objects.Arrows;
using RalveBex.Game.Puzzle.Creatures;

//CLASS RESPONSIBILITIES
    //knows where it is on the field/screen (both fixed for the duration)
    //knows the type of tile it is (T_BASE / T_WATER)

namespace RalveBex.Game.Puzzle
{
    public class Tile
    {
        public const int TILE_T_BASE = 0;
        public const int TILE_T_WATER = 2;

        private const int CORNER_TL = 0;
        private const int CORNER_TR = 1;
        private const int CORNER_BR = 2;
        private const int CORNER_BL = 3;

        /// <summary>
        /// Each tile is 79 by 79 pixels, and the grid starts 40 pixels in from the origin on both
        /// axes; TILE_GAP adds spacing per grid step.
        /// </summary>
        public const int TILE_WIDTH = 79;
        public const int TILE_HEIGHT = 79;
        public const int TILE_OFFX = 40;
        public const int TILE_OFFY = 40;
        public const int TILE_GAP = 0;

        private int type = 0;

        private Vector2 pos;
		
        /// <summary>
        /// The x offset of grid column 5, not counting TILE_OFFX: 5 × 79 = 395.
        /// </summary>
        public static int MIDGRID_X
        { 
            get { return(5*TILE_WIDTH + 5*TILE_GAP); }
        }

        private TileObj obj = null;
        bool overrideBlck = false;

        private int WATER_SRC_WIDTH = 0;
        private int WATER_SRC_HEIGHT = 0;
        /// <summary>
        /// Indexed by the CORNER_ constants and filled by checkCorners.
        /// </summary>
        bool[] isCorner;
        /// <summary>
        /// Column and row in the water sheet, chosen by setNeighbour.
        /// </summary>
        Vector2 waterSrc;

        string tileTex;

        bool hasIce = false;

        Tile neighbour_Up;
        Tile neighbour_Down;
        Tile neighbour_Left;
        Tile neighbour_Right;

        int gridX;
        int gridY;

        private Sprite baseSprite = null;
        private Sprite deleteSprite = null;
        List<SpriteT> cornerWaterSp;
        private SpriteT waterSprite = null;

        /// <summary>
        /// Track whether the delete border and the water sprites are attached, so adding and
        /// removing them stay paired.
        /// </summary>
        bool delAdded = false;
        bool waterAdded = false;

        /// <summary>
        /// In the new layout, gridPos (2,3) gives x = 40 + 2×79 = 198 and y = 40 + 3×79 = 277.
        /// oldStyle swaps the axes, giving (277, 198). gridX and gridY keep gridPos as given in
        /// both cases.
        /// </summary>
        public Tile(int type, Vector2 gridPos, bool oldStyle)
        {
			gridX = (int)gridPos.X;
			gridY = (int)gridPos.Y;
			
			if (oldStyle)
			{ 
				//For old style screens only! (old was rotated 90)
		        pos = new Vector2((int)(TILE_OFFX + gridPos.Y*TILE_WIDTH + (gridPos.Y*TILE_GAP)),
		                     (int)(TILE_OFFY + gridPos.X*TILE_HEIGHT + (gridPos.X*TILE_GAP)));
			}
			else
			{
				//For New style screens only
		        pos = new Vector2((int)(TILE_OFFX + gridPos.X*TILE_WIDTH + (gridPos.X*TILE_GAP)),
		                     (int)(TILE_OFFY + gridPos.Y*TILE_HEIGHT + (gridPos.Y*TILE_GAP)));
			}

			cornerWaterSp = new List<SpriteT>();
            isCorner = new bool[4];
            setType(type);
        }

        /// <summary>
        /// The base sprite is created and attached only once; later calls do nothing, even with
        /// another node.
        /// </summary>
        public void GenerateBaseSprite(Node node)
        {
            if (baseSprite == null)
            {
                baseSprite = new Sprite(tileTex);
                baseSprite.X = pos.X;
                baseSprite.Y = pos.Y;

                node.AddChild(baseSprite);
            }
        }

        public void processMapLoadComplete()
        {
            if (obj != null)
            {
                obj.processMapLoadComplete();
            }
        }

        /// <summary>
        /// Only arrows that are not fixed get the red border. The sprite is built once and reused
        /// on later calls.
        /// </summary>
        public void AddDeleteSprite(Node node)
        {
            if (obj != null && obj.getType() == TileObj.ARROW)
            {
                Arrow arr = (Arrow)obj;

                if (!arr.isFixed())
                {
                    if (deleteSprite == null)
                    {
                        deleteSprite = new Sprite("Tiles.RedBorder");
                        deleteSprite.X = pos.X;
                        deleteSprite.Y = pos.Y;
                    }
					
                    node.AddChild(deleteSprite);
                    delAdded = true;
                }
            }
        }

        public void HideDeleteSprite(Node node)
        {
            if (delAdded)
            {
                node.RemoveChild(deleteSprite, false);
                delAdded = false;
            }
        }

        public void GenerateReflection(Node node)
        {
            if (obj != null)
            {
                obj.GenerateReflection(node);
            }
        }

        public void GenerateShadow(Node node)
        {
        }
            
        /// <summary>
        /// Water tiles build the frame chosen by setNeighbour, plus one overlay per inner corner
        /// taken from column 4 with the corner index as the row. These sprites are not attached
        /// here; addAboveRefSprites attaches them.
        /// </summary>
        public void GenerateObjectSprite(Node node)
        {
            if (type == TILE_T_WATER)
            {
			    waterSprite = new SpriteT("Tiles.WaterTile", 5, 4);
                waterSprite.X = pos.X;
                waterSprite.Y = pos.Y;
				waterSprite.setTile((int)waterSrc.X, (int)waterSrc.Y);

                checkCorners();

                for (int i = 0; i < 4; i++)
                {
                    if (isCorner[i])
                    {
                        SpriteT sp = new SpriteT("Tiles.WaterTile", 5, 4);
                        sp.X = pos.X;
                        sp.Y = pos.Y;
                        sp.setTile(4, i);
                        cornerWaterSp.Add(sp);
                    }
                }
            }

            if (obj != null)
            {
                obj.GenerateSprite(node);
            }
        }

        public void removeAboveRefSprites(Node node)
        {
            if (waterSprite != null && waterAdded)
            {
                node.RemoveChild(waterSprite, false);

                foreach (SpriteT sp in cornerWaterSp)
                {
                    node.RemoveChild(sp, false);
                }

                waterAdded = false;
            }

            if (obj != null)
            {
                obj.removeAboveRefSprites(node);
            }
        }

        /// <summary>
        /// waterAdded keeps the water sprites from being attached twice, or removed when they are
        /// not attached.
        /// </summary>
        public void addAboveRefSprites(Node node)
        {
            if (waterSprite != null && !waterAdded)
            {
                node.AddChild(waterSprite);

                foreach (SpriteT sp in cornerWaterSp)
                {
                    node.AddChild(sp);
                }

                waterAdded = true;
            }

            if (obj != null)
            {
                obj.addAboveRefSprites(node);
            }
        }

        public void removeAboveWaterSprites(Node node)
        {
            if (obj != null)
            {
                obj.removeAboveWaterSprites(node);
            }
        }

        public void addAboveWaterSprites(Node node)
        {
            if (obj != null)
            {
                obj.addAboveWaterSprites(node);
            }
        }

        /// <summary>
        /// The 79 by 79 box at the tile's screen position set in the constructor.
        /// </summary>
        public Rectangle getCollisionBounds()
        {
            return new Rectangle(pos.X, pos.Y, TILE_WIDTH, TILE_HEIGHT);
        }

        public Vector2 getPos()
        {
            return pos;
        }

        /// <summary>
        /// Both types use the same base texture; water tiles draw their water through waterSprite.
        /// </summary>
        private void setType(int type)
        {
            this.type = type;

            switch (type)
            {
                case TILE_T_BASE:
                    tileTex = "Tiles.BaseTile";
                    break;
                case TILE_T_WATER:
                    tileTex = "Tiles.BaseTile";
                    WATER_SRC_WIDTH = ResourceManager.getTexture("Tiles.WaterTile").Width/4;
                    WATER_SRC_HEIGHT = ResourceManager.getTexture("Tiles.WaterTile").Height/4;
                    break;
            }
        }

        public void Update(float dt, bool isSetupPhase)
        {
            if (obj != null)
            {
                obj.Update(dt, isSetupPhase);
            }
        }

        public bool containsObj()
        {
            return obj != null;
        }

        public void setObj(TileObj obj)
        {
            this.obj = obj;
        }

        public TileObj getObj()
        {
            return obj;
        }

        internal Tile getTile(int direction)
        {
            switch (direction)
            {
                case Common.UP :
                    return neighbour_Up;
                case Common.DOWN :
                    return neighbour_Down;
                case Common.LEFT :
                    return neighbour_Left;
                case Common.RIGHT :
                    return neighbour_Right;
                default :
                    return null;
            }
        }

        /// <summary>
        /// After storing the link, a water tile recomputes waterSrc from all four links, so the
        /// last call decides the frame. Each axis starts at 1. A missing or non-water neighbour on
        /// the left gives 0, on the right gives 2, and on both sides gives 3; up and down choose
        /// the row the same way. For example, water to the left and right with land above and below
        /// gives (1, 3).
        /// </summary>
        internal void setNeighbour(int direction, Tile tile)
        {
            switch (direction)
            {
                case Common.UP :
                    this.neighbour_Up = tile;
                    break;
                case Common.DOWN :
                    this.neighbour_Down = tile;
                    break;
                case Common.LEFT :
                    this.neighbour_Left = tile;
                    break;
                case Common.RIGHT :
                    this.neighbour_Right = tile;
                    break;
            }

            if (type == Tile.TILE_T_WATER)
            {
                int x = 1;
                int y = 1;

                bool lCorner = false;
                bool uCorner = false;

                if (neighbour_Left == null || neighbour_Left.getTileType() != TILE_T_WATER)
                {
                    x--;
                    lCorner = true;
                }

                if (neighbour_Right == null || neighbour_Right.getTileType() != TILE_T_WATER)
                {
                    if (lCorner)
                        x = 3;
                    else
                        x++;
                }

                if (neighbour_Up == null || neighbour_Up.getTileType() != TILE_T_WATER)
                {
                    y--;
                    uCorner = true;
                }

                if (neighbour_Down == null || neighbour_Down.getTileType() != TILE_T_WATER)
                {
                    if (uCorner)
                        y = 3;
                    else
                        y++;
                }

                waterSrc = new Vector2(x, y);
            }
        }

        /// <summary>
        /// A corner is set when both adjacent sides are water and the diagonal tile between them
        /// exists and is not water; a missing diagonal tile never sets a corner. For example, water
        /// to the left and above with land up-left sets CORNER_TL.
        /// </summary>
        internal void checkCorners()
        {
            if (this.neighbour_Left != null && neighbour_Left.getTileType() == Tile.TILE_T_WATER && this.neighbour_Up != null && neighbour_Up.getTileType() == Tile.TILE_T_WATER
                && neighbour_Up.getTile(Common.LEFT) != null && neighbour_Up.getTile(Common.LEFT).getTileType() != Tile.TILE_T_WATER)
            {
                isCorner[CORNER_TL] = true;
            }
            else
                isCorner[CORNER_TL] = false;

            if (this.neighbour_Right != null && neighbour_Right.getTileType() == Tile.TILE_T_WATER && this.neighbour_Up != null && neighbour_Up.getTileType() == Tile.TILE_T_WATER
                && neighbour_Up.getTile(Common.RIGHT) != null && neighbour_Up.getTile(Common.RIGHT).getTileType() != Tile.TILE_T_WATER)
            {
                isCorner[CORNER_TR] = true;
            }
            else
                isCorner[CORNER_TR] = false;

            if (this.neighbour_Left != null && neighbour_Left.getTileType() == Tile.TILE_T_WATER && this.neighbour_Down != null && neighbour_Down.getTileType() == Tile.TILE_T_WATER
                && neighbour_Down.getTile(Common.LEFT) != null && neighbour_Down.getTile(Common.LEFT).getTileType() != Tile.TILE_T_WATER)
            {
                isCorner[CORNER_BL] = true;
            }
            else
                isCorner[CORNER_BL] = false;

            if (this.neighbour_Right != null && neighbour_Right.getTileType() == Tile.TILE_T_WATER && this.neighbour_Down != null && neighbour_Down.getTileType() == Tile.TILE_T_WATER
                && neighbour_Down.getTile(Common.RIGHT) != null && neighbour_Down.getTile(Common.RIGHT).getTileType() != Tile.TILE_T_WATER)
            {
                isCorner[CORNER_BR] = true;
            }
            else
                isCorner[CORNER_BR] = false;
        }

        /// <summary>
        /// The move is offered first to the object on this tile, then to every minion that will end
        /// its turn on this tile.
        /// </summary>
        public void processPotentialMove(int dir, Minion m)
        {
            if (obj != null)
            {
                obj.processPotentialMove(dir, m);
            }

            List<Minion> mins = PuzzleState.Instance.getMinions();

            foreach(Minion min in mins)
            {
                if (min.getEndofTurnTile() == this)
                {
                    min.ProcessPotentialMove(dir, m);
                }
            }
        }

        /// <summary>
        /// Once fillIce is called, a water tile reports TILE_T_BASE to neighbours and movement
        /// checks until reset. The waterSrc and corners already computed are not redone.
        /// </summary>
        internal int getTileType()
        {
            if (hasIce)
                return TILE_T_BASE;
            else
                return type;
        }

        /// <summary>
        /// Clears the ice and resets the object; the water frame and the position stay as they are.
        /// </summary>
        internal void reset()
        {
            hasIce = false;

            if (obj != null)
                obj.reset();
        }

        internal int getGridX()
        {
            return gridX;
        }

        internal int getGridY()
        {
            return gridY;
        }

        /// <summary>
        /// overrideBlock(true) blocks every move type and minion type, whatever the object says.
        /// </summary>
        internal bool isBlocking(int moveType, int minionType)
        {
            if (overrideBlck || (obj != null && obj.isBlocking(moveType, minionType)))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// A tile counts as empty when it has no object that blocks walking for this minion type,
        /// no penguin on it unless ignorePenguins is set, and no ice cube that is neither crushed
        /// nor sunk. Other minion types do not count.
        /// </summary>
        public bool isEmpty(List<Minion> minions, bool ignorePenguins, int minionType)
        {
            if (obj != null && obj.isBlocking(Common.MOVE_WALK, minionType))
            {
                return false;
            }

            foreach (Minion m in minions)
            {
                if (m.GetTile() == this)
                {
                    if (m.GetMinionType() == Common.MINION_PENGUIN && !ignorePenguins)  //again, its not ideal to have penguins hardcoded
                        return false;

                    if (m.GetMinionType() == Common.MINION_ICECUBE && !((IceCubeGeneric)m).isCrushed() && !((IceCubeGeneric)m).isSunk())
                        return false;
                }
            }

            return true;
        }

        internal void overrideBlock(bool or)
        {
            this.overrideBlck = or;
        }

        internal void fillIce()
        {
            hasIce = true;
        }
    }
}
