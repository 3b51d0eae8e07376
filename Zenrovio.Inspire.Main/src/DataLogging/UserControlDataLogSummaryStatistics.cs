/*
 * Shows a summary of a data log: four caption/value label pairs, a three-slice pie chart, a bar
 * chart of time per memory and a vertical thermometer gauge with a programmed-setting pair and an
 * average-setting pair of pointers. Public setters store a value and then call private Update
 * methods that rewrite gauge pointers, scale labels or chart points, followed by Invalidate.
 * Size-change handlers rescale fonts and pointer widths as the charts and gauge grow. The
 * constructor builds the bar points, applies the scale and pointer values, hooks the listeners and
 * then swaps designer placeholder texts for the string fields. The pie chart's mouse handlers are
 * attached only when pie data first arrives and detached when it is cleared; _pieChartEnabled and
 * _barTimeInMemoryEnabled record whether each chart is showing data.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using Dundas.Charting.WinControl;
using Dundas.Gauges.WinControl;

using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using InspireStringEnums;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.DataLogging
{
    public sealed partial class UserControlDataLogSummaryStatistics : 
                UserControlDataLogBase,
                IUserControlDataLogLabelsManagement
    {
        /// <summary>
        /// Guards against subscribing MouseMove and MouseLeave twice when UpdatePieGraphData is
        /// called repeatedly with data.
        /// </summary>
        private bool _pieChartMouseHandlersHooked = false;
        /// <summary>
        /// Set by the first non-null UpdatePieGraphData call and cleared by a null call; it gates
        /// slice labels and tooltips.
        /// </summary>
        private bool _pieChartEnabled = false;
        /// <summary>
        /// Set once value labels are switched on for the bar points; ResetBarGraphData clears it
        /// again.
        /// </summary>
        private bool _barTimeInMemoryEnabled = false;
        private bool m_isVolumeControlSupported = true;
        private ProductType m_style = ProductType.Numeric;

        /// <summary>
        /// A negative value means "no value": UpdateVolumeControlValues hides the matching pointer
        /// pair whenever the value is below 0.
        /// </summary>
        private double m_programmedSettingValue = -1;
        private double m_avgSettingValue = -1;

        /// <summary>
        /// Top of the thermometer scale; both setting values are clamped down to it.
        /// </summary>
        private double m_volumeControlMaxValue = 100;
        /// <summary>
        /// Number of numeric scale labels; with 4 and a maximum of 100 they sit at 0, 33.3, 66.7
        /// and 100.
        /// </summary>
        private int m_labelsCount = 4;
        /// <summary>
        /// Only 1, 2 or 4 are accepted by the MemoriesCount setter; 1 hides the bar chart.
        /// </summary>
        private int m_memoriesCount = 4;

        public UserControlDataLogSummaryStatistics()
        {
            this.InitializeComponent();

            this.SuspendLayout();

            // at the control start create all data point object required by the control
            this.ReCreateDataPoints(this.chartTimeInMemory);

            // These three values equal the field defaults, so their setters skip their update
            // step; the explicit calls below do that work instead.
            this.VolumeControlMaxValue = 100;
            this.VCProgrammedSettingValue = -1;
            this.VCAvgSettingValue = -1;
            // Adds the numeric custom labels to the thermometer scale, since the designer hides
            // the scale's own labels.
            this.UpdateVolumeControlScale();
            // Both settings are -1 here, so all four setting pointers are hidden until real values
            // are set.
            this.UpdateVolumeControlValues();
            this.ResumeLayout(false);
            // UnHookAllListeners later removes these same handlers through
            // ManageCommonListeners(false).
            this.ManageCommonListeners(hook: true);

            this.PostInitializeComponent();
        }

        /// <summary>
        /// The gauge label names must match the Name values given in the designer
        /// ("averageVolumeControlLabel", "averageUserSetting", "programmedSetting"), because the
        /// labels are looked up by name.
        /// </summary>
        protected override void PostInitializeComponent()
        {
            base.PostInitializeComponent();

            this.SuspendLayout();

            this.volumeControlGaugeContainer.Labels["averageVolumeControlLabel"].Text = _thermometerLegendTitle;
            this.volumeControlGaugeContainer.Labels["averageUserSetting"].Text = _avgUserSetting;
            this.volumeControlGaugeContainer.Labels["programmedSetting"].Text = _programmedSetting;

            this.chartTimeInMemory.ChartAreas[0].AxisX.Title = _memory;
            this.chartTimeInMemory.ChartAreas[0].AxisY.Title = _timeSpent;

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Runs when the side changes: resets the programmed-setting pointer colours and recolours
        /// the header label for the current side.
        /// </summary>
        protected override void UpdateSideSensitiveControls()
        {
            base.UpdateSideSensitiveControls();

            this.UpdateVolumeControlColors();

            this.HeaderLabelColor = GetColorBySide(this.Side);
        }

        /// <summary>
        /// Removing with a new delegate instance works because delegates compare equal by target
        /// and method. The pie chart's mouse handlers are not managed here; UpdatePieGraphData
        /// attaches and detaches them.
        /// </summary>
        private void ManageCommonListeners(bool hook)
        {
            if (hook)
            {
                this.chartTimeInMemory.SizeChanged += new EventHandler(this.chartTimeInMemory_SizeChanged);
                this.volumeControlGaugeContainer.SizeChanged += new EventHandler(this.volumeControlGaugeContainer_SizeChanged);
                this.chartPie.SizeChanged += DundasPieChart_SizeChanged;
                this.labelCircuitType.MouseHover += new EventHandler(label_MouseHover);
                this.labelCircuitType.MouseLeave += new EventHandler(label_MouseLeave);
            }
            else
            {
                this.chartTimeInMemory.SizeChanged -= new EventHandler(this.chartTimeInMemory_SizeChanged);
                this.volumeControlGaugeContainer.SizeChanged -= new EventHandler(this.volumeControlGaugeContainer_SizeChanged);
                this.chartPie.SizeChanged -= DundasPieChart_SizeChanged;
                this.labelCircuitType.MouseHover -= new EventHandler(label_MouseHover);
                this.labelCircuitType.MouseLeave -= new EventHandler(label_MouseLeave);
            }
        }

        /// <summary>
        /// Also detaches the pie mouse handlers; removing a handler that is not attached has no
        /// effect.
        /// </summary>
        protected override void UnHookAllListeners()
        {
            this.ManageCommonListeners(false);
            this.chartPie.MouseMove -= new MouseEventHandler(this.DundasPieChart_MouseMove);
            this.chartPie.MouseLeave -= new EventHandler(this.DundasPieChart_MouseLeave);
        }

        // this is used in only one place in this class thus has not been put in a differnet generalised method called GaugeContainer_SizeChanged(GaugeContainer tempt_gauge)

        private void volumeControlGaugeContainer_SizeChanged(object sender, EventArgs e)
        {
            // Does nothing while the gauge is hidden because volume control is unsupported; the
            // pointer names used below must match those set in the designer.
            if (this.IsVolumeControlSupported &&
                sender != null &&
                sender is GaugeContainer)
            {
                GaugeContainer gaugeContainer = sender as GaugeContainer;

                // A container that is wider than tall, or square, gets the designer sizes back: 8
                // for the outer tube and cap, 6 for the two fills.
                if (gaugeContainer.Size.Height <= gaugeContainer.Size.Width)
                {
                    gaugeContainer.LinearGauges[0].Pointers["thermometer"].ThermometerBulbSize = 8;
                    gaugeContainer.LinearGauges[0].Pointers["thermometer"].Width = 8;
                    gaugeContainer.LinearGauges[0].Pointers["thermometerCap"].ThermometerBulbSize = 8;
                    gaugeContainer.LinearGauges[0].Pointers["thermometerCap"].Width = 8;
                    gaugeContainer.LinearGauges[0].Pointers["thermometerFillPointerProgrammedSetting"].ThermometerBulbSize = 6;
                    gaugeContainer.LinearGauges[0].Pointers["thermometerFillPointerProgrammedSetting"].Width = 6;
                    gaugeContainer.LinearGauges[0].Pointers["thermometerFillPointerAvgSetting"].ThermometerBulbSize = 6;
                    gaugeContainer.LinearGauges[0].Pointers["thermometerFillPointerAvgSetting"].Width = 6;

                    return;
                }

                // The cast to float avoids integer division; 220 / 175 would give 1 as integers
                // but about 1.257 here.
                float heightToWidthRatio = (float)gaugeContainer.Size.Height / gaugeContainer.Size.Width;

                // Only the width scales; the bulb size is left as it is. At 175x220 the outer tube
                // becomes 8 × 1.257 ≈ 10.06 wide and each fill 6 × 1.257 ≈ 7.54.
                gaugeContainer.LinearGauges[0].Pointers["thermometer"].Width = heightToWidthRatio * gaugeContainer.LinearGauges[0].Pointers["thermometer"].ThermometerBulbSize;
                gaugeContainer.LinearGauges[0].Pointers["thermometerCap"].Width = heightToWidthRatio * gaugeContainer.LinearGauges[0].Pointers["thermometerCap"].ThermometerBulbSize;
                gaugeContainer.LinearGauges[0].Pointers["thermometerFillPointerProgrammedSetting"].Width = heightToWidthRatio * gaugeContainer.LinearGauges[0].Pointers["thermometerFillPointerProgrammedSetting"].ThermometerBulbSize;
                gaugeContainer.LinearGauges[0].Pointers["thermometerFillPointerAvgSetting"].Width = heightToWidthRatio * gaugeContainer.LinearGauges[0].Pointers["thermometerFillPointerAvgSetting"].ThermometerBulbSize;
            }
        }

        /// <summary>
        /// Skipped while the chart is hidden, which happens when only one memory exists.
        /// </summary>
        private void chartTimeInMemory_SizeChanged(object sender, EventArgs e)
        {
            if (sender is Chart && this.chartTimeInMemory.Visible)
            {
                Chart tempChart = sender as Chart;

                // Growth beyond MinimumSize (150x130) drives the font sizes; at 220x220 the extra
                // room is 70x90.
                Size tempSize = new Size(tempChart.Size.Width - tempChart.MinimumSize.Width,
                                         tempChart.Size.Height - tempChart.MinimumSize.Height);

                // Let us find out on which drection chart is increasing
                int tempHeightResizeFactor = tempSize.Height / 10;
                // Integer division gives one step per 10 pixels of growth and drops the remainder:
                // 70 gives 7 and 9 gives 0.
                int tempWidthResizeFactor = tempSize.Width / 10;

                // The X axis follows width and the Y axis follows height; with factors 7 and 9
                // this yields a 13.5 pt X title, 10.1 pt X labels, a 12.5 pt Y title and 8.7 pt Y
                // labels.
                tempChart.ChartAreas[0].AxisX.TitleFont = new Font("Arial", 10.0f + (float)(0.5 * tempWidthResizeFactor), FontStyle.Regular);
                tempChart.ChartAreas[0].AxisX.LabelStyle.Font = new Font("Arial", 8.0f + (float)(0.3 * tempWidthResizeFactor), FontStyle.Bold);

                tempChart.ChartAreas[0].AxisY.TitleFont = new Font("Arial", 8.0f + (float)(0.5 * tempHeightResizeFactor), FontStyle.Regular);
                tempChart.ChartAreas[0].AxisY.LabelStyle.Font = new Font("Arial", 6.0f + (float)(0.3 * tempHeightResizeFactor), FontStyle.Bold);

                this.UpdateBarGraphDataPointsLabels();
            }
        }

        /// <summary>
        /// Copies a string already formatted by the data log; passing null throws a
        /// NullReferenceException.
        /// </summary>
        public void UpdateAverageDailyUsageValue(IDataLogV1 dataLog)
        {
            this.labelAverageDailyUsageValue.Text = dataLog.AverageDailyUsageInHoursPerDayFormattedString;
        }

        public void UpdateAverageBatteryLifeFullValue(IDataLogV1 dataLog)
        {
            this.labelAverageBatteryLifeFullValue.Text = dataLog.TimePerBatteryCompleteFormattedString;
        }

        public void UpdateAverageBatteryLifeRecentValue(IDataLogV1 dataLog)
        {
            this.labelAverageBatteryLifeRecentValue.Text = dataLog.TimePerBatteryRecentFormattedString;
        }

        public void UpdateAverageInputLevelValue(int value)
        {
            // Produces the number, a space, then the unit text, for example 65 becomes "65 "
            // followed by _decibelsSoundPressureLevel.
            this.labelAverageInputLevelValue.Text = string.Format(CultureInfo.CurrentCulture, "{0} {1}",
                                                                  value, _decibelsSoundPressureLevel);
        }

        /// <summary>
        /// Rebuilds the bar series from scratch, so any values or labels set earlier are lost.
        /// </summary>
        private void ReCreateDataPoints(Chart chart)
        {
            chart.Series[0].Points.Clear();

            // With one memory the series is left empty and the chart hidden, so there is nothing
            // to compare.
            if (this.MemoriesCount > 1)
            {
                for (int index = 0; index < this.MemoriesCount; ++index)
                {
                    chart.Series[0].Points.Add(new DataPoint(index + 1, 0));
                }
                chart.Visible = true;
            }
            else
            {
                chart.Visible = false;
            }
        }

        /// <summary>
        /// Returns true only when the array is non-null, more than one memory exists and the array
        /// length equals MemoriesCount.
        /// </summary>
        public bool SetBarGraphData(int[] array)
        {
            bool set = false;

            if (array != null &&
                this.MemoriesCount > 1)
            {
                // Value labels are switched on by the first non-null call even when the length
                // check below then fails; for example, with 4 memories a 2-element array turns
                // labels on but changes no values and returns false.
                if (this._barTimeInMemoryEnabled == false)
                {
                    foreach (DataPoint point in this.chartTimeInMemory.Series[0].Points)
                    {
                        point.ShowLabelAsValue = true;
                    }
                    this._barTimeInMemoryEnabled = true;
                }

                if (this.MemoriesCount == array.Length)
                {
                    for (int i = 0; i < this.MemoriesCount; i++)
                    {
                        // Each value goes into the point at the same index; the designer fixes the
                        // Y axis at 0 to 100, so the values are read against that range.
                        this.chartTimeInMemory.Series[0].Points[i].SetValueY(0, array[i]);
                    }
                    this.UpdateBarGraphDataPointsLabels();
                    set = true;
                }
            }

            return set;
        }

        /// <summary>
        /// Zeroes every bar and hides its label, and clears the flag so the next SetBarGraphData
        /// call switches labels on again.
        /// </summary>
        public void ResetBarGraphData()
        {
            if (this.chartTimeInMemory != null &&
                this.chartTimeInMemory.Series[0] != null)
            {
                foreach (DataPoint point in this.chartTimeInMemory.Series[0].Points)
                {
                    point.ShowLabelAsValue = false;
                    point.SetValueY(0, 0);
                }
                this._barTimeInMemoryEnabled = false;
            }
        }

        /// <summary>
        /// The enum's numeric value is used as the point index, so it must be below the number of
        /// points currently in the series; a negative value leaves every bar grey.
        /// </summary>
        public void SetSelectedBarGraphItem(MemoryType type)
        {
            var index = (int)type;
            // Every bar is first reset to the grey gradient so at most one bar stays highlighted.
            foreach (var point in this.chartTimeInMemory.Series[0].Points)
            {
                point.Color = Color.DimGray;
                point.BackGradientEndColor = Color.LightGray;
            }

            if (index >= 0)
            {
                this.chartTimeInMemory.Series[0].Points[index].Color = Color.FromArgb(255, 255, 100, 0);
                this.chartTimeInMemory.Series[0].Points[index].BackGradientEndColor = Color.FromArgb(255, 255, 200, 0);
            }

            // Forces a repaint so the colour changes show.
            this.chartTimeInMemory.Invalidate();
        }

        /// <summary>
        /// Point labels use the smaller of the width and height steps; at 220x220 that is min(9, 7)
        /// = 7, giving 8 + 3.5 = 11.5 pt bold.
        /// </summary>
        private void UpdateBarGraphDataPointsLabels()
        {
            Size tempSize = new Size(this.chartTimeInMemory.Size.Width - this.chartTimeInMemory.MinimumSize.Width,
                                     this.chartTimeInMemory.Size.Height - this.chartTimeInMemory.MinimumSize.Height);

            int resizeFactor = tempSize.Height / 10 < tempSize.Width / 10 ?
                               tempSize.Height / 10 : tempSize.Width / 10;

            foreach (var point in this.chartTimeInMemory.Series[0].Points)
            {
                point.Font = new Font("Arial", 8.0f + (float)(0.5 * resizeFactor), FontStyle.Bold);
            }
        }

        /// <summary>
        /// A non-null array fills the pie and enables labels and tooltips; null restores the single
        /// full placeholder slice. Both paths finish by refreshing tooltips.
        /// </summary>
        public void UpdatePieGraphData(double[] values)
        {
            if (values != null)
            {
                if (this._pieChartMouseHandlersHooked == false)
                {
                    this.chartPie.MouseMove += new MouseEventHandler(this.DundasPieChart_MouseMove);
                    this.chartPie.MouseLeave += new EventHandler(this.DundasPieChart_MouseLeave);

                    this._pieChartMouseHandlersHooked = true;
                }

                if (this._pieChartEnabled == false)
                {
                    // On first enable the first slice's gradient end moves from the designer's
                    // silver to a light blue.
                    this.chartPie.Series[0].Points[0].BackGradientEndColor = Color.FromArgb(150, 150, 255);

                    this._pieChartEnabled = true;
                }

                // The series holds the designer's three points, so at most three values are used;
                // a shorter array leaves the later slices unchanged.
                for (int i = 0; i < (values.Length < 3 ? values.Length : 3); i++)
                {
                    this.chartPie.Series[0].Points[i].SetValueY(0, values[i]);
                }

                this.UpdatePieChartDataPointsLabels(this.chartPie);
            }
            else
            {
                this.chartPie.MouseMove -= new MouseEventHandler(this.DundasPieChart_MouseMove);
                this.chartPie.MouseLeave -= new EventHandler(this.DundasPieChart_MouseLeave);

                foreach (var point in this.chartPie.Series[0].Points)
                {
                    // Y values and label settings are cleared on every slice before the first
                    // slice is restored below.
                    point.YValues[0] = 0;
                    point.LabelFormat = string.Empty;
                    point.ShowLabelAsValue = false;
                }

                this.chartPie.Series[0].Points[0].BackGradientEndColor = Color.Silver;
                // Setting the first slice to 100 while the others are 0 draws the pie as one whole
                // slice, matching the designer's initial 100/0/0 points.
                this.chartPie.Series[0].Points[0].YValues[0] = 100;

                // Clearing both flags makes the next non-null call hook the mouse handlers and
                // tint the first slice again.
                this._pieChartMouseHandlersHooked = false;
                this._pieChartEnabled = false;
            }
            this.UpdateTooltips();
        }

        /// <summary>
        /// Slice labels are applied only while pie data is present and the series exists.
        /// </summary>
        protected override void UpdatePieChartDataPointsLabels(Chart chart)
        {
            if (chart.Series.Count > 0 &&
                this._pieChartEnabled)
            {
                base.UpdatePieChartDataPointsLabels(chart);
            }
        }

        #region Volume Control Definition Properties

        [Browsable(true)]
        [Category("Data Logging")]
        public bool IsVolumeControlSupported
        {
            get
            {
                return this.m_isVolumeControlSupported;
            }
            set
            {
                // Turning support off hides the gauge and resets both settings to -1; turning it
                // on only shows the gauge again.
                if (this.m_isVolumeControlSupported != value)
                {
                    this.m_isVolumeControlSupported = value;
                    this.UpdateVCControl();
                    this.volumeControlGaugeContainer.Invalidate();
                }
            }
        }

        [Browsable(true)]
        [Category("Data Logging")]
        public ProductType ScalesStyle
        {
            get
            {
                return this.m_style;
            }
            set
            {
                // While volume control is unsupported the new style is not even stored, so setting
                // NearZero then leaves Numeric in place.
                if (this.IsVolumeControlSupported &&
                    this.volumeControlGaugeContainer != null &&
                    this.m_style != value)
                {
                    this.m_style = value;
                    this.UpdateVolumeControlScale();
                    this.volumeControlGaugeContainer.Invalidate();
                }
            }
        }

        [Browsable(true)]
        [Category("Data Logging")]
        [DefaultValue(-1)]
        public double VCProgrammedSettingValue
        {
            get
            {
                return this.m_programmedSettingValue;
            }
            set
            {
                // Negative values hide this setting's pointers. A value above the maximum is
                // clamped by UpdateVolumeControlValues, which calls back into this setter once
                // with the maximum; that nested call finds the value in range. For example, with a
                // maximum of 100, setting 130 ends up stored as 100.
                if (this.m_programmedSettingValue != value)
                {
                    this.m_programmedSettingValue = value;
                    this.UpdateVolumeControlValues();
                    this.volumeControlGaugeContainer.Invalidate();
                }
            }
        }

        [Browsable(true)]
        [Category("Data Logging")]
        [DefaultValue(-1)]
        public double VCAvgSettingValue
        {
            get
            {
                return this.m_avgSettingValue;
            }
            set
            {
                // Follows the same rules as VCProgrammedSettingValue: negative values hide the
                // average pointers and values above the maximum are clamped.
                if (this.m_avgSettingValue != value)
                {
                    this.m_avgSettingValue = value;
                    this.UpdateVolumeControlValues();
                    this.volumeControlGaugeContainer.Invalidate();
                }
            }
        }

        [Browsable(true)]
        [Category("Data Logging")]
        [DefaultValue(100)]
        public double VolumeControlMaxValue
        {
            get
            {
                return this.m_volumeControlMaxValue;
            }
            set
            {
                // Rebuilds the scale labels and clamps both settings again; lowering the maximum
                // from 100 to 50 turns a setting of 75 into 50, and raising it later does not
                // bring the old value back.
                if (this.m_volumeControlMaxValue != value)
                {
                    this.m_volumeControlMaxValue = value;
                    this.UpdateVolumeControlScale();
                    this.UpdateVolumeControlValues();
                    this.volumeControlGaugeContainer.Invalidate();
                }
            }
        }

        [Browsable(true)]
        [Category("Data Logging")]
        public int VCLabelsCount
        {
            get
            {
                return this.m_labelsCount;
            }
            set
            {
                // Only counts below VolumeControlMaxValue are accepted. With a count of 1 the loop
                // in UpdateVolumeControlScale adds nothing, and the only label is "1" at the
                // maximum.
                if (this.m_labelsCount != value &&
                    value < this.VolumeControlMaxValue)
                {
                    this.m_labelsCount = value;
                    this.UpdateVolumeControlScale();
                    this.volumeControlGaugeContainer.Invalidate();
                }
            }
        }

        /// <summary>
        /// Reset through the setters, so the pointer pairs are hidden by UpdateVolumeControlValues.
        /// </summary>
        private void UpdateVCControl()
        {
            this.volumeControlGaugeContainer.Visible = this.IsVolumeControlSupported;
            if (this.IsVolumeControlSupported == false)
            {
                this.VCProgrammedSettingValue = -1;
                this.VCAvgSettingValue = -1;
            }
        }

        /// <summary>
        /// Sets the programmed-setting legend marker, the pointer and the fill to green, with a
        /// light-green gradient on the fill.
        /// </summary>
        private void UpdateVolumeControlColors()
        {
            if (this.IsVolumeControlSupported)
            {
                this.volumeControlGaugeContainer.LinearGauges[0].Pointers["programmedSettingLegendPointer"].FillColor = Color.FromArgb(255, 50, 150, 50);
                this.volumeControlGaugeContainer.LinearGauges[0].Pointers["thermometerPointerProgrammedSetting"].FillColor = Color.FromArgb(255, 50, 150, 50);
                this.volumeControlGaugeContainer.LinearGauges[0].Pointers["thermometerFillPointerProgrammedSetting"].FillColor = Color.FromArgb(255, 50, 150, 50);
                this.volumeControlGaugeContainer.LinearGauges[0].Pointers["thermometerFillPointerProgrammedSetting"].FillGradientEndColor = Color.FromArgb(255, 151, 221, 151);
            }
        }

        /// <summary>
        /// Any ProductType other than the two handled below leaves the scale with its maximum set
        /// and no labels.
        /// </summary>
        private void UpdateVolumeControlScale()
        {
            if (this.IsVolumeControlSupported)
            {
                this.volumeControlGaugeContainer.LinearGauges[0].Scales["thermometerScale"].Maximum = this.VolumeControlMaxValue;
                this.volumeControlGaugeContainer.LinearGauges[0].Scales["thermometerScale"].CustomLabels.Clear();

                switch (this.ScalesStyle)
                {
                    case ProductType.NearZero:
                        // NearZero places three text labels at 25%, 50% and 75% of the maximum
                        // (25, 50 and 75 for a maximum of 100), with none at 0 or at the top.
                        this.volumeControlGaugeContainer.LinearGauges[0].Scales["thermometerScale"].CustomLabels.Add(
                            CreateCustomLabel(this.VolumeControlMaxValue * 0.25,
                                              string.Format(CultureInfo.CurrentCulture, "{0}", UITranslator.GetString(InspireStringKeys.Label_LittleMemory))));

                        this.volumeControlGaugeContainer.LinearGauges[0].Scales["thermometerScale"].CustomLabels.Add(
                            CreateCustomLabel(this.VolumeControlMaxValue * 0.50,
                                              string.Format(CultureInfo.CurrentCulture, "{0}", UITranslator.GetString(InspireStringKeys.Label_MediumMemory))));

                        this.volumeControlGaugeContainer.LinearGauges[0].Scales["thermometerScale"].CustomLabels.Add(
                            CreateCustomLabel(this.VolumeControlMaxValue * 0.75,
                                              string.Format(CultureInfo.CurrentCulture, "{0}", UITranslator.GetString(InspireStringKeys.Label_A_LotOfMemory))));
                        break;
                    case ProductType.Numeric:
                        // N labels need N − 1 gaps; with 4 labels and a maximum of 100 the step is
                        // 33.33, giving "1"@0, "2"@33.3 and "3"@66.7.
                        double scaleStep = this.VolumeControlMaxValue / (this.VCLabelsCount - 1);
                        for (int index = 0; index < this.VCLabelsCount - 1; index++)
                        {
                            this.volumeControlGaugeContainer.LinearGauges[0].Scales["thermometerScale"].CustomLabels.Add(
                                CreateCustomLabel(scaleStep * index, string.Format(CultureInfo.CurrentCulture, "{0}", index + 1)));
                        }
                        // The last label is placed at the maximum itself rather than step × index,
                        // so the top mark lands exactly on the maximum.
                        this.volumeControlGaugeContainer.LinearGauges[0].Scales["thermometerScale"].CustomLabels.Add(
                                CreateCustomLabel(this.VolumeControlMaxValue,
                                                  string.Format(CultureInfo.CurrentCulture, "{0}", this.VCLabelsCount)));
                        break;
                }
            }
        }

        private void UpdateVolumeControlValues()
        {
            // Assigning through the setter re-enters this method once with a value in range.
            if (this.VCProgrammedSettingValue > this.VolumeControlMaxValue)
            {
                this.VCProgrammedSettingValue = this.VolumeControlMaxValue;
            }

            if (this.VCAvgSettingValue > this.VolumeControlMaxValue)
            {
                this.VCAvgSettingValue = this.VolumeControlMaxValue;
            }

            bool programmedSettingAvailable = this.VCProgrammedSettingValue >= 0;
            bool avgSettingAvailable = this.VCAvgSettingValue >= 0;

            this.volumeControlGaugeContainer.LinearGauges[0].Pointers["thermometerPointerProgrammedSetting"].Visible = programmedSettingAvailable;
            this.volumeControlGaugeContainer.LinearGauges[0].Pointers["thermometerFillPointerProgrammedSetting"].Visible = programmedSettingAvailable;
            if (programmedSettingAvailable)
            {
                this.volumeControlGaugeContainer.LinearGauges[0].Pointers["thermometerPointerProgrammedSetting"].Value = this.VCProgrammedSettingValue;
                this.volumeControlGaugeContainer.LinearGauges[0].Pointers["thermometerFillPointerProgrammedSetting"].Value = this.VCProgrammedSettingValue;
            }

            this.volumeControlGaugeContainer.LinearGauges[0].Pointers["thermometerFillPointerAvgSetting"].Visible = avgSettingAvailable;
            this.volumeControlGaugeContainer.LinearGauges[0].Pointers["thermometerPointerAvgSetting"].Visible = avgSettingAvailable;
            if (avgSettingAvailable)
            {
                this.volumeControlGaugeContainer.LinearGauges[0].Pointers["thermometerFillPointerAvgSetting"].Value = this.VCAvgSettingValue;
                this.volumeControlGaugeContainer.LinearGauges[0].Pointers["thermometerPointerAvgSetting"].Value = this.VCAvgSettingValue;
            }

            // When both settings are shown, the pair with the lower value is moved to the end of
            // the pointer collection, fill before marker, so the shorter fill comes after the
            // taller one. For example, with programmed 75 and average 90, the programmed pair is
            // re-added last.
            if (avgSettingAvailable &&
                programmedSettingAvailable)
            {
                LinearPointer newPointerFill;
                LinearPointer newPointerPointer;

                if (this.VCAvgSettingValue >= this.VCProgrammedSettingValue)
                {
                    newPointerFill = this.volumeControlGaugeContainer.LinearGauges[0].Pointers["thermometerFillPointerProgrammedSetting"];
                    newPointerPointer = this.volumeControlGaugeContainer.LinearGauges[0].Pointers["thermometerPointerProgrammedSetting"];

                    // The marker is removed before the fill, and each RemoveAt takes a fresh
                    // IndexOf, so removing the first does not leave a stale index for the second.
                    this.volumeControlGaugeContainer.LinearGauges[0].Pointers.RemoveAt(this.volumeControlGaugeContainer.LinearGauges[0].Pointers.IndexOf(newPointerPointer));
                    this.volumeControlGaugeContainer.LinearGauges[0].Pointers.RemoveAt(this.volumeControlGaugeContainer.LinearGauges[0].Pointers.IndexOf(newPointerFill));

                    this.volumeControlGaugeContainer.LinearGauges[0].Pointers.Add(newPointerFill);
                    this.volumeControlGaugeContainer.LinearGauges[0].Pointers.Add(newPointerPointer);
                }
                else
                {
                    newPointerFill = this.volumeControlGaugeContainer.LinearGauges[0].Pointers["thermometerFillPointerAvgSetting"];
                    newPointerPointer = this.volumeControlGaugeContainer.LinearGauges[0].Pointers["thermometerPointerAvgSetting"];

                    this.volumeControlGaugeContainer.LinearGauges[0].Pointers.RemoveAt(this.volumeControlGaugeContainer.LinearGauges[0].Pointers.IndexOf(newPointerPointer));
                    this.volumeControlGaugeContainer.LinearGauges[0].Pointers.RemoveAt(this.volumeControlGaugeContainer.LinearGauges[0].Pointers.IndexOf(newPointerFill));

                    this.volumeControlGaugeContainer.LinearGauges[0].Pointers.Add(newPointerFill);
                    this.volumeControlGaugeContainer.LinearGauges[0].Pointers.Add(newPointerPointer);
                }
            }
        }

        /// <summary>
        /// Every scale label gets the same font, offset and trapezoid tick mark; only the value and
        /// text differ.
        /// </summary>
        private CustomLabel CreateCustomLabel(double value, string text)
        {
            CustomLabel customLabel = new CustomLabel();
            customLabel.DistanceFromScale = 1.5F;
            customLabel.Font = new Font("Microsoft Sans Serif", 10F);
            customLabel.FontUnit = FontUnit.Default;
            customLabel.TickMarkStyle.DistanceFromScale = -1F;
            customLabel.TickMarkStyle.Length = 4.5F;
            customLabel.TickMarkStyle.Shape = MarkerStyle.Trapezoid;
            customLabel.TickMarkStyle.Width = 2.5F;
            customLabel.Text = text;
            customLabel.Value = value;

            return customLabel;
        }

        /// <summary>
        /// Each slice's tooltip formats its current Y value with its own format string, for soft,
        /// average or loud; indexes 0 to 2 rely on the three points the designer creates.
        /// </summary>
        protected override void UpdateTooltips()
        {
            if (this._pieChartEnabled)
            {
                this.chartPie.Series[0].Points[0].ToolTip = TooltipsEnabled ? string.Format(CultureInfo.CurrentCulture, _softToolTipFormat, this.chartPie.Series[0].Points[0].GetValueY(0)) : string.Empty;
                this.chartPie.Series[0].Points[1].ToolTip = TooltipsEnabled ? string.Format(CultureInfo.CurrentCulture, _avgToolTipFormat, this.chartPie.Series[0].Points[1].GetValueY(0)) : string.Empty;
                this.chartPie.Series[0].Points[2].ToolTip = TooltipsEnabled ? string.Format(CultureInfo.CurrentCulture, _loudToolTipFormat, this.chartPie.Series[0].Points[2].GetValueY(0)) : string.Empty;
            }
            else
            {
                this.chartPie.Series[0].Points[0].ToolTip = string.Empty;
                this.chartPie.Series[0].Points[1].ToolTip = string.Empty;
                this.chartPie.Series[0].Points[2].ToolTip = string.Empty;
            }
        }

        #endregion

        #region Data Customization Properties

        [Browsable(true)]
        [Category("Data Logging")]
        public int MemoriesCount
        {
            get
            {
                return this.m_memoriesCount;
            }
            set
            {
                // Values other than 1, 2 or 4 are ignored without error; an accepted change
                // rebuilds the bar points, which discards earlier values.
                if (value == 1 ||
                    value == 2 ||
                    value == 4)
                {
                    if (this.m_memoriesCount != value)
                    {
                        this.m_memoriesCount = value;
                        this.ReCreateDataPoints(this.chartTimeInMemory);
                        this.chartTimeInMemory.Invalidate();
                    }
                }
            }
        }

        [Browsable(true)]
        [Category("Data Logging")]
        public string HeaderLabelText
        {
            get
            {
                return this.labelCircuitType.Text;
            }
            set
            {
                this.labelCircuitType.Text = value;
            }
        }

        /// <summary>
        /// UpdateSideSensitiveControls overwrites this colour with the side colour whenever the
        /// side changes.
        /// </summary>
        [Browsable(true)]
        [Category("Data Logging")]
        public Color HeaderLabelColor
        {
            get
            {
                return this.labelCircuitType.ForeColor;
            }
            set
            {
                this.labelCircuitType.ForeColor = value;
            }
        }

        #endregion

    }
}
