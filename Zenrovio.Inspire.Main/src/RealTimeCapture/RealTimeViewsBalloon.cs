/*
 * Lets the user pick a real-time data type and a display style from two radio groups shown side by
 * side under a title. Show stores the anchor, resets the layout, reinitialises both radio-group
 * controllers against the RealTimeDisplayManager, then places the balloon next to the anchor on
 * screen. The controllers and theme providers are handed the components container, which Dispose
 * disposes when disposing is true. InitializeComponent runs in the constructor because Show uses
 * the controllers it creates.
 */
using InspireStringEnums;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Inspire.Framework.WaveForm;
using Zenrovio.Shared.Controls.Widgets;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
    /// <summary>
    /// Balloon to allow users to select a LevelView Data Type
    /// </summary>
    public class RealTimeViewsBalloon : RealTimeBalloonBase
    {
        #region fields

        /// <summary>
        /// The anchor must be set before RepositionToAnchorControl is called, or it throws a
        /// NullReferenceException.
        /// </summary>
        private Control _anchorToControl;

        private System.ComponentModel.IContainer components;
        private DoubleBufferedTableLayoutPanel tableLayoutPanelMain;
        private AntiAliasLabel lblTitle;
        private ControlThemeProvider controlThemeProvider;
        private ResourceContextChooser resourceContextPicker;
        private SimpleRadioOptionGroup radioOptionGroupDisplayMode;
        /// <summary>
        /// Fills radioOptionGroupDisplayMode, and its buttons are rebuilt from the view items on
        /// each Show.
        /// </summary>
        private RealTimeViewRadioGroupController realTimeViewRadioGroupController;
        private System.Windows.Forms.Panel panelSeperator;

        private SimpleRadioOptionGroup radioOptionGroupDisplayStyle;
        /// <summary>
        /// Fills radioOptionGroupDisplayStyle and is also given this balloon when initialised.
        /// </summary>
        private RealTimeStyleRadioGroupController realTimeStyleRadioGroupController;

        #endregion fields

        /// <summary>
        /// Creates the balloon
        /// </summary>
        public RealTimeViewsBalloon()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the anchor to control.
        /// </summary>
        /// <value>The anchor to control.</value>
        public Control AnchorToControl
        {
            get { return _anchorToControl; }
            set
            {
                // The comparison is by reference, and the setter does not move the balloon; a new
                // anchor is used only by the next RepositionToAnchorControl.
                if (_anchorToControl != value)
                {
                    _anchorToControl = value;
                }
            }
        }

        /// <summary>
        /// Shows the RealTimeViewBalloon relative to a trigger control (a control designed to launch this balloon)
        /// </summary>
        /// <param name="anchorToControl">anchor to control</param>
        public override void Show(Control anchorToControl)
        {
            // Show replaces any anchor set earlier through AnchorToControl.
            _anchorToControl = anchorToControl;
            SuspendLayout();
            ResetLayout();
            // The controllers are reinitialised on every show, so the labels and checked state
            // follow the current display manager.
            realTimeViewRadioGroupController.Initialize(this.RealTimeDisplayManager, this.radioOptionGroupDisplayMode);
            realTimeStyleRadioGroupController.Initialize(this.RealTimeDisplayManager, this.radioOptionGroupDisplayStyle, this);
            // GetPath is called while layout is suspended, after the controllers have set the
            // button texts.
            GetPath(true);
            ResumeLayout();

            // Repositioning runs after ResumeLayout because the offset uses the auto-sized Width.
            RepositionToAnchorControl();
        }

        /// <summary>
        /// Repositions to the Launch Control
        /// </summary>
        public void RepositionToAnchorControl()
        {
            Rectangle anchorRectangle = _anchorToControl.RectangleToScreen(_anchorToControl.ClientRectangle);
            // This moves the balloon left by its width minus 18 pixels and up by half the anchor's
            // height; for example, a width of 180 and an anchor height of 30 give an offset of
            // (-162, -15).
            anchorRectangle.Offset(18 - Width , -_anchorToControl.Height / 2);
            // This resolves to the base Rectangle overload, not the Control overload above, so it
            // does not recurse.
            Show(anchorRectangle);
        }
        #region overrides

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Builds a table of three columns and two rows: the title spans the top row, and the
        /// bottom row holds the display-mode group, a 2-pixel separator and the style group in a
        /// fixed 80-pixel column. The display-mode count of 4 set here is replaced by
        /// RealTimeViewRadioGroupController on each Show.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var controlTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            var controlTheme2 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            var controlTheme3 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            this.tableLayoutPanelMain = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.radioOptionGroupDisplayStyle = new Zenrovio.Inspire.Main.RealTimeCapture.SimpleRadioOptionGroup();
            this.lblTitle = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.panelSeperator = new System.Windows.Forms.Panel();
            this.radioOptionGroupDisplayMode = new Zenrovio.Inspire.Main.RealTimeCapture.SimpleRadioOptionGroup();
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this.resourceContextPicker = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ResourceContextChooser(this.components);
            this.realTimeViewRadioGroupController = new Zenrovio.Inspire.Main.RealTimeCapture.RealTimeViewRadioGroupController(this.components);
            this.realTimeStyleRadioGroupController = new Zenrovio.Inspire.Main.RealTimeCapture.RealTimeStyleRadioGroupController(this.components);
            this.tableLayoutPanelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMain
            // 
            this.tableLayoutPanelMain.AutoSize = true;
            this.tableLayoutPanelMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelMain.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanelMain.ColumnCount = 3;
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanelMain.Controls.Add(this.radioOptionGroupDisplayStyle, 2, 1);
            this.tableLayoutPanelMain.Controls.Add(this.lblTitle, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.panelSeperator, 1, 1);
            this.tableLayoutPanelMain.Controls.Add(this.radioOptionGroupDisplayMode, 0, 1);
            this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            this.tableLayoutPanelMain.Padding = new System.Windows.Forms.Padding(4);
            this.tableLayoutPanelMain.RowCount = 2;
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelMain.Size = new System.Drawing.Size(180, 118);
            this.tableLayoutPanelMain.TabIndex = 0;
            controlTheme1.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>(Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.BalloonTitle);
            controlTheme1.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.BalloonLabelForeColor);
            this.controlThemeProvider.SetTheme(this.tableLayoutPanelMain, controlTheme1);
            // 
            // radioOptionGroupDisplayStyle
            // 
            this.radioOptionGroupDisplayStyle.AutoSize = true;
            this.radioOptionGroupDisplayStyle.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.radioOptionGroupDisplayStyle.ColumnCount = 1;
            this.radioOptionGroupDisplayStyle.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.radioOptionGroupDisplayStyle.Location = new System.Drawing.Point(99, 27);
            this.radioOptionGroupDisplayStyle.Name = "radioOptionGroupDisplayStyle";
            this.radioOptionGroupDisplayStyle.RadioButtonCount = 3;
            this.radioOptionGroupDisplayStyle.RadioVerticalMargin = 0;
            this.radioOptionGroupDisplayStyle.RowCount = 3;
            this.radioOptionGroupDisplayStyle.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayStyle.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayStyle.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayStyle.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayStyle.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayStyle.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayStyle.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayStyle.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayStyle.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayStyle.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayStyle.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayStyle.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayStyle.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayStyle.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayStyle.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayStyle.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayStyle.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayStyle.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayStyle.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayStyle.Size = new System.Drawing.Size(74, 63);
            this.radioOptionGroupDisplayStyle.TabIndex = 5;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.tableLayoutPanelMain.SetColumnSpan(this.lblTitle, 3);
            this.lblTitle.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblTitle.HighlightBackColor = System.Drawing.Color.White;
            this.lblTitle.HighlightBorderColor = System.Drawing.Color.Black;
            this.lblTitle.HighlightText = false;
            this.lblTitle.Location = new System.Drawing.Point(7, 4);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(43, 20);
            this.lblTitle.TabIndex = 0;
            controlTheme2.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>(Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.SmallSemiBold);
            controlTheme2.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.SubTextColor);
            controlTheme2.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>(InspireStringEnums.InspireStringKeys.SOUNDVIEW_MEASUREMENTTYPE);
            this.controlThemeProvider.SetTheme(this.lblTitle, controlTheme2);
            // 
            // panelSeperator
            // 
            this.panelSeperator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.panelSeperator.AutoSize = true;
            this.panelSeperator.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelSeperator.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panelSeperator.Location = new System.Drawing.Point(91, 27);
            this.panelSeperator.MinimumSize = new System.Drawing.Size(2, 0);
            this.panelSeperator.Name = "panelSeperator";
            this.panelSeperator.Size = new System.Drawing.Size(2, 84);
            this.panelSeperator.TabIndex = 2;
            controlTheme3.BackColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.BalloonLabelForeColor);
            this.controlThemeProvider.SetTheme(this.panelSeperator, controlTheme3);
            // 
            // radioOptionGroupDisplayMode
            // 
            this.radioOptionGroupDisplayMode.AutoSize = true;
            this.radioOptionGroupDisplayMode.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.radioOptionGroupDisplayMode.ColumnCount = 1;
            this.radioOptionGroupDisplayMode.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.radioOptionGroupDisplayMode.Location = new System.Drawing.Point(7, 27);
            this.radioOptionGroupDisplayMode.Name = "radioOptionGroupDisplayMode";
            this.radioOptionGroupDisplayMode.RadioButtonCount = 4;
            this.radioOptionGroupDisplayMode.RadioVerticalMargin = 0;
            this.radioOptionGroupDisplayMode.RowCount = 4;
            this.radioOptionGroupDisplayMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.radioOptionGroupDisplayMode.Size = new System.Drawing.Size(78, 84);
            this.radioOptionGroupDisplayMode.TabIndex = 4;
            // 
            // RealTimeViewsBalloon
            // 
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(253, 84);
            this.Controls.Add(this.tableLayoutPanelMain);
            this.Name = "RealTimeViewsBalloon";
            this.Controls.SetChildIndex(this.tableLayoutPanelMain, 0);
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
