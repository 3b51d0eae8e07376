/*
 * Shows a view for resolving wireless setting conflicts inside a fitting dialog, scaled down to
 * fit. The constructor sets the dialog title, creates the view and makes a child composition
 * container from a service provider built on the fitting state. Show activates a view model
 * resolved from that container, Hide deactivates it, and the view model's close command
 * force-closes the dialog.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration;
using System.ComponentModel.Composition.Hosting;
using Zenrovio.Inspire.Main.Dialogs;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Sets the view in the fitting dialog for resolving wireless setting conflicts.
    /// </summary>
    public class WirelessSettingConflictResolutionDirector : FittingDirector
    {
        /// <summary>
        /// Created in the constructor and disposed with this director.
        /// </summary>
        private CompositionContainer _Container;

        /// <summary>
        /// Gets or sets the wireless setting conflict resolution view model.
        /// </summary>
        /// <value>
        /// The wireless setting conflict resolution view model.
        /// </value>
        protected WirelessSettingConflictResolutionViewModel WirelessSettingConflictResolutionViewModel { get; private set; }

        /// <summary>
        /// Gets or sets the host panel.
        /// </summary>
        /// <value>
        /// The host panel.
        /// </value>
        private WirelessSettingConflictResolutionView HostView { get; set; }

        /// <summary>
        /// Built from the director's State and passed to the child container, so parts composed
        /// there can reach the fitting state through it.
        /// </summary>
        private DataContextServiceProvider ServiceProvider { get; set; }

        public WirelessSettingConflictResolutionDirector(WPFFittingDialog parentDialog) : base(parentDialog)
        {
            parentDialog.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Configuration_WirelessConflictTitle);
            HostView = new WirelessSettingConflictResolutionView();
            ServiceProvider = new DataContextServiceProvider(State);
            _Container = parentDialog.Controller.CreateFittingChildContainer(ServiceProvider);
        }

        /// <summary>
        /// Shows the fitting screens.
        /// </summary>
        public override void Show()
        {
            if (!IsShowing)
            {
                ((WPFFittingDialog)Dialog).Content = new System.Windows.Controls.Viewbox(){MaxHeight = 650, Stretch = System.Windows.Media.Stretch.Uniform, StretchDirection = System.Windows.Controls.StretchDirection.DownOnly, Child = HostView };
                // Activation runs only on the first Show while not already showing, which avoids a
                // second CloseCommandExecuted subscription.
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
            // The view model is fetched from the container at each activation, not in the
            // constructor, so the property stays null until the first Show.
            WirelessSettingConflictResolutionViewModel = _Container.GetExportedValue<WirelessSettingConflictResolutionViewModel>();
            WirelessSettingConflictResolutionViewModel.IsActive = true;
            WirelessSettingConflictResolutionViewModel.CloseCommandExecuted += WirelessSettingConflictResolutionViewModel_CloseCommandExecuted;
            HostView.DataContext = WirelessSettingConflictResolutionViewModel;
        }

        void DeactivateViewModel()
        {
            // This needs ActivateViewModel to have run, since the view model property is used
            // without a null check.
            WirelessSettingConflictResolutionViewModel.CloseCommandExecuted -= WirelessSettingConflictResolutionViewModel_CloseCommandExecuted;
            HostView.DataContext = null;
            WirelessSettingConflictResolutionViewModel.IsActive = false;
        }

        private void WirelessSettingConflictResolutionViewModel_CloseCommandExecuted(object sender, CloseCommandEventArgs e)
        {
            if (Dialog != null)
            {
                // Any close from the view model closes the dialog, with no distinction between
                // cancel and accept.
                Dialog.ForceClose();
            }
        }

        public override void Dispose()
        {
            // The child container is disposed before the base cleanup.
            _Container.Dispose();
            base.Dispose();
        }
    }
}
