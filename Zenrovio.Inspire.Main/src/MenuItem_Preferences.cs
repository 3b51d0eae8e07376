/*
 * Base for menu commands that open the user-preferences dialog on a chosen tab. Subclasses supply
 * the label and the tab. Action builds a WPF dialog, binds a UserPreferencesView to a view model
 * created for that tab, and shows it modally. Enablement is shared static state: every preferences
 * item reports disabled until SetPreferencesToEnabled is called, and after that all of them report
 * enabled.
 */
using System.Windows;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main
{
    using GlobalResources = Zenrovio.Inspire.Framework.GlobalResources;
    public abstract class MenuItem_Preferences : IRemovableCommand
    {
        /// <summary>
        /// Static, so one call to SetPreferencesToEnabled affects every subclass instance; nothing
        /// in this class sets it back to disabled.
        /// </summary>
        private static int _enabledState = (int) MenuCommandState.MF_DISABLED;

        public abstract string DisplayString();
        protected abstract UserPreferenceTab ActiveTab { get; }
        protected bool IsDSLioAvailable()
        {
            return MenuManager.IsDSLioAvailable();
        }

        protected static bool IsRenewalCodeAvailable()
        {
            return (UIConfigurationManager.SupportsUIConfigurationFeature(
                UIConfigurationFeature.RenewalCode));
        }

        public static void SetPreferencesToEnabled()
        {
            _enabledState = (int)MenuCommandState.MF_ENABLED;
        }

        public virtual void Action()
        {
            WPFDialog dialog = new WPFDialog();

            UserPreferencesView view = new UserPreferencesView();
            UserPreferencesViewModel viewModel = new UserPreferencesViewModel(dialog, ActiveTab);
            view.DataContext = viewModel;

            dialog.Title = GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.Preferences);
            dialog.Uid = "UserPreferencesDialog";
            dialog.ShowSystemMenu = false;
            dialog.Content = view;
            // Blocks until the dialog closes; the returned result is not used.
            dialog.ShowDialog();
        }

        /// <summary>
        /// Virtual so that subclasses can apply their own rule, as the DSLio item does.
        /// </summary>
        public virtual int EnabledState()
        {
            return _enabledState;
        }

        public virtual int CheckedState()
        {
            return (int)MenuCommandState.MF_UNCHECKED;
        }

        public virtual int RadioState()
        {
            return (int)MenuCommandState.MF_UNCHECKED;
        }

        public virtual int RemovedState()
        {
            return (int)MenuCommandState.MF_DISABLED;
        }
    }
}
