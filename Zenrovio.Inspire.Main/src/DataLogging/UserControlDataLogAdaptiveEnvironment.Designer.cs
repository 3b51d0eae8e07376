using System;
using System.Drawing;
using System.Windows.Forms;
using Global = Zenrovio.Inspire.Framework;

namespace Zenrovio.Inspire.Main.DataLogging
{
    public sealed class UserControlDataLogAdaptiveEnvironment : UserControlDataLogBase, IUserControlDataLogLabelsManagement
    {
        private bool _environmentsChartInitialized;
        private bool _pieChartMouseHandlersHooked;
        private bool _supportsEnvironmentalFeatures;
        private CombinedEnvironmentsForOtherSounds _combinedEnvironmentsForOtherSounds;
        /// <summary>
        /// List of environment names to map the environment keypairs to localized/branded language
        /// </summary>
        private Zenrovio.Framework.Collections.ArrayDictionary m_environmentNames;
        
        #region Dundas Chart
        private Shared.Controls.Widgets.AntiAliasLabel labelCircuitType;
        private Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanelMain;
        private Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanelTop;
        private Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanelMainInfo;
        private Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanelInfo;
        private Shared.Controls.Widgets.AntiAliasLabel labelCurrentSettingValue;
        private Shared.Controls.Widgets.AntiAliasLabel labelCurrentSetting;
        private Shared.Controls.Widgets.AntiAliasLabel labelAverageInputLevel;        
        private Shared.Controls.Widgets.AntiAliasLabel labelAverageInputLevelValue;
        private Shared.Controls.Widgets.AntiAliasLabel labelAverageDailyUsage;
        private Shared.Controls.Widgets.AntiAliasLabel labelAverageDailyUsageValue;
        private Shared.Controls.Widgets.AntiAliasLabel labelEnvironmentPercentage;
        private Dundas.Charting.WinControl.Chart chartEnvironments;
        private Shared.Controls.Widgets.DoubleBufferedPanel panelDoubleBuffered1;
        #endregion

        #region Channel Data

        private int _channelsCount = 8;
        #endregion

        private string _controlName = string.Empty;

        #region Constructors
        public UserControlDataLogAdaptiveEnvironment()
        {
            InitializeComponent();
            SizeChanged += UserControlDataLogAdaptiveEnvironment_SizeChanged;
        }
        public UserControlDataLogAdaptiveEnvironment(string controlName, bool supportsEnvironmentalFeatures, CombinedEnvironmentsForOtherSounds combinedEnvironmentsForOtherSounds, int numberOfChannels, Zenrovio.Framework.Collections.ArrayDictionary environmentNames)
            : this()
        {
            _supportsEnvironmentalFeatures = supportsEnvironmentalFeatures;
            _combinedEnvironmentsForOtherSounds = combinedEnvironmentsForOtherSounds;

            _controlName = controlName;

            m_environmentNames = environmentNames;

            if (environmentNames == null)
            {
                m_environmentNames = new Zenrovio.Framework.Collections.ArrayDictionary(typeof(Zenrovio.Hia.Audiology.Instrument.EnvironmentType));
            }
            
            _channelsCount = numberOfChannels > 0 ? numberOfChannels : 8;

            PostInitializeComponent();

            //Wire up tooltip events
            labelCircuitType.MouseHover += label_MouseHover;
            labelCircuitType.MouseLeave += label_MouseLeave;
            chartEnvironments.SizeChanged += DundasPieChart_SizeChanged;
        }
        #endregion

        #region Methods
        protected override void PostInitializeComponent()
        {

            base.PostInitializeComponent();

            SuspendLayout();

            CreateChannelsControl();

            Name = _controlName;
            labelAverageDailyUsage.Text = _averageDailyUsage;
            labelAverageInputLevel.Text = _averageInputLevel;
            labelCurrentSetting.Text = _currentSetting;
          
            ResumeLayout(false);
        }

        public void UpdateAverageDailyUsageValue(Zenrovio.Hia.Audiology.Instrument.IDataLogV1 dataLog)
        {
            this.labelAverageDailyUsageValue.Text = dataLog.AverageDailyUsageInHoursPerDayFormattedString;
        }

        public void UpdateAverageInputLevelValue(int value)
        {
            this.labelAverageInputLevelValue.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}", value, _decibelsSoundPressureLevel);

        }

        public void UpdateCurrentSettingValue(string value)
        {
            labelCurrentSettingValue.Visible = value != string.Empty;
            labelCurrentSetting.Visible = value != string.Empty;
            labelCurrentSettingValue.Text = value;
        }

