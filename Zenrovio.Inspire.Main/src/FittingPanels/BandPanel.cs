/*
 * Hosts band adjustments in a fitting panel. The constructor builds a fourteen-column
 * double-buffered table inside the inherited content area and hands it to a
 * BandAdjustmentController, together with the panel itself as visual-cues mediator provider.
 * Update passes the model and main controller straight to that controller. Dispose releases the
 * component container the controller was created with.
 */
using Zenrovio.Inspire.Main.FittingControllers;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.FittingPanels
{
    /// <summary>
    /// Panel for displaying band adjustments.
    /// </summary>
    public class BandPanel : FittingPanel, IFittingPanelController
    {
        public BandPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called to update the panel's appearance to current model's state.
        /// </summary>
        public override void Update( FittingModel state, InspireFittingController mainController )
        {
            // Only the band controller is refreshed; nothing else in this panel is touched here.
            bandAdjustmentController.Update( state, mainController );
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be
        /// disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            // The null check covers a panel whose InitializeComponent never got as far as
            // assigning the container.
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.doubleBufferedTableLayoutPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.bandAdjustmentController = new Zenrovio.Inspire.Main.FittingControllers.BandAdjustmentController(this.components);
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this._content.SuspendLayout();
            this.SuspendLayout();
            // 
            // _content
            // 
            this._content.Controls.Add(this.doubleBufferedTableLayoutPanel);
            this._content.Size = new System.Drawing.Size(858, 337);
            this.controlThemeProvider.SetTheme(this._content, null);
            // 
            // doubleBufferedTableLayoutPanel
            // 
            this.doubleBufferedTableLayoutPanel.ColumnCount = 14;
            this.doubleBufferedTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.doubleBufferedTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.doubleBufferedTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.doubleBufferedTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.doubleBufferedTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.doubleBufferedTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.doubleBufferedTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.doubleBufferedTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.doubleBufferedTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.doubleBufferedTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.doubleBufferedTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.doubleBufferedTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.doubleBufferedTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.doubleBufferedTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.doubleBufferedTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.doubleBufferedTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.doubleBufferedTableLayoutPanel.Name = "doubleBufferedTableLayoutPanel";
            this.doubleBufferedTableLayoutPanel.RowCount = 1;
            this.doubleBufferedTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.doubleBufferedTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.doubleBufferedTableLayoutPanel.Size = new System.Drawing.Size(858, 337);
            this.doubleBufferedTableLayoutPanel.TabIndex = 0;
            this.controlThemeProvider.SetTheme(this.doubleBufferedTableLayoutPanel, null);
            // 
            // bandAdjustmentController
            // 
            this.bandAdjustmentController.TableLayoutPanel = this.doubleBufferedTableLayoutPanel;
            this.bandAdjustmentController.VisualCuesMediatorProvider = this;
            // 
            // BandPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "BandPanel";
            this.Size = new System.Drawing.Size(862, 366);
            this.controlThemeProvider.SetTheme(this, new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme
            {
                BackColor = null,
                Font = null,
                ForeColor = Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.FrameworkBackground,
                Text = null
            });
            this._content.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Component Designer fields

        private System.ComponentModel.IContainer components;

        private Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanel;

        /// <summary>
        /// This controller is built with the component container and pointed at the table, so
        /// Update relies on InitializeComponent having run.
        /// </summary>
        private Zenrovio.Inspire.Main.FittingControllers.BandAdjustmentController bandAdjustmentController;

        private Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider controlThemeProvider;

        #endregion
    }
}
