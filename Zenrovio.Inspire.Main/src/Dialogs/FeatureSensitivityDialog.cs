/*
 * Shows a fixed-size dialog whose upper table row is filled on first display with the canvas
 * control of a FittingFeaturesSensitivityFormDirector, with an OK button below it. The director is
 * created lazily in OnVisibleChanged, so it exists only after the form has first become visible
 * outside design mode. FeatureSensitivityDialog_Closing cancels every close until OkButton_Click
 * sets isOkayToClose, so the OK button is the only way to close the dialog. Dispose then releases
 * the director together with the designer components.
 */
#region USING DIRECTIVES

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using InspireStringEnums;

using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.WaveForm;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Shared.Controls.LayoutMgr;
using Zenrovio.Shared.Controls.Widgets;

#endregion

namespace Zenrovio.Inspire.Main.Dialogs
{
    /// <summary>
    /// Encapsulates dialog window showing fitting feature sensitivity
    /// </summary>
    public class FeatureSensitivityDialog : ShellFormView
    {
        #region DATA MEMBERS

        private ResourceContextChooser resourceContextChooser;
  
        private DoubleBufferedTableLayoutPanel OuterTableLayoutPanel;
        private RoundButton OkButton;
        private ControlThemeProvider controlThemeProvider;
        private IContainer components;

        /// <summary>
        /// Set after the first OnVisibleChanged, so the director is built and shown only once, even
        /// if the form is hidden and shown again.
        /// </summary>
        private bool _Initialized;
        private FittingFeaturesSensitivityFormDirector _Director;
        /// <summary>
        /// Only OkButton_Click sets this; until then the Closing handler cancels every close
        /// request, whatever its source.
        /// </summary>
        private bool isOkayToClose;
        #endregion


        #region CONSTRUCTION

        public FeatureSensitivityDialog()
            : base()
        {
            // UserPaint and AllPaintingInWmPaint send all background drawing through OnPaint, and
            // DoubleBuffer makes it draw the gradient off-screen.
            this.SetStyle(ControlStyles.UserPaint |
       ControlStyles.AllPaintingInWmPaint |
       ControlStyles.DoubleBuffer, true);
            this.InitializeComponent();

            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            Closing += FeatureSensitivityDialog_Closing;
        }
        #endregion

        #region DISPOSAL

        /// <summary>
        /// Disposes of unmanaged resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }

                // The director exists only if the form became visible outside design mode, hence
                // the null check.
                if (_Director != null)
                    _Director.Dispose();
                
            }
            base.Dispose(disposing);
        }
        #endregion
        # region PAINTING
        /// <summary>
        /// Paints background gradient colors
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Control cnt = this;
            if (cnt != null)
            {
                // A zero-sized client area is skipped, because LinearGradientBrush throws for an
                // empty rectangle.
                if (cnt.Width > 0 && cnt.Height > 0)
                {

                    // Vertical gradient running from Gray23 at the top to Gray6 at the bottom of
                    // the client area.
                    using (LinearGradientBrush bgBrush =
                        new LinearGradientBrush(cnt.ClientRectangle,
                            ColorTheme.GetColor(ThemeColor.Gray23),
                            ColorTheme.GetColor(ThemeColor.Gray6),
                            LinearGradientMode.Vertical))
                    {

                        e.Graphics.FillRectangle(bgBrush, ClientRectangle);
                    }
                }
            }



        }


        #endregion

        #region INITIALISING COMPONENTS

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            RoundButtonControlTheme roundButtonControlTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.RoundButtonControlTheme();
            ControlTheme controlTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this.OkButton = new Zenrovio.Shared.Controls.Widgets.RoundButton();
            this.resourceContextChooser = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ResourceContextChooser(this.components);
            this.OuterTableLayoutPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.OkButton)).BeginInit();
            this.OuterTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();

            // 
            // OkButton
            // 


            this.OkButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.OkButton.BackColor = System.Drawing.Color.Transparent;
            this.OkButton.Location = new System.Drawing.Point(23, 30);
            this.OkButton.Margin = new System.Windows.Forms.Padding(3, 20, 3, 3);
            this.OkButton.Name = "OkButton";
            this.OkButton.PushedStyle = new Zenrovio.Shared.Controls.Widgets.RoundButtonStyle(System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91))))), System.Drawing.Color.White, System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Drawing2D.LinearGradientMode.Vertical, System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Color.White, System.Drawing.Drawing2D.LinearGradientMode.Vertical, System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91))))));
            this.OkButton.Size = new System.Drawing.Size(85, 25);
            this.OkButton.TabIndex = 0;
            roundButtonControlTheme1.RoundButtonTheme = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.RoundButtonTheme>(Zenrovio.Inspire.Framework.GlobalResources.RoundButtonTheme.Standard);
            roundButtonControlTheme1.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>(InspireStringEnums.InspireStringKeys.TXT_Button_OK_Text);
            this.controlThemeProvider.SetTheme(this.OkButton, roundButtonControlTheme1);
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // OuterTableLayoutPanel
            // 
            this.OuterTableLayoutPanel.AutoSize = true;
            this.OuterTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OuterTableLayoutPanel.ColumnCount = 1;
            this.OuterTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.OuterTableLayoutPanel.Controls.Add(this.OkButton, 0, 1);
            this.OuterTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.OuterTableLayoutPanel.Name = "OuterTableLayoutPanel";
            this.OuterTableLayoutPanel.Padding = new System.Windows.Forms.Padding(20, 10, 20, 20);
            this.OuterTableLayoutPanel.RowCount = 2;
            this.OuterTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.OuterTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.OuterTableLayoutPanel.Size = new System.Drawing.Size(131, 78);
            this.OuterTableLayoutPanel.TabIndex = 0;


            this.Name = "FeatureSensitivityDialog";
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(403, 361);

            this.Controls.Add(this.OuterTableLayoutPanel);
          
            controlTheme1.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>(InspireStringEnums.InspireStringKeys.TXT_FeaturesLesserSensitivityTitle);

            this.controlThemeProvider.SetTheme(this, controlTheme1);
          
            this.DoubleBuffered = true;
            ((System.ComponentModel.ISupportInitialize)(this.OkButton)).EndInit();
            this.OuterTableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion INITIALISING COMPONENTS
        # region Event handlers

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this._Initialized) return;
            if (!DesignMode)
            {
                
                // The director receives this form and supplies the canvas control that is placed
                // in the table.
                this._Director =new FittingFeaturesSensitivityFormDirector(this);

                // Row 0 is the 100% row above the OK button in row 1, so the canvas sits above the
                // button and the auto-sizing table grows to fit it.
                this.OuterTableLayoutPanel.Controls.Add(this._Director.FittingCanvasControl, 0, 0);
                this._Director.Show();
               

            }

            // Set even in design mode, so the designer never retries building the director.
            this._Initialized = true;
        }
        /// <summary>
        /// Okbutton Click event used to close the dialog and hide the director.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkButton_Click(object sender, EventArgs e)
        {
            // Must be set before Close, otherwise FeatureSensitivityDialog_Closing cancels the
            // close. The director is hidden only after Close returns.
            this.isOkayToClose = true;
          this.Close();
          this._Director.Hide();
        }

        private void FeatureSensitivityDialog_Closing(object sender, CancelEventArgs e)
        {
            if (!this.isOkayToClose)
            {
                // Blocks closing unless the OK button started it.
                e.Cancel = true;  
            }

        }

        #endregion
    }
}
