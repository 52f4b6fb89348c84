/*
 * Marks a tile as a cannon landing spot: the cannon's map-load walk stops at the first tile whose
 * object has this type. It draws one static sprite at the tile's corner, never blocks movement and
 * has no per-turn behaviour.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;

using PenguinPanic;
using RalveBex.Game.Puzzle;
using RalveBex.Game.Puzzle.Creatures;
using RalveBex.Framework;

namespace RalveBex.Game.Puzzle.Objects
{
    public class Target : TileObj
    {
        string texture;
        Vector2 pos;

        public Target(Tile parent) : base(CIRCUS_TARGET, parent) 
        {
            texture = "Tiles.Objs.Target";
            pos = new Vector2(parentTile.getPos().X, parentTile.getPos().Y);
        }
		
	    public override void processPotentialMove(int dir, Minion m){}
		
		public override void Update(float dt, bool isSetupPhase){}
		
        public override void GenerateSprite(Node node)
        {
            Sprite sprite = new Sprite(texture);
            sprite.X = pos.X;
            sprite.Y = pos.Y;
            node.AddChild(sprite);
        }
		
		public override void Draw(){}
		
		internal override bool isBlocking(int moveType, int minionType)
        {
            return false;
        }
        
        internal override void reset() {}
    }
}
