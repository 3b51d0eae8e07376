/*
 * Tools menu item that opens a modal dialog for choosing the cloud database environment. The item
 * appears only when the FirebaseDatabaseEnvironment app setting equals "Prompt". The view model is
 * built from the service provider's current DatabaseEnvironment, and its CloseRequested event is
 * what closes the dialog.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.FittingViews.WPF.TeleHear;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.GlobalViews.WPF;

namespace Zenrovio.Inspire.Main
{
    public class MenuItem_Tools_CloudEnvironment : IRemovableCommand
    {
        #region Public Methods

        #region Action

        public void Action()
        {
            DatabaseSelectionView view = new DatabaseSelectionView();
            DatabaseSelectionViewModel viewModel = new DatabaseSelectionViewModel(CloudManager.Instance.ServiceProvider.DatabaseEnvironment);
            WPFDialog dialog = new WPFDialog { Content = view, DataContext = viewModel, Title = "Please Select Your Preferred Cloud Environment", WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner, ShowInTaskbar = true };

            // The handler is declared before it is assigned so the lambda can refer to itself and
            // unsubscribe on the first CloseRequested. This leaves no subscription behind once the
            // dialog closes.
            EventHandler handler = null;
            handler = (sender, e) =>
                {
                    viewModel.CloseRequested -= handler;
                    dialog.Close();
                };
            viewModel.CloseRequested += handler;
            // ShowDialog blocks until the handler calls dialog.Close.
            dialog.SetModal(true);
            dialog.ShowDialog();
        }

        #endregion Action

        public int CheckedState()
        {
            return ComponentFactory.MenuManager.Unchecked;
        }

        #region DisplayString

        /// <summary>
        /// Return the display string for the cloud environment menu.
        /// </summary>
        /// <returns>The string value for display</returns>
        public string DisplayString()
        {
            return "Cloud Environment";
        }

        #endregion DisplayString

        #region EnabledState

        public int EnabledState()
        {
            return ComponentFactory.MenuManager.Enabled;
        }

        #endregion EnabledState

        public int RadioState()
        {
            return ComponentFactory.MenuManager.Unchecked;
        }

        #endregion Public Methods

        #region RemovedState

        /// <summary>
        /// The menu is shown only when the database environment setting asks for a prompt.
        /// </summary>
        /// <returns><see cref="ComponentFactory.MenuManager.Normal">Normal</see> if the setting is "Prompt",
        /// otherwise <see cref="ComponentFactory.MenuManager.Removed">Removed</see>.</returns>
        public int RemovedState()
        {
            // The comparison is exact and case-sensitive, so any other value, including "prompt",
            // removes the item.
            return SDKAppSettings.GetAppSettingFromAnywhere("FirebaseDatabaseEnvironment") == "Prompt"
                ? ComponentFactory.MenuManager.Normal
                : ComponentFactory.MenuManager.Removed;
        }

        #endregion RemovedState
    }
}
