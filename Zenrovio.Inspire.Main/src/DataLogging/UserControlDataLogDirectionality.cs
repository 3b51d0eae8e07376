// The data-log directionality statistics of one side, shown by DataLoggingDirectionalityFormDirector like the other
// data-log controls beside it.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.DataLogging
{
    /// <summary>
    /// Header, current setting, average input level, the input-level pie (soft, average, loud) and, where the
    /// instrument logs directionality, the directionality chart (the other setting's share, then the current
    /// setting's) with its description.
    /// </summary>
    public sealed class UserControlDataLogDirectionality : UserControlDataLogBase, IUserControlDataLogLabelsManagement
    {
        /// <summary>
        /// The header label: HeaderLabelText and HeaderLabelColor read and write it, and hovering
        /// over it goes to the base handlers hooked in the constructor.
        /// </summary>
        private readonly AntiAliasLabel labelCircuitType = new AntiAliasLabel();
        private readonly AntiAliasLabel labelCurrentSetting = new AntiAliasLabel();
        private readonly AntiAliasLabel labelCurrentSettingValue = new AntiAliasLabel();
        private readonly AntiAliasLabel labelAverageInputLevel = new AntiAliasLabel();
        private readonly AntiAliasLabel labelAverageInputLevelValue = new AntiAliasLabel();
        private readonly AntiAliasLabel labelDirectionalityDescription = new AntiAliasLabel();
        /// <summary>
        /// The pie has three points (soft, average, loud) and the directionality chart two.
        /// CreateChart starts each with its first point at 100 and the rest at 0, so both show a
        /// full grey circle until data arrives.
        /// </summary>
        private readonly Chart chartPie = CreateChart(3);
        private readonly Chart chartDirectionality = CreateChart(2);
        /// <summary>
        /// True only after UpdatePieGraphData received values. It gates the pie's labels, tooltips
        /// and mouse handlers.
        /// </summary>
        private bool _pieChartEnabled;
        private bool _directionalitySupported = true;

        public UserControlDataLogDirectionality()
        {
            SuspendLayout();
            DoubleBufferedTableLayoutPanel layout = new DoubleBufferedTableLayoutPanel();
            layout.Dock = DockStyle.Fill;
            layout.ColumnCount = 2;
            // Five rows: header, current setting, average input level, the two charts side by
            // side, then the description.
            layout.RowCount = 5;
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            // The three text rows size to their labels, the chart row takes all remaining height,
            // and the description row sizes to its text.
            for (int row = 0; row < 3; row++)
            {
                layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            }
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            foreach (Label label in new Label[] { labelCircuitType, labelCurrentSetting, labelCurrentSettingValue, labelAverageInputLevel, labelAverageInputLevelValue, labelDirectionalityDescription })
            {
                label.AutoSize = true;
                label.BackColor = Color.Transparent;
            }
            layout.Controls.Add(labelCircuitType, 0, 0);
            layout.SetColumnSpan(labelCircuitType, 2);
            layout.Controls.Add(labelCurrentSetting, 0, 1);
            layout.Controls.Add(labelCurrentSettingValue, 1, 1);
            layout.Controls.Add(labelAverageInputLevel, 0, 2);
            layout.Controls.Add(labelAverageInputLevelValue, 1, 2);
            chartPie.Dock = DockStyle.Fill;
            chartDirectionality.Dock = DockStyle.Fill;
            layout.Controls.Add(chartPie, 0, 3);
            layout.Controls.Add(chartDirectionality, 1, 3);
            layout.Controls.Add(labelDirectionalityDescription, 0, 4);
            layout.SetColumnSpan(labelDirectionalityDescription, 2);
            Controls.Add(layout);
            // Layout resumes without forcing an immediate layout pass.
            ResumeLayout(false);

            labelCircuitType.MouseHover += label_MouseHover;
            labelCircuitType.MouseLeave += label_MouseLeave;
            chartPie.SizeChanged += DundasPieChart_SizeChanged;
            // Called last, because it fills the texts of labels that must already exist.
            PostInitializeComponent();
        }

        protected override void PostInitializeComponent()
        {
            base.PostInitializeComponent();
            labelAverageInputLevel.Text = _averageInputLevel;
            labelCurrentSetting.Text = _currentSetting;
        }

        protected override void UpdateSideSensitiveControls()
        {
            base.UpdateSideSensitiveControls();
            // The header colour follows the side and is set after the base has updated its own
            // side-dependent controls.
            HeaderLabelColor = GetColorBySide(Side);
        }

        /// <summary>
        /// Removes the handlers that the constructor and UpdatePieGraphData attach. Removing a
        /// handler that was never attached does nothing, so this is correct whether or not the pie
        /// ever had data.
        /// </summary>
        protected override void UnHookAllListeners()
        {
            labelCircuitType.MouseHover -= label_MouseHover;
            labelCircuitType.MouseLeave -= label_MouseLeave;
            chartPie.SizeChanged -= DundasPieChart_SizeChanged;
            chartPie.MouseMove -= DundasPieChart_MouseMove;
            chartPie.MouseLeave -= DundasPieChart_MouseLeave;
        }

        /// <summary>Hides the directionality chart and description where the instrument logs no directionality.</summary>
        public bool DirectionalitySupported
        {
            get { return _directionalitySupported; }
            set
            {
                _directionalitySupported = value;
                // The columns are fixed at 50 percent, so hiding the chart leaves its half empty
                // instead of widening the pie.
                chartDirectionality.Visible = value;
                labelDirectionalityDescription.Visible = value;
            }
        }

        public void UpdateCurrentSettingValue(string value)
        {
            // Only string.Empty hides the caption and value. A null value is not equal to
            // string.Empty, so it keeps both visible with no text.
            labelCurrentSetting.Visible = value != string.Empty;
            labelCurrentSettingValue.Visible = value != string.Empty;
            labelCurrentSettingValue.Text = value;
        }

        public void UpdateAverageInputLevelValue(int value)
        {
            // For example, 65 gives "65 " followed by the base class's unit text.
            labelAverageInputLevelValue.Text = string.Format(CultureInfo.CurrentCulture, "{0} {1}", value, _decibelsSoundPressureLevel);
        }

        public void UpdateDirectionalityChartDescription(string value)
        {
            labelDirectionalityDescription.Text = value;
        }

        /// <summary>The soft, average and loud shares in percent; null (nothing logged) shows one grey slice.</summary>
        public void UpdatePieGraphData(double[] values)
        {
            // Detaching first means repeated calls never attach the mouse handlers twice; they are
            // attached again only when there is data.
            chartPie.MouseMove -= DundasPieChart_MouseMove;
            chartPie.MouseLeave -= DundasPieChart_MouseLeave;
            _pieChartEnabled = values != null;
            if (_pieChartEnabled)
            {
                chartPie.MouseMove += DundasPieChart_MouseMove;
                chartPie.MouseLeave += DundasPieChart_MouseLeave;
                // Restores the first slice's gradient end colour, which ShowEmpty may have set to
                // silver.
                chartPie.Series[0].Points[0].BackGradientEndColor = Color.FromArgb(150, 150, 255);
                // Values past the third are ignored. A shorter array leaves the later points
                // unchanged: {20, 50} keeps the loud point at its previous value, which is 0 after
                // ShowEmpty.
                for (int i = 0; i < values.Length && i < 3; i++)
                {
                    chartPie.Series[0].Points[i].SetValueY(0, values[i]);
                }
                UpdatePieChartDataPointsLabels(chartPie);
            }
            else
            {
                ShowEmpty(chartPie);
            }
            // Tooltips are rebuilt after the enabled flag changes, so an empty pie ends up with
            // blank tooltips.
            UpdateTooltips();
            chartPie.Invalidate();
        }

        /// <summary>The other setting's and the current setting's share in percent; null (nothing logged) shows one grey slice.</summary>
        public void UpdateDirectionalityChartData(double[] values)
        {
            // Unlike the pie, this chart gets no mouse handlers and no tooltips.
            if (values != null)
            {
                chartDirectionality.Series[0].Points[0].BackGradientEndColor = Color.Silver;
                chartDirectionality.Series[0].Points[1].Color = Color.FromArgb(255, 255, 100, 0);
                // Only the first two values are used, and each gets a value label.
                for (int i = 0; i < values.Length && i < 2; i++)
                {
                    chartDirectionality.Series[0].Points[i].SetValueY(0, values[i]);
                    chartDirectionality.Series[0].Points[i].ShowLabelAsValue = true;
                }
            }
            else
            {
                ShowEmpty(chartDirectionality);
            }
            chartDirectionality.Invalidate();
        }

        protected override void UpdatePieChartDataPointsLabels(Chart chart)
        {
            // Base labelling runs only for the pie with data. The directionality chart and an
            // empty pie keep the labels that ShowEmpty cleared.
            if (chart == chartPie && _pieChartEnabled)
            {
                base.UpdatePieChartDataPointsLabels(chart);
            }
        }

        protected override void UpdateTooltips()
        {
            // The formats are indexed like the points (soft, average, loud), and each takes its
            // point's Y value as {0}.
            string[] formats = { _softToolTipFormat, _avgToolTipFormat, _loudToolTipFormat };
            for (int i = 0; i < 3; i++)
            {
                DataPoint point = chartPie.Series[0].Points[i];
                // A tooltip is blank when the pie is empty or TooltipsEnabled is false.
                point.ToolTip = _pieChartEnabled && TooltipsEnabled ? string.Format(CultureInfo.CurrentCulture, formats[i], point.GetValueY(0)) : string.Empty;
            }
        }

        public string HeaderLabelText
        {
            get { return labelCircuitType.Text; }
            set { labelCircuitType.Text = value; }
        }

        public Color HeaderLabelColor
        {
            get { return labelCircuitType.ForeColor; }
            set { labelCircuitType.ForeColor = value; }
        }

        private static Chart CreateChart(int points)
        {
            Chart chart = new Chart();
            chart.BackColor = Color.Transparent;
            chart.MinimumSize = new Size(90, 90);
            chart.ChartAreas.Add(new ChartArea());
            Series series = new Series();
            series.ChartType = "Pie";
            for (int i = 0; i < points; i++)
            {
                // Points get X values 1 to points; only the first starts at 100, so it fills the
                // whole circle.
                series.Points.Add(new DataPoint(i + 1, i == 0 ? 100 : 0));
            }
            series.Points[0].Color = Color.Silver;
            chart.Series.Add(series);
            return chart;
        }

        /// <summary>Nothing logged: one full grey slice, no labels.</summary>
        private static void ShowEmpty(Chart chart)
        {
            foreach (DataPoint point in chart.Series[0].Points)
            {
                // YValues are written directly and the labels cleared, so nothing stays from the
                // last data.
                point.YValues[0] = 0;
                point.LabelFormat = string.Empty;
                point.ShowLabelAsValue = false;
            }
            chart.Series[0].Points[0].BackGradientEndColor = Color.Silver;
            // The first point at 100 and the rest at 0 give one full slice. For example, a
            // directionality chart that showed 30 and 70 becomes 100 and 0.
            chart.Series[0].Points[0].YValues[0] = 100;
        }
    }
}
