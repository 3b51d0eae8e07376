/*
 * Maintenance areas selectable in options: data, sync and users.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Options
{
    public enum MaintenanceMode
    {
        Data,
        Sync,
        Users
    }
}
