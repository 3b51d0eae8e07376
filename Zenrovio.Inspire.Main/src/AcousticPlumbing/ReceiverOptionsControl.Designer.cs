namespace Zenrovio.Inspire.Main.AcousticPlumbing
{
    partial class ReceiverOptionsControl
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
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.RadioButtonGroupTheme radioButtonGroupTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.RadioButtonGroupTheme();
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this.changeReceiverCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.receiverRadioButtonGroup = new Zenrovio.Shared.Controls.Widgets.OptionControls.RadioButtonGroup();
            this.mainLayoutPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.receiverRadioButtonGroup)).BeginInit();
            this.mainLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // changeReceiverCheckBox
            // 
            this.changeReceiverCheckBox.AutoSize = true;
            this.changeReceiverCheckBox.Location = new System.Drawing.Point(0, 0);
            this.changeReceiverCheckBox.Margin = new System.Windows.Forms.Padding(0);
            this.changeReceiverCheckBox.Name = "changeReceiverCheckBox";
            this.changeReceiverCheckBox.Size = new System.Drawing.Size(150, 21);
            this.changeReceiverCheckBox.TabIndex = 3;
            controlTheme1.Font = Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.CheckBoxText;
            controlTheme1.ForeColor = Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.LeftOrange;
            controlTheme1.Text = InspireStringEnums.InspireStringKeys.change_Merlin_left_1641449;
            this.controlThemeProvider.SetTheme(this.changeReceiverCheckBox, controlTheme1);
            this.changeReceiverCheckBox.UseVisualStyleBackColor = true;
            this.changeReceiverCheckBox.CheckedChanged += new System.EventHandler(this.changeReceiverCheckBox_CheckedChanged);
            // 
            // receiverRadioButtonGroup
            // 
            this.receiverRadioButtonGroup.BackColor = System.Drawing.Color.Transparent;
            this.receiverRadioButtonGroup.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.receiverRadioButtonGroup.LabelColor = System.Drawing.Color.FromArgb(88, 89, 91);
            this.receiverRadioButtonGroup.LabelDisabledColor = System.Drawing.Color.Empty;
            this.receiverRadioButtonGroup.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.receiverRadioButtonGroup.LabelText = "label";
            this.receiverRadioButtonGroup.LabelToolTip = "";
            this.receiverRadioButtonGroup.LabelVisible = false;
            this.receiverRadioButtonGroup.Location = new System.Drawing.Point(25, 21);
            this.receiverRadioButtonGroup.Margin = new System.Windows.Forms.Padding(25, 0, 0, 0);
            this.receiverRadioButtonGroup.Name = "receiverRadioButtonGroup";
            this.receiverRadioButtonGroup.RadioButtonColumns.Add(new Zenrovio.Shared.Controls.Widgets.OptionControls.RadioButtonColumn(System.Drawing.SystemColors.ControlText, 0, true));
            this.receiverRadioButtonGroup.RadioButtonCursor = System.Windows.Forms.Cursors.Hand;
            this.receiverRadioButtonGroup.RadioButtonFlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.receiverRadioButtonGroup.RadioButtonRows.Add(new Zenrovio.Shared.Controls.Widgets.OptionControls.RadioButtonRow("Placeholder", "", 0, ((System.Drawing.Image)(null))));
            this.receiverRadioButtonGroup.RadioButtonTextAntiAlias = true;
            this.receiverRadioButtonGroup.RadioButtonTextAutoSize = true;
            this.receiverRadioButtonGroup.RadioButtonTextCursor = System.Windows.Forms.Cursors.Hand;
            this.receiverRadioButtonGroup.RadioButtonTextForcedSize = new System.Drawing.Size(0, 0);
            this.receiverRadioButtonGroup.RadioButtonTextShowUnderline = false;
            this.receiverRadioButtonGroup.RadioButtonTextSizeString = "radioButton";
            this.receiverRadioButtonGroup.Size = new System.Drawing.Size(96, 23);
            this.receiverRadioButtonGroup.TabIndex = 4;
            radioButtonGroupTheme1.RadioButtonTextColor = Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.RadioButtonText;
            radioButtonGroupTheme1.RadioButtonTextDisabledColor = Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.RadioButtonTextDisabled;
            radioButtonGroupTheme1.RadioButtonTextFont = Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.RadioButtonText;
            this.controlThemeProvider.SetTheme(this.receiverRadioButtonGroup, radioButtonGroupTheme1);
            this.receiverRadioButtonGroup.ToolTipsActive = true;
            this.receiverRadioButtonGroup.RadioButtonChecked += new Zenrovio.Shared.Controls.Widgets.OptionControls.RadioButtonCheckedEventHandler(this.receiverRadioButtonGroup_RadioButtonChecked);
            this.receiverRadioButtonGroup.RadioButtonLabelClicked += new Zenrovio.Shared.Controls.Widgets.OptionControls.RadioButtonLabelClickedEventHandler(this.receiverRadioButtonGroup_RadioButtonLabelClicked);
            // 
            // mainLayoutPanel
            // 
            this.mainLayoutPanel.AutoSize = true;
            this.mainLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mainLayoutPanel.ColumnCount = 1;
            this.mainLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainLayoutPanel.Controls.Add(this.changeReceiverCheckBox, 0, 0);
            this.mainLayoutPanel.Controls.Add(this.receiverRadioButtonGroup, 0, 1);
            this.mainLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.mainLayoutPanel.Name = "mainLayoutPanel";
            this.mainLayoutPanel.RowCount = 2;
            this.mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainLayoutPanel.Size = new System.Drawing.Size(212, 110);
            this.mainLayoutPanel.TabIndex = 12;
            // 
            // ReceiverOptionsControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.mainLayoutPanel);
            this.DoubleBuffered = true;
            this.Name = "ReceiverOptionsControl";
            this.Size = new System.Drawing.Size(212, 110);
            ((System.ComponentModel.ISupportInitialize)(this.receiverRadioButtonGroup)).EndInit();
            this.mainLayoutPanel.ResumeLayout(false);
            this.mainLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider controlThemeProvider;
        private Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel mainLayoutPanel;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox changeReceiverCheckBox;
        private Zenrovio.Shared.Controls.Widgets.OptionControls.RadioButtonGroup receiverRadioButtonGroup;
    }
}
