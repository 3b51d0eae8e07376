using Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection;
using System;
using System.Windows.Controls;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Add a Remote Programmer Location
    /// </summary>
    public class AddRemoteProgrammerLocationDirector
    {
        /// <summary>
        /// Callback that receives each location the user adds; this director does not store the
        /// location itself.
        /// </summary>
        AddRemoteProgrammerLocation AddLocation;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddRemoteProgrammerLocationDirector" /> class.
        /// </summary>
        /// <param name="parentWindow">The parent window.</param>
        public AddRemoteProgrammerLocationDirector(WPFDialog parentWindow, AddRemoteProgrammerLocation addLocation)
        {
            ParentWindow = parentWindow;
            HostPanel = new AddRemoteProgrammerLocationPanel();
            AddLocation = addLocation;
        }
        
        /// <summary>
        /// Gets the view model.
        /// </summary>
        /// <value>The view model object.</value>
        protected AddRemoteProgrammerLocationViewModel ViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the host panel.
        /// </summary>
        /// <value>The host panel.</value>
        private AddRemoteProgrammerLocationPanel HostPanel
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the parent window.
        /// </summary>
        /// <value>The parent window.</value>
        private WPFDialog ParentWindow
        {
            get;
            set;
        }

        /// <summary>
        /// Shows this instance.
        /// </summary>
        public void Show()
        {
            // The view model is built before the panel is shown, so the panel never appears
            // without bindings.
            ActivateViewModel();
            ParentWindow.Content = HostPanel;
            ParentWindow.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LANGStrId1642578);
        }

        /// <summary>
        /// Hides this instance.
        /// </summary>
        public void Hide()
        {
            // Hide only detaches the view model; it does not close the window.
            DeactivateViewModel();
        }

        /// <summary>
        /// Activates the view model.
        /// </summary>
        private void ActivateViewModel()
        {
            // A new view model for each Show, so entries from an earlier show are not carried
            // over.
            ViewModel = new AddRemoteProgrammerLocationViewModel();
            ViewModel.CancelCommandExecuted += ViewModel_CancelCommandExecuted;
            ViewModel.RemoteProgrammerLocationAdded += ViewModel_RemoteProgrammerLocationAdded;

            HostPanel.ViewModel = ViewModel;
        }

        /// <summary>
        /// Deactivates the view model.
        /// </summary>
        private void DeactivateViewModel()
        {
            // Needs ActivateViewModel to have run; before the first Show, ViewModel is null.
            ViewModel.RemoteProgrammerLocationAdded -= ViewModel_RemoteProgrammerLocationAdded;
            ViewModel.CancelCommandExecuted -= ViewModel_CancelCommandExecuted;

            HostPanel.ViewModel = null;
        }

        /// <summary>
        /// Handles the RemoteProgrammerLocationAdded event of the ViewModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RemoteProgrammerLocationEventArgs"/> instance containing the event data.</param>
        private void ViewModel_RemoteProgrammerLocationAdded(object sender, RemoteProgrammerLocationEventArgs e)
        {
            // Passed straight to the caller's delegate; the dialog stays open after a location is
            // added.
            AddLocation(e.Location);
        }

        /// <summary>
        /// Handles the CancelCommandExecuted event of the ViewModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ViewModel_CancelCommandExecuted(object sender, EventArgs e)
        {
            if (ParentWindow != null)
            {
                ParentWindow.ForceClose();
            }

            // After closing, handlers are removed so the view model no longer calls back into this
            // director.
            DeactivateViewModel();
        }
    }
}
