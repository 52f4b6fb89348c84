using Sce.PlayStation.HighLevel.GameEngine2D;
using RalveBex.Game.Puzzle.Creatures;
namespace RalveBex.Game.Puzzle.Objects
{
	public abstract class TileObj
	{
		/// <summary>
		/// Type codes passed to the constructor and returned by getType. Keep each value distinct
		/// so getType can tell the kinds apart.
		/// </summary>
		public const int EMPTY = 0;
		public const int SPAWNER = 1;
		public const int ARROW = 2;
		public const int GOAL = 3;
		public const int PICKUP = 4;
		public const int ROCK = 5;
		public const int SHARKSPAWNER = 6;
		public const int ICECUBE = 7;
		public const int CIRCUS_CANNON = 8;
		public const int CIRCUS_TARGET = 9;
		public const int CIRCUS_GLOVE = 10;
		
		protected Tile parentTile; //This only references the parent tile in order to gain access to location.
		
		/// <summary>
		/// Set only by the constructor and never changed afterwards, so getType always returns the
		/// code the object was built with.
		/// </summary>
		private int type; //The type of the object to prevent collision issues
		
		/// <summary>
		/// The parent is stored without a null check, and getParent returns it as given.
		/// </summary>
		public TileObj(int type, Tile parent)
		{
			this.type = type;
			this.parentTile = parent;
		}
		
		public int getType(){ return type;	}
		public Tile getParent(){ return parentTile; }
		
		public abstract void processPotentialMove(int dir, Minion m);
		
		public abstract void Update(float dt, bool isSetupPhase);
		
		public abstract void Draw();

		/**
		 * Runs the generation routine available to be drawn on a basic layer in the tile
		 */
		public abstract void GenerateSprite(Node node);
		
		/**
		 * Applies a reflection to this entity with the makings of those sprite elements to the node
		 */
		public virtual void GenerateReflection(Node node) {

		}

		/**
		 * Removes the sprites above the reflection layer from the given node
		 */
		public virtual void removeAboveRefSprites(Node node) {

		}

		/**
		 * Adds the sprites above the reflection layer to the given node
		 */
		public virtual void addAboveRefSprites(Node node) {

		}

		/**
		 * Removes the sprites above the water from the given node
		 */
		public virtual void removeAboveWaterSprites(Node node) {

		}

		/**
		 * Adds the sprites above the water to the given node
		 */
		public virtual void addAboveWaterSprites(Node node) {

		}
		
		internal abstract bool isBlocking (int moveType, int minionType);
		internal abstract void reset ();

		public virtual void processMapLoadComplete() {//called after objects are loaded

		}
		
		/// <summary>
		/// This answers false even when the type is ARROW, unless a subclass overrides it.
		/// </summary>
		public virtual bool isArrow ()
		{
			return false;	
		}
	}
}
