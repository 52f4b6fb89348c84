/*
 * Implements a penguin spawner with a configured count and facing. The one-argument constructor
 * leaves the count at 1 and facing at 0. Outside setup, each update in which the turn is over
 * counts spawnTimer down. When the timer reaches 0, it creates a Penguin, adds it to the pool
 * given by setPool and the node, and sets the timer to 2. After the first penguin, later ones
 * therefore appear on every second such update. reset restores the count and zeroes the timer.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;
using RalveBex.Framework;
using PenguinPanic;

using RalveBex.Game.Puzzle.Creatures;

namespace RalveBex.Game.Puzzle.Objects
{
	public class Spawner : TileObj
	{ 
        public const int TILE_OFFX = 3;
        public const int TILE_OFFY = 3;

        private bool addedSp = false;
        private Node node;
        private List<Minion> minionPool = null;

        public String texture;
        private Vector2 pos;
        private Vector2 numPos;
        private int minionsToSpawn = 1;
        private int minionsLeft = 1;
        /// <summary>
        /// A starting value of 1 lets the first penguin appear on the first turn-over update.
        /// </summary>
        private int spawnTimer = 1;

        private int facingDir;
        private float angle;

        public Spawner (Tile parent) : base(SPAWNER, parent)
		{
            texture = "Tiles.Objs.Spawner";

            pos = new Vector2(parentTile.getPos().X + TILE_OFFX, parentTile.getPos().Y + TILE_OFFY);
            numPos = new Vector2(parentTile.getPos().X + 23, parentTile.getPos().Y + 20);
		}

        public Spawner (Tile parent, int numToSpawn, int facingDir) : this (parent)
        {
            this.minionsToSpawn = numToSpawn;
            this.minionsLeft = numToSpawn;
            this.facingDir = facingDir;
            // The angle is computed here, but GenerateSprite shows the facing by picking a frame.
            angle = (float)Common.toRadians(facingDir * 90);
        }

        public void setPool(List<Minion> pool, Node node)
        {
            this.node = node;
            minionPool = pool;
        }

        public override void processPotentialMove(int dir, Minion m) { }

		public override void Update(float dt, bool isSetupPhase)
		{
            if (!isSetupPhase
                && minionsLeft > 0)
            {
                if (MainGame.TurnState.isTurnOver())
                {
                    // For 3 penguins the timer goes 1→0 (spawn, then set to 2), 2→1, 1→0 (spawn),
                    // 2→1, 1→0 (spawn), after which minionsLeft is 0 and spawning stops.
                    spawnTimer--;

                    if (spawnTimer <= 0)
                    {
                        Penguin p = new Penguin(parentTile, facingDir);
                        p.addSprite(node);
                        minionPool.Add(p);
                        spawnTimer = 2;

                        minionsLeft--;
                    }
                }
            }
		}

        public override void GenerateSprite(Node node)
        {
            // The spawner texture has 4 frames, and facingDir selects the one that points the same
            // way.
            var spawnTile = new SpriteT(texture, 4, 1);
            spawnTile.X = pos.X;
            spawnTile.Y = pos.Y;
            spawnTile.setTile(facingDir, 0);
            node.AddChild(spawnTile);

            // A number badge is added only for counts of 2 and 3. Any other count shows no number.
            PenguinPanic.Sprite n;
            if (minionsToSpawn == 2)
            {
                n = new PenguinPanic.Sprite("HUD.2");
                n.X = numPos.X;
                n.Y = numPos.Y;
                node.AddChild(n);
            }
            if (minionsToSpawn == 3)
            {
                n = new PenguinPanic.Sprite("HUD.3");
                n.X = numPos.X;
                n.Y = numPos.Y;
                node.AddChild(n);
            }
        }

        public override void Draw()
        {
            if (minionsToSpawn == 2)
            {
            }
        }

        internal override bool isBlocking(int moveType, int minionType)
        {
            // The spawner tile blocks every move type and minion type.
            return true;
        }

        internal override void reset()
        {
            minionsLeft = minionsToSpawn;
            // Zeroing the timer makes the first spawn after reset happen on the first turn-over
            // update, like the initial value of 1 does.
            spawnTimer = 0;
        }

        /// <summary>
        /// Returns the configured total, not the number of penguins left to spawn.
        /// </summary>
        internal int getSpawnCount()
        {
            return this.minionsToSpawn;
        }
	}
}
