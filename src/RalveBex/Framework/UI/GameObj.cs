/*
 * Anything whose state is advanced by Update with elapsed time.
 */
namespace RalveBex.Framework.UI
{
    public interface GameObj
    {
        void Update(float dt);
    }
}
