// Stand-in for the PlayStation Mobile SDK (Sce.PlayStation.Core.Environment): the common dialog states.
namespace Sce.PlayStation.Core.Environment
{
    public enum CommonDialogState
    {
        None,
        Running,
        Finished
    }

    public enum CommonDialogResult
    {
        OK
    }
}
