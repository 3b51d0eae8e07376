namespace Zenrovio.Inspire.Controls.General
{
    using System;
    using System.ComponentModel;

    using Zenrovio.Hia.Audiology;

    /// <summary>
    /// Class representing the control that displays the self diagnosis status for each side.
    /// </summary>
    public partial class SelfDiagnosisIndicatorControl : System.Windows.Forms.UserControl
    {
        private Side _side = Side.None;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelfDiagnosisIndicatorControl"/> class.
        /// </summary>
        public SelfDiagnosisIndicatorControl()
        {
            this.InitializeComponent();
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// Gets or sets the text on the left label control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LeftText
        {
            get
            {
                return this.leftSelfDiagnosisStatusLabel.Text;
            }

            set
            {
                this.leftSelfDiagnosisStatusLabel.Text = value;
                this.UpdateControlVisibility();
            }
        }

        /// <summary>
        /// Gets or sets the text on the right label control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RightText
        {
            get
            {
                return this.rightSelfDiagnosisStatusLabel.Text;
            }

            set
            {
                this.rightSelfDiagnosisStatusLabel.Text = value;
                // The binaural label mirrors the right text. It is only shown when the left text
                // is equal, so it reads correctly for both ears.
                this.binauralSelfDiagnosisStatusLabel.Text = value;
                this.UpdateControlVisibility();
            }
        }

        /// <summary>
        /// Gets or sets the side to which this control applies.
        /// </summary>
        public Side Side
        {
            get
            {
                return this._side;
            }

            set
            {
                this._side = value;
                this.UpdateControlVisibility();
            }
        }

        /// <summary>
        /// Updates the visibility of the controls.
        /// </summary>
        private void UpdateControlVisibility()
        {
            // The merged row is shown only for a binaural control whose two texts match. The Right
            // and Left rows are used otherwise. For Side.None all three rows collapse to height 0.
            bool showBinauralValues = this.Side == Side.Binaural && this.RightText == this.LeftText;
            this.binauralSelfDiagnosisStatusLabel.Visible = showBinauralValues;
            // An empty text hides the icon but keeps the label, so the row keeps its height.
            this.binauralPictureBox.Visible = showBinauralValues && this.RightText != string.Empty;
            // Heights are percentages. The binaural row gets 100 alone, while split sides share 50
            // and 50, and the hidden rows drop to 0.
            this.doubleBufferedTableLayoutPanel1.RowStyles[0].Height = showBinauralValues ? 100F : 0F;

            bool showRightValues = (this.Side == Side.Binaural && this.RightText != this.LeftText) || this.Side == Side.Right;
            this.rightSelfDiagnosisStatusLabel.Visible = showRightValues;
            this.rightPictureBox.Visible = showRightValues && this.RightText != string.Empty;
            this.doubleBufferedTableLayoutPanel1.RowStyles[1].Height = showRightValues ? 50F : 0F;

            bool showLeftValues = (this.Side == Side.Binaural && this.RightText != this.LeftText) || this.Side == Side.Left;
            this.leftSelfDiagnosisStatusLabel.Visible = showLeftValues;
            this.leftPictureBox.Visible = showLeftValues && this.LeftText != string.Empty;
            this.doubleBufferedTableLayoutPanel1.RowStyles[2].Height = showLeftValues ? 50F : 0F;
        }

        /// <inheritdoc />
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Shown again when the control becomes visible, so the rows match the current Side and
            // texts.
            if (this.Visible)
            {
                this.UpdateControlVisibility();
            }
        }
    }
}
