using System;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Controls.General
{
    /// <summary>
    /// An adjustment control shown as a label with the control's text; a click on the label goes to
    /// <see cref="OnLabelClick"/>, where subclasses change the bound adjustment.
    /// </summary>
    public class ClickableLabelAdjustmentControlBase<T> : GenericAdjustmentControlBase<T> where T : IToolTipAdjustment
    {
        private AntiAliasLabel adjustmentLabel;

        public ClickableLabelAdjustmentControlBase()
        {
            this.adjustmentLabel = new AntiAliasLabel();
            this.adjustmentLabel.Dock = DockStyle.Fill;
            this.adjustmentLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.adjustmentLabel.BackColor = Color.Transparent;
            this.adjustmentLabel.Cursor = Cursors.Hand;
            this.adjustmentLabel.Click += new EventHandler(adjustmentLabel_Click);
            this.Controls.Add(this.adjustmentLabel);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            this.adjustmentLabel.Text = this.Text;
        }

        /// <summary>
        /// Called when the user clicks the label.
        /// </summary>
        protected virtual void OnLabelClick()
        {
        }

        private void adjustmentLabel_Click(object sender, EventArgs e)
        {
            OnLabelClick();
        }
    }
}
