/*
 * Keeps this separator in the menu when the configuration turns on at least one of three
 * customer-care features, and removes it otherwise. Enabling and the other states come from
 * MenuItem_Separator.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    public class MenuItem_Help_EmailSupport_Separator : MenuItem_Separator
    {
        public override int RemovedState()
        {
            // The ors short-circuit, so no further feature is queried once one matches.
            bool showSupportItem = UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.ShowZenrovioCustomerCare) ||
                                                   UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.ShowBrarilioCustomerCare) ||
                                                   UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.ShowTaldaVanCustomerCare);

            if (!showSupportItem)
            {
                return (int)MenuCommandState.MF_REMOVED;
            }
            return (int)MenuCommandState.MF_DISABLED;
        }
    }
}
