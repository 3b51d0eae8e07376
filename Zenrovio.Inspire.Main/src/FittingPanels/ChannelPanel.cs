/*
 * Hosts channel adjustments. A fixed 50-pixel label column on the left shows loud at the top, CR
 * filling the middle and soft at the bottom. The rest of the panel is a double-buffered table
 * handed to a ChannelAdjustmentController, along with this panel as visual-cues mediator provider.
 * Update fans the model out through the component container rather than through a single field,
 * and Dispose releases that container.
 */
using Zenrovio.Inspire.Main.FittingControllers;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.FittingPanels
{
    /// <summary>
    /// Panel for displaying channel adjustments.
    /// </summary>
    public class ChannelPanel : FittingPanel, IFittingPanelController
    {
        public ChannelPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called to update the panel's appearance to current model's state.
        /// </summary>
        public override void Update( FittingModel state, InspireFittingController mainController )
        {
            // Walks every component registered in the container, in container order, and forwards
            // the update to each one that implements IFittingPanelController. Others are skipped,
            // and an empty container means no work is done.
            foreach( object child in this.components.Components )
            {
                var c = child as IFittingPanelController;
                if( c != null )
                {
                    c.Update( state, mainController );
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be
        /// disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            // The container is created in InitializeComponent, so it is only null if construction
            // failed before that point.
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
        private void InitializeComponent( )
        {
            this.components = new System.ComponentModel.Container();
            this.channelControlTableLayoutPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.channelAdjustmentController = new Zenrovio.Inspire.Main.FittingControllers.ChannelAdjustmentController(this.components);
            this.leftLabelsTableLayoutPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.crLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.softLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.loudLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this._content.SuspendLayout();
            this.leftLabelsTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _content
            // 
            this._content.Controls.Add(this.channelControlTableLayoutPanel);
            this._content.Controls.Add(this.leftLabelsTableLayoutPanel);
            this._content.Size = new System.Drawing.Size(710, 323);
            this.controlThemeProvider.SetTheme(this._content, new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme
            {
                BackColor = null,
                Font = null,
                ForeColor = null,
                Text = null
            });
            // 
            // channelControlTableLayoutPanel
            // 
            this.channelControlTableLayoutPanel.ColumnCount = 14;
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 3.333333F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 3.333333F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 3.333333F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 3.333333F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.channelControlTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.channelControlTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.channelControlTableLayoutPanel.Location = new System.Drawing.Point(50, 0);
            this.channelControlTableLayoutPanel.Name = "channelControlTableLayoutPanel";
            this.channelControlTableLayoutPanel.RowCount = 1;
            this.channelControlTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.channelControlTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.channelControlTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 121F));
            this.channelControlTableLayoutPanel.Size = new System.Drawing.Size(660, 323);
            this.channelControlTableLayoutPanel.TabIndex = 0;
            this.controlThemeProvider.SetTheme(this.channelControlTableLayoutPanel, new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme
            {
                BackColor = null,
                Font = null,
                ForeColor = null,
                Text = null
            });
            // 
            // channelAdjustmentController
            // 
            this.channelAdjustmentController.TableLayoutPanel = this.channelControlTableLayoutPanel;
            this.channelAdjustmentController.VisualCuesMediatorProvider = this;
            // 
            // leftLabelsTableLayoutPanel
            // 
            this.leftLabelsTableLayoutPanel.ColumnCount = 1;
            this.leftLabelsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.leftLabelsTableLayoutPanel.Controls.Add(this.crLabel, 0, 1);
            this.leftLabelsTableLayoutPanel.Controls.Add(this.softLabel, 0, 2);
            this.leftLabelsTableLayoutPanel.Controls.Add(this.loudLabel, 0, 0);
            this.leftLabelsTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftLabelsTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.leftLabelsTableLayoutPanel.Name = "leftLabelsTableLayoutPanel";
            this.leftLabelsTableLayoutPanel.RowCount = 3;
            this.leftLabelsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.leftLabelsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.leftLabelsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.leftLabelsTableLayoutPanel.Size = new System.Drawing.Size(50, 323);
            this.leftLabelsTableLayoutPanel.TabIndex = 0;
            this.controlThemeProvider.SetTheme(this.leftLabelsTableLayoutPanel, new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme
            {
                BackColor = null,
                Font = Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.Small,
                ForeColor = null,
                Text = null
            });
            // 
            // crLabel
            // 
            this.crLabel.AutoSize = true;
            this.crLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.crLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.crLabel.HighlightBackColor = System.Drawing.Color.White;
            this.crLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.crLabel.HighlightText = false;
            this.crLabel.Location = new System.Drawing.Point(3, 17);
            this.crLabel.Name = "crLabel";
            this.crLabel.Size = new System.Drawing.Size(44, 289);
            this.crLabel.TabIndex = 1;
            this.crLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.controlThemeProvider.SetTheme(this.crLabel, new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme
            {
                BackColor = null,
                Font = null,
                ForeColor = null,
                Text = InspireStringEnums.InspireStringKeys.AdjustmentPanelCRLabel
            });
            // 
            // softLabel
            // 
            this.softLabel.AutoSize = true;
            this.softLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.softLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.softLabel.HighlightBackColor = System.Drawing.Color.White;
            this.softLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.softLabel.HighlightText = false;
            this.softLabel.Location = new System.Drawing.Point(3, 306);
            this.softLabel.Name = "softLabel";
            this.softLabel.Size = new System.Drawing.Size(44, 17);
            this.softLabel.TabIndex = 2;
            this.softLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.controlThemeProvider.SetTheme(this.softLabel, new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme
            {
                BackColor = null,
                Font = null,
                ForeColor = null,
                Text = InspireStringEnums.InspireStringKeys.AdjustmentPanelSoftLabel
            });
            // 
            // loudLabel
            // 
            this.loudLabel.AutoSize = true;
            this.loudLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.loudLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.loudLabel.HighlightBackColor = System.Drawing.Color.White;
            this.loudLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.loudLabel.HighlightText = false;
            this.loudLabel.Location = new System.Drawing.Point(3, 0);
            this.loudLabel.Name = "loudLabel";
            this.loudLabel.Size = new System.Drawing.Size(44, 17);
            this.loudLabel.TabIndex = 0;
            this.loudLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.controlThemeProvider.SetTheme(this.loudLabel, new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme
            {
                BackColor = null,
                Font = null,
                ForeColor = null,
                Text = InspireStringEnums.InspireStringKeys.AdjustmentPanelLoudLabel
            });
            // 
            // ChannelPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ChannelPanel";
            this.Size = new System.Drawing.Size(714, 352);
            this.controlThemeProvider.SetTheme(this, new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme
            {
                BackColor = null,
                Font = null,
                ForeColor = Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.FrameworkBackground,
                Text = null
            });
            this._content.ResumeLayout(false);
            this.leftLabelsTableLayoutPanel.ResumeLayout(false);
            this.leftLabelsTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region Component Designer fields

        private System.ComponentModel.IContainer components = null;

        private Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel channelControlTableLayoutPanel;

        private Zenrovio.Inspire.Main.FittingControllers.ChannelAdjustmentController channelAdjustmentController;

        private Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel leftLabelsTableLayoutPanel;

        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel loudLabel;

        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel crLabel;

        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel softLabel;

        private Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider controlThemeProvider;

        #endregion
    }
}
