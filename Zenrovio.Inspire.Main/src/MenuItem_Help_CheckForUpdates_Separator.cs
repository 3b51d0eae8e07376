/*
 * Keeps or drops a menu separator according to the update feature. It is removed only when the
 * updater is not allowed and the configuration also lacks the update-check feature. It is enabled
 * only while online, with an updater available and the product registered.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Directors;

namespace Zenrovio.Inspire.Main
{
    public class MenuItem_Help_CheckForUpdates_Separator : MenuItem_Separator
    {
        public override int RemovedState()
        {
            if (!UpdaterDirector.IsUpdaterAllowed() &&
                !UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.CheckForUpdates))
            {
                return (int)MenuCommandState.MF_REMOVED;
            }
            return (int)MenuCommandState.MF_DISABLED;
        }

        public override int EnabledState()
        {
            if ((WebHelper.IsConnectedToInternet && UpdaterDirector.IsUpdaterAvailable() && UpdaterDirector.IsInspireRegistered()))
            {
                return (int) MenuCommandState.MF_ENABLED;
            }
            return (int) MenuCommandState.MF_DISABLED;
        }
    }
}
