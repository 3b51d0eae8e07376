namespace Zenrovio.Inspire.Controls.General
{
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.GlobalResources.Providers;
    using Zenrovio.Shared.Controls.Widgets;

    partial class SelfDiagnosisIndicatorControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ControlThemeProvider controlThemeProvider;
        private DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanel1;
        private System.Windows.Forms.PictureBox binauralPictureBox;
        private System.Windows.Forms.PictureBox rightPictureBox;
        private System.Windows.Forms.PictureBox leftPictureBox;
        private AntiAliasLabel binauralSelfDiagnosisStatusLabel;
        private AntiAliasLabel rightSelfDiagnosisStatusLabel;
        private AntiAliasLabel leftSelfDiagnosisStatusLabel;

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
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this.binauralPictureBox = new System.Windows.Forms.PictureBox();
            this.rightPictureBox = new System.Windows.Forms.PictureBox();
            this.leftPictureBox = new System.Windows.Forms.PictureBox();
            this.binauralSelfDiagnosisStatusLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.rightSelfDiagnosisStatusLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.leftSelfDiagnosisStatusLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.doubleBufferedTableLayoutPanel1 = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.binauralPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rightPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.leftPictureBox)).BeginInit();
            this.doubleBufferedTableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // binauralPictureBox
            // 
            this.binauralPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.binauralPictureBox.Location = new System.Drawing.Point(0, 0);
            this.binauralPictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.binauralPictureBox.Name = "binauralPictureBox";
            this.binauralPictureBox.Size = new System.Drawing.Size(16, 16);
            this.binauralPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.binauralPictureBox.TabIndex = 0;
            this.binauralPictureBox.TabStop = false;
            this.controlThemeProvider.SetTheme(this.binauralPictureBox, new Zenrovio.Inspire.Framework.GlobalResources.Providers.PictureBoxTheme() {
                ThemeImage = Zenrovio.Inspire.Framework.GlobalResources.ThemeImage.WirelessComnIndicationBinaural});
            // 
            // rightPictureBox
            // 
            this.rightPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.rightPictureBox.Location = new System.Drawing.Point(0, 16);
            this.rightPictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.rightPictureBox.Name = "rightPictureBox";
            this.rightPictureBox.Size = new System.Drawing.Size(16, 16);
            this.rightPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.rightPictureBox.TabIndex = 2;
            this.rightPictureBox.TabStop = false;
            this.controlThemeProvider.SetTheme(this.rightPictureBox, new Zenrovio.Inspire.Framework.GlobalResources.Providers.PictureBoxTheme() {
                ThemeImage = Zenrovio.Inspire.Framework.GlobalResources.ThemeImage.WirelessComnIndicationR});
            // 
            // leftPictureBox
            // 
            this.leftPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.leftPictureBox.Location = new System.Drawing.Point(0, 32);
            this.leftPictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.leftPictureBox.Name = "leftPictureBox";
            this.leftPictureBox.Size = new System.Drawing.Size(16, 16);
            this.leftPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.leftPictureBox.TabIndex = 4;
            this.leftPictureBox.TabStop = false;
            this.controlThemeProvider.SetTheme(this.leftPictureBox, new Zenrovio.Inspire.Framework.GlobalResources.Providers.PictureBoxTheme() {
                ThemeImage = Zenrovio.Inspire.Framework.GlobalResources.ThemeImage.WirelessComnIndicationL});
            // 
            // binauralSelfDiagnosisStatusLabel
            // 
            this.binauralSelfDiagnosisStatusLabel.AutoSize = true;
            this.binauralSelfDiagnosisStatusLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.binauralSelfDiagnosisStatusLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.binauralSelfDiagnosisStatusLabel.HighlightBackColor = System.Drawing.Color.White;
            this.binauralSelfDiagnosisStatusLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.binauralSelfDiagnosisStatusLabel.HighlightText = false;
            this.binauralSelfDiagnosisStatusLabel.Location = new System.Drawing.Point(16, 32);
            this.binauralSelfDiagnosisStatusLabel.Margin = new System.Windows.Forms.Padding(0);
            this.binauralSelfDiagnosisStatusLabel.Name = "binauralSelfDiagnosisStatusLabel";
            this.binauralSelfDiagnosisStatusLabel.Size = new System.Drawing.Size(46, 16);
            this.binauralSelfDiagnosisStatusLabel.TabIndex = 1;
            this.binauralSelfDiagnosisStatusLabel.Text = "Enabled";
            this.binauralSelfDiagnosisStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rightSelfDiagnosisStatusLabel
            // 
            this.rightSelfDiagnosisStatusLabel.AutoSize = true;
            this.rightSelfDiagnosisStatusLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.rightSelfDiagnosisStatusLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.rightSelfDiagnosisStatusLabel.HighlightBackColor = System.Drawing.Color.White;
            this.rightSelfDiagnosisStatusLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.rightSelfDiagnosisStatusLabel.HighlightText = false;
            this.rightSelfDiagnosisStatusLabel.Location = new System.Drawing.Point(16, 0);
            this.rightSelfDiagnosisStatusLabel.Margin = new System.Windows.Forms.Padding(0);
            this.rightSelfDiagnosisStatusLabel.Name = "rightSelfDiagnosisStatusLabel";
            this.rightSelfDiagnosisStatusLabel.Size = new System.Drawing.Size(46, 16);
            this.rightSelfDiagnosisStatusLabel.TabIndex = 3;
            this.rightSelfDiagnosisStatusLabel.Text = "Enabled";
            this.rightSelfDiagnosisStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // leftSelfDiagnosisStatusLabel
            // 
            this.leftSelfDiagnosisStatusLabel.AutoSize = true;
            this.leftSelfDiagnosisStatusLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.leftSelfDiagnosisStatusLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftSelfDiagnosisStatusLabel.HighlightBackColor = System.Drawing.Color.White;
            this.leftSelfDiagnosisStatusLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.leftSelfDiagnosisStatusLabel.HighlightText = false;
            this.leftSelfDiagnosisStatusLabel.Location = new System.Drawing.Point(16, 16);
            this.leftSelfDiagnosisStatusLabel.Margin = new System.Windows.Forms.Padding(0);
            this.leftSelfDiagnosisStatusLabel.Name = "leftSelfDiagnosisStatusLabel";
            this.leftSelfDiagnosisStatusLabel.Size = new System.Drawing.Size(46, 16);
            this.leftSelfDiagnosisStatusLabel.TabIndex = 5;
            this.leftSelfDiagnosisStatusLabel.Text = "Enabled";
            this.leftSelfDiagnosisStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // doubleBufferedTableLayoutPanel1
            // 
            this.doubleBufferedTableLayoutPanel1.AutoSize = true;
            this.doubleBufferedTableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.doubleBufferedTableLayoutPanel1.ColumnCount = 2;
            this.doubleBufferedTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.doubleBufferedTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanel1.Controls.Add(this.binauralPictureBox, 0, 0);
            this.doubleBufferedTableLayoutPanel1.Controls.Add(this.rightPictureBox, 0, 1);
            this.doubleBufferedTableLayoutPanel1.Controls.Add(this.leftPictureBox, 0, 2);
            this.doubleBufferedTableLayoutPanel1.Controls.Add(this.binauralSelfDiagnosisStatusLabel, 1, 0);
            this.doubleBufferedTableLayoutPanel1.Controls.Add(this.rightSelfDiagnosisStatusLabel, 1, 1);
            this.doubleBufferedTableLayoutPanel1.Controls.Add(this.leftSelfDiagnosisStatusLabel, 1, 2);
            this.doubleBufferedTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.doubleBufferedTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.doubleBufferedTableLayoutPanel1.Name = "doubleBufferedTableLayoutPanel1";
            this.doubleBufferedTableLayoutPanel1.RowCount = 3;
            this.doubleBufferedTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.doubleBufferedTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.doubleBufferedTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.doubleBufferedTableLayoutPanel1.Size = new System.Drawing.Size(62, 48);
            this.doubleBufferedTableLayoutPanel1.TabIndex = 6;
            // 
            // SelfDiagnosisIndicatorControl
            // 
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.doubleBufferedTableLayoutPanel1);
            this.Name = "SelfDiagnosisIndicatorControl";
            this.Size = new System.Drawing.Size(62, 48);
            ((System.ComponentModel.ISupportInitialize)(this.binauralPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rightPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.leftPictureBox)).EndInit();
            this.doubleBufferedTableLayoutPanel1.ResumeLayout(false);
            this.doubleBufferedTableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
