/*
 * Loads level packs and tutorials from XML resources into static caches and builds the tile grid
 * for one puzzle. initAllRawLevels sizes the per-pack lists with DmPlayer.NUMPACKS empty slots,
 * which loadPack fills the first time each pack is requested; loadAllRawLevels does both steps.
 * loadLevel finds a puzzle in the current pack and wraps it in a Level. It then fills the Tile
 * array from the puzzle's cell string, links neighbours, and lets every tile finish setup. The
 * theme helpers report which visual layers a theme uses.
 */
using System;
using Sce.PlayStation.Core;
using RalveBex.Game.Puzzle.Objects;
using RalveBex.Game.DataModel;

namespace RalveBex.Game.Puzzle.Levels
{
	class LevelGenerator
	{
		/// <summary>
		/// Both lists are indexed by pack id; a null level slot means that pack is not loaded yet.
		/// </summary>
		static System.Collections.Generic.List<int> themeIds = null;
		static System.Collections.Generic.List<RawLevel[]> allRawLevels = null;
		static RawTutorial[] rawTutorials = null;

		public LevelGenerator ()
		{
		}

		public static bool themeSupportsReflection(int theme)
		{
			// Only the circus theme turns reflections off; every other theme, including unknown
			// ids, returns true.
			switch(theme) {
	    	case Framework.ResourceManager.THEME_DEFAULT:
				return true;
			case Framework.ResourceManager.THEME_CIRCUS:
				return false;
			}
			return true;
		}

		public static bool themeSupportsShadow(int theme)
		{
			// Shadows are the reverse: true only for the circus theme.
			switch(theme) {
			case Framework.ResourceManager.THEME_DEFAULT:
				return false;
			case Framework.ResourceManager.THEME_CIRCUS:
				return true;
			}
			return false;
		}
		
		private static void initAllRawLevels() {
			allRawLevels = new System.Collections.Generic.List<RawLevel[]>();
			themeIds = new System.Collections.Generic.List<int>();
			// The lists are filled with placeholders so loadPack can assign by index, which means
			// this must run before loadPack.
			for (int i = 0; i < DmPlayer.NUMPACKS; i++) {
				allRawLevels.Add (null);
				themeIds.Add (0);
			}
		}
		
		public static void loadAllRawLevels ()
		{

			if (allRawLevels == null) {
				initAllRawLevels();
			}

			
			for (int i = 0; i < DmPlayer.NUMPACKS; i++) {
				loadPack(i);
			}
		}

		public static RawLevel[] getLevels() {
			
			// Returns null if the current pack has not been loaded.
			return allRawLevels[MainGame.getCurPack()];
		}
		
		public static RawLevel[] getLevels(int packId) {
			
			return allRawLevels[packId];
		}

		public static RawTutorial[] getTutorials() {
			// Loads the tutorials on the first call and reuses the same array afterwards.
			if (rawTutorials == null) {
				loadTutorials();
			}
			return rawTutorials;
		}

		public static void loadPack(int packId){
			// Reads PuzzleSet<packId>.xml once per pack and records the pack's theme id alongside
			// its levels.
			if (allRawLevels[packId] == null) {
				System.IO.FileStream file;
				file = System.IO.File.OpenRead(@"/Application/Resources/DataModel/PuzzleSet"+packId+".xml");
				System.Xml.Serialization.XmlSerializer s;
				s = new System.Xml.Serialization.XmlSerializer(typeof(PenguinPanic.PenguinPartyLevelCollection));
				PenguinPanic.PenguinPartyLevelCollection c = (PenguinPanic.PenguinPartyLevelCollection)s.Deserialize(file);
				file.Close();
				themeIds[packId] = c.themeId;
				allRawLevels[packId] = c.RawLevel;
			}
		}
	
		/// <summary>
		/// Unlike getTutorials, this always rereads the file and replaces rawTutorials.
		/// </summary>
		public static void loadTutorials(){
			System.IO.FileStream file;
			file = System.IO.File.OpenRead(@"/Application/Resources/DataModel/Tutorials.xml");
			System.Xml.Serialization.XmlSerializer s;
			s = new System.Xml.Serialization.XmlSerializer(typeof(PenguinPanic.PenguinPartyTutorialCollection));
			PenguinPanic.PenguinPartyTutorialCollection c = (PenguinPanic.PenguinPartyTutorialCollection)s.Deserialize(file);
			file.Close();
			rawTutorials = c.Tutorial;
		}
		
		/// <summary>
		/// Counts the levels in the pack whose setNum equals worldNum.
		/// </summary>
		public static int getLevelCount(int packId, int worldNum){
			int count = 0;
			RawLevel[] levelsLocal = getLevels(packId);
			foreach (RawLevel lvl in levelsLocal) {
				if(lvl.setNum == worldNum)
					count++;
			}
			return count;
		}

