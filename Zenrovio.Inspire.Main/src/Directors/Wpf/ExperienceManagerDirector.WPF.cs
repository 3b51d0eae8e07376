/*
 * Hosts the Experience Manager panel in a fitting dialog and ties its view model's lifetime to the
 * dialog's show and hide calls. The constructor sets the dialog title and builds the panel once.
 * Show, when the director is not already showing, makes the panel the dialog content and resolves
 * a view model from a new fitting child container. The view model's close command force-closes the
 * owning dialog. Hide detaches and deactivates the view model, and Dispose releases the last
 * container created.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using InspireStringEnums;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.ExperienceManager;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Dialogs;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// This class handles control of the Experience Manager.
    /// </summary>
    public class ExperienceManagerDirector : FittingDirector
    {
        private ExperienceManagerPanel _mainPanel;
        private ExperienceManagerViewModel _viewModel;
        private DataContextServiceProvider _serviceProvider;
        private System.ComponentModel.Composition.Hosting.CompositionContainer _Container;

        /// <summary>
        /// Constructs a new ExperienceManagerDirector object.
        /// </summary>
        /// <param name="parentDialog">The Dialog that owns this Experience Manager panel.</param>
        public ExperienceManagerDirector(WPFFittingDialog parentDialog)
            : base(parentDialog)
        {
            parentDialog.Title = UITranslator.GetString(InspireStringKeys.Experience_Manager);
            _mainPanel = new ExperienceManagerPanel();
        }

        /// <summary>
        /// Shows the ExperienceManagerDirector
        /// </summary>
        public override void Show()
        {
            // Skipping activation while already showing keeps repeated Show calls from creating
            // another container and view model.
            if (!IsShowing)
            {
                ((WPFFittingDialog)Dialog).Content = _mainPanel;
                ActivateViewModel();
            }
            base.Show();
        }

        /// <summary>
        /// Hides the ExperienceManagerDirector
        /// </summary>
        public override void Hide()
        {
            DeactivateViewModel();
            base.Hide();
        }

        private void ActivateViewModel()
        {
            // The service provider and view model are both resolved from this one child container,
            // so they share its exports.
            _Container = _Controller.CreateFittingChildContainer();
            _serviceProvider = _Container.GetExportedValue<DataContextServiceProvider>();
            _viewModel = _Container.GetExportedValue<ExperienceManagerViewModel>();
            _viewModel.CloseCommandExecuted += _viewModel_CloseCommandExecuted;
            _viewModel.IsActive = true;
            // The DataContext is set last, so the panel binds to a view model that is already
            // active and subscribed.
            _mainPanel.DataContext = _viewModel;
        }

        private void _viewModel_CloseCommandExecuted(object sender, EventArgs e)
        {
            Dialog.ForceClose();
        }

        private void DeactivateViewModel()
        {
            // The panel is unbound first, so it no longer shows the view model once that view
            // model is marked inactive.
            _mainPanel.DataContext = null;
            _viewModel.IsActive = false;
        }

        public override void Dispose()
        {
            // _Container is created on activation, so it is null if the director was never shown.
            if (_Container != null)
            {
                _Container.Dispose();
            }
            base.Dispose();
        }

    }
}
