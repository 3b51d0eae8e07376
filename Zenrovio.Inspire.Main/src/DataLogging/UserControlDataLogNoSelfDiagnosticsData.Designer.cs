using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.DataLogging
{
    internal sealed partial class UserControlDataLogNoSelfDiagnosticsData
    {
        // System.Windows.Forms.UserControl overrides dispose to clean up the component list.

        /// <summary>
        /// Container
        /// </summary>
        ///
        private System.ComponentModel.IContainer components;

        private DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanelMain;
        private AntiAliasLabel antiAliasLabelNotAvailable;
        private DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanelMainInfo;
        private ControlThemeProvider controlThemeProvider;
        private AFIInitializeButton buttonSelfCheck;
        private ResourceContextChooser resourceContextChooser;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ControlTheme themeLabel = new ControlTheme();
            GraphicButtonTheme buttonTheme = new GraphicButtonTheme();
            this.doubleBufferedTableLayoutPanelMain = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.antiAliasLabelNotAvailable = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.doubleBufferedTableLayoutPanelMainInfo = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.buttonSelfCheck = new Zenrovio.Inspire.Main.AFIInitializeButton();
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this.resourceContextChooser = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ResourceContextChooser(this.components);
            this.doubleBufferedTableLayoutPanelMain.SuspendLayout();
            this.doubleBufferedTableLayoutPanelMainInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // doubleBufferedTableLayoutPanelMain
            // 
            this.doubleBufferedTableLayoutPanelMain.ColumnCount = 1;
            this.doubleBufferedTableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelMain.Controls.Add(this.antiAliasLabelNotAvailable, 0, 1);
            this.doubleBufferedTableLayoutPanelMain.Controls.Add(this.doubleBufferedTableLayoutPanelMainInfo, 0, 2);
            this.doubleBufferedTableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.doubleBufferedTableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
            this.doubleBufferedTableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
            this.doubleBufferedTableLayoutPanelMain.Name = "doubleBufferedTableLayoutPanelMain";
            this.doubleBufferedTableLayoutPanelMain.RowCount = 4;
            this.doubleBufferedTableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.doubleBufferedTableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.doubleBufferedTableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.doubleBufferedTableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.doubleBufferedTableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.doubleBufferedTableLayoutPanelMain.Size = new System.Drawing.Size(300, 300);
            this.doubleBufferedTableLayoutPanelMain.TabIndex = 2;
            // 
            // antiAliasLabelNotAvailable
            // 
            this.antiAliasLabelNotAvailable.AutoSize = true;
            this.antiAliasLabelNotAvailable.DisabledTextColor = System.Drawing.Color.Empty;
            this.antiAliasLabelNotAvailable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.antiAliasLabelNotAvailable.Font = new System.Drawing.Font("Segoe UI", 16F, System.Drawing.FontStyle.Bold);
            this.antiAliasLabelNotAvailable.HighlightBackColor = System.Drawing.Color.White;
            this.antiAliasLabelNotAvailable.HighlightBorderColor = System.Drawing.Color.Black;
            this.antiAliasLabelNotAvailable.HighlightText = false;
            this.antiAliasLabelNotAvailable.Location = new System.Drawing.Point(0, 105);
            this.antiAliasLabelNotAvailable.Margin = new System.Windows.Forms.Padding(0);
            this.antiAliasLabelNotAvailable.Name = "antiAliasLabelNotAvailable";
            this.antiAliasLabelNotAvailable.Size = new System.Drawing.Size(300, 40);
            this.antiAliasLabelNotAvailable.TabIndex = 13;
            this.antiAliasLabelNotAvailable.Text = "Some text to be displayed";
            this.antiAliasLabelNotAvailable.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            themeLabel.ForeColor = ThemeColor.LightForegroundNormalHighlight;
            this.controlThemeProvider.SetTheme(this.antiAliasLabelNotAvailable, themeLabel);
            this.antiAliasLabelNotAvailable.UseCompatibleTextRendering = true;
            // 
            // doubleBufferedTableLayoutPanelMainInfo
            // 
            this.doubleBufferedTableLayoutPanelMainInfo.ColumnCount = 3;
            this.doubleBufferedTableLayoutPanelMainInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.doubleBufferedTableLayoutPanelMainInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.doubleBufferedTableLayoutPanelMainInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.doubleBufferedTableLayoutPanelMainInfo.Controls.Add(this.buttonSelfCheck, 1, 0);
            this.doubleBufferedTableLayoutPanelMainInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.doubleBufferedTableLayoutPanelMainInfo.Location = new System.Drawing.Point(0, 145);
            this.doubleBufferedTableLayoutPanelMainInfo.Margin = new System.Windows.Forms.Padding(0);
            this.doubleBufferedTableLayoutPanelMainInfo.Name = "doubleBufferedTableLayoutPanelMainInfo";
            this.doubleBufferedTableLayoutPanelMainInfo.RowCount = 1;
            this.doubleBufferedTableLayoutPanelMainInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.doubleBufferedTableLayoutPanelMainInfo.Size = new System.Drawing.Size(300, 50);
            this.doubleBufferedTableLayoutPanelMainInfo.TabIndex = 14;
            // 
            // buttonSelfCheck
            // 
            this.buttonSelfCheck.BackColor = System.Drawing.Color.Transparent;
            this.buttonSelfCheck.Controller = null;
            this.buttonSelfCheck.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonSelfCheck.Location = new System.Drawing.Point(128, 3);
            this.buttonSelfCheck.Name = "buttonSelfCheck";
            this.buttonSelfCheck.OverlayImageLocation = new System.Drawing.Point(0, 0);
            this.buttonSelfCheck.OverlayImageSize = new System.Drawing.Size(0, 0);
            this.buttonSelfCheck.ScaleImage = false;
            this.buttonSelfCheck.Selectable = true;
            this.buttonSelfCheck.Size = new System.Drawing.Size(44, 44);
            this.buttonSelfCheck.TabIndex = 14;
            buttonTheme.ButtonTheme = ButtonTheme.Help;
            this.controlThemeProvider.SetTheme(this.buttonSelfCheck, buttonTheme);
            this.buttonSelfCheck.UseVisualStyleBackColor = true;
            this.buttonSelfCheck.Click += new System.EventHandler(this.buttonSelfCheck_Click);
            // 
            // UserControlDataLogNoSelfDiagnosticsData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.doubleBufferedTableLayoutPanelMain);
            this.DoubleBuffered = true;
            this.Name = "UserControlDataLogNoSelfDiagnosticsData";
            this.Size = new System.Drawing.Size(300, 300);
            this.doubleBufferedTableLayoutPanelMain.ResumeLayout(false);
            this.doubleBufferedTableLayoutPanelMain.PerformLayout();
            this.doubleBufferedTableLayoutPanelMainInfo.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
