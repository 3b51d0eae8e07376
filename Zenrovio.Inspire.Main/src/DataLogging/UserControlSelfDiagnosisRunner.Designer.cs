using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.DataLogging
{
    partial class UserControlSelfDiagnosisRunner
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.doubleBufferedTableLayoutPanelContainer = new DoubleBufferedTableLayoutPanel();
            this.selfDiagnosticsSingleGauge = new PassFailGauge();
            this.labelDiagnostics = new AntiAliasLabel();
            this.controlThemeProvider = new ControlThemeProvider(this.components);
            this.doubleBufferedTableLayoutPanelContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // doubleBufferedTableLayoutPanelContainer
            // 
            this.doubleBufferedTableLayoutPanelContainer.ColumnCount = 2;
            this.doubleBufferedTableLayoutPanelContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 95F));
            this.doubleBufferedTableLayoutPanelContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelContainer.Controls.Add(this.selfDiagnosticsSingleGauge, 1, 0);
            this.doubleBufferedTableLayoutPanelContainer.Controls.Add(this.labelDiagnostics, 0, 0);
            this.doubleBufferedTableLayoutPanelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.doubleBufferedTableLayoutPanelContainer.Location = new System.Drawing.Point(0, 0);
            this.doubleBufferedTableLayoutPanelContainer.Name = "doubleBufferedTableLayoutPanelContainer";
            this.doubleBufferedTableLayoutPanelContainer.RowCount = 1;
            this.doubleBufferedTableLayoutPanelContainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelContainer.Size = new System.Drawing.Size(400, 90);
            this.doubleBufferedTableLayoutPanelContainer.TabIndex = 0;
            // 
            // selfDiagnosticsSingleGauge
            // 
            this.selfDiagnosticsSingleGauge.AutoSize = true;
            this.selfDiagnosticsSingleGauge.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.selfDiagnosticsSingleGauge.BackColor = System.Drawing.Color.Transparent;
            this.selfDiagnosticsSingleGauge.BorderWidth = 2F;
            this.selfDiagnosticsSingleGauge.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selfDiagnosticsSingleGauge.FailImage = null;
            this.selfDiagnosticsSingleGauge.FillColor = System.Drawing.Color.White;
            this.selfDiagnosticsSingleGauge.Filled = false;
            this.selfDiagnosticsSingleGauge.FillGradientEndColor = System.Drawing.Color.Empty;
            this.selfDiagnosticsSingleGauge.FillGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.selfDiagnosticsSingleGauge.FillText = "";
            this.selfDiagnosticsSingleGauge.FillTextColor = System.Drawing.Color.Gray;
            this.selfDiagnosticsSingleGauge.FillTextFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.selfDiagnosticsSingleGauge.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Bold);
            this.selfDiagnosticsSingleGauge.Location = new System.Drawing.Point(90, 0);
            this.selfDiagnosticsSingleGauge.Margin = new System.Windows.Forms.Padding(0);
            this.selfDiagnosticsSingleGauge.Name = "selfDiagnosticsSingleGauge";
            this.selfDiagnosticsSingleGauge.PassFailPercent = 0D;
            this.selfDiagnosticsSingleGauge.PassFailText = "";
            this.selfDiagnosticsSingleGauge.PassImage = null;
            this.selfDiagnosticsSingleGauge.Size = new System.Drawing.Size(310, 90);
            this.selfDiagnosticsSingleGauge.TabIndex = 7;
            ControlTheme controlTheme2 = new PassFailGaugeTheme();
            controlTheme2.ForeColor = ThemeColor.Text;
            this.controlThemeProvider.SetTheme(this.selfDiagnosticsSingleGauge, controlTheme2);
            // 
            // labelDiagnostics
            // 
            this.labelDiagnostics.DisabledTextColor = System.Drawing.Color.Empty;
            this.labelDiagnostics.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelDiagnostics.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Bold);
            this.labelDiagnostics.HighlightBackColor = System.Drawing.Color.White;
            this.labelDiagnostics.HighlightBorderColor = System.Drawing.Color.Black;
            this.labelDiagnostics.HighlightText = false;
            this.labelDiagnostics.Location = new System.Drawing.Point(0, 0);
            this.labelDiagnostics.Margin = new System.Windows.Forms.Padding(0);
            this.labelDiagnostics.Name = "labelDiagnostics";
            this.labelDiagnostics.Size = new System.Drawing.Size(95, 90);
            this.labelDiagnostics.TabIndex = 0;
            this.labelDiagnostics.Text = "Title";
            this.labelDiagnostics.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ControlTheme controlTheme4 = new ControlTheme();
            controlTheme4.ForeColor = ThemeColor.Text;
            this.controlThemeProvider.SetTheme(this.labelDiagnostics, controlTheme4);
            this.labelDiagnostics.UseCompatibleTextRendering = true;
            // 
            // UserControlSelfDiagnosisRunner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.doubleBufferedTableLayoutPanelContainer);
            this.DoubleBuffered = true;
            this.Name = "UserControlSelfDiagnosisRunner";
            this.Size = new System.Drawing.Size(400, 90);
            this.doubleBufferedTableLayoutPanelContainer.ResumeLayout(false);
            this.doubleBufferedTableLayoutPanelContainer.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private PassFailGauge selfDiagnosticsSingleGauge;
        private AntiAliasLabel labelDiagnostics;
        private DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanelContainer;
        private ControlThemeProvider controlThemeProvider;





    }
}
