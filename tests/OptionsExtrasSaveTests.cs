using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace PenguinParty.Tests
{
    public class OptionsExtrasSaveTests
    {
        const string Start = "wait 2\n";
        const string Play = "tap 120 294\nwait 1\n";
        const string Options = "tap 120 434\nwait 1\n";
        const string Extras = "tap 120 504\nwait 1\n";
        /// <summary>
        /// This is the switch without a wait, for places where the next tap must come while the
        /// save is still being written.
        /// </summary>
        const string MusicSwitch = "tap 500 164\n";
        const string Music = MusicSwitch + "wait 0.5\n";
        const string Sfx = "tap 500 314\nwait 0.5\n";
        const string OptionsBack = "tap 200 444\nwait 1\n";
        /// <summary>
        /// The reset panel's Yes and No are tapped after only a short wait.
        /// </summary>
        const string ResetData = "tap 750 444\nwait 0.1\n";
        const string Yes = "tap 399 290\nwait 0.1\n";
        const string No = "tap 563 290\nwait 0.1\n";
        const string Buy = "tap 580 317\nwait 0.5\n";
        const string Enable = "tap 540 317\nwait 0.1\n";
        const string NextExtra = "tap 910 222\nwait 1\n";
        const string ExtrasBack = "tap 880 424\nwait 1\n";
        const string Birthday = "tap 180 324\nwait 1\n";
        const string World1 = "tap 141 259\nwait 1\n";
        const string Level1 = "tap 100 144\nwait 2\n";
        const string Go = "tap 860 464\n";

        /// <summary>
        /// This ends at "A=" so the asserts add 0 (hidden) or 1 (shown).
        /// </summary>
        const string Saving = "HUD/Saving.png 760,484 200x60 A=";
        /// <summary>
        /// These are the knob positions once a switch is off.
        /// </summary>
        const string MusicKnobOff = "OptionsSwitch.png 530,139";
        const string SfxKnobOff = "OptionsSwitch.png 530,289";

        // A save with the given top lines, then Birthday as a first start leaves it (only 1-1 open), its intro seen.
        static void SaveWith(params string[] top)
        {
            // Only world 1 is open, and its states 1,0,0 leave only 1-1 playable.
            Game.WriteSave(top.Concat(new[] { "{", "WorldID:0", "LockInfo:False,True,True,True,True", "Node:1,0,0",
                "Node:1,1,1", "Node:1,1,1", "Node:1,1,1", "Node:1,1,1", "PlayedIntro:True", "}" }).ToArray());
        }

        // As Game.Run, on a script in parts: after each part the user waits until the game has written a save
        // that holds the text given after the part (frames take no real time here, and the save is written on a
        // background thread), then goes on. For the saving overlay, seen before and after the save.
        static string RunUntilSaved(params string[] partsAndSaved)
        {
            using (Process game = Game.Start())
            {
                StringBuilder output = new StringBuilder();
                // Output arrives on another thread, so the builder is locked both here and where
                // it is read.
                game.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                game.BeginOutputReadLine();
                // Standard error is drained without being kept, so a full pipe can't stall the
                // game.
                game.BeginErrorReadLine();
                // The arguments come in pairs: a script part, then the text to wait for in the
                // save. An empty text waits only until the save can be read.
                for (int i = 0; i < partsAndSaved.Length; i += 2)
                {
                    game.StandardInput.Write(partsAndSaved[i]);
                    game.StandardInput.Flush();
                    // This checks up to 100 times, 50 ms apart, about five seconds in all, and
                    // then goes on anyway. A missing save is left for the asserts to catch.
                    for (int t = 0; t < 100 && !Saved(partsAndSaved[i + 1]); t++)
                        Thread.Sleep(50);
                    Thread.Sleep(100);
                }
                game.StandardInput.Close();
                game.WaitForExit();
                Assert.Equal(0, game.ExitCode);
                lock (output) return output.ToString();
            }
        }

        static bool Saved(string text)
        {
            try { return Game.ReadSave().Contains(text); }
            catch (IOException) { return false; } // between the save's delete and the rename of the new one
        }

        // The dumps of one scene, in order (the dump's first line is the scene's class name alone).
        static string[] Dumps(string output, string scene)
        {
            // Skip(1) drops the text before the first dump. Each element runs to that scene's next
            // dump or to the end, so it can hold later scenes.
            return output.Split("\n" + scene + "\n").Skip(1).ToArray();
        }

        [Fact]
        public void OptionsSwitchesTurnMusicAndSoundOffKeepThemInTheSaveAndBackGoesToTheMenu()
        {
            SaveWith();
            string output = Game.Run(Start + Options + Music + Sfx + "dump\n" + OptionsBack + Play + Birthday);

            string afterOptions = output.Substring(output.IndexOf("scene: RalveBex.OptionsState"));
            Assert.Contains(MusicKnobOff, afterOptions);
            Assert.Contains(SfxKnobOff, afterOptions);
            Assert.Contains("scene: RalveBex.Framework.UI.MenuState", afterOptions);
            Assert.Contains("scene: RalveBex.WorldState", afterOptions);
            Assert.DoesNotContain("play:", afterOptions); // no tap sound, no world music
            Assert.Contains("EnableMusic:False", Game.ReadSave());
            Assert.Contains("EnableSfx:False", Game.ReadSave());

            // a large save is still being written when the second switch asks for the next one
            SaveWith("Pad:" + new string('x', 2000000));
            // The switch without a wait makes the SFX tap ask for a save while the large one is
            // still being written. The later value must still reach the file.
            Game.Run(Start + Options + MusicSwitch + Sfx);
            Assert.Contains("EnableSfx:False", Game.ReadSave());
        }

        [Fact]
        public void ResetDataAsksFirstNoKeepsTheProgressYesClearsItAndSwitchesTheWearableOff()
        {
            SaveWith("Extra{", "EXTRA_WEARABLE_PARTYHAT:2", "}");
            // Music after No makes the game save again, so the kept PlayedIntro shows that No left
            // the progress.
            string output = Game.Run(Start + Options + ResetData + "dump\n" + No + "dump\n" + Music);
            Assert.Contains("ResetPanel.png", Dumps(output, "OptionsState")[0]);
            Assert.DoesNotContain("ResetPanel.png", Dumps(output, "OptionsState")[1]);
            Assert.Contains("PlayedIntro:True", Game.ReadSave());

            // Music is still off from the first run. Reset keeps the options and drops the worlds,
            // and the worn party hat goes from 2 to 1.
            Game.Run(Start + Options + ResetData + Yes);
            string save = Game.ReadSave();
            Assert.DoesNotContain("WorldID", save);
            Assert.DoesNotContain("PlayedIntro", save);
            Assert.Contains("EXTRA_WEARABLE_PARTYHAT:1", save);
            Assert.Contains("EnableMusic:False", save);
        }

        [Fact]
        public void SavingOverlayShowsWhileTheSaveIsWritten()
        {
            // a large save takes a while to write, as on the device: the frames after the switch run meanwhile
            SaveWith("Pad:" + new string('x', 2000000));
            // The first dump is before the switch (overlay hidden). The second is 0.02 s after it,
            // while the large save is written (overlay shown). The third comes once the save holds
            // the new value (overlay hidden again).
            string output = RunUntilSaved(Start + Options + "dump\n" + MusicSwitch + "wait 0.02\ndump\n", "EnableMusic:False",
                "wait 0.02\ndump\n", "");

            string[] dumps = Dumps(output, "OptionsState");
            Assert.Contains(Saving + "0", dumps[0]);
            Assert.Contains(Saving + "1", dumps[1]);
            Assert.Contains(Saving + "0", dumps[2]);
            Assert.Contains("EnableMusic:False", Game.ReadSave());
        }

        [Fact]
        public void ExtrasShowPricesTakeTheFreeWearableSwitchItAndLeaveThePaidOneUnbought()
        {
            SaveWith();
            // Buy takes the free wearable, and two Enable taps switch it on and then off. The next
            // extra's Buy leaves it unbought, and the last extra is the map pack.
            string output = Game.Run(Start + Extras + "dump\n" + Buy + Enable + "dump\n" + Enable + "dump\n"
                + NextExtra + Buy + "dump\n" + NextExtra + "dump\n");

            string[] dumps = Dumps(output, "ExtrasState");
            Assert.Contains("updateText : $0.99", output);
            // Extra cards sit 650 pixels apart: 500, 1150 and 1800.
            Assert.Contains("ExtraWearable2.png 180,42", dumps[0]);
            Assert.Contains("ButtonBuy.png 500,287", dumps[0]);
            Assert.Contains("ButtonBuy.png 1150,287", dumps[0]);
            Assert.Contains("ButtonOwned.png 1800,287", dumps[0]);
            Assert.Contains("ButtonEnableDisable.png 460,287", dumps[1]);
            Assert.Contains("WearableEnabled.png", dumps[1]);
            Assert.Contains("WearableDisabled.png", dumps[2]);
            Assert.Contains("ExtraWearable1.png 180,42", dumps[3]);
            Assert.Contains("ButtonBuy.png 500,287", dumps[3]);
            Assert.Contains("ExtraMapPack3.png 180,42", dumps[4]);
            Assert.Contains("ButtonOwned.png 500,287", dumps[4]);
        }

        [Fact]
        public void StoreTakesBackAPaidExtraTheSaveCallsBoughtAndTheMapPackIsAlwaysOwned()
        {
            // The save calls the top hat worn and the Circus pack unbought. The store has no valid
            // ticket, so the hat shows Buy, while the map pack shows Owned anyway.
            SaveWith("Extra{", "EXTRA_WEARABLE_TOPHAT:2", "EXTRA_MAPPACK_CIRCUS:0", "}");
            string output = Game.Run(Start + Extras + "dump\n");

            string dump = Dumps(output, "ExtrasState")[0];
            Assert.Contains("ButtonBuy.png 1150,287", dump);
            Assert.Contains("ButtonOwned.png 1800,287", dump);
        }

        [Fact]
        public void WearableSwitchedOnDressesThePenguinsInAPuzzle()
        {
            SaveWith("Extra{", "EXTRA_WEARABLE_PARTYHAT:2", "}");
            // One second after Go the penguins are walking.
            string output = Game.Run(Start + Play + Birthday + World1 + Level1 + Go + "wait 1\ndump\n");

            string dump = Dumps(output, "PuzzleState")[0];
            Assert.Contains("AnimSprite /Application/Resources/Art/Game/Minions/Penguin/PenguinWalkAnim.png 150,168 79x94 A=1", dump);
            // The hat is drawn at the penguin's own spot and size.
            Assert.Contains("AnimSprite /Application/Resources/Art/Game/Costumes/PartyHat.png 150,168 79x94 A=1", dump);
            Assert.DoesNotContain("TopHat.png", dump);
        }

        [Fact]
        public void SecondStartReadsTheSaveSameLevelsOptionsAndExtras()
        {
            SaveWith();
            // The first run buys and wears the wearable, turns music off and plays 1-1 long enough
            // to finish it.
            Game.Run(Start + Extras + Buy + Enable + ExtrasBack + Options + Music + OptionsBack + Play + Birthday
                + World1 + Level1 + Go + "wait 6\n");

            string output = Game.Run(Start + Options + "dump\n" + OptionsBack + Extras + "dump\n" + ExtrasBack
                + Play + Birthday + World1 + "dump\n");
            // The title music is not played because music is off in the save read at start.
            Assert.DoesNotContain("PP-Title1.mp3", output);
            Assert.Contains(MusicKnobOff, Dumps(output, "OptionsState")[0]);
            Assert.Contains("WearableEnabled.png", Dumps(output, "ExtrasState")[0]);
            string select = Dumps(output, "SelectState")[0];
            // 1-1 now has its trophy, 1-2 is open and 1-3 is still locked.
            Assert.Contains("LevelTrophy.png 40,84", select);
            Assert.Contains("LevelUnplayed.png 190,84", select);
            Assert.Contains("lockedEntry.png 340,84", select);
        }
    }
}
