/*
 * Holds one puzzle's parsed arrow allowances and chooses which tutorial, if any, should be shown
 * for it. The constructor turns the raw arrows string into arrowTypes, an array indexed by arrow
 * type that holds how many of that type the level allows. getTutorialCandidate walks the tutorial
 * list from LevelGenerator three times in priority order: level-specific tutorials first, then
 * arrow-type tutorials, then scenario and object tutorials. It skips any tutorial already
 * completed or belonging to another pack. The object checks scan the raw level string cell by cell
 * through levelContainsId and rowContainsId.
 */
using System;
using RalveBex.Game.Puzzle.Levels;
using System.Collections.Generic;
using RalveBex.Game.DataModel;
using RalveBex.Game.Puzzle.Objects;

namespace RalveBex.Game.Puzzle
{
	public class Level
	{
		/// <summary>
		/// The index is the arrow type and the value is the allowed count; zero means that type is
		/// absent.
		/// </summary>
		private int[] arrowTypes;
		private int themeId;
		private RawLevel rawLvl;
		
		public Level (int theme, RawLevel rawLvl)
		{
			themeId = theme;
			this.rawLvl = rawLvl;
						
			// Reads up to three "type=count" pairs separated by commas. Pair 0 goes to db, pair 1
			// to lr and pair 2 to gr, and any further pairs are ignored. A part that fails
			// TryParse leaves 0.
			string[] arrowsInfo = rawLvl.arrows.Split(new char[]{','});
			int db = -1;
			int lr = -1;
			int gr = -1;
			int dbMax = -1;
			int lrMax = -1;
			int grMax = -1;
			
			for (int i =0; i <arrowsInfo.Length; i++) {
				string s = arrowsInfo[i];
				string[] arrowInfo = s.Split(new char[]{'='});
				
				int k = 0;
				int v = 0;
				int.TryParse(arrowInfo[0], out k);
				int.TryParse(arrowInfo[1], out v);
				
				switch(i) {
				case 0:
					db = k;
					dbMax = v;
					break;
				case 1:
					lr = k;
					lrMax = v;
					break;
				case 2:
					gr = k;
					grMax = v;
					break;
				}
			}
			
			// The array length is the chosen type index plus one. gr or lr is chosen only when it
			// is strictly above both others; otherwise db is used. For "0=2,1=0,2=3", gr = 2 wins,
			// so the array has length 3 and ends as [2,0,3].
			int max = 0;
			
			//find the space to best allocate arrow info
			if(gr > 0 && gr > lr && gr > db)
			{
				max = gr;
			}
			else if(lr > 0 && lr > gr && lr > db)
			{
				max = lr;
			}
			else if(db >= 0)
			{
				max = db;
			}
			max++;
			arrowTypes = new int[max];
			//place arrow allocations
			if(dbMax > 0)
			{
				// Only types with a positive count are recorded, so a zero-count pair leaves its
				// slot at 0.
				arrowTypes[db] = dbMax;
			}
			if(lrMax > 0)
			{
				arrowTypes[lr] = lrMax;
			}
			if(grMax > 0)
			{
				arrowTypes[gr] = grMax;
			}
		}
		
