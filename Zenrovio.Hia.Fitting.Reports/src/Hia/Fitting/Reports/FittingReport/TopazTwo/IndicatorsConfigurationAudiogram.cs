/*
 * Lays out three outlined panels in a group footer: indicator tones on the left, hearing aid
 * configuration at top right and the audiogram at bottom right. The group header and detail
 * sections have zero height, so all visible output comes from the footer. When the footer formats,
 * the outer XML of the first node of this report's XML data is loaded into new XMLDataSource
 * objects, each with its own recordset pattern. The one exception is the Opal configuration
 * layout, which receives this report's data source directly. Localize supplies the panel headings
 * and the enabled-state text that the indicator filter matches, and the side constructor colours
 * the three outlines.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using DataDynamics.ActiveReports.DataSources;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.Utils;
using Zenrovio.Hia.Audiology;
using InspireStringEnums;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport.TopazTwo
{
    /// <summary>
    /// Summary description for IndicatorsConfigurationAudiogram.
    /// </summary>
    public class IndicatorsConfigurationAudiogram : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// Chooses which configuration report the footer builds; the default constructor leaves it
        /// false, which selects the Configuration layout.
        /// </summary>
        private bool _isOpal;
        /// <summary>
        /// Holds the localized enabled text set by Localize; the footer places it between single
        /// quotes in the indicator XPath predicate.
        /// </summary>
        private string _indicatorEnabled;
        private bool _alreadyDisposed;

        #region Constructors

        /// <summary>
        /// Used on its own, this constructor keeps the designer's outline colours and the non-Opal
        /// configuration layout.
        /// </summary>
        public IndicatorsConfigurationAudiogram()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Localize must run after InitializeComponent because it writes into the labels
            // created there, and it sets the enabled-state text that the footer's tone filter
            // uses.
            Localize(this);
        }
        
        /// <summary>
        /// Chains to the default constructor first so the shapes exist before their outline colour
        /// is set to the side's colour.
        /// </summary>
        public IndicatorsConfigurationAudiogram(Side side, bool isOpal):this()
        {            
            // All three frames get the same colour, looked up once from the side.
            System.Drawing.Color color = ServiceUtils.GetInstrumentColorByID(side);
            shapeIndicators.LineColor = color;
            shapeAudiogram.LineColor = color;
            shapeConfiguration.LineColor = color;

            _isOpal = isOpal;
        }
        
        #endregion Constructors

        #region Public Methods
        
        /// <summary>
        /// Once set, the note stays for the life of the instance; nothing here resets the label to
        /// empty.
        /// </summary>
        public void InsertNRAsteriskNote()
        {
            lblNRAsteriskNote.Text = AudiologyTranslator.GetString(AudiologyStringKeys.DATELOGRPT_NRASTERISKNOTE);
        }

        #endregion Public Methods

        #region ILocalize Members

        /// <summary>
        /// The target argument is not read; the labels of this instance are always the ones
        /// written, replacing the designer texts such as "Indicators" and "Audiogram (Hz)".
        /// </summary>
        public void Localize(ActiveReport target)
        {
            lblAudiogram.Text = AudiologyTranslator.GetString(AudiologyStringKeys.DATALOGRPT_LABEL_AUDIOGRAM);
            lblConfiguration.Text = AudiologyTranslator.GetString(AudiologyStringKeys.DATALOGRPT_LABEL_CONFIGURATION);
            lblIndicator.Text = AudiologyTranslator.GetString(AudiologyStringKeys.DATALOGRPT_HDG_INDICATORS);
            _indicatorEnabled = AudiologyTranslator.GetString(AudiologyStringKeys.DATALOGRPT_INDICATOR_ENABLED);
        }
        #endregion

        /// <summary>
        /// Builds the nested reports in a fixed order: indicators, then audiogram, then
        /// configuration. Each one needs its own data source because each uses a different
        /// recordset pattern over the same XML string.
        /// </summary>
        private void groupFooter_Format(object sender, EventArgs e)
        {
            //Load configuration xml data strictly for audiogram
            XMLDataSource xmlDataAudiogram = new XMLDataSource();
            // All three subreports are fed from the outer XML of the first node of this report's
            // own data source, so that source must already be an XMLDataSource holding at least
            // one node when the footer formats.
            string xmlFootOuterXML = ((XMLDataSource)(DataSource)).NodeList[0].OuterXml;

            XMLDataSource xmlDataIndicator = new XMLDataSource();
            // The enabled-state value is the localized string set in Localize, so the tone state
            // in the XML has to match the translated text for the current language, not a fixed
            // keyword.
            xmlDataIndicator.RecordsetPattern = string.Format(CultureInfo.InvariantCulture,
                "//ns:indicatorTonesInfo//ns:iTone[@state='{0}']",         //Xpath expression
                _indicatorEnabled //Indicator node enable state
                );
            // The pattern is set before LoadXML, so the loaded source yields only the enabled
            // iTone nodes as records.
            xmlDataIndicator.LoadXML(xmlFootOuterXML);

            // A new subreport instance is assigned on every footer format, and only the last one
            // assigned is released in Dispose.
            subIndicators.Report = new Indicators();
            subIndicators.Report.DataSource = xmlDataIndicator;

            // Uses the source created at the top of the method; it is loaded here so that its
            // NodeList can be counted below.
            xmlDataAudiogram.RecordsetPattern = "//ns:audiogramInfo";
            xmlDataAudiogram.LoadXML(xmlFootOuterXML);
            // With no audiogramInfo node the audiogram subreport is hidden and gets no report, so
            // Dispose finds nothing to release there.
            if (xmlDataAudiogram.NodeList.Count > 0)
            {
                subAudiogram.Visible = true;
                // The audiogram's parent node markup is searched for any "*", so a single asterisk
                // anywhere under that parent shows the no-response note; otherwise the label keeps
                // its empty designer text.
                if (xmlDataAudiogram.NodeList[0].ParentNode.InnerXml.Contains("*"))
                    InsertNRAsteriskNote();
                // Audiogram passes Side.Undefined to its base, so its title bar has no side
                // colour; the side colour comes only from shapeAudiogram's outline.
                subAudiogram.Report = new Audiogram();
                subAudiogram.Report.DataSource = xmlDataAudiogram;
            }
            else {
                // Only the audiogram panel is hidden; its frame shape and heading label stay
                // visible.
                subAudiogram.Visible = false;
            }

            // The Opal layout gets this report's whole data source, while the other layout gets
            // only the configNode records.
            if (_isOpal)
            {
                subConfiguration.Report = new Opal.ConfigurationContainer();
                subConfiguration.Report.DataSource = DataSource;
            }
            else
            {
                // For example, a configurationInfo holding three configNode elements gives the
                // Configuration report three records.
                XMLDataSource xmlDataConfig = new XMLDataSource();
                xmlDataConfig.RecordsetPattern = "//ns:configurationInfo//ns:configNode";
                xmlDataConfig.LoadXML(xmlFootOuterXML);
                subConfiguration.Report = new Configuration();
                subConfiguration.Report.DataSource = xmlDataConfig;
            }

        }

        /// <summary>
        /// Releases the three nested reports that were assigned during the last footer format, then
        /// lets the base report clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Guards against a second managed cleanup; the flag is set only when disposing is
            // true, so a finalizer call never marks the object as disposed.
            if (!_alreadyDisposed)
            {
                if (disposing)
                {
                    // Each child report is disposed and cleared before its SubReport control, and
                    // each control is nulled so later calls skip it.
                    if (subIndicators != null)
                    {
                        if (subIndicators.Report != null)
                        {
                            subIndicators.Report.Dispose();
                            subIndicators.Report = null;
                        }
                        subIndicators.Dispose();
                        subIndicators = null;
                    }
                    if (subAudiogram != null)
                    {
                        if (subAudiogram.Report != null)
                        {
                            subAudiogram.Report.Dispose();
                            subAudiogram.Report = null;
                        }
                        subAudiogram.Dispose();
                        subAudiogram = null;
                    }
                    if (subConfiguration != null)
                    {
                        if (subConfiguration.Report != null)
                        {
                            subConfiguration.Report.Dispose();
                            subConfiguration.Report = null;
                        }
                        subConfiguration.Dispose();
                        subConfiguration = null;
                    }
                    // Set only after all three SubReport controls have been released and nulled.
                    _alreadyDisposed = true;
                }
            }

            // Release unmanaged resources. If disposing is false,
            // only the following code is executed.

            // Note that this is not thread safe.
            // Another thread could start disposing the object
            // after the managed resources are disposed,
            // but before the base object is disposed.
            // If thread safety is necessary, it must be
            // implemented by the client.

            base.Dispose(disposing);
        }
        #region ActiveReports Designer generated code
        private DataDynamics.ActiveReports.GroupHeader groupHeader;
        private DataDynamics.ActiveReports.GroupFooter groupFooter;
        /// <summary>
        /// Filled in groupFooter_Format with either the Opal container or the Configuration report.
        /// </summary>
        private DataDynamics.ActiveReports.SubReport subConfiguration;
        private DataDynamics.ActiveReports.Shape shapeConfiguration;
        private DataDynamics.ActiveReports.Shape shapeAudiogram;
        private DataDynamics.ActiveReports.Label lblIndicator;
        private DataDynamics.ActiveReports.Label lblConfiguration;
        private DataDynamics.ActiveReports.Label lblAudiogram;
        /// <summary>
        /// Starts with empty text at 6.8 in across, level with the audiogram heading, and gets text
        /// only from InsertNRAsteriskNote.
        /// </summary>
        private DataDynamics.ActiveReports.Label lblNRAsteriskNote;
        private DataDynamics.ActiveReports.SubReport subIndicators;
        private DataDynamics.ActiveReports.Shape shapeIndicators;
        private DataDynamics.ActiveReports.SubReport subAudiogram;

        /// <summary>
        /// Lays out the footer in inches. The indicator frame spans 0 to 2.35 across and 0 to 2.64
        /// down. The configuration frame starts at 2.4 across and runs 1.75 down. The audiogram
        /// frame starts at 1.77 with height 0.87, so it also ends at 2.64. Each SubReport sits 0.05
        /// in inside its frame's left edge. The indicator and configuration SubReports start 0.25
        /// in down, clear of their headings, which run from 0.03 to 0.21 in.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(IndicatorsConfigurationAudiogram));
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            this.shapeConfiguration = new DataDynamics.ActiveReports.Shape();
            this.shapeIndicators = new DataDynamics.ActiveReports.Shape();
            this.subConfiguration = new DataDynamics.ActiveReports.SubReport();
            this.shapeAudiogram = new DataDynamics.ActiveReports.Shape();
            this.lblIndicator = new DataDynamics.ActiveReports.Label();
            this.lblConfiguration = new DataDynamics.ActiveReports.Label();
            this.lblAudiogram = new DataDynamics.ActiveReports.Label();
            this.lblNRAsteriskNote = new DataDynamics.ActiveReports.Label();
            this.subIndicators = new DataDynamics.ActiveReports.SubReport();
            this.subAudiogram = new DataDynamics.ActiveReports.SubReport();
            ((System.ComponentModel.ISupportInitialize)(this.lblIndicator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblConfiguration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAudiogram)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNRAsteriskNote)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Height = 0F;
            this.detail.Name = "detail";
            // 
            // groupHeader
            // 
            this.groupHeader.Height = 0F;
            this.groupHeader.Name = "groupHeader";
            // 
            // groupFooter
            // 
            this.groupFooter.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeConfiguration,
            this.shapeIndicators,
            this.subConfiguration,
            this.shapeAudiogram,
            this.lblIndicator,
            this.lblConfiguration,
            this.lblAudiogram,
            this.lblNRAsteriskNote,
            this.subIndicators,
            this.subAudiogram});
            this.groupFooter.Height = 2.65F;
            this.groupFooter.Name = "groupFooter";
            this.groupFooter.Format += new System.EventHandler(this.groupFooter_Format);
            // 
            // shapeConfiguration
            // 
            this.shapeConfiguration.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeConfiguration.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeConfiguration.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeConfiguration.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeConfiguration.Border.RightColor = System.Drawing.Color.Black;
            this.shapeConfiguration.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeConfiguration.Border.TopColor = System.Drawing.Color.Black;
            this.shapeConfiguration.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeConfiguration.Height = 1.75F;
            this.shapeConfiguration.Left = 2.4F;
            this.shapeConfiguration.LineWeight = 3F;
            this.shapeConfiguration.Name = "shapeConfiguration";
            this.shapeConfiguration.RoundingRadius = 9.999999F;
            this.shapeConfiguration.Style = DataDynamics.ActiveReports.ShapeType.RoundRect;
            this.shapeConfiguration.Top = 0F;
            this.shapeConfiguration.Width = 5.1F;
            // 
            // shapeIndicators
            // 
            this.shapeIndicators.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeIndicators.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeIndicators.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeIndicators.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeIndicators.Border.RightColor = System.Drawing.Color.Black;
            this.shapeIndicators.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeIndicators.Border.TopColor = System.Drawing.Color.Black;
            this.shapeIndicators.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeIndicators.Height = 2.64F;
            this.shapeIndicators.Left = 0F;
            this.shapeIndicators.LineWeight = 3F;
            this.shapeIndicators.Name = "shapeIndicators";
            this.shapeIndicators.RoundingRadius = 8F;
            this.shapeIndicators.Style = DataDynamics.ActiveReports.ShapeType.RoundRect;
            this.shapeIndicators.Top = 0F;
            this.shapeIndicators.Width = 2.35F;
            // 
            // subConfiguration
            // 
            this.subConfiguration.Border.BottomColor = System.Drawing.Color.Black;
            this.subConfiguration.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subConfiguration.Border.LeftColor = System.Drawing.Color.Black;
            this.subConfiguration.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subConfiguration.Border.RightColor = System.Drawing.Color.Black;
            this.subConfiguration.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subConfiguration.Border.TopColor = System.Drawing.Color.Black;
            this.subConfiguration.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subConfiguration.CloseBorder = false;
            this.subConfiguration.Height = 1.4F;
            this.subConfiguration.Left = 2.45F;
            this.subConfiguration.Name = "subConfiguration";
            this.subConfiguration.Report = null;
            this.subConfiguration.ReportName = "Configuration";
            this.subConfiguration.Top = 0.25F;
            this.subConfiguration.Width = 5F;
            // 
            // shapeAudiogram
            // 
            this.shapeAudiogram.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeAudiogram.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAudiogram.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeAudiogram.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAudiogram.Border.RightColor = System.Drawing.Color.Black;
            this.shapeAudiogram.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAudiogram.Border.TopColor = System.Drawing.Color.Black;
            this.shapeAudiogram.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeAudiogram.Height = 0.87F;
            this.shapeAudiogram.Left = 2.4F;
            this.shapeAudiogram.LineWeight = 3F;
            this.shapeAudiogram.Name = "shapeAudiogram";
            this.shapeAudiogram.RoundingRadius = 18F;
            this.shapeAudiogram.Style = DataDynamics.ActiveReports.ShapeType.RoundRect;
            this.shapeAudiogram.Top = 1.77F;
            this.shapeAudiogram.Width = 5.1F;
            // 
            // lblIndicator
            // 
            this.lblIndicator.Border.BottomColor = System.Drawing.Color.Black;
            this.lblIndicator.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblIndicator.Border.LeftColor = System.Drawing.Color.Black;
            this.lblIndicator.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblIndicator.Border.RightColor = System.Drawing.Color.Black;
            this.lblIndicator.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblIndicator.Border.TopColor = System.Drawing.Color.Black;
            this.lblIndicator.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblIndicator.Height = 0.18F;
            this.lblIndicator.HyperLink = null;
            this.lblIndicator.Left = 0.1F;
            this.lblIndicator.Name = "lblIndicator";
            this.lblIndicator.Style = "text-align: left; font-weight: bold; font-size: 11pt; ";
            this.lblIndicator.Text = "Indicators";
            this.lblIndicator.Top = 0.03F;
            this.lblIndicator.Width = 2F;
            // 
            // lblConfiguration
            // 
            this.lblConfiguration.Border.BottomColor = System.Drawing.Color.Black;
            this.lblConfiguration.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblConfiguration.Border.LeftColor = System.Drawing.Color.Black;
            this.lblConfiguration.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblConfiguration.Border.RightColor = System.Drawing.Color.Black;
            this.lblConfiguration.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblConfiguration.Border.TopColor = System.Drawing.Color.Black;
            this.lblConfiguration.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblConfiguration.Height = 0.18F;
            this.lblConfiguration.HyperLink = null;
            this.lblConfiguration.Left = 2.5F;
            this.lblConfiguration.Name = "lblConfiguration";
            this.lblConfiguration.Style = "text-align: left; font-weight: bold; font-size: 11pt; ";
            this.lblConfiguration.Text = "Configuration";
            this.lblConfiguration.Top = 0.03F;
            this.lblConfiguration.Width = 2F;
            // 
            // lblAudiogram
            // 
            this.lblAudiogram.Border.BottomColor = System.Drawing.Color.Black;
            this.lblAudiogram.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblAudiogram.Border.LeftColor = System.Drawing.Color.Black;
            this.lblAudiogram.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblAudiogram.Border.RightColor = System.Drawing.Color.Black;
            this.lblAudiogram.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblAudiogram.Border.TopColor = System.Drawing.Color.Black;
            this.lblAudiogram.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblAudiogram.Height = 0.18F;
            this.lblAudiogram.HyperLink = null;
            this.lblAudiogram.Left = 2.5F;
            this.lblAudiogram.Name = "lblAudiogram";
            this.lblAudiogram.Style = "text-align: left; font-weight: bold; font-size: 11pt; ";
            this.lblAudiogram.Text = "Audiogram (Hz)";
            this.lblAudiogram.Top = 1.8F;
            this.lblAudiogram.Width = 2F;
            // 
            // lblNRAsteriskNote
            // 
            this.lblNRAsteriskNote.Border.BottomColor = System.Drawing.Color.Black;
            this.lblNRAsteriskNote.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblNRAsteriskNote.Border.LeftColor = System.Drawing.Color.Black;
            this.lblNRAsteriskNote.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblNRAsteriskNote.Border.RightColor = System.Drawing.Color.Black;
            this.lblNRAsteriskNote.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblNRAsteriskNote.Border.TopColor = System.Drawing.Color.Black;
            this.lblNRAsteriskNote.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblNRAsteriskNote.Height = 0.18F;
            this.lblNRAsteriskNote.HyperLink = null;
            this.lblNRAsteriskNote.Left = 6.8F;
            this.lblNRAsteriskNote.Name = "lblNRAsteriskNote";
            this.lblNRAsteriskNote.Style = "text-align: left; font-weight: bold; font-size: 7pt; ";
            this.lblNRAsteriskNote.Text = "";
            this.lblNRAsteriskNote.Top = 1.8F;
            this.lblNRAsteriskNote.Width = 2F;
            // 
            // subIndicators
            // 
            this.subIndicators.Border.BottomColor = System.Drawing.Color.Black;
            this.subIndicators.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subIndicators.Border.LeftColor = System.Drawing.Color.Black;
            this.subIndicators.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subIndicators.Border.RightColor = System.Drawing.Color.Black;
            this.subIndicators.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subIndicators.Border.TopColor = System.Drawing.Color.Black;
            this.subIndicators.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subIndicators.CloseBorder = false;
            this.subIndicators.Height = 2.2F;
            this.subIndicators.Left = 0.05F;
            this.subIndicators.Name = "subIndicators";
            this.subIndicators.Report = null;
            this.subIndicators.ReportName = "Indicators";
            this.subIndicators.Top = 0.25F;
            this.subIndicators.Width = 2.35F;
            // 
            // subAudiogram
            // 
            this.subAudiogram.Border.BottomColor = System.Drawing.Color.Black;
            this.subAudiogram.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subAudiogram.Border.LeftColor = System.Drawing.Color.Black;
            this.subAudiogram.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subAudiogram.Border.RightColor = System.Drawing.Color.Black;
            this.subAudiogram.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subAudiogram.Border.TopColor = System.Drawing.Color.Black;
            this.subAudiogram.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subAudiogram.CloseBorder = false;
            this.subAudiogram.Height = 0.55F;
            this.subAudiogram.Left = 2.45F;
            this.subAudiogram.Name = "subAudiogram";
            this.subAudiogram.Report = null;
            this.subAudiogram.ReportName = "Audiogram";
            this.subAudiogram.Top = 2.03F;
            this.subAudiogram.Width = 5F;
            // 
            // IndicatorsConfigurationAudiogram
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.lblIndicator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblConfiguration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblAudiogram)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNRAsteriskNote)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion
    }
}
