using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace PenguinParty.Tests
{
    public class TutorialTests
    {
        const string Start = "tap 860 464\n"; // Start and Stop share the place
        const string ArrowSelect = "tap 865 354\n";
        const string PanelFirst = "tap 420 272\n", PanelSecond = "tap 540 272\n";
        const string Dump = "wait 0.2\ndump\n";
        const string Node = "Node:1,1,1";

        // Every world open, the intros seen.
        static void OpenSave()
        {
            Game.WriteSave("Version:1", "EnableMusic:True", "EnableSfx:True", "Extra{", "}",
                "{", "WorldID:0", "LockInfo:False,False,False,False,False", Node, Node, Node, Node, Node, "PlayedIntro:True", "}",
                "{", "WorldID:1", "LockInfo:False,False,False,False", Node, Node, Node, Node, "PlayedIntro:True", "}",
                "{", "WorldID:2", "LockInfo:False,False", Node, Node, "PlayedIntro:True", "}");
        }

        // From the main menu into level L of world W of the Birthday pack.
        static string Level(int world, int level)
        {
            string[] nodes = { "141 259", "279 348", "417 207", "605 274", "787 206" };
            return "wait 2\ntap 120 294\nwait 1\ntap 180 324\nwait 3\ntap " + nodes[world - 1] + "\nwait 2\ntap "
                + (100 + 150 * (level - 1)) + " 144\nwait 3\n" + Dump;
        }

        // The tutorial page shown in each puzzle dump, "-" for none.
        static string Pages(string output)
        {
            List<string> pages = new List<string>();
            foreach (string dump in Regex.Split(output, "\nPuzzleState\n").Skip(1))
            {
                Match page = Regex.Match(dump, @"(\w+Overlay\d)\.png \S+ \S+ A=1");
                pages.Add(page.Success ? page.Groups[1].Value : "-");
            }
            return string.Join(" ", pages);
        }

        [Fact]
        public void LevelTutorialPagesMoveOnAtStartStopAndTheBalloonAndAreNotSaved()
        {
            OpenSave();
            const string Elsewhere = "tap 400 300\n";
            string output = Game.Run(Level(1, 2) + Elsewhere + Dump + Start + Elsewhere + Dump + Start + Elsewhere + Dump
                + "tap 238 69\n" + Dump + "tap 554 69\ntap 554 69\ntap 554 69\n" + Start + "wait 10\n");

            Assert.Equal("Pack0Tutorial1Overlay1 Pack0Tutorial1Overlay1 Pack0Tutorial1Overlay2 Pack0Tutorial1Overlay3 -",
                Pages(output));
            Assert.Contains("play: /Application/Resources/Sound/Music/jingleDone.mp3", output);
            Assert.DoesNotContain("hasTutorial", Game.ReadSave());
        }

        [Fact]
        public void ArrowPagesWantTheirCellAndALeftArrowThenStart()
        {
            OpenSave();
            string output = Game.Run(Level(1, 3) + "tap 633 306\n" + Dump + "tap 633 385\n" + Dump
                + "tap 633 148\ntap 633 148\ntap 633 148\n" + Dump + "tap 633 148\n" + Dump + Start + Dump + "wait 10\n");

            Assert.Equal("Pack0Tutorial2Overlay1 Pack0Tutorial2Overlay1 Pack0Tutorial2Overlay2 Pack0Tutorial2Overlay2 "
                + "Pack0Tutorial2Overlay3 -", Pages(output));
            Assert.Contains("play: /Application/Resources/Sound/Music/jingleDone.mp3", output);
        }

        [Fact]
        public void SharkTutorialIsSavedInItsPackOnceTheLevelIsPassed()
        {
            string solve = "tap 317 148\ntap 317 148\ntap 317 148\ntap 317 306\ntap 317 306\n" + Start + "wait 10\n";
            OpenSave();
            string failed = Game.Run(Level(2, 3) + "tap 400 300\n" + Dump + "tap 475 148\n" + Dump + Start + "wait 4\n");
            Assert.Equal("Pack0Tutorial3Overlay1 Pack0Tutorial3Overlay1 -", Pages(failed));
            Assert.Contains("jingleFail.mp3", failed);

            string passed = Game.Run(Level(2, 3) + "tap 475 148\n" + solve);
            Assert.Equal("Pack0Tutorial3Overlay1", Pages(passed));
            Assert.Contains("PlayedIntro:True\nhasTutorial3:True\n}", Game.ReadSave().Replace("\r", ""));
        }

        [Fact]
        public void ArrowSelectTutorialIsSavedForAllPacksAndNotShownAgain()
        {
            OpenSave();
            string output = Game.Run(Level(4, 3) + "tap 400 300\n" + Dump + "tap 400 300\n" + Dump
                + ArrowSelect + Dump + "tap 100 100\n" + PanelSecond + Dump
                + ArrowSelect + PanelFirst + "tap 396 227\n" + Start + "wait 10\n");
            Assert.Equal("Tutorial4Overlay1 Tutorial4Overlay2 Tutorial4Overlay2 Tutorial4Overlay3 -", Pages(output));
            Assert.Contains("greyMeltArrow.png 825,329", output);
            Assert.Contains("jingleDone.mp3", output);
            Assert.StartsWith("Version:1\nEnableMusic:True\nEnableSfx:True\nhasTutorial4:True\n", Game.ReadSave().Replace("\r", ""));

            Assert.Equal("-", Pages(Game.Run(Level(4, 3))));
        }

        [Fact]
        public void TutorialsScreenTurnsItsPagesWithForwardAndBackReturnsToTheMenu()
        {
            const string Forward = "tap 870 474\n";
            Game.NewSave();
            string output = Game.Run("wait 2\ntap 120 364\nwait 1\ndump\n" + Forward + "dump\n" + Forward + Forward + Forward
                + "dump\ntap 870 70\nwait 1\n");

            // the help page, then the three pages of the global tutorial 4 (from the menu the current pack is 1), again
            string[] dumps = output.Split("\nTutorialsState\n");
            Assert.Contains("HelpTutorial1.png 80,47 800x450 A=1", dumps[1]);
            Assert.Contains("Tutorial4Overlay1.png 0,0 960x544 A=1", dumps[2]);
            Assert.Contains("HelpTutorial1.png 80,47 800x450 A=1", dumps[3]);
            Assert.Contains("scene: RalveBex.Framework.UI.MenuState", dumps[3]);
        }
    }
}
