namespace Zenrovio.Inspire.Main.DataLogging
{
    partial class UserControlDataLogSummaryStatistics
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Dundas.Gauges.WinControl.GaugeLabel gaugeLabel1 = new Dundas.Gauges.WinControl.GaugeLabel();
            Dundas.Gauges.WinControl.GaugeLabel gaugeLabel2 = new Dundas.Gauges.WinControl.GaugeLabel();
            Dundas.Gauges.WinControl.GaugeLabel gaugeLabel3 = new Dundas.Gauges.WinControl.GaugeLabel();
            Dundas.Gauges.WinControl.LinearGauge linearGauge1 = new Dundas.Gauges.WinControl.LinearGauge();
            Dundas.Gauges.WinControl.LinearPointer linearPointer1 = new Dundas.Gauges.WinControl.LinearPointer();
            Dundas.Gauges.WinControl.LinearPointer linearPointer2 = new Dundas.Gauges.WinControl.LinearPointer();
            Dundas.Gauges.WinControl.LinearPointer linearPointer3 = new Dundas.Gauges.WinControl.LinearPointer();
            Dundas.Gauges.WinControl.LinearPointer linearPointer4 = new Dundas.Gauges.WinControl.LinearPointer();
            Dundas.Gauges.WinControl.LinearPointer linearPointer5 = new Dundas.Gauges.WinControl.LinearPointer();
            Dundas.Gauges.WinControl.LinearPointer linearPointer6 = new Dundas.Gauges.WinControl.LinearPointer();
            Dundas.Gauges.WinControl.LinearPointer linearPointer7 = new Dundas.Gauges.WinControl.LinearPointer();
            Dundas.Gauges.WinControl.LinearPointer linearPointer8 = new Dundas.Gauges.WinControl.LinearPointer();
            Dundas.Gauges.WinControl.LinearScale linearScale1 = new Dundas.Gauges.WinControl.LinearScale();
            Dundas.Gauges.WinControl.LinearScale linearScale2 = new Dundas.Gauges.WinControl.LinearScale();
            Dundas.Gauges.WinControl.LinearScale linearScale3 = new Dundas.Gauges.WinControl.LinearScale();
            Dundas.Gauges.WinControl.InputValue inputValue1 = new Dundas.Gauges.WinControl.InputValue();
            Dundas.Charting.WinControl.ChartArea chartArea1 = new Dundas.Charting.WinControl.ChartArea();
            Dundas.Charting.WinControl.Legend legend1 = new Dundas.Charting.WinControl.Legend();
            Dundas.Charting.WinControl.Series series1 = new Dundas.Charting.WinControl.Series();
            Dundas.Charting.WinControl.ChartArea chartArea2 = new Dundas.Charting.WinControl.ChartArea();
            Dundas.Charting.WinControl.Legend legend2 = new Dundas.Charting.WinControl.Legend();
            Dundas.Charting.WinControl.Series series2 = new Dundas.Charting.WinControl.Series();
            Dundas.Charting.WinControl.DataPoint dataPoint1 = new Dundas.Charting.WinControl.DataPoint(1D, 100D);
            Dundas.Charting.WinControl.DataPoint dataPoint2 = new Dundas.Charting.WinControl.DataPoint(2D, 0D);
            Dundas.Charting.WinControl.DataPoint dataPoint3 = new Dundas.Charting.WinControl.DataPoint(3D, 0D);
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme2 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme3 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme4 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme5 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme6 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme7 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme8 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme9 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            this.doubleBufferedTableLayoutPanelMain = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.doubleBufferedTableLayoutPanelBottom = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.volumeControlGaugeContainer = new Dundas.Gauges.WinControl.GaugeContainer();
            this.chartTimeInMemory = new Dundas.Charting.WinControl.Chart();
            this.doubleBufferedTableLayoutPanelTop = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.chartPie = new Dundas.Charting.WinControl.Chart();
            this.doubleBufferedTableLayoutPanelMainInfo = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.labelCircuitType = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.doubleBufferedTableLayoutPanelInfo = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.labelAverageDailyUsage = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.labelAverageBatteryLifeRecent = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.labelAverageInputLevel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.labelAverageBatteryLifeFull = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.labelAverageDailyUsageValue = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.labelAverageBatteryLifeRecentValue = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.labelAverageInputLevelValue = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.labelAverageBatteryLifeFullValue = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this.doubleBufferedTableLayoutPanelMain.SuspendLayout();
            this.doubleBufferedTableLayoutPanelBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.volumeControlGaugeContainer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartTimeInMemory)).BeginInit();
            this.doubleBufferedTableLayoutPanelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartPie)).BeginInit();
            this.doubleBufferedTableLayoutPanelMainInfo.SuspendLayout();
            this.doubleBufferedTableLayoutPanelInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // doubleBufferedTableLayoutPanelMain
            // 
            this.doubleBufferedTableLayoutPanelMain.ColumnCount = 1;
            this.doubleBufferedTableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelMain.Controls.Add(this.doubleBufferedTableLayoutPanelBottom, 0, 1);
            this.doubleBufferedTableLayoutPanelMain.Controls.Add(this.doubleBufferedTableLayoutPanelTop, 0, 0);
            this.doubleBufferedTableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.doubleBufferedTableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
            this.doubleBufferedTableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
            this.doubleBufferedTableLayoutPanelMain.Name = "doubleBufferedTableLayoutPanelMain";
            this.doubleBufferedTableLayoutPanelMain.RowCount = 2;
            this.doubleBufferedTableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 45F));
            this.doubleBufferedTableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 55F));
            this.doubleBufferedTableLayoutPanelMain.Size = new System.Drawing.Size(400, 400);
            this.doubleBufferedTableLayoutPanelMain.TabIndex = 0;
            // 
            // doubleBufferedTableLayoutPanelBottom
            // 
            this.doubleBufferedTableLayoutPanelBottom.ColumnCount = 2;
            this.doubleBufferedTableLayoutPanelBottom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 45F));
            this.doubleBufferedTableLayoutPanelBottom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 55F));
            this.doubleBufferedTableLayoutPanelBottom.Controls.Add(this.volumeControlGaugeContainer, 0, 0);
            this.doubleBufferedTableLayoutPanelBottom.Controls.Add(this.chartTimeInMemory, 1, 0);
            this.doubleBufferedTableLayoutPanelBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.doubleBufferedTableLayoutPanelBottom.Location = new System.Drawing.Point(0, 180);
            this.doubleBufferedTableLayoutPanelBottom.Margin = new System.Windows.Forms.Padding(0);
            this.doubleBufferedTableLayoutPanelBottom.Name = "doubleBufferedTableLayoutPanelBottom";
            this.doubleBufferedTableLayoutPanelBottom.RowCount = 1;
            this.doubleBufferedTableLayoutPanelBottom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelBottom.Size = new System.Drawing.Size(400, 220);
            this.doubleBufferedTableLayoutPanelBottom.TabIndex = 1;
            // 
            // volumeControlGaugeContainer
            // 
            this.volumeControlGaugeContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.volumeControlGaugeContainer.AutoLayout = false;
            this.volumeControlGaugeContainer.BackColor = System.Drawing.Color.Transparent;
            this.volumeControlGaugeContainer.BackFrame.FrameShape = Dundas.Gauges.WinControl.BackFrameShape.AutoShape;
            this.volumeControlGaugeContainer.BackFrame.FrameStyle = Dundas.Gauges.WinControl.BackFrameStyle.None;
            this.volumeControlGaugeContainer.InternalBackgroundPaint = false;
            gaugeLabel1.BackColor = System.Drawing.Color.Empty;
            gaugeLabel1.BackGradientEndColor = System.Drawing.Color.Empty;
            gaugeLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            gaugeLabel1.Location.X = 0F;
            gaugeLabel1.Location.Y = 74.5F;
            gaugeLabel1.Name = "averageVolumeControlLabel";
            gaugeLabel1.Parent = "LinearGauges.volumeControlGauge";
            gaugeLabel1.ResizeMode = Dundas.Gauges.WinControl.ResizeMode.AutoFit;
            gaugeLabel1.Size.Height = 8F;
            gaugeLabel1.Size.Width = 100F;
            gaugeLabel1.Text = "Average VC Level";
            gaugeLabel1.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            gaugeLabel2.BackColor = System.Drawing.Color.Empty;
            gaugeLabel2.BackGradientEndColor = System.Drawing.Color.Empty;
            gaugeLabel2.Location.X = 0F;
            gaugeLabel2.Location.Y = 82.5F;
            gaugeLabel2.Name = "averageUserSetting";
            gaugeLabel2.Parent = "LinearGauges.volumeControlGauge";
            gaugeLabel2.ResizeMode = Dundas.Gauges.WinControl.ResizeMode.AutoFit;
            gaugeLabel2.Size.Height = 7.5F;
            gaugeLabel2.Size.Width = 77.5F;
            gaugeLabel2.Text = "average user setting = ";
            gaugeLabel2.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            gaugeLabel3.BackColor = System.Drawing.Color.Empty;
            gaugeLabel3.BackGradientEndColor = System.Drawing.Color.Empty;
            gaugeLabel3.Location.X = 0F;
            gaugeLabel3.Location.Y = 90F;
            gaugeLabel3.Name = "programmedSetting";
            gaugeLabel3.Parent = "LinearGauges.volumeControlGauge";
            gaugeLabel3.ResizeMode = Dundas.Gauges.WinControl.ResizeMode.AutoFit;
            gaugeLabel3.Size.Height = 7.5F;
            gaugeLabel3.Size.Width = 77.5F;
            gaugeLabel3.Text = "programmed setting = ";
            gaugeLabel3.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            this.volumeControlGaugeContainer.Labels.Add(gaugeLabel1);
            this.volumeControlGaugeContainer.Labels.Add(gaugeLabel2);
            this.volumeControlGaugeContainer.Labels.Add(gaugeLabel3);
            linearGauge1.BackFrame.FrameShape = Dundas.Gauges.WinControl.BackFrameShape.AutoShape;
            linearGauge1.BackFrame.FrameStyle = Dundas.Gauges.WinControl.BackFrameStyle.None;
            linearGauge1.Location.X = 0F;
            linearGauge1.Location.Y = 0F;
            linearGauge1.Name = "volumeControlGauge";
            linearGauge1.Orientation = Dundas.Gauges.WinControl.GaugeOrientation.Vertical;
            linearPointer1.BorderWidth = 0;
            linearPointer1.DistanceFromScale = 1F;
            linearPointer1.FillColor = System.Drawing.Color.LightGray;
            linearPointer1.FillGradientEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(114)))), ((int)(((byte)(114)))), ((int)(((byte)(114)))));
            linearPointer1.FillGradientType = Dundas.Gauges.WinControl.GradientType.LeftRight;
            linearPointer1.MarkerLength = 8F;
            linearPointer1.MarkerStyle = Dundas.Gauges.WinControl.MarkerStyle.None;
            linearPointer1.Name = "thermometerCap";
            linearPointer1.ScaleName = "thermometerCapScale";
            linearPointer1.ShadowOffset = 1F;
            linearPointer1.ThermometerBackColor = System.Drawing.Color.Transparent;
            linearPointer1.ThermometerBackGradientEndColor = System.Drawing.Color.Empty;
            linearPointer1.ThermometerBulbOffset = 0F;
            linearPointer1.ThermometerBulbSize = 8F;
            linearPointer1.ThermometerStyle = Dundas.Gauges.WinControl.ThermometerStyle.Flask;
            linearPointer1.Type = Dundas.Gauges.WinControl.LinearPointerType.Thermometer;
            linearPointer1.Value = 100D;
            linearPointer1.Width = 8F;
            linearPointer2.BorderWidth = 0;
            linearPointer2.DistanceFromScale = 1F;
            linearPointer2.FillColor = System.Drawing.Color.LightGray;
            linearPointer2.FillGradientEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(114)))), ((int)(((byte)(114)))), ((int)(((byte)(114)))));
            linearPointer2.FillGradientType = Dundas.Gauges.WinControl.GradientType.LeftRight;
            linearPointer2.MarkerLength = 8F;
            linearPointer2.MarkerStyle = Dundas.Gauges.WinControl.MarkerStyle.None;
            linearPointer2.Name = "thermometer";
            linearPointer2.ScaleName = "thermometerScale";
            linearPointer2.ShadowOffset = 1F;
            linearPointer2.ThermometerBackColor = System.Drawing.Color.Transparent;
            linearPointer2.ThermometerBackGradientEndColor = System.Drawing.Color.Empty;
            linearPointer2.ThermometerBulbOffset = 0F;
            linearPointer2.ThermometerBulbSize = 8F;
            linearPointer2.ThermometerStyle = Dundas.Gauges.WinControl.ThermometerStyle.Flask;
            linearPointer2.Type = Dundas.Gauges.WinControl.LinearPointerType.Thermometer;
            linearPointer2.Value = 100D;
            linearPointer2.Width = 8F;
            linearPointer3.BorderWidth = 0;
            linearPointer3.DistanceFromScale = 2F;
            linearPointer3.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(108)))), ((int)(((byte)(0)))));
            linearPointer3.FillGradientEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(196)))), ((int)(((byte)(0)))));
            linearPointer3.FillGradientType = Dundas.Gauges.WinControl.GradientType.VerticalCenter;
            linearPointer3.Name = "thermometerFillPointerAvgSetting";
            linearPointer3.ScaleName = "thermometerScale";
            linearPointer3.ShadowOffset = 0F;
            linearPointer3.ThermometerBackColor = System.Drawing.Color.Empty;
            linearPointer3.ThermometerBackGradientEndColor = System.Drawing.Color.Empty;
            linearPointer3.ThermometerBulbOffset = 0F;
            linearPointer3.ThermometerBulbSize = 6F;
            linearPointer3.Type = Dundas.Gauges.WinControl.LinearPointerType.Thermometer;
            linearPointer3.Value = 90D;
            linearPointer3.Width = 6F;
            linearPointer4.BorderWidth = 0;
            linearPointer4.DistanceFromScale = 8F;
            linearPointer4.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(108)))), ((int)(((byte)(0)))));
            linearPointer4.FillGradientEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(196)))), ((int)(((byte)(0)))));
            linearPointer4.FillGradientType = Dundas.Gauges.WinControl.GradientType.None;
            linearPointer4.MarkerLength = 7.5F;
            linearPointer4.Name = "thermometerPointerAvgSetting";
            linearPointer4.ScaleName = "thermometerScale";
            linearPointer4.ShadowOffset = 1F;
            linearPointer4.ThermometerBackColor = System.Drawing.Color.Empty;
            linearPointer4.ThermometerBackGradientEndColor = System.Drawing.Color.Empty;
            linearPointer4.Value = 90D;
            linearPointer4.Width = 5F;
            linearPointer5.BorderWidth = 0;
            linearPointer5.DistanceFromScale = 2F;
            linearPointer5.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(150)))), ((int)(((byte)(50)))));
            linearPointer5.FillGradientEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(151)))), ((int)(((byte)(221)))), ((int)(((byte)(151)))));
            linearPointer5.FillGradientType = Dundas.Gauges.WinControl.GradientType.VerticalCenter;
            linearPointer5.MarkerLength = 6F;
            linearPointer5.Name = "thermometerFillPointerProgrammedSetting";
            linearPointer5.ScaleName = "thermometerScale";
            linearPointer5.ThermometerBackColor = System.Drawing.Color.Empty;
            linearPointer5.ThermometerBackGradientEndColor = System.Drawing.Color.Empty;
            linearPointer5.ThermometerBulbOffset = 0F;
            linearPointer5.ThermometerBulbSize = 6F;
            linearPointer5.Type = Dundas.Gauges.WinControl.LinearPointerType.Thermometer;
            linearPointer5.Value = 75D;
            linearPointer5.Width = 6F;
            linearPointer6.BorderWidth = 0;
            linearPointer6.DistanceFromScale = 8F;
            linearPointer6.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(150)))), ((int)(((byte)(50)))));
            linearPointer6.FillGradientEndColor = System.Drawing.Color.Empty;
            linearPointer6.FillGradientType = Dundas.Gauges.WinControl.GradientType.None;
            linearPointer6.MarkerLength = 5F;
            linearPointer6.MarkerStyle = Dundas.Gauges.WinControl.MarkerStyle.Wedge;
            linearPointer6.Name = "thermometerPointerProgrammedSetting";
            linearPointer6.ScaleName = "thermometerScale";
            linearPointer6.ShadowOffset = 1F;
            linearPointer6.ThermometerBackColor = System.Drawing.Color.Empty;
            linearPointer6.ThermometerBackGradientEndColor = System.Drawing.Color.Empty;
            linearPointer6.Value = 75D;
            linearPointer6.Width = 5F;
            linearPointer7.BorderWidth = 0;
            linearPointer7.DistanceFromScale = -5F;
            linearPointer7.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(108)))), ((int)(((byte)(0)))));
            linearPointer7.FillGradientType = Dundas.Gauges.WinControl.GradientType.None;
            linearPointer7.MarkerLength = 7F;
            linearPointer7.Name = "averageUserSettingLegendPointer";
            linearPointer7.ScaleName = "legendScale";
            linearPointer7.ShadowOffset = 1F;
            linearPointer7.ThermometerBackColor = System.Drawing.Color.Empty;
            linearPointer7.ThermometerBackGradientEndColor = System.Drawing.Color.Empty;
            linearPointer7.Value = 0D;
            linearPointer7.Width = 5F;
            linearPointer8.BorderWidth = 0;
            linearPointer8.DistanceFromScale = -5F;
            linearPointer8.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(150)))), ((int)(((byte)(50)))));
            linearPointer8.FillGradientEndColor = System.Drawing.Color.Empty;
            linearPointer8.FillGradientType = Dundas.Gauges.WinControl.GradientType.None;
            linearPointer8.MarkerLength = 5F;
            linearPointer8.Name = "programmedSettingLegendPointer";
            linearPointer8.ScaleName = "legendScale";
            linearPointer8.ShadowOffset = 1F;
            linearPointer8.ThermometerBackColor = System.Drawing.Color.Empty;
            linearPointer8.ThermometerBackGradientEndColor = System.Drawing.Color.Empty;
            linearPointer8.Value = 100D;
            linearPointer8.Width = 5F;
            linearGauge1.Pointers.Add(linearPointer1);
            linearGauge1.Pointers.Add(linearPointer2);
            linearGauge1.Pointers.Add(linearPointer3);
            linearGauge1.Pointers.Add(linearPointer4);
            linearGauge1.Pointers.Add(linearPointer5);
            linearGauge1.Pointers.Add(linearPointer6);
            linearGauge1.Pointers.Add(linearPointer7);
            linearGauge1.Pointers.Add(linearPointer8);
            linearScale1.EndMargin = 10F;
            linearScale1.LabelStyle.Visible = false;
            linearScale1.MajorTickMark.Visible = false;
            linearScale1.MinorTickMark.Visible = false;
            linearScale1.Name = "thermometerScale";
            linearScale1.Position = 45F;
            linearScale1.StartMargin = 25F;
            linearScale1.TickMarksOnTop = true;
            linearScale1.Width = 0F;
            linearScale2.EndMargin = 0F;
            linearScale2.LabelStyle.Visible = false;
            linearScale2.MajorTickMark.Visible = false;
            linearScale2.Maximum = 1D;
            linearScale2.MinorTickMark.Visible = false;
            linearScale2.Name = "thermometerCapScale";
            linearScale2.Position = 45F;
            linearScale2.Reversed = true;
            linearScale2.StartMargin = 75F;
            linearScale2.Width = 0F;
            linearScale3.EndMargin = 78.75354F;
            linearScale3.LabelStyle.Visible = false;
            linearScale3.MajorTickMark.Visible = false;
            linearScale3.Maximum = 1D;
            linearScale3.MinorTickMark.Visible = false;
            linearScale3.Name = "legendScale";
            linearScale3.Position = 81F;
            linearScale3.Reversed = true;
            linearScale3.ShadowOffset = 0F;
            linearScale3.StartMargin = 6.798867F;
            linearScale3.Visible = false;
            linearGauge1.Scales.Add(linearScale1);
            linearGauge1.Scales.Add(linearScale2);
            linearGauge1.Scales.Add(linearScale3);
            linearGauge1.Size.Height = 100F;
            linearGauge1.Size.Width = 100F;
            this.volumeControlGaugeContainer.LinearGauges.Add(linearGauge1);
            this.volumeControlGaugeContainer.Location = new System.Drawing.Point(5, 0);
            this.volumeControlGaugeContainer.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.volumeControlGaugeContainer.Name = "volumeControlGaugeContainer";
            this.volumeControlGaugeContainer.Size = new System.Drawing.Size(175, 220);
            this.volumeControlGaugeContainer.TabIndex = 12;
            inputValue1.Name = "Default";
            this.volumeControlGaugeContainer.Values.Add(inputValue1);
            // 
            // chartTimeInMemory
            // 
            this.chartTimeInMemory.BackColor = System.Drawing.Color.Transparent;
            this.chartTimeInMemory.BackImageTranspColor = System.Drawing.Color.Transparent;
            this.chartTimeInMemory.BorderLineColor = System.Drawing.Color.Transparent;
            this.chartTimeInMemory.BorderLineWidth = 0;
            chartArea1.AxisX.InterlacedColor = System.Drawing.Color.Transparent;
            chartArea1.AxisX.LabelsAutoFit = false;
            chartArea1.AxisX.LabelStyle.Font = new System.Drawing.Font("Arial", 6F);
            chartArea1.AxisX.LineWidth = 2;
            chartArea1.AxisX.MajorGrid.Enabled = false;
            chartArea1.AxisX.Title = "Memory";
            chartArea1.AxisX.TitleFont = new System.Drawing.Font("Arial", 10F);
            chartArea1.AxisY.InterlacedColor = System.Drawing.Color.Transparent;
            chartArea1.AxisY.LabelsAutoFit = false;
            chartArea1.AxisY.LabelStyle.Font = new System.Drawing.Font("Arial", 6F);
            chartArea1.AxisY.LineWidth = 2;
            chartArea1.AxisY.MajorGrid.Enabled = false;
            chartArea1.AxisY.Maximum = 100D;
            chartArea1.AxisY.Minimum = 0D;
            chartArea1.AxisY.Title = "% Time Spent";
            chartArea1.AxisY.TitleFont = new System.Drawing.Font("Arial", 8F);
            chartArea1.BackColor = System.Drawing.Color.Transparent;
            chartArea1.Name = "Default";
            chartArea1.Position.Auto = false;
            chartArea1.Position.Height = 90F;
            chartArea1.Position.Width = 94F;
            chartArea1.Position.X = 5F;
            chartArea1.Position.Y = 10F;
            this.chartTimeInMemory.ChartAreas.Add(chartArea1);
            this.chartTimeInMemory.Dock = System.Windows.Forms.DockStyle.Fill;
            legend1.BackColor = System.Drawing.Color.Transparent;
            legend1.BorderColor = System.Drawing.Color.Transparent;
            legend1.BorderWidth = 0;
            legend1.Enabled = false;
            legend1.Name = "Default";
            this.chartTimeInMemory.Legends.Add(legend1);
            this.chartTimeInMemory.Location = new System.Drawing.Point(180, 0);
            this.chartTimeInMemory.Margin = new System.Windows.Forms.Padding(0);
            this.chartTimeInMemory.MinimumSize = new System.Drawing.Size(150, 130);
            this.chartTimeInMemory.Name = "chartTimeInMemory";
            series1.BackGradientEndColor = System.Drawing.Color.LightGray;
            series1.BackGradientType = Dundas.Charting.WinControl.GradientType.VerticalCenter;
            series1.Color = System.Drawing.Color.DimGray;
            series1.Name = "Default";
            series1.ShadowColor = System.Drawing.Color.Silver;
            series1.ShadowOffset = 3;
            series1.XValueIndexed = true;
            series1.XValueType = Dundas.Charting.WinControl.ChartValueTypes.UInt;
            series1.YValueType = Dundas.Charting.WinControl.ChartValueTypes.UInt;
            this.chartTimeInMemory.Series.Add(series1);
            this.chartTimeInMemory.Size = new System.Drawing.Size(220, 220);
            this.chartTimeInMemory.TabIndex = 3;
            // 
            // doubleBufferedTableLayoutPanelTop
            // 
            this.doubleBufferedTableLayoutPanelTop.ColumnCount = 2;
            this.doubleBufferedTableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 240F));
            this.doubleBufferedTableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelTop.Controls.Add(this.chartPie, 0, 0);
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
            // chartPie
            // 
            this.chartPie.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chartPie.BackColor = System.Drawing.Color.Transparent;
            chartArea2.AlignOrientation = Dundas.Charting.WinControl.AreaAlignOrientation.All;
            chartArea2.AxisX.LabelsAutoFit = false;
            chartArea2.AxisY.LabelsAutoFit = false;
            chartArea2.BackColor = System.Drawing.Color.Transparent;
            chartArea2.BorderColor = System.Drawing.Color.Transparent;
            chartArea2.InnerPlotPosition.Auto = false;
            chartArea2.InnerPlotPosition.Height = 84F;
            chartArea2.InnerPlotPosition.Width = 84F;
            chartArea2.InnerPlotPosition.X = 6F;
            chartArea2.InnerPlotPosition.Y = 6F;
            chartArea2.Name = "Default";
            chartArea2.Position.Auto = false;
            chartArea2.Position.Height = 100F;
            chartArea2.Position.Width = 100F;
            this.chartPie.ChartAreas.Add(chartArea2);
            legend2.Enabled = false;
            legend2.Name = "Default";
            this.chartPie.Legends.Add(legend2);
            this.chartPie.Location = new System.Drawing.Point(240, 0);
            this.chartPie.Margin = new System.Windows.Forms.Padding(0);
            this.chartPie.MinimumSize = new System.Drawing.Size(90, 90);
            this.chartPie.Name = "chartPie";
            this.chartPie.Palette = Dundas.Charting.WinControl.ChartColorPalette.None;
            series2.BorderColor = System.Drawing.Color.DarkGray;
            series2.ChartType = "Pie";
            series2.CustomAttributes = "LabelStyle=Inside";
            series2.Font = new System.Drawing.Font("Arial", 8F);
            series2.LabelBorderWidth = 0;
            series2.LabelFormat = "P0";
            series2.Name = "Default";
            dataPoint1.BackGradientEndColor = System.Drawing.Color.Silver;
            dataPoint1.BackGradientType = Dundas.Charting.WinControl.GradientType.Center;
            dataPoint1.Color = System.Drawing.Color.White;
            dataPoint1.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Bold);
            dataPoint2.BackGradientEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(150)))), ((int)(((byte)(50)))));
            dataPoint2.BackGradientType = Dundas.Charting.WinControl.GradientType.Center;
            dataPoint2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(240)))), ((int)(((byte)(140)))));
            dataPoint2.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Bold);
            dataPoint3.BackGradientEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(100)))), ((int)(((byte)(200)))));
            dataPoint3.BackGradientType = Dundas.Charting.WinControl.GradientType.Center;
            dataPoint3.Color = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(200)))), ((int)(((byte)(255)))));
            dataPoint3.Font = new System.Drawing.Font("Arial", 6F, System.Drawing.FontStyle.Bold);
            series2.Points.Add(dataPoint1);
            series2.Points.Add(dataPoint2);
            series2.Points.Add(dataPoint3);
            series2.ShadowOffset = 3;
            series2.XValueIndexed = true;
            series2.XValueType = Dundas.Charting.WinControl.ChartValueTypes.UInt;
            series2.YValueType = Dundas.Charting.WinControl.ChartValueTypes.UInt;
            this.chartPie.Series.Add(series2);
            this.chartPie.Size = new System.Drawing.Size(160, 180);
            this.chartPie.TabIndex = 3;
            // 
            // doubleBufferedTableLayoutPanelMainInfo
            // 
            this.doubleBufferedTableLayoutPanelMainInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.doubleBufferedTableLayoutPanelMainInfo.ColumnCount = 1;
            this.doubleBufferedTableLayoutPanelMainInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelMainInfo.Controls.Add(this.labelCircuitType, 0, 0);
            this.doubleBufferedTableLayoutPanelMainInfo.Controls.Add(this.doubleBufferedTableLayoutPanelInfo, 0, 1);
            this.doubleBufferedTableLayoutPanelMainInfo.Location = new System.Drawing.Point(0, 5);
            this.doubleBufferedTableLayoutPanelMainInfo.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.doubleBufferedTableLayoutPanelMainInfo.Name = "doubleBufferedTableLayoutPanelMainInfo";
            this.doubleBufferedTableLayoutPanelMainInfo.RowCount = 2;
            this.doubleBufferedTableLayoutPanelMainInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.doubleBufferedTableLayoutPanelMainInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 68F));
            this.doubleBufferedTableLayoutPanelMainInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.doubleBufferedTableLayoutPanelMainInfo.Size = new System.Drawing.Size(240, 92);
            this.doubleBufferedTableLayoutPanelMainInfo.TabIndex = 2;
            // 
            // labelCircuitType
            // 
            this.labelCircuitType.AutoSize = true;
            this.labelCircuitType.DisabledTextColor = System.Drawing.Color.Empty;
            this.labelCircuitType.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelCircuitType.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold);
            this.labelCircuitType.HighlightBackColor = System.Drawing.Color.White;
            this.labelCircuitType.HighlightBorderColor = System.Drawing.Color.Black;
            this.labelCircuitType.HighlightText = false;
            this.labelCircuitType.Location = new System.Drawing.Point(15, 0);
            this.labelCircuitType.Margin = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.labelCircuitType.Name = "labelCircuitType";
            this.labelCircuitType.Size = new System.Drawing.Size(110, 26);
            this.labelCircuitType.TabIndex = 18;
            this.labelCircuitType.Text = "Product name";
            this.labelCircuitType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            controlTheme1.ForeColor = Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.LabelText;
            this.controlThemeProvider.SetTheme(this.labelCircuitType, controlTheme1);
            this.labelCircuitType.UseCompatibleTextRendering = true;
            // 
            // doubleBufferedTableLayoutPanelInfo
            // 
            this.doubleBufferedTableLayoutPanelInfo.ColumnCount = 2;
            this.doubleBufferedTableLayoutPanelInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.doubleBufferedTableLayoutPanelInfo.Controls.Add(this.labelAverageDailyUsage, 0, 0);
            this.doubleBufferedTableLayoutPanelInfo.Controls.Add(this.labelAverageBatteryLifeRecent, 0, 3);
            this.doubleBufferedTableLayoutPanelInfo.Controls.Add(this.labelAverageInputLevel, 0, 1);
            this.doubleBufferedTableLayoutPanelInfo.Controls.Add(this.labelAverageBatteryLifeFull, 0, 2);
            this.doubleBufferedTableLayoutPanelInfo.Controls.Add(this.labelAverageDailyUsageValue, 1, 0);
            this.doubleBufferedTableLayoutPanelInfo.Controls.Add(this.labelAverageBatteryLifeRecentValue, 1, 3);
            this.doubleBufferedTableLayoutPanelInfo.Controls.Add(this.labelAverageInputLevelValue, 1, 1);
            this.doubleBufferedTableLayoutPanelInfo.Controls.Add(this.labelAverageBatteryLifeFullValue, 1, 2);
            this.doubleBufferedTableLayoutPanelInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.doubleBufferedTableLayoutPanelInfo.Location = new System.Drawing.Point(0, 26);
            this.doubleBufferedTableLayoutPanelInfo.Margin = new System.Windows.Forms.Padding(0);
            this.doubleBufferedTableLayoutPanelInfo.Name = "doubleBufferedTableLayoutPanelInfo";
            this.doubleBufferedTableLayoutPanelInfo.RowCount = 4;
            this.doubleBufferedTableLayoutPanelInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.doubleBufferedTableLayoutPanelInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.doubleBufferedTableLayoutPanelInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.doubleBufferedTableLayoutPanelInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.doubleBufferedTableLayoutPanelInfo.Size = new System.Drawing.Size(240, 68);
            this.doubleBufferedTableLayoutPanelInfo.TabIndex = 7;
            // 
            // labelAverageDailyUsage
            // 
            this.labelAverageDailyUsage.AutoSize = true;
            this.labelAverageDailyUsage.DisabledTextColor = System.Drawing.Color.Empty;
            this.labelAverageDailyUsage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelAverageDailyUsage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelAverageDailyUsage.HighlightBackColor = System.Drawing.Color.White;
            this.labelAverageDailyUsage.HighlightBorderColor = System.Drawing.Color.Black;
            this.labelAverageDailyUsage.HighlightText = false;
            this.labelAverageDailyUsage.Location = new System.Drawing.Point(0, 0);
            this.labelAverageDailyUsage.Margin = new System.Windows.Forms.Padding(0);
            this.labelAverageDailyUsage.Name = "labelAverageDailyUsage";
            this.labelAverageDailyUsage.Size = new System.Drawing.Size(180, 17);
            this.labelAverageDailyUsage.TabIndex = 0;
            this.labelAverageDailyUsage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            controlTheme2.ForeColor = Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.LabelText;
            controlTheme2.Text = InspireStringEnums.InspireStringKeys.Label_AverageDailyUsage;
            this.controlThemeProvider.SetTheme(this.labelAverageDailyUsage, controlTheme2);
            this.labelAverageDailyUsage.UseCompatibleTextRendering = true;
            // 
            // labelAverageBatteryLifeRecent
            // 
            this.labelAverageBatteryLifeRecent.AutoSize = true;
            this.labelAverageBatteryLifeRecent.DisabledTextColor = System.Drawing.Color.Empty;
            this.labelAverageBatteryLifeRecent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelAverageBatteryLifeRecent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelAverageBatteryLifeRecent.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91)))));
            this.labelAverageBatteryLifeRecent.HighlightBackColor = System.Drawing.Color.White;
            this.labelAverageBatteryLifeRecent.HighlightBorderColor = System.Drawing.Color.Black;
            this.labelAverageBatteryLifeRecent.HighlightText = false;
            this.labelAverageBatteryLifeRecent.Location = new System.Drawing.Point(0, 51);
            this.labelAverageBatteryLifeRecent.Margin = new System.Windows.Forms.Padding(0);
            this.labelAverageBatteryLifeRecent.Name = "labelAverageBatteryLifeRecent";
            this.labelAverageBatteryLifeRecent.Size = new System.Drawing.Size(180, 17);
            this.labelAverageBatteryLifeRecent.TabIndex = 3;
            this.labelAverageBatteryLifeRecent.Text = "Avg Battery Life (last 4 batteries):";
            this.labelAverageBatteryLifeRecent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            controlTheme3.ForeColor = Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.LabelText;
            controlTheme3.Text = InspireStringEnums.InspireStringKeys.Label_AverageBatteryLifeRecent;
            this.controlThemeProvider.SetTheme(this.labelAverageBatteryLifeRecent, controlTheme3);
            this.labelAverageBatteryLifeRecent.UseCompatibleTextRendering = true;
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
            this.labelAverageInputLevel.Size = new System.Drawing.Size(180, 17);
            this.labelAverageInputLevel.TabIndex = 1;
            this.labelAverageInputLevel.Text = "Avg Input Level:";
            this.labelAverageInputLevel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            controlTheme4.ForeColor = Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.LabelText;
            controlTheme4.Text = InspireStringEnums.InspireStringKeys.Label_AverageInputLevel;
            this.controlThemeProvider.SetTheme(this.labelAverageInputLevel, controlTheme4);
            this.labelAverageInputLevel.UseCompatibleTextRendering = true;
            // 
            // labelAverageBatteryLifeFull
            // 
            this.labelAverageBatteryLifeFull.AutoSize = true;
            this.labelAverageBatteryLifeFull.DisabledTextColor = System.Drawing.Color.Empty;
            this.labelAverageBatteryLifeFull.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelAverageBatteryLifeFull.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelAverageBatteryLifeFull.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91)))));
            this.labelAverageBatteryLifeFull.HighlightBackColor = System.Drawing.Color.White;
            this.labelAverageBatteryLifeFull.HighlightBorderColor = System.Drawing.Color.Black;
            this.labelAverageBatteryLifeFull.HighlightText = false;
            this.labelAverageBatteryLifeFull.Location = new System.Drawing.Point(0, 34);
            this.labelAverageBatteryLifeFull.Margin = new System.Windows.Forms.Padding(0);
            this.labelAverageBatteryLifeFull.Name = "labelAverageBatteryLifeFull";
            this.labelAverageBatteryLifeFull.Size = new System.Drawing.Size(180, 17);
            this.labelAverageBatteryLifeFull.TabIndex = 2;
            this.labelAverageBatteryLifeFull.Text = "Avg Battery Life (full Data Log):";
            this.labelAverageBatteryLifeFull.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            controlTheme5.ForeColor = Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.LabelText;
            controlTheme5.Text = InspireStringEnums.InspireStringKeys.Label_AverageBatteryLifeFull;
            this.controlThemeProvider.SetTheme(this.labelAverageBatteryLifeFull, controlTheme5);
            this.labelAverageBatteryLifeFull.UseCompatibleTextRendering = true;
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
            this.labelAverageDailyUsageValue.Location = new System.Drawing.Point(180, 0);
            this.labelAverageDailyUsageValue.Margin = new System.Windows.Forms.Padding(0);
            this.labelAverageDailyUsageValue.Name = "labelAverageDailyUsageValue";
            this.labelAverageDailyUsageValue.Size = new System.Drawing.Size(60, 17);
            this.labelAverageDailyUsageValue.TabIndex = 5;
            this.labelAverageDailyUsageValue.Text = "123456789";
            this.labelAverageDailyUsageValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            controlTheme6.ForeColor = Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.LabelText;
            this.controlThemeProvider.SetTheme(this.labelAverageDailyUsageValue, controlTheme6);
            this.labelAverageDailyUsageValue.UseCompatibleTextRendering = true;
            // 
            // labelAverageBatteryLifeRecentValue
            // 
            this.labelAverageBatteryLifeRecentValue.DisabledTextColor = System.Drawing.Color.Empty;
            this.labelAverageBatteryLifeRecentValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelAverageBatteryLifeRecentValue.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Bold);
            this.labelAverageBatteryLifeRecentValue.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91)))));
            this.labelAverageBatteryLifeRecentValue.HighlightBackColor = System.Drawing.Color.White;
            this.labelAverageBatteryLifeRecentValue.HighlightBorderColor = System.Drawing.Color.Black;
            this.labelAverageBatteryLifeRecentValue.HighlightText = false;
            this.labelAverageBatteryLifeRecentValue.Location = new System.Drawing.Point(180, 51);
            this.labelAverageBatteryLifeRecentValue.Margin = new System.Windows.Forms.Padding(0);
            this.labelAverageBatteryLifeRecentValue.Name = "labelAverageBatteryLifeRecentValue";
            this.labelAverageBatteryLifeRecentValue.Size = new System.Drawing.Size(60, 17);
            this.labelAverageBatteryLifeRecentValue.TabIndex = 6;
            this.labelAverageBatteryLifeRecentValue.Text = "123456789";
            controlTheme7.ForeColor = Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.LabelText;
            this.controlThemeProvider.SetTheme(this.labelAverageBatteryLifeRecentValue, controlTheme7);
            this.labelAverageBatteryLifeRecentValue.UseCompatibleTextRendering = true;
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
            this.labelAverageInputLevelValue.Location = new System.Drawing.Point(180, 17);
            this.labelAverageInputLevelValue.Margin = new System.Windows.Forms.Padding(0);
            this.labelAverageInputLevelValue.Name = "labelAverageInputLevelValue";
            this.labelAverageInputLevelValue.Size = new System.Drawing.Size(60, 17);
            this.labelAverageInputLevelValue.TabIndex = 8;
            this.labelAverageInputLevelValue.Text = "123456789";
            this.labelAverageInputLevelValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            controlTheme8.ForeColor = Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.LabelText;
            this.controlThemeProvider.SetTheme(this.labelAverageInputLevelValue, controlTheme8);
            this.labelAverageInputLevelValue.UseCompatibleTextRendering = true;
            // 
            // labelAverageBatteryLifeFullValue
            // 
            this.labelAverageBatteryLifeFullValue.DisabledTextColor = System.Drawing.Color.Empty;
            this.labelAverageBatteryLifeFullValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelAverageBatteryLifeFullValue.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Bold);
            this.labelAverageBatteryLifeFullValue.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91)))));
            this.labelAverageBatteryLifeFullValue.HighlightBackColor = System.Drawing.Color.White;
            this.labelAverageBatteryLifeFullValue.HighlightBorderColor = System.Drawing.Color.Black;
            this.labelAverageBatteryLifeFullValue.HighlightText = false;
            this.labelAverageBatteryLifeFullValue.Location = new System.Drawing.Point(180, 34);
            this.labelAverageBatteryLifeFullValue.Margin = new System.Windows.Forms.Padding(0);
            this.labelAverageBatteryLifeFullValue.Name = "labelAverageBatteryLifeFullValue";
            this.labelAverageBatteryLifeFullValue.Size = new System.Drawing.Size(60, 17);
            this.labelAverageBatteryLifeFullValue.TabIndex = 7;
            this.labelAverageBatteryLifeFullValue.Text = "123456789";
            controlTheme9.ForeColor = Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.LabelText;
            this.controlThemeProvider.SetTheme(this.labelAverageBatteryLifeFullValue, controlTheme9);
            this.labelAverageBatteryLifeFullValue.UseCompatibleTextRendering = true;
            // 
            // UserControlDataLogSummaryStatistics
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.doubleBufferedTableLayoutPanelMain);
            this.Name = "UserControlDataLogSummaryStatistics";
            this.doubleBufferedTableLayoutPanelMain.ResumeLayout(false);
            this.doubleBufferedTableLayoutPanelBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.volumeControlGaugeContainer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartTimeInMemory)).EndInit();
            this.doubleBufferedTableLayoutPanelTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chartPie)).EndInit();
            this.doubleBufferedTableLayoutPanelMainInfo.ResumeLayout(false);
            this.doubleBufferedTableLayoutPanelMainInfo.PerformLayout();
            this.doubleBufferedTableLayoutPanelInfo.ResumeLayout(false);
            this.doubleBufferedTableLayoutPanelInfo.PerformLayout();
            this.ResumeLayout(false);
        }

        private Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanelMain;
        private Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanelBottom;
        private Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanelTop;
        private Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanelMainInfo;
        private Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanelInfo;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel labelAverageDailyUsage;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel labelAverageInputLevel;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel labelAverageBatteryLifeFull;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel labelAverageBatteryLifeRecent;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel labelAverageDailyUsageValue;
        private Dundas.Charting.WinControl.Chart chartTimeInMemory;
        private Dundas.Charting.WinControl.Chart chartPie;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel labelAverageBatteryLifeRecentValue;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel labelAverageInputLevelValue;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel labelAverageBatteryLifeFullValue;
        private Dundas.Gauges.WinControl.GaugeContainer volumeControlGaugeContainer;
        private Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider controlThemeProvider;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel labelCircuitType;
    }
}
