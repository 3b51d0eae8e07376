/*
 * Status of a sync progress item: not started, in progress, complete.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    public enum SyncProgressItemStatus
    {
        NotStarted,
        InProgress,
        Complete
    }
}
