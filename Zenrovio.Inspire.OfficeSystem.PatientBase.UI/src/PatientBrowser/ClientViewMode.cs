/*
 * Client detail panels to show; Sessions is fixed at zero.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBrowser
{
    public enum ClientViewMode
    {
        Sessions = 0,
        Comments,
        Profile
    }
}