        public void UpdateEnvironmentPercentageString(string value, bool validFlag)
        {
            labelEnvironmentPercentage.Visible = validFlag;

            if (validFlag)
            {
                labelEnvironmentPercentage.Text = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="envType"></param>
        private void SetDataPointToolTip(Zenrovio.Hia.Audiology.Instrument.EnvironmentType envType)
        {
            chartEnvironments.Series[0].Points[(int)envType].ToolTip = 
                TooltipsEnabled ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}: {1}%", m_environmentNames[envType], chartEnvironments.Series[0].Points[(int)envType].GetValueY(0)) 
                                : string.Empty;
        }

        protected override void UpdateTooltips()
        {
            if (TooltipsEnabled)
            {
                foreach (Zenrovio.Hia.Audiology.Instrument.EnvironmentType environmentType in m_environmentNames.Keys)
                {
                    SetDataPointToolTip(environmentType);
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="array"></param>
        public void UpdateEnvironmentData(int[] array)
        {
            if (array != null)
            {
                _environmentsChartInitialized = true;
                ManageChartMouseEvents(true);
                for (int i = 0; i < (array.Length < chartEnvironments.Series[0].Points.Count ? array.Length : chartEnvironments.Series[0].Points.Count); i++)
                {
                    chartEnvironments.Series[0].Points[i].SetValueY(array[i]);
                }

                int index = chartEnvironments.Series[0].Points.Count - 1;

                chartEnvironments.Series[0].Points[index].SetValueY(0);
                UpdateTooltips();
                UpdatePieChartDataPointsLabels(chartEnvironments);
            }
            else
            {
                _environmentsChartInitialized = false;

                foreach (Dundas.Charting.WinControl.DataPoint point in chartEnvironments.Series[0].Points)
                {
                    point.BackGradientEndColor = _nonSelectedEnvironmentColor;
                    point.YValues[0] = 0;
                    point.ToolTip = string.Empty;
                    point.LabelFormat = "";
                    point.ShowLabelAsValue = false;
                }

                int index = chartEnvironments.Series[0].Points.Count - 1;
                chartEnvironments.Series[0].Points[index].SetValueY(100);

                ManageChartMouseEvents(false);
            }
        }

        private void ManageChartMouseEvents(bool hookHandlers)
        {
            if (hookHandlers)
            {
                if (!_pieChartMouseHandlersHooked)
                {
                    chartEnvironments.MouseMove += DundasPieChart_MouseMove;
                    chartEnvironments.MouseLeave += DundasPieChart_MouseLeave;
                    _pieChartMouseHandlersHooked = true;
                }
            }
            else
            {
                chartEnvironments.MouseMove -= DundasPieChart_MouseMove;
                chartEnvironments.MouseLeave -= DundasPieChart_MouseLeave;
                _pieChartMouseHandlersHooked = false;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="envType"></param>
        public void SetSelectedEnvironment(Zenrovio.Hia.Audiology.Instrument.EnvironmentType envType)
        {
            foreach (Dundas.Charting.WinControl.DataPoint point in chartEnvironments.Series[0].Points)
            {
                point.BackGradientEndColor = _nonSelectedEnvironmentColor;
            }
            if ((envType == Zenrovio.Hia.Audiology.Instrument.EnvironmentType.Speech) && !this._supportsEnvironmentalFeatures)
            {
                bool allCombined = (this._combinedEnvironmentsForOtherSounds & CombinedEnvironmentsForOtherSounds.All) == CombinedEnvironmentsForOtherSounds.All;
                if (allCombined || ((this._combinedEnvironmentsForOtherSounds & CombinedEnvironmentsForOtherSounds.Wind) == CombinedEnvironmentsForOtherSounds.Wind))
                {
                    this.chartEnvironments.Series[0].Points[6].BackGradientEndColor = _selectedEnvironmentColor;
                }
                if (allCombined || ((this._combinedEnvironmentsForOtherSounds & CombinedEnvironmentsForOtherSounds.NoiseManagement) == CombinedEnvironmentsForOtherSounds.NoiseManagement))
                {
                    this.chartEnvironments.Series[0].Points[2].BackGradientEndColor = _selectedEnvironmentColor;
                }
                if (allCombined || ((this._combinedEnvironmentsForOtherSounds & CombinedEnvironmentsForOtherSounds.Machine) == CombinedEnvironmentsForOtherSounds.Machine))
                {
                    this.chartEnvironments.Series[0].Points[1].BackGradientEndColor = _selectedEnvironmentColor;
                }
                if (allCombined || ((this._combinedEnvironmentsForOtherSounds & CombinedEnvironmentsForOtherSounds.NoiseOnly) == CombinedEnvironmentsForOtherSounds.NoiseOnly))
                {
                    this.chartEnvironments.Series[0].Points[0].BackGradientEndColor = _selectedEnvironmentColor;
                }
            }
            else
            {
                chartEnvironments.Series[0].Points[(int)envType].BackGradientEndColor = _selectedEnvironmentColor;
            }
        }

        protected override void UpdatePieChartDataPointsLabels(Dundas.Charting.WinControl.Chart chart)
        {
            if (chart.Series.Count > 0 && _environmentsChartInitialized)
            {
                base.UpdatePieChartDataPointsLabels(chart);
            }
        }

        #endregion
        protected override void UnHookAllListeners()
        {
            labelCircuitType.MouseHover -= label_MouseHover;
            labelCircuitType.MouseLeave -= label_MouseLeave;
            chartEnvironments.MouseMove -= DundasPieChart_MouseMove;
            chartEnvironments.MouseLeave -= DundasPieChart_MouseLeave;
            chartEnvironments.SizeChanged -= DundasPieChart_SizeChanged;
            SizeChanged -= UserControlDataLogAdaptiveEnvironment_SizeChanged;
        }

        #region Eventhandlers
        void UserControlDataLogAdaptiveEnvironment_SizeChanged(object sender, EventArgs e)
        {
            if (sender != null && sender is UserControl)
            {
                //control resized 
                int heightSteps = (int)((this.Size.Height - this.MinimumSize.Height) / 20);
                int widthSteps = (int)((this.Size.Width - this.MinimumSize.Width) / 40);
                int change = (heightSteps < widthSteps ? heightSteps : widthSteps);

                labelEnvironmentPercentage.Font = new System.Drawing.Font(labelEnvironmentPercentage.Font.FontFamily, 11 + (float)change, labelEnvironmentPercentage.Font.Style);
            }
        }
        #region Channels

        public void UpadateChannelsControl(Shared.Controls.Widgets.Thermometer[] thermometers, bool environmentSupported)
        {
            panelDoubleBuffered1.Visible = environmentSupported;
            if (environmentSupported)
            {
                using (new Shared.Controls.Widgets.LayoutSentry(panelDoubleBuffered1, true))
                {
                    panelDoubleBuffered1.Controls.Clear();

                    CreateChannelsControl();

                    panelDoubleBuffered1.Controls.AddRange(thermometers);
                }
            }
        }

        private void CreateChannelsControl()
        {
            panelDoubleBuffered1.SuspendLayout();

            Font topLableFont = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Bold);
            Font bottomLableFont = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Regular);

            //Top
            Shared.Controls.Widgets.AntiAliasLabel labelAverageAmountOfGainReduction = new Shared.Controls.Widgets.AntiAliasLabel
            {
                Text = Global.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.TABCONTROLSIGLIST_127_Environment_DataLogging_AverageAmountOfGainReduction),
                Name = "labelAverageAmountOfGainReduction",
                Font = topLableFont,
                ForeColor = Global.GlobalResources.ColorTheme.GetColor(Global.GlobalResources.ThemeColor.DataLogLabelTextColor),
                BackColor = System.Drawing.Color.Transparent,
                Top = 0,
                Left = 15,
                AutoSize = true,
                Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left))
            };
            panelDoubleBuffered1.Controls.Add(labelAverageAmountOfGainReduction);

            //Right Column Text
            Shared.Controls.Widgets.AntiAliasLabel labelMin = new Shared.Controls.Widgets.AntiAliasLabel
            {
                Text = Global.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.Min_7014_DataLogging_Channel_Right_Column),
                Name = "labelMin",
                Font = bottomLableFont,
                ForeColor = Global.GlobalResources.ColorTheme.GetColor(Global.GlobalResources.ThemeColor.DataLogLabelTextColor),
                BackColor = System.Drawing.Color.Transparent,
                Bounds = new System.Drawing.Rectangle(15, 25, 80, 20),
                TextAlign = System.Drawing.ContentAlignment.MiddleRight,
                Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left))
            };
            panelDoubleBuffered1.Controls.Add(labelMin);

            Shared.Controls.Widgets.AntiAliasLabel labelMax = new Shared.Controls.Widgets.AntiAliasLabel
            {
                Text = Global.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.Max_7182_DataLogging_Channel_Right_Column),
                Name = "labelMax",
                Font = bottomLableFont,
                ForeColor = Global.GlobalResources.ColorTheme.GetColor(Global.GlobalResources.ThemeColor.DataLogLabelTextColor),
                BackColor = System.Drawing.Color.Transparent,
                Bounds = new System.Drawing.Rectangle(15, 65, 80, 20),
                TextAlign = System.Drawing.ContentAlignment.MiddleRight,
                Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left))
            };
            panelDoubleBuffered1.Controls.Add(labelMax);

            Shared.Controls.Widgets.AntiAliasLabel labelChannel = new Shared.Controls.Widgets.AntiAliasLabel
            {
                Text = Global.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.Channel_2003_DataLogging_Channel_Right_Column),
                Name = "labelChannel",
                Font = bottomLableFont,
                ForeColor = Global.GlobalResources.ColorTheme.GetColor(Global.GlobalResources.ThemeColor.DataLogLabelTextColor),
                BackColor = System.Drawing.Color.Transparent,
                Bounds = new System.Drawing.Rectangle(15, 90, 80, 20),
                TextAlign = System.Drawing.ContentAlignment.MiddleRight,
                Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left))
            };
            panelDoubleBuffered1.Controls.Add(labelChannel);

            //Numbers
            const int channelSize = 20;
            for (int i = 0; i < _channelsCount; i++)
            {
                int left = 100 + (i * channelSize);
                Shared.Controls.Widgets.AntiAliasLabel label = new Shared.Controls.Widgets.AntiAliasLabel
                {
                    Text = (i + 1).ToString(System.Globalization.CultureInfo.CurrentCulture),
                    Name = "labelChannel",
                    Font = bottomLableFont,
                    ForeColor = Global.GlobalResources.ColorTheme.GetColor(Global.GlobalResources.ThemeColor.DataLogLabelTextColor),
                    BackColor = System.Drawing.Color.Transparent,
                    Bounds = new System.Drawing.Rectangle(left, 90, 16, 20),
                    TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                    Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left))
                };
                panelDoubleBuffered1.Controls.Add(label);
            }

            panelDoubleBuffered1.ResumeLayout(false);
            panelDoubleBuffered1.PerformLayout();
        }
        #endregion
        #endregion
        #region Properties
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Data Logging")]
        public string HeaderLabelText
        {
            get { return labelCircuitType.Text; }
            set { labelCircuitType.Text = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Data Logging")]
        public System.Drawing.Color HeaderLabelColor
        {
            get { return labelCircuitType.ForeColor; }
            set { labelCircuitType.ForeColor = value; }
        }
        #endregion

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Dundas.Charting.WinControl.ChartArea chartArea1 = new Dundas.Charting.WinControl.ChartArea();
            Dundas.Charting.WinControl.Legend legend1 = new Dundas.Charting.WinControl.Legend();
            Dundas.Charting.WinControl.Series series1 = new Dundas.Charting.WinControl.Series();
            Dundas.Charting.WinControl.DataPoint dataPoint1 = new Dundas.Charting.WinControl.DataPoint(1D, 0D);
            Dundas.Charting.WinControl.DataPoint dataPoint2 = new Dundas.Charting.WinControl.DataPoint(2D, 0D);
            Dundas.Charting.WinControl.DataPoint dataPoint3 = new Dundas.Charting.WinControl.DataPoint(3D, 0D);
            Dundas.Charting.WinControl.DataPoint dataPoint4 = new Dundas.Charting.WinControl.DataPoint(4D, 0D);
            Dundas.Charting.WinControl.DataPoint dataPoint5 = new Dundas.Charting.WinControl.DataPoint(5D, 0D);
            Dundas.Charting.WinControl.DataPoint dataPoint6 = new Dundas.Charting.WinControl.DataPoint(6D, 0D);
            Dundas.Charting.WinControl.DataPoint dataPoint7 = new Dundas.Charting.WinControl.DataPoint(7D, 0D);
            Dundas.Charting.WinControl.DataPoint dataPoint8 = new Dundas.Charting.WinControl.DataPoint(8D, 100D);
            this.doubleBufferedTableLayoutPanelMain = new Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.doubleBufferedTableLayoutPanelTop = new Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.chartEnvironments = new Dundas.Charting.WinControl.Chart();
            this.doubleBufferedTableLayoutPanelMainInfo = new Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.labelCircuitType = new Shared.Controls.Widgets.AntiAliasLabel();
            this.doubleBufferedTableLayoutPanelInfo = new Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.labelAverageDailyUsageValue = new Shared.Controls.Widgets.AntiAliasLabel();
            this.labelAverageDailyUsage = new Shared.Controls.Widgets.AntiAliasLabel();
            this.labelCurrentSettingValue = new Shared.Controls.Widgets.AntiAliasLabel();
            this.labelCurrentSetting = new Shared.Controls.Widgets.AntiAliasLabel();
            this.labelAverageInputLevel = new Shared.Controls.Widgets.AntiAliasLabel();
            this.labelAverageInputLevelValue = new Shared.Controls.Widgets.AntiAliasLabel();
            this.labelEnvironmentPercentage = new Shared.Controls.Widgets.AntiAliasLabel();
            this.panelDoubleBuffered1 = new Shared.Controls.Widgets.DoubleBufferedPanel();
            this.doubleBufferedTableLayoutPanelMain.SuspendLayout();
            this.doubleBufferedTableLayoutPanelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartEnvironments)).BeginInit();
            this.doubleBufferedTableLayoutPanelMainInfo.SuspendLayout();
            this.doubleBufferedTableLayoutPanelInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // doubleBufferedTableLayoutPanelMain
            // 
            this.doubleBufferedTableLayoutPanelMain.ColumnCount = 1;
            this.doubleBufferedTableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelMain.Controls.Add(this.doubleBufferedTableLayoutPanelTop, 0, 0);
            this.doubleBufferedTableLayoutPanelMain.Controls.Add(this.labelEnvironmentPercentage, 0, 1);
            this.doubleBufferedTableLayoutPanelMain.Controls.Add(this.panelDoubleBuffered1, 0, 2);
            this.doubleBufferedTableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.doubleBufferedTableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
            this.doubleBufferedTableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
            this.doubleBufferedTableLayoutPanelMain.Name = "doubleBufferedTableLayoutPanelMain";
            this.doubleBufferedTableLayoutPanelMain.RowCount = 3;
            this.doubleBufferedTableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 45F));
            this.doubleBufferedTableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 8F));
            this.doubleBufferedTableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 47F));
            this.doubleBufferedTableLayoutPanelMain.Size = new System.Drawing.Size(400, 400);
            this.doubleBufferedTableLayoutPanelMain.TabIndex = 0;
            // 
            // doubleBufferedTableLayoutPanelTop
            // 
            this.doubleBufferedTableLayoutPanelTop.ColumnCount = 2;
            this.doubleBufferedTableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 240F));
            this.doubleBufferedTableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelTop.Controls.Add(this.chartEnvironments, 0, 0);
            this.doubleBufferedTableLayoutPanelTop.Controls.Add(this.doubleBufferedTableLayoutPanelMainInfo, 0, 0);
            this.doubleBufferedTableLayoutPanelTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.doubleBufferedTableLayoutPanelTop.Location = new System.Drawing.Point(0, 0);
            this.doubleBufferedTableLayoutPanelTop.Margin = new System.Windows.Forms.Padding(0);
            this.doubleBufferedTableLayoutPanelTop.Name = "doubleBufferedTableLayoutPanelTop";
            this.doubleBufferedTableLayoutPanelTop.RowCount = 1;
            this.doubleBufferedTableLayoutPanelTop.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelTop.Size = new System.Drawing.Size(400, 180);
            this.doubleBufferedTableLayoutPanelTop.TabIndex = 0;
            // 
            // chartEnvironments
            // 
            this.chartEnvironments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chartEnvironments.BackColor = System.Drawing.Color.Transparent;
            chartArea1.AlignOrientation = Dundas.Charting.WinControl.AreaAlignOrientation.All;
            chartArea1.AxisX.LabelsAutoFit = false;
            chartArea1.AxisY.LabelsAutoFit = false;
            chartArea1.BackColor = System.Drawing.Color.Transparent;
            chartArea1.BorderColor = System.Drawing.Color.Transparent;
            chartArea1.InnerPlotPosition.Auto = false;
            chartArea1.InnerPlotPosition.Height = 84F;
            chartArea1.InnerPlotPosition.Width = 84F;
            chartArea1.InnerPlotPosition.X = 6F;
            chartArea1.InnerPlotPosition.Y = 6F;
            chartArea1.Name = "Default";
            chartArea1.Position.Auto = false;
            chartArea1.Position.Height = 100F;
            chartArea1.Position.Width = 100F;
            this.chartEnvironments.ChartAreas.Add(chartArea1);
            legend1.Enabled = false;
            legend1.Name = "Default";
            this.chartEnvironments.Legends.Add(legend1);
            this.chartEnvironments.Location = new System.Drawing.Point(240, 0);
            this.chartEnvironments.Margin = new System.Windows.Forms.Padding(0);
            this.chartEnvironments.MinimumSize = new System.Drawing.Size(90, 90);
            this.chartEnvironments.Name = "chartEnvironments";
            this.chartEnvironments.Palette = Dundas.Charting.WinControl.ChartColorPalette.None;
            series1.BorderColor = System.Drawing.Color.DarkGray;
            series1.ChartType = "Pie";
            series1.CustomAttributes = "LabelStyle=Inside";
            series1.Font = new System.Drawing.Font("Arial", 8F);
            series1.LabelBorderWidth = 0;
            series1.LabelFormat = "P0";
            series1.Name = "Default";
            dataPoint1.BackGradientEndColor = System.Drawing.Color.Silver;
            dataPoint1.BackGradientType = Dundas.Charting.WinControl.GradientType.Center;
            dataPoint1.Color = System.Drawing.Color.White;
            dataPoint1.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Bold);
            dataPoint2.BackGradientEndColor = System.Drawing.Color.Silver;
            dataPoint2.BackGradientType = Dundas.Charting.WinControl.GradientType.Center;
            dataPoint2.Color = System.Drawing.Color.White;
            dataPoint2.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Bold);
            dataPoint3.BackGradientEndColor = System.Drawing.Color.Silver;
            dataPoint3.BackGradientType = Dundas.Charting.WinControl.GradientType.Center;
            dataPoint3.Color = System.Drawing.Color.White;
            dataPoint3.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Bold);
            dataPoint4.BackGradientEndColor = System.Drawing.Color.Silver;
            dataPoint4.BackGradientType = Dundas.Charting.WinControl.GradientType.Center;
            dataPoint4.Color = System.Drawing.Color.White;
            dataPoint4.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Bold);
            dataPoint5.BackGradientEndColor = System.Drawing.Color.Silver;
            dataPoint5.BackGradientType = Dundas.Charting.WinControl.GradientType.Center;
            dataPoint5.Color = System.Drawing.Color.White;
            dataPoint5.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Bold);
            dataPoint6.BackGradientEndColor = System.Drawing.Color.Silver;
            dataPoint6.BackGradientType = Dundas.Charting.WinControl.GradientType.Center;
            dataPoint6.Color = System.Drawing.Color.White;
            dataPoint6.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataPoint7.BackGradientEndColor = System.Drawing.Color.Silver;
            dataPoint7.BackGradientType = Dundas.Charting.WinControl.GradientType.Center;
            dataPoint7.Color = System.Drawing.Color.White;
            dataPoint7.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataPoint8.BackGradientEndColor = System.Drawing.Color.Silver;
            dataPoint8.BackGradientType = Dundas.Charting.WinControl.GradientType.Center;
            dataPoint8.Color = System.Drawing.Color.White;
            series1.Points.Add(dataPoint1);
            series1.Points.Add(dataPoint2);
            series1.Points.Add(dataPoint3);
            series1.Points.Add(dataPoint4);
            series1.Points.Add(dataPoint5);
            series1.Points.Add(dataPoint6);
            series1.Points.Add(dataPoint7);
            series1.Points.Add(dataPoint8);
            series1.ShadowOffset = 3;
            series1.XValueIndexed = true;
            series1.XValueType = Dundas.Charting.WinControl.ChartValueTypes.UInt;
            series1.YValueType = Dundas.Charting.WinControl.ChartValueTypes.UInt;
            this.chartEnvironments.Series.Add(series1);
            this.chartEnvironments.Size = new System.Drawing.Size(160, 180);
            this.chartEnvironments.TabIndex = 9;
            // 
            // doubleBufferedTableLayoutPanelMainInfo
            // 
            this.doubleBufferedTableLayoutPanelMainInfo.ColumnCount = 1;
            this.doubleBufferedTableLayoutPanelMainInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelMainInfo.Controls.Add(this.labelCircuitType, 0, 0);
            this.doubleBufferedTableLayoutPanelMainInfo.Controls.Add(this.doubleBufferedTableLayoutPanelInfo, 0, 1);
            this.doubleBufferedTableLayoutPanelMainInfo.Location = new System.Drawing.Point(0, 5);
            this.doubleBufferedTableLayoutPanelMainInfo.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.doubleBufferedTableLayoutPanelMainInfo.Name = "doubleBufferedTableLayoutPanelMainInfo";
            this.doubleBufferedTableLayoutPanelMainInfo.RowCount = 2;
            this.doubleBufferedTableLayoutPanelMainInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.doubleBufferedTableLayoutPanelMainInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.doubleBufferedTableLayoutPanelMainInfo.Size = new System.Drawing.Size(240, 77);
            this.doubleBufferedTableLayoutPanelMainInfo.TabIndex = 8;
            // 
            // labelCircuitType
            // 
            this.labelCircuitType.AutoSize = true;
            this.labelCircuitType.DisabledTextColor = System.Drawing.Color.Empty;
            this.labelCircuitType.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelCircuitType.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.labelCircuitType.ForeColor = System.Drawing.Color.Gray;
            this.labelCircuitType.HighlightBackColor = System.Drawing.Color.White;
            this.labelCircuitType.HighlightBorderColor = System.Drawing.Color.Black;
            this.labelCircuitType.HighlightText = false;
            this.labelCircuitType.Location = new System.Drawing.Point(15, 0);
            this.labelCircuitType.Margin = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.labelCircuitType.Name = "labelCircuitType";
            this.labelCircuitType.Size = new System.Drawing.Size(110, 26);
            this.labelCircuitType.TabIndex = 6;
            this.labelCircuitType.Text = "Product name";
            this.labelCircuitType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelCircuitType.UseCompatibleTextRendering = true;

            // 
            // doubleBufferedTableLayoutPanelInfo
            // 
            this.doubleBufferedTableLayoutPanelInfo.ColumnCount = 2;
            this.doubleBufferedTableLayoutPanelInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.doubleBufferedTableLayoutPanelInfo.Controls.Add(this.labelAverageDailyUsageValue, 1, 0);
            this.doubleBufferedTableLayoutPanelInfo.Controls.Add(this.labelAverageDailyUsage, 0, 0);
            this.doubleBufferedTableLayoutPanelInfo.Controls.Add(this.labelCurrentSettingValue, 1, 2);
            this.doubleBufferedTableLayoutPanelInfo.Controls.Add(this.labelCurrentSetting, 0, 2);
            this.doubleBufferedTableLayoutPanelInfo.Controls.Add(this.labelAverageInputLevel, 0, 1);
            this.doubleBufferedTableLayoutPanelInfo.Controls.Add(this.labelAverageInputLevelValue, 1, 1);
            this.doubleBufferedTableLayoutPanelInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.doubleBufferedTableLayoutPanelInfo.Location = new System.Drawing.Point(0, 26);
            this.doubleBufferedTableLayoutPanelInfo.Margin = new System.Windows.Forms.Padding(0);
            this.doubleBufferedTableLayoutPanelInfo.Name = "doubleBufferedTableLayoutPanelInfo";
            this.doubleBufferedTableLayoutPanelInfo.RowCount = 3;
            this.doubleBufferedTableLayoutPanelInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.doubleBufferedTableLayoutPanelInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.doubleBufferedTableLayoutPanelInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.doubleBufferedTableLayoutPanelInfo.Size = new System.Drawing.Size(240, 51);
            this.doubleBufferedTableLayoutPanelInfo.TabIndex = 7;
            // 
            // labelAverageDailyUsageValue
            // 
            this.labelAverageDailyUsageValue.AutoSize = true;
            this.labelAverageDailyUsageValue.DisabledTextColor = System.Drawing.Color.Empty;
            this.labelAverageDailyUsageValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelAverageDailyUsageValue.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Bold);
            this.labelAverageDailyUsageValue.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91)))));
            this.labelAverageDailyUsageValue.HighlightBackColor = System.Drawing.Color.White;
            this.labelAverageDailyUsageValue.HighlightBorderColor = System.Drawing.Color.Black;
            this.labelAverageDailyUsageValue.HighlightText = false;
            this.labelAverageDailyUsageValue.Location = new System.Drawing.Point(170, 0);
            this.labelAverageDailyUsageValue.Margin = new System.Windows.Forms.Padding(0);
            this.labelAverageDailyUsageValue.Name = "labelAverageDailyUsageValue";
            this.labelAverageDailyUsageValue.Size = new System.Drawing.Size(70, 17);
            this.labelAverageDailyUsageValue.TabIndex = 13;
            this.labelAverageDailyUsageValue.Text = "123456789";
            this.labelAverageDailyUsageValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelAverageDailyUsageValue.UseCompatibleTextRendering = true;
            // 
            // labelAverageDailyUsage
            // 
            this.labelAverageDailyUsage.AutoSize = true;
            this.labelAverageDailyUsage.DisabledTextColor = System.Drawing.Color.Empty;
            this.labelAverageDailyUsage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelAverageDailyUsage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelAverageDailyUsage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91)))));
            this.labelAverageDailyUsage.HighlightBackColor = System.Drawing.Color.White;
            this.labelAverageDailyUsage.HighlightBorderColor = System.Drawing.Color.Black;
            this.labelAverageDailyUsage.HighlightText = false;
            this.labelAverageDailyUsage.Location = new System.Drawing.Point(0, 0);
            this.labelAverageDailyUsage.Margin = new System.Windows.Forms.Padding(0);
            this.labelAverageDailyUsage.Name = "labelAverageDailyUsage";
            this.labelAverageDailyUsage.Size = new System.Drawing.Size(170, 17);
            this.labelAverageDailyUsage.TabIndex = 12;
            this.labelAverageDailyUsage.Text = "Avg Daily Usage:";
            this.labelAverageDailyUsage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelAverageDailyUsage.UseCompatibleTextRendering = true;
            // 
            // labelCurrentSettingValue
            // 
            this.labelCurrentSettingValue.AutoSize = true;
            this.labelCurrentSettingValue.DisabledTextColor = System.Drawing.Color.Empty;
            this.labelCurrentSettingValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelCurrentSettingValue.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Bold);
            this.labelCurrentSettingValue.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91)))));
            this.labelCurrentSettingValue.HighlightBackColor = System.Drawing.Color.White;
            this.labelCurrentSettingValue.HighlightBorderColor = System.Drawing.Color.Black;
            this.labelCurrentSettingValue.HighlightText = false;
            this.labelCurrentSettingValue.Location = new System.Drawing.Point(170, 34);
            this.labelCurrentSettingValue.Margin = new System.Windows.Forms.Padding(0);
            this.labelCurrentSettingValue.Name = "labelCurrentSettingValue";
            this.labelCurrentSettingValue.Size = new System.Drawing.Size(70, 17);
            this.labelCurrentSettingValue.TabIndex = 10;
            this.labelCurrentSettingValue.Text = "123456789";
            this.labelCurrentSettingValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelCurrentSettingValue.UseCompatibleTextRendering = true;
            // 
            // labelCurrentSetting
            // 
            this.labelCurrentSetting.AutoSize = true;
            this.labelCurrentSetting.DisabledTextColor = System.Drawing.Color.Empty;
            this.labelCurrentSetting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelCurrentSetting.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelCurrentSetting.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91)))));
            this.labelCurrentSetting.HighlightBackColor = System.Drawing.Color.White;
            this.labelCurrentSetting.HighlightBorderColor = System.Drawing.Color.Black;
            this.labelCurrentSetting.HighlightText = false;
            this.labelCurrentSetting.Location = new System.Drawing.Point(0, 34);
            this.labelCurrentSetting.Margin = new System.Windows.Forms.Padding(0);
            this.labelCurrentSetting.Name = "labelCurrentSetting";
            this.labelCurrentSetting.Size = new System.Drawing.Size(170, 17);
            this.labelCurrentSetting.TabIndex = 9;
            this.labelCurrentSetting.Text = "Current Setting:";
            this.labelCurrentSetting.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelCurrentSetting.UseCompatibleTextRendering = true;
            // 
            // labelAverageInputLevel
            // 
            this.labelAverageInputLevel.AutoSize = true;
            this.labelAverageInputLevel.DisabledTextColor = System.Drawing.Color.Empty;
            this.labelAverageInputLevel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelAverageInputLevel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelAverageInputLevel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91)))));
            this.labelAverageInputLevel.HighlightBackColor = System.Drawing.Color.White;
            this.labelAverageInputLevel.HighlightBorderColor = System.Drawing.Color.Black;
            this.labelAverageInputLevel.HighlightText = false;
            this.labelAverageInputLevel.Location = new System.Drawing.Point(0, 17);
            this.labelAverageInputLevel.Margin = new System.Windows.Forms.Padding(0);
            this.labelAverageInputLevel.Name = "labelAverageInputLevel";
            this.labelAverageInputLevel.Size = new System.Drawing.Size(170, 17);
            this.labelAverageInputLevel.TabIndex = 11;
            this.labelAverageInputLevel.Text = "Avg Input Level:";
            this.labelAverageInputLevel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelAverageInputLevel.UseCompatibleTextRendering = true;
            // 
            // labelAverageInputLevelValue
            // 
            this.labelAverageInputLevelValue.AutoSize = true;
            this.labelAverageInputLevelValue.DisabledTextColor = System.Drawing.Color.Empty;
            this.labelAverageInputLevelValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelAverageInputLevelValue.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Bold);
            this.labelAverageInputLevelValue.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91)))));
            this.labelAverageInputLevelValue.HighlightBackColor = System.Drawing.Color.White;
            this.labelAverageInputLevelValue.HighlightBorderColor = System.Drawing.Color.Black;
            this.labelAverageInputLevelValue.HighlightText = false;
            this.labelAverageInputLevelValue.Location = new System.Drawing.Point(170, 17);
            this.labelAverageInputLevelValue.Margin = new System.Windows.Forms.Padding(0);
            this.labelAverageInputLevelValue.Name = "labelAverageInputLevelValue";
            this.labelAverageInputLevelValue.Size = new System.Drawing.Size(70, 17);
            this.labelAverageInputLevelValue.TabIndex = 8;
            this.labelAverageInputLevelValue.Text = "123456789";
            this.labelAverageInputLevelValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelAverageInputLevelValue.UseCompatibleTextRendering = true;
            // 
            // labelEnvironmentPercentage
            // 
            this.labelEnvironmentPercentage.AutoSize = true;
            this.labelEnvironmentPercentage.DisabledTextColor = System.Drawing.Color.Empty;
            this.labelEnvironmentPercentage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelEnvironmentPercentage.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.labelEnvironmentPercentage.ForeColor = System.Drawing.Color.Blue;
            this.labelEnvironmentPercentage.HighlightBackColor = System.Drawing.Color.White;
            this.labelEnvironmentPercentage.HighlightBorderColor = System.Drawing.Color.Black;
            this.labelEnvironmentPercentage.HighlightText = false;
            this.labelEnvironmentPercentage.Location = new System.Drawing.Point(15, 180);
            this.labelEnvironmentPercentage.Margin = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.labelEnvironmentPercentage.Name = "labelEnvironmentPercentage";
            this.labelEnvironmentPercentage.Size = new System.Drawing.Size(385, 32);
            this.labelEnvironmentPercentage.TabIndex = 7;
            this.labelEnvironmentPercentage.Text = "Environment + Percentage";
            this.labelEnvironmentPercentage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelEnvironmentPercentage.UseCompatibleTextRendering = true;
       
            // 
            // panelDoubleBuffered1
            // 
            this.panelDoubleBuffered1.BackColor = System.Drawing.Color.Transparent;
            this.panelDoubleBuffered1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDoubleBuffered1.Location = new System.Drawing.Point(3, 215);
            this.panelDoubleBuffered1.Name = "panelDoubleBuffered1";
            this.panelDoubleBuffered1.Size = new System.Drawing.Size(394, 182);
            this.panelDoubleBuffered1.TabIndex = 8;
            // 
            // UserControlDataLogAdaptiveEnvironment
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.doubleBufferedTableLayoutPanelMain);
            this.Name = "UserControlDataLogAdaptiveEnvironment";
            this.doubleBufferedTableLayoutPanelMain.ResumeLayout(false);
            this.doubleBufferedTableLayoutPanelMain.PerformLayout();
            this.doubleBufferedTableLayoutPanelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chartEnvironments)).EndInit();
            this.doubleBufferedTableLayoutPanelMainInfo.ResumeLayout(false);
            this.doubleBufferedTableLayoutPanelMainInfo.PerformLayout();
            this.doubleBufferedTableLayoutPanelInfo.ResumeLayout(false);
            this.doubleBufferedTableLayoutPanelInfo.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
