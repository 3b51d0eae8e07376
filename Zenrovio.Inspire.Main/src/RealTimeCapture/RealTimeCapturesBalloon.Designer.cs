using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
    partial class RealTimeCapturesBalloon
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DoubleBufferedTableLayoutPanel tableLayoutPanelMain;
        private AntiAliasLabel lblTitle;
        private ControlThemeProvider controlThemeProvider;
        private ResourceContextChooser resourceContextPicker;
        private RealTimeCaptureCurvesPanel realTimeCaptureCurvesPanel;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            this.tableLayoutPanelMain = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.lblTitle = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.realTimeCaptureCurvesPanel = new Zenrovio.Inspire.Main.RealTimeCapture.RealTimeCaptureCurvesPanel();
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this.resourceContextPicker = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ResourceContextChooser(this.components);
            this.tableLayoutPanelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMain
            // 
            this.tableLayoutPanelMain.AutoSize = true;
            this.tableLayoutPanelMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelMain.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanelMain.ColumnCount = 1;
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelMain.Controls.Add(this.lblTitle, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.realTimeCaptureCurvesPanel, 0, 1);
            this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(4);
            this.tableLayoutPanelMain.RowCount = 2;
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelMain.Size = new System.Drawing.Size(279, 156);
            this.tableLayoutPanelMain.TabIndex = 0;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblTitle.HighlightBackColor = System.Drawing.Color.White;
            this.lblTitle.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblTitle.HighlightText = false;
            this.lblTitle.Location = new System.Drawing.Point(7, 4);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(72, 20);
            this.lblTitle.TabIndex = 0;
            controlTheme1.Font = Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.CaptionStyle_5;
            controlTheme1.ForeColor = Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.icon_hover_m;
            controlTheme1.Text = InspireStringEnums.InspireStringKeys.SOUND_REAL_TIME_MODE_0026_USB_LOOP_SHORT_CHECK;
            this.controlThemeProvider.SetTheme(this.lblTitle, controlTheme1);
            // 
            // realTimeCaptureCurvesPanel
            // 
            this.realTimeCaptureCurvesPanel.AlternateBackgroundColorsEnabled = false;
            this.realTimeCaptureCurvesPanel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91)))));
            this.realTimeCaptureCurvesPanel.Location = new System.Drawing.Point(7, 27);
            this.realTimeCaptureCurvesPanel.Name = "realTimeCaptureCurvesPanel";
            this.realTimeCaptureCurvesPanel.Size = new System.Drawing.Size(265, 122);
            this.realTimeCaptureCurvesPanel.TabIndex = 1;
            // 
            // RealTimeCapturesBalloon
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(295, 145);
            this.Controls.Add(this.tableLayoutPanelMain);
            this.Name = "RealTimeCapturesBalloon";
            this.Controls.SetChildIndex(this.tableLayoutPanelMain, 0);
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
