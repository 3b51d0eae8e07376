using System.Windows.Forms;

namespace Zenrovio.Inspire.Main.AcousticPlumbing {
    /// <summary>
    /// User Control UI used to change to a new receiver, or for additional receiver options.
    /// </summary>
    public partial class ChangeReceiversControl : UserControl {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ChangeReceiversControl() : base() {
            InitializeComponent();
        }

        /// <summary>
        /// Exposed so the controller can set the current-receiver text.
        /// </summary>
        internal Zenrovio.Shared.Controls.Widgets.AntiAliasLabel CurrentReceiverMatricLabel {
            get { return currentReceiverMatrixLabel; }
        }

        /// <summary>
        /// Exposed so the controller can enable the button, hook Toggled and attach a tooltip.
        /// </summary>
        internal Zenrovio.Shared.Controls.Widgets.GraphicToggleButton ChangeReceiverButton {
            get { return changeReceiverButton; }
        }
    }
}
