/*
 * Progress of a task: not started, in progress or complete.
 */
namespace Zenrovio.Inspire.Main.Autofit
{
    public enum ProgressStatus
    {
        NotStarted,
        InProgress,
        Complete
    }
}
