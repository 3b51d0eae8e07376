/*
 * Help menu command that opens the T2 remote programming worksheet, passing the main controller's
 * view, under a translated menu label. Its visibility comes from RemovedState, while the item
 * always reports itself as enabled, unchecked and not a radio choice.
 */
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main
{
    public class MenuItem_Help_T2RemoteProgramming : IRemovableCommand
    {
        public void Action()
        {
            InspireHelp.DisplayT2RemoteProgrammingWorksheet(InspireController.Instance.View);
        }

        public string DisplayString()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.T2RemoteProgramming);
        }

        /// <summary>
        /// Shown only in full mode with the T2Help UI feature. Despite its name, the variable
        /// decides visibility, not the enabled state.
        /// </summary>
        public int RemovedState()
        {
            bool enabled = AppController.Instance.InspireIsInFullMode;
            // The feature check is short-circuited, so it is only queried in full mode. Outside
            // full mode the item is removed whatever the feature setting says.
            enabled = enabled && UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.T2OnDemandWorksheet);
            return !enabled ? ComponentFactory.MenuManager.Removed : ComponentFactory.MenuManager.Normal;
        }

        public int EnabledState()
        {
            return ComponentFactory.MenuManager.Enabled;
        }

        public int CheckedState()
        {
            return ComponentFactory.MenuManager.Unchecked;
        }

        public int RadioState()
        {
            return ComponentFactory.MenuManager.Unchecked;
        }
    }
}
