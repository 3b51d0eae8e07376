using System;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Controls;
using InspireStringEnums;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.DAISettings;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Dialogs;
namespace Zenrovio.Inspire.Main.Directors.Wpf
{
	/// <summary>
	/// This class handles control of the DAI Settings.
	/// </summary>
	public class DAISettingsDirector : FittingDirector
	{
        #region Fields
        /// <summary>
        /// The view is created once and reused across every show.
        /// </summary>
        DAISettingsView _view;
        private DAISettingsViewModel _viewModel;
        private DataContextServiceProvider _serviceProvider;
        private CompositionContainer _container;
        #endregion
        #region Construction

		/// <summary>
		/// Constructs a new DAISettingsDirector object.
		/// </summary>
		/// <param name="parentDialog">The Dialog that owns this DAI Settings panel.</param>
		public DAISettingsDirector(WPFFittingDialog parentDialog)
			: base(parentDialog)
		{
			parentDialog.Title = UITranslator.GetString(InspireStringKeys.Name_DAISettings);
            _view = new DAISettingsView();
		}
		#endregion

		#region Methods
        /// <summary>
        /// Show the DAI Settings director.
        /// </summary>
        public override void Show()
        {
            if (!IsShowing)
            {
                ((WPFFittingDialog)Dialog).Content = _view;
                // A new child container is created on each show, replacing the previous reference.
                _container = _Controller.CreateFittingChildContainer();

                _serviceProvider = _container.GetExportedValue<DataContextServiceProvider>();
                _viewModel = _container.GetExportedValue<DAISettingsViewModel>();

                _viewModel.CloseCommandExecuted += _viewModel_CloseCommandExecuted;

                _viewModel.IsActive = true;

                _view.DataContext = _viewModel;
            }
            base.Show();
        }

        /// <summary>
        /// Hide the DAI Settings director.
        /// </summary>
        public override void Hide()
        {
            // Hide assumes Show has run, so _viewModel is set.
            _viewModel.IsActive = false;
            _viewModel.CloseCommandExecuted -= _viewModel_CloseCommandExecuted;

            base.Hide();
        }

        #region Events

        private void _viewModel_CloseCommandExecuted(object sender, EventArgs e)
        {
            this.Dialog.ForceClose();
        }
        #endregion

        public override void Dispose()
        {
            // Disposes only the most recent container created by Show, if Show ran.
            if (_container != null)
            {
                _container.Dispose();
            }

            base.Dispose();
        }
        #endregion
    }
}
