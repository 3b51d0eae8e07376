using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
    /// <summary>
    /// This control offers a vertical thermometer, that fills up with color, similar to a fuel gauge, and outputs the numeric value to a label at the bottom.  Unlike <see cref="AcousticDBMeter"/>, which is a simple way to visualize output volume
    /// values, this widget can be used to target a specific value without undershooting or overshooting, while providing a helpful fuel gauge-like display to let the user know how close the output is to the target.
    /// 
    /// Used for real time calibration, where the test is targeted at a specific RMS level, but heading lower or being reset below that value.  The control updates to reflect the health the probe tone.
    /// </summary>
    public class CalibrationMeter : UserControl
    {
        private AntiAliasLabel levelLabel;
        private Thermometer thermometer;
        private ControlThemeProvider controlThemeProvider;
        private ResourceContextChooser resourceContextChooser;
        private double _TargetValue = 0;
        private double _AcceptableDelta = 0;
        private Color _HighlightColorInRange;
        private Color _HighlightColorNotInRange;
        private double _CurrentValue = 0;
 
        private IContainer components;
        #region Public Properties

        /// <summary>
        /// Gets / Sets the target value, such as 65 dB.
        /// </summary>
        [Description( "Value that is being targeted" )]
        public double TargetValue
        {
            get { return _TargetValue; }
            set 
            {
                // Equal values are skipped so repeated assignments do not redraw the meter.
                if ( value != _TargetValue )
                {
                    _TargetValue = value;
                    // update the thermometer
                    ResyncThermometer();
                }
            }
        }

        /// <summary>
        /// Gets / Sets an acceptable delta +- when targeting a value.  Such as +- 2.5 dB, if the target was 65 dB and we recieved a value between 62.5dB - 67.5dB the control would shift colors to signal that the value was good.
        /// </summary>
        [Description( "Value is considered in range if within in this amount of target" )]
        public double AcceptableDelta
        {
            get { return _AcceptableDelta; }
            set 
            { 
                _AcceptableDelta = value;
                // update the thermometer
                ResyncThermometer();
            }
        }

        /// <summary>
        /// Gets or sets the color that the thermometer will use as a highlight when the value is in the acceptable target range.
        /// </summary>
        [Description( "Thermometer highlight color when value is in range" )]
        public Color HighlightColorInRange
        {
            get { return _HighlightColorInRange; }
            set 
            { 
                _HighlightColorInRange = value;
                ResyncThermometer();
            }
        }

        /// <summary>
        /// Gets or sets the color that the thermometer will use as a highlight when the value is NOT in the acceptable target range.
        /// </summary>
        [Description( "Thermometer highlight color when value is NOT in range" )]
        public Color HighlightColorNotInRange
        {
            get { return _HighlightColorNotInRange; }
            set 
            { 
                _HighlightColorNotInRange = value;
                ResyncThermometer();
            }
        }

        /// <summary>
        /// Gets or sets the current value to chart and drive the fuel gauge widget.
        /// </summary>
        public double CurrentValue
        {
            get { return _CurrentValue; }
            set 
            {
                // Live readings often repeat, so unchanged values skip the resync and relabel.
                if ( _CurrentValue != value )
                {
                    _CurrentValue = value;
                    ResyncThermometer();
                }
            }
        }

        
 
        #endregion

        /// <summary>
        /// Constructor for initializing the control.
        /// </summary>
        public CalibrationMeter()
            : base()
        {
            InitializeComponent();

            // set the color of the scale values
            this.thermometer.ScaleColor = ColorTheme.GetColor( ThemeColor.FittingTextData );
        }

        /// <summary>
        /// This function check all the readings against limits, colors, and sets.
        /// </summary>
        private void ResyncThermometer()
        {
            // use the not-in-range highlight when we are out of range of the target
            if ( CurrentValue < ( TargetValue - AcceptableDelta ) )
                thermometer.CenterBarHighlightedRangeColor = HighlightColorNotInRange;
            else if ( CurrentValue > ( TargetValue + AcceptableDelta ) )
                thermometer.CenterBarHighlightedRangeColor = HighlightColorNotInRange;
            else
                thermometer.CenterBarHighlightedRangeColor = HighlightColorInRange;

            // output the current value
            thermometer.UpperValue = CurrentValue;

            // set our level label
            levelLabel.Text = ( CurrentValue == 0 ) ? string.Empty : string.Format( CultureInfo.CurrentCulture, "{0:###.##}", CurrentValue );
        }

        /// <summary>
        /// This function sets a tool tip assigned to each of the controls the meter is comprised of, similar to what the acoustic db meter offers.
        /// </summary>
        /// <param name="toolTip"></param>
        /// <param name="toolTipText"></param>
        public void SetToolTip( PFSToolTip toolTip, String toolTipText )
        {
            // set the tool tip for each of the controls so when you mouse over any portion of the control you'll see the tool tip
            toolTip.SetToolTip( this, toolTipText );
            // The child controls cover the meter's surface, so each needs its own tooltip for
            // hovering anywhere to show the text.
            toolTip.SetToolTip( levelLabel, toolTipText );
            toolTip.SetToolTip( thermometer, toolTipText );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme2 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme3 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            this.levelLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.thermometer = new Zenrovio.Shared.Controls.Widgets.Thermometer();
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this.resourceContextChooser = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ResourceContextChooser(this.components);
            this.SuspendLayout();
            // 
            // levelLabel
            // 
            this.levelLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.levelLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.levelLabel.HighlightBackColor = System.Drawing.Color.White;
            this.levelLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.levelLabel.HighlightText = false;
            this.levelLabel.Location = new System.Drawing.Point(3, 137);
            this.levelLabel.Name = "levelLabel";
            this.levelLabel.Width = 48;
            this.levelLabel.TabIndex = 1;
            this.levelLabel.Text = "55.44 Db";
            this.levelLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            controlTheme1.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>(Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.Label);
            controlTheme1.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.FittingTextData);
            this.controlThemeProvider.SetTheme(this.levelLabel, controlTheme1);
            // 
            // thermometer
            // 
            this.thermometer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.thermometer.BackColor = System.Drawing.Color.Transparent;
            this.thermometer.CenterBarBackColor = System.Drawing.Color.White;
            this.thermometer.CenterBarHighlightedRangeColor = System.Drawing.Color.OrangeRed;
            this.thermometer.CenterBarMargin = 2;
            this.thermometer.CenterBarMarginLeftColor = System.Drawing.Color.LightGray;
            this.thermometer.CenterBarMarginRightColor = System.Drawing.Color.White;
            this.thermometer.CenterBarWidth = 16;
            this.thermometer.CenterThermometerHorizontally = false;
            this.thermometer.DisplayMinimumAtTop = false;
            this.thermometer.EndCapHeight = 8;
            this.thermometer.GradiantStyle = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.thermometer.LegendAreaHeight = 0;
            this.thermometer.LegendColor = System.Drawing.Color.Black;
            this.thermometer.LegendFont = new System.Drawing.Font("Arial", 12F);
            this.thermometer.LegendTitle = "";
            this.thermometer.LegendVisible = false;
            this.thermometer.Location = new System.Drawing.Point(3, 3);
            this.thermometer.LowerValue = 50;
            this.thermometer.MarkerAreaWidth = 12;
            this.thermometer.Maximum = 90;
            this.thermometer.Minimum = 50;
            this.thermometer.Name = "thermometer";
            this.thermometer.ScaleAreaWidth = 20;
            this.thermometer.ScaleColor = System.Drawing.Color.Black;
            this.thermometer.ScaleFont = new System.Drawing.Font("Arial", 8F);
            this.thermometer.ScaleTickMarkLength = 3;
            this.thermometer.ScaleValues = new string[] {
        "50",
        "55",
        "60",
        "65",
        "70",
        "75",
        "80",
        "85",
        "90"};
            this.thermometer.Size = new System.Drawing.Size(46, 131);
            this.thermometer.TabIndex = 2;
            controlTheme2.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>(Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.ControlText);
            this.controlThemeProvider.SetTheme(this.thermometer, controlTheme2);
            this.thermometer.UpperValue = 50;
            // 
            // CalibrationMeter
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.thermometer);
            this.Controls.Add(this.levelLabel);
            this.DoubleBuffered = true;
            this.Name = "CalibrationMeter";
            this.Size = new System.Drawing.Size(52, 156);
            controlTheme3.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.FittingTextData);
            this.controlThemeProvider.SetTheme(this, controlTheme3);
            this.ResumeLayout(false);
        }
    }
}
