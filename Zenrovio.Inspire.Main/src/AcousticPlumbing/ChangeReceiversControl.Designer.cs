using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.AcousticPlumbing {
    partial class ChangeReceiversControl {

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new Container();
            ControlTheme themeControl = new ControlTheme();
            ControlTheme themeSeparatingPanel = new ControlTheme();
            ControlTheme themeCurrentReceiverLabel = new ControlTheme();
            GraphicButtonTheme themeChangeReceiverButton = new GraphicButtonTheme();
            ControlTheme themeChangeReceiversControl = new ControlTheme();
            this.tableLayoutPanel1 = new DoubleBufferedTableLayoutPanel();
            this.SeparatingPanel = new DoubleBufferedPanel();
            this.currentReceiverMatrixLabel = new AntiAliasLabel();
            this.changeReceiverButton = new GraphicToggleButton();
            this.controlThemeProvider = new ControlThemeProvider(this.components);
            this.resourceContextChooser = new ResourceContextChooser(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel1.Controls.Add(this.SeparatingPanel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.currentReceiverMatrixLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.changeReceiverButton, 1, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(395, 60);
            this.tableLayoutPanel1.TabIndex = 0;
            themeControl.ForeColor = ThemeColor.BackGrey;
            this.controlThemeProvider.SetTheme(this.tableLayoutPanel1, themeControl);
            //
            // SeparatingPanel
            //
            this.SeparatingPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this.SeparatingPanel, 2);
            this.SeparatingPanel.Location = new System.Drawing.Point(3, 3);
            this.SeparatingPanel.Name = "SeparatingPanel";
            this.SeparatingPanel.Size = new System.Drawing.Size(389, 3);
            this.SeparatingPanel.TabIndex = 3;
            themeSeparatingPanel.BackColor = ThemeColor.BackGrey;
            this.controlThemeProvider.SetTheme(this.SeparatingPanel, themeSeparatingPanel);
            //
            // currentReceiverMatrixLabel
            //
            this.currentReceiverMatrixLabel.AutoSize = true;
            this.currentReceiverMatrixLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.currentReceiverMatrixLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.currentReceiverMatrixLabel.HighlightBackColor = System.Drawing.Color.White;
            this.currentReceiverMatrixLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.currentReceiverMatrixLabel.HighlightText = false;
            this.currentReceiverMatrixLabel.Location = new System.Drawing.Point(3, 10);
            this.currentReceiverMatrixLabel.Name = "currentReceiverMatrixLabel";
            this.currentReceiverMatrixLabel.Size = new System.Drawing.Size(339, 50);
            this.currentReceiverMatrixLabel.TabIndex = 4;
            this.currentReceiverMatrixLabel.Text = "antiAliasLabel1";
            this.currentReceiverMatrixLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            themeCurrentReceiverLabel.Font = ThemeFont.Arial15;
            themeCurrentReceiverLabel.ForeColor = ThemeColor.BackGrey;
            this.controlThemeProvider.SetTheme(this.currentReceiverMatrixLabel, themeCurrentReceiverLabel);
            //
            // changeReceiverButton
            //
            this.changeReceiverButton.BackColor = System.Drawing.Color.Transparent;
            this.changeReceiverButton.Location = new System.Drawing.Point(348, 13);
            this.changeReceiverButton.Name = "changeReceiverButton";
            this.changeReceiverButton.OverlayImageLocation = new System.Drawing.Point(0, 0);
            this.changeReceiverButton.OverlayImageSize = new System.Drawing.Size(0, 0);
            this.changeReceiverButton.ScaleImage = false;
            this.changeReceiverButton.Selectable = true;
            this.changeReceiverButton.Size = new System.Drawing.Size(44, 44);
            this.changeReceiverButton.TabIndex = 5;
            themeChangeReceiverButton.ButtonTheme = ButtonTheme.Receiver;
            this.controlThemeProvider.SetTheme(this.changeReceiverButton, themeChangeReceiverButton);
            this.changeReceiverButton.UseVisualStyleBackColor = true;
            //
            // ChangeReceiversControl
            //
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.tableLayoutPanel1);
            this.DoubleBuffered = true;
            this.Name = "ChangeReceiversControl";
            this.Size = new Size(395, 60);
            themeChangeReceiversControl.ForeColor = ThemeColor.BackGrey;
            this.controlThemeProvider.SetTheme(this, themeChangeReceiversControl);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
        private AntiAliasLabel currentReceiverMatrixLabel;
        private DoubleBufferedTableLayoutPanel tableLayoutPanel1;
        private DoubleBufferedPanel SeparatingPanel;
        private ControlThemeProvider controlThemeProvider;
        private ResourceContextChooser resourceContextChooser;
        private GraphicToggleButton changeReceiverButton;
    }
}