		internal static Level loadLevel (int set, int startLvl, Tile[,] tiles)
		{
			Level level = null;
			string cLine = null;
			bool oldStyle = false;
			RawLevel[] levels = getLevels();
			// Scans every level without stopping, so the last level matching set and puzzle is the
			// one used. Its rows are joined into one comma list so the cells fill the grid in
			// order.
			foreach (RawLevel lvl in levels) {
				if(lvl.setNum == set && lvl.puzzleNum == startLvl) {
					if(lvl.properties.Contains("oldStyle=true")) {
						oldStyle = true;
					} else {
						oldStyle = false;
					}
					level = new Level(themeIds[MainGame.getCurPack()], lvl);
					
					cLine = lvl.rawLevelString.Replace(';', ',');
				}
			}
			string[] tiledItems = cLine.Split(new char[]{','});
			
			int x = 0;
			// Filling starts at the top row, y = ROW_SIZE-1, runs left to right and then moves one
			// row down; the loop stops after row 0.
			int y = TileRenderer.ROW_SIZE-1;
			
			foreach(string s in tiledItems) {
				
				string[] splitTile = s.Split(new char[]{'.'});
				int type = 0;
				// A cell whose first "." part is not an integer still uses up a grid position, but
				// leaves that slot untouched.
				if(int.TryParse(splitTile[0], out type)) {
					Tile t = new Tile(type,new Vector2(x,y), oldStyle);
					
					//Parse an object in if there is one
					if(splitTile.Length > 1) {
						parseObject(t, splitTile);
					}
					
					tiles[x,y] = t;
				}
				
				x++;
				if(x >= TileRenderer.COL_SIZE) {
					x = 0;
					y--;
				}
				if(y < 0) {
					break;
				}
			}
			
			//Set up Neighbours Of each Tile
			for(int j = 0; j < TileRenderer.ROW_SIZE; j++) {
				for(int i = 0; i < TileRenderer.COL_SIZE; i++) {
					if (i > 0) tiles[i,j].setNeighbour(Common.LEFT, tiles[i-1,j]);
					if (i < TileRenderer.COL_SIZE -1) tiles[i,j].setNeighbour(Common.RIGHT, tiles[i+1,j]);
					if (j > 0) tiles[i,j].setNeighbour(Common.DOWN, tiles[i,j-1]);
					if (j < TileRenderer.ROW_SIZE -1) tiles[i,j].setNeighbour(Common.UP, tiles[i,j+1]);
				}
			}

			//After all tiles are loaded, allow tiles who have non-neighbour dependent sprites to be set up using these peices (such as reliance on direciton sprites)
			for(int j = 0; j < TileRenderer.ROW_SIZE; j++) {
				for(int i = 0; i < TileRenderer.COL_SIZE; i++) {
					tiles[i,j].processMapLoadComplete();
				}
			}
			return level;
		}

		/// <summary>
		/// splitTile is the cell split on ".": tile type, then object type, then optional
		/// parameters. An object type that is not an integer or not in the switch adds nothing.
		/// </summary>
		private static void parseObject(Tile t, string[] splitTile) {
			int objType = 0;
			if(int.TryParse(splitTile[1], out objType)) { 
				switch(objType) {
				case TileObj.SPAWNER:
					int maxShark = 1;
					int maxFish = 0;
					if(splitTile.Length == 4) {
						int.TryParse(splitTile[2], out maxShark);
						int.TryParse(splitTile[3], out maxFish);
					}
					t.setObj(new Spawner(t, maxShark, maxFish));
					break;
				case TileObj.SHARKSPAWNER:
					int speed = 0;
					// Objects with one parameter read part 2 only when there are exactly three
					// parts; otherwise the value stays 0.
					if(splitTile.Length == 3) {
						int.TryParse(splitTile[2], out speed);
					}
					t.setObj(new SharkSpawner(t, speed));
					break;
				case TileObj.GOAL:
					t.setObj(new Goal(t));
					break;
				case TileObj.PICKUP:
					t.setObj(new Pickup(t));
					break;
				case TileObj.ROCK:
					t.setObj(new Rock(t));
					break;
				case TileObj.ICECUBE:
					// The same object code produces a BallSpawner in the circus theme and an
					// IceSpawner in any other theme.
					if (MainGame.getThemeResourceId() == Framework.ResourceManager.THEME_CIRCUS) {
						t.setObj(new BallSpawner(t));
					} else {
						t.setObj(new IceSpawner(t));
					}
					break;
				case TileObj.CIRCUS_CANNON:
					int penDir = 0;
					if(splitTile.Length == 3) {
						int.TryParse(splitTile[2], out penDir);
					}
					t.setObj(new Cannon(t, penDir));
					break;
				case TileObj.CIRCUS_TARGET:
					t.setObj(new Target(t));
					break;
				case TileObj.CIRCUS_GLOVE:
					int pushGloveDir = 0;
					if(splitTile.Length == 3) {
						int.TryParse(splitTile[2], out pushGloveDir);
					}
					t.setObj(new Glove(t, pushGloveDir));
					break;
				}
			}
		}
	}
}
