/*
 * Menu command that opens the product help from the main view and marks the request as coming from
 * the PFS menu. It is always enabled when present, and it is removed when the configuration lacks
 * the help feature.
 */
using Zenrovio.Framework;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main
{
    using GlobalResources = Zenrovio.Inspire.Framework.GlobalResources;
    public class MenuItem_Help_PFS_PFS : IRemovableCommand
    {
        public void Action()
        {
			InspireHelp.DisplayHelp(InspireController.Instance.View, HelpAccessMethod.PFSMenu);
        }

        public string DisplayString()
        {
            return GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.PFSHelp);
        }

        public int EnabledState()
        {
            return (int) MenuCommandState.MF_ENABLED;
        }

        public int CheckedState()
        {
            return (int) MenuCommandState.MF_UNCHECKED;
        }

        public int RadioState()
        {
            return (int)MenuCommandState.MF_UNCHECKED;
        }
        public int RemovedState()
        {
            // MF_DISABLED is the value these items return to stay in the menu; whether the item is
            // enabled is decided separately by EnabledState.
            if (!UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.InspireHelp))
            {
                return (int)MenuCommandState.MF_REMOVED;
            }
            return (int)MenuCommandState.MF_DISABLED;
        }
    }
}
