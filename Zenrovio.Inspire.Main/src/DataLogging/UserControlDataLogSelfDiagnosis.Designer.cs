using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.DataLogging
{
    sealed partial class UserControlDataLogSelfDiagnosis
    {

        private IContainer components;

        private DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanelMain;
        private DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanelMainInfo;
        private DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanelInfo;
        private AntiAliasLabel labelDiagnosticsAttemptedValue;
        private AntiAliasLabel labelDiagnosticsAttempted;
        private UserControlDataLogSelfDiagnosticsRunners userControlDataLogSelfDiagnosticsRunners;
        private DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanelTopInfo;
        private AntiAliasLabel labelCircuitType;
        private Zenrovio.Inspire.Controls.General.SelfDiagnosisIndicatorControl selfDiagnosisIndicatorControl;
        private ControlThemeProvider controlThemeProvider;
        private Zenrovio.Inspire.Main.FittingControllers.SelfDiagnosisIndicatorController selfDiagnosisIndicatorController;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme2 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme3 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            this.doubleBufferedTableLayoutPanelMain = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.doubleBufferedTableLayoutPanelMainInfo = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.doubleBufferedTableLayoutPanelInfo = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.labelDiagnosticsAttemptedValue = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.labelDiagnosticsAttempted = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.doubleBufferedTableLayoutPanelTopInfo = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.selfDiagnosisIndicatorControl = new Zenrovio.Inspire.Controls.General.SelfDiagnosisIndicatorControl();
            this.labelCircuitType = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.userControlDataLogSelfDiagnosticsRunners = new Zenrovio.Inspire.Main.DataLogging.UserControlDataLogSelfDiagnosticsRunners();
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this.selfDiagnosisIndicatorController = new Zenrovio.Inspire.Main.FittingControllers.SelfDiagnosisIndicatorController(this.components);
            this.doubleBufferedTableLayoutPanelMain.SuspendLayout();
            this.doubleBufferedTableLayoutPanelMainInfo.SuspendLayout();
            this.doubleBufferedTableLayoutPanelInfo.SuspendLayout();
            this.doubleBufferedTableLayoutPanelTopInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // doubleBufferedTableLayoutPanelMain
            // 
            this.doubleBufferedTableLayoutPanelMain.ColumnCount = 1;
            this.doubleBufferedTableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelMain.Controls.Add(this.doubleBufferedTableLayoutPanelMainInfo, 0, 0);
            this.doubleBufferedTableLayoutPanelMain.Controls.Add(this.userControlDataLogSelfDiagnosticsRunners, 0, 1);
            this.doubleBufferedTableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.doubleBufferedTableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
            this.doubleBufferedTableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
            this.doubleBufferedTableLayoutPanelMain.Name = "doubleBufferedTableLayoutPanelMain";
            this.doubleBufferedTableLayoutPanelMain.RowCount = 2;
            this.doubleBufferedTableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.doubleBufferedTableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelMain.Size = new System.Drawing.Size(400, 400);
            this.doubleBufferedTableLayoutPanelMain.TabIndex = 1;
            // 
            // doubleBufferedTableLayoutPanelMainInfo
            // 
            this.doubleBufferedTableLayoutPanelMainInfo.ColumnCount = 1;
            this.doubleBufferedTableLayoutPanelMainInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelMainInfo.Controls.Add(this.doubleBufferedTableLayoutPanelInfo, 0, 1);
            this.doubleBufferedTableLayoutPanelMainInfo.Controls.Add(this.doubleBufferedTableLayoutPanelTopInfo, 0, 0);
            this.doubleBufferedTableLayoutPanelMainInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.doubleBufferedTableLayoutPanelMainInfo.Location = new System.Drawing.Point(0, 0);
            this.doubleBufferedTableLayoutPanelMainInfo.Margin = new System.Windows.Forms.Padding(0);
            this.doubleBufferedTableLayoutPanelMainInfo.Name = "doubleBufferedTableLayoutPanelMainInfo";
            this.doubleBufferedTableLayoutPanelMainInfo.RowCount = 2;
            this.doubleBufferedTableLayoutPanelMainInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.doubleBufferedTableLayoutPanelMainInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.doubleBufferedTableLayoutPanelMainInfo.Size = new System.Drawing.Size(400, 60);
            this.doubleBufferedTableLayoutPanelMainInfo.TabIndex = 9;
            // 
            // doubleBufferedTableLayoutPanelInfo
            // 
            this.doubleBufferedTableLayoutPanelInfo.ColumnCount = 2;
            this.doubleBufferedTableLayoutPanelInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.doubleBufferedTableLayoutPanelInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelInfo.Controls.Add(this.labelDiagnosticsAttemptedValue, 0, 0);
            this.doubleBufferedTableLayoutPanelInfo.Controls.Add(this.labelDiagnosticsAttempted, 0, 0);
            this.doubleBufferedTableLayoutPanelInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.doubleBufferedTableLayoutPanelInfo.Location = new System.Drawing.Point(0, 35);
            this.doubleBufferedTableLayoutPanelInfo.Margin = new System.Windows.Forms.Padding(0);
            this.doubleBufferedTableLayoutPanelInfo.Name = "doubleBufferedTableLayoutPanelInfo";
            this.doubleBufferedTableLayoutPanelInfo.RowCount = 1;
            this.doubleBufferedTableLayoutPanelInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelInfo.Size = new System.Drawing.Size(400, 25);
            this.doubleBufferedTableLayoutPanelInfo.TabIndex = 8;
            this.doubleBufferedTableLayoutPanelInfo.Visible = false;
            // 
            // labelDiagnosticsAttemptedValue
            // 
            this.labelDiagnosticsAttemptedValue.AutoSize = true;
            this.labelDiagnosticsAttemptedValue.DisabledTextColor = System.Drawing.Color.Transparent;
            this.labelDiagnosticsAttemptedValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelDiagnosticsAttemptedValue.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Bold);
            this.labelDiagnosticsAttemptedValue.HighlightBackColor = System.Drawing.Color.Transparent;
            this.labelDiagnosticsAttemptedValue.HighlightBorderColor = System.Drawing.Color.Transparent;
            this.labelDiagnosticsAttemptedValue.HighlightText = false;
            this.labelDiagnosticsAttemptedValue.Location = new System.Drawing.Point(160, 0);
            this.labelDiagnosticsAttemptedValue.Margin = new System.Windows.Forms.Padding(0);
            this.labelDiagnosticsAttemptedValue.Name = "labelDiagnosticsAttemptedValue";
            this.labelDiagnosticsAttemptedValue.Size = new System.Drawing.Size(240, 25);
            this.labelDiagnosticsAttemptedValue.TabIndex = 14;
            this.labelDiagnosticsAttemptedValue.Text = "0";
            this.labelDiagnosticsAttemptedValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            controlTheme1.ForeColor = new Zenrovio.Inspire.Framework.GlobalResources.ThemeColor?(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.DataLogColorAmberBrush);
            this.controlThemeProvider.SetTheme(this.labelDiagnosticsAttemptedValue, controlTheme1);
            this.labelDiagnosticsAttemptedValue.UseCompatibleTextRendering = true;
            // 
            // labelDiagnosticsAttempted
            // 
            this.labelDiagnosticsAttempted.AutoSize = true;
            this.labelDiagnosticsAttempted.DisabledTextColor = System.Drawing.Color.Transparent;
            this.labelDiagnosticsAttempted.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelDiagnosticsAttempted.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Bold);
            this.labelDiagnosticsAttempted.HighlightBackColor = System.Drawing.Color.Transparent;
            this.labelDiagnosticsAttempted.HighlightBorderColor = System.Drawing.Color.Transparent;
            this.labelDiagnosticsAttempted.HighlightText = false;
            this.labelDiagnosticsAttempted.Location = new System.Drawing.Point(0, 0);
            this.labelDiagnosticsAttempted.Margin = new System.Windows.Forms.Padding(0);
            this.labelDiagnosticsAttempted.Name = "labelDiagnosticsAttempted";
            this.labelDiagnosticsAttempted.Size = new System.Drawing.Size(160, 25);
            this.labelDiagnosticsAttempted.TabIndex = 13;
            this.labelDiagnosticsAttempted.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            controlTheme2.ForeColor = new Zenrovio.Inspire.Framework.GlobalResources.ThemeColor?(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.DataLogColorAmberBrush);
            controlTheme2.Text = new InspireStringEnums.InspireStringKeys?(InspireStringEnums.InspireStringKeys.LABEL_SELFDIAGNOSTICS_ATTEMPTED_1640929);
            this.controlThemeProvider.SetTheme(this.labelDiagnosticsAttempted, controlTheme2);
            this.labelDiagnosticsAttempted.UseCompatibleTextRendering = true;
            // 
            // doubleBufferedTableLayoutPanelTopInfo
            // 
            this.doubleBufferedTableLayoutPanelTopInfo.ColumnCount = 2;
            this.doubleBufferedTableLayoutPanelTopInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 220F));
            this.doubleBufferedTableLayoutPanelTopInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelTopInfo.Controls.Add(this.selfDiagnosisIndicatorControl, 0, 0);
            this.doubleBufferedTableLayoutPanelTopInfo.Controls.Add(this.labelCircuitType, 0, 0);
            this.doubleBufferedTableLayoutPanelTopInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.doubleBufferedTableLayoutPanelTopInfo.Location = new System.Drawing.Point(0, 0);
            this.doubleBufferedTableLayoutPanelTopInfo.Margin = new System.Windows.Forms.Padding(0);
            this.doubleBufferedTableLayoutPanelTopInfo.Name = "doubleBufferedTableLayoutPanelTopInfo";
            this.doubleBufferedTableLayoutPanelTopInfo.RowCount = 1;
            this.doubleBufferedTableLayoutPanelTopInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelTopInfo.Size = new System.Drawing.Size(400, 35);
            this.doubleBufferedTableLayoutPanelTopInfo.TabIndex = 9;
            // 
            // selfDiagnosisIndicatorControl
            // 
            this.selfDiagnosisIndicatorControl.AutoSize = true;
            this.selfDiagnosisIndicatorControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.selfDiagnosisIndicatorControl.BackColor = System.Drawing.Color.Transparent;
            this.selfDiagnosisIndicatorControl.Dock = System.Windows.Forms.DockStyle.Right;
            this.selfDiagnosisIndicatorControl.Location = new System.Drawing.Point(385, 0);
            this.selfDiagnosisIndicatorControl.Margin = new System.Windows.Forms.Padding(0, 0, 15, 0);
            this.selfDiagnosisIndicatorControl.Name = "selfDiagnosisIndicatorControl";
            this.selfDiagnosisIndicatorControl.Side = Zenrovio.Hia.Audiology.Side.None;
            this.selfDiagnosisIndicatorControl.Size = new System.Drawing.Size(0, 35);
            this.selfDiagnosisIndicatorControl.TabIndex = 18;
            // 
            // labelCircuitType
            // 
            this.labelCircuitType.AutoSize = true;
            this.labelCircuitType.DisabledTextColor = System.Drawing.Color.Transparent;
            this.labelCircuitType.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelCircuitType.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.labelCircuitType.HighlightBackColor = System.Drawing.Color.Transparent;
            this.labelCircuitType.HighlightBorderColor = System.Drawing.Color.Transparent;
            this.labelCircuitType.HighlightText = false;
            this.labelCircuitType.Location = new System.Drawing.Point(15, 1);
            this.labelCircuitType.Margin = new System.Windows.Forms.Padding(15, 1, 0, 0);
            this.labelCircuitType.Name = "labelCircuitType";
            this.labelCircuitType.Size = new System.Drawing.Size(110, 34);
            this.labelCircuitType.TabIndex = 17;
            this.labelCircuitType.Text = "Product name";
            this.labelCircuitType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            controlTheme3.ForeColor = new Zenrovio.Inspire.Framework.GlobalResources.ThemeColor?(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.DataLogColorAmberBrush);
            this.controlThemeProvider.SetTheme(this.labelCircuitType, controlTheme3);
            this.labelCircuitType.UseCompatibleTextRendering = true;
            // 
            // userControlDataLogSelfDiagnosticsRunners
            // 
            this.userControlDataLogSelfDiagnosticsRunners.BackColor = System.Drawing.Color.Transparent;
            this.userControlDataLogSelfDiagnosticsRunners.CircuitPercentage = 0D;
            this.userControlDataLogSelfDiagnosticsRunners.CurrentSide = Zenrovio.Hia.Audiology.Side.None;
            this.userControlDataLogSelfDiagnosticsRunners.DirectionalPercentage = 0D;
            this.userControlDataLogSelfDiagnosticsRunners.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userControlDataLogSelfDiagnosticsRunners.Location = new System.Drawing.Point(3, 63);
            this.userControlDataLogSelfDiagnosticsRunners.Name = "userControlDataLogSelfDiagnosticsRunners";
            this.userControlDataLogSelfDiagnosticsRunners.OmniPercentage = 0D;
            this.userControlDataLogSelfDiagnosticsRunners.ReceiverPercentage = 0D;
            this.userControlDataLogSelfDiagnosticsRunners.SelfDiagnosticsDataAvailable = false;
            this.userControlDataLogSelfDiagnosticsRunners.SelfDiagnosticsSupported = true;
            this.userControlDataLogSelfDiagnosticsRunners.SimulatedDataSource = true;
            this.userControlDataLogSelfDiagnosticsRunners.Size = new System.Drawing.Size(394, 334);
            this.userControlDataLogSelfDiagnosticsRunners.TabIndex = 10;
            // 
            // selfDiagnosisIndicatorController
            // 
            this.selfDiagnosisIndicatorController.ControlToHideIfUnavailable = this.selfDiagnosisIndicatorControl;
            this.selfDiagnosisIndicatorController.SelfDiagnosisIndicator = this.selfDiagnosisIndicatorControl;
            // 
            // UserControlDataLogSelfDiagnosis
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.doubleBufferedTableLayoutPanelMain);
            this.Name = "UserControlDataLogSelfDiagnosis";
            this.doubleBufferedTableLayoutPanelMain.ResumeLayout(false);
            this.doubleBufferedTableLayoutPanelMainInfo.ResumeLayout(false);
            this.doubleBufferedTableLayoutPanelInfo.ResumeLayout(false);
            this.doubleBufferedTableLayoutPanelInfo.PerformLayout();
            this.doubleBufferedTableLayoutPanelTopInfo.ResumeLayout(false);
            this.doubleBufferedTableLayoutPanelTopInfo.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
