/*
 * Shows per-side success texts for a wizard step in a WinForms panel. On each Update the panel
 * works out which side's text is available for the side being viewed, clears its controls and
 * rebuilds them. A single text gets one label, and differing left and right texts get two rows of
 * ear icon and label. WizardStepSuccess only stores a right and a left text, given in that order.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Main.FittingControllers;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.Widgets;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Drawing;

namespace Zenrovio.Inspire.Main.Autofit
{
    public class WizardStepSuccess
    {
        private string leftCompletedText;
        private string rightCompletedText;

        public WizardStepSuccess(string rightCompletedText, string leftCompletedText)
        {
            this.rightCompletedText = rightCompletedText;
            this.leftCompletedText = leftCompletedText;
        }
    }

    public class WizardStepSuccessIndicator : DoubleBufferedTableLayoutPanel, IFittingPanelController
    {
        /// <summary>
        /// Left and right texts; an empty string means that side has none.
        /// </summary>
        private readonly GenericPair<string> success;

        public WizardStepSuccessIndicator(GenericPair<string> success)
        {
            this.success = success;

            // Column 0 holds the ear icon and sizes to it; column 1 takes the rest of the width
            // for the text.
            this.ColumnCount = 2;
            this.ColumnStyles.Clear();
            this.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
        }

        public void Update(FittingModel state, InspireFittingController mainController)
        {
            UpdateControls(GetStatusAvailableSide(state.CurrentSide));
        }

        private Side GetStatusAvailableSide(Side stateSide)
        {
            // Only string.Empty counts as no text; a null value is not equal to it and is treated
            // as present.
            if(this.success.GetValue(Side.Left) == string.Empty && this.success.GetValue(Side.Right) == string.Empty)
                return Side.None;

            // Only left text: it is shown for a left or binaural view. For example, viewing
            // Binaural with left "OK" and right empty gives Left, and viewing Right gives None.
            if (this.success.GetValue(Side.Right) == string.Empty)
            {
                if(stateSide == Side.Left || stateSide == Side.Binaural)
                    return Side.Left;

                return Side.None;
            }

            // Only right text is the mirror case.
            if (this.success.GetValue(Side.Left) == string.Empty)
            {
                switch (stateSide)
                {
                    case Side.Right:
                    case Side.Binaural:
                        return Side.Right;

                    default: return Side.None;
                }
            }
            
            // Both texts present: the viewed side is used as is, so Binaural goes on to compare
            // them, and None shows nothing.
            return stateSide;
        }

        private void UpdateControls(Side messageAvailableSide)
        {
            using (new LayoutSentry(this))
            {
                // Removes the previous controls before each rebuild; a side of None leaves the
                // panel empty.
                this.Controls.Clear();

                switch (messageAvailableSide)
                {
                    // Equal texts collapse to one label without icons; differing texts get a row
                    // each, right above left.
                    case Side.Binaural:
                        //Special condition: We returned Side.Binaural because stateSide is Side.Binaural.
                        if (this.success.GetValue(Side.Left) == this.success.GetValue(Side.Right))
                        {
                            this.ShowSingleStatus(this.success.GetValue(Side.Right));
                        }
                        else
                        {
                            this.ShowDoubleStatuses(this.success.GetValue(Side.Right), this.success.GetValue(Side.Left));      
                        }
                        break;

                    case Side.Left:
                        this.ShowSingleStatus(this.success.GetValue(Side.Left));
                        break;

                    case Side.Right:
                        this.ShowSingleStatus(this.success.GetValue(Side.Right));   
                        break;
                }
            }
        }

        private void ShowDoubleStatuses(string rightSuccess, string leftSuccess)
        {
            using (new LayoutSentry(this))
            {
                // Two equal rows, with the right ear in row 0 and the left in row 1, each icon
                // beside its text.
                this.RowCount = 2;
                this.RowStyles.Clear();

                this.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
                this.Controls.Add(this.CreateSidePictureBox(ThemeDataManager.Instance.GetThemeImage(ThemeImage.RightEarIconSmall)), 0, 0);
                this.Controls.Add(this.CreateSideSuccessPanel(rightSuccess), 1, 0);

                this.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
                this.Controls.Add(this.CreateSidePictureBox(ThemeDataManager.Instance.GetThemeImage(ThemeImage.LeftEarIconSmall)), 0, 1);
                this.Controls.Add(this.CreateSideSuccessPanel(leftSuccess), 1, 1);
            }
        }

        private void ShowSingleStatus(string success)
        {
            // A single text goes in column 1 with no icon in column 0.
            this.RowCount = 1;
            this.Controls.Add(this.CreateSideSuccessPanel(success), 1, 0);
        }

        private Control CreateSidePictureBox(Image sideImage)
        {
            PictureBox pictureBox = new PictureBox();
            pictureBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            pictureBox.Image = sideImage;

            return pictureBox;
        }

        private Control CreateSideSuccessPanel(string text)
        {
            AntiAliasLabel label = new AntiAliasLabel();
            label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            label.Text = text;
            label.Dock = DockStyle.Fill;
            label.Margin = new Padding(0);

            // Texts over 30 characters use the small theme font; for example, 31 characters do and
            // 30 do not.
            if (text.Length > 30)
                label.Font = FontTheme.GetFont(ThemeFont.Small);

            return label;
        }
    }
}
