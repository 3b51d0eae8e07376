using System;
using System.Globalization;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main.AcousticPlumbing {
    /// <summary>
    /// Controller used to control the ChangeReceivers user control for the AcousticPlumbingSelectionView.
    /// </summary>
    public class ChangeReceiversController : IDisposable {
        /// <summary>
        /// The side whose receiver support, current matrix and live state decide what the control
        /// shows.
        /// </summary>
        AcousticPlumbingSideManager _acousticPlumbingSideManager;

        private PFSToolTip _PFSToolTip = PFSToolTip.CreateToolTip();

        private ChangeReceiversControl _changeReceiversControl;

        /// <summary>
        /// Sends notification that the receiver setting has changed.
        /// </summary>
        public event EventHandler ReceiverChanged;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="acousticPlumbingSideManager">Contains the acoustic plumbing information for a side.</param>
        public ChangeReceiversController(AcousticPlumbingSideManager acousticPlumbingSideManager)
            : base() {
            _acousticPlumbingSideManager = acousticPlumbingSideManager;
        }

        /// <summary>
        /// Gets the acouctic plumbing side manager for this controller.
        /// </summary>
        internal AcousticPlumbingSideManager AcousticPlumbingSideManager {
            get { return _acousticPlumbingSideManager; }
        }

        /// <summary>
        /// Gets the Change Receivers user control being driven by this controller.
        /// </summary>
        protected ChangeReceiversControl ChangeReceiversControl {
            get { return _changeReceiversControl; }
        }

        /// <summary>
        /// Gets the tooltip used for ChangeReceivers
        /// </summary>
        protected PFSToolTip ToolTip {
            get { return _PFSToolTip; }
        }

        // displays the current receiver
        internal void Update(ChangeReceiversControl changeReceiversControl) {
            _changeReceiversControl = changeReceiversControl;

            // If receiver change is not supported, the control is hidden and no handler or tooltip
            // is attached.
            if (_acousticPlumbingSideManager.SupportsReceiverChange) {
                _changeReceiversControl.CurrentReceiverMatricLabel.Text = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.ProductSelectionCurrentReceiver), _acousticPlumbingSideManager.CurrentMatrix.ToString());
                // The button is enabled only during live fitting; otherwise it is shown but
                // disabled.
                _changeReceiversControl.ChangeReceiverButton.Enabled = _acousticPlumbingSideManager.IsLiveFitting;
                _changeReceiversControl.ChangeReceiverButton.Toggled += ChangeReceiverButton_Toggled;
                ToolTip.SetToolTip(_changeReceiversControl.ChangeReceiverButton, UITranslator.GetString(InspireStringEnums.InspireStringKeys.ProductSelectionChangeReceivers));
                _changeReceiversControl.Visible = true;
            } else {
                _changeReceiversControl.Visible = false;
            }
        }

        /// <summary>
        /// Every toggle, on or off, is passed on as a receiver change.
        /// </summary>
        private void ChangeReceiverButton_Toggled(object sender, EventArgs e) {
            OnReceiversChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Called when the receiver setting has changed.
        /// </summary>
        /// <param name="e">Event args.</param>
        protected virtual void OnReceiversChanged(EventArgs e) {
            if (ReceiverChanged != null) {
                ReceiverChanged(this, e);
            }
        }

        /// <summary>
        /// Clean up.
        /// </summary>
        public virtual void Dispose() {
            // Assumes Update has run; before that _changeReceiversControl is null and this line
            // throws.
            _changeReceiversControl.ChangeReceiverButton.Toggled -= ChangeReceiverButton_Toggled;
            if (_PFSToolTip != null) {
                _PFSToolTip.Dispose();
            }
        }
    }
}
