using System;
using System.Windows.Controls;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Main.Dialogs;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// The DeviceAccessSettingsDirector class.
    /// </summary>
    public class DeviceAccessSettingsDirector : FittingDirector
    {
        #region Properties

        /// <summary>
        /// Gets the Service provider.
        /// </summary>
        private DataContextServiceProvider ServiceProvider
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the DeviceAccessSettingsView.
        /// </summary>
        private DeviceAccessSettingsView HostPanel
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the DeviceAccessSettingsViewModel.
        /// </summary>
        protected DeviceAccessSettingsViewModel ViewModel
        {
            get;
            private set;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the DeviceAccessSettingsDirector class.
        /// </summary>
        /// <param name="parentDialog">A ParentDialog.</param>
        public DeviceAccessSettingsDirector(WPFFittingDialog parentDialog)
            : base(parentDialog)
        {
            parentDialog.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TitleDeviceAccessSettings);

            // Create the services
            this.ServiceProvider = new DataContextServiceProvider(this.State);

            GeneralTabUserPreferencesFacade userDefaults = new GeneralTabUserPreferencesFacade();
            // The lock state is true when any lock code has been saved in the general preferences.
            // The service provider is passed twice because the constructor takes it in two roles.
            this.ViewModel = new DeviceAccessSettingsViewModel(this.ServiceProvider, userDefaults.HearingAidLockCode != string.Empty, this.ServiceProvider);

            // Setup the UI views
            this.HostPanel = new DeviceAccessSettingsView();
            // The view and view model are built once here and kept for the director's life; Show
            // only attaches and activates them.
            this.HostPanel.DataContext = this.ViewModel;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Displays the Device Access Settings view.
        /// </summary>
        public override void Show()
        {
            if (!this.IsShowing)
            {
                ((WPFDialog)this.Dialog).Content = this.HostPanel;
                this.ViewModel.IsActive = true;
                // This subscription is balanced by the unsubscribe in Hide, so Show and Hide must
                // stay paired.
                this.ViewModel.CloseDialogEvent += this.ViewModel_CloseDialogEvent;
                // InitializeDirector runs only when the dialog is not yet showing, so it runs once
                // per showing period.
                this.InitializeDirector();
            }

            base.Show();
        }

        private void ViewModel_CloseDialogEvent(object sender, EventArgs e)
        {
            // Dialog is not null-checked here, unlike in the other directors.
            this.Dialog.ForceClose();
        }

        /// <summary>
        /// Hides the Device Access Settings view.
        /// </summary>
        public override void Hide()
        {
            this.ViewModel.CloseDialogEvent -= this.ViewModel_CloseDialogEvent;
            this.ViewModel.IsActive = false;
            base.Hide();
        }

        /// <summary>
        /// Initializes the Director.
        /// </summary>
        protected override void InitializeDirector()
        {
            base.InitializeDirector();
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        #endregion
    }
}
