/*
 * WinForms panel showing an ear icon and a completion text for one wizard step. Each Update
 * compares the side fixed at construction with the side being viewed in the fitting model, picks
 * the side to show, then sets the icon and label from it. CompletedText and CompletedFailedText
 * can be changed inside the assembly after construction.
 */
using System.Globalization;
using System.Windows.Forms;

using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Main.FittingControllers;
using Zenrovio.Shared.Controls.Widgets;
using System.Drawing;

namespace Zenrovio.Inspire.Main.Autofit
{
    public class WizardStepCompletionIndicator : DoubleBufferedTableLayoutPanel, IFittingPanelController
    {
        /// <summary>
        /// Side the step was completed for; Binaural counts as done for either single side.
        /// </summary>
        private readonly Side completedSide;
        private readonly PictureBox pictureBox;
        private readonly Label completedLabel;

        public WizardStepCompletionIndicator(Side completedSide)
        {
            this.completedSide = completedSide;

            pictureBox = CreateCompletedPictureBox("pbEarIcon");
            completedLabel = CreateCompletedLabel();

            // Default texts are a translated string when completed and nothing when not.
            CompletedText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.UNLOCKED);
            CompletedFailedText = string.Empty;
            
            using (new LayoutSentry(this))
            {                
                RowCount = 1;
                ColumnCount = 2;
                ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                Controls.Add(pictureBox, 0, 0);                                
                ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
                Controls.Add(completedLabel, 1, 0);
            }
        }

        internal string CompletedText { get; set; }

        internal string CompletedFailedText { get; set; }

        public void Update(FittingModel state, InspireFittingController mainController)
        {
            Side showingSide = Side.None;
            Side crosSide = completedSide;

            // With a binaural view and a CROS transmitter, the shown side is the one opposite the
            // transmitter, replacing completedSide; for example, a transmitter on Right gives
            // Left.
            if (state.CurrentSide == Side.Binaural
                && state.CrosTransmitterSide != Side.None)
            {
                crosSide = state.CrosTransmitterSide == Side.Right ? Side.Left : Side.Right;
            }

            // A binaural view shows crosSide directly, which without CROS is completedSide and may
            // be None. A single-side view shows that side only if the step completed on it or
            // binaurally; for example, completedSide Left viewed on Right gives None.
            if (state.CurrentSide == Side.Binaural)
            {
                showingSide = crosSide;
            }
            else
                if (completedSide == Side.Binaural || completedSide == state.CurrentSide)
                {
                    showingSide = state.CurrentSide;
                }

            UpdatePictureBox(showingSide);
            UpdateLabel(showingSide != Side.None);
        }

        /// <summary>
        /// Virtual so a subclass can change the label; completed is true whenever a side is shown.
        /// </summary>
        protected internal virtual void UpdateLabel(bool completed)
        {
            completedLabel.Text = completed ? CompletedText : CompletedFailedText;
        }

        internal void UpdatePictureBox(Side showingSide)
        {
            // None matches no case, so the previous image stays, but the box is hidden below.
            switch (showingSide)
            {
                case Side.Binaural: pictureBox.Image = ThemeManager.Instance.GetThemeImage(ThemeImage.HearingAidIconSmall);
                    break;

                case Side.Right: pictureBox.Image = ThemeManager.Instance.GetThemeImage(ThemeImage.RightEarIconSmall);
                    break;

                case Side.Left: pictureBox.Image = ThemeManager.Instance.GetThemeImage(ThemeImage.LeftEarIconSmall);
                    break;
            }

            // The enum name goes into the control name; for example, Side.Left gives
            // pbLeftEarIcon.
            pictureBox.Name = string.Format(CultureInfo.InvariantCulture, "pb{0}EarIcon", showingSide);
            pictureBox.Visible = showingSide != Side.None;
        }

        private PictureBox CreateCompletedPictureBox(string name)
        {
            PictureBox newPictureBox = new PictureBox();
            newPictureBox.Name = name;
            newPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            newPictureBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            return newPictureBox;
        }

        private Label CreateCompletedLabel()
        {
            Label newLabel = new AntiAliasLabel();
            newLabel.AutoSize = true;
            newLabel.Dock = DockStyle.Fill;
            newLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            return newLabel;
        }
    }
}
