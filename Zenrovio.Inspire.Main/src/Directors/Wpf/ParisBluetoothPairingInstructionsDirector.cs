using Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Dialogs;
using System.Windows.Automation;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// This director controls the Paris Bluetooth pairing instructions.
    /// </summary>
    public class ParisBluetoothPairingInstructionsDirector : FittingDirector
    {
        #region fields
        /// <summary>
        /// Built once in the constructor and reused on every Show.
        /// </summary>
        private readonly Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration.SlotBasedAccessoryViews.ParisBluetoothPairingInstructionsView _hostPanel;
        private readonly ParisBluetoothPairingInstructionsViewModel _viewModel;
        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ParisBluetoothPairingInstructionsDirector"/> class.
        /// </summary>
        /// <param name="parentDialog">The parent dialog.</param>
        /// <param name="viewType">The type of view to control.</param>
        /// <param name="isMiniRemoteMicSupported">Whether the Mini-Remote Mic is supported.</param>
        public ParisBluetoothPairingInstructionsDirector(WPFFittingDialog parentDialog, FittingViewType viewType, bool isMiniRemoteMicSupported = true)
            : base(parentDialog)
        {
            // Setting the AutomationID here allows us to identify the host when using Snoop to figure out the proper
            // identification. 
            parentDialog.SetValue(AutomationProperties.AutomationIdProperty, viewType.ToString());

            this._hostPanel = new Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration.SlotBasedAccessoryViews.ParisBluetoothPairingInstructionsView();
            this._viewModel = new ParisBluetoothPairingInstructionsViewModel(parentDialog, viewType, isMiniRemoteMicSupported);
            // Title is taken from the view model at construction, so it is fixed for the life of
            // the dialog.
            parentDialog.Title = this._viewModel.DialogTitle;
        }

        #endregion

        #region public methods
        /// <summary>
        /// Show the dialog.
        /// </summary>
        public override void Show()
        {
            // Binding is set only on the first Show; later calls just pass to base.Show.
            if (!IsShowing)
            {
                // DataContext is set before the panel becomes the dialog content, so the view
                // binds to a ready view model.
                this._hostPanel.DataContext = this._viewModel;
                ((WPFDialog)Dialog).Content = this._hostPanel;
            }

            base.Show();
        }
        #endregion
    }
}
