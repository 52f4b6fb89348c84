/*
 * Defines the shared base for arrow tiles, which turn minions that step on them. The constructor
 * fixes a direction of 0 to 3 quarter turns and the tile centre. Subclasses set the texture
 * fields, then call createSprite to attach a sprite to the given node. When a minion arrives,
 * processMinionMove asks it to walk in the arrow's direction. If the minion accepts, the arrow
 * aims it at the neighbouring tile and calls NotifyUse, where each subclass reacts to being used.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using RalveBex.Framework;
using PenguinPanic;

using RalveBex.Game.Puzzle.Creatures;

namespace RalveBex.Game.Puzzle.Objects.Arrows
{
	public abstract class Arrow : TileObj
	{
        public const int ARROW_CANNON = -8;
        public const int ARROW_CIRCUS_GLOVE = -10;
        public const int ARROW_BASIC = 0;
        public const int ARROW_ROTATE = 1;
        public const int ARROW_FLIP = 2;
        public const int ARROW_MELT = 3;
        public const int ARROW_TRAMPETTE = 4;

        protected String textureName;
        protected Node node;
        protected SpriteT sprite;
        protected int xTiles;
        protected Vector2 origin;
        protected Vector2 pos;
        protected float angle;
        protected int dir;

        private int arrowType;

        protected bool arrowActive;

		public Arrow (Node node, Tile parent, int dir, int arrowType) : base(ARROW, parent)
		{
            this.node = node;
            this.dir = dir;
            // The angle is dir quarter turns in radians, so dir 3 gives 3π/2.
            angle = (float)(dir * (Math.PI / 2));
            this.arrowType = arrowType;

            arrowActive = true;
            xTiles = 1;
            textureName = "Arrows.Basic";
            origin = new Vector2(Tile.TILE_WIDTH / 2, Tile.TILE_HEIGHT / 2);
            // Tile origin plus half a tile puts pos at the tile centre, which matches the
            // CenterSprite call in createSprite.
            pos = new Vector2(parentTile.getPos().X + origin.X, parentTile.getPos().Y + origin.Y);
		}

        public Arrow(Scene scene, Tile parent, int dir) : this(scene, parent, dir, ARROW_BASIC)
        { }

        protected virtual void createSprite()
        {
            // xTiles is the number of frames laid side by side in the texture: 1 for the base
            // arrow, 2 for the flip arrow.
            sprite = new SpriteT(textureName, xTiles, 1);
            sprite.CenterSprite();
            sprite.X = pos.X;
            sprite.Y = pos.Y;
            // The sprite is turned by the negated angle, so every later change to angle must also
            // write sprite.Angle.
            sprite.Angle = -angle;
            node.AddChild(sprite);
        }

        public virtual void removeSprite()
        {
            node.RemoveChild(sprite, true);
        }

        public override void GenerateSprite(Node node)
        {
        }

        public override void Draw()
        {
        }

        public virtual void DrawTemp()
        {
        }

        public int getDirection()
        {
            return this.dir;
        }

        internal bool isArrowActive()
        {
            return this.arrowActive;
        }

        public override bool isArrow()
        {
            return true;
        }

        internal override bool isBlocking(int moveType, int minionType)
        {
            return false;
        }

        internal int getArrowType()
        {
            return arrowType;
        }

        internal virtual bool isFixed ()
        {
            return false;
        }

        /// <summary>
        /// Needs createSprite to have run first, because it writes sprite.Angle. Direction 3 steps
        /// to 4 and wraps to 0.
        /// </summary>
        internal virtual void rotateOnce()
        {
            dir++;
            if (dir > 3)
            {
                dir = 0;
            }
            angle = (float)(dir * (Math.PI / 2));
            sprite.Angle = -angle;
        }

        public virtual void processMinionMove (Minion min)
        {
            // The destination is set and NotifyUse fires only when setMoveType accepts the walk,
            // so a refused move leaves the arrow unchanged.
            if (min.setMoveType(Common.MOVE_WALK, getDirection(), 0))
            {
                min.setDestTile(parentTile.getTile(getDirection()));
                NotifyUse();
            }
        }

        protected abstract void NotifyUse();
    }
}
