/*
 * Import states with fixed values: initial, normal and cannot locate.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    public enum ProHearImportState
    {
        Initial = 0,
        Normal = 1,
        CannotLocate = 2
    }
}
