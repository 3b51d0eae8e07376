/*
 * Drives the acoustic options content of a WPF fitting dialog. The constructor picks the dialog
 * title and creates the view. Each Show that finds the director not showing puts the view into the
 * dialog. It then builds a fresh child composition container, and from it a service provider and a
 * view model that become the view's DataContext. Hide clears the DataContext and deactivates the
 * view model, then defers to the base. The view model's close command force-closes the dialog.
 */
#region Module namespace references

using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.AcousticOptions;
using Zenrovio.Inspire.Main.Dialogs;

#endregion Module namespace references

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    public class AcousticOptionsDirector : FittingDirector
    {
        #region Members

        Zenrovio.Inspire.FittingViews.WPF.AcousticOptions.AcousticOptionsView _mainPanel;
        Zenrovio.Inspire.FittingViews.WPF.AcousticOptions.AcousticOptionsViewModel _viewModel;
        DataContextServiceProvider _serviceProvider;
        /// <summary>
        /// Copied onto every DataContextServiceProvider that ActivateViewModel obtains.
        /// </summary>
        bool _isInitial;
        private CompositionContainer _Container;

        /// <summary>
        /// The Receiver rid info.
        /// </summary>
        object _receiverRidInfo;

        #endregion Members

        #region CTOR

        public AcousticOptionsDirector(Zenrovio.Inspire.Main.Dialogs.WPFFittingDialog parentDialog, bool isInitial, object receiverRidInfo = null, bool isReceiverChangeInProgress = false)
            : base(parentDialog)
        {
            // A receiver change takes precedence over isInitial. For example, isInitial=true with
            // isReceiverChangeInProgress=true still gets the change-receiver title.
            if (isReceiverChangeInProgress)
                parentDialog.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ACOUSTIC_OPTIONS_CHANGE_RECEIVER_TP3);

            else if (isInitial)
                parentDialog.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ACOUSTIC_OPTIONS_UC);
            else
                parentDialog.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ACOUSTIC_SETTINGS);
            parentDialog.Uid = "AcousticOptionsDialog";
			_isInitial = isInitial;

            _receiverRidInfo = receiverRidInfo;

            _mainPanel = new AcousticOptionsView();
        }

        #endregion CTOR

        #region Properties

        DataContextServiceProvider ServiceProvider { get; set; }

        #endregion Properties

        #region Methods


        #region FittingDirector Methods

        /// <summary>
        /// Shows the fitting panel.
        /// </summary>
        public override void Show()
        {
            // Content is set and a view model is activated only when IsShowing is false.
            if (IsShowing == false)
            {
                ((WPFFittingDialog)Dialog).Content = _mainPanel;
                ActivateViewModel();
            }
        }

        /// <summary>
        /// Hides the fitting panel.
        /// </summary>
        public override void Hide()
        {
            // DeactivateViewModel dereferences _viewModel, so Hide relies on ActivateViewModel
            // having run at least once.
            DeactivateViewModel();
            base.Hide();
        }

        /// <summary>
        /// Activates the view model.
        /// </summary>
        private void ActivateViewModel()
        {
            // Each activation builds a new child container and view model; Dispose releases only
            // the last container, and none if Show never ran.
            _Container = _Controller.CreateFittingChildContainer();
            _serviceProvider = _Container.GetExportedValue<DataContextServiceProvider>();
            _serviceProvider.IsInitial = _isInitial;

            _viewModel = _Container.GetExportedValue<Zenrovio.Inspire.FittingViews.WPF.AcousticOptions.AcousticOptionsViewModel>();
            // Each new view model gets its own subscription, so closing from the view closes the
            // whole dialog.
            _viewModel.CloseCommandExecuted += _viewModel_CloseCommandExecuted;
            _viewModel.IsActive = true;
            _mainPanel.DataContext = _viewModel;
        }

        void _viewModel_CloseCommandExecuted(object sender, System.EventArgs e)
        {
            Dialog.ForceClose();
        }

        /// <summary>
        /// Deactivates the view model.
        /// </summary>
        private void DeactivateViewModel()
        {
            // The view is detached from the view model before the view model is marked inactive.
            _mainPanel.DataContext = null;
            _viewModel.IsActive = false;
        }

        public override void Dispose()
        {
            // The container is null if Show never activated a view model.
            if (_Container != null)
            {
                _Container.Dispose();
            }
            base.Dispose();
        }
        #endregion FittingDirector Methods

        #endregion Methods
    }
}
