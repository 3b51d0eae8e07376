/*
 * Lists the two preferences tabs a view can select, Basic and Advanced.
 */
namespace Zenrovio.nFusionUpdater.ServiceManager
{
    public enum PreferencesTab
    {
        Basic,
        Advanced
    }
}
