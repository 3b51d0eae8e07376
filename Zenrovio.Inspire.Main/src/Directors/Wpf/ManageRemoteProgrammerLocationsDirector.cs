using System;
using System.Windows;
using System.Windows.Controls;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection;
using Zenrovio.Inspire.Main.Dialogs;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// This class handles control for Manage Remote Programmer Locations.
    /// </summary>
    public class ManageRemoteProgrammerLocationsDirector
    {
        /// <summary>
        /// Initializes a new instance of the ManageRemoteProgrammerLocationsDirector class.
        /// </summary>
        public ManageRemoteProgrammerLocationsDirector(WPFDialog parentWindow)
        {
            ParentWindow = parentWindow;
            HostPanel = new ManageRemoteProgrammerLocationsPanel();
        }

        /// <summary>
        /// Gets the ManageRemoteProgrammerLocationsViewModel.
        /// </summary>
        protected ManageRemoteProgrammerLocationsViewModel ViewModel { get; private set; }

        /// <summary>
        /// Gets the container for controls.
        /// </summary>
        private ManageRemoteProgrammerLocationsPanel HostPanel { get; set; }

        /// <summary>
        /// Gets the DialogWindow that contains this object.
        /// </summary>
        private WPFDialog ParentWindow { get; set; }

        /// <summary>
        /// Show this panel.
        /// </summary>
        public void Show()
        {
            ActivateViewModel();
            ParentWindow.Content = HostPanel;
            ParentWindow.Title = UITranslator.GetString(InspireStringKeys.Name_ManageRemoteLocations);
        }

        /// <summary>
        /// Hide this panel.
        /// </summary>
        public void Hide()
        {
            DeactivateViewModel();
        }

        /// <summary>
        /// Activates the ViewModel.
        /// </summary>
        private void ActivateViewModel()
        {
            // A fresh view model is created on every Show.
            ViewModel = new ManageRemoteProgrammerLocationsViewModel();
            ViewModel.AddCommandExecuted += ViewModel_AddCommandExecuted;
            ViewModel.CancelCommandExecuted += ViewModel_CancelCommandExecuted;
            HostPanel.ViewModel = ViewModel;
        }

        /// <summary>
        /// Deactivates the ViewModel.
        /// </summary>
        private void DeactivateViewModel()
        {
            // Fails if Show never ran, as ViewModel would then be null.
            ViewModel.AddCommandExecuted -= ViewModel_AddCommandExecuted;
            ViewModel.CancelCommandExecuted -= ViewModel_CancelCommandExecuted;

            HostPanel.ViewModel = null;
        }

        /// <summary>
        /// Handles the Command on the ViewModel.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Additional information about the event</param>
        private void ViewModel_AddCommandExecuted(object sender, EventArgs e)
        {
            // The dialog is given the view model's AddAvailableLocation method as its delegate, so
            // added locations go to that model.
            AddRemoteProgrammerLocationDialog.Start(new AddRemoteProgrammerLocation(ViewModel.AddAvailableLocation));
        }

        /// <summary>
        /// Handles the CancelCommand on the ViewModel.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Additional information about the event</param>
        private void ViewModel_CancelCommandExecuted(object sender, EventArgs e)
        {
            if (ParentWindow != null)
            {
                ParentWindow.ForceClose();
            }

            // Cancel deactivates here, so a later Hide would run the deactivation a second time.
            DeactivateViewModel();
        }
    }
}
