/*
 * Hosts the near-matching target formulas conflict view inside a fitting dialog and binds it to a
 * view model resolved from a composition container. The constructor sets the dialog title, creates
 * the view, and builds a child container from the dialog's controller around a service provider
 * over the director's state. Show wraps the view in a Viewbox the first time the dialog is
 * displayed and then activates the view model. Hide detaches it, and the view model's close
 * command force-closes the dialog. The container lives as long as the director and is disposed in
 * Dispose.
 */
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.FittingFormulaConflict;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Dialogs;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// The FittingFormulaConflictResolutionDirector class.
    /// </summary>
    public class FittingFormulaConflictResolutionDirector : FittingDirector
    {
        #region Fields

        /// <summary>
        /// Child container built once in the constructor; every activation resolves the view model
        /// from it, and Dispose releases it.
        /// </summary>
        private CompositionContainer _Container;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the FittingFormulaConflictResolutionDirector class.
        /// </summary>
        /// <param name="parentDialog">A ParentDialog.</param>
        public FittingFormulaConflictResolutionDirector(WPFFittingDialog parentDialog)
            : base(parentDialog)
        {
            parentDialog.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TitleNearMatchingTargetFormulasConflict);

            // Setup the UI views
            this.HostView = new FittingFormulaConflictResolutionView();

            // Create the services
            this.ServiceProvider = new DataContextServiceProvider(this.State);
            // The container is composed against this director's service provider, so the view
            // model resolved later draws on the same fitting state.
            _Container = parentDialog.Controller.CreateFittingChildContainer(this.ServiceProvider);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the FittingFormulaConflictResolutionViewModel.
        /// </summary>
        protected FittingFormulaConflictResolutionViewModel FittingFormulaConflictResolutionViewModel
        {
            get;
            private set;
        }

        private FittingFormulaConflictResolutionView HostView
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the Service provider.
        /// </summary>
        private DataContextServiceProvider ServiceProvider
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Displays the formula conflict resolution view.
        /// </summary>
        public override void Show()
        {
            // Content and activation happen only when the dialog is not already showing, so a
            // repeated Show does not subscribe the close handler twice; the DownOnly Viewbox
            // shrinks the view uniformly to fit at most 650 units tall but never enlarges it.
            if (!this.IsShowing)
            {
                ((WPFFittingDialog)this.Dialog).Content = new Viewbox()
                {
                    MaxHeight = 650,
                    Stretch = Stretch.Uniform,
                    StretchDirection = StretchDirection.DownOnly,
                    Child = this.HostView
                };
                this.ActivateViewModel();
            }

            base.Show();
        }

        /// <summary>
        /// Hides the formula conflict resolution view.
        /// </summary>
        public override void Hide()
        {
            this.DeactivateViewModel();
            base.Hide();
        }

        /// <summary>
        /// Activate the view model.
        /// </summary>
        private void ActivateViewModel()
        {
            // The resolved view model is kept in the property so DeactivateViewModel unhooks and
            // deactivates the same instance that was bound here.
            FittingFormulaConflictResolutionViewModel = _Container.GetExportedValue<FittingFormulaConflictResolutionViewModel>();
            this.FittingFormulaConflictResolutionViewModel.IsActive = true;
            this.FittingFormulaConflictResolutionViewModel.CloseCommandExecuted += FittingFormulaConflictResolutionViewModel_CloseCommandExecuted;
            // The view is bound only after the view model is active and its close handler is
            // attached.
            this.HostView.DataContext = this.FittingFormulaConflictResolutionViewModel;

        }

        private void DeactivateViewModel()
        {
            // Removing the handler added in ActivateViewModel keeps a hidden view model from
            // force-closing the dialog; the view is unbound before the view model is marked
            // inactive.
            this.FittingFormulaConflictResolutionViewModel.CloseCommandExecuted -= FittingFormulaConflictResolutionViewModel_CloseCommandExecuted;
            this.HostView.DataContext = null;
            this.FittingFormulaConflictResolutionViewModel.IsActive = false;
        }

        private void FittingFormulaConflictResolutionViewModel_CloseCommandExecuted(object sender, CloseCommandEventArgs e)
        {
            // With no dialog attached, the close command is ignored.
            if (this.Dialog != null)
            {
                this.Dialog.ForceClose();
            }
        }

        public override void Dispose()
        {
            // The container created in the constructor belongs to this director and is disposed
            // before the base cleanup runs.
            _Container.Dispose();
            base.Dispose();
        }

        #endregion
    }
}
