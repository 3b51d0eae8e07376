/*
 * Lays out a report section whose group footer holds four sub-reports: one on the left and three
 * stacked in a right column. When the footer formats, it takes the first node of this report's XML
 * data source and loads that same XML snippet into four new data sources. Each source uses a
 * different recordset pattern. Row counts from the three right-hand sources become a shared line
 * total, which is passed to those sub-reports and used to split a fixed column height among them
 * in proportion. Dispose releases each sub-report's inner report before the sub-report control
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Resources;

using DataDynamics.ActiveReports;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport.Opal
{
    public class ConfigurationContainer : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// Set only on a disposing call, so the managed teardown in Dispose runs at most once.
        /// </summary>
        private bool _alreadyDisposed = false;

        public ConfigurationContainer()
            : base()
        {
            InitializeComponent();
            this.Localize(this);
        }

        public void Localize(ActiveReport target)
        {
        }

        #region Controls

        /// <summary>
        /// Runs on the group footer's Format event, which InitializeComponent wires up. Sub-reports
        /// are built fresh here, so the data sources are bound before the footer is rendered.
        /// </summary>
        private void groupFooter_Format(object sender, System.EventArgs e)
        {
            //put (indexed) data into a DataDynamics.ActiveReports.DataSources.XMLDataSource
            string NodeSnip = (base.DataSource as DataDynamics.ActiveReports.DataSources.XMLDataSource).NodeList[0].OuterXml;
            // Only the first node's outer XML is used. A data source that is not an XMLDataSource,
            // or one whose NodeList is empty, makes the line above throw.
            DataDynamics.ActiveReports.DataSources.XMLDataSource XMLSource;
            //sub report: Configuration
            XMLSource = new DataDynamics.ActiveReports.DataSources.XMLDataSource();
            // Every pattern uses the "ns" prefix and "//" descendant steps, so matching nodes are
            // found at any depth in the snippet.
            XMLSource.RecordsetPattern = @"//ns:configurationInfo//ns:configNode";
            XMLSource.LoadXML(NodeSnip);
            // This sub-report keeps its designer height of 1.375, which equals boardHeight below,
            // so the left column and the right column end up the same height.
            this.subConfiguration.Report = new Configuration();
            this.subConfiguration.Report.DataSource = XMLSource;
            //sub report: ConfigurationEarToEar
            DataDynamics.ActiveReports.DataSources.XMLDataSource XMLSourceEarToEar;
            XMLSourceEarToEar = new DataDynamics.ActiveReports.DataSources.XMLDataSource();
            XMLSourceEarToEar.RecordsetPattern = @"//ns:configurationEarToEarInfo//ns:configEarToEarNode";
            XMLSourceEarToEar.LoadXML(NodeSnip);
            //sub report: ConfigurationBinauralProcessing
            DataDynamics.ActiveReports.DataSources.XMLDataSource XMLSourceBinaural;
            XMLSourceBinaural = new DataDynamics.ActiveReports.DataSources.XMLDataSource();
            XMLSourceBinaural.RecordsetPattern = @"//ns:configurationBinauralProcessingInfo//ns:configBinauralProcessingNode";
            XMLSourceBinaural.LoadXML(NodeSnip);
            //sub report: ConfigurationAccessories
            DataDynamics.ActiveReports.DataSources.XMLDataSource XMLSourceAccessories;
            XMLSourceAccessories = new DataDynamics.ActiveReports.DataSources.XMLDataSource();
            XMLSourceAccessories.RecordsetPattern = @"//ns:configurationAccessoriesInfo//ns:configAccessoriesNode";
            XMLSourceAccessories.LoadXML(NodeSnip);
            //total line count
            int LineCountTotal = XMLSourceEarToEar.NodeList.Count + XMLSourceBinaural.NodeList.Count + XMLSourceAccessories.NodeList.Count;
            // Each non-empty group adds one extra line to the total. Example: ear-to-ear 3 nodes,
            // binaural 0, accessories 2 gives 3+0+2 = 5, plus 2 for the non-empty groups, so 7.
            if (XMLSourceEarToEar.NodeList.Count > 0) { LineCountTotal++; }
            if (XMLSourceBinaural.NodeList.Count > 0) { LineCountTotal++; }
            if (XMLSourceAccessories.NodeList.Count > 0) { LineCountTotal++; }
            //subreports
            float boardHeight = 1.375f;
            // A thin gap placed between stacked sub-reports. It is added even below a group whose
            // height is 0.
            float boardHeight3 = 0.0075f; //subreport compress spacing, no blank space
            //ear to ear
            this.subConfigurationEarToEar.Report = new ConfigurationEarToEar(LineCountTotal, XMLSourceEarToEar.NodeList.Count);
            this.subConfigurationEarToEar.Report.DataSource = XMLSourceEarToEar;
            if (XMLSourceEarToEar.NodeList.Count == 0)
            {
                this.subConfigurationEarToEar.Height = 0f;
            }
            else
            {
                // Each non-empty group gets (count+1) of the total lines, so the shares add up to
                // exactly boardHeight. With the example above: 1.375*4/7 ≈ 0.786 here and
                // 1.375*3/7 ≈ 0.589 for accessories. If all three groups are empty, the total is
                // 0, but no division happens because every branch sets the height to 0.
                this.subConfigurationEarToEar.Height = boardHeight * (XMLSourceEarToEar.NodeList.Count + 1) / LineCountTotal;
            }
            this.subConfigurationEarToEar.Top = 0f;
            //binaural processing
            this.subConfigurationBinauralProcessing.Report = new ConfigurationBinauralProcessing(LineCountTotal, XMLSourceBinaural.NodeList.Count);
            this.subConfigurationBinauralProcessing.Report.DataSource = XMLSourceBinaural;
            if (XMLSourceBinaural.NodeList.Count == 0)
            {
                this.subConfigurationBinauralProcessing.Height = 0f;
            }
            else
            {
                this.subConfigurationBinauralProcessing.Height = boardHeight * (XMLSourceBinaural.NodeList.Count + 1) / LineCountTotal;
            }
            // Stacks directly under the ear-to-ear block, so this step must come after that
            // block's Height is set.
            this.subConfigurationBinauralProcessing.Top = this.subConfigurationEarToEar.Height + boardHeight3;
            //accessories
            this.subConfigurationAccessories.Report = new ConfigurationAccessories(LineCountTotal, XMLSourceAccessories.NodeList.Count);
            this.subConfigurationAccessories.Report.DataSource = XMLSourceAccessories;
            if (XMLSourceAccessories.NodeList.Count == 0)
            {
                this.subConfigurationAccessories.Height = 0f;
            }
            else
            {
                this.subConfigurationAccessories.Height = boardHeight * (XMLSourceAccessories.NodeList.Count + 1) / LineCountTotal;
            }
            // Stacks under the binaural block using its final Top and Height, so the three
            // right-hand blocks must be laid out in this order.
            this.subConfigurationAccessories.Top = this.subConfigurationBinauralProcessing.Top + this.subConfigurationBinauralProcessing.Height + boardHeight3;
        }

        #endregion

        #region Dispose override

        /// <summary>
        /// Disposes each sub-report's inner Report before the SubReport control, then nulls the
        /// field. A repeated call finds null fields and the flag set, and skips them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_alreadyDisposed)
            {
                if (disposing)
                {
                    //release owned resources
                    if (null != this.subConfiguration)
                    {
                        if (null != this.subConfiguration.Report)
                        {
                            this.subConfiguration.Report.Dispose();
                            this.subConfiguration.Report = null;
                        }

                        this.subConfiguration.Dispose();
                        this.subConfiguration = null;
                    }
                    if (null != this.subConfigurationEarToEar)
                    {
                        if (null != this.subConfigurationEarToEar.Report)
                        {
                            this.subConfigurationEarToEar.Report.Dispose();
                            this.subConfigurationEarToEar.Report = null;
                        }

                        this.subConfigurationEarToEar.Dispose();
                        this.subConfigurationEarToEar = null;
                    }
                    if (null != this.subConfigurationBinauralProcessing)
                    {
                        if (null != this.subConfigurationBinauralProcessing.Report)
                        {
                            this.subConfigurationBinauralProcessing.Report.Dispose();
                            this.subConfigurationBinauralProcessing.Report = null;
                        }

                        this.subConfigurationBinauralProcessing.Dispose();
                        this.subConfigurationBinauralProcessing = null;
                    }
                    if (null != this.subConfigurationAccessories)
                    {
                        if (null != this.subConfigurationAccessories.Report)
                        {
                            this.subConfigurationAccessories.Report.Dispose();
                            this.subConfigurationAccessories.Report = null;
                        }

                        this.subConfigurationAccessories.Dispose();
                        this.subConfigurationAccessories = null;
                    }
                    _alreadyDisposed = true;
                }
            }
            // Called on every Dispose call, whether or not the managed teardown ran.
            base.Dispose(disposing);
        }

        #endregion

        #region ActiveReports Designer generated code


        private DataDynamics.ActiveReports.GroupHeader groupHeader;
        private DataDynamics.ActiveReports.GroupFooter groupFooter;
        private DataDynamics.ActiveReports.SubReport subConfiguration;
        private DataDynamics.ActiveReports.SubReport subConfigurationEarToEar;
        private DataDynamics.ActiveReports.SubReport subConfigurationBinauralProcessing;
        private DataDynamics.ActiveReports.SubReport subConfigurationAccessories;

        /// <summary>
        /// The designer places the left sub-report at Left 0, width 2.48125, and the other three at
        /// Left 2.48125, width 2.70875, all inside a 1.625-high footer. The Height and Top values
        /// set here for the three right-hand sub-reports are replaced in groupFooter_Format. The
        /// detail section comes from the base class and is configured here to height 0.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ConfigurationContainer));
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            this.subConfiguration = new DataDynamics.ActiveReports.SubReport();
            this.subConfigurationEarToEar = new DataDynamics.ActiveReports.SubReport();
            this.subConfigurationBinauralProcessing = new DataDynamics.ActiveReports.SubReport();
            this.subConfigurationAccessories = new DataDynamics.ActiveReports.SubReport();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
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
            this.subConfiguration,
            this.subConfigurationEarToEar,
            this.subConfigurationBinauralProcessing,
            this.subConfigurationAccessories});
            this.groupFooter.Height = 1.625F;
            this.groupFooter.Name = "groupFooter";
            this.groupFooter.Format += new System.EventHandler(this.groupFooter_Format);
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
            this.subConfiguration.Height = 1.375F;
            this.subConfiguration.Left = 0F;
            this.subConfiguration.Name = "subConfiguration";
            this.subConfiguration.Report = null;
            this.subConfiguration.ReportName = "Configuration";
            this.subConfiguration.Top = 0F;
            this.subConfiguration.Width = 2.48125F;
            // 
            // subConfigurationEarToEar
            // 
            this.subConfigurationEarToEar.Border.BottomColor = System.Drawing.Color.Black;
            this.subConfigurationEarToEar.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subConfigurationEarToEar.Border.LeftColor = System.Drawing.Color.Black;
            this.subConfigurationEarToEar.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subConfigurationEarToEar.Border.RightColor = System.Drawing.Color.Black;
            this.subConfigurationEarToEar.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subConfigurationEarToEar.Border.TopColor = System.Drawing.Color.Black;
            this.subConfigurationEarToEar.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subConfigurationEarToEar.CloseBorder = false;
            this.subConfigurationEarToEar.Height = 0.52884614F;
            this.subConfigurationEarToEar.Left = 2.48125F;
            this.subConfigurationEarToEar.Name = "subConfigurationEarToEar";
            this.subConfigurationEarToEar.Report = null;
            this.subConfigurationEarToEar.ReportName = "ConfigurationEarToEar";
            this.subConfigurationEarToEar.Top = 0F;
            this.subConfigurationEarToEar.Width = 2.70875F;
            // 
            // subConfigurationBinauralProcessing
            // 
            this.subConfigurationBinauralProcessing.Border.BottomColor = System.Drawing.Color.Black;
            this.subConfigurationBinauralProcessing.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subConfigurationBinauralProcessing.Border.LeftColor = System.Drawing.Color.Black;
            this.subConfigurationBinauralProcessing.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subConfigurationBinauralProcessing.Border.RightColor = System.Drawing.Color.Black;
            this.subConfigurationBinauralProcessing.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subConfigurationBinauralProcessing.Border.TopColor = System.Drawing.Color.Black;
            this.subConfigurationBinauralProcessing.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subConfigurationBinauralProcessing.CloseBorder = false;
            this.subConfigurationBinauralProcessing.Height = 0.4230769F;
            this.subConfigurationBinauralProcessing.Left = 2.48125F;
            this.subConfigurationBinauralProcessing.Name = "subConfigurationBinauralProcessing";
            this.subConfigurationBinauralProcessing.Report = null;
            this.subConfigurationBinauralProcessing.ReportName = "ConfigurationBinauralProcessing";
            this.subConfigurationBinauralProcessing.Top = 0.52884614F;
            this.subConfigurationBinauralProcessing.Width = 2.70875F;
            // 
            // subConfigurationAccessories
            // 
            this.subConfigurationAccessories.Border.BottomColor = System.Drawing.Color.Black;
            this.subConfigurationAccessories.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subConfigurationAccessories.Border.LeftColor = System.Drawing.Color.Black;
            this.subConfigurationAccessories.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subConfigurationAccessories.Border.RightColor = System.Drawing.Color.Black;
            this.subConfigurationAccessories.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subConfigurationAccessories.Border.TopColor = System.Drawing.Color.Black;
            this.subConfigurationAccessories.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subConfigurationAccessories.CloseBorder = false;
            this.subConfigurationAccessories.Height = 0.4230769F;
            this.subConfigurationAccessories.Left = 2.48125F;
            this.subConfigurationAccessories.Name = "subConfigurationAccessories";
            this.subConfigurationAccessories.Report = null;
            this.subConfigurationAccessories.ReportName = "ConfigurationAccessories";
            this.subConfigurationAccessories.Top = 0.9519231F;
            this.subConfigurationAccessories.Width = 2.70875F;
            // 
            // ConfigurationContainer
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 4.997917F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; f" +
                        "ont-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: ita" +
                        "lic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion
    }
}
