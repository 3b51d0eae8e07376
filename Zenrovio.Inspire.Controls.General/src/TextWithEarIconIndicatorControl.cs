using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Controls.General
{
    /// <summary>
    /// Custom control which has an image and corresponding text display
    /// </summary>
    public partial class TextWithEarIconIndicatorControl : UserControl
    {        
        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public TextWithEarIconIndicatorControl()
        {
            InitializeComponent();
            // indicator images may change size a lot so turning on double buffering to smooth things out
            this.DoubleBuffered = true;

            //Get the correct images from themeManager
            BinauralSideImagePictureBox.Image = ThemeManager.Instance.GetThemeImage(ThemeImage.GeneralBinauralIcon);
            // The box is sized to the theme image, so an image larger or smaller than the 16x16
            // designer size is neither clipped nor padded.
            BinauralSideImagePictureBox.Size = this.BinauralSideImagePictureBox.Image.Size;

            RightSideImagePictureBox.Image = ThemeManager.Instance.GetThemeImage(ThemeImage.GeneralRightIcon);
            RightSideImagePictureBox.Size = this.RightSideImagePictureBox.Image.Size;
            
            LeftSideImagePictureBox.Image = ThemeManager.Instance.GetThemeImage(ThemeImage.GeneralLeftIcon);
            LeftSideImagePictureBox.Size = this.LeftSideImagePictureBox.Image.Size;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Refreshes the control's textual status indicators depending on the boolean and string value provided.
        /// </summary>
        /// <param name="showBinaural">Used to indicate whether to display the Binaural side indicator</param>
        /// <param name="binauralStatus">Status value of the binaural side</param>
        /// <param name="showRight">Used to indicate whether to display the Right side indicator</param>
        /// <param name="rightStatus">Status value of the Right side</param>
        /// <param name="showLeft">Used to indicate whether to display the Left side indicator</param>
        /// <param name="leftStatus">Status value of the Left side</param>
        public void Refresh(bool showBinaural, string binauralStatus, bool showRight, string rightStatus, bool showLeft, string leftStatus)
        {
            // Layout stays suspended while cells are cleared and re-added, so the panel is laid
            // out once, by ResumeLayout(true), instead of after every change.
            this.SuspendLayout();

            // Every cell is removed and only the branch taken adds cells back, so a side that is
            // not shown is left out of the panel. If all three flags are false, the panel stays
            // empty.
            this.IndicatorLayoutPanel.Controls.Clear();
            this.IndicatorLayoutPanel.RowStyles.Clear();

            // Binaural wins over the single sides: when it is set, showRight and showLeft are
            // ignored.
            if (showBinaural)
            {
                this.IndicatorLayoutPanel.RowCount = 1;
                this.IndicatorLayoutPanel.RowStyles.Add(new RowStyle());
                this.IndicatorLayoutPanel.Controls.Add(this.BinauralSideImagePictureBox, 0, 0);
                this.IndicatorLayoutPanel.Controls.Add(this.BinauralSideStatusLabel, 1, 0);
                this.BinauralSideStatusLabel.Text = binauralStatus;
            }
            else if (showRight && showLeft)
            {
                // Right always takes row 0 and left takes row 1, whatever order the flags came in.
                this.IndicatorLayoutPanel.RowCount = 2;
                this.IndicatorLayoutPanel.RowStyles.Add(new RowStyle());
                this.IndicatorLayoutPanel.RowStyles.Add(new RowStyle());
                this.IndicatorLayoutPanel.Controls.Add(this.RightSideImagePictureBox, 0, 0);
                this.IndicatorLayoutPanel.Controls.Add(this.RightSideStatusLabel, 1, 0);
                this.IndicatorLayoutPanel.Controls.Add(this.LeftSideImagePictureBox, 0, 1);
                this.IndicatorLayoutPanel.Controls.Add(this.LeftSideStatusLabel, 1, 1);
                this.RightSideStatusLabel.Text = rightStatus;
                this.LeftSideStatusLabel.Text = leftStatus;
            }
            else if (showRight)
            {
                this.IndicatorLayoutPanel.RowCount = 1;
                this.IndicatorLayoutPanel.RowStyles.Add(new RowStyle());
                this.IndicatorLayoutPanel.Controls.Add(this.RightSideImagePictureBox, 0, 0);
                this.IndicatorLayoutPanel.Controls.Add(this.RightSideStatusLabel, 1, 0);
                this.RightSideStatusLabel.Text = rightStatus;
            }
            else if (showLeft)
            {
                this.IndicatorLayoutPanel.RowCount = 1;
                this.IndicatorLayoutPanel.RowStyles.Add(new RowStyle());
                this.IndicatorLayoutPanel.Controls.Add(this.LeftSideImagePictureBox, 0, 0);
                this.IndicatorLayoutPanel.Controls.Add(this.LeftSideStatusLabel, 1, 0);
                this.LeftSideStatusLabel.Text = leftStatus;
            }
            
            // Passing true runs the pending layout now, so the control's auto size follows the new
            // row count.
            this.ResumeLayout(true);
        }

        #endregion

    }
}
