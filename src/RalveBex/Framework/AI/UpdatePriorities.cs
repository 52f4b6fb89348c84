/*
 * Update priority levels; only the game-state level is defined.
 */
namespace RalveBex.Framework.AI
{
    public enum UpdatePriorities
    {
        GAMESTATE = 0
    }
}
