// Stand-in for the PlayStation Mobile SDK (Sce.PlayStation.Core.Audio): no file is read and nothing is
// heard; a player's Play() prints "play: <file>".
using System;

namespace Sce.PlayStation.Core.Audio
{
    public enum BgmStatus
    {
        Stopped,
        Playing
    }

    public class Sound : IDisposable
    {
        private readonly string fileName;

        public Sound(string fileName)
        {
            this.fileName = fileName;
        }

        public SoundPlayer CreatePlayer()
        {
            return new SoundPlayer(fileName);
        }

        public void Dispose()
        {
        }
    }

    public class SoundPlayer : IDisposable
    {
        private readonly string fileName;

        internal SoundPlayer(string fileName)
        {
            this.fileName = fileName;
        }

        public void Play()
        {
            Console.WriteLine("play: " + fileName);
        }

        /// <summary>
        /// This Stop does nothing, whereas the SDK's Stop halts the sound.
        /// </summary>
        public void Stop()
        {
        }

        public void Dispose()
        {
        }
    }

    public class Bgm : IDisposable
    {
        private readonly string fileName;

        public Bgm(string fileName)
        {
            this.fileName = fileName;
        }

        public BgmPlayer CreatePlayer()
        {
            return new BgmPlayer(fileName);
        }

        public void Dispose()
        {
        }
    }

    public class BgmPlayer : IDisposable
    {
        private readonly string fileName;
        private bool playing;

        internal BgmPlayer(string fileName)
        {
            this.fileName = fileName;
        }

        public bool Loop { get; set; }
        /// <summary>
        /// The volume is stored but affects nothing here, unlike the SDK, where it sets the
        /// playback level.
        /// </summary>
        public float Volume { get; set; }

        // the stand-in's music has no length: a piece that does not loop is over once started
        public BgmStatus Status
        {
            get { return playing && Loop ? BgmStatus.Playing : BgmStatus.Stopped; }
        }

        public void Play()
        {
            playing = true;
            Console.WriteLine("play: " + fileName);
        }

        public void Stop()
        {
            playing = false;
        }

        public void Dispose()
        {
        }
    }
}
