/*
 * Shows a balloon of three translated paragraphs in a themed paragraph panel, placed next to a
 * given control. Show first refreshes the balloon's layout and outline, then places it using the
 * anchor's screen bounds and the balloon's own width.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main {
    public class SoundViewInfoBalloon : OutlinedGradientBalloonBase {
        private IContainer components;
        private ParagraphLayoutPanel paragraphLayoutPanel;
        private ControlThemeProvider controlThemeProvider;
        private ResourceContextChooser resourceContextChooser;

        public SoundViewInfoBalloon() {
            this.InitializeComponent();

            // The fixed text "65" fills the placeholder in the second message.
            this.paragraphLayoutPanel.Paragraphs = new String[] { 
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.aaDoYouWantToClearAllOfTheChanges_message),
                String.Format(System.Globalization.CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.aaClearingTheThresholdsWillCallTheWea_message), "65"), 
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.aaAfterClearingTheThresholds_message) 
            };
        }

        public override void Show(Control anchorToControl) {
            // The layout is refreshed while suspended, so the Width used below is current.
            this.SuspendLayout();
            base.ResetLayout();
            base.GetPath(true);
            this.ResumeLayout();

            // Despite its name, this is a rectangle in screen coordinates. The offset moves it by
            // 18 minus half the balloon's width and up by half the anchor's height; a
            // 560-pixel-wide balloon, for example, shifts by 18 - 280 = -262.
            var point = anchorToControl.RectangleToScreen(anchorToControl.ClientRectangle);
            point.Offset(18 - this.Width / 2, -anchorToControl.Height / 2);

            base.Show(point);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new Container();
            ParagraphLayoutPanelTheme paragraphLayoutPanelTheme = new ParagraphLayoutPanelTheme();
            this.paragraphLayoutPanel = new ParagraphLayoutPanel();
            this.resourceContextChooser = new ResourceContextChooser(this.components);
            this.controlThemeProvider = new ControlThemeProvider(this.components);
            this.SuspendLayout();
            // 
            // paragraphLayoutPanel
            // 
            this.paragraphLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.paragraphLayoutPanel.Location = new System.Drawing.Point(12, 12);
            this.paragraphLayoutPanel.Name = "paragraphLayoutPanel";
            this.paragraphLayoutPanel.Size = new System.Drawing.Size(536, 236);
            this.paragraphLayoutPanel.TabIndex = 0;
            paragraphLayoutPanelTheme.BulletThemeImage = ThemeImage.Bullet;
            paragraphLayoutPanelTheme.Font = ThemeFont.BalloonText;
            paragraphLayoutPanelTheme.ForeColor = ThemeColor.BalloonText;
            this.controlThemeProvider.SetTheme(this.paragraphLayoutPanel, paragraphLayoutPanelTheme);
            // 
            // SoundViewInfoBalloon
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 260);
            this.Controls.Add(this.paragraphLayoutPanel);
            this.Name = "SoundViewInfoBalloon";
            this.Controls.SetChildIndex(this.paragraphLayoutPanel, 0);
            this.ResumeLayout(false);
        }
    }
}
