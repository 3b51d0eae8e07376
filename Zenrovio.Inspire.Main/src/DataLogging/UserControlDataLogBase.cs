using System;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;
using InspireStringEnums;
using System.ComponentModel;
using System.Globalization;
using Dundas.Charting.WinControl;

namespace Zenrovio.Inspire.Main.DataLogging
{
	/// <summary>
	/// Base class for user controls displaying data log information.
	/// </summary>
	public class UserControlDataLogBase : UserControl, ILocalize
    {	
        #region Private Members
        
        private IDisposable _headerLabelHtmlToolTip;
		private string _headerLabelToolTip = String.Empty;
		private bool _tooltipsEnabled;
        private Side m_side;
        #endregion
        #region Protected Members

        /// <summary>
        /// Color for the selected part of the doughnut control (color of a selected sound environment).
        /// </summary>
        protected static Color _selectedEnvironmentColor = Color.FromArgb (102, 187, 255);

        /// <summary>
        /// Color for the not selected part of the doughnut control (color of a not selected sound environment).
        /// </summary>
        protected static Color _nonSelectedEnvironmentColor = Color.Silver;

        #region localization strings
        /// <summary>
        /// Flag indicating that the strings have already been initialized.
        /// </summary>
        private static bool _stringsInitialized = false;
        /// <summary>
        /// Localization string. Describes an item within all controls.
        /// </summary>
        protected static string _softToolTipFormat = String.Empty;

        /// <summary>
        /// Localization string. Describes an item within all controls.
        /// </summary>
        protected static string _avgToolTipFormat = String.Empty;

        /// <summary>
        /// Localization string. Describes an item within all controls.
        /// </summary>
        protected static string _loudToolTipFormat = String.Empty;

        /// <summary>
        /// Localization string. Describes an item within all controls.
        /// </summary>
        protected static string _timeSpent = String.Empty;

        /// <summary>
        /// Localization string. Describes an item within all controls.
        /// </summary>
        protected static string _memory = String.Empty;

        /// <summary>
        /// Localization string. Describes an item within all controls.
        /// </summary>
        protected static string _hours = String.Empty;

        /// <summary>
        /// Localization string. Describes an item within all controls.
        /// </summary>
        protected static string _decibelsSoundPressureLevel = String.Empty;

        /// <summary>
        /// Localization string. Describes an item within all controls.
        /// </summary>
        protected static string _unknown = String.Empty;

        /// <summary>
        /// Localization string. Describes an item within all controls.
        /// </summary>
        protected static string _averageDailyUsage = String.Empty;

        /// <summary>
        /// Localization string. Describes an item within all controls.
        /// </summary>
        protected static string _averageInputLevel = String.Empty;

        /// <summary>
        /// Localization string. Describes an item within all controls.
        /// </summary>
        protected static string _currentSetting = String.Empty;

        /// <summary>
        /// Localization string. Describes an item within all controls.
        /// </summary>
        protected static string _averageBatteryLifeFull = String.Empty;

        /// <summary>
        /// Localization string. Describes an item within all controls.
        /// </summary>
        protected static string _averageBatteryLifeRecent = String.Empty;

        /// <summary>
        /// Localizable string.
        /// </summary>
        protected static string _thermometerLegendTitle = String.Empty;

        /// <summary>
        /// Localizable string.
        /// </summary>
        protected static string _avgUserSetting = String.Empty;

        /// <summary>
        /// Localizable string.
        /// </summary>
        protected static string _programmedSetting = String.Empty;

        #endregion

        #endregion

        /// <summary>
        /// ResizeRedraw makes the whole control repaint on resize rather than only the newly
        /// exposed area.
        /// </summary>
        protected UserControlDataLogBase()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //Ensure all of the controls on this control are resized before the control is redrawn.
            ResizeRedraw = true;
        }

        /// <summary>
        /// Derived controls call this after their own designer setup so the shared strings are
        /// available to them.
        /// </summary>
        protected virtual void PostInitializeComponent()
        {
            Localize();
        }


		/// <summary>
		/// UnHook all event listeners in preparation for disposal.
		/// </summary>
		protected virtual void UnHookAllListeners()
		{
		}

        #region Properties

