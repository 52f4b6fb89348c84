/*
 * Anything that can report its Y position through getY.
 */
namespace RalveBex.Framework.UI
{
    public interface IHasY
    {
        float getY();
    }
}
