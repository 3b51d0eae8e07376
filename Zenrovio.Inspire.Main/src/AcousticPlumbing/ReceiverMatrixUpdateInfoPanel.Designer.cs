using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;


namespace Zenrovio.Inspire.Main.AcousticPlumbing
    {
    public class ReceiverMatrixUpdateInfoPanel : UserControl
        {
        private Side _Side;
        public ReceiverMatrixUpdateInfoPanel()
            {
            InitializeComponent();
            }

        public Side Side
            {
            get { return _Side; }
            set
                {
                _Side = value;
                roundedCornerPanel.HeaderBackColor = ColorTheme.GetColor((_Side == Side.Binaural ? ThemeColor.InfoPanel_BilateralHeader_Background : ThemeColor.InfoPanel_MonoSideHeader_Background));
                }
            }
        public String InstrumentProductName
            {
            get { return roundedCornerPanel.HeaderText; }
            set { roundedCornerPanel.HeaderText = value; }
            }

        public String CurrentMatrix
            {
            get { return currentMatrixValue.Text; }
            set { currentMatrixValue.Text = value; }
            }

        public String UpdateMatrix
            {
            get { return updateMatrixValue.Text; }
            set { updateMatrixValue.Text = value; }
            }

        protected override void OnPaintBackground(PaintEventArgs e)
            {
            // Get the background color, background it.
            base.OnPaintBackground(e);

            // Get the rectangle to fill.
            Rectangle outlineRect = GraphicsUtil.GetOutliningRectangle(1, new Padding(), roundedCornerPanel);

            // Create the rounded-corners path for the rectangle.
            using (GraphicsPath outlineRectPath = GraphicsUtil.GetRoundedRectangleGraphicsPath(outlineRect, ~AnchorStyles.None, this.roundedCornerPanel.ArcSize))
                {
                // Paint the rounded-corners path with the background.
                DoubleGradientBackgroundFiller backgroundFiller = new DoubleGradientBackgroundFiller(outlineRect,
                                                                                                     ThemeDataManager.Instance.GetThemeColor(ThemeColor.BackdropDialog_Background_LowerColor),
                                                                                                     ThemeDataManager.Instance.GetThemeColor(ThemeColor.BackdropDialog_Background_UpperColor));
                backgroundFiller.PaintBackground(e, outlineRectPath);
                }
            }

        protected override void Dispose(bool disposing)
            {
            if (disposing && (components != null))
                {
                components.Dispose();
                }
            base.Dispose(disposing);
            }

        #region Component Designer generated code

        private void InitializeComponent()
            {
            this.components = new System.ComponentModel.Container();
            RoundedCornerPanelTheme roundedCornerPanelTheme1 = new RoundedCornerPanelTheme();
            ControlTheme controlTheme1 = new ControlTheme();
            ControlTheme controlTheme2 = new ControlTheme();
            ControlTheme controlTheme3 = new ControlTheme();
            this.currentMatrixValue = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.roundedCornerPanel = new Zenrovio.Shared.Controls.Widgets.RoundedCornerPanel();
            this.tableLayoutPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.currentMatrixLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.updateMatrixLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.updateMatrixValue = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.controlThemeProvider1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this.roundedCornerPanel.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // currentMatrixValue
            // 
            this.currentMatrixValue.AutoSize = true;
            this.currentMatrixValue.DisabledTextColor = new System.Drawing.Color();
            this.currentMatrixValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.currentMatrixValue.HighlightBackColor = System.Drawing.Color.White;
            this.currentMatrixValue.HighlightBorderColor = System.Drawing.Color.Black;
            this.currentMatrixValue.HighlightText = false;
            this.currentMatrixValue.Location = new System.Drawing.Point(114, 7);
            this.currentMatrixValue.Name = "currentMatrixValue";
            this.currentMatrixValue.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.currentMatrixValue.Size = new System.Drawing.Size(62, 26);
            this.currentMatrixValue.TabIndex = 2;
            this.currentMatrixValue.Text = "<Matrix>";
            this.currentMatrixValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // roundedCornerPanel
            // 
            this.roundedCornerPanel.ArcSize = 15;
            this.roundedCornerPanel.AutoSize = true;
            this.roundedCornerPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.roundedCornerPanel.BackColor = System.Drawing.Color.Transparent;
            this.roundedCornerPanel.BorderWidth = 2F;
            this.roundedCornerPanel.ClipToBorder = true;
            this.roundedCornerPanel.Controls.Add(this.tableLayoutPanel);
            this.roundedCornerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.roundedCornerPanel.HeaderBackColor = System.Drawing.Color.Red;
            this.roundedCornerPanel.HeaderForeColor = System.Drawing.Color.White;
            this.roundedCornerPanel.HeaderHorizontalPadding = 7;
            this.roundedCornerPanel.HeaderText = "<Product Name>";
            this.roundedCornerPanel.HeaderVerticalPadding = 7;
            this.roundedCornerPanel.Location = new System.Drawing.Point(0, 0);
            this.roundedCornerPanel.Name = "roundedCornerPanel";
            this.roundedCornerPanel.Padding = new System.Windows.Forms.Padding(0, 25, 0, 0);
            this.roundedCornerPanel.ShowHeader = true;
            this.roundedCornerPanel.Size = new System.Drawing.Size(186, 93);
            this.roundedCornerPanel.TabIndex = 1;
            roundedCornerPanelTheme1.BorderColor = new Nullable<ThemeColor>(ThemeColor.Black);
            roundedCornerPanelTheme1.HeaderFont = new Nullable<ThemeFont>(ThemeFont.VeryLargeSizeFontBold);
            this.controlThemeProvider1.SetTheme(this.roundedCornerPanel, roundedCornerPanelTheme1);
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.currentMatrixValue, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.currentMatrixLabel, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.updateMatrixLabel, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.updateMatrixValue, 1, 1);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 25);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.Padding = new System.Windows.Forms.Padding(7);
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33332F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(186, 68);
            this.tableLayoutPanel.TabIndex = 0;
            controlTheme1.Font = new Nullable<ThemeFont>(ThemeFont.RegularFontBold);
            controlTheme1.ForeColor = new Nullable<ThemeColor>(ThemeColor.Black);
            this.controlThemeProvider1.SetTheme(this.tableLayoutPanel, controlTheme1);
            // 
            // currentMatrixLabel
            // 
            this.currentMatrixLabel.AutoSize = true;
            this.currentMatrixLabel.DisabledTextColor = new System.Drawing.Color();
            this.currentMatrixLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.currentMatrixLabel.HighlightBackColor = System.Drawing.Color.White;
            this.currentMatrixLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.currentMatrixLabel.HighlightText = false;
            this.currentMatrixLabel.Location = new System.Drawing.Point(10, 7);
            this.currentMatrixLabel.Name = "currentMatrixLabel";
            this.currentMatrixLabel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.currentMatrixLabel.Size = new System.Drawing.Size(98, 26);
            this.currentMatrixLabel.TabIndex = 0;
            this.currentMatrixLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            controlTheme2.Text = new Nullable<InspireStringEnums.InspireStringKeys>(InspireStringEnums.InspireStringKeys.SideFitEqualWarningPageMatrixCurrent);
            this.controlThemeProvider1.SetTheme(this.currentMatrixLabel, controlTheme2);
            // 
            // updateMatrixLabel
            // 
            this.updateMatrixLabel.AutoSize = true;
            this.updateMatrixLabel.DisabledTextColor = new System.Drawing.Color();
            this.updateMatrixLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.updateMatrixLabel.HighlightBackColor = System.Drawing.Color.White;
            this.updateMatrixLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.updateMatrixLabel.HighlightText = false;
            this.updateMatrixLabel.Location = new System.Drawing.Point(10, 33);
            this.updateMatrixLabel.Name = "updateMatrixLabel";
            this.updateMatrixLabel.Size = new System.Drawing.Size(98, 28);
            this.updateMatrixLabel.TabIndex = 0;
            this.updateMatrixLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            controlTheme3.Text = new Nullable<InspireStringEnums.InspireStringKeys>(InspireStringEnums.InspireStringKeys.SideFitEqualWarningPageMatrixAfter);
            this.controlThemeProvider1.SetTheme(this.updateMatrixLabel, controlTheme3);
            // 
            // updateMatrixValue
            // 
            this.updateMatrixValue.AutoSize = true;
            this.updateMatrixValue.DisabledTextColor = new System.Drawing.Color();
            this.updateMatrixValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.updateMatrixValue.HighlightBackColor = System.Drawing.Color.White;
            this.updateMatrixValue.HighlightBorderColor = System.Drawing.Color.Black;
            this.updateMatrixValue.HighlightText = false;
            this.updateMatrixValue.Location = new System.Drawing.Point(114, 33);
            this.updateMatrixValue.Name = "updateMatrixValue";
            this.updateMatrixValue.Size = new System.Drawing.Size(62, 28);
            this.updateMatrixValue.TabIndex = 0;
            this.updateMatrixValue.Text = "<Matrix>";
            this.updateMatrixValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReceiverMatrixUpdateInfoPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.roundedCornerPanel);
            this.Name = "ReceiverMatrixUpdateInfoPanel";
            this.Size = new System.Drawing.Size(186, 93);
            this.roundedCornerPanel.ResumeLayout(false);
            this.roundedCornerPanel.PerformLayout();
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

            }
        #endregion

        private System.ComponentModel.IContainer components = null;
        private DoubleBufferedTableLayoutPanel tableLayoutPanel;
        private AntiAliasLabel currentMatrixLabel;
        private AntiAliasLabel currentMatrixValue;
        private RoundedCornerPanel roundedCornerPanel;
        private ControlThemeProvider controlThemeProvider1;
        private AntiAliasLabel updateMatrixLabel;
        private AntiAliasLabel updateMatrixValue;
        }
    }