        /// <summary>
        /// Tool Tip for the label at the top of each section of the datalog.
        /// </summary>
        [Browsable(false)]
		public string HeaderLabelToolTip
		{
			set
			{
				// Setting the text does not refresh a tooltip that is already visible. The new
				// text shows on the next hover.
				_headerLabelToolTip = value;
			}
			get
			{
				return _headerLabelToolTip;
			}
		}

		/// <summary>
		/// Toggles whether or not the tooltips on the labels at the tops of the sections are on or off.
		/// </summary>
		[Browsable(false)]
		public bool TooltipsEnabled
		{
			set
			{
				if (_tooltipsEnabled != value)
				{
					_tooltipsEnabled = value;
					// The tooltip is created lazily on first enable. It is kept when tooltips are
					// disabled, so re-enabling reuses it.
					if(_tooltipsEnabled && _headerLabelHtmlToolTip == null)
					{
						_headerLabelHtmlToolTip = new HTMLToolTip();
					}
					// This runs only when the value actually changes, so setting the same value
					// does not refresh section tooltips.
					UpdateTooltips();
				}
			}
			get
			{
				return _tooltipsEnabled;
			}
		}
		#endregion

        /// <summary>
        /// Updates the tooltips within each datalog section.
        /// </summary>
		protected virtual void UpdateTooltips()
		{
		}
        /// <summary>
        /// Handles the MouseHover event of the datalog section header labels.
        /// </summary>
        /// <param name="sender">The header label where the event occurs.</param>
        /// <param name="e">Event arguments (unused).</param>
        /// <remarks>
        /// If <code>TooltipsEnabled = true</code> then this event handler shows the header label tooltip on the
        /// <code>sender</code> header label.
        /// </remarks>
		protected void label_MouseHover(object sender, EventArgs e)
		{
			// The field is typed IDisposable, so it is cast back to HTMLToolTip here. It stays
			// null until tooltips have been enabled once.
			if(TooltipsEnabled && sender != null && sender is AntiAliasLabel && _headerLabelHtmlToolTip != null)
			{
				((HTMLToolTip)_headerLabelHtmlToolTip).Show(HeaderLabelToolTip);
			}					
		}

        /// <summary>
        /// Handles the MouseLeave event of the datalog section header labels.
        /// </summary>
        /// <param name="sender">The header label where the event occurs.</param>
        /// <param name="e">Event arguments (unused).</param>
        protected void label_MouseLeave(object sender, EventArgs e)
		{
			// Hiding does not check TooltipsEnabled, so a tooltip still showing when tooltips are
			// disabled is hidden on leave.
			if(sender != null && sender is AntiAliasLabel && _headerLabelHtmlToolTip != null)
			{
				((HTMLToolTip)_headerLabelHtmlToolTip).Hide(true);
			}
		}

        /// <summary>
        /// Gets the IU color for specified <code>Side</code>.
        /// </summary>
        /// <param name="side">The <code>Side</code> indicating which instrument's information is being graphed.</param>
        /// <returns>The color associated with the instrument at <code>side</code>, or gray for any other side.</returns>
        protected Color GetColorBySide (Side side)
        {
            // Gray is the result for any side other than Left or Right, such as Both.
            Color retColor = Color.Gray;
            switch (side)
            {
                case Side.Left:
                    retColor = ColorTheme.GetColor(ThemeColor.DLIULeftInstrument);
                    break;

                case Side.Right:
                    retColor = ColorTheme.GetColor(ThemeColor.DLIURightInstrument);
                    break;
            }

            return retColor;
        }

        #region Connectivity

        /// <summary>
        /// Side of the attached instruments (Left, Right and Both).
        /// </summary>
        [
        Browsable(true),
        Category("Data Logging")
        ]
        public Side Side
        {
            get { return m_side; }

            set
            {
                // Derived controls are updated only on a real change, so assigning the current
                // side does nothing.
                if (m_side != value)
                {
                    m_side = value;
                    UpdateSideSensitiveControls();
                }
            }
        }

        #endregion

        #region Update methods

        /// <summary>
        /// Updates the side-specific controls.
        /// </summary>
        protected virtual void UpdateSideSensitiveControls()
        {
        }
        #endregion

