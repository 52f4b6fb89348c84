/*
 * Checks the menus by running touch scripts from main menu to puzzle set-up. Each test first
 * clears the save or writes one with Save. The tests mostly read the order of scenes through
 * Scenes; dumps show sprite position, size and alpha, and updateText lines show labels. Where a
 * test needs it, it reads the save the game wrote back. Tap positions are those of the buttons and
 * nodes on each screen.
 */
using System.Linq;
using Xunit;

namespace PenguinParty.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Two seconds take the game from LoadingState to MenuState.
        /// </summary>
        const string Start = "wait 2\n";
        // main menu
        const string Play = "tap 120 294\nwait 1\n";
        const string Tutorials = "tap 120 364\nwait 1\n";
        const string Options = "tap 120 434\nwait 1\n";
        const string Extras = "tap 120 504\nwait 1\n";
        const string Info = "tap 270 504\nwait 1\n";
        // theme select; the world map's Back is at the same place
        const string Birthday = "tap 180 324\nwait 1\n";
        const string Circus = "tap 480 324\nwait 1\n";
        const string Club = "tap 780 324\nwait 1\n";
        const string Back = "tap 870 70\nwait 1\n";
        // intro: a tap goes to the next page
        const string Skip = "tap 480 272\nwait 2.5\n";
        // world map
        const string Movie = "tap 80 80\nwait 1\n";
        /// <summary>
        /// Node centres: Node1 at (141,259) is the NodeGreen sprite drawn at 116,234 with size
        /// 50x50, plus half its size.
        /// </summary>
        const string Node1 = "tap 141 259\nwait 1\n";
        const string Node2 = "tap 279 348\nwait 1\n";
        const string Node3 = "tap 417 207\nwait 1\n";
        const string Node4 = "tap 605 274\nwait 1\n";
        // level select
        const string Level1 = "tap 100 144\nwait 2\n";
        const string Level2 = "tap 250 144\nwait 2\n";
        const string SelectBack = "tap 850 444\nwait 1\n";
        // puzzle set-up
        const string Menu = "tap 860 64\nwait 2\n";
        const string Dump = "dump\n";

        // The scenes shown, by class name, in order.
        static string Scenes(string output)
        {
            // "scene: RalveBex.Framework.UI.MenuLoadingState" becomes "MenuLoadingState", and the
            // names are joined with spaces in order.
            return string.Join(" ", output.Split('\n').Where(l => l.StartsWith("scene: "))
                .Select(l => l.Substring(l.LastIndexOf('.') + 1).Trim()));
        }

        // Birthday with its worlds locked as given and worlds 1 and 2 in the given level states; intros seen.
        static void Save(string locks, string world1, string world2)
        {
            // Birthday has five worlds: the given states for worlds 1 and 2, then "1,0,0" and two
            // "1,1,1". Circus has only its first world unlocked.
            Game.WriteSave("Version:1", "EnableMusic:True", "EnableSfx:True", "Extra{", "}",
                "{", "WorldID:0", "LockInfo:" + locks, "Node:" + world1, "Node:" + world2,
                "Node:1,0,0", "Node:1,1,1", "Node:1,1,1", "PlayedIntro:True", "}",
                "{", "WorldID:1", "LockInfo:False,True,True,True", "Node:1,1,1", "Node:1,1,1", "Node:1,1,1",
                "Node:1,1,1", "PlayedIntro:True", "}");
        }

        [Fact]
        public void MainMenuOpensItsScreensAndTheCredits()
        {
            Game.NewSave();
            // Info opens the credits, the first Play only closes them, and the second Play opens
            // theme select.
            string output = Game.Run(Start + Info + Dump + Play + Dump + Play);

            // The credits are first dumped opaque; the later dump shows them at alpha 0.
            int open = output.IndexOf("creditsBack.png 0,0 960x544 A=1");
            Assert.True(open > 0, output);
            Assert.Contains("creditsBack.png 0,0 960x544 A=0", output.Substring(open));
            // the tap that closed the credits did not press Play under them
            Assert.Equal("LoadingState MenuState ThemeSelectState", Scenes(output));

            // Each screen gets its own run from a fresh start.
            Assert.EndsWith(" TutorialsState", Scenes(Game.Run(Start + Tutorials)));
            Assert.EndsWith(" OptionsState", Scenes(Game.Run(Start + Options)));
            Assert.EndsWith(" ExtrasState", Scenes(Game.Run(Start + Extras)));
        }

        [Fact]
        public void ThemeSelectShowsThePercentagesAndOpensEachPack()
        {
            Save("False,False,True,True,True", "3,3,3", "2,1,0");
            string output = Game.Run(Start + Play + Back + Play + Club);

            // 8 of the 33 levels unlocked, 4 passed, 3 with a trophy
            Assert.Contains("updateText : Puzzles Unlocked: 24%", output);
            // 8/33 is 24.2%, 4/33 is 12.1% and 3/33 is 9.1%, each printed as a whole number.
            Assert.Contains("updateText : Puzzles Completed: 12%", output);
            Assert.Contains("updateText : Puzzles Cleared: 9%", output);
            Assert.Equal("LoadingState MenuState ThemeSelectState MenuState ThemeSelectState ClubWorldState", Scenes(output));

            output = Game.Run(Start + Play + Birthday + Dump + Back + Circus + Dump);
            Assert.Equal("LoadingState MenuState ThemeSelectState WorldState ThemeSelectState WorldState", Scenes(output));
            Assert.Contains("Splash/worldBG2.png 0,0 960x544", output);
            Assert.Contains("Circus/circusBG.png 0,0 960x544", output);
        }

        [Fact]
        public void IntroShowsOnAPacksFirstVisitOnly()
        {
            Game.NewSave();
            // Three Skips page through the intro and reach the world map.
            string output = Game.Run(Start + Play + Birthday + Dump + Skip + Skip + Skip);

            Assert.Contains("PartyIntro1.png 0,0 960x544 A=1", output);
            Assert.Equal("LoadingState MenuState ThemeSelectState IntroScreen WorldState", Scenes(output));
            string save = Game.ReadSave();
            Assert.Contains("PlayedIntro:True\n}\n{\nWorldID:1\n", save);
            // "PlayedIntro" appears once in the save, only in the Birthday block.
            Assert.Single(save.Split("PlayedIntro").Skip(1));

            output = Game.Run(Start + Play + Birthday + Back + Circus + Dump);
            // On the second run, Birthday opens its map directly while Circus shows its intro.
            Assert.Equal("LoadingState MenuState ThemeSelectState WorldState ThemeSelectState IntroScreen", Scenes(output));
            Assert.Contains("CircusIntro1.png 0,0 960x544 A=1", output);
        }

        [Fact]
        public void WorldMapDrawsNodesFromTheSaveAndOpensTheAvailableOnes()
        {
            // The asserted colours match the states: "3,3,3" is green, "2,3,2" amber, "1,0,0" red,
            // and the two locked worlds grey.
            Save("False,False,False,True,True", "3,3,3", "2,3,2");
            // Node4 is locked and Node3 is open; a dump follows.
            string output = Game.Run(Start + Play + Birthday + Dump + Node4 + Node3 + Dump);

            Assert.Contains("NodeGreen.png 116,234 50x50", output);
            Assert.Contains("NodeAmber.png 254,323 50x50", output);
            Assert.Contains("NodeRed.png 392,182 50x50", output);
            Assert.Contains("NodeGrey.png 580,249 50x50", output);
            Assert.Contains("NodeGrey.png 762,181 50x50", output);
            // the locked node 4 did nothing; node 3 opened its own levels (1,0,0)
            Assert.EndsWith("ThemeSelectState WorldState SelectState", Scenes(output));
            // For "1,0,0", level 1 shows unplayed and level 3 (the tile starting at x = 340) is
            // locked.
            Assert.Contains("LevelUnplayed.png 40,84", output);
            Assert.Contains("lockedEntry.png 340,84", output);

            // Circus Node1, back to the map and theme select, then Birthday and the Movie button
            // replay the intro.
            output = Game.Run(Start + Play + Circus + Node1 + Dump + SelectBack + Back + Birthday + Movie);
            Assert.Equal("LoadingState MenuState ThemeSelectState WorldState SelectState WorldState ThemeSelectState WorldState IntroScreen", Scenes(output));
            Assert.Contains("Circus/LevelUnplayed.png 340,84", output);
        }

        [Fact]
        public void LevelSelectShowsEachLevelsStateAndLoadsTheUnlockedOnes()
        {
            // World 1 "3,2,1" is expected to show trophy, candy and unplayed. World 2 "1,0,0"
            // opens only level 1.
            Save("False,False,True,True,True", "3,2,1", "1,0,0");
            string output = Game.Run(Start + Play + Birthday + Node1 + Dump + SelectBack + Node2 + Dump + Level2 + Level1);

            Assert.Contains("LevelTrophy.png 40,84 120x120", output);
            Assert.Contains("LevelCandy.png 190,84 120x120", output);
            Assert.Contains("LevelUnplayed.png 340,84 120x120", output);
            // The New badge is centred on level 3's tile: 375+25 = 400 and 129+15 = 144.
            Assert.Contains("New.png 375,129 50x30", output);
            Assert.Contains("lockedEntry.png 190,84 120x120", output);
            // the locked level 2-2 did nothing; 2-1 was loaded
            Assert.Equal("LoadingState MenuState ThemeSelectState WorldState SelectState WorldState SelectState PuzzleLoadingState PuzzleState", Scenes(output));
            Assert.Contains("updateText : 2-1: Rock Steady", output);
        }

        [Fact]
        public void MenuInAPuzzleSetUpReturnsToTheLevelSelect()
        {
            Save("False,False,True,True,True", "3,3,3", "2,1,0");
            // Menu in the puzzle set-up goes through MenuLoadingState back to the level select,
            // which is dumped there.
            string output = Game.Run(Start + Play + Birthday + Node2 + Level1 + Menu + Dump + SelectBack + Node2);

            Assert.EndsWith("SelectState PuzzleLoadingState PuzzleState MenuLoadingState SelectState WorldState SelectState", Scenes(output));
            // World 2 is "2,1,0", so its first tile shows candy once back in the level select.
            Assert.Contains("LevelCandy.png 40,84 120x120", output.Substring(output.IndexOf("scene: RalveBex.Framework.UI.MenuLoadingState")));
        }
    }
}
