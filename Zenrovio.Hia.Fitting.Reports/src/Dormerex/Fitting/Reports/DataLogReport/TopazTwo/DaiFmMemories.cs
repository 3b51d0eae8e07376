/*
 * Lays out a four-column data-log table as a non-master report 5 inches wide, with a grey header
 * row of bold headings over one detail row per record. The detail labels take their text from the
 * record fields @id, @setting, @avgInputLevel and @usageDAI. The constructor builds every control
 * in InitializeComponent and then calls Localize, which sets the header texts a second time. Each
 * row is drawn as outlined shapes with a label placed inside.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Resources;

using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;

using InspireStringEnums;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    /// <summary>
    /// Summary description for DaiFmMemories.
    /// </summary>
    public class DaiFmMemories : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// Each value label sits inset within its 0.15 inch shape. For example, lblMemoryValue
        /// spans 0.05 to 0.75 inside shapeMemory, which spans 0 to 0.8.
        /// </summary>
        private DataDynamics.ActiveReports.Label lblMemoryValue;
        private DataDynamics.ActiveReports.Shape shapeMemory;
        private DataDynamics.ActiveReports.Label lblUsageFmValue;
        private DataDynamics.ActiveReports.Shape shapeAvgInputLevel;
        private DataDynamics.ActiveReports.Shape shapeUsageFM;
        private DataDynamics.ActiveReports.Shape shapeSetting;
        /// <summary>
        /// Its inset is only 0.02 inches: it runs from 0.82 to 1.98 inside shapeSetting, which runs
        /// from 0.8 to 2.0.
        /// </summary>
        private DataDynamics.ActiveReports.Label lblSettingValue;
        private DataDynamics.ActiveReports.Label lblAvgInputLevelValue;
        /// <summary>
        /// Has the same 0.15 inch height as the detail section, so headings and value rows share
        /// one row pitch.
        /// </summary>
        private DataDynamics.ActiveReports.GroupHeader groupHeader;
        private DataDynamics.ActiveReports.Label lblMemory;
        private DataDynamics.ActiveReports.Shape shape1;
        private DataDynamics.ActiveReports.Shape shape2;
        private DataDynamics.ActiveReports.Shape shape3;
        private DataDynamics.ActiveReports.Shape shape5;
        private DataDynamics.ActiveReports.Label lblSetting;
        /// <summary>
        /// Its text is right-aligned, while its value label below is centered.
        /// </summary>
        private DataDynamics.ActiveReports.Label lblAvgInputLevel;
        private DataDynamics.ActiveReports.Label lblUsageDAI;
        /// <summary>
        /// Its zero height means the footer adds no space.
        /// </summary>
        private DataDynamics.ActiveReports.GroupFooter groupFooter1;

        /// <summary>
        /// InitializeComponent must run first, since it creates the labels that Localize writes to.
        /// </summary>
        public DaiFmMemories()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Localize the text in the report
            Localize(this);
        }

        #region Localization

        /// <summary>
        /// Localizes the text for this report.
        /// </summary>
        /// <param name="target">The report to localize.</param>
        public void Localize(DataDynamics.ActiveReports.ActiveReport target)
        {
            // lblSetting gets DataLogDaiHeaderSettingLevel here, which replaces the DataLogSetting
            // text set in InitializeComponent.
            lblAvgInputLevel.Text = AudiologyTranslator.GetString(
                    AudiologyStringKeys.DataLogDaiHeaderInputLevel);
            // lblMemory, lblAvgInputLevel and lblUsageDAI get the same keys InitializeComponent
            // used, so on this pass only lblSetting gets different text.
            lblMemory.Text = AudiologyTranslator.GetString(
                    AudiologyStringKeys.DataLogDaiHeaderMemory);
            lblSetting.Text = AudiologyTranslator.GetString(
                    AudiologyStringKeys.DataLogDaiHeaderSettingLevel);
            lblUsageDAI.Text = AudiologyTranslator.GetString(
                    AudiologyStringKeys.DataLogDaiHeaderUsage);
        }
        
        #endregion
        /// <summary>
        /// Adds nothing to the base cleanup; the ResourceManager in InitializeComponent is a local
        /// variable and is not kept as a field.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region ActiveReport Designer generated code
        /// <summary>
        /// The header shapes (shape1, shape3, shape2, shape5) use the same Left and Width as the
        /// detail shapes, so headings line up with values. Their widths add up to the 5 inch
        /// PrintWidth: 0.8 + 1.2 + 1.3 + 1.7 = 5. Change both rows together.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DaiFmMemories));
            this.shapeMemory = new DataDynamics.ActiveReports.Shape();
            this.shapeUsageFM = new DataDynamics.ActiveReports.Shape();
            this.lblMemoryValue = new DataDynamics.ActiveReports.Label();
            this.lblUsageFmValue = new DataDynamics.ActiveReports.Label();
            this.shapeAvgInputLevel = new DataDynamics.ActiveReports.Shape();
            this.lblAvgInputLevelValue = new DataDynamics.ActiveReports.Label();
            this.shapeSetting = new DataDynamics.ActiveReports.Shape();
            this.lblSettingValue = new DataDynamics.ActiveReports.Label();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.lblMemory = new DataDynamics.ActiveReports.Label();
            this.shape1 = new DataDynamics.ActiveReports.Shape();
            this.shape2 = new DataDynamics.ActiveReports.Shape();
            this.shape3 = new DataDynamics.ActiveReports.Shape();
            this.shape5 = new DataDynamics.ActiveReports.Shape();
            this.lblSetting = new DataDynamics.ActiveReports.Label();
            this.lblAvgInputLevel = new DataDynamics.ActiveReports.Label();
            this.lblUsageDAI = new DataDynamics.ActiveReports.Label();
            this.groupFooter1 = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblUsageFmValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAvgInputLevelValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSettingValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSetting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAvgInputLevel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblUsageDAI)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.detail.BackColor = System.Drawing.Color.White;
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeMemory,
            this.shapeUsageFM,
            this.lblMemoryValue,
            this.lblUsageFmValue,
            this.shapeAvgInputLevel,
            this.lblAvgInputLevelValue,
            this.shapeSetting,
            this.lblSettingValue});
            this.detail.Height = 0.15F;
            this.detail.Name = "detail";
            // 
            // shapeMemory
            // 
            this.shapeMemory.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeMemory.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemory.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeMemory.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemory.Border.RightColor = System.Drawing.Color.Black;
            this.shapeMemory.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemory.Border.TopColor = System.Drawing.Color.Black;
            this.shapeMemory.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeMemory.Height = 0.15F;
            this.shapeMemory.Left = 0F;
            this.shapeMemory.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeMemory.Name = "shapeMemory";
            this.shapeMemory.RoundingRadius = 9.999999F;
            this.shapeMemory.Top = 0F;
            this.shapeMemory.Width = 0.8F;
            // 
            // shapeUsageFM
            // 
            this.shapeUsageFM.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeUsageFM.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeUsageFM.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeUsageFM.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeUsageFM.Border.RightColor = System.Drawing.Color.Black;
            this.shapeUsageFM.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeUsageFM.Border.TopColor = System.Drawing.Color.Black;
            this.shapeUsageFM.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeUsageFM.Height = 0.15F;
            this.shapeUsageFM.Left = 3.3F;
            this.shapeUsageFM.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeUsageFM.Name = "shapeUsageFM";
            this.shapeUsageFM.RoundingRadius = 9.999999F;
            this.shapeUsageFM.Top = 0F;
            this.shapeUsageFM.Width = 1.7F;
            // 
            // lblMemoryValue
            // 
            this.lblMemoryValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblMemoryValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblMemoryValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblMemoryValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblMemoryValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemoryValue.DataField = "@id";
            this.lblMemoryValue.Height = 0.13F;
            this.lblMemoryValue.HyperLink = null;
            this.lblMemoryValue.Left = 0.05F;
            this.lblMemoryValue.Name = "lblMemoryValue";
            this.lblMemoryValue.Style = "text-align: center; font-weight: normal; font-size: 7pt; vertical-align: middle; ";
            this.lblMemoryValue.Text = "";
            this.lblMemoryValue.Top = 0.01F;
            this.lblMemoryValue.Width = 0.7F;
            // 
            // lblUsageFmValue
            // 
            this.lblUsageFmValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblUsageFmValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblUsageFmValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblUsageFmValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblUsageFmValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblUsageFmValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblUsageFmValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblUsageFmValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblUsageFmValue.DataField = "@usageDAI";
            this.lblUsageFmValue.Height = 0.13F;
            this.lblUsageFmValue.HyperLink = null;
            this.lblUsageFmValue.Left = 3.35F;
            this.lblUsageFmValue.Name = "lblUsageFmValue";
            this.lblUsageFmValue.Style = "text-align: center; font-weight: normal; font-size: 7pt; white-space: nowrap; vert" +
    "ical-align: middle; ";
            this.lblUsageFmValue.Text = "";
            this.lblUsageFmValue.Top = 0.01F;
            this.lblUsageFmValue.Width = 1.6F;
            // 
            // shapeAvgInputLevel
            // 
            this.shapeAvgInputLevel.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeAvgInputLevel.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgInputLevel.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeAvgInputLevel.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgInputLevel.Border.RightColor = System.Drawing.Color.Black;
            this.shapeAvgInputLevel.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgInputLevel.Border.TopColor = System.Drawing.Color.Black;
            this.shapeAvgInputLevel.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAvgInputLevel.Height = 0.15F;
            this.shapeAvgInputLevel.Left = 2F;
            this.shapeAvgInputLevel.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeAvgInputLevel.Name = "shapeAvgInputLevel";
            this.shapeAvgInputLevel.RoundingRadius = 9.999999F;
            this.shapeAvgInputLevel.Top = 0F;
            this.shapeAvgInputLevel.Width = 1.3F;
            // 
            // lblAvgInputLevelValue
            // 
            this.lblAvgInputLevelValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblAvgInputLevelValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblAvgInputLevelValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblAvgInputLevelValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblAvgInputLevelValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblAvgInputLevelValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblAvgInputLevelValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblAvgInputLevelValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblAvgInputLevelValue.DataField = "@avgInputLevel";
            this.lblAvgInputLevelValue.Height = 0.13F;
            this.lblAvgInputLevelValue.HyperLink = null;
            this.lblAvgInputLevelValue.Left = 2.05F;
            this.lblAvgInputLevelValue.Name = "lblAvgInputLevelValue";
            this.lblAvgInputLevelValue.Style = "text-align: center; font-weight: normal; font-size: 7pt; white-space: nowrap; ver" +
    "tical-align: middle; ";
            this.lblAvgInputLevelValue.Text = "";
            this.lblAvgInputLevelValue.Top = 0.01F;
            this.lblAvgInputLevelValue.Width = 1.2F;
            // 
            // shapeSetting
            // 
            this.shapeSetting.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeSetting.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSetting.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeSetting.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSetting.Border.RightColor = System.Drawing.Color.Black;
            this.shapeSetting.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSetting.Border.TopColor = System.Drawing.Color.Black;
            this.shapeSetting.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSetting.Height = 0.15F;
            this.shapeSetting.Left = 0.8F;
            this.shapeSetting.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeSetting.Name = "shapeSetting";
            this.shapeSetting.RoundingRadius = 9.999999F;
            this.shapeSetting.Top = 0F;
            this.shapeSetting.Width = 1.2F;
            // 
            // lblSettingValue
            // 
            this.lblSettingValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblSettingValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSettingValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblSettingValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSettingValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblSettingValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSettingValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblSettingValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSettingValue.DataField = "@setting";
            this.lblSettingValue.Height = 0.13F;
            this.lblSettingValue.HyperLink = null;
            this.lblSettingValue.Left = 0.82F;
            this.lblSettingValue.Name = "lblSettingValue";
            this.lblSettingValue.Style = "text-center: : : : : : : : : : : right; text-align: center; font-weight: normal; f" +
    "ont-size: 7pt; white-space: nowrap; vertical-align: middle; ";
            this.lblSettingValue.Text = "";
            this.lblSettingValue.Top = 0.01F;
            this.lblSettingValue.Width = 1.16F;
            // 
            // groupHeader
            // 
            this.groupHeader.BackColor = System.Drawing.Color.Gainsboro;
            this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.lblMemory,
            this.shape1,
            this.shape2,
            this.shape3,
            this.shape5,
            this.lblSetting,
            this.lblAvgInputLevel,
            this.lblUsageDAI});
            this.groupHeader.Height = 0.15F;
            this.groupHeader.Name = "groupHeader";
            // 
            // lblMemory
            // 
            this.lblMemory.Border.BottomColor = System.Drawing.Color.Black;
            this.lblMemory.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemory.Border.LeftColor = System.Drawing.Color.Black;
            this.lblMemory.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemory.Border.RightColor = System.Drawing.Color.Black;
            this.lblMemory.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemory.Border.TopColor = System.Drawing.Color.Black;
            this.lblMemory.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblMemory.Height = 0.13F;
            this.lblMemory.HyperLink = null;
            this.lblMemory.Left = 0.063F;
            this.lblMemory.Name = "lblMemory";
            this.lblMemory.Style = "text-align: center; font-weight: bold; font-size: 7pt; vertical-align: middle; ";
            this.lblMemory.Text = AudiologyTranslator.GetString(AudiologyStringKeys.DataLogDaiHeaderMemory);
            this.lblMemory.Top = 0.01F;
            this.lblMemory.Width = 0.7F;
            // 
            // shape1
            // 
            this.shape1.Border.BottomColor = System.Drawing.Color.Black;
            this.shape1.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape1.Border.LeftColor = System.Drawing.Color.Black;
            this.shape1.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape1.Border.RightColor = System.Drawing.Color.Black;
            this.shape1.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape1.Border.TopColor = System.Drawing.Color.Black;
            this.shape1.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape1.Height = 0.15F;
            this.shape1.Left = 0F;
            this.shape1.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape1.Name = "shape1";
            this.shape1.RoundingRadius = 9.999999F;
            this.shape1.Top = 0F;
            this.shape1.Width = 0.8F;
            // 
            // shape2
            // 
            this.shape2.Border.BottomColor = System.Drawing.Color.Black;
            this.shape2.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape2.Border.LeftColor = System.Drawing.Color.Black;
            this.shape2.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape2.Border.RightColor = System.Drawing.Color.Black;
            this.shape2.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape2.Border.TopColor = System.Drawing.Color.Black;
            this.shape2.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape2.Height = 0.15F;
            this.shape2.Left = 2F;
            this.shape2.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape2.Name = "shape2";
            this.shape2.RoundingRadius = 9.999999F;
            this.shape2.Top = 0F;
            this.shape2.Width = 1.3F;
            // 
            // shape3
            // 
            this.shape3.Border.BottomColor = System.Drawing.Color.Black;
            this.shape3.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape3.Border.LeftColor = System.Drawing.Color.Black;
            this.shape3.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape3.Border.RightColor = System.Drawing.Color.Black;
            this.shape3.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape3.Border.TopColor = System.Drawing.Color.Black;
            this.shape3.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape3.Height = 0.15F;
            this.shape3.Left = 0.8F;
            this.shape3.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape3.Name = "shape3";
            this.shape3.RoundingRadius = 9.999999F;
            this.shape3.Top = 0F;
            this.shape3.Width = 1.2F;
            // 
            // shape5
            // 
            this.shape5.Border.BottomColor = System.Drawing.Color.Black;
            this.shape5.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5.Border.LeftColor = System.Drawing.Color.Black;
            this.shape5.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5.Border.RightColor = System.Drawing.Color.Black;
            this.shape5.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5.Border.TopColor = System.Drawing.Color.Black;
            this.shape5.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shape5.Height = 0.15F;
            this.shape5.Left = 3.3F;
            this.shape5.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shape5.Name = "shape5";
            this.shape5.RoundingRadius = 9.999999F;
            this.shape5.Top = 0F;
            this.shape5.Width = 1.7F;
            // 
            // lblSetting
            // 
            this.lblSetting.Border.BottomColor = System.Drawing.Color.Black;
            this.lblSetting.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSetting.Border.LeftColor = System.Drawing.Color.Black;
            this.lblSetting.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSetting.Border.RightColor = System.Drawing.Color.Black;
            this.lblSetting.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSetting.Border.TopColor = System.Drawing.Color.Black;
            this.lblSetting.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSetting.Height = 0.13F;
            this.lblSetting.HyperLink = null;
            this.lblSetting.Left = 0.85F;
            this.lblSetting.Name = "lblSetting";
            this.lblSetting.Style = "text-center: : : : : : : : : : : right; text-align: center; font-weight: bold; fon" +
    "t-size: 7pt; white-space: nowrap; vertical-align: middle; ";
            this.lblSetting.Text = AudiologyTranslator.GetString(AudiologyStringKeys.DataLogSetting);
            this.lblSetting.Top = 0.01F;
            this.lblSetting.Width = 1.1F;
            // 
            // lblAvgInputLevel
            // 
            this.lblAvgInputLevel.Border.BottomColor = System.Drawing.Color.Black;
            this.lblAvgInputLevel.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblAvgInputLevel.Border.LeftColor = System.Drawing.Color.Black;
            this.lblAvgInputLevel.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblAvgInputLevel.Border.RightColor = System.Drawing.Color.Black;
            this.lblAvgInputLevel.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblAvgInputLevel.Border.TopColor = System.Drawing.Color.Black;
            this.lblAvgInputLevel.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblAvgInputLevel.Height = 0.13F;
            this.lblAvgInputLevel.HyperLink = null;
            this.lblAvgInputLevel.Left = 2.05F;
            this.lblAvgInputLevel.Name = "lblAvgInputLevel";
            this.lblAvgInputLevel.Style = "text-align: right; font-weight: bold; font-size: 7pt; white-space: nowrap; vertic" +
    "al-align: middle; ";
            this.lblAvgInputLevel.Text = AudiologyTranslator.GetString(AudiologyStringKeys.DataLogDaiHeaderInputLevel);
            this.lblAvgInputLevel.Top = 0.01F;
            this.lblAvgInputLevel.Width = 1.2F;
            // 
            // lblUsageDAI
            // 
            this.lblUsageDAI.Border.BottomColor = System.Drawing.Color.Black;
            this.lblUsageDAI.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblUsageDAI.Border.LeftColor = System.Drawing.Color.Black;
            this.lblUsageDAI.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblUsageDAI.Border.RightColor = System.Drawing.Color.Black;
            this.lblUsageDAI.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblUsageDAI.Border.TopColor = System.Drawing.Color.Black;
            this.lblUsageDAI.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblUsageDAI.Height = 0.13F;
            this.lblUsageDAI.HyperLink = null;
            this.lblUsageDAI.Left = 3.35F;
            this.lblUsageDAI.Name = "lblUsageDAI";
            this.lblUsageDAI.Style = "text-align: center; font-weight: bold; font-size: 7pt; white-space: nowrap; verti" +
    "cal-align: middle; ";
            this.lblUsageDAI.Text = AudiologyTranslator.GetString(AudiologyStringKeys.DataLogDaiHeaderUsage);
            this.lblUsageDAI.Top = 0.01F;
            this.lblUsageDAI.Width = 1.6F;
            // 
            // groupFooter1
            // 
            this.groupFooter1.Height = 0F;
            this.groupFooter1.Name = "groupFooter1";
            // 
            // DaiFmMemories
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 5F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter1);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font" +
            "-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.lblMemoryValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblUsageFmValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAvgInputLevelValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSettingValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblMemory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSetting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAvgInputLevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblUsageDAI)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion
    }
}
