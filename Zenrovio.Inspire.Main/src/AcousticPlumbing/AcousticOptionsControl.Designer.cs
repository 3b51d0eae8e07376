using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.AcousticPlumbing
{
    partial class AcousticOptionsControl
    {
        private System.ComponentModel.IContainer components;
        private AntiAliasLabel CategoryLabel;
        private AntiAliasLabel ItemLabel;
        private ControlThemeProvider controlThemeProvider;
        private ResourceContextChooser resourceContextChooser;
        private System.Windows.Forms.Panel SeparatingPanel;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ControlTheme controlTheme1 = new ControlTheme();
            ControlTheme controlTheme2 = new ControlTheme();
            ControlTheme controlTheme3 = new ControlTheme();
            ControlTheme controlTheme4 = new ControlTheme();
            this.CategoryLabel = new AntiAliasLabel();
            this.ItemLabel = new AntiAliasLabel();
            this.controlThemeProvider = new ControlThemeProvider(this.components);
            this.SeparatingPanel = new System.Windows.Forms.Panel();
            this.resourceContextChooser = new ResourceContextChooser(this.components);
            this.SuspendLayout();
            // 
            // CategoryLabel
            // 
            this.CategoryLabel.AutoSize = true;
            this.CategoryLabel.BackColor = System.Drawing.Color.Transparent;
            this.CategoryLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.CategoryLabel.HighlightBackColor = System.Drawing.Color.White;
            this.CategoryLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.CategoryLabel.HighlightText = false;
            this.CategoryLabel.Location = new System.Drawing.Point(4, 4);
            this.CategoryLabel.Name = "CategoryLabel";
            this.CategoryLabel.Size = new System.Drawing.Size(39, 17);
            this.CategoryLabel.TabIndex = 0;
            controlTheme1.Font = ThemeFont.BoldLabel;
            controlTheme1.ForeColor = ThemeColor.Gray;
            controlTheme1.Text = InspireStringKeys.Canvas_Options_Category_Text;
            this.controlThemeProvider.SetTheme(this.CategoryLabel, controlTheme1);
            // 
            // ItemLabel
            // 
            this.ItemLabel.AutoSize = true;
            this.ItemLabel.BackColor = System.Drawing.Color.Transparent;
            this.ItemLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.ItemLabel.HighlightBackColor = System.Drawing.Color.White;
            this.ItemLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.ItemLabel.HighlightText = false;
            this.ItemLabel.Location = new System.Drawing.Point(228, 4);
            this.ItemLabel.Name = "ItemLabel";
            this.ItemLabel.Size = new System.Drawing.Size(35, 17);
            this.ItemLabel.TabIndex = 1;
            controlTheme2.Font = ThemeFont.BoldLabel;
            controlTheme2.ForeColor = ThemeColor.Gray;
            controlTheme2.Text = InspireStringKeys.Canvas_Options_Item_Text;
            this.controlThemeProvider.SetTheme(this.ItemLabel, controlTheme2);
            // 
            // SeparatingPanel
            // 
            this.SeparatingPanel.BackColor = System.Drawing.Color.FromArgb(88, 89, 91);
            this.SeparatingPanel.Location = new System.Drawing.Point(216, 24);
            this.SeparatingPanel.Name = "SeparatingPanel";
            this.SeparatingPanel.Size = new System.Drawing.Size(3, 66);
            this.SeparatingPanel.TabIndex = 2;
            controlTheme3.BackColor = ThemeColor.Gray;
            this.controlThemeProvider.SetTheme(this.SeparatingPanel, controlTheme3);
            // 
            // AcousticOptionsControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.SeparatingPanel);
            this.Controls.Add(this.ItemLabel);
            this.Controls.Add(this.CategoryLabel);
            this.DoubleBuffered = true;
            this.Name = "AcousticOptionsControl";
            this.Size = new System.Drawing.Size(357, 96);
            controlTheme4.ForeColor = ThemeColor.Gray;
            this.controlThemeProvider.SetTheme(this, controlTheme4);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
