/*
 * Builds a small ActiveReports panel that lists sweep usage rows (setting, function, sweep up,
 * tap, sweep down), with captions on the left and values read from XML data fields on the right.
 * The constructor creates the controls, applies translated captions and stores an instrument
 * color, which the detail format handler later uses to recolor the panel.
 */
using System.Drawing;
using DataDynamics.ActiveReports;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    public class SweepTechnology : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// Read only in detail_Format, so it must be set before the report runs.
        /// </summary>
        private Color _haInstrumentColor;
        private Shape shapeSweepTechnology;
        private Label lblAvgDailyCount;
        private Shape shapeSweepTableHeader;
        private Shape shapeSweepTable;
        private Shape shapeFunction;
        private Shape shapeSweepUp;
        private Shape shapeSetting;
        private Shape shapeSweepDown;
        private Shape shapeTap;
        private Label lblSweep;
        private Label lblFunction;
        private Label lblSettingValue;
        private Label lblSetting;
        private Label lblSweepUpValue;
        private Label lblSweepUp;
        private Label lblTap;
        private Label lblTapValue;
        private Label lblSweepDownValue;
        private Label lblSweepDown;

        public SweepTechnology(Color haInstrumentColor)
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the labels. It overwrites captions
            // set there, so lblFunction ends up with the Function key rather than SweepFunction.
            Localize(this);
            _haInstrumentColor = haInstrumentColor;
        }

        public void Localize(DataDynamics.ActiveReports.ActiveReport target)
        {
            lblFunction.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Function);
            lblAvgDailyCount.Text = AudiologyTranslator.GetString(AudiologyStringKeys.AverageDailyCount);
            lblSweepDown.Text = AudiologyTranslator.GetString(AudiologyStringKeys.SweepDown);
            lblSetting.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Setting);
            lblSweep.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Sweep);
            lblSweepUp.Text = AudiologyTranslator.GetString(AudiologyStringKeys.SweepUp);
            lblTap.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Tap);

        }

        private void detail_Format(object sender, System.EventArgs e)
        {
            // For the default ear color, the designer colors stay: a WhiteSmoke rounded panel and
            // uncolored table shapes.
            if (_haInstrumentColor != DataLogColors.EarColors.DefaultEar)
            {
                shapeSweepTechnology.LineColor = _haInstrumentColor;
                shapeSweepTableHeader.BackColor = DataLogColors.DecorationColors.TableColor;
                shapeSweepTable.BackColor = DataLogColors.DecorationColors.TableBodyColor;
                shapeFunction.BackColor = DataLogColors.DecorationColors.TableColor;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a panel 2.6 by 1.5 inches. The caption column runs from 0.05 to 0.90, and
        /// values start at 0.91. Rows are 0.16 tall at tops 0.27, 0.43, 0.58, 0.74 and 0.90.
        /// </summary>
        private void InitializeComponent()
        {
            this.shapeSweepTechnology = new Shape();
            this.shapeFunction = new Shape();
            this.shapeSweepTableHeader = new Shape();
            this.shapeSweepTable = new Shape();
            this.lblSweep = new Label();
            this.shapeSetting = new Shape();
            this.shapeTap = new Shape();
            this.lblFunction = new Label();
            this.lblSetting = new Label();
            this.lblSettingValue = new Label();
            this.lblSweepUp = new Label();
            this.lblSweepUpValue = new Label();
            this.lblTap = new Label();
            this.lblTapValue = new Label();
            this.shapeSweepDown = new Shape();
            this.lblSweepDown = new Label();
            this.lblSweepDownValue = new Label();
            this.shapeSweepUp = new Shape();
            this.lblAvgDailyCount = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.lblSweep)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFunction)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSetting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSettingValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSweepUp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSweepUpValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblTap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblTapValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSweepDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSweepDownValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAvgDailyCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new ARControl[] {
                this.shapeSweepTechnology,
                this.shapeSweepTable,
                this.shapeFunction,
                this.shapeSweepTableHeader,
                this.lblSweep,
                this.shapeSetting,
                this.shapeTap,
                this.lblSetting,
                this.lblSettingValue,
                this.lblSweepUp,
                this.lblSweepUpValue,
                this.lblTap,
                this.lblTapValue,
                this.shapeSweepDown,
                this.lblSweepDown,
                this.lblSweepDownValue,
                this.shapeSweepUp,
                this.lblFunction,
                this.lblAvgDailyCount});
            this.detail.Height = 1.5F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // shapeSweepTechnology
            // 
            this.shapeSweepTechnology.BackColor = Color.WhiteSmoke;
            this.shapeSweepTechnology.Border.BottomColor = Color.Black;
            this.shapeSweepTechnology.Border.BottomStyle = BorderLineStyle.None;
            this.shapeSweepTechnology.Border.LeftColor = Color.Black;
            this.shapeSweepTechnology.Border.LeftStyle = BorderLineStyle.None;
            this.shapeSweepTechnology.Border.RightColor = Color.Black;
            this.shapeSweepTechnology.Border.RightStyle = BorderLineStyle.None;
            this.shapeSweepTechnology.Border.TopColor = Color.Black;
            this.shapeSweepTechnology.Border.TopStyle = BorderLineStyle.None;
            this.shapeSweepTechnology.Height = 1.5F;
            this.shapeSweepTechnology.Left = 0F;
            this.shapeSweepTechnology.LineWeight = 3F;
            this.shapeSweepTechnology.Name = "shapeSweepTechnology";
            this.shapeSweepTechnology.RoundingRadius = 25F;
            this.shapeSweepTechnology.Style = ShapeType.RoundRect;
            this.shapeSweepTechnology.Top = 0F;
            this.shapeSweepTechnology.Width = 2.6F;
            // 
            // shapeFunction
            // 
            this.shapeFunction.Border.BottomColor = Color.Black;
            this.shapeFunction.Border.BottomStyle = BorderLineStyle.None;
            this.shapeFunction.Border.LeftColor = Color.Black;
            this.shapeFunction.Border.LeftStyle = BorderLineStyle.None;
            this.shapeFunction.Border.RightColor = Color.Black;
            this.shapeFunction.Border.RightStyle = BorderLineStyle.None;
            this.shapeFunction.Border.TopColor = Color.Black;
            this.shapeFunction.Border.TopStyle = BorderLineStyle.None;
            this.shapeFunction.Height = 0.16F;
            this.shapeFunction.Left = 0.05F;
            this.shapeFunction.LineColor = Color.FromArgb(153, 153, 153);
            this.shapeFunction.Name = "shapeFunction";
            this.shapeFunction.RoundingRadius = 9.999999F;
            this.shapeFunction.Top = 0.43F;
            this.shapeFunction.Width = 2.5F;
            // 
            // shapeSweepTableHeader
            // 
            this.shapeSweepTableHeader.Border.BottomColor = Color.Black;
            this.shapeSweepTableHeader.Border.BottomStyle = BorderLineStyle.None;
            this.shapeSweepTableHeader.Border.LeftColor = Color.Black;
            this.shapeSweepTableHeader.Border.LeftStyle = BorderLineStyle.None;
            this.shapeSweepTableHeader.Border.RightColor = Color.Black;
            this.shapeSweepTableHeader.Border.RightStyle = BorderLineStyle.None;
            this.shapeSweepTableHeader.Border.TopColor = Color.Black;
            this.shapeSweepTableHeader.Border.TopStyle = BorderLineStyle.None;
            this.shapeSweepTableHeader.Height = 0.78F;
            this.shapeSweepTableHeader.Left = 0.05F;
            this.shapeSweepTableHeader.LineColor = Color.FromArgb(153, 153, 153);
            this.shapeSweepTableHeader.Name = "shapeSweepTableHeader";
            this.shapeSweepTableHeader.RoundingRadius = 9.999999F;
            this.shapeSweepTableHeader.Top = 0.27F;
            this.shapeSweepTableHeader.Width = 0.85F;
            // 
            // shapeSweepTable
            // 
            this.shapeSweepTable.Border.BottomColor = Color.Black;
            this.shapeSweepTable.Border.BottomStyle = BorderLineStyle.None;
            this.shapeSweepTable.Border.LeftColor = Color.Black;
            this.shapeSweepTable.Border.LeftStyle = BorderLineStyle.None;
            this.shapeSweepTable.Border.RightColor = Color.Black;
            this.shapeSweepTable.Border.RightStyle = BorderLineStyle.None;
            this.shapeSweepTable.Border.TopColor = Color.Black;
            this.shapeSweepTable.Border.TopStyle = BorderLineStyle.None;
            this.shapeSweepTable.Height = 0.78F;
            this.shapeSweepTable.Left = 0.91F;
            this.shapeSweepTable.LineColor = Color.FromArgb(153, 153, 153);
            this.shapeSweepTable.Name = "shapeSweepTable";
            this.shapeSweepTable.RoundingRadius = 9.999999F;
            this.shapeSweepTable.Top = 0.27F;
            this.shapeSweepTable.Width = 1.65F;
            // 
            // lblSweep
            // 
            this.lblSweep.Border.BottomColor = Color.Black;
            this.lblSweep.Border.BottomStyle = BorderLineStyle.None;
            this.lblSweep.Border.LeftColor = Color.Black;
            this.lblSweep.Border.LeftStyle = BorderLineStyle.None;
            this.lblSweep.Border.RightColor = Color.Black;
            this.lblSweep.Border.RightStyle = BorderLineStyle.None;
            this.lblSweep.Border.TopColor = Color.Black;
            this.lblSweep.Border.TopStyle = BorderLineStyle.None;
            this.lblSweep.Height = 0.2F;
            this.lblSweep.HyperLink = null;
            this.lblSweep.Left = 0.1F;
            this.lblSweep.Name = "lblSweep";
            this.lblSweep.Style = "font-weight: bold; font-size: 11pt; ";
            this.lblSweep.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Sweep);
            this.lblSweep.Top = 0.05F;
            this.lblSweep.Width = 1.813F;
            // 
            // shapeSetting
            // 
            this.shapeSetting.Border.BottomColor = Color.Black;
            this.shapeSetting.Border.BottomStyle = BorderLineStyle.None;
            this.shapeSetting.Border.LeftColor = Color.Black;
            this.shapeSetting.Border.LeftStyle = BorderLineStyle.None;
            this.shapeSetting.Border.RightColor = Color.Black;
            this.shapeSetting.Border.RightStyle = BorderLineStyle.None;
            this.shapeSetting.Border.TopColor = Color.Black;
            this.shapeSetting.Border.TopStyle = BorderLineStyle.None;
            this.shapeSetting.Height = 0.16F;
            this.shapeSetting.Left = 0.05F;
            this.shapeSetting.LineColor = Color.FromArgb(153, 153, 153);
            this.shapeSetting.Name = "shapeSetting";
            this.shapeSetting.RoundingRadius = 9.999999F;
            this.shapeSetting.Top = 0.27F;
            this.shapeSetting.Width = 2.5F;
            // 
            // shapeTap
            // 
            this.shapeTap.Border.BottomColor = Color.Black;
            this.shapeTap.Border.BottomStyle = BorderLineStyle.None;
            this.shapeTap.Border.LeftColor = Color.Black;
            this.shapeTap.Border.LeftStyle = BorderLineStyle.None;
            this.shapeTap.Border.RightColor = Color.Black;
            this.shapeTap.Border.RightStyle = BorderLineStyle.None;
            this.shapeTap.Border.TopColor = Color.Black;
            this.shapeTap.Border.TopStyle = BorderLineStyle.None;
            this.shapeTap.Height = 0.16F;
            this.shapeTap.Left = 0.05F;
            this.shapeTap.LineColor = Color.FromArgb(153, 153, 153);
            this.shapeTap.Name = "shapeTap";
            this.shapeTap.RoundingRadius = 9.999999F;
            this.shapeTap.Top = 0.74F;
            this.shapeTap.Width = 2.5F;
            // 
            // lblFunction
            // 
            this.lblFunction.Border.BottomColor = Color.Black;
            this.lblFunction.Border.BottomStyle = BorderLineStyle.None;
            this.lblFunction.Border.LeftColor = Color.Black;
            this.lblFunction.Border.LeftStyle = BorderLineStyle.None;
            this.lblFunction.Border.RightColor = Color.Black;
            this.lblFunction.Border.RightStyle = BorderLineStyle.None;
            this.lblFunction.Border.TopColor = Color.Black;
            this.lblFunction.Border.TopStyle = BorderLineStyle.None;
            this.lblFunction.Height = 0.14F;
            this.lblFunction.HyperLink = null;
            this.lblFunction.Left = 0.1F;
            this.lblFunction.Name = "lblFunction";
            this.lblFunction.Style = "font-weight: bold; font-size: 7pt; ";
            this.lblFunction.Text = AudiologyTranslator.GetString(AudiologyStringKeys.SweepFunction);
            this.lblFunction.Top = 0.44F;
            this.lblFunction.Width = 0.75F;
            // 
            // lblSetting
            // 
            this.lblSetting.Border.BottomColor = Color.Black;
            this.lblSetting.Border.BottomStyle = BorderLineStyle.None;
            this.lblSetting.Border.LeftColor = Color.Black;
            this.lblSetting.Border.LeftStyle = BorderLineStyle.None;
            this.lblSetting.Border.RightColor = Color.Black;
            this.lblSetting.Border.RightStyle = BorderLineStyle.None;
            this.lblSetting.Border.TopColor = Color.Black;
            this.lblSetting.Border.TopStyle = BorderLineStyle.None;
            this.lblSetting.Height = 0.14F;
            this.lblSetting.HyperLink = null;
            this.lblSetting.Left = 0.1F;
            this.lblSetting.Name = "lblSetting";
            this.lblSetting.Style = "font-weight: bold; font-size: 7pt; ";
            this.lblSetting.Text = AudiologyTranslator.GetString(AudiologyStringKeys.SweepSetting);
            this.lblSetting.Top = 0.28F;
            this.lblSetting.Width = 0.75F;
            // 
            // lblSettingValue
            // 
            this.lblSettingValue.Border.BottomColor = Color.Black;
            this.lblSettingValue.Border.BottomStyle = BorderLineStyle.None;
            this.lblSettingValue.Border.LeftColor = Color.Black;
            this.lblSettingValue.Border.LeftStyle = BorderLineStyle.None;
            this.lblSettingValue.Border.RightColor = Color.Black;
            this.lblSettingValue.Border.RightStyle = BorderLineStyle.None;
            this.lblSettingValue.Border.TopColor = Color.Black;
            this.lblSettingValue.Border.TopStyle = BorderLineStyle.None;
            this.lblSettingValue.DataField = "ns:sweepTechnologyData//@setting";
            this.lblSettingValue.Height = 0.14F;
            this.lblSettingValue.HyperLink = null;
            this.lblSettingValue.Left = 0.938F;
            this.lblSettingValue.Name = "lblSettingValue";
            this.lblSettingValue.Style = "text-align: center; font-weight: bold; font-size: 7pt; vertical-align: top; ";
            this.lblSettingValue.Text = AudiologyTranslator.GetString(AudiologyStringKeys.SweepSettingValue);
            this.lblSettingValue.Top = 0.28F;
            this.lblSettingValue.Width = 1.55F;
            // 
            // lblSweepUp
            // 
            this.lblSweepUp.Border.BottomColor = Color.Black;
            this.lblSweepUp.Border.BottomStyle = BorderLineStyle.None;
            this.lblSweepUp.Border.LeftColor = Color.Black;
            this.lblSweepUp.Border.LeftStyle = BorderLineStyle.None;
            this.lblSweepUp.Border.RightColor = Color.Black;
            this.lblSweepUp.Border.RightStyle = BorderLineStyle.None;
            this.lblSweepUp.Border.TopColor = Color.Black;
            this.lblSweepUp.Border.TopStyle = BorderLineStyle.None;
            this.lblSweepUp.Height = 0.14F;
            this.lblSweepUp.HyperLink = null;
            this.lblSweepUp.Left = 0.1F;
            this.lblSweepUp.Name = "lblSweepUp";
            this.lblSweepUp.Style = "font-weight: bold; font-size: 7pt; ";
            this.lblSweepUp.Text = AudiologyTranslator.GetString(AudiologyStringKeys.SweepUp);
            this.lblSweepUp.Top = 0.59F;
            this.lblSweepUp.Width = 0.75F;
            // 
            // lblSweepUpValue
            // 
            this.lblSweepUpValue.Border.BottomColor = Color.Black;
            this.lblSweepUpValue.Border.BottomStyle = BorderLineStyle.None;
            this.lblSweepUpValue.Border.LeftColor = Color.Black;
            this.lblSweepUpValue.Border.LeftStyle = BorderLineStyle.None;
            this.lblSweepUpValue.Border.RightColor = Color.Black;
            this.lblSweepUpValue.Border.RightStyle = BorderLineStyle.None;
            this.lblSweepUpValue.Border.TopColor = Color.Black;
            this.lblSweepUpValue.Border.TopStyle = BorderLineStyle.None;
            this.lblSweepUpValue.DataField = "ns:sweepTechnologyData//@sweepUp";
            this.lblSweepUpValue.Height = 0.14F;
            this.lblSweepUpValue.HyperLink = null;
            this.lblSweepUpValue.Left = 0.95F;
            this.lblSweepUpValue.Name = "lblSweepUpValue";
            this.lblSweepUpValue.Style = "text-align: center; font-weight: bold; font-size: 7pt; vertical-align: top; ";
            this.lblSweepUpValue.Text = "";
            this.lblSweepUpValue.Top = 0.59F;
            this.lblSweepUpValue.Width = 1.55F;
            // 
            // lblTap
            // 
            this.lblTap.Border.BottomColor = Color.Black;
            this.lblTap.Border.BottomStyle = BorderLineStyle.None;
            this.lblTap.Border.LeftColor = Color.Black;
            this.lblTap.Border.LeftStyle = BorderLineStyle.None;
            this.lblTap.Border.RightColor = Color.Black;
            this.lblTap.Border.RightStyle = BorderLineStyle.None;
            this.lblTap.Border.TopColor = Color.Black;
            this.lblTap.Border.TopStyle = BorderLineStyle.None;
            this.lblTap.Height = 0.14F;
            this.lblTap.HyperLink = null;
            this.lblTap.Left = 0.1F;
            this.lblTap.Name = "lblTap";
            this.lblTap.Style = "font-weight: bold; font-size: 7pt; ";
            this.lblTap.Text = AudiologyTranslator.GetString(AudiologyStringKeys.Tap);
            this.lblTap.Top = 0.75F;
            this.lblTap.Width = 0.75F;
            // 
            // lblTapValue
            // 
            this.lblTapValue.Border.BottomColor = Color.Black;
            this.lblTapValue.Border.BottomStyle = BorderLineStyle.None;
            this.lblTapValue.Border.LeftColor = Color.Black;
            this.lblTapValue.Border.LeftStyle = BorderLineStyle.None;
            this.lblTapValue.Border.RightColor = Color.Black;
            this.lblTapValue.Border.RightStyle = BorderLineStyle.None;
            this.lblTapValue.Border.TopColor = Color.Black;
            this.lblTapValue.Border.TopStyle = BorderLineStyle.None;
            this.lblTapValue.DataField = "ns:sweepTechnologyData//@tap";
            this.lblTapValue.Height = 0.14F;
            this.lblTapValue.HyperLink = null;
            this.lblTapValue.Left = 0.95F;
            this.lblTapValue.Name = "lblTapValue";
            this.lblTapValue.Style = "text-align: center; font-weight: bold; font-size: 7pt; vertical-align: top; ";
            this.lblTapValue.Text = "";
            this.lblTapValue.Top = 0.75F;
            this.lblTapValue.Width = 1.55F;
            // 
            // shapeSweepDown
            // 
            this.shapeSweepDown.Border.BottomColor = Color.Black;
            this.shapeSweepDown.Border.BottomStyle = BorderLineStyle.None;
            this.shapeSweepDown.Border.LeftColor = Color.Black;
            this.shapeSweepDown.Border.LeftStyle = BorderLineStyle.None;
            this.shapeSweepDown.Border.RightColor = Color.Black;
            this.shapeSweepDown.Border.RightStyle = BorderLineStyle.None;
            this.shapeSweepDown.Border.TopColor = Color.Black;
            this.shapeSweepDown.Border.TopStyle = BorderLineStyle.None;
            this.shapeSweepDown.Height = 0.16F;
            this.shapeSweepDown.Left = 0.05F;
            this.shapeSweepDown.LineColor = Color.FromArgb(153, 153, 153);
            this.shapeSweepDown.Name = "shapeSweepDown";
            this.shapeSweepDown.RoundingRadius = 9.999999F;
            this.shapeSweepDown.Top = 0.9F;
            this.shapeSweepDown.Width = 2.5F;
            // 
            // lblSweepDown
            // 
            this.lblSweepDown.Border.BottomColor = Color.Black;
            this.lblSweepDown.Border.BottomStyle = BorderLineStyle.None;
            this.lblSweepDown.Border.LeftColor = Color.Black;
            this.lblSweepDown.Border.LeftStyle = BorderLineStyle.None;
            this.lblSweepDown.Border.RightColor = Color.Black;
            this.lblSweepDown.Border.RightStyle = BorderLineStyle.None;
            this.lblSweepDown.Border.TopColor = Color.Black;
            this.lblSweepDown.Border.TopStyle = BorderLineStyle.None;
            this.lblSweepDown.Height = 0.14F;
            this.lblSweepDown.HyperLink = null;
            this.lblSweepDown.Left = 0.1F;
            this.lblSweepDown.Name = "lblSweepDown";
            this.lblSweepDown.Style = "font-weight: bold; font-size: 7pt; ";
            this.lblSweepDown.Text = AudiologyTranslator.GetString(AudiologyStringKeys.SweepDown);
            this.lblSweepDown.Top = 0.91F;
            this.lblSweepDown.Width = 0.75F;
            // 
            // lblSweepDownValue
            // 
            this.lblSweepDownValue.Border.BottomColor = Color.Black;
            this.lblSweepDownValue.Border.BottomStyle = BorderLineStyle.None;
            this.lblSweepDownValue.Border.LeftColor = Color.Black;
            this.lblSweepDownValue.Border.LeftStyle = BorderLineStyle.None;
            this.lblSweepDownValue.Border.RightColor = Color.Black;
            this.lblSweepDownValue.Border.RightStyle = BorderLineStyle.None;
            this.lblSweepDownValue.Border.TopColor = Color.Black;
            this.lblSweepDownValue.Border.TopStyle = BorderLineStyle.None;
            this.lblSweepDownValue.DataField = "ns:sweepTechnologyData//@sweepDown";
            this.lblSweepDownValue.Height = 0.14F;
            this.lblSweepDownValue.HyperLink = null;
            this.lblSweepDownValue.Left = 0.95F;
            this.lblSweepDownValue.Name = "lblSweepDownValue";
            this.lblSweepDownValue.Style = "text-align: center; font-weight: bold; font-size: 7pt; vertical-align: middle; ";
            this.lblSweepDownValue.Text = "";
            this.lblSweepDownValue.Top = 0.91F;
            this.lblSweepDownValue.Width = 1.55F;
            // 
            // shapeSweepUp
            // 
            this.shapeSweepUp.Border.BottomColor = Color.Black;
            this.shapeSweepUp.Border.BottomStyle = BorderLineStyle.None;
            this.shapeSweepUp.Border.LeftColor = Color.Black;
            this.shapeSweepUp.Border.LeftStyle = BorderLineStyle.None;
            this.shapeSweepUp.Border.RightColor = Color.Black;
            this.shapeSweepUp.Border.RightStyle = BorderLineStyle.None;
            this.shapeSweepUp.Border.TopColor = Color.Black;
            this.shapeSweepUp.Border.TopStyle = BorderLineStyle.None;
            this.shapeSweepUp.Height = 0.16F;
            this.shapeSweepUp.Left = 0.05F;
            this.shapeSweepUp.LineColor = Color.FromArgb(153, 153, 153);
            this.shapeSweepUp.Name = "shapeSweepUp";
            this.shapeSweepUp.RoundingRadius = 9.999999F;
            this.shapeSweepUp.Top = 0.58F;
            this.shapeSweepUp.Width = 2.5F;
            // 
            // lblAvgDailyCount
            // 
            this.lblAvgDailyCount.Border.BottomColor = Color.Black;
            this.lblAvgDailyCount.Border.BottomStyle = BorderLineStyle.None;
            this.lblAvgDailyCount.Border.LeftColor = Color.Black;
            this.lblAvgDailyCount.Border.LeftStyle = BorderLineStyle.None;
            this.lblAvgDailyCount.Border.RightColor = Color.Black;
            this.lblAvgDailyCount.Border.RightStyle = BorderLineStyle.None;
            this.lblAvgDailyCount.Border.TopColor = Color.Black;
            this.lblAvgDailyCount.Border.TopStyle = BorderLineStyle.None;
            this.lblAvgDailyCount.Height = 0.14F;
            this.lblAvgDailyCount.HyperLink = null;
            this.lblAvgDailyCount.Left = 0.95F;
            this.lblAvgDailyCount.Name = "lblAvgDailyCount";
            this.lblAvgDailyCount.Style = "text-align: center; font-weight: bold; font-size: 7pt; vertical-align: top; ";
            this.lblAvgDailyCount.Text = AudiologyTranslator.GetString(AudiologyStringKeys.AverageDailyCount);
            this.lblAvgDailyCount.Top = 0.44F;
            this.lblAvgDailyCount.Width = 1.55F;
            // 
            // SweepTechnology
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 2.6F;
            this.Sections.Add(this.detail);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.lblSweep)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblFunction)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSetting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSettingValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSweepUp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSweepUpValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblTap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblTapValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSweepDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSweepDownValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAvgDailyCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
