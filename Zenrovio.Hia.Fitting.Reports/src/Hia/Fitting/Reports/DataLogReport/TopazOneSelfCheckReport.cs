/*
 * Lays out a two-column report section listing components and their self-check status, and turns
 * each raw status number into localized text as rows are formatted. The public constructor first
 * runs the designer setup through the private constructor, then localizes the header labels and
 * restyles the title bar. Rows bind the "@description" and "@value" fields and are grouped on
 * "@memoryID". detail_Format rewrites each row's status cell before it prints.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.Utils;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport
{
    [Obfuscation(Exclude = true)]
    internal class TopazOneSelfCheckReport : AutoSizingActiveReport, ILocalize
    {
        private readonly Color _haInstrumentColor;
        #region Constructors and Destructors

        /// <summary>
        /// Chaining to this() runs InitializeComponent first, so the labels and shapes exist before
        /// Localize and the colour assignments touch them.
        /// </summary>
        internal TopazOneSelfCheckReport(Side side) : this()
        {
            Localize(this);
            _haInstrumentColor = ServiceUtils.GetInstrumentColorByID(side);

            shapeSelfCheckHeader.BackColor = Color.Gray;
            lblSelfCheck.ForeColor = DataLogColors.TextColors.WhiteText;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TopazOneSelfCheckReport" /> class.
        /// </summary>
        private TopazOneSelfCheckReport()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Methods and Operators

        private void detail_Format(object sender, EventArgs e)
        {
            // The parse uses the invariant culture, so "30.5" reads the same on every machine. A
            // numeric value such as "30" becomes localized text, and text that does not parse,
            // such as an empty field, leaves the cell blank.
            if (double.TryParse(lblStatusValue.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out double value))
            {
                lblStatusValue.Text = GetLocalizedDescriptionByValue(value);
            }
            else
            {
                lblStatusValue.Text = string.Empty;
            }
        }

        /// <summary>
        /// The target argument is not read. Only this report's three header labels are set,
        /// replacing their design-time English text.
        /// </summary>
        public void Localize(DataDynamics.ActiveReports.ActiveReport target)
        {
            lblSelfCheck.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.FittingTopazHardwareSelfCheckTitle);
            lblComponent.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.FittingTopazHardwareComponentTitle);
            lblStatusHeader.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.FittingTopazHardwareStatusTitle);
        }

        /// <summary>
        /// The checks run in order, so the first match wins. Negative values report a linearity
        /// error, 0 to 25 inclusive is low, 75 and above is high, and anything strictly between is
        /// normal. For example, 25 gives low, 25.1 gives normal and 75 gives high.
        /// </summary>
        private string GetLocalizedDescriptionByValue(double value)
        {
            if (value < 0)
            {
                return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.FittingTopazHardwareLinearityErrorText);
            }

            if (value <= 25d)
            {
                return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.FittingTopazHardwareLevelLowText);
            }

            if (value >= 75d)
            {
                return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.FittingTopazHardWareLevelHighText);
            }

            return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.FittingTopazHardwareLevelNormalText);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TopazOneSelfCheckReport));
            this.shapeComponent = new DataDynamics.ActiveReports.Shape();
            this.lblComponentValue = new DataDynamics.ActiveReports.Label();
            this.shapeStatus = new DataDynamics.ActiveReports.Shape();
            this.lblStatusValue = new DataDynamics.ActiveReports.Label();
            this.groupHeaderCounter = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooterCounter = new DataDynamics.ActiveReports.GroupFooter();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.shapeStatusHeader = new DataDynamics.ActiveReports.Shape();
            this.shapeComponentHeader = new DataDynamics.ActiveReports.Shape();
            this.lblStatusHeader = new DataDynamics.ActiveReports.Label();
            this.shapeSelfCheckHeader = new DataDynamics.ActiveReports.Shape();
            this.lblSelfCheck = new DataDynamics.ActiveReports.Label();
            this.lblComponent = new DataDynamics.ActiveReports.Label();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this.lblComponentValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatusValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatusHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSelfCheck)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblComponent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.CanGrow = false;
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeComponent,
            this.lblComponentValue,
            this.shapeStatus,
            this.lblStatusValue});
            this.detail.Height = 0.16F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // shapeComponent
            // 
            this.shapeComponent.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeComponent.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeComponent.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeComponent.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeComponent.Border.RightColor = System.Drawing.Color.Black;
            this.shapeComponent.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeComponent.Border.TopColor = System.Drawing.Color.Black;
            this.shapeComponent.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeComponent.Height = 0.16F;
            this.shapeComponent.Left = 0F;
            this.shapeComponent.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeComponent.Name = "shapeComponent";
            this.shapeComponent.RoundingRadius = 9.999999F;
            this.shapeComponent.Top = 0F;
            this.shapeComponent.Width = 2.04F;
            // 
            // lblComponentValue
            // 
            this.lblComponentValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblComponentValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblComponentValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblComponentValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblComponentValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblComponentValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblComponentValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblComponentValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblComponentValue.DataField = "@description";
            this.lblComponentValue.Height = 0.12F;
            this.lblComponentValue.HyperLink = null;
            this.lblComponentValue.Left = 0.05F;
            this.lblComponentValue.Name = "lblComponentValue";
            this.lblComponentValue.Style = "text-align: left; font-weight: bold; font-size: 6pt; white-space: nowrap; verti" +
    "cal-align: middle; ";
            this.lblComponentValue.Text = "";
            this.lblComponentValue.Top = 0.02F;
            this.lblComponentValue.Width = 1.9F;
            // 
            // shapeStatus
            // 
            this.shapeStatus.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeStatus.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeStatus.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeStatus.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeStatus.Border.RightColor = System.Drawing.Color.Black;
            this.shapeStatus.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeStatus.Border.TopColor = System.Drawing.Color.Black;
            this.shapeStatus.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeStatus.Height = 0.16F;
            this.shapeStatus.Left = 2.04F;
            this.shapeStatus.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeStatus.Name = "shapeStatus";
            this.shapeStatus.RoundingRadius = 9.999999F;
            this.shapeStatus.Top = 0F;
            this.shapeStatus.Width = 2.04F;
            // 
            // lblStatusValue
            // 
            this.lblStatusValue.Border.BottomColor = System.Drawing.Color.Black;
            this.lblStatusValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblStatusValue.Border.LeftColor = System.Drawing.Color.Black;
            this.lblStatusValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblStatusValue.Border.RightColor = System.Drawing.Color.Black;
            this.lblStatusValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblStatusValue.Border.TopColor = System.Drawing.Color.Black;
            this.lblStatusValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblStatusValue.DataField = "@value";
            this.lblStatusValue.Height = 0.12F;
            this.lblStatusValue.HyperLink = null;
            this.lblStatusValue.Left = 2.09F;
            this.lblStatusValue.Name = "lblStatusValue";
            this.lblStatusValue.Style = "text-align: left; font-weight: bold; font-size: 6pt; white-space: nowrap; verti" +
    "cal-align: middle; ";
            this.lblStatusValue.Text = "";
            this.lblStatusValue.Top = 0.02F;
            this.lblStatusValue.Width = 1.9F;
            // 
            // groupHeaderCounter
            // 
            this.groupHeaderCounter.DataField = "@memoryID";
            this.groupHeaderCounter.Height = 0F;
            this.groupHeaderCounter.Name = "groupHeaderCounter";
            // 
            // groupFooterCounter
            // 
            this.groupFooterCounter.CanGrow = false;
            this.groupFooterCounter.Height = 0F;
            this.groupFooterCounter.Name = "groupFooterCounter";
            // 
            // groupHeader
            // 
            this.groupHeader.CanGrow = false;
            this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeStatusHeader,
            this.shapeComponentHeader,
            this.lblStatusHeader,
            this.shapeSelfCheckHeader,
            this.lblSelfCheck,
            this.lblComponent});
            this.groupHeader.Height = 0.36F;
            this.groupHeader.Name = "groupHeader";
            // 
            // shapeStatusHeader
            // 
            this.shapeStatusHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeStatusHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeStatusHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeStatusHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeStatusHeader.Border.RightColor = System.Drawing.Color.Black;
            this.shapeStatusHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeStatusHeader.Border.TopColor = System.Drawing.Color.Black;
            this.shapeStatusHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeStatusHeader.Height = 0.16F;
            this.shapeStatusHeader.Left = 2.04F;
            this.shapeStatusHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeStatusHeader.Name = "shapeStatusHeader";
            this.shapeStatusHeader.RoundingRadius = 9.999999F;
            this.shapeStatusHeader.Top = 0.2F;
            this.shapeStatusHeader.Width = 2.04F;
            // 
            // shapeComponentHeader
            // 
            this.shapeComponentHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeComponentHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeComponentHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeComponentHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeComponentHeader.Border.RightColor = System.Drawing.Color.Black;
            this.shapeComponentHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeComponentHeader.Border.TopColor = System.Drawing.Color.Black;
            this.shapeComponentHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeComponentHeader.Height = 0.16F;
            this.shapeComponentHeader.Left = 0F;
            this.shapeComponentHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeComponentHeader.Name = "shapeComponentHeader";
            this.shapeComponentHeader.RoundingRadius = 9.999999F;
            this.shapeComponentHeader.Top = 0.2F;
            this.shapeComponentHeader.Width = 2.04F;
            // 
            // lblStatusHeader
            // 
            this.lblStatusHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.lblStatusHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblStatusHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.lblStatusHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblStatusHeader.Border.RightColor = System.Drawing.Color.Black;
            this.lblStatusHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblStatusHeader.Border.TopColor = System.Drawing.Color.Black;
            this.lblStatusHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblStatusHeader.Height = 0.12F;
            this.lblStatusHeader.HyperLink = null;
            this.lblStatusHeader.Left = 2.08F;
            this.lblStatusHeader.Name = "lblStatusHeader";
            this.lblStatusHeader.Style = "text-align: left; font-weight: bold; font-size: 6.5pt; white-space: nowrap; ver" +
    "tical-align: middle; ";
            this.lblStatusHeader.Text = "Status";
            this.lblStatusHeader.Top = 0.22F;
            this.lblStatusHeader.Width = 1.9F;
            // 
            // shapeSelfCheckHeader
            // 
            this.shapeSelfCheckHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeSelfCheckHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSelfCheckHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeSelfCheckHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSelfCheckHeader.Border.RightColor = System.Drawing.Color.Black;
            this.shapeSelfCheckHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSelfCheckHeader.Border.TopColor = System.Drawing.Color.Black;
            this.shapeSelfCheckHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeSelfCheckHeader.Height = 0.2F;
            this.shapeSelfCheckHeader.Left = 0F;
            this.shapeSelfCheckHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeSelfCheckHeader.Name = "shapeSelfCheckHeader";
            this.shapeSelfCheckHeader.RoundingRadius = 9.999999F;
            this.shapeSelfCheckHeader.Top = 0F;
            this.shapeSelfCheckHeader.Width = 4.08F;
            // 
            // lblSelfCheck
            // 
            this.lblSelfCheck.Border.BottomColor = System.Drawing.Color.Black;
            this.lblSelfCheck.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSelfCheck.Border.LeftColor = System.Drawing.Color.Black;
            this.lblSelfCheck.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSelfCheck.Border.RightColor = System.Drawing.Color.Black;
            this.lblSelfCheck.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSelfCheck.Border.TopColor = System.Drawing.Color.Black;
            this.lblSelfCheck.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblSelfCheck.Height = 0.16F;
            this.lblSelfCheck.HyperLink = null;
            this.lblSelfCheck.Left = 0.05F;
            this.lblSelfCheck.Name = "lblSelfCheck";
            this.lblSelfCheck.Style = "text-align: left; font-weight: bold; font-size: 8pt; vertical-align: middle; ";
            this.lblSelfCheck.Text = "Self Check";
            this.lblSelfCheck.Top = 0.02F;
            this.lblSelfCheck.Width = 4.06F;
            // 
            // lblComponent
            // 
            this.lblComponent.Border.BottomColor = System.Drawing.Color.Black;
            this.lblComponent.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblComponent.Border.LeftColor = System.Drawing.Color.Black;
            this.lblComponent.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblComponent.Border.RightColor = System.Drawing.Color.Black;
            this.lblComponent.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblComponent.Border.TopColor = System.Drawing.Color.Black;
            this.lblComponent.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblComponent.Height = 0.12F;
            this.lblComponent.HyperLink = null;
            this.lblComponent.Left = 0.05F;
            this.lblComponent.Name = "lblComponent";
            this.lblComponent.Style = "text-align: left; font-weight: bold; font-size: 6.5pt; white-space: nowrap; ver" +
    "tical-align: middle; ";
            this.lblComponent.Text = "Component";
            this.lblComponent.Top = 0.22F;
            this.lblComponent.Width = 1.9F;
            // 
            // groupFooter
            // 
            this.groupFooter.CanGrow = false;
            this.groupFooter.Height = 0F;
            this.groupFooter.Name = "groupFooter";
            // 
            // TopazOneSelfCheckReport
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11.69F;
            this.PageSettings.PaperWidth = 8.27F;
            this.PrintWidth = 4.08F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.groupHeaderCounter);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooterCounter);
            this.Sections.Add(this.groupFooter);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; fo" +
            "nt-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: ita" +
            "lic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.lblComponentValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatusValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatusHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblSelfCheck)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblComponent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        /// <summary>
        /// InitializeComponent never assigns this field, so it can be null, which is why Dispose
        /// checks it.
        /// </summary>
        private System.ComponentModel.Container components;
        private DataDynamics.ActiveReports.GroupHeader groupHeaderCounter;
        private DataDynamics.ActiveReports.GroupFooter groupFooterCounter;
        private DataDynamics.ActiveReports.GroupHeader groupHeader;
        private DataDynamics.ActiveReports.GroupFooter groupFooter;
        private DataDynamics.ActiveReports.Shape shapeStatus;
        private DataDynamics.ActiveReports.Shape shapeComponent;
        private DataDynamics.ActiveReports.Label lblStatusValue;
        private DataDynamics.ActiveReports.Label lblComponentValue;
        private DataDynamics.ActiveReports.Shape shapeStatusHeader;
        private DataDynamics.ActiveReports.Shape shapeSelfCheckHeader;
        private DataDynamics.ActiveReports.Label lblComponent;
        private DataDynamics.ActiveReports.Label lblStatusHeader;
        private DataDynamics.ActiveReports.Label lblSelfCheck;
        private DataDynamics.ActiveReports.Shape shapeComponentHeader;
        #endregion

    }
}
