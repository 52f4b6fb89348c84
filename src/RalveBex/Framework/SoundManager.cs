/*
 * Central static audio control. Sound effects and background music are started, stopped and gated
 * by two on/off flags, which are read from and written back to the player's stored attributes.
 * Effect players are created on first request and cached by name, so later calls reuse the same
 * SoundPlayer. A separate list can block a name from playing again until it is reset. Music keeps
 * a single BgmPlayer plus the current song's name, which PlayMusic, isPlaying, isCurMusic and
 * StopLoopedMusic read or update together. Both flags start as true until loadAttrs or the enable
 * methods change them.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core.Audio;
using RalveBex.Game.DataModel;
using PenguinPanic;

namespace RalveBex.Framework
{
    /**
     * Allows us to centralize audio through a common
     * place. To access audio stuff, please request it 
     * through here.
     */
    class SoundManager
    {
        //keep track on what is playing bgm - no need for sfxm
        private static String curSong;

        /// <summary>
        /// Keys under which the two flags are stored as attribute strings in DmPlayer.
        /// </summary>
        private static string ENABLE_MUSIC = "EnableMusic";
        private static string ENABLE_SFX = "EnableSfx";
        private static bool musicOn = true;
        private static bool sfxOn = true;
        /// <summary>
        /// Names of effects blocked from playing; filled by PlaySound when prevent is set and
        /// emptied only by ResetSfxPrevents.
        /// </summary>
        private static List<String> preventSfx = new List<String>();

        //list of instances of sfx -- so that we can mute sfx without destroying bgm
        private static Dictionary<String, SoundPlayer> instancedPlayers = new Dictionary<String, SoundPlayer>();
        private static BgmPlayer curSongPlayer = null; //current song playing;
        
        public static bool isMusicEnabled { get{ return musicOn; } }
        public static bool isSfxEnabled { get { return sfxOn; } }

        public static bool HasExtraCompleteSounds()
        {
            // Returns true only when enabled extra data exists and contains that exact entry.
            if (DmExtra.Instance.getEnabledExtraData() != null)
                return DmExtra.Instance.getEnabledExtraData().Contains("HasCompleteSfx");
            return false;
        }

        /// <summary>
        /// Stored values win, and when a key is missing the current default is saved instead. "" +
        /// true gives "True", which Boolean.Parse reads back; any other stored text would make
        /// Parse throw.
        /// </summary>
        public static void loadAttrs(DmPlayer dm)
        {
            if (dm.getAttr(ENABLE_MUSIC) != null)
                musicOn = Boolean.Parse(dm.getAttr(ENABLE_MUSIC));
            else
                dm.addAttr(ENABLE_MUSIC, "" + musicOn);

            if (dm.getAttr(ENABLE_SFX) != null)
                sfxOn = Boolean.Parse(dm.getAttr(ENABLE_SFX));
            else
                dm.addAttr(ENABLE_SFX, "" + sfxOn);
        }

        internal static void PlaySound(String soundName)
        {
            PlaySound(soundName, false);
        }

        internal static void PlaySound(String soundName, bool prevent)
        {
            if (!sfxOn) //never go past this point if sfx is disabled
                return;

            // Once a name is in the list, every later call for it returns here, whether or not
            // prevent is set, until ResetSfxPrevents. The name is added before the sound is looked
            // up, so it is blocked even if loading fails.
            if (preventSfx.Contains(soundName))
            {
                return; //don't play sfx if current sound is already playing.
            }
            else if (prevent)
                preventSfx.Add(soundName);

            // The first request loads the sound and caches a player. If the resource is missing
            // nothing is cached, so the next call tries loading again.
            if (!instancedPlayers.ContainsKey(soundName))
            {
                Sound newSound = ResourceManager.getSfx(soundName);
                if (newSound != null)
                {
                    SoundPlayer sp = newSound.CreatePlayer();
                    instancedPlayers.Add(soundName, sp);
                    sp.Play();
                }
                else
                {
                    return;
                }
            }
            instancedPlayers[soundName].Play();
        }

        internal static void PlayMusic(string soundName, bool loop)
        {
            if (!musicOn)//never go past this point if bgm is disabled
                return;

            // Only the name is compared, so asking for the current song again does not restart it.
            if (curSong != null && curSong.Equals(soundName))
                return;

            Bgm newMusic = ResourceManager.getSong(soundName);
            // If the song can't be loaded, whatever is already playing continues and curSong is
            // left unchanged.
            if (newMusic != null)
            {
                // The old player is stopped and disposed before being replaced, so only one music
                // player is kept at a time.
                if (curSongPlayer != null) //stop current song
                {
                    curSongPlayer.Stop();
                    curSongPlayer.Dispose();
                }

                //update new curSong
                curSong = soundName;

                //play next song
                curSongPlayer = newMusic.CreatePlayer();
                curSongPlayer.Loop = loop;
                curSongPlayer.Volume = 0.7f;
                curSongPlayer.Play();
            }
        }

        internal static bool isPlaying(String soundName)
        {
            if (curSong != null && curSong.Equals(soundName))
            {
                // curSong and curSongPlayer are set and cleared together, so a matching name means
                // a player exists.
                if (curSongPlayer.Status != BgmStatus.Stopped)
                {
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        internal static bool isCurMusic(String soundName)
        {
            if (curSong != null)
            {
                if (curSong.Equals(soundName))
                {
                    return true;
                }
            }
            return false;
        }

        internal static void StopLoopedMusic()
        {
            if (curSongPlayer != null)
            {
                curSongPlayer.Stop();
                curSongPlayer.Dispose();
            }
            // Clearing both fields makes isPlaying and isCurMusic return false and lets PlayMusic
            // start the same song again.
            curSongPlayer = null;
            curSong = null;
        }

        internal static void StopAllSfx()
        {
            // This only stops the players; they stay cached for reuse by PlaySound.
            foreach (KeyValuePair<String, SoundPlayer> pair in instancedPlayers)
            {
                pair.Value.Stop();
            }
        }

        internal static void DisposeAll()
        {
            foreach (KeyValuePair<String, SoundPlayer> pair in instancedPlayers)
            {
                pair.Value.Stop();
                pair.Value.Dispose();
            }

            // Emptying the cache makes the next PlaySound create fresh players; the prevent list
            // is not touched.
            instancedPlayers.Clear();

            StopLoopedMusic();
        }

        internal static void ResetSfxPrevents()
        {
            preventSfx.Clear();
        }

        internal static void enableMusic(bool music)
        {
            musicOn = music;
            // Turning music off also forgets the current song, so after re-enabling, PlayMusic
            // with the same name starts it.
            if (!musicOn)
            {
                StopLoopedMusic();
            }
            DmPlayer.instance.addAttr(ENABLE_MUSIC, "" + music);
        }

        internal static void enableSfx(bool sfx)
        {
            sfxOn = sfx;
            // Effects already playing are not stopped; the flag only gates later PlaySound calls.
            DmPlayer.instance.addAttr(ENABLE_SFX, "" + sfx);
        }

        internal static void stopAll()
        {
            StopLoopedMusic();
            StopAllSfx();
        }
    }

}
