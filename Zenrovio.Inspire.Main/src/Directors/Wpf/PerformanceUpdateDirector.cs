using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using Microsoft.WindowsAPICodePack.Taskbar;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using Zenrovio.Inspire.Main.Dialogs;
using InspireStringEnums;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Handles launching the performance update view
    /// </summary>
    [InheritedExport(typeof(ICanAccessTaskbar))]
    internal class PerformanceUpdateDirector : FittingDirector, ICanAccessTaskbar
    {
        #region Constructors and Finalizer

        /// <summary>
        /// Builds the view, the view model and its services up front, so Show only has to attach
        /// them; the warning about sides that cannot be upgraded is raised here, before the dialog
        /// is shown.
        /// </summary>
        public PerformanceUpdateDirector(WPFFittingDialog parentDialog)
            : base(parentDialog)
        {
            parentDialog.Title = string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.PerformanceUpdateDirector_PerformanceUpdate));

            // Setup the views
            HostPanel = new PerformanceUpdateWindow();

            // Since this is starting out directly from Main menu. 
            this.State.CurrentSide = Side.Binaural;

            // One provider serves as the best-fit, display, firmware-upgrade and extra service
            // source for the view model; registering this director as ICanAccessTaskbar lets the
            // update report through the taskbar.
            DataContextServiceProvider dataContextProvider = new DataContextServiceProvider(State);
            dataContextProvider.AddService<ICanAccessTaskbar>(this);

            // Setup the ViewModel and related sub-ViewModels
            this.PUViewModel = new PerformanceUpdateViewModel(dataContextProvider, //Best Fit Provider
                                                            dataContextProvider, //display services
                                                            dataContextProvider, //firmware upgrade provider
                                                            new ProgressPageViewModel(this),
                                                             dataContextProvider);

            // None and Unknown both mean there is no side to warn about, so the message appears
            // only for a real side.
            Side cannotPerformUpgradeSide = PUViewModel.CannotPerformUpgradeSide;
            if (cannotPerformUpgradeSide != Side.None && cannotPerformUpgradeSide != Side.Undefined)
            {
                InspireController.Instance.DisplayCannotPerformUpgrade("", PUViewModel.CannotPerformUpgradeSide);
            }

            // Runs after the view model exists, so base setup can rely on it.
            InitializeDirector();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The PerformanceUpdateViewModel this director manages
        /// </summary>
        protected PerformanceUpdateViewModel PUViewModel { get; private set; }

        /// <summary>
        /// The host Panel that is the root view of this director
        /// </summary>
        private PerformanceUpdateWindow HostPanel { get; set; }

        #endregion

        #region ViewController Membership

        /// <summary>
        /// Show the view
        /// </summary>
        public override void Show()
        {
            // Guards against subscribing CloseCommandExecuted twice when Show is called while
            // already showing.
            if (!IsShowing)
            {
                PUViewModel.IsActive = true;
                HostPanel.DataContext = PUViewModel;
                ((Dialogs.WPFFittingDialog)Dialog).Content = HostPanel;
                PUViewModel.CloseCommandExecuted += PUViewModel_CloseCommandExecuted;
            }

            base.Show();
        }

        /// <summary>
        /// Hide the view.
        /// </summary>
        public override void Hide()
        {
            // Unsubscribing here pairs with the subscription in Show, so a later Show does not add
            // a second handler.
            PUViewModel.CloseCommandExecuted -= PUViewModel_CloseCommandExecuted;

            HostPanel.DataContext = null;
            PUViewModel.IsActive = false;

            base.Hide();
        }

        /// <summary>
        /// Close the performance update
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">EventArgs</param>
        private void PUViewModel_CloseCommandExecuted(object sender, EventArgs e)
        {
            // With no reads pending, only the UI is reset, and that is queued rather than run
            // inside the close handler. With reads still pending, the fitting is ended without
            // saving and the session is left.
            if (!PUViewModel.WaitingOnReads)
            {
                // Reset UI
                AppController.Instance.BeginInvoke.BeginInvoke(new Action(AppController.Instance.ResetAfterIdentityChange));
            }
            else
            {
                AppController.Instance.ForceTerminateFittingWithoutSave(() =>
                {
                    // Cannot save here, expectation is that Performance Update does not modify the model/instrument
                    // This exits the inspire session.
                    AppController.Instance.ExitSession();

                    AppController.Instance.NavigateToWelcome();
                });
            }

            // The communications view is refreshed whichever branch ran: wireless detections are
            // cleared and quick connect is selected again. The cast yields null when another view
            // is current, and then this step is skipped.
            CommunicationsView communicationsView = AppController.Instance.CommunicationsController.CurrentView as CommunicationsView;
            if (communicationsView != null)
            {
                CommunicationsViewModel communicationsViewModel = communicationsView.CommunicationsViewModel;
                communicationsViewModel.ClearAllWirelessDevicesDetected();
                communicationsViewModel.ConnectionTaskViewModel.QuickConnectSelectCommand.Execute(null);
                communicationsViewModel.ConnectionTaskViewModel.FireUIEvents_SelectedStates();
                communicationsViewModel.ConnectionTaskViewModel.FireUIEvents_EnabledStates();
            }

            // Dialog may already be null, so closing is skipped in that case.
            if (Dialog != null)
            {
                // close the window.
                Dialog.ForceClose();
            }
        }

        #endregion

        /// <summary>
        /// Determines whether the taskbar API is supported and the window state allows getting updated
        /// </summary>
        public bool IsTaskbarAccessible
        {
            get
            {
                // Both conditions must hold: the main view must be a top-level window and the
                // platform must support the taskbar API.
                return InspireController.Instance.View.IsTopLevelWindow && TaskbarManager.IsPlatformSupported;
            }
        }
    }
}
