/*
 * Hosts the receiver change view inside a fitting dialog and binds a new view model to it each
 * time the dialog is shown. The constructor sets the title and builds the view and a service
 * provider over the fitting state. Show then creates the view model from that provider, wires its
 * close event and a binaural-instrument-change subscription, and puts the view in the dialog. Hide
 * undoes both subscriptions and detaches the view model, and a close request from the view model
 * force-closes the dialog.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.ReceiverChange;
using Zenrovio.Inspire.Main.Dialogs;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    public class ReceiverChangeDirector : FittingDirector
    {
        #region Constructors and Finalizer

        public ReceiverChangeDirector(WPFFittingDialog parentDialog, bool isInitial, bool isReceiverChangeInProgress = false)
            : base(parentDialog)
        {
            // The title depends only on isReceiverChangeInProgress: true picks the change-task
            // name, false picks the navigation-not-supported text; with no format arguments the
            // translated text is used unchanged.
            parentDialog.Title = isReceiverChangeInProgress?string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.ReceiverChangeTask_Name_change)) : string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.ReceiverChangeDialog_Navigate_NotSupported));
            
            // Setup the views
            HostPanel = new ReceiverChangeView();
            ServiceProvider = new DataContextServiceProvider(State);
            // IsInitial is set before any view model exists, so every view model built later in
            // ActivateViewModel reads the same flag from this one provider.
            ServiceProvider.IsInitial = isInitial;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The ReceiverChangeViewModel this director manages
        /// </summary>
        protected ReceiverChangeViewModel RCViewModel { get; private set; }

        private DataContextServiceProvider ServiceProvider { get; set; }

        /// <summary>
        /// The host Panel that is the root view of this director
        /// </summary>
        private ReceiverChangeView HostPanel { get; set; }

        #endregion

        #region ViewController Membership

        /// <summary>
        /// Show the view
        /// </summary>
        public override void Show()
        {
            // The guard keeps a repeated Show from building a second view model and adding the
            // instrument-change handler twice; base.Show runs either way.
            if (!IsShowing)
            {
                ActivateViewModel();
                // InitializeDirector runs here on each first show, after the view model is active,
                // instead of in the constructor.
                InitializeDirector();
                ((Dialogs.WPFFittingDialog)Dialog).Content = HostPanel;

                State.FittingDataManager.BinauralInstrumentChanged += FittingDataManager_BinauralInstrumentChanged;
            }
            base.Show();
        }

        /// <summary>
        /// Hide the view.
        /// </summary>
        public override void Hide()
        {
            // The handler is removed before deactivation so an instrument change cannot refresh a
            // view model that is being detached.
            State.FittingDataManager.BinauralInstrumentChanged -= FittingDataManager_BinauralInstrumentChanged;

            DeactivateViewModel();
            base.Hide();
        }

        /// <summary>
        /// Initializes the Dialog
        /// </summary>
        protected override void InitializeDirector()
        {
            base.InitializeDirector();
        }

        #endregion

        #region Event Handlers

        protected void FittingDataManager_BinauralInstrumentChanged(object sender, EventArgs e)
        {
            // While shown, an instrument change reloads the current view model in place rather
            // than building a new one.
            RCViewModel.RefreshViewModel();
        }

        #endregion

        #region ViewModel Membership

        private void ActivateViewModel()
        {
            // A new view model is made on every activation, and the same provider fills all three
            // service parameters.
            this.RCViewModel = new ReceiverChangeViewModel(ServiceProvider, ServiceProvider, ServiceProvider);
            RCViewModel.CloseCommandExecuted += ReceiverChangeViewModel_CloseCommandExecuted;
            RCViewModel.IsActive = true;

            HostPanel.DataContext = RCViewModel;
        }

        private void DeactivateViewModel()
        {
            // Needs a prior ActivateViewModel, since RCViewModel is only assigned there; the
            // instance is kept but left unbound and inactive.
            RCViewModel.CloseCommandExecuted -= ReceiverChangeViewModel_CloseCommandExecuted;
            HostPanel.DataContext = null;
            RCViewModel.IsActive = false;
        }

        private void ReceiverChangeViewModel_CloseCommandExecuted(object sender, CloseCommandEventArgs e)
        {
            // Close the window
            if (Dialog != null)
            {
                Dialog.ForceClose();
            }
        }

        #endregion
    }
}
