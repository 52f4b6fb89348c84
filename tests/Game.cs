using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PenguinParty.Tests
{
    // Runs the game as the README starts it: the program with a touch script on standard input, the
    // PSM host's /Application and /Documents set up by the test command.
    static class Game
    {
        /// <summary>
        /// Every test uses this one file, which is why test parallelization is turned off for the
        /// assembly.
        /// </summary>
        public const string SaveFile = "/Documents/penguinPartySave.dat";
        const string TempFile = "/Documents/penguinPartyTemp.dat";

        // The game started, its script still to be written to its standard input.
        public static Process Start()
        {
            // This is the built game beside the test assembly, run through dotnet.
            return Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "PenguinParty.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
        }

        public static string Run(string script)
        {
            using (Process game = Start())
            {
                // The whole script is written first. Closing standard input ends it, and the game
                // must then exit on its own.
                game.StandardInput.Write(script);
                game.StandardInput.Close();
                string error = null;
                // Standard error is drained on its own thread while standard output is read to the
                // end. Reading both in turn could stall once the other pipe fills.
                game.ErrorDataReceived += (s, e) => error += e.Data;
                game.BeginErrorReadLine();
                string output = game.StandardOutput.ReadToEnd();
                game.WaitForExit();
                // A non-zero exit fails the test, with everything the game wrote as the message.
                Assert.True(game.ExitCode == 0, output + error);
                return output;
            }
        }

        // A fresh game: no save (the game takes a left-over temporary save as its save).
        public static void NewSave()
        {
            // File.Delete does not throw when the file is already gone.
            File.Delete(SaveFile);
            File.Delete(TempFile);
        }

        // The save as the game writes it: UTF-16 text.
        public static void WriteSave(params string[] lines)
        {
            NewSave();
            // Encoding.Unicode is UTF-16 little-endian, and GetBytes adds no byte-order mark.
            // Every line, the last too, ends in "\n".
            File.WriteAllBytes(SaveFile, Encoding.Unicode.GetBytes(string.Join("\n", lines) + "\n"));
        }

        public static string ReadSave()
        {
            return Encoding.Unicode.GetString(File.ReadAllBytes(SaveFile));
        }
    }
}
