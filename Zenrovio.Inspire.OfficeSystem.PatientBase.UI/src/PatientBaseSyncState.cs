/*
 * Sync states with fixed numeric values, including two version-mismatch cases.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    public enum PatientBaseSyncState
    {
        Success = 0,
        InProgress = 1,
        Manual = 2,
        Disconnected = 3,
        Error = 4,
        IncompatibleMajorVersion=5,
        IncompatibleMinorVersion=6
    }
}
