/*
 * Hosts the DSL I/O options view inside a WPF fitting dialog. The constructor sets the dialog
 * title and creates the view once. Show, when the dialog is not already showing, places the view
 * in the dialog, creates a child container, resolves the view model, subscribes to its close event
 * and binds it. When the view model asks to close, the handler closes the dialog, then may run a
 * DSL I/O best fit on the current side and may navigate to the real-ear screen. Hide deactivates
 * the view model and unsubscribes, and Dispose releases the container.
 */
#pragma warning disable CS1591, CS0419

namespace Zenrovio.Inspire.Main.Directors.Wpf {
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.Framework.MVC;
    using Zenrovio.Inspire.FittingViews.WPF.DSLIOOptions;
    using Zenrovio.Inspire.Main.Dialogs;
    using Zenrovio.Shared.Controls.WPF;
    using System.ComponentModel.Composition.Hosting;

    public class DSLIOOptionsDirector : FittingDirector {
        private DSLIOOptionsView _view;
        private DSLIOOptionsViewModel _viewModel;
        private CompositionContainer _container;
        private DataContextServiceProvider _serviceProvider;
        public DSLIOOptionsDirector(WPFFittingDialog parentDialog)
            : base((IFittingDialog)parentDialog) {
            parentDialog.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DSLIOOptions_DlgTitle);
            this._view = new Zenrovio.Inspire.FittingViews.WPF.DSLIOOptions.DSLIOOptionsView();
        }

        public override void Show() {
            // This guard stops a repeated Show from adding a second event subscription to the same
            // view model.
            if (!this.IsShowing) {
                ((WPFFittingDialog)this.Dialog).Content = this._view;
                this._container = this._Controller.CreateFittingChildContainer();
                this._serviceProvider = this._container.GetExportedValue<DataContextServiceProvider>();
                this._viewModel = this._container.GetExportedValue<DSLIOOptionsViewModel>();
                // Hide removes this subscription, so each Show that passes the guard is paired
                // with one unsubscription.
                this._viewModel.CloseCommandExecuted += _viewModel_CloseCommandExecuted;
                this._viewModel.IsActive = true;
                this._view.DataContext = this._viewModel;
            }

            base.Show();
        }

        public override void Hide() {
            // Hide needs Show to have run, because _viewModel is only set there.
            this._viewModel.IsActive = false;
            this._viewModel.CloseCommandExecuted -= _viewModel_CloseCommandExecuted;
            base.Hide();
        }

        void _viewModel_CloseCommandExecuted(object sender, DSLIOOptionsDialogCloseEventArgs e) {
            // The dialog is closed before either follow-up action runs, whichever flags are set.
            this.Dialog.ForceClose();

            if (e.DoBestFit) {
                try {
                    // The wait cursor is restored in the finally block, so it is reset even if the
                    // best fit throws.
                    ApplicationCursorManager.SetCursor(CursorType.Wait);
                    // The best fit is applied only to the side currently selected in the fitting
                    // model, using the DSL I/O mode.
                    this.Controller.Model.DoBestFit(Controller.FittingModel.CurrentSide,
                    Zenrovio.Inspire.Framework.FittingLogicCore.BestFitMode.DSLIO
                    );
                } finally {
                    ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
                }
            }

            if (e.DoRealEar) {
                // When both flags are set, the best fit finishes before this navigation, so the
                // real-ear screen opens on the new fit.
                this.Controller.NavigateToView(FittingViewType.FittingScreenRealEar);
            }
        }

        /// <summary>
        /// The fitted ears that the DSL options apply to: every supported ear but a CROS transmitter, which amplifies nothing.
        /// </summary>
        public static Zenrovio.Hia.Audiology.Side GetDslSupportedSide(FittingModel fittingModel) {
            return fittingModel.SupportedSide.RemoveSide(fittingModel.CrosTransmitterSide);
        }

        public override void Dispose() {
            // The container is created by Show, so it is null if the dialog was never shown.
            if (this._container != null) {
                this._container.Dispose();
            }
            base.Dispose();
        }

    }
}
