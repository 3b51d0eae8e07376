/*
 * Lays out a report of component and status rows, where each row shows the "@description" field
 * and a status derived from the "@value" field, with rows grouped by "@memoryID". The constructor
 * builds the controls and sections, translates the two column captions and then applies the
 * DataLogColors fills. While rendering, detail_Format runs for each row, parses the bound status
 * number and replaces it with a translated band text from GetLocalizedDescriptionByValue. The
 * column widths, 2 and 2.45, add up to the 4.45 print width.
 */
namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    using global::System;
    using global::System.Reflection;
    using global::System.Resources;
    using DataDynamics.ActiveReports;
    using DataDynamics.ActiveReports.Document;
    using Zenrovio.Hia.Audiology;

    /// <summary>
    /// SelfCheck report
    /// </summary>
    [Obfuscation(Exclude = true)]
    internal class SelfCheck : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// Initializes a new instance of the SelfCheck class
        /// </summary>
        public SelfCheck()
        {
            this.InitializeComponent();
            // This must run after InitializeComponent, which creates the labels and gives them
            // English default texts that this call replaces.
            this.Localize(this);

            // The header and body colours are set here, after the designer code, because
            // InitializeComponent never assigns these BackColors.
            this.shapeComponentHeader.BackColor = DataLogColors.DecorationColors.TableColor;
            // The two caption shapes share the table colour and the detail section takes the body
            // colour, so the caption row and the data rows are filled differently.
            this.shapeStatusHeader.BackColor = DataLogColors.DecorationColors.TableColor;
            this.detail.BackColor = DataLogColors.DecorationColors.TableBodyColor;
        }

        #region ILocalize Members

        /// <summary>
        /// Localize the controls on the ActiveReport
        /// </summary>
        /// <param name="target">Target report</param>
        public void Localize(ActiveReport target)
        {
            // Only the two column captions are translated here, because the value labels get their
            // text from data binding and detail_Format. The target argument is not read, so this
            // always updates this instance's own labels.
            this.lblComponent.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SelfCheck_LBL_COMPONENT);
            this.lblStatusHeader.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SelfCheck_LBL_STATUS);
        }

        #endregion ILocalize Members

        /// <summary>
        /// Dispose of SelfCheck's resources
        /// </summary>
        /// <param name="disposing">True to release managed resources</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only when disposing is true, while the base class is
            // called on both paths so its own cleanup still runs.
            if (disposing)
            {
                // InitializeComponent never assigns components, so it stays null and this check
                // keeps Dispose from throwing.
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region ActiveReport Designer generated code

        private System.ComponentModel.Container components;
        private DataDynamics.ActiveReports.GroupHeader groupHeaderCounter;
        private DataDynamics.ActiveReports.GroupFooter groupFooterCounter;
        /// <summary>
        /// This section is added to Sections before groupHeaderCounter, so it is the outer group
        /// and its caption row sits above the memory-ID groups.
        /// </summary>
        private DataDynamics.ActiveReports.GroupHeader groupHeader;
        private DataDynamics.ActiveReports.GroupFooter groupFooter;
        private DataDynamics.ActiveReports.Shape shapeStatus;
        private DataDynamics.ActiveReports.Shape shapeComponent;
        private DataDynamics.ActiveReports.Label lblStatusValue;
        private DataDynamics.ActiveReports.Label lblComponentValue;
        private DataDynamics.ActiveReports.Shape shapeStatusHeader;
        private DataDynamics.ActiveReports.Label lblComponent;
        private DataDynamics.ActiveReports.Label lblStatusHeader;
        private DataDynamics.ActiveReports.Shape shapeComponentHeader;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ResourceManager resources = new ResourceManager(typeof(SelfCheck));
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
            this.lblComponent = new DataDynamics.ActiveReports.Label();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this.lblComponentValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatusValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatusHeader)).BeginInit();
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
            this.shapeComponent.Width = 2F;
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
            this.lblComponentValue.Height = 0.14F;
            this.lblComponentValue.HyperLink = null;
            this.lblComponentValue.Left = 0.05F;
            this.lblComponentValue.Name = "lblComponentValue";
            this.lblComponentValue.Style = "text-align: left; font-weight: normal; font-size: 7pt; white-space: nowrap; verti" +
    "cal-align: middle; ";
            this.lblComponentValue.Text = "";
            this.lblComponentValue.Top = 0.01F;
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
            this.shapeStatus.Left = 2F;
            this.shapeStatus.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeStatus.Name = "shapeStatus";
            this.shapeStatus.RoundingRadius = 9.999999F;
            this.shapeStatus.Top = 0F;
            this.shapeStatus.Width = 2.45F;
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
            this.lblStatusValue.Height = 0.14F;
            this.lblStatusValue.HyperLink = null;
            this.lblStatusValue.Left = 2.05F;
            this.lblStatusValue.Name = "lblStatusValue";
            this.lblStatusValue.Style = "text-align: left; font-weight: normal; font-size: 7pt; white-space: nowrap; verti" +
    "cal-align: middle; ";
            this.lblStatusValue.Text = "";
            this.lblStatusValue.Top = 0.01F;
            this.lblStatusValue.Width = 2.3F;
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
            this.lblComponent});
            this.groupHeader.Height = 0.16F;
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
            this.shapeStatusHeader.Left = 2F;
            this.shapeStatusHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeStatusHeader.Name = "shapeStatusHeader";
            this.shapeStatusHeader.RoundingRadius = 9.999999F;
            this.shapeStatusHeader.Top = 0F;
            this.shapeStatusHeader.Width = 2.45F;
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
            this.shapeComponentHeader.Top = 0F;
            this.shapeComponentHeader.Width = 2F;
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
            this.lblStatusHeader.Height = 0.14F;
            this.lblStatusHeader.HyperLink = null;
            this.lblStatusHeader.Left = 2.05F;
            this.lblStatusHeader.Name = "lblStatusHeader";
            this.lblStatusHeader.Style = "text-align: left; font-weight: bold; font-size: 7pt; white-space: nowrap; vertica" +
    "l-align: middle; ";
            this.lblStatusHeader.Text = "Status";
            this.lblStatusHeader.Top = 0.01F;
            this.lblStatusHeader.Width = 2.3F;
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
            this.lblComponent.Height = 0.14F;
            this.lblComponent.HyperLink = null;
            this.lblComponent.Left = 0.05F;
            this.lblComponent.Name = "lblComponent";
            this.lblComponent.Style = "text-align: left; font-weight: bold; font-size: 7pt; white-space: nowrap; vertica" +
    "l-align: middle; ";
            this.lblComponent.Text = "Component";
            this.lblComponent.Top = 0.01F;
            this.lblComponent.Width = 1.9F;
            // 
            // groupFooter
            // 
            this.groupFooter.CanGrow = false;
            this.groupFooter.Height = 0F;
            this.groupFooter.Name = "groupFooter";
            // 
            // SelfCheck
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11.69F;
            this.PageSettings.PaperWidth = 8.27F;
            this.PrintWidth = 4.45F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.groupHeaderCounter);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooterCounter);
            this.Sections.Add(this.groupFooter);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: nor" +
                        "mal; font-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-sty" +
                        "le: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.lblComponentValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatusValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStatusHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblComponent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion

        /// <summary>
        /// Localizes the numeric status of the detail row
        /// </summary>
        /// <param name="sender">Sending object</param>
        /// <param name="e">Event args</param>
        private void detail_Format(object sender, EventArgs e)
        {
            // The parsed value only exists when the parse succeeds; the else branch never reads
            // it.
            double dValue;
            // The text is the raw "@value" field bound before this event. Invariant culture makes
            // "0.5" parse the same under any UI culture, so a comma-decimal culture cannot misread
            // it.
            if (double.TryParse(this.lblStatusValue.Text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out dValue))
            {
                // The bound number is overwritten with its localized text in place.
                this.lblStatusValue.Text = this.GetLocalizedDescriptionByValue(dValue);
            }
            else
            {
                // Empty or unparsable values print blank rather than showing the raw field text.
                this.lblStatusValue.Text = string.Empty;
            }
        }

        /// <summary>
        /// Return the localized description by value
        /// </summary>
        /// <param name="value">Value to localize</param>
        /// <returns>Localized description</returns>
        private string GetLocalizedDescriptionByValue(double value)
        {
            string description;
            // Negative means not applicable. 0 to 25 inclusive is failed, 75 and up is passed, and
            // anything strictly between is unknown: 25 fails, 25.5 and 74.9 are unknown, 75
            // passes. NaN fails every comparison and ends up unknown.
            if (value < 0)
            {
                // Each band looks up its text through AudiologyTranslator when the row is
                // formatted, rather than caching it, so the caption and the status texts come from
                // the same translator.
                description = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SelfCheck_STATUS_NOT_APPLICABLE);
            }
            else if (value <= 25)
            {
                description = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SelfCheck_STATUS_FAILED);
            }
            else if (value >= 75)
            {
                description = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SelfCheck_STATUS_PASSED);
            }
            else
            {
                description = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SelfCheck_STATUS_UNKNOWN);
            }

            return description;
        }
    }
}
