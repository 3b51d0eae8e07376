/*
 * Shows the fitting summary comments editor in a fitting dialog. The view is created once in the
 * constructor. When the dialog is not yet showing, Show builds a fitting child container, resolves
 * the comments view model from it and binds it; Hide unbinds it, and the view model's close
 * command force-closes the dialog.
 */
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.FittingSummary;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Dialogs;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    // Provides a dialog for editing the fitting summary comments.
    public class FittingSummaryCommentsDirector : FittingDirector
    {
        /// <summary>
        /// The container and view model are assigned only in ActivateViewModel, so both stay null
        /// until the dialog is first shown.
        /// </summary>
        private FittingSummaryCommentsView view;
        private CompositionContainer container;
        private FittingSummaryCommentsViewModel viewModel;

        public FittingSummaryCommentsDirector(WPFFittingDialog parentDialog) : base(parentDialog)
        {
            parentDialog.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MenuItemFittingSummaryText);
            this.view = new FittingSummaryCommentsView();
        }

        public override void Show()
        {
            if (!this.IsShowing)
            {
                ((WPFFittingDialog)Dialog).Content = this.view;
                ActivateViewModel();
            }
            base.Show();
        }

        public override void Hide()
        {
            DeactivateViewModel();
            base.Hide();
        }

        private void ActivateViewModel()
        {
            // The child container is created at activation rather than in the constructor, and a
            // new one replaces the field on each activation.
            this.container = _Controller.CreateFittingChildContainer();
            viewModel = container.GetExportedValue<FittingSummaryCommentsViewModel>();
            this.viewModel.CloseCommandExecuted += ViewModelOnCloseCommandExecuted;

            this.viewModel.IsActive = true;
            this.view.DataContext = this.viewModel;
        }

        private void ViewModelOnCloseCommandExecuted(object sender, CloseCommandEventArgs closeCommandEventArgs)
        {
            // With no dialog attached, the close command is ignored.
            if (this.Dialog != null)
            {
                this.Dialog.ForceClose();
            }
        }

        private void DeactivateViewModel()
        {
            this.view.DataContext = null;
            this.viewModel.IsActive = false;
        }

        public override void Dispose()
        {
            // The null check covers a director disposed without ever being shown, when no
            // container exists.
            if (container != null)
            {
                container.Dispose();
            }
            base.Dispose();
        }
    }
}
