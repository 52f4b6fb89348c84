/*
 * Holds two board-size constants, COL_SIZE 9 and ROW_SIZE 6.
 */
namespace RalveBex.Game.Puzzle
{
    public class TileRenderer
    {
        public const int COL_SIZE = 9;
        public const int ROW_SIZE = 6;
    }
}
