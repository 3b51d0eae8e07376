/*
 * Separator kept in the menu only when the application is in full mode and the configuration
 * supports printing; either missing condition removes it.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    public class MenuItem_Zenrovio_PrintBase_Separator : MenuItem_Separator
    {
        public override int RemovedState()
        {
            if (!AppController.Instance.InspireIsInFullMode ||
                !UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.Printing))
            {
                return (int)MenuCommandState.MF_REMOVED;
            }
            return (int)MenuCommandState.MF_DISABLED;
        }
    }
}
