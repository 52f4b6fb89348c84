/*
 * Implements a spawner for a single shark. During setup it shows a preview shark frame. The first
 * update outside setup creates one Shark on the parent tile, adds its sprite to the stored node
 * and puts it in the minion pool, so setPool must be called before play starts. reset clears
 * spawned so the next run spawns a new shark.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;

using PenguinPanic;
using RalveBex.Game.Puzzle.Creatures;

namespace RalveBex.Game.Puzzle.Objects
{
    public class SharkSpawner : TileObj
    {
        private bool addedSp = false;
        private Node node;
        private List<Minion> minionPool = null;
        private Vector2 pos;
        private SpriteT refSpriteT;
        private bool spawned = false;

        private int facingDir;

        public SharkSpawner(Tile parent, int facingDir) : base(SHARKSPAWNER, parent)
        {
            this.facingDir = facingDir;
            // The two half-tile terms cancel, so pos is the tile's top-left corner.
            pos = new Vector2(parentTile.getPos().X + (Tile.TILE_WIDTH / 2) - (Tile.TILE_WIDTH / 2), parentTile.getPos().Y);

            refSpriteT = new SpriteT("Minions.Shark.SwimAnim", 8, 1);
            refSpriteT.X = pos.X + Shark.REG_OFFSETX;
            refSpriteT.Y = pos.Y + (Tile.TILE_HEIGHT) - 67;
            // The swim strip has 8 frames, and the preview uses frame facingDir * 2, so facing 3
            // shows frame 6.
            refSpriteT.setTile(facingDir * 2, 0);
        }

        public void setPool(List<Minion> pool, Node node)
        {
            this.node = node;
            minionPool = pool;
        }

        public override void processPotentialMove(int dir, Minion m) { }

        public override void Update(float dt, bool isSetupPhase)
        {
            // The spawned flag limits this to one shark per run, however many updates follow.
            if (!isSetupPhase
                && !spawned)
            {
                Shark s = new Shark(parentTile, facingDir);
                s.addSprite(node);
                minionPool.Add(s);
                spawned = true;
            }

            // The preview is visible only during setup and hidden once play starts.
            if (isSetupPhase)
            {
                refSpriteT.Color.A = 1f;
            }
            else
            {
                refSpriteT.Color.A = 0f;
            }
        }

        public override void Draw()
        {
            if (!spawned)
            {
            }
        }

        public override void removeAboveRefSprites(Node node)
        {
            if (addedSp)
            {
                node.RemoveChild(refSpriteT, false);
                addedSp = false;
            }
        }

        public override void addAboveRefSprites(Node node)
        {
            if (!addedSp)
            {
                node.AddChild(refSpriteT);
                addedSp = true;
            }
        }

        public override void GenerateSprite(Node node)
        {
        }

        internal override bool isBlocking(int moveType, int minionType)
        {
            return false;
        }

        internal override void reset()
        {
            spawned = false;
        }
    }
}
