/*
 * Patient browser list modes: search results, recent patients, or none.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBrowser
{
    public enum ViewMode
    {
        Search,
        Recent,
        None
    }
}
