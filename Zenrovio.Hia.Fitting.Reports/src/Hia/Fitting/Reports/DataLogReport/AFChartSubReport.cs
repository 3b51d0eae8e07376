/*
 * Renders one adaptive-feature memory record as a small stacked-bar chart over a rounded gradient
 * image, coloured for the given side. The constructor builds the layout, translates the header and
 * parses the XML into `_memoryElement`. ReportStart then colours the series, binds the points,
 * attaches value labels and appends the memory ID to the header. Each detail Format event asks the
 * nested adapter for a new background bitmap, which shows the record's activeValue and setting.
 * All handlers read the same `_memoryElement` and `_side` set in the constructor.
 */
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Chart;
using DataDynamics.ActiveReports.Chart.Graphics;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.DataLogReport;
using Zenrovio.Hia.Fitting.Reports.Schemas;
using Zenrovio.Hia.Fitting.Reports.Utils;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Reflection;
using Line = DataDynamics.ActiveReports.Chart.Graphics.Line;
using Border = DataDynamics.ActiveReports.Chart.Border;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport
{
    /// <summary>
    /// Code-behind subreport for adaptive feature memory record
    /// </summary>
    [Obfuscation(Exclude = true)]
    internal class AFChartSubReport : AutoSizingActiveReport, ILocalize
    {
        // Private fields

        private AdaptiveFeatureMemoryElement _memoryElement;
        /// <summary>
        /// Selects the left or right colour pair for the second series in ReportStart.
        /// </summary>
        private Side _side;

        private System.ComponentModel.Container components;
        private Picture imgBack;
        private ChartControl chartCtrlChannels;
        private GroupHeader groupHeader1;
        private DataDynamics.ActiveReports.Label lblMemoryID;
        private GroupFooter groupFooter1;

        /// <summary>
        /// Holds the font and brush that Draw reuses for every background bitmap this report asks
        /// for.
        /// </summary>
        private ChartVerticalGradientBackgroundAdapter _adapter = new ChartVerticalGradientBackgroundAdapter();

        #region Construction

        /// <summary>
        /// Chaining to this() runs InitializeComponent first, so lblMemoryID exists before Localize
        /// writes to it. Localize must also run before ReportStart, which appends the memory ID to
        /// the translated text.
        /// </summary>
        internal AFChartSubReport(string xmlString, Side side)
            : this()
        {
            Localize(this);

            _memoryElement = SerializationUtils.GetAdaptiveFeatureMemoryData(xmlString);
            _side = side;
        }

        /// <summary>
        /// Builds the report layout.
        /// </summary>
        private AFChartSubReport()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Localize this report:- translate all text.
        /// </summary>
        /// <param name="target"></param>
        public void Localize(ActiveReport target)
        {
            // Replaces the designer default "Memory". Calling this after ReportStart would drop
            // the appended memory ID.
            lblMemoryID.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Reports_DataLog_Headers_Memory);
        }

        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is released here; the adapter is not disposed by this
            // method.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        private void DrawBackgroundImage()
        {
            // Sizes the bitmap from the picture's size in inches, e.g. 1.87 × 0.65 becomes 561 ×
            // 195 pixels at the adapter's 300 per inch.
            imgBack.Image = _adapter.Draw(imgBack.Width, imgBack.Height, _memoryElement);
        }

        private FontInfo GetFontInfo()
        {
            // Builds a new Font on every call, so each marker label gets its own instance.
            return new FontInfo(DataLogColors.TextColors.WhiteText, new Font("Arial", 6, FontStyle.Bold), 0);
        }

        private Marker GetMarker(int value)
        {
            Marker marker = new Marker();
            marker.Size = 10;
            // With style None only the text label of the marker is visible, not a symbol.
            marker.Style = MarkerStyle.None;
            marker.Line = new Line(Color.White);
            marker.Label = new LabelInfo(new Line(Color.Transparent, 0, LineStyle.None),
                                                        new Backdrop(BackdropStyle.Transparent, Color.White, Color.White, GradientType.Vertical, HatchStyle.DottedGrid, null,
                                                                        PicturePutStyle.Stretched),
                                                        GetFontInfo(), string.Format(CultureInfo.CurrentCulture, "{0}", value),
                                                        Alignment.Center);
            return marker;
        }

        private BackdropItem GetVGradientBackDropItem(Color color1, Color color2)
        {
            // A two-colour gradient backdrop used for the two stacked column series.
            BackdropItem backdrop = new BackdropItem();
            backdrop.Color = color1;
            backdrop.Color2 = color2;
            backdrop.Style = BackdropStyle.Gradient;
            return backdrop;
        }
               
        /// <summary>
        /// Overwrites the designer's axis ranges (X 0–16, Y -30–0) with ranges taken from the
        /// record. The Y axis gets Min = max and Max = 0. With an empty channel array nothing is
        /// bound and the X range is 0–0; a null channelsData throws here.
        /// </summary>
        private void BindPoints()
        {
            int pointsCount = _memoryElement.channelsData.channelData.Length;
            chartCtrlChannels.ChartAreas[0].Axes["AxisX"].Min = 0;
            chartCtrlChannels.ChartAreas[0].Axes["AxisX"].Max = pointsCount;
            chartCtrlChannels.ChartAreas[0].Axes["AxisY"].Min = _memoryElement.max;
            chartCtrlChannels.ChartAreas[0].Axes["AxisY"].Max = 0;

            double[] backMapPoints = new double[pointsCount];
            double[] labelChartPoints = new double[pointsCount];

            for (int pointsCounter = 0; pointsCounter < pointsCount; pointsCounter++)
            {
                // The complement of each value, so in the stacked bars the two segments always add
                // up to max. For example, max 30 and value 12 give a back segment of 18.
                backMapPoints[pointsCounter] = _memoryElement.max - _memoryElement.channelsData.channelData[pointsCounter];
                // Places every label bar 5 units past max, e.g. 35 when max is 30, so the value
                // labels share one row.
                labelChartPoints[pointsCounter] = _memoryElement.max + 5;
            }

            // Data bind the series to the data.
            chartCtrlChannels.Series[0].Points.DataBindY(new double[][] { _memoryElement.channelsData.channelData });
            // Series indexes follow the AddRange order in InitializeComponent: 0 channels, 1
            // backChannels, 2 labelSeries.
            chartCtrlChannels.Series[1].Points.DataBindY(new double[][] { backMapPoints });
            chartCtrlChannels.Series[2].Points.DataBindY(new double[][] { labelChartPoints });
        }

        /// <summary>
        /// Backdrops are set before binding. BindPoints must come before the marker loop, because
        /// the points only exist after DataBindY.
        /// </summary>
        private void AFChartSubReport_ReportStart(object sender, EventArgs e)
        {
            chartCtrlChannels.Series[0].Backdrop = GetVGradientBackDropItem(DataLogColors.ChartGradientColors.ColumnBackColor1,
                                                                      DataLogColors.ChartGradientColors.ColumnBackColor2);
            
            chartCtrlChannels.Series[1].Backdrop = GetVGradientBackDropItem(_side == Side.Left ? DataLogColors.ChartGradientColors.LeftEarColumnColor1
                                                                                              : DataLogColors.ChartGradientColors.RightEarColumnColor1,
                                                                      _side == Side.Left ? DataLogColors.ChartGradientColors.LeftEarColumnColor2
                                                                                              : DataLogColors.ChartGradientColors.RightEarColumnColor2);
            
             BindPoints();

            // The count is taken from series 0, and series 2 was bound with the same number of
            // points, so the indexes line up.
            int chartPointsCount = chartCtrlChannels.Series[0].Points.Count;
            for (int chartPointsCounter = 0; chartPointsCounter < chartPointsCount; chartPointsCounter++)
            {
                // The label shows the rounded magnitude of the channel value, e.g. -12.5 rounds
                // away from zero to -13 and is shown as 13.
                chartCtrlChannels.Series[2].Points[chartPointsCounter].Marker = GetMarker(Convert.ToInt32(Math.Abs(Math.Round(chartCtrlChannels.Series[0].Points[chartPointsCounter].YValues[0], 0, MidpointRounding.AwayFromZero))));
            }

            // Appends the ID to the localized text, e.g. "Memory" becomes "Memory 3".
            lblMemoryID.Text = string.Format(CultureInfo.CurrentCulture, "{0} {1}", lblMemoryID.Text, _memoryElement.memoryID.ToString(CultureInfo.CurrentCulture));
        }

        private void detail_Format(object sender, EventArgs e)
        {
            // Runs on every format of the detail section, creating a new bitmap each time.
            DrawBackgroundImage();
        }

        /// <summary>
        /// Designer layout: a header with the memory label, a detail holding the picture with the
        /// chart laid over it, and a hidden zero-height footer. The chart has two stacked bar
        /// series and a transparent Bar2D series that only carries labels. All five axes are
        /// invisible. Their Min and Max here are defaults that BindPoints replaces.
        /// </summary>
        private void InitializeComponent()
        {
            ChartArea chartArea1 = new ChartArea();
            Axis axis1 = new Axis();
            Axis axis2 = new Axis();
            Axis axis3 = new Axis();
            Axis axis4 = new Axis();
            Axis axis5 = new Axis();
            Legend legend1 = new Legend();
            Title title1 = new Title();
            Title title2 = new Title();
            Series series1 = new Series();
            Series series2 = new Series();
            Series series3 = new Series();
            imgBack = new Picture();
            chartCtrlChannels = new ChartControl();
            groupHeader1 = new GroupHeader();
            lblMemoryID = new DataDynamics.ActiveReports.Label();
            groupFooter1 = new GroupFooter();
            ((System.ComponentModel.ISupportInitialize)imgBack).BeginInit();
            ((System.ComponentModel.ISupportInitialize)chartCtrlChannels).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lblMemoryID).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            // 
            // detail
            // 
            detail.ColumnSpacing = 0F;
            detail.Controls.AddRange(new ARControl[] { imgBack, chartCtrlChannels });
            detail.Height = 0.65F;
            detail.Name = "detail";
            detail.Format += new EventHandler(detail_Format);
            // 
            // imgBack
            // 
            imgBack.Border.BottomColor = Color.Black;
            imgBack.Border.BottomStyle = BorderLineStyle.None;
            imgBack.Border.LeftColor = Color.Black;
            imgBack.Border.LeftStyle = BorderLineStyle.None;
            imgBack.Border.RightColor = Color.Black;
            imgBack.Border.RightStyle = BorderLineStyle.None;
            imgBack.Border.TopColor = Color.Black;
            imgBack.Border.TopStyle = BorderLineStyle.None;
            imgBack.Height = 0.65F;
            imgBack.Image = null;
            imgBack.ImageData = null;
            imgBack.Left = 0F;
            imgBack.LineColor = Color.FromArgb(255, 255, 255);
            imgBack.LineWeight = 0F;
            imgBack.Name = "imgBack";
            imgBack.Top = 0F;
            imgBack.Width = 1.87F;
            // 
            // chartCtrlChannels
            // 
            chartCtrlChannels.AutoRefresh = true;
            chartCtrlChannels.Backdrop = new BackdropItem(BackdropStyle.Transparent, Color.White, Color.Silver, GradientType.Vertical, HatchStyle.DottedGrid, null, PicturePutStyle.Stretched);
            chartCtrlChannels.Border.BottomColor = Color.Black;
            chartCtrlChannels.Border.BottomStyle = BorderLineStyle.None;
            chartCtrlChannels.Border.LeftColor = Color.Black;
            chartCtrlChannels.Border.LeftStyle = BorderLineStyle.None;
            chartCtrlChannels.Border.RightColor = Color.Black;
            chartCtrlChannels.Border.RightStyle = BorderLineStyle.None;
            chartCtrlChannels.Border.TopColor = Color.Black;
            chartCtrlChannels.Border.TopStyle = BorderLineStyle.None;
            chartArea1.AntiAliasMode = AntiAliasMode.Graphics;
            axis1.AxisType = AxisType.Categorical;
            axis1.LabelFont = new FontInfo(Color.Black, new Font("Microsoft Sans Serif", 4F));
            axis1.LabelsGap = 0;
            axis1.Line = new Line(Color.Black, 0);
            axis1.MajorTick = new Tick(new Line(Color.Transparent, 0, LineStyle.None), new Line(Color.Transparent, 0, LineStyle.None), 1, 0F, false);
            axis1.Max = 16;
            axis1.Min = 0;
            axis1.MinorTick = new Tick(new Line(Color.Transparent, 0, LineStyle.None), new Line(Color.Transparent, 0, LineStyle.None), 0, 0F, false);
            axis1.TitleFont = new FontInfo(Color.Black, new Font("Microsoft Sans Serif", 1F));
            axis1.Visible = false;
            axis2.LabelFont = new FontInfo(Color.Black, new Font("Microsoft Sans Serif", 8F));
            axis2.LabelsGap = 0;
            axis2.LabelsVisible = false;
            axis2.Line = new Line(Color.Transparent, 0, LineStyle.None);
            axis2.MajorTick = new Tick(new Line(Color.Transparent, 0, LineStyle.None), new Line(Color.Transparent, 0, LineStyle.None), 0, 0F, false);
            axis2.MinorTick = new Tick(new Line(Color.Transparent, 0, LineStyle.None), new Line(Color.Transparent, 0, LineStyle.None), 0, 0F, false);
            axis2.Position = 0;
            axis2.TickOffset = 0;
            axis2.TitleFont = new FontInfo(Color.Black, new Font("Microsoft Sans Serif", 8F));
            axis2.Visible = false;
            axis3.LabelFont = new FontInfo(Color.Black, new Font("Microsoft Sans Serif", 8F));
            axis3.LabelsGap = 0;
            axis3.LabelsVisible = false;
            axis3.Line = new Line(Color.Transparent, 0);
            axis3.MajorTick = new Tick(new Line(Color.Transparent, 0, LineStyle.None), new Line(Color.Transparent, 0, LineStyle.None), 0, 0F, false);
            axis3.Max = 0;
            axis3.Min = -30;
            axis3.MinorTick = new Tick(new Line(Color.Transparent, 0, LineStyle.None), new Line(Color.Transparent, 0, LineStyle.None), 0, 0F, false);
            axis3.Position = 0;
            axis3.Title = "Axis Y";
            axis3.TitleFont = new FontInfo(Color.Black, new Font("Microsoft Sans Serif", 1F), -90F);
            axis3.Visible = false;
            axis4.LabelFont = new FontInfo(Color.Black, new Font("Microsoft Sans Serif", 8F));
            axis4.LabelsVisible = false;
            axis4.Line = new Line(Color.Transparent, 0, LineStyle.None);
            axis4.MajorTick = new Tick(new Line(Color.Transparent, 0, LineStyle.None), new Line(Color.Transparent, 0, LineStyle.None), 0, 0F, false);
            axis4.MinorTick = new Tick(new Line(Color.Transparent, 0, LineStyle.None), new Line(Color.Transparent, 0, LineStyle.None), 0, 0F, false);
            axis4.TitleFont = new FontInfo(Color.Black, new Font("Microsoft Sans Serif", 8F));
            axis4.Visible = false;
            axis5.LabelFont = new FontInfo(Color.Black, new Font("Microsoft Sans Serif", 8F));
            axis5.LabelsGap = 0;
            axis5.LabelsVisible = false;
            axis5.Line = new Line(Color.Transparent, 0, LineStyle.None);
            axis5.MajorTick = new Tick(new Line(Color.Transparent, 0, LineStyle.None), new Line(Color.Transparent, 0, LineStyle.None), 0, 0F, false);
            axis5.MinorTick = new Tick(new Line(Color.Transparent, 0, LineStyle.None), new Line(Color.Transparent, 0, LineStyle.None), 0, 0F, false);
            axis5.Position = 0;
            axis5.TickOffset = 0;
            axis5.TitleFont = new FontInfo(Color.Black, new Font("Microsoft Sans Serif", 8F));
            axis5.Visible = false;
            chartArea1.Axes.AddRange(new AxisBase[] { axis1, axis2, axis3, axis4, axis5 });
            chartArea1.Backdrop = new BackdropItem(BackdropStyle.Transparent, Color.White, Color.FromArgb(204, 204, 204), GradientType.Vertical, HatchStyle.DottedGrid, null, PicturePutStyle.Stretched);
            chartArea1.Border = new Border(new Line(Color.Transparent, 0, LineStyle.None), 0, Color.Transparent);
            chartArea1.Light = new Light(new Point3d(10F, 40F, 20F), LightType.InfiniteDirectional, 0F);
            chartArea1.Name = "defaultArea";
            chartArea1.WallXY = new PlaneItem(new Backdrop(BackdropStyle.Transparent, Color.Gray, Color.White, GradientType.Vertical, HatchStyle.DottedGrid, null, PicturePutStyle.Stretched));
            chartCtrlChannels.ChartAreas.AddRange(new ChartArea[] { chartArea1 });
            chartCtrlChannels.ChartBorder = new Border(new Line(Color.Transparent, 0, LineStyle.None), 0, Color.Transparent);
            chartCtrlChannels.Height = 0.65F;
            chartCtrlChannels.Left = -0.115F;
            legend1.Alignment = Alignment.TopRight;
            legend1.Backdrop = new BackdropItem(Color.White, (byte)128);
            legend1.Border = new Border(new Line(), 0, Color.Black);
            legend1.DockArea = chartArea1;
            title1.Backdrop = new Backdrop(BackdropStyle.Transparent, Color.White, Color.White, GradientType.Vertical, HatchStyle.DottedGrid, null, PicturePutStyle.Stretched);
            title1.Border = new Border(new Line(Color.Transparent, 0, LineStyle.None), 0, Color.Black);
            title1.DockArea = null;
            title1.Font = new FontInfo(Color.Black, new Font("Microsoft Sans Serif", 8F));
            title1.Name = "";
            title1.Text = "";
            legend1.Footer = title1;
            legend1.GridLayout = new GridLayout(0, 1);
            title2.Border = new Border(new Line(Color.White, 2), 0, Color.Black);
            title2.DockArea = null;
            title2.Font = new FontInfo(Color.Black, new Font("Microsoft Sans Serif", 8F));
            title2.Name = "";
            title2.Text = "Legend";
            legend1.Header = title2;
            legend1.LabelsFont = new FontInfo(Color.Black, new Font("Microsoft Sans Serif", 8F));
            legend1.MarginX = 20;
            legend1.MarginY = 20;
            legend1.Name = "defaultLegend";
            legend1.Visible = false;
            chartCtrlChannels.Legends.AddRange(new Legend[] { legend1 });
            chartCtrlChannels.Name = "chartCtrlChannels";
            series1.AxisX = axis1;
            series1.AxisY = axis3;
            series1.ChartArea = chartArea1;
            series1.Legend = legend1;
            series1.LegendText = "";
            series1.Name = "channels";
            series1.Properties = new CustomProperties(new KeyValuePair[] { new KeyValuePair("Backdrop", new Backdrop(GradientType.Vertical, Color.Red, Color.Red)), new KeyValuePair("Gap", 0F) });
            series1.Type = ChartType.StackedBar;
            series1.ValueMembersY = null;
            series1.ValueMemberX = null;
            series2.AxisX = axis1;
            series2.AxisY = axis3;
            series2.ChartArea = chartArea1;
            series2.Legend = legend1;
            series2.LegendText = "";
            series2.Name = "backChannels";
            series2.Properties = new CustomProperties(new KeyValuePair[] { new KeyValuePair("Gap", 0F) });
            series2.Type = ChartType.StackedBar;
            series2.ValueMembersY = null;
            series2.ValueMemberX = null;
            series3.AxisX = axis1;
            series3.AxisY = axis3;
            series3.ChartArea = chartArea1;
            series3.Legend = legend1;
            series3.LegendText = "";
            series3.Name = "labelSeries";
            series3.Properties = new CustomProperties(new KeyValuePair[] { new KeyValuePair("Backdrop", new Backdrop(Color.Transparent)), new KeyValuePair("Gap", 0F) });
            series3.Type = ChartType.Bar2D;
            series3.ValueMembersY = null;
            series3.ValueMemberX = null;
            chartCtrlChannels.Series.AddRange(new Series[] { series1, series2, series3 });
            chartCtrlChannels.Top = 0F;
            chartCtrlChannels.UIOptions = UIOptions.ForceHitTesting;
            chartCtrlChannels.Width = 2.1F;
            // 
            // groupHeader1
            // 
            groupHeader1.Controls.AddRange(new ARControl[] { lblMemoryID });
            groupHeader1.Height = 0.1F;
            groupHeader1.Name = "groupHeader1";
            // 
            // lblMemoryID
            // 
            lblMemoryID.Border.BottomColor = Color.Black;
            lblMemoryID.Border.BottomStyle = BorderLineStyle.None;
            lblMemoryID.Border.LeftColor = Color.Black;
            lblMemoryID.Border.LeftStyle = BorderLineStyle.None;
            lblMemoryID.Border.RightColor = Color.Black;
            lblMemoryID.Border.RightStyle = BorderLineStyle.None;
            lblMemoryID.Border.TopColor = Color.Black;
            lblMemoryID.Border.TopStyle = BorderLineStyle.None;
            lblMemoryID.Height = 0.09F;
            lblMemoryID.HyperLink = null;
            lblMemoryID.Left = 0F;
            lblMemoryID.Name = "lblMemoryID";
            lblMemoryID.Style = "color: Black; ddo-char-set: 0; text-align: center; font-weight: bold; font-size: 5pt; vertical-align: middle; ";
            lblMemoryID.Text = "Memory";
            lblMemoryID.Top = 0F;
            lblMemoryID.Width = 1.875F;
            // 
            // groupFooter1
            // 
            groupFooter1.Height = 0F;
            groupFooter1.Name = "groupFooter1";
            groupFooter1.Visible = false;
            // 
            // AFChartSubReport
            // 
            MasterReport = false;
            PageSettings.PaperHeight = 11F;
            PageSettings.PaperWidth = 8.5F;
            PrintWidth = 1.875F;
            Sections.Add(groupHeader1);
            Sections.Add(detail);
            Sections.Add(groupFooter1);
            StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
            StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ReportStart += new EventHandler(AFChartSubReport_ReportStart);
            ((System.ComponentModel.ISupportInitialize)imgBack).EndInit();
            ((System.ComponentModel.ISupportInitialize)chartCtrlChannels).EndInit();
            ((System.ComponentModel.ISupportInitialize)lblMemoryID).EndInit();
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Draws the rounded gradient background of the chart.
        /// </summary>
        private sealed class ChartVerticalGradientBackgroundAdapter : IDisposable
        {
            #region Fields

            /// <summary>
            /// Pixels per inch. Draw multiplies inch sizes by this value and stamps it on the
            /// bitmap, so the image maps back to its original inch size.
            /// </summary>
            private const float ImageResolution = 300f;

            private readonly Font font = new Font("Arial", 6f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            private readonly Brush brush = new SolidBrush(Color.DimGray);

            private bool disposed;

            #endregion
            #region Construction

            /// <summary>
            /// Primary constructor.
            /// </summary>
            public ChartVerticalGradientBackgroundAdapter()
            { }

            /// <summary>
            /// The finalizer passes false, so the font and brush are not disposed on this path.
            /// </summary>
            ~ChartVerticalGradientBackgroundAdapter()
            {
                Dispose(false);
            }

            #endregion
            #region Public Methods


            /// <summary>
            /// Traces a closed rounded rectangle in bitmap pixels, fills it with a vertical
            /// gradient and strokes a border. It then writes four strings: two near the top at y =
            /// 8, two 38 pixels above the bottom. The path is inset by half the pen width, 2
            /// pixels, so the 4-pixel border stays inside the bitmap. Corners use 60-pixel arcs.
            /// </summary>
            public Bitmap Draw(float xWidth, float xHeight, AdaptiveFeatureMemoryElement memoryElement)
            {
                Color color1 = DataLogColors.ChartGradientColors.ChartBackColor1;
                Color color2 = DataLogColors.ChartGradientColors.ChartBackColor2;
                Color borderColor = DataLogColors.DecorationColors.BorderColor;
                const int cornerRadiusInPoints = 60;
                const float borderWidthInPoints = 4;
                // The translated strings act as format patterns with activeValue and setting as
                // their single argument.
                string strActiveValue = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.Reports_DataLog_Tags_ActiveValue), memoryElement.activeValue);
                string strSettingValue = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.Reports_DataLog_Tags_AdaptTime), memoryElement.setting);

                // With the picture's 1.87 × 0.65 inches this gives 561 × 195 pixels.
                int width = Convert.ToInt32(ImageResolution * xWidth);
                int height = Convert.ToInt32(ImageResolution * xHeight);
                float halfBorderWidthInPoints = borderWidthInPoints / 2;

                Bitmap bitmap = new Bitmap(width, height);
                bitmap.SetResolution(ImageResolution, ImageResolution);

                Graphics g = Graphics.FromImage(bitmap);

                using (Pen pen = new Pen(borderColor, borderWidthInPoints))
                using (GraphicsPath path = new GraphicsPath())
                using (LinearGradientBrush gradientBrush = new LinearGradientBrush(new Rectangle(0, 0, width, height), color1, color2, LinearGradientMode.Vertical))
                {
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawRectangle(new Pen(Color.Transparent, cornerRadiusInPoints), 0, 0, width, height);

                    // Clockwise from the top-left corner: each arc is followed by the straight
                    // edge leading to the next corner.
                    path.AddArc(halfBorderWidthInPoints, halfBorderWidthInPoints, cornerRadiusInPoints, cornerRadiusInPoints, 180, 90);
                    path.AddLine(cornerRadiusInPoints, halfBorderWidthInPoints, width - cornerRadiusInPoints, halfBorderWidthInPoints);
                    path.AddArc(width - cornerRadiusInPoints - halfBorderWidthInPoints, halfBorderWidthInPoints, cornerRadiusInPoints, cornerRadiusInPoints, 270, 90);
                    path.AddLine(width - halfBorderWidthInPoints, cornerRadiusInPoints, width - halfBorderWidthInPoints, height - cornerRadiusInPoints); 
                    path.AddArc(width - halfBorderWidthInPoints - cornerRadiusInPoints, height - halfBorderWidthInPoints - cornerRadiusInPoints, cornerRadiusInPoints, cornerRadiusInPoints, 0, 90); 
                    path.AddLine(width - cornerRadiusInPoints, height - halfBorderWidthInPoints, cornerRadiusInPoints, height - halfBorderWidthInPoints); 
                    path.AddArc(halfBorderWidthInPoints, height - halfBorderWidthInPoints - cornerRadiusInPoints, cornerRadiusInPoints, cornerRadiusInPoints, 90, 90);
                    path.AddLine(halfBorderWidthInPoints, height - cornerRadiusInPoints, halfBorderWidthInPoints, cornerRadiusInPoints);
                    path.CloseFigure();

                    // The fill comes before the stroke, so the border is drawn on top of the
                    // gradient edge.
                    g.FillPath(gradientBrush, path);
                    g.DrawPath(pen, path);

                    g.DrawString(AudiologyTranslator.GetString(AudiologyStringKeys.Reports_DataLog_Tags_Afc), font, this.brush, halfBorderWidthInPoints + 7, height - 38);

                    g.DrawString(strActiveValue, font, brush, halfBorderWidthInPoints + 7, 8);

                    // The setting text is measured so it can be right-aligned 7 pixels from the
                    // right edge. The bottom label's x position also uses this width.
                    SizeF sizef = g.MeasureString(strSettingValue, font);
                    g.DrawString(strSettingValue, font, brush, width - sizef.Width - 7, 8);

                    g.DrawString(AudiologyTranslator.GetString(AudiologyStringKeys.Reports_DataLog_Tags_TimeSeconds), font, brush, (width - sizef.Width) / 2, height - 38);

                    // The using blocks release the pen, path and gradient brush. The bitmap itself
                    // goes to the caller, which owns it.
                    return bitmap;
                }
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private void Dispose(bool dispose)
            {
                // The flag makes repeated calls harmless; the font and brush are released only on
                // the first call with dispose set to true.
                if (!disposed)
                {
                    if (dispose)
                    {
                        if (brush != null)
                            brush.Dispose();
                        if (font != null)
                            font.Dispose();
                    }
                }
                disposed = true;
            }

            #endregion
        }

        #endregion
    }
}
