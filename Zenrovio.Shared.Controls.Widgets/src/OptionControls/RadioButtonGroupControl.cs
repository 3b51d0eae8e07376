using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets.OptionControls {
    /// <summary>
    /// A labelled group of radio buttons: the group label takes the Label settings, and every radio
    /// button placed in the group takes the RadioButtonText settings (its disabled colour while the
    /// group is disabled).
    /// </summary>
    public partial class RadioButtonGroup : UserControl {
        private readonly Label label = new Label();
        private readonly ToolTip toolTip = new ToolTip();
        private Font radioButtonTextFont;
        private Color radioButtonTextColor = SystemColors.ControlText;
        private Color radioButtonTextDisabledColor = SystemColors.GrayText;

        public RadioButtonGroup() {
            label.AutoSize = true;
            label.Dock = DockStyle.Top;
            Controls.Add(label);
            HookCollections();
        }

        public string LabelText {
            get { return label.Text; }
            set { label.Text = value; }
        }

        public Font LabelFont {
            get { return label.Font; }
            set { label.Font = value; }
        }

        public Color LabelColor {
            get { return label.ForeColor; }
            set { label.ForeColor = value; }
        }

        public Color LabelDisabledColor {
            get { return label.DisabledTextColor; }
            set { label.DisabledTextColor = value; }
        }

        public string LabelToolTip {
            get { return toolTip.GetToolTip(label); }
            set {
                // Skipping an unchanged value avoids registering the same tip again.
                if( toolTip.GetToolTip(label) != value ) {
                    toolTip.SetToolTip(label, value);
                }
            }
        }

        public Font RadioButtonTextFont {
            // A null font means the radio buttons follow the group's own Font; setting null
            // restores that.
            get { return radioButtonTextFont ?? Font; }
            set { radioButtonTextFont = value; RefreshRadioButtons(); }
        }

        public Color RadioButtonTextColor {
            get { return radioButtonTextColor; }
            set { radioButtonTextColor = value; RefreshRadioButtons(); }
        }

        public Color RadioButtonTextDisabledColor {
            get { return radioButtonTextDisabledColor; }
            set { radioButtonTextDisabledColor = value; RefreshRadioButtons(); }
        }

        protected override void OnControlAdded(ControlEventArgs e) {
            base.OnControlAdded(e);
            // Every added control, the label included, triggers a pass over all children, so a
            // radio button's own font and colours are replaced by the group's settings once it is
            // added.
            RefreshRadioButtons();
        }

        protected override void OnEnabledChanged(System.EventArgs e) {
            base.OnEnabledChanged(e);
            RefreshRadioButtons();
        }

        private void RefreshRadioButtons() {
            // Only direct children are styled; radio buttons inside a nested panel keep their own
            // font and colour.
            foreach( Control control in Controls ) {
                RadioButton radioButton = control as RadioButton;
                if( radioButton != null ) {
                    radioButton.Font = RadioButtonTextFont;
                    // The group's Enabled state picks the colour, not the button's own Enabled
                    // state.
                    radioButton.ForeColor = Enabled ? radioButtonTextColor : radioButtonTextDisabledColor;
                }
            }
            RefreshRowLabels();
        }
    }
}
