/*
 * Keeps one pack's progress as a list of nodes, each with a lock flag and an int array of
 * per-level states at the same index, plus free-form string attributes. Level states rise from
 * LEVEL_LOCKED through LEVEL_UNLOCKED and LEVEL_COMPLETE to LEVEL_WIN, so the counting properties
 * compare with >= and mostly skip levels of locked nodes. setLevelCompleteState only raises a
 * level's state, and setting the last level of a node unlocks the following node. DataToString
 * writes the pack as brace-delimited name:value lines that ParseLines reads back into a new pack.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PenguinPanic
{
    public class DmPack
    {

        /// <summary>
        /// The four states are ordered integers, so "at least completed" is tested as &gt;=
        /// LEVEL_COMPLETE and setLevelCompleteState can refuse to lower a state by a plain
        /// comparison.
        /// </summary>
        public const int LEVEL_LOCKED = 0;
        public const int LEVEL_UNLOCKED = 1;
        public const int LEVEL_COMPLETE = 2;
        public const int LEVEL_WIN = 3;


        public int ID { get { return id; } }
        /// <summary>
        /// 0-100 calculation of percent complete this pack is 
        /// </summary>
        public int PercentComplete
        {
            get
            {
                // Sums the raw state values of every level in unlocked nodes and divides by the
                // highest possible sum, LevelCount * LEVEL_WIN, which counts locked nodes too.
                // Example: node 0 unlocked at [3,3,2] and node 1 locked with three levels gives 8
                // / (6*3) * 100 = 44.4, truncated to 44.
                float complete = 0;
                for (int i = 0; i < locked.Count; i++)
                {
                    if (!locked[i])
                    {
                        for (int j = 0; j < completionInfo[i].Length; j++)
                        {
                            complete += completionInfo[i][j];
                        }
                    }
                }
                return (int)(complete / (LevelCount*LEVEL_WIN) * 100);
            }
        }
        /// <summary>
        /// Compares the truncated percentage. Example: six unlocked levels with five at LEVEL_WIN
        /// and one at LEVEL_COMPLETE give 17/18*100 = 94, so this is false.
        /// </summary>
        public bool is100Percent()
        {
            return PercentComplete == 100;
        }

        public int LevelCount 
        {
            get
            {
                //returns # of total levels
                int count = 0;
                // Counts levels in every node, locked or not, so it matches the denominator
                // PercentComplete needs.
                for (int i = 0; i < completionInfo.Count; i++)
                {
                    for (int j = 0; j < completionInfo[i].Length; j++)
                    {
                        count++;
                    }
                }
                return count;
            }
        }
        public int LevelCompleteCount 
        {
            get 
            {
                //returns # of total complete levels
                int count = 0;
                // Only nodes whose lock flag is false are counted; a level counts once it reaches
                // LEVEL_COMPLETE, which includes LEVEL_WIN.
                for (int i = 0; i < locked.Count; i++)
                {
                    if (!locked[i])
                    {
                        for (int j = 0; j < completionInfo[i].Length; j++)
                        {
                            if (completionInfo[i][j] >= LEVEL_COMPLETE)
                            {
                                count++;
                            }
                        }
                    }
                }
                return count;
            }
        }
        public int LevelUnlockedCount 
        {
            get 
            {
                int count = 0;
                //go to each node, check if its unlocked and count its unlocked levels
                for (int i = 0; i < locked.Count; i++)
                {
                    // Pack id 2 ignores its own lock flags: node i counts when the pack that
                    // DmPlayer.getPackId(i) names is at 100 percent in the player data.
                    if (id == 2)
                    {
                        if (RalveBex.Game.DataModel.DmPlayer.instance.getPack(RalveBex.Game.DataModel.DmPlayer.getPackId(i)).is100Percent())
                        {
                            for (int j = 0; j < completionInfo[i].Length; j++)
                            {
                                if (completionInfo[i][j] >= LEVEL_UNLOCKED)
                                {
                                    count++;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (!locked[i])
                        {
                            for (int j = 0; j < completionInfo[i].Length; j++)
                            {
                                if (completionInfo[i][j] >= LEVEL_UNLOCKED)
                                {
                                    count++;
                                }
                            }
                        }
                    }
                }
                return count;
            }

        }
        public int LevelClearedCount
        {
            get
            {
                int count = 0;
                //go to each node, check if its unlocked and count its cleared levels
                for (int i = 0; i < locked.Count; i++)
                {
                    // Counts only LEVEL_WIN levels in unlocked nodes, whereas getTrophyCount
                    // counts them in locked nodes as well.
                    if (!locked[i])
                    {
                        for (int j = 0; j < completionInfo[i].Length; j++)
                        {
                            if (completionInfo[i][j] >= LEVEL_WIN)
                            {
                                count++;
                            }
                        }
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Line keys written by DataToString and matched exactly, case included, by ParseLines; any
        /// other key is kept as a custom attribute.
        /// </summary>
        public static string PARAM_WORLD_ID = "WorldID";
        public static string PARAM_LOCKED_INFO = "LockInfo";
        public static string PARAM_NODE = "Node";

        /// <summary>
        /// Parallel lists indexed by node: locked[i] is node i's flag and completionInfo[i] holds
        /// one state per level; addNode appends to both so indexes stay aligned.
        /// </summary>
        private List<bool> locked = new List<bool>();
        private List<int[]> completionInfo = new List<int[]>();
        /// <summary>
        /// Extra name:value pairs carried through a DataToString and ParseLines round trip.
        /// </summary>
        private Dictionary<String, String> customAttrs = new Dictionary<string, string>();

        int id;
        public DmPack(int id) 
        {
            this.id = id;
        }

        /// <summary>
        /// Used by ParseLines, which fills id from the WorldID line; without that line the id stays
        /// 0.
        /// </summary>
        DmPack()//private constructor for parsing
        {

        }

        private int getTrophyCount()
        {
            int count = 0;
            for (int i = 0; i < locked.Count; i++)
            {
              for (int j = 0; j < completionInfo[i].Length; j++)
                {
                    if (completionInfo[i][j] == LEVEL_WIN)
                    {
                        count++;
                    }
                }
            }
            return count;
        }
        public int getNodeCount()
        {
            return locked.Count;
        }
        /// <summary>
        /// Throws ArgumentOutOfRangeException for a node index outside the list, unlike the
        /// range-checked accessors below.
        /// </summary>
        public int getLevelCount(int nodeId)
        {
            return completionInfo[nodeId].Length;
        }
        public void addNode(int lvlNum, bool locked)
        {
            this.locked.Add(locked);
            // A new node's levels all start at 0, LEVEL_LOCKED.
            completionInfo.Add(new int[lvlNum]);
        }

        public void addNode(int[] states, bool locked)
        {
            this.locked.Add(locked);
            // Stores the caller's array itself, so later writes through either reference are
            // shared.
            completionInfo.Add(states);
        }
        public void setNodeLock(int node, bool isLocked)
        {
                locked[node] = isLocked;
        }
        public void setAttr(string name, string val)
        {
            if (customAttrs.ContainsKey(name))
            {
                customAttrs[name] = val;
            }
            else
            {
                customAttrs.Add(name, val);
            }
        }
        /// <summary>
        /// A missing name yields null rather than throwing.
        /// </summary>
        public string getAttr(string name)
        {
            if (customAttrs.ContainsKey(name))
            {
                return customAttrs[name];
            }
            else
            {
                return null;
            }
        }
        public void lockAll()
        {
            for (int i = 0; i < completionInfo.Count; i++)
            {
                for (int j = 0; j < completionInfo[i].Length; j++)
                {
                    // Resets every node to its first three levels unlocked and the rest locked,
                    // discarding any completion; a node with two levels gets both unlocked. Node
                    // lock flags are left as they are.
                    if (j < 3)
                    {
                        completionInfo[i][j] = LEVEL_UNLOCKED;
                    }
                    else
                    {
                        completionInfo[i][j] = LEVEL_LOCKED;
                    }
                }
            }
        }
        /// <summary>
        /// Sets every level of every node to LEVEL_UNLOCKED, which also wipes completion states;
        /// node lock flags are unchanged.
        /// </summary>
        public void unlockAll()
        {
            for (int i = 0; i < completionInfo.Count; i++)
            {
                for (int j = 0; j < completionInfo[i].Length; j++)
                {
                    if (j < 3)
                    {
                        completionInfo[i][j] = LEVEL_UNLOCKED;
                    }
                    else
                    {
                        completionInfo[i][j] = LEVEL_UNLOCKED;
                    }
                }
            }
        }

        public bool isNodeLocked(int nodeNum)
        {
            if (nodeNum <= 0 || nodeNum >= locked.Count)
            {
                return false;
            }
            else
            {
                return locked[nodeNum];
            }
        }

        /// <summary>
        /// True only when every level is LEVEL_WIN; a node with no levels counts as complete, an
        /// invalid index as not complete.
        /// </summary>
        public bool isNodeComplete(int nodeNum)
        {
            if (nodeNum < 0 || nodeNum >= locked.Count)
            {
                return false;
            }
            else
            {
                int[] levels = completionInfo[nodeNum];
                for (int i = 0; i < levels.Length; i++)
                {
                    if (!(levels[i] == LEVEL_WIN))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        /// <summary>
        /// True when every level is COMPLETE or WIN; one UNLOCKED or LOCKED level returns false,
        /// and an empty node returns true.
        /// </summary>
        public bool isNodePartiallyComplete(int nodeNum)
        {
            if (nodeNum < 0 || nodeNum >= locked.Count)
            {
                return false;
            }
            else
            {
                int[] levels = completionInfo[nodeNum];
                for (int i = 0; i < levels.Length; i++)
                {
                    if (levels[i] != LEVEL_WIN && levels[i] != LEVEL_COMPLETE)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool isLevelLocked(int nodeNum, int levelNum)
        {
            if (nodeNum < 0 || nodeNum >= locked.Count)
            {
                return false;
            }
            else
            {
                int[] levels = completionInfo[nodeNum];
                if (levelNum <= 0 || levelNum >= levels.Length)
                {
                    return false;
                }
                else
                {
                    return levels[levelNum] == LEVEL_LOCKED;
                }
            }
        }

        /// <summary>
        /// Unlocks only the first LEVEL_LOCKED level in array order; if none is locked or the index
        /// is invalid, nothing changes.
        /// </summary>
        public void unlockNextLevel(int nodeNum)
        {
            if (nodeNum < 0 || nodeNum >= locked.Count)
            {
                return;
            }
            else
            {
                int[] levels = completionInfo[nodeNum];
                for (int i = 0; i < levels.Length; i++)
                {
                    if (levels[i] == LEVEL_LOCKED)
                    {
                        levels[i] = LEVEL_UNLOCKED;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Forces LEVEL_LOCKED even over a completed level, bypassing the raise-only rule of
        /// setLevelCompleteState.
        /// </summary>
        public void lockLevel(int nodeNum, int levelNum)
        {
            if (nodeNum < 0 || nodeNum >= locked.Count)
            {
                return;
            }
            int[] levels = completionInfo[nodeNum];
            if (levelNum < 0 || levelNum >= levels.Length)
            {
                return;
            }
            levels[levelNum] = LEVEL_LOCKED;
        }

        /// <summary>
        /// Out-of-range node or level indexes read as LEVEL_LOCKED instead of throwing.
        /// </summary>
        internal int getLevelCompleteState(int nodeNum, int levelNum)
        {
            if (nodeNum < 0 || nodeNum >= locked.Count)
            {
                return LEVEL_LOCKED;
            }
            else
            {
                int[] levels = completionInfo[nodeNum];
                if (levelNum < 0 || levelNum >= levels.Length)
                {
                    return LEVEL_LOCKED;
                }
                else
                {
                    return levels[levelNum];
                }
            }
        }

        internal void setLevelCompleteState(int nodeNum, int levelNum, int state)
        {
            if (nodeNum < 0 || nodeNum >= locked.Count)
            {
                return;
            }
            else
            {
                int[] levels = completionInfo[nodeNum];
                if (levelNum < 0 || levelNum >= levels.Length)
                {
                    return;
                }
                else
                {
                    // Values other than the four states are ignored, and a valid state is written
                    // only when higher, so replaying a level at COMPLETE never erases a WIN.
                    if (state == LEVEL_LOCKED || state == LEVEL_UNLOCKED || state == LEVEL_COMPLETE || state == LEVEL_WIN)
                    {
                        if (state > levels[levelNum])
                        {
                            levels[levelNum] = state;
                        }
                    }
                    // Setting the last level of a node unlocks the next node whatever state was
                    // passed; the last node has no successor. Example: with node 0 of 5 levels,
                    // setting level 4 clears locked[1].
                    if (levelNum == levels.Length-1)
                    {
                        if (nodeNum >= 0 && nodeNum < locked.Count - 1)
                        {
                            locked[nodeNum + 1] = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes "{", "WorldID:&lt;id&gt;", "LockInfo:" with comma-joined True/False flags, one
        /// "Node:" line of comma-joined states per node, one trimmed "name:value" line per
        /// attribute, then "}".
        /// </summary>
        public void DataToString(StringBuilder sb)
        {
            sb.AppendLine("{");
            sb.AppendLine(PARAM_WORLD_ID+":"+ID);
            sb.Append(PARAM_LOCKED_INFO+":");
            for(int i = 0; i < locked.Count; i++)
            {
                sb.Append(locked[i].ToString());
                if (i < locked.Count - 1)
                {
                    sb.Append(",");
                }
            }
            sb.AppendLine();
            for (int i = 0; i < completionInfo.Count; i++)
            {
                sb.Append(PARAM_NODE+":");
                for (int j = 0; j < completionInfo[i].Length; j++)
                {
                    sb.Append(completionInfo[i][j].ToString());
                    if (j < completionInfo[i].Length - 1)
                    {
                        sb.Append(",");
                    }
                }
                sb.AppendLine();
            }
            foreach (KeyValuePair<String, String> pair in customAttrs)
            {
                sb.AppendLine(pair.Key + ":"+pair.Value.Trim());
            }
            sb.AppendLine("}");
        }       

        /// <summary>
        /// Lines without a colon, such as the braces, are skipped; the rest split at the first
        /// colon only, so attribute values may contain colons.
        /// </summary>
        public static DmPack ParseLines(List<string> nodeLines)
        {
            DmPack pack = new DmPack();
            // Node lines take lock flags from LockInfo in order, so LockInfo must come first;
            // before it, this one-element array gives the first node false and a second node
            // throws IndexOutOfRangeException.
            bool[] locksParsed = new bool[1];
            int nodeCount = 0;
            foreach (String line in nodeLines)
            {
                string[] parts = line.Split(new char[]{':'}, 2);
                if (parts.Length == 2)
                {
                    String paramName = parts[0];
                    String paramValue = parts[1];
                    if (paramName.Equals(PARAM_WORLD_ID))
                    {
                        // A non-numeric id throws FormatException, which is not caught here.
                        pack.id = int.Parse(paramValue);
                    }
                    else if (paramName.Equals(PARAM_LOCKED_INFO))
                    {
                        String[] lockInfos = paramValue.Split(',');
                        locksParsed = new bool[lockInfos.Length];
                        for (int i = 0; i < lockInfos.Length; i++)
                        {
                            // Boolean.Parse accepts the True/False text DataToString writes,
                            // ignoring case, and throws on anything else.
                            locksParsed[i] = Boolean.Parse(lockInfos[i]);
                        }

                    }
                    else if (paramName.Equals(PARAM_NODE))
                    {
                        String[] levelStates = paramValue.Split(',');
                        int[] levelCompleteArray = new int[levelStates.Length];
                        for (int i = 0; i < levelStates.Length; i++)
                        {

                            // A non-numeric entry becomes 0, LEVEL_LOCKED; since splitting an
                            // empty value yields one empty entry, a node written as "Node:" reads
                            // back with one locked level.
                            try
                            {
                                levelCompleteArray[i] = Int32.Parse(levelStates[i]);
                            }
                            catch (FormatException)
                            {
                                levelCompleteArray[i] = 0;
                            }
                        }
                        pack.addNode(levelCompleteArray, locksParsed[nodeCount++]);
                    }
                    else
                    {
                        // Values are stored as read, without the Trim DataToString applies when
                        // writing.
                        pack.setAttr(paramName, paramValue);
                    }

                }
            }
            return pack;
        }
    }
}