        /// <summary>
        /// Method called to localize the components.
        /// </summary>
        public void Localize()
        {
            // The flag is static, so the strings load once per process and all instances share
            // them. Calling Localize again, even after a culture change, does not reload them.
            if (!_stringsInitialized)
            {
                // Get RM strings
                _timeSpent = UITranslator.GetString(InspireStringKeys.LAD2TimeSpentIn_Chart2D_AverageDataLogAdjustments_That_GroupBox);
                _memory = UITranslator.GetString(InspireStringKeys.LAD2Memory_Chart2D_AverageDataLogAdjustments_That_GroupBox);
                _hours = UITranslator.GetString(InspireStringKeys.LAD2_Chart2D_AverageDataLogAdjustments_That_0Hours_ToolTip);
                _decibelsSoundPressureLevel = UITranslator.GetString(InspireStringKeys.LAI2_Chart2D_AverageDataLogInputLevel_That_AxisXToolTip);
                _unknown = UITranslator.GetString(InspireStringKeys.LAD2Unknown_Chart2D_AverageDataLogAdjustments_That_GroupBox);
                _averageDailyUsage = UITranslator.GetString(InspireStringKeys.LADADataLog_AverageDailyUsageTitleLabel_Label);
                _averageInputLevel = UITranslator.GetString(InspireStringKeys.LAIDataLog_AverageInputLevelTitleLabel_Label);
                _currentSetting = UITranslator.GetString(InspireStringKeys.LAVDataLog_CurrentSettingTitleLabel_Label);
                _averageBatteryLifeFull = UITranslator.GetString(InspireStringKeys.LAPBatteryTimes_ChartAvgBatteryLifeFull_AverageHIABatteryLife_ToolTip);
                _averageBatteryLifeRecent = UITranslator.GetString(InspireStringKeys.LAPBatteryTimes_ChartAvgBatteryLifeRecent_AverageHIABatteryLife_ToolTip);
                // The literal "{0}" is passed as an argument, so the result still contains a
                // placeholder for the percentage. For example, a translation "Soft" gives "Soft
                // {0}%". Callers must format it again with the value.
                _softToolTipFormat = String.Format (CultureInfo.CurrentCulture, "{0} {1}%", UITranslator.GetString(InspireStringKeys.LIIComparativeMethod_Chart2D_DataLogInputLevelIndicator_That_SoftToolTip), "{0}");
                _avgToolTipFormat = String.Format (CultureInfo.CurrentCulture, "{0} {1}%", UITranslator.GetString(InspireStringKeys.LIIComparativeMethod_Chart2D_DataLogInputLevelIndicator_That_AvgToolTip), "{0}");
                _loudToolTipFormat = String.Format (CultureInfo.CurrentCulture, "{0} {1}%", UITranslator.GetString(InspireStringKeys.LIIComparativeMethod_Chart2D_DataLogInputLevelIndicator_That_LoudToolTip), "{0}");
                _thermometerLegendTitle = UITranslator.GetString(InspireStringKeys.LADChart2D_AverageDataLogAdjustments_That_LegendTitleText);

                _avgUserSetting = UITranslator.GetString(InspireStringKeys.LADAvgUserSetting_Chart2D_AverageDataLogAdjustments_That_LegendText);
                _programmedSetting = UITranslator.GetString(InspireStringKeys.LADProgram_Chart2D_AverageDataLogAdjustments_That_LegendText);
                // The flag is set only after every string is assigned, so an exception part way
                // through leaves the flag false and the next call retries.
                _stringsInitialized = true;
            }
        }

