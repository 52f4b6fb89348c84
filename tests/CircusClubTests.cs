/*
 * Each test writes a save with Save, runs a script built from the fragments below through
 * Game.Run, and searches the printed output. That output holds "scene:" lines, "dump" listings of
 * sprites with position, size and alpha, "updateText" lines and "play:" lines for sounds. Some
 * tests also read back the save the game wrote. The fragments are joined in the order the screens
 * are visited: menu, pack, world, level, moves, Start, then waits and dumps.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace PenguinParty.Tests
{
    // The Circus pack (world map, puzzles, clear screen) and the 100% Club, played through the touch script.
    public class CircusClubTests
    {
        /// <summary>
        /// Each step is "tap x y" in pixels of the 960x544 panel, followed by a wait in seconds
        /// that lets the next scene appear.
        /// </summary>
        const string Play = "wait 2\ntap 120 294\nwait 1\n";
        const string Circus = "tap 480 324\nwait 1\n";
        const string Club = "tap 780 324\nwait 1\n";
        const string Back = "tap 870 70\nwait 1\n";
        /// <summary>
        /// World map nodes of the Circus pack; Cake and Clown are two worlds on the club map.
        /// </summary>
        const string World1 = "tap 141 259\nwait 1\n", World2 = "tap 279 348\nwait 1\n", World3 = "tap 417 207\nwait 1\n";
        const string Cake = "tap 236 214\nwait 1\n", Clown = "tap 424 273\nwait 1\n";
        /// <summary>
        /// Start carries no wait: each caller appends its own waits and dumps.
        /// </summary>
        const string Start = "tap 860 464\n";
        const string Art = "/Application/Resources/Art/";
        const string Sfx = "play: /Application/Resources/Sound/Effects/";
        const string Done = "play: /Application/Resources/Sound/Music/jingleDone.mp3";
        /// <summary>
        /// Level-state strings for a world's three levels: Trophies is all 3s, and Open is the
        /// state the tests treat as unlocked but uncleared.
        /// </summary>
        const string Trophies = "3,3,3", Open = "1,1,1";

        /// <summary>
        /// Level buttons sit 150 px apart from x = 100, so Level(3) taps (400,144). The 3 s wait
        /// lets the puzzle load.
        /// </summary>
        static string Level(int n) => $"tap {100 + 150 * (n - 1)} 144\nwait 3\n";

        /// <summary>
        /// Taps(159, 306, 2) gives two taps at that point 0.2 s apart.
        /// </summary>
        static string Taps(int x, int y, int n) => string.Concat(Enumerable.Repeat($"tap {x} {y}\nwait 0.2\n", n));

        // Every world open, intros seen; each Node line gives a world's level states (3 = trophy).
        static void Save(string birthday, string circus, string club = Open, string extra = "")
        {
            // The save is built as one '|'-joined string and split into lines, and WriteSave joins
            // them back with newlines. An empty extra gives the lines "Extra{" and "}";
            // "EXTRA_WEARABLE_TOPHAT:1|" adds one line between them.
            Game.WriteSave(("Version:1|EnableMusic:True|EnableSfx:True|Extra{|" + extra + "}"
                + "|{|WorldID:0|LockInfo:False,False,False,False,False|" + Nodes(birthday, 5) + "PlayedIntro:True|}"
                + "|{|WorldID:1|LockInfo:False,False,False,False|" + Nodes(circus, 4) + "PlayedIntro:True|}"
                + "|{|WorldID:2|LockInfo:False,False|" + Nodes(club, 2) + "PlayedIntro:True|}").Split('|'));
        }

        /// <summary>
        /// Nodes("3,3,3", 2) gives "Node:3,3,3|Node:3,3,3|"; the trailing '|' starts the next field
        /// on its own line.
        /// </summary>
        static string Nodes(string levels, int worlds) => string.Concat(Enumerable.Repeat("Node:" + levels + "|", worlds));

        static string PlayCircus(string world, int level, string moves, string after)
        {
            return Game.Run(Play + Circus + world + Level(level) + moves + Start + after);
        }

        [Fact]
        public void CircusWorldMapShowsItsSpotlightsBetweenItsLayers()
        {
            Save(Open, Open);
            // The map is dumped on the first visit, left with Back, opened again and dumped again.
            string output = Game.Run(Play + Circus + "dump\n" + Back + Circus + "dump\n");

            Assert.Contains("scene: RalveBex.WorldState", output);
            // The lights are centred at 240 and 720, so a 200-wide sprite starts at 240-100 = 140
            // and 720-100 = 620. They sit in a Node listed before the circus background.
            Assert.Contains("  Node\n    Sprite " + Art + "Game/Circus/SpotlightRotate.png 140,72 200x400 A=1\n"
                + "    Sprite " + Art + "Game/Circus/SpotlightRotate.png 620,72 200x400 A=1\n"
                + "  Sprite " + Art + "Game/Circus/circusBG.png", output);
            // The bases follow the background overlay: a 100x100 base centred at x = 240 starts at
            // 190.
            Assert.Contains("worldBGOverlay.png 0,0 960x534 A=1\n  Sprite " + Art + "Game/Circus/SpotlightBase.png 190,222 100x100 A=1\n"
                + "  Sprite " + Art + "Game/Circus/SpotlightBase.png 670,222", output);
            // left (removeFromNode) and opened again: the reused animation adds its two spotlights again (2 dumps x 2)
            Assert.Equal(4, Regex.Matches(output, "SpotlightRotate").Count);
        }

        [Fact]
        public void CircusPuzzlesHaveShadowsBallsCannonGloveAndTrampette()
        {
            Save(Open, Open);
            // 1-2: the trampette at (4,3) jumps the penguin over the rock onto the ball at (6,3), which bursts
            string jump = PlayCircus(World1, 2, Taps(396, 227, 1), "wait 3\ndump\nwait 2\n");
            Assert.Contains(Sfx + "ArrowTrampette.wav", jump);
            Assert.Contains(Sfx + "ballpop.wav", jump);
            Assert.Contains("AnimSprite " + Art + "Game/Circus/BallBurst.png 523,198", jump);
            Assert.Contains(Art + "Game/Circus/ShadowDark.png", jump);
            // No penguin walk sprite may appear with alpha 0.2 in the dump.
            Assert.DoesNotMatch("PenguinWalkAnim.png .* A=0.2", jump);
            Assert.Contains(Done, jump);

            // 1-3: the ball is pushed from (3,2) into the water at (6,2), sinks, and the penguin crosses it
            string push = PlayCircus(World1, 3, Taps(159, 306, 2), "wait 4.5\ndump\nwait 2\n");
            Assert.Contains("AnimSprite " + Art + "Game/Circus/splash.png 514,267", push);
            Assert.Contains("Sprite " + Art + "Game/Circus/BallSunk.png 519,296", push);
            Assert.Contains(Done, push);

            // 2-1: the cannon at (3,1) fires the penguin up to the target at (3,4)
            string cannon = PlayCircus(World2, 1, "", "wait 2.1\ndump\nwait 3\n");
            Assert.Contains(Sfx + "ArrowCannon.wav", cannon);
            Assert.Contains("Sprite " + Art + "Game/Circus/PenguinFlyUpDown.png 277,", cannon);
            Assert.Contains(Done, cannon);

            // 3-1: the glove at (3,0) punches the penguin up from its red cross; it slides dizzy
            string glove = PlayCircus(World3, 1, "", "wait 2.3\ndump\nwait 4\n");
            Assert.Contains(Sfx + "ArrowPunch.wav", glove);
            Assert.Contains("AnimSprite " + Art + "Game/Minions/Penguin/PenguinDizzyAnim.png 277,", glove);
            Assert.Contains(Art + "Game/Minions/Penguin/PenguinDizzyStarsOverlay.png", glove);
            Assert.Contains(Done, glove);
        }

        [Fact]
        public void ClubWorldPlaysInItsPackThemeAndItsLastLevelReturnsWithTrophy()
        {
            Save(Trophies, Trophies);
            // The script goes Club map, Clown world, level 3, dump, two taps at (80,385), Start.
            // After 9 s and again 3 s later, a dump is taken.
            string output = Game.Run(Play + Club + Clown + Level(3) + "dump\n" + Taps(80, 385, 2) + Start + "wait 9\ndump\nwait 3\ndump\n");

            Assert.Contains("Sprite " + Art + "Game/Circus/CircusBorder.png", output);
            Assert.Contains(Done, output);
            // Only the last club-map scene is checked, the one shown after the level ends.
            string club = output.Substring(output.LastIndexOf("scene: RalveBex.ClubWorldState"));
            Assert.Contains("Sprite " + Art + "Game/Club/GoldenTrophy.png 380,125 200x250 A=1", club);
            Assert.Contains("Sprite " + Art + "Game/Club/ClubSectionComplete.png 180,334 600x120 A=1", club);
            // the trophy then settles on the Clown world
            Assert.Contains("Sprite " + Art + "Game/Club/GoldenTrophy.png 329,303 40x50 A=1", club);
        }

        [Fact]
        public void ClubWorldStaysLockedUntilItsPackIsAt100Percent()
        {
            Save(Trophies, Open);
            // After dumping the club map, the test taps Clown, taps the screen centre, then opens
            // Cake's level 1 and dumps it.
            string output = Game.Run(Play + Club + "dump\n" + Clown + "tap 480 272\nwait 1\n" + Cake + Level(1) + "dump\n");

            Assert.Contains("  Sprite " + Art + "Game/HUD/lockedEntry.png 388,297", output);
            // Only the Clown world carries the lock sprite.
            Assert.DoesNotContain("lockedEntry.png 200,238", output);
            Assert.Contains("updateText : the Circus Party World!", output);
            // the Birthday pack is at 100%: its club world opens, in the Birthday theme
            Assert.Contains("scene: RalveBex.SelectState", output);
            Assert.Contains("Sprite " + Art + "Game/Default/IceBorder.png", output);
        }

        [Fact]
        public void ClubLevelFailsWhenAPickupIsLeft()
        {
            Save(Trophies, Trophies);
            // 1-2 with no arrow: the penguin gets home without the pickup at (4,4)
            string output = Game.Run(Play + Club + Cake + Level(2) + Start + "wait 9\ndump\n");

            Assert.Contains(Sfx + "squark1.wav", output);
            Assert.Contains("play: /Application/Resources/Sound/Music/jingleFail.mp3", output);
            Assert.Contains(Art + "Game/HUD/LevelFailed.png", output);
            // The failed club level leaves the club world's saved level states as they were.
            Assert.Contains("WorldID:2\nLockInfo:False,False\nNode:1,1,1\nNode:1,1,1\n", Game.ReadSave());
        }

        [Fact]
        public void CircusClearScreenOffersTheCircusExtraWhileItIsUnbought()
        {
            Save(Open, Open);
            // After 7 s the clear screen is up; the centre tap takes its offer.
            string output = PlayCircus(World1, 3, Taps(159, 306, 2), "wait 7\ndump\ntap 480 272\nwait 1\n");

            Assert.Contains("ClearScreen\n  Sprite " + Art + "Splash/clear/Purchase1.png", output);
            Assert.Contains("scene: RalveBex.ExtrasState", output);
        }

        [Fact]
        public void CircusClearScreenShowsTheWorldClearOnceTheExtraIsBought()
        {
            // This extra line in the save is the bought Circus extra.
            Save(Open, Open, Open, "EXTRA_WEARABLE_TOPHAT:1|");
            string output = PlayCircus(World1, 3, Taps(159, 306, 2), "wait 7\ndump\ntap 480 272\nwait 1\n");

            Assert.Contains("Sprite " + Art + "Splash/clear/WorldClearPenguin6.png", output);
            Assert.Contains("updateText : You completed the first", output);
            Assert.DoesNotContain("Purchase1.png", output);
            // The scene after the ClearScreen must be the world map.
            Assert.Contains("scene: RalveBex.WorldState", output.Substring(output.IndexOf("scene: RalveBex.ClearScreen")));
        }
    }
}
