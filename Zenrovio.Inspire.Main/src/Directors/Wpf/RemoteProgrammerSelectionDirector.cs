using System.Diagnostics.CodeAnalysis;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection;
using Zenrovio.Inspire.Main.Dialogs;
using InspireStringEnums;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Standalone director, not a fitting director, that places the remote programmer selection
    /// panel in a given dialog.
    /// </summary>
    public class RemoteProgrammerSelectionDirector
    {
        #region Constructors and Finalizer

        public RemoteProgrammerSelectionDirector(WPFDialog parentWindow)
        {
            ParentWindow = parentWindow;

            // Setup the views
            HostPanel = new RemoteProgrammerSelectionPanel();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Return the ViewModel as a RemoteProgrammerSelectionViewModel
        /// </summary>
        protected RemoteProgrammerSelectionViewModel ViewModel { get; private set; }

        /// <summary>
        /// The host Panel that is the root view of this director
        /// </summary>
        private RemoteProgrammerSelectionPanel HostPanel { get; set; }

        // Reference to the Hosting Dialog 
        private WPFDialog ParentWindow { get; set; }
        #endregion


        #region ViewController Membership

        /// <summary>
        /// Start this director
        /// </summary>
        public void Show()
        {
            // The view model is bound before the panel becomes the dialog's content.
            ActivateViewModel();

            // Set the Dialog's content
            ParentWindow.Content = HostPanel;
            
            ParentWindow.Title = UITranslator.GetString(InspireStringKeys.GlobalDialogs_Title_RP_CFG);
        }

        /// <summary>
        /// Stop this director
        /// </summary>
        public void Hide()
        {
            DeactivateViewModel();
        }
        #endregion

        #region ViewModel Membership

        //Initializes RemoteProgrammerInitiationManager and Activates the ViewModel
        private void ActivateViewModel()
        {
            // Runs on every activation, before the view model is created.
            RemoteProgrammerInitiationManager.Initialize();

            ViewModel = new RemoteProgrammerSelectionViewModel(
                InspireController.Instance.BeginInvoke, 
                InspireController.Instance.CommunicationsController,
                new ProgrammerSelectionUIProxy(),
                new DelegateCommand(obj => OnManageLocationsCommandExecuted()));

            ViewModel.CancelCommandExecuted += RemoteProgrammerSelectionViewModel_CancelCommandExecuted;
            HostPanel.ViewModel = ViewModel;
        }

        //Deactivates the ViewModel
        private void DeactivateViewModel()
        {
            ViewModel.CancelCommandExecuted -= RemoteProgrammerSelectionViewModel_CancelCommandExecuted;
            HostPanel.ViewModel = null;
        }

        #endregion

        #region Event Handlers

        //Runs when the Cancel Command is executed on any button closing the RPCFG dialog
        //Raised from ViewModel
        private void RemoteProgrammerSelectionViewModel_CancelCommandExecuted(object sender, System.EventArgs e)
        {
            // Closes the dialog first, then detaches, so a later Hide would try to detach again.
            if (ParentWindow != null)
            {
                // Close the window.
                ParentWindow.ForceClose();
            }

            DeactivateViewModel();
        }

        private void OnManageLocationsCommandExecuted()
        {
            // After the locations dialog returns, the list is reloaded so edits made there appear.
            ManageRemoteProgrammerLocationsDialog.Start();
            ViewModel.RefreshAvailableLocations();
        }
        #endregion
    }
}