        protected virtual void UpdatePieChartDataPointsLabels (Chart chart)
        {
            // The chart's growth beyond its minimum size drives label font sizes. If the chart is
            // smaller than its minimum, these values come out negative.
            var size = new Size (chart.Size.Width - chart.MinimumSize.Width, chart.Size.Height - chart.MinimumSize.Height);
            // Integer division counts whole 10-pixel steps, so extra growth of up to 9 pixels has
            // no effect.
            var labelyRatio = size.Height / 10; // for each 10 pixels in height
            var labelxRatio = size.Width / 10; // for each 10 pixels in width
            // The smaller of the two step counts is used, so labels grow only when the chart has
            // grown in both directions. For example, a 300x260 chart with a 200x200 minimum gives
            // 100x60 of growth, steps 10 and 6, and a weight of 6.
            var weightkRatio = labelyRatio < labelxRatio ? labelyRatio : labelxRatio; // max factor by 10 pixels...

            foreach (DataPoint point in chart.Series[0].Points)
            {
                // This truncates the slice's Y value to whole tens. For example, 35 gives 3 and
                // 9.9 gives 0. Slices with weight 0 get no label.
                var weightkPoint = (int)(point.GetValueY (0) / 10); // for each 10% of the slice

                point.LabelFormat = @"P0";
                point.ShowLabelAsValue = true;
                // Larger slices get a bold font that scales with both chart growth and slice
                // weight. For example, chart weight 6 and slice weight 3 give 7 + 0.5 * 9 = 11.5
                // points. A new Font is created on every call.
                if (weightkPoint > 1) point.Font = new Font ("Arial", (float)(7 + 0.5 * (weightkRatio + weightkPoint)), FontStyle.Bold);
                else if (weightkPoint == 1)
                    if (weightkRatio >= 2)
                    {
                        // A weight-1 slice gets 6 + half the chart weight once the chart weight is
                        // 4 or more (4 gives 8 points). At 2 or 3 it gets a fixed 6 points. Below
                        // 2 the label is hidden, because the slice is too small for text.
                        if (weightkRatio >= 4) point.Font = new Font ("Arial", (float)(6 + 0.5 * (weightkRatio)), FontStyle.Bold);
                        else point.Font = new Font ("Arial", 6, FontStyle.Bold);
                    }
                    else
                    {
                        // Clearing both the format and the value flag hides this slice's label.
                        point.LabelFormat = @"";
                        point.ShowLabelAsValue = false;
                    }
                else
                {
                    // Slices below one tenth never show a label, whatever the chart size.
                    point.LabelFormat = @"";
                    point.ShowLabelAsValue = false;
                }
            }

        }

        protected void DundasPieChart_SizeChanged(object sender, EventArgs e)
        {
            // Unlike the mouse handlers, this checks the sender's type, so attaching it to another
            // control type is ignored.
            if (sender != null && sender is Chart)
                UpdatePieChartDataPointsLabels (sender as Chart);
        }

        /// <summary>
        /// This holds the index of the exploded slice, or -1 when none is exploded. It is one field
        /// per control, so charts on the same control that share these handlers share this index.
        /// </summary>
        private int prevPointIndex = -1;

        protected void DundasPieChart_MouseLeave (object sender, EventArgs e)
        {
            // This is a direct cast, so the handler must only be attached to a Chart. It also
            // assumes the pie data is in the first series.
            var chartControl = (Chart)sender;
            // Only the slice exploded by the mouse is reset. The index then returns to -1 so the
            // next move re-explodes a slice.
            if (prevPointIndex > -1)
            {
                chartControl.Series[0].Points[prevPointIndex].CustomAttributes = @"Exploded = False";
            }
            prevPointIndex = -1;
        }

        /// <summary>
        /// At most one slice is exploded at a time. Moving over non-point elements leaves the
        /// current slice exploded until the mouse leaves the chart.
        /// </summary>
        protected void DundasPieChart_MouseMove (object sender, MouseEventArgs e)
        {
            var chartControl = (Chart)sender;
            // Call HitTest
            var result = chartControl.HitTest (e.X, e.Y);

            // When cursor is over the data point
            if (result.ChartElementType == ChartElementType.DataPoint)
            {
                // Check selected point number
                if (result.PointIndex != prevPointIndex)
                {
                    // Remove custom attribute defined for previously selected point
                    if (prevPointIndex > -1)
                    {
                        // The previous slice is collapsed before the new one is exploded, which
                        // keeps only one slice exploded.
                        chartControl.Series[0].Points[prevPointIndex].CustomAttributes = @"Exploded = False";
                    }

                    // Set pie chart exploded attribute
                    if (result.PointIndex > -1)
                    {
                            // Setting CustomAttributes replaces the point's whole attribute string
                            // rather than adding to it.
                            chartControl.Series[0].Points[result.PointIndex].CustomAttributes = @"Exploded = True";
                    }
                    // This is updated only when the index changes, so moving within one slice does
                    // not reassign attributes.
                    prevPointIndex = result.PointIndex;
                }
            }
        }

        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Listeners are unhooked first so no handler runs against components that are
				// being disposed.
				UnHookAllListeners();
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The base dispose runs for both disposing and finalizer paths. Managed cleanup
			// happens only when disposing.
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.SuspendLayout();
			// 
			// UserControlDataLogBase
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.DoubleBuffered = true;
			this.MinimumSize = new System.Drawing.Size(340, 250);
			this.Name = "UserControlDataLogBase";
			this.Size = new System.Drawing.Size(400, 400);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
    }
}
