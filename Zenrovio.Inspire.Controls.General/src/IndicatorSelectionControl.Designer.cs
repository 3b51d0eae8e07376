namespace Zenrovio.Inspire.Controls.General {

	public partial class IndicatorSelectionControl {

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code  // DO NOT EDIT THIS REGION! /////////////////////

		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme m_theme0 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme m_theme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme m_theme2 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme m_theme3 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme m_theme4 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme m_theme5 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
			this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
			this.headerPanel = new Zenrovio.Shared.Controls.Widgets.GradientPanel();
			this.playStopButton = new Zenrovio.Shared.Controls.Widgets.GraphicButton();
			this.headerLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
			this.footerPanel = new Zenrovio.Shared.Controls.Widgets.GradientPanel();
			this.enabledCheckBox = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
			this.resourceContextChooser = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ResourceContextChooser(this.components);
			this.mainTableLayoutPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
			this.comboBox = new Zenrovio.Shared.Controls.Widgets.DistinctEnableComboBox();
			this.headerPanel.SuspendLayout();
			this.footerPanel.SuspendLayout();
			this.mainTableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			//
			//headerPanel
			//
			this.headerPanel.Controls.Add(this.playStopButton);
			this.headerPanel.Controls.Add(this.headerLabel);
			this.headerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.headerPanel.GradientColor = System.Drawing.SystemColors.Control;
			this.headerPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.headerPanel.Location = new System.Drawing.Point(0, 0);
			this.headerPanel.Margin = new System.Windows.Forms.Padding(0);
			this.headerPanel.Name = "headerPanel";
			this.headerPanel.Size = new System.Drawing.Size(155, 27);
			this.headerPanel.TabIndex = 0;
			m_theme0.BackColor = Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.ControlGradientPanelGradientColor;
			this.controlThemeProvider.SetTheme(this.headerPanel, m_theme0);
			//
			//playStopButton
			//
			this.playStopButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.playStopButton.BackColor = System.Drawing.Color.Transparent;
			this.playStopButton.Location = new System.Drawing.Point(120, 2);
			this.playStopButton.Name = "playStopButton";
			this.playStopButton.OverlayImageLocation = new System.Drawing.Point(0, 0);
			this.playStopButton.OverlayImageSize = new System.Drawing.Size(0, 0);
			this.playStopButton.ScaleImage = false;
			this.playStopButton.Selectable = true;
			this.playStopButton.Size = new System.Drawing.Size(26, 23);
			this.playStopButton.TabIndex = 1;
			m_theme1.ButtonTheme = Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme.PlayMedium;
			this.controlThemeProvider.SetTheme(this.playStopButton, m_theme1);
			this.playStopButton.UseVisualStyleBackColor = true;
			//
			//headerLabel
			//
			this.headerLabel.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.headerLabel.BackColor = System.Drawing.Color.Transparent;
			this.headerLabel.DisabledTextColor = System.Drawing.Color.Empty;
			this.headerLabel.HighlightBackColor = System.Drawing.Color.White;
			this.headerLabel.HighlightBorderColor = System.Drawing.Color.Black;
			this.headerLabel.HighlightText = false;
			this.headerLabel.Location = new System.Drawing.Point(0, 2);
			this.headerLabel.Name = "headerLabel";
			this.headerLabel.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
			this.headerLabel.Size = new System.Drawing.Size(114, 24);
			this.headerLabel.TabIndex = 0;
			this.headerLabel.Text = "headerLabel";
			this.headerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			m_theme2.Font = Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.FormControl;
			this.controlThemeProvider.SetTheme(this.headerLabel, m_theme2);
			//
			//footerPanel
			//
			this.footerPanel.Controls.Add(this.enabledCheckBox);
			this.footerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.footerPanel.GradientColor = System.Drawing.SystemColors.Control;
			this.footerPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.footerPanel.Location = new System.Drawing.Point(0, 49);
			this.footerPanel.Margin = new System.Windows.Forms.Padding(0);
			this.footerPanel.Name = "footerPanel";
			this.footerPanel.Size = new System.Drawing.Size(155, 23);
			this.footerPanel.TabIndex = 1;
			m_theme3.BackColor = Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.ControlGradientPanelBackColor;
			this.controlThemeProvider.SetTheme(this.footerPanel, m_theme3);
			//
			//enabledCheckBox
			//
			this.enabledCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.enabledCheckBox.AutoSize = true;
			this.enabledCheckBox.BackColor = System.Drawing.Color.Transparent;
			this.enabledCheckBox.Location = new System.Drawing.Point(0, 2);
			this.enabledCheckBox.Margin = new System.Windows.Forms.Padding(0);
			this.enabledCheckBox.Name = "enabledCheckBox";
			this.enabledCheckBox.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.enabledCheckBox.Size = new System.Drawing.Size(85, 21);
			this.enabledCheckBox.TabIndex = 0;
			this.enabledCheckBox.Text = "*Enabled";
			m_theme4.Font = Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.AlertCheckBox;
			this.controlThemeProvider.SetTheme(this.enabledCheckBox, m_theme4);
			this.enabledCheckBox.UseVisualStyleBackColor = false;
			//
			//mainTableLayoutPanel
			//
			this.mainTableLayoutPanel.ColumnCount = 1;
			this.mainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100.0f));
			this.mainTableLayoutPanel.Controls.Add(this.headerPanel, 0, 0);
			this.mainTableLayoutPanel.Controls.Add(this.footerPanel, 0, 2);
			this.mainTableLayoutPanel.Controls.Add(this.comboBox, 0, 1);
			this.mainTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.mainTableLayoutPanel.Name = "mainTableLayoutPanel";
			this.mainTableLayoutPanel.RowCount = 3;
			this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 55.0f));
			this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 45.0f));
			this.mainTableLayoutPanel.Size = new System.Drawing.Size(155, 72);
			this.mainTableLayoutPanel.TabIndex = 0;
			//
			//comboBox
			//
			this.comboBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.comboBox.DisabledItemColor = System.Drawing.Color.Empty;
			this.comboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox.DropDownWidth = 172;
			this.comboBox.Location = new System.Drawing.Point(0, 27);
			this.comboBox.Margin = new System.Windows.Forms.Padding(0);
			this.comboBox.Name = "comboBox";
			this.comboBox.SelectedItemBackgroundColor = System.Drawing.SystemColors.Highlight;
			this.comboBox.SelectedItemColor = System.Drawing.SystemColors.WindowText;
			this.comboBox.Size = new System.Drawing.Size(155, 22);
			this.comboBox.TabIndex = 2;
			m_theme5.Font = Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.FormComboBox;
			this.controlThemeProvider.SetTheme(this.comboBox, m_theme5);
			this.comboBox.UnSelectedItemBackgroundColor = System.Drawing.SystemColors.Window;
			this.comboBox.UnSelectedItemColor = System.Drawing.SystemColors.WindowText;
			//
			//IndicatorSelectionControl
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.Controls.Add(this.mainTableLayoutPanel);
			this.Name = "IndicatorSelectionControl";
			this.Size = new System.Drawing.Size(155, 72);
			this.headerPanel.ResumeLayout(false);
			this.footerPanel.ResumeLayout(false);
			this.footerPanel.PerformLayout();
			this.mainTableLayoutPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider controlThemeProvider;
		private Zenrovio.Inspire.Framework.GlobalResources.Providers.ResourceContextChooser resourceContextChooser;
		private Zenrovio.Shared.Controls.Widgets.GradientPanel headerPanel;
		private Zenrovio.Shared.Controls.Widgets.GradientPanel footerPanel;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox enabledCheckBox;
		private Zenrovio.Shared.Controls.Widgets.GraphicButton playStopButton;
		private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel headerLabel;
		private Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel mainTableLayoutPanel;
		private Zenrovio.Shared.Controls.Widgets.DistinctEnableComboBox comboBox;
	}
}
