// Stand-in for the PlayStation Mobile SDK (Sce.PlayStation.HighLevel.UI): the game imports the namespace
// and uses none of its types.
namespace Sce.PlayStation.HighLevel.UI
{
    public class UISystem
    {
    }
}
