/*
 * Keeps the player's progress in one lazily created instance: string attributes, a list of level
 * packs, and the extras held by DmExtra. The data is loaded from the save file on creation and
 * reset to defaults when no pack was read. Saving builds a text snapshot on the calling thread,
 * and one background thread writes it to a temporary file, moves that over the save file, and then
 * sleeps on a monitor until the next request. The text is stored as raw UTF-16 chars: "name:value"
 * attribute lines, then brace-delimited sections for the extras and for each pack. Packs not in
 * the list are generated on demand by getPack.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Text;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Environment;

using PenguinPanic;
using RalveBex.Framework;
using RalveBex.Game.Puzzle.Levels;

namespace RalveBex.Game.DataModel
{
    public class DmPlayer
    {
        /// <summary>
        /// The save is written to TEMP_FILE first and only then moved to SAVE_FILE, so loadData can
        /// fall back to the temp copy when the move did not happen.
        /// </summary>
        private const string SAVE_FILE = @"/Documents/penguinPartySave.dat";
        private const string TEMP_FILE = @"/Documents/penguinPartyTemp.dat";

        private static DmPlayer privateInstance = null;

        public static DmPlayer instance
        {
            get
            {
                if (privateInstance == null)
                {
                    privateInstance = new DmPlayer();
                }

                return privateInstance;
            }
        }

        private List<DmPack> packs = new List<DmPack>();
        private Dictionary<string, string> attrs = new Dictionary<string, string>();
        private Thread tr = null;
        /// <summary>
        /// Monitor object shared by saveData and saveDataThread; it guards saveText and carries the
        /// Pulse/Wait handshake.
        /// </summary>
        private string trLock = "Lock";
        private string saveText = null; // the data to write next, taken on the main thread

        private const string VERSION_KEY = "Version";
        private const int VERSION = 1;
        public static int NUMPACKS = 3;
        /// <summary>
        /// Maps pack index 0, 1 or 2 to the same pack id; any other index maps to pack 0.
        /// </summary>
        public static int getPackId(int num)
        {
            switch (num)
            {
                case 0 :
                    return 0;
                case 1 :
                    return 1;
                case 2 :
                    return 2;
            }
            return 0;
        }

        /// <summary>
        /// When there was no file, or the file had no pack sections, everything is reset to
        /// defaults and saved. A file that held attributes but no packs therefore also loses those
        /// attributes.
        /// </summary>
        public DmPlayer()
        {
            loadData();

            if (packs.Count == 0)
            {
                resetData();
            }
        }

        public void addAttr(string name, string val)
        {
            if (attrs.ContainsKey(name))
            {
                attrs[name] = val;
            }
            else
            {
                attrs.Add(name, val);
            }
        }

        public string getAttr(string name)
        {
            if (attrs.ContainsKey(name))
            {
                return attrs[name];
            }
            else
                return null;
        }

        private void resetWorlds()
        {
            packs.Clear();
            DmExtra.Instance.resetExtras();
        }

        private void lockAll()
        {
            foreach (DmPack pk in packs)
            {               
                pk.lockAll();
            }
        }

        /// <summary>
        /// Returns the loaded pack with this id. For ids 0 to 2 that are missing, it builds a new
        /// pack, adds it to packs and returns it; other ids give null.
        /// </summary>
        public DmPack getPack(int packId)
        {
            DmPack thisPack;

            foreach (DmPack pk in packs)
            {               
                if (pk.ID == packId)
                {
                    return pk;
                }
            }

            switch(packId)
            {
                case 0 :
                    thisPack = generatePack(0);
                    break;
                case 1 :
                    thisPack = generatePack(1);
                    break;
                case 2 :
                    thisPack = generateClub(2);
                    break;
                default :
                    thisPack = null;
                    break;
            }
            return thisPack;
        }

        /// <summary>
        /// Packs 0 and 1 get nodes 0 to 3, and pack 0 also gets node 4, each sized by
        /// LevelGenerator.getLevelCount; only node 0 passes false as the second addNode argument.
        /// After lockAll, pack 0 also calls lockLevel(0,1) and lockLevel(0,2).
        /// </summary>
        private DmPack generatePack(int packId)
        {
            DmPack newPack = new DmPack(packId);

            newPack.addNode(LevelGenerator.getLevelCount(packId, 0), false);
            newPack.addNode(LevelGenerator.getLevelCount(packId, 1), true);
            newPack.addNode(LevelGenerator.getLevelCount(packId, 2), true);
            newPack.addNode(LevelGenerator.getLevelCount(packId, 3), true);

            if (packId == 0)
            {
                newPack.addNode(LevelGenerator.getLevelCount(packId, 4), true);
                newPack.lockAll();
                newPack.lockLevel(0,1);
                newPack.lockLevel(0,2);
            }
            else
                newPack.lockAll();

            packs.Add(newPack);
            return newPack;
        }

        /// <summary>
        /// The club pack has two nodes, both added with false. After lockAll it calls
        /// lockLevel(0,1), lockLevel(0,2), lockLevel(1,1) and lockLevel(1,2).
        /// </summary>
        private DmPack generateClub(int packId)
        {
            DmPack newPack = new DmPack(packId);

            newPack.addNode(LevelGenerator.getLevelCount(packId, 0), false);
            newPack.addNode(LevelGenerator.getLevelCount(packId, 1), false);

            newPack.lockAll();
            newPack.lockLevel(0,1);
            newPack.lockLevel(0,2);

            newPack.lockLevel(1,1);
            newPack.lockLevel(1,2);

            packs.Add(newPack);
            return newPack;          
        }		

        /// <summary>
        /// Set by saveData and while the writer thread has work, and cleared after each completed
        /// file move.
        /// </summary>
        private static bool saving = false;

        public bool IsSaving
        {
            get{return saving;}
        }

        /// <summary>
        /// Builds the snapshot under the lock before waking the writer, so the file holds the data
        /// as it stood at a save call. Several calls made while a write is running overwrite
        /// saveText, and only the newest snapshot is written next. The first call starts the
        /// background writer; later calls only pulse it.
        /// </summary>
        internal void saveData()
        {
            saving = true;
            lock(trLock)
            {
                saveText = DataToString();
            }

            if (tr != null)
            {
                lock(trLock)
                {
                    Monitor.Pulse(trLock);
                }
            }
            else
            {
                tr = new Thread(saveDataThread);
                tr.IsBackground = true;
                tr.Start();
            }
        }

        /// <summary>
        /// Loops forever. Each pass takes and clears the pending text under the lock, writes it
        /// outside the lock so the game thread is not held up, and waits only when nothing new
        /// arrived during the write, so a Pulse sent mid-write is not lost.
        /// </summary>
        private void saveDataThread()
        {
            saving = true;
            
            while (true)
            {
                string text;
                lock(trLock)
                {
                    text = saveText;
                    saveText = null;
                }
                byte[] bin = GetBytes(text);

                using (FileStream stream = File.Open(TEMP_FILE, FileMode.OpenOrCreate))
                {
                    // SetLength cuts off any longer old content left in a temp file that
                    // OpenOrCreate reopened.
                    stream.SetLength(bin.Length);
                    stream.Write(bin, 0, bin.Length);
                    stream.Close();
                }

                // The old save is deleted first because File.Move fails when the destination
                // already exists.
                if (File.Exists(SAVE_FILE))
                    File.Delete(SAVE_FILE);

                File.Move(TEMP_FILE, SAVE_FILE);
                saving = false;

                lock(trLock)
                {
                    if (saveText == null)
                        Monitor.Wait(trLock);
                }
                saving = true;
            }
        }

        private void loadData()
        {
            // Only a temp file exists when a write deleted the save but did not reach the move;
            // the temp copy is then promoted to the save.
            if (!File.Exists(SAVE_FILE) && File.Exists(TEMP_FILE))
            {
                File.Move(TEMP_FILE, SAVE_FILE);
            }

            if (File.Exists(SAVE_FILE))
            {
                using (FileStream stream = File.Open(SAVE_FILE, FileMode.Open))
                {
                    if (stream != null)
                    {
                        long l = stream.Length;
                        byte[] bin = new byte[l];
                        stream.Read(bin, 0, (int)l);
                        StringToData(GetString(bin));
                    }
                }
            }
        }

        /// <summary>
        /// Values are trimmed before writing and keys are written unchanged; when the text is
        /// reloaded, everything after the first colon becomes the value.
        /// </summary>
        private string DataToString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (KeyValuePair<string, string> pair in attrs)
            {
                sb.AppendLine(pair.Key + ":" + pair.Value.Trim());
            }

            DmExtra.Instance.DataToString(sb);

            foreach (DmPack pk in packs)
            {
                pk.DataToString(sb);
            }

            return sb.ToString();
        }

        /// <summary>
        /// A line ending in "{" opens a section, a line starting with "}" closes it, and the lines
        /// in between are collected. Sections that start with DmExtra.PARAM_EXTRA go to DmExtra;
        /// the rest become packs when DmPack.ParseLines returns non-null. Sections do not nest: a
        /// second "{" discards the lines gathered so far.
        /// </summary>
        private void StringToData(string data)
        {
            var lines = data.Split('\n');
            int count = 0;

            bool addingSection = false;
            bool isExtra = false;

            List<string> nodeLines = new List<string>();

            foreach (String s in lines)
            {
                // Trim also strips the '\r' that AppendLine leaves when lines end in "\r\n".
                String ln = s.Trim();

                if (ln.EndsWith("{"))
                {
                    if (ln.StartsWith(DmExtra.PARAM_EXTRA))
                    {
                        isExtra = true;
                    }

                    nodeLines = new List<string>();
                    addingSection = true;
                }
                else if (ln.StartsWith("}"))
                {
                    if (isExtra)
                    {
                        DmExtra.ParseLines(nodeLines);                        
                    }
                    else
                    {                        
                        DmPack pk = DmPack.ParseLines(nodeLines);

                        if (pk != null)
                        {
                            packs.Add(pk);                        	
                        }
                    }

                    addingSection = false;
                    isExtra = false;
                }
                else
                {
                    if (addingSection)
                    {
                        nodeLines.Add(ln);
                    }
                    else
                    {
                        // Outside a section a line splits at its first colon only, so "Key:a:b"
                        // stores "a:b"; lines with no colon, including blank ones, are ignored.
                        string[] parts = ln.Split(new char[]{':'}, 2);
                        if (parts.Length == 2)
                        {
                            string attrName = parts[0];
                            string attrVal = parts[1];
                            addAttr(attrName, attrVal);
                        }
                    }
                }

                count++;
            }      
            
            RalveBex.Framework.SoundManager.loadAttrs(this);
        }
		
		/// <summary>
		/// Sums unlocked and total level counts over the NUMPACKS packs, which also creates any
		/// missing pack through getPack. The ratio is capped at 100 and truncated, so 7 of 30 gives
		/// 23.
		/// </summary>
		public int LevelUnlockedPercent
		{
			get
			{
				float final = 0.0f;
					
				float count = 0.0f;
				float countTot = 0.0f;
				
				for (int i = 0; i<NUMPACKS; i++)
				{
					count += instance.getPack(getPackId(i)).LevelUnlockedCount;
					countTot += instance.getPack(getPackId(i)).LevelCount;
				}
				
				final = (count / countTot) * 100.0f;
				
				if (final > 100)
				{
					final = 100;
				}
				
				return ((int)final);
			}
		}
		
		/// <summary>
		/// Same calculation as LevelUnlockedPercent, counting LevelCompleteCount.
		/// </summary>
		public int LevelCompletePercent
		{
			get
			{
				float final = 0.0f;
					
				float count = 0.0f;
				float countTot = 0.0f;
				
				for (int i = 0; i<NUMPACKS; i++)
				{
					count += instance.getPack(getPackId(i)).LevelCompleteCount;
					countTot += instance.getPack(getPackId(i)).LevelCount;
				}
				
				final = (count / countTot) * 100.0f;
				
				if (final > 100)
				{
					final = 100;
				}
				
				return ((int)final);
			}
		}
		
		/// <summary>
		/// Same calculation as LevelUnlockedPercent, counting LevelClearedCount.
		/// </summary>
		public int LevelClearedPercent
		{
			get
			{
				float final = 0.0f;
					
				float count = 0.0f;
				float countTot = 0.0f;
				
				for (int i = 0; i<NUMPACKS; i++)
				{
					count += instance.getPack(getPackId(i)).LevelClearedCount;
					countTot += instance.getPack(getPackId(i)).LevelCount;
				}
				
				final = (count / countTot) * 100.0f;
				
				if (final > 100)
				{
					final = 100;
				}
				
				return ((int)final);
			}
		}

        /// <summary>
        /// Copies each char's two bytes straight into the array in the machine's byte order, with
        /// no text encoding, so "ab" becomes 4 bytes; GetString reverses this.
        /// </summary>
        internal byte[] GetBytes(string str)
        {
            byte[] bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        internal string GetString(byte[] bytes)
        {
            char[] chars = new char[bytes.Length / sizeof(char)];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }

        /// <summary>
        /// Clears the attributes and adds a fresh Version entry of 1, lets SoundManager reload from
        /// them, drops all packs and extras, and saves the result. The packs come back later
        /// through getPack.
        /// </summary>
        internal void resetData()
        {
            attrs.Clear();
            attrs.Add(VERSION_KEY, "" + VERSION);
            RalveBex.Framework.SoundManager.loadAttrs(this);
            resetWorlds();
            saveData();
        }
    }
}
