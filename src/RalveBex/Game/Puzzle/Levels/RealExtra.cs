/*
 * Runtime copy of one XML extra, plus store price text that stays empty until fetched.
 */
namespace RalveBex.Game.Puzzle.Levels {
    public class RealExtra {
        public string psmId;
        public string extraId;
        public int internalId;
        public string extraType;
        public string extraData;
        public int defaultStatus;
        public string price = "";
    }
}
