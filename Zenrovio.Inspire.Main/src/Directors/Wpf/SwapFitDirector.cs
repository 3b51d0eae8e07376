/*
 * Hosts the swap-fit view in a fitting dialog and, once the swap is closed or aborted, starts a
 * new fitting or ends the current one. The constructor makes a child composition container that
 * exports the swap fit command manager, resolves the view model from it, and binds the dialog
 * title to the view model. When every side is identical but the instruments are not fully read,
 * Show waits behind a wait dialog for InstrumentsAreReady and then calls itself again. Closing,
 * aborting and the follow-up fitting start are posted through the application's BeginInvoke so
 * they run after the current handler returns.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Windows.Data;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.SwapFit;
using Zenrovio.Inspire.Main.Dialogs;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Sets the view in the main window for swap fit.  This handles creation of the swap fit session.
    /// </summary>
    public class SwapFitDirector : FittingDirector
    {
        /// <summary>
        /// Owned by this director and disposed in Dispose.
        /// </summary>
        private readonly CompositionContainer _Container;

        /// <summary>
        /// Gets or sets the swap fit view model.
        /// </summary>
        /// <value>
        /// The swap fit view model.
        /// </value>
        protected SwapFitViewModel SwapFitViewModel { get; private set; }
		
        /// <summary>
        /// Resolved from the scoped container and used later, in the deferred work of
        /// StartNewFitting, to reach the programmer and fitting services.
        /// </summary>
        private ICommunicationsServiceProvider _CommunicationsServiceProvider;
        
        /// <summary>
        /// Gets or sets the host panel.
        /// </summary>
        /// <value>
        /// The host panel.
        /// </value>
        private SwapFitPanel HostPanel { get; set; }

        public SwapFitDirector(WPFFittingDialog parentDialog) : base(parentDialog)
        {
            HostPanel = new SwapFitPanel { Width = 700, Height = double.NaN };
            parentDialog.Uid = "SwapFitDialog";

            // Create the scoped container that manages the hearing aid commands.
            _Container = parentDialog.Controller.CreateFittingChildContainer();
            // This export comes before the view model is resolved, so any part in this container
            // that imports IFeatureCommandExecutor receives the swap fit command manager.
            AttributedModelServices.ComposeExportedValue<IFeatureCommandExecutor>(_Container, Controller.Model.FittingDataManager.SwapFitManager.SwapFitCommandManager);
            SwapFitViewModel = _Container.GetExportedValue<SwapFitViewModel>();

            _CommunicationsServiceProvider = _Container.GetExportedValue<ICommunicationsServiceProvider>();

            SwapFitViewModel.SetEarlyCloseAction(OnEarlyClose);
            // Because this is a binding, the dialog title follows later changes to the view
            // model's Title property.
            Binding titleBinding = new Binding("Title") { Source = SwapFitViewModel };
            BindingOperations.SetBinding(parentDialog, System.Windows.Window.TitleProperty, titleBinding);
        }

        /// <summary>
        /// Shows the fitting screens.
        /// </summary>
        public override void Show()
        {
            // The handler subscribed here hides the wait dialog and calls Show again. The second
            // pass then takes the else branch, provided the instruments have been read by then.
            if (SwapFitViewModel.AreAllSidesIdentical && !SwapFitViewModel.InstrumentsCompletelyRead)
            {
                SwapFitViewModel.InstrumentsAreReady += SwapFitViewModel_InstrumentsAreReady;
                ShowWaitDialog();
            }
            else
            {
                // This guard keeps repeated Show calls from replacing the content again or
                // subscribing CloseCommandExecuted twice.
                if (!IsShowing)
                {
                    ((WPFFittingDialog)Dialog).Content = HostPanel;
                    SwapFitViewModel.IsActive = true;
                    HostPanel.DataContext = SwapFitViewModel;
                    SwapFitViewModel.CloseCommandExecuted += SwapFitViewModelCloseCommandExecuted;
                }

                base.Show();
            }
        }

        public override void Dispose()
        {
            _Container.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Marking the dialog as aborted stops a pending InstrumentsAreReady from showing the view
        /// again. If the view is already showing, the early close goes through the normal
        /// non-cancelled close path. Otherwise the new fitting is started directly.
        /// </summary>
        private void OnEarlyClose()
        {
            ((WPFFittingDialog)Dialog).Aborted = true;
            HideWaitDialog();
            if (IsShowing)
            {
                SwapFitViewModelCloseCommandExecuted(null, new CloseCommandEventArgs(false));
            }
            else
            {
                StartNewFitting();
            }
        }

        /// <summary>
        /// Handles the CloseCommandExecuted event of the SwapFitViewModel control.  This simply
        /// closes the current fitting window.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CloseCommandEventArgs"/> instance containing the event data.</param>

        void SwapFitViewModelCloseCommandExecuted(object sender, CloseCommandEventArgs e)
        {
            // During an environment-change check, this records whether the user accepted the cap
            // switch conflict, which is the case when the close was not cancelled.
            if (Controller.EnvironmentChangeObserver.IsCheckEnvironmentChangeInProgress)
            {
                Controller.EnvironmentChangeObserver.WasLastCapSwitchConflictAccepted = !e.IsCanceled;
            }
            if (Dialog != null)
            {
                Dialog.ForceClose();
            }

            if (e.IsCanceled)
            {
                // A cancelled close terminates the fitting without saving, while any other close
                // starts a new fitting from the instruments currently hosted.
                AppController.Instance.BeginInvoke.BeginInvoke(
                    new Action(() => { AppController.Instance.ForceTerminateFittingWithoutSave(); }));
            }
            else
            {
                StartNewFitting();
            }
        }

        private void StartNewFitting()
        {
            (InspireController.Instance.CommunicationsController.CurrentView as CommunicationsView)
                .SkipAudiogramConflictNextFitting = true;

            // The side is built from whichever host instruments exist. With both present it
            // becomes Right plus Left, and with none it stays None.
            var rightAI = AppController.Instance.SessionController.FittingController.Model.GetHostInstrument(Zenrovio.Hia.Audiology.Side.Right);
            var leftAI = AppController.Instance.SessionController.FittingController.Model.GetHostInstrument(Zenrovio.Hia.Audiology.Side.Left);
            Zenrovio.Hia.Audiology.Side side = Zenrovio.Hia.Audiology.Side.None;
            if (rightAI != null)
            {
                side = side.AddSide(Zenrovio.Hia.Audiology.Side.Right);
            }
            if (leftAI != null)
            {
                side = side.AddSide(Zenrovio.Hia.Audiology.Side.Left);
            }

            AppController.Instance.BeginInvoke.BeginInvoke(new Action(() =>
                {
                    AppController.Instance.ResetAfterIdentityChangeNullView();
                    if (_CommunicationsServiceProvider.GetInterface<IProgrammerServices>().IsProgrammerWireless())
                    {
                        // A missing side is passed as the address "0" to targeted discovery.
                        _CommunicationsServiceProvider.GetInterface<IWirelessProgrammerServices>().DoTargetedDiscovery(rightAI != null ? rightAI.InstrumentAddress : "0", leftAI != null ? leftAI.InstrumentAddress : "0");
                    }
                    else
                    {
                        // A wired programmer starts a ReadAndFit fitting directly for the computed
                        // side.
                        _CommunicationsServiceProvider.GetInterface<IFittingServices>().StartNewFitting(side, Inspire.Framework.Communications.CommWorkFlow.Workflows.FittingType.ReadAndFit, AppController.Instance.CreateStartFittingAidFromAudiologyInstrument(rightAI, leftAI), null, null);
                    }
                }));
        }

        public override void Hide()
        {
            HostPanel.DataContext = null;
            SwapFitViewModel.IsActive = false;
            SwapFitViewModel.CloseCommandExecuted -= SwapFitViewModelCloseCommandExecuted;
            // This handler is also removed here in case Hide runs while the director is still
            // waiting for the instruments.
            SwapFitViewModel.InstrumentsAreReady -= SwapFitViewModel_InstrumentsAreReady;

            base.Hide();
        }

        private void SwapFitViewModel_InstrumentsAreReady(object sender, EventArgs e)
        {
            HideWaitDialog();
            // Show is called again only if no early close happened while the wait dialog was up.
            if (!((WPFFittingDialog)Dialog).Aborted)
            {
                Show();
            }
        }

        private void ShowWaitDialog()
        {
            InspireController.Instance.ShowFittingWaitDialog();
        }

        private void HideWaitDialog()
        {
            // Unsubscribing here means each wait delivers InstrumentsAreReady to this director at
            // most once, whether the wait ends through readiness or an early close.
            SwapFitViewModel.InstrumentsAreReady -= SwapFitViewModel_InstrumentsAreReady;
            InspireController.Instance.HideWaitDialog("FittingWaitDialogName");
        }
    }
}
