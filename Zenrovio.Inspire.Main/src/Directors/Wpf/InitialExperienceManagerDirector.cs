/*
 * Shows the initial fit experience manager panel in a fitting dialog. The constructor sets the
 * dialog title, tags the dialog with an automation id and creates the panel once. Each first Show
 * of a hidden dialog builds a fresh child composition container and resolves the view model from
 * it. It then binds that view model to the panel and listens for its close command, which
 * force-closes the dialog. Hide unbinds and deactivates the view model but keeps the container
 * until the next activation or Dispose.
 */
using System;
using Zenrovio.Inspire.FittingViews.WPF.ExperienceManager;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    public class InitialExperienceManagerDirector : FittingDirector
    {
        //********************************************************************/
        public InitialExperienceManagerDirector(Zenrovio.Inspire.Main.Dialogs.WPFFittingDialog parentDialog)
            : base(parentDialog)
        {
            parentDialog.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.APP_INITIAL_FIT_EXPERIENCE_MANAGER_DIALOG_TITLE);
            // The fixed automation id lets UI automation find this dialog regardless of the
            // translated title set above.
            System.Windows.Automation.AutomationProperties.SetAutomationId(parentDialog, "InitialFitExperienceManagerDialog");

            _mainPanel = new ExperienceManagerInitialDialog();
        }


        //********************************************************************/
        public override void Show()
        {
            // Guarded so that calling Show while visible does not rebuild the container and view
            // model.
            if (!IsShowing)
            {
                ((Dialogs.WPFFittingDialog)Dialog).Content = _mainPanel;
                ActivateViewModel();
            }

            base.Show();
        }

        //********************************************************************/
        public override void Hide()
        {
            // Relies on an earlier Show, because DeactivateViewModel uses the view model assigned
            // during activation.
            DeactivateViewModel();
            base.Hide();
        }


        //********************************************************************/
        private void ActivateViewModel()
        {
            // Each activation disposes the previous _Container before creating a new one.
            if (_Container != null)
            {
                _Container.Dispose();
            }
            _Container = _Controller.CreateFittingChildContainer();
            _serviceProvider = _Container.GetExportedValue<DataContextServiceProvider>();
            _viewModel = _Container.GetExportedValue<InitialExperienceManagerViewModel>();
            _viewModel.CloseCommandExecuted += new System.EventHandler(_viewModel_CloseCommandExecuted);
            _viewModel.IsActive = true;
            _mainPanel.DataContext = _viewModel;
        }


        //********************************************************************/
        void _viewModel_CloseCommandExecuted(object sender, EventArgs e)
        {
            // Closes through ForceClose on the owning dialog rather than through Hide.
            this.Dialog.ForceClose();
        }


        //********************************************************************/
        private void DeactivateViewModel()
        {
            // The DataContext is cleared before IsActive goes false, so the panel is already
            // unbound when the view model is marked inactive.
            _mainPanel.DataContext = null;
            _viewModel.IsActive = false;
        }


        //********************************************************************/
        public override void Dispose()
        {
            // _Container is only created on activation, so it is null if the dialog was never
            // shown.
            if (_Container != null)
            {
                _Container.Dispose();
            }
            // The container is released before the base class tears down.
            base.Dispose();
        }


        private System.ComponentModel.Composition.Hosting.CompositionContainer _Container;
        private DataContextServiceProvider _serviceProvider;
        private InitialExperienceManagerViewModel _viewModel;
        private ExperienceManagerInitialDialog _mainPanel;
    }
}
