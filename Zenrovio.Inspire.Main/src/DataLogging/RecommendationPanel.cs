/*
 * Shows one recommendation as a row of wrapped label text, with a check box to its left unless the
 * recommendation is a counseling item. The check box and the recommendation's Checked flag are
 * kept in step in both directions, and the label is disabled while the box is unchecked. Row
 * height follows the measured height of the wrapped text and is recomputed on every paint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.DataLogging
{
    public class RecommendationPanel : Panel
    {
        #region Constructors

        private RecommendationPanel()
        {

        }

        public RecommendationPanel(IRecommendation recommendation)
            : base()
        {
            this.m_recommendation = recommendation;
            this.Width = 300;
            this.Paint += new PaintEventHandler(this.RecommendationPanel_Paint);

            // Counseling items get no check box, so m_viewCheckBox stays null and each later use
            // of it must be guarded.
            if (recommendation.Counseling == false)
            {
                this.m_viewCheckBox = new AntiAliasCheckBox();
                this.m_viewCheckBox.Checked = recommendation.Checked;
                this.m_viewCheckBox.Location = new Point(1, 1);
                this.m_viewCheckBox.Size = new Size(16, 24);
                this.m_viewCheckBox.TabIndex = 0;
                this.m_viewCheckBox.CheckedChanged += new EventHandler(this.viewCheckBox_CheckedChanged);
                this.Controls.Add(m_viewCheckBox);
            }

            this.m_label = new AntiAliasLabel();
            this.m_label.Font = new Font("Segoe UI", 10, FontStyle.Regular);
            this.m_label.ForeColor = ColorTheme.GetColor(ThemeColor.CC7);
            this.m_label.Text = recommendation.DisplayText;
            // The short-circuit keeps the null check box from being read for counseling items,
            // whose label is always enabled.
            this.m_label.Enabled = recommendation.Counseling || m_viewCheckBox.Checked;
            this.m_label.TabIndex = 1;
            this.m_label.Width = 270;
            this.m_label.Location = new Point(20, 4);
            this.m_label.Height = GetLabelHeight(this.m_label);
            this.Height = this.m_label.Height;
            this.m_label.Anchor = AnchorStyles.Right | AnchorStyles.Left;
            this.Controls.Add(this.m_label);
        }

        /// <summary>
        /// Measures the trailing-space-trimmed text wrapped at the label width. Heights under 24,
        /// the check box height, become 24; otherwise the height is truncated and 5 is added, so a
        /// measured 37.6 gives 42.
        /// </summary>
        private int GetLabelHeight(Label label)
        {
            using (Graphics g = Graphics.FromHwnd(this.m_label.Handle))
            {
                SizeF areaSize = g.MeasureString(
                    this.m_label.Text.TrimEnd(' '),
                    this.m_label.Font,
                    this.m_label.Width);

                if (areaSize.Height < 24)
                {
                    return 24;
                }

                return (int)areaSize.Height + 4 + 1;//adjustment for 1 pixel boarder
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Pulls Checked from the recommendation after it changed elsewhere. Setting Checked raises
        /// CheckedChanged only when the value changes, and the handler then writes the same value
        /// back. Counseling rows have no box and are left alone.
        /// </summary>
        public void SynchronizeCheckWithRecommendation()
        {
            if (this.m_viewCheckBox != null)
            {
                this.m_viewCheckBox.Checked = this.m_recommendation.Checked;
                this.m_label.Enabled = this.m_viewCheckBox.Checked;
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Pushes the user's choice into the recommendation and disables the label while the box is
        /// unchecked.
        /// </summary>
        private void viewCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.m_recommendation.Checked = this.m_viewCheckBox.Checked;
            this.m_label.Enabled = this.m_viewCheckBox.Checked;
        }

        /// <summary>
        /// Recomputes heights on each paint, so when anchoring changes the label width, the wrapped
        /// text height and the panel height follow.
        /// </summary>
        protected virtual void RecommendationPanel_Paint(object sender, PaintEventArgs e)
        {
            RecommendationPanel panel = sender as RecommendationPanel;
            panel.m_label.Height = this.GetLabelHeight(panel.m_label);
            this.Height = panel.m_label.Height;
            panel.m_label.Location = new Point(20, 4);
        }
        #endregion

        private AntiAliasCheckBox m_viewCheckBox;
        private AntiAliasLabel m_label;
        private IRecommendation m_recommendation;
        private const int minimumHeight = 24;
        private const int topMargin = 4;
    }
}
