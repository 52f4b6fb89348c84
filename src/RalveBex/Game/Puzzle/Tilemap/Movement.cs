namespace RalveBex.Game.Puzzle.Tilemap
{
    public enum Movement
    {
        NORMAL = Common.MOVE_WALK,
        HOPPING = Common.MOVE_HOP
    }
}