		/// <summary>
		/// Returns the first tutorial that applies, or null. Every pass applies the same filter.
		/// Pack tutorials (pack &gt;= 0) are skipped in 100 mode, when they belong to another pack,
		/// or when "PackhasTutorial"+id is in completedTuts. Global tutorials are skipped when
		/// "hasTutorial"+id is in completedTuts.
		/// </summary>
		public RawTutorial getTutorialCandidate(List<String> completedTuts)
		{

			RawTutorial[] tutorials = LevelGenerator.getTutorials();
			foreach (RawTutorial s in tutorials) {
				if (s.pack >= 0) {
					if (MainGame.Is100Mode)
						continue;
					if (s.pack != MainGame.getCurPack ())
						continue;
					//if checked off already
					if (completedTuts.Contains("PackhasTutorial"+s.tutorialId))
						continue;
				} else {
					if(completedTuts.Contains("hasTutorial"+s.tutorialId)) {
						continue;
					}
				}
				// In pass 1, a "Level" trigger is returned when its LevelId matches this set and
				// puzzle; saved player attributes are not checked here.
				if(s.triggerType.Equals("Level")) {
					if(levelMatchesTutorial(s))
						return s;
				}
			}
			tutorials = LevelGenerator.getTutorials();
			foreach (RawTutorial s in tutorials) {
				if (s.pack >= 0) {
					if (MainGame.Is100Mode)
						continue;
					if (s.pack != MainGame.getCurPack ())
						continue;
					//if checked off already
					if (completedTuts.Contains("PackhasTutorial"+s.tutorialId))
						continue;
				} else {
					if(completedTuts.Contains("hasTutorial"+s.tutorialId)) {
						continue;
					}
				}
				// In pass 2, triggerId is an arrow type index. The tutorial applies when that type
				// has a positive allowance and the saved "hasTutorial"+id attribute is missing or
				// false. That attribute is read from the current pack for pack tutorials and from
				// the player otherwise.
				if(s.triggerType.Equals("Arrow")) {
					int index = int.Parse(s.triggerId);
					if(arrowTypes.Length > index) { //checks if arrow of type trigger was defined in lvl data
						if(arrowTypes[index] > 0) {
							if (s.pack >= 0) {
								if(DmPlayer.instance.getPack(MainGame.getCurPack()).getAttr("hasTutorial"+s.tutorialId) == null ||!bool.Parse(DmPlayer.instance.getPack(MainGame.getCurPack()).getAttr("hasTutorial"+s.tutorialId))) {
									return s;
								}
							} else {
								if(DmPlayer.instance.getAttr ("hasTutorial"+s.tutorialId) == null ||!bool.Parse(DmPlayer.instance.getAttr ("hasTutorial"+s.tutorialId))) {
									return s;
								}
							}
						}
					}
				}
			}
			tutorials = LevelGenerator.getTutorials();
			foreach (RawTutorial s in tutorials) {
				if (s.pack >= 0) {
					if (MainGame.Is100Mode)
						continue;
					if (s.pack != MainGame.getCurPack ())
						continue;
					//if checked off already
					if (completedTuts.Contains("PackhasTutorial"+s.tutorialId))
						continue;
				} else {
					if(completedTuts.Contains("hasTutorial"+s.tutorialId)) {
						continue;
					}
				}
				// In pass 3, "MultiArrow" needs more than one arrow type. "MultiIgloo" needs a
				// cell whose text after its first character starts with ".1.2" or ".1.3". Any
				// other id must appear in the scenarios string.
				if(s.triggerType.Equals("Scenario")) {
					if(s.triggerId.Equals("MultiArrow") && getArrowTypeCount() > 1) {
						if (s.pack >= 0) {
							if(DmPlayer.instance.getPack(MainGame.getCurPack()).getAttr("hasTutorial"+s.tutorialId) == null||!bool.Parse(DmPlayer.instance.getPack(MainGame.getCurPack()).getAttr("hasTutorial"+s.tutorialId))) {
								return s;
							}
						} else {
							if(DmPlayer.instance.getAttr ("hasTutorial"+s.tutorialId) == null||!bool.Parse(DmPlayer.instance.getAttr ("hasTutorial"+s.tutorialId))) {
								return s;
							}
						}
					}
					else if(s.triggerId.Equals("MultiIgloo") && (levelContainsId(".1.2", true) || levelContainsId(".1.3", true))) {
						if (s.pack >= 0) {
							if(DmPlayer.instance.getPack(MainGame.getCurPack()).getAttr("hasTutorial"+s.tutorialId) == null||!bool.Parse(DmPlayer.instance.getPack(MainGame.getCurPack()).getAttr("hasTutorial"+s.tutorialId))) {
								return s;
							}
						} else {
							if(DmPlayer.instance.getAttr ("hasTutorial"+s.tutorialId) == null||!bool.Parse(DmPlayer.instance.getAttr ("hasTutorial"+s.tutorialId))) {
								return s;
							}
						}
					}
					else if(rawLvl.scenarios.Contains(s.triggerId)) {
						if (s.pack >= 0) {
							if(DmPlayer.instance.getPack(MainGame.getCurPack()).getAttr("hasTutorial"+s.tutorialId) == null||!bool.Parse(DmPlayer.instance.getPack(MainGame.getCurPack()).getAttr("hasTutorial"+s.tutorialId))) {
								return s;
							}
						} else {
							if(DmPlayer.instance.getAttr ("hasTutorial"+s.tutorialId) == null||!bool.Parse(DmPlayer.instance.getAttr ("hasTutorial"+s.tutorialId))) {
								return s;
							}
						}
					}
				}
				// Object triggers are checked in the same pass, after scenarios. A leading "*" is
				// dropped and turns on ignoreTerrain, so "*.3" becomes ".3" and matches a cell
				// such as "0.3".
				bool ignoreTerrain = false;
				string id = s.triggerId;
				if(s.triggerType.Equals("Object")) {
					if(s.triggerId.StartsWith("*")) {
						ignoreTerrain = true;
						id = s.triggerId.Substring(1);
					}
					if(levelContainsId(id, ignoreTerrain)) {
						if (s.pack >= 0) {
							if(DmPlayer.instance.getPack(MainGame.getCurPack()).getAttr("hasTutorial"+s.tutorialId) == null||!bool.Parse(DmPlayer.instance.getPack(MainGame.getCurPack()).getAttr("hasTutorial"+s.tutorialId))) {
								return s;
							}
						} else {
							if(DmPlayer.instance.getAttr ("hasTutorial"+s.tutorialId) == null||!bool.Parse(DmPlayer.instance.getAttr ("hasTutorial"+s.tutorialId))) {
								return s;
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Counts the arrow types that have a positive allowance.
		/// </summary>
		private int getArrowTypeCount()
		{
			int total = 0;
			for(int i = 0; i < arrowTypes.Length; i++) {
				if(arrowTypes[i] > 0) {
					total++;
				}
			}
			return total;
		}
		
		/*
		 * Parses dm lvl data to then find an id
		 * @param id - the number or name we are looking for, can contain NUM.NUM as well. e.g 1 or Goal or 3.7
		 * @param ignoreTerrain - whether terrain is ignored. true iff something else in a tile other than land or water is checked
		 */
		private bool levelContainsId(string id, bool ignoreTerrain) {
			// Rows are separated by ";" and cells by ","; returns true on the first cell that
			// matches.
			string[] rows = rawLvl.rawLevelString.Split(new char[]{';'});
			foreach(string row in rows) {
				if(rowContainsId(row, id, ignoreTerrain)) {
					return true;
				}
			}
			return false;
		}
		
		private bool rowContainsId(string row, string id, bool ignoreTerrain) {
			string[] rows = row.Split(new char[]{','});
			foreach(string r in rows) {
				if(ignoreTerrain) {
					// With ignoreTerrain, only the first character is dropped before the prefix
					// test. Without it, the whole cell is tested, so id "1" also matches "12".
					if(r.Length > 0 && r.Substring(1).StartsWith(id)) {
						return true;
					}
				}
				else{
					if(r.StartsWith(id)) {
						return true;
					}
				} 
			}
			
			return false;
		}

		/*
		 * Checks if the Tutorial t shares the same ids as this level
		 */
		private bool levelMatchesTutorial (RawTutorial t)
		{
			// Both values stay -1 unless tutorialData holds a "LevelId=set,puzzle" entry among its
			// ";"-separated pairs. "LevelId=2,5" matches setNum 2 and puzzleNum 5. Entries without
			// exactly two ids are ignored.
			int set = -1;
			int puzzle = -1;
			if(t.tutorialData.Contains("LevelId")) {
				string[] tData = t.tutorialData.Split(new char[]{';'});
				foreach(string s in tData) {
					string[] subEl = s.Split(new char[]{'='});
					if(subEl.Length == 2) {
						if(subEl[0].Equals("LevelId")) {
							string[] ids = subEl[1].Split(new char[]{','});
							if(ids.Length == 2) {
								set = int.Parse(ids[0]);
								puzzle = int.Parse(ids[1]);
							}
						}
					}
				}
			}
			if(set == rawLvl.setNum && puzzle == rawLvl.puzzleNum)
				return true;
			return false;
		}

		public string getLevelName(){
			return rawLvl.puzzleName;
		}
		public int[] getArrowTypes() {
			return arrowTypes;
		}
		
		internal int GetThemeId ()
		{
			return themeId;
		}

		/// <summary>
		/// The level id is puzzleNum and the world id is setNum, both taken from the raw data.
		/// </summary>
		internal int GetLevelId ()
		{
			return rawLvl.puzzleNum;
		}

		internal int GetWorldId ()
		{
			return rawLvl.setNum;
		}
	}
}
