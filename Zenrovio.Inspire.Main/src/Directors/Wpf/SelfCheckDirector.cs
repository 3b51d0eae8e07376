using System;
using System.ComponentModel.Composition.Hosting;
using Zenrovio.Inspire.Main.Dialogs;
using Zenrovio.Inspire.Main.Dialogs.SelfCheck;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingPanels;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    ///     Director for the self check process.
    /// </summary>
    public class SelfCheckDirector : FittingDirector
    {
        private SelfCheckDialogView _mainPanel;
        private SelfCheckDialogViewModel _viewModel;
        private CompositionContainer _Container;
        private SelfDiagnosisPanel _selfCheckPanel;

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="parentDialog">The parent dialog</param>
        public SelfCheckDirector(WPFFittingDialog parentDialog)
            : base(parentDialog)
        {
            parentDialog.Title = UITranslator.GetString(InspireStringKeys.SelfCheckTitle);
            _mainPanel = new SelfCheckDialogView {Width = 900, Height = 300};

            _selfCheckPanel = new SelfDiagnosisPanel();
        }

        /// <summary>
        ///     Override of the Show function
        /// </summary>
        public override void Show()
        {
            // Content and view model are set only on the first Show while hidden, so a repeated
            // Show does not build a second view model or subscribe the close handler twice.
            if (!IsShowing)
            {
                ((WPFFittingDialog)Dialog).Content = _mainPanel;
                ActivateViewModel();
            }

            base.Show();
        }

        /// <summary>
        ///     Overrides the Hide function
        /// </summary>
        public override void Hide()
        {
            DeactivateViewModel();
            base.Hide();
        }


        /// <summary>
        ///     Activates the View Model
        /// </summary>
        private void ActivateViewModel()
        {
            _mainPanel.ChildPanel = _selfCheckPanel;
            // A new child container is created on each activation; only the latest one is kept for
            // Dispose.
            _Container = _Controller.CreateFittingChildContainer();
            _viewModel = _Container.GetExportedValue<SelfCheckDialogViewModel>();
            _viewModel.CloseSelfCheck += _viewModel_CloseCommandExecuted;
            _viewModel.Controller = Controller;
            // The self-check manager is taken from the fitting data manager, which needs the
            // controller to be a Controller of FittingModel; otherwise the cast throws.
            _viewModel.SelfCheckManager = ((Controller<Zenrovio.Inspire.Framework.MVC.FittingModel>)(this.Controller)).Model.FittingDataManager.SelfDiagnosisManager;
            _viewModel.ChildPanel = _selfCheckPanel;
            _viewModel.IsActive = true;
            _mainPanel.DataContext = _viewModel;
        }

        /// <summary>
        ///     To close self check Dialog on close on button click.
        /// </summary>
        /// <param name="sender">Event Handler</param>
        /// <param name="e">EventArgs</param>
        private void _viewModel_CloseCommandExecuted(object sender, EventArgs e)
        {
            // Closing comes from the view model's CloseSelfCheck event and forces the dialog shut.
            this.Dialog.ForceClose();
        }

        /// <summary>
        ///     Deactivates the View Model, releasing event handlers
        /// </summary>
        private void DeactivateViewModel()
        {
            // Clears the view and view model references so the view model holds no controller or
            // panel after hiding. The CloseSelfCheck handler stays attached.
            _mainPanel.DataContext = null;
            _mainPanel.ChildPanel = null;
            _viewModel.IsActive = false;
            _viewModel.ChildPanel = null;
            _viewModel.Controller = null;
            _viewModel.SelfCheckManager = null;
        }


        /// <summary>
        ///     IDirector Dispose Implementation
        /// </summary>
        public override void Dispose()
        {
            // Without a prior Show, _Container is null and there is nothing to dispose.
            if (_Container != null)
                _Container.Dispose();
            base.Dispose();
        }
    }
}
