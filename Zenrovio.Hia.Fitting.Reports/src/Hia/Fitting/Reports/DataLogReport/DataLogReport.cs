/*
 * Builds a Data Log report from one XML document by extracting header, instruments,
 * recommendations and remote programming fragments in the constructor chain, then binding each
 * fragment to its own subreport when ReportStart fires. The header and instruments fragments are
 * required and their absence throws, while the other two may be missing. ReportStart uses fragment
 * presence plus flags in DataLogReportData to decide which sections are shown. Every subreport
 * gets its own XMLDataSource built from its stored fragment.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using DataDynamics.ActiveReports.Document;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport
{
    public sealed class DataLogReport : AutoSizingActiveReport
	{
		// XML fragments extracted from the inputs supplied
        private String _xmlHeader = null;
		private String _xmlInstruments = null;
		/// <summary>
		/// A null value here or in the next field marks a section as absent, and ReportStart then
		/// hides that section.
		/// </summary>
		private String _xmlRecommendations = null;
		private String _xmlRemoteProgramming = null;
        private Image _reportHeaderImage = null;

        private readonly IDataLogReportImageProvider _dataLogReportImageProvider;
	    private readonly DataLogReportData _dataLogReportData;

	    /// <summary>
	    /// The chained constructor runs first, so the XML from CreateXml is parsed before the data
	    /// and provider fields are assigned.
	    /// </summary>
	    public DataLogReport(DataLogReportData data)
	        : this(data.CreateXml(), data.CommonReportData.ReportHeaderImage)
	    {
	        _dataLogReportData = data;
            _dataLogReportImageProvider = data.DataLogImageProvider;
	    }

        public DataLogReport(String xmlString, Image reportHeaderImage)
            : this(xmlString)
        {
            this._reportHeaderImage = reportHeaderImage;
        }

        public DataLogReport(String xmlString)
            : this()
		{
            if (xmlString == null)
            {
                // The parameter name is passed as an empty string, so the exception carries only
                // the message.
                throw new ArgumentNullException(String.Empty, "There is no XML data to generate the Data Log report!");
            }
            // Get the XML Header
            XMLDataSource ds = new XMLDataSource();
            // Only the first node matching the pattern is kept, as its OuterXml, so any later
            // headerData elements are ignored.
            ds.RecordsetPattern = "//ns:headerData";
            ds.LoadXML(xmlString);
            if (ds.NodeList.Count > 0)
            {
                this._xmlHeader = ds.NodeList[0].OuterXml;
            }
            else
            {
                throw new ArgumentNullException(String.Empty, "There is no Data Log report Header XML data to generate the Data Log report!");
            }
			// Get the Instruments XML
            ds = new XMLDataSource();
            ds.RecordsetPattern = "//ns:haInstruments";
            ds.LoadXML(xmlString);
            if (ds.NodeList.Count > 0)
            {
                this._xmlInstruments = ds.NodeList[0].OuterXml;
            }
            else
            {
                throw new ArgumentNullException(String.Empty, "There is no Instrument(s) characteristics XML data to generate the Data Log report!");
            }
			// Get the Recommendations XML
			ds = new XMLDataSource();
			// Recommendations are optional: when no node matches, the field stays null and no
			// exception is thrown.
			ds.RecordsetPattern = "//ns:recommendations";
			ds.LoadXML(xmlString);
			if (ds.NodeList.Count > 0)
			{
				this._xmlRecommendations = ds.NodeList[0].OuterXml;
			}
			// Get the Remote Programming(Fixed) XML
			ds = new XMLDataSource();
			ds.RecordsetPattern = "//ns:remoteProgrammingSet";
			ds.LoadXML(xmlString);
			if (ds.NodeList.Count > 0)
			{
				this._xmlRemoteProgramming = ds.NodeList[0].OuterXml;
			}
		}

        /// <summary>
        /// This is the end of every constructor chain, so the designer sections and subreports
        /// exist before the public constructors run.
        /// </summary>
        private DataLogReport()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}

        private void DataLogReport_ReportStart(object sender, EventArgs e)
        {
			XMLDataSource ds = new XMLDataSource();
			// Each haInstrument becomes one record, so a fragment with two instruments gives
			// NodeList.Count 2 and two records for the subreport.
			ds.RecordsetPattern = "//ns:haInstruments//ns:haInstrument";
			ds.LoadXML(this._xmlInstruments);
			// assigning empty XML to the subreport gives an exception!
			if (ds.NodeList.Count > 0)
			{
			    this.subReportCharacteristics.Report = new CharacteristicsReport(this._xmlHeader, this._xmlInstruments, this._reportHeaderImage, _dataLogReportData);
				this.subReportCharacteristics.Report.DataSource = ds;		
			}
			// Are we to show the Remote Programming report section?
			if (this._xmlRemoteProgramming == null || _dataLogReportData.EnableT2RemoteProgramming == false)
			{
				// Hide the Remote Programming information
				this.subReportRemoteProgramming.Visible = false;
				// The group footer holds only the remote programming subreport, so it is hidden
				// along with it to avoid an empty section.
				this.groupFooter.Visible = false;
			}
			else
			{
				// Build the Remote Programming data source
				ds = new XMLDataSource();
				ds.RecordsetPattern = "//ns:remoteProgrammingSet";
				ds.LoadXML(this._xmlRemoteProgramming);
				// assigning empty XML to the subreport gives an exception!
				if (ds.NodeList.Count > 0)
				{
					// Both are made visible only when nodes are found. Otherwise they keep their
					// previous visibility and the subreport is left without a report.
					this.subReportRemoteProgramming.Visible = true;
					this.groupFooter.Visible = true;
					this.subReportRemoteProgramming.Report = new TopazTwo.RemoteProgramming(this._xmlHeader, this._xmlRemoteProgramming, this._reportHeaderImage, _dataLogReportData.EnableT2InitiatedSelfCheck, _dataLogReportData);
					this.subReportRemoteProgramming.Report.DataSource = ds;		
				}
			}
			// Are we to show the Recommendations report information?
			if (_dataLogReportData.EnableRecommendations == false || this._xmlRecommendations == null)
			{
				// Hide the Recommendations information
				this.subReportRecommendations.Visible = false;
				// The detail section contains only the recommendations subreport, so hiding it
				// removes the whole section.
				this.detail.Visible = false;
			}
			else
			{
				// Unlike the remote programming branch, visibility is set before the node count is
				// checked.
				this.subReportRecommendations.Visible = true;
				this.detail.Visible = true;
				// Build the Recommendations data source
				ds = new XMLDataSource();
				ds.RecordsetPattern = "//ns:recommendations";
				ds.LoadXML(this._xmlRecommendations);
				// assigning empty XML to the subreport gives an exception!
				if (ds.NodeList.Count > 0)
				{
					this.subReportRecommendations.Report = new RecommendationsReport(this._xmlHeader, this._xmlRecommendations, this._reportHeaderImage);
					this.subReportRecommendations.Report.DataSource = ds;		
				}
			}

    	}

		#region ActiveReport Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose (disposing);
		}

		#region ActiveReport Designer generated code

		private System.ComponentModel.Container components = null;
		private DataDynamics.ActiveReports.GroupHeader groupHeader = null;
		private DataDynamics.ActiveReports.GroupFooter groupFooter = null;
		private DataDynamics.ActiveReports.SubReport subReportCharacteristics = null;
		private DataDynamics.ActiveReports.SubReport subReportRemoteProgramming = null;
		private DataDynamics.ActiveReports.SubReport subReportRecommendations = null;

		/// <summary>
		/// Three sections are laid out in order: a group header with the characteristics subreport
		/// that starts a new page, a detail section with recommendations, and a group footer with
		/// remote programming. The A4 page of 8.27 inches with 0.5 inch margins leaves the 7.5 inch
		/// print width used by each subreport. Each Report starts as null and is filled in
		/// ReportStart.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DataLogReport));
			this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
			this.subReportCharacteristics = new DataDynamics.ActiveReports.SubReport();
			this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
			this.subReportRemoteProgramming = new DataDynamics.ActiveReports.SubReport();
			this.subReportRecommendations = new DataDynamics.ActiveReports.SubReport();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// detail
			// 
			this.detail.CanShrink = true;
			this.detail.ColumnSpacing = 0F;
			this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.subReportRecommendations});
			this.detail.Height = 1F;
			this.detail.KeepTogether = true;
			this.detail.Name = "detail";
			// 
			// groupHeader
			// 
			this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.subReportCharacteristics});
			this.groupHeader.Height = 1F;
			this.groupHeader.KeepTogether = true;
			this.groupHeader.Name = "groupHeader";
			this.groupHeader.NewPage = DataDynamics.ActiveReports.NewPage.Before;
			// 
			// subReportCharacteristics
			// 
			this.subReportCharacteristics.Border.BottomColor = System.Drawing.Color.Black;
			this.subReportCharacteristics.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportCharacteristics.Border.LeftColor = System.Drawing.Color.Black;
			this.subReportCharacteristics.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportCharacteristics.Border.RightColor = System.Drawing.Color.Black;
			this.subReportCharacteristics.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportCharacteristics.Border.TopColor = System.Drawing.Color.Black;
			this.subReportCharacteristics.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportCharacteristics.CloseBorder = false;
			this.subReportCharacteristics.Height = 1F;
			this.subReportCharacteristics.Left = 0F;
			this.subReportCharacteristics.Name = "subReportCharacteristics";
			this.subReportCharacteristics.Report = null;
			this.subReportCharacteristics.ReportName = "CharacteristicsReport";
			this.subReportCharacteristics.Top = 0F;
			this.subReportCharacteristics.Width = 7.5F;
			// 
			// groupFooter
			// 
			this.groupFooter.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.subReportRemoteProgramming});
			this.groupFooter.Height = 1F;
			this.groupFooter.KeepTogether = true;
			this.groupFooter.Name = "groupFooter";
			// 
			// subReportRemoteProgramming
			// 
			this.subReportRemoteProgramming.Border.BottomColor = System.Drawing.Color.Black;
			this.subReportRemoteProgramming.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportRemoteProgramming.Border.LeftColor = System.Drawing.Color.Black;
			this.subReportRemoteProgramming.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportRemoteProgramming.Border.RightColor = System.Drawing.Color.Black;
			this.subReportRemoteProgramming.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportRemoteProgramming.Border.TopColor = System.Drawing.Color.Black;
			this.subReportRemoteProgramming.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportRemoteProgramming.CloseBorder = false;
			this.subReportRemoteProgramming.Height = 1F;
			this.subReportRemoteProgramming.Left = 0F;
			this.subReportRemoteProgramming.Name = "subReportRemoteProgramming";
			this.subReportRemoteProgramming.Report = null;
			this.subReportRemoteProgramming.ReportName = "RemoteProgramming";
			this.subReportRemoteProgramming.Top = 0F;
			this.subReportRemoteProgramming.Width = 7.5F;
			// 
			// subReportRecommendations
			// 
			this.subReportRecommendations.Border.BottomColor = System.Drawing.Color.Black;
			this.subReportRecommendations.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportRecommendations.Border.LeftColor = System.Drawing.Color.Black;
			this.subReportRecommendations.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportRecommendations.Border.RightColor = System.Drawing.Color.Black;
			this.subReportRecommendations.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportRecommendations.Border.TopColor = System.Drawing.Color.Black;
			this.subReportRecommendations.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subReportRecommendations.CloseBorder = false;
			this.subReportRecommendations.Height = 1F;
			this.subReportRecommendations.Left = 0F;
			this.subReportRecommendations.Name = "subReportRecommendations";
			this.subReportRecommendations.Report = null;
			this.subReportRecommendations.ReportName = "RecommendationsReport";
			this.subReportRecommendations.Top = 0F;
			this.subReportRecommendations.Width = 7.5F;
			// 
			// DataLogReport
			// 
			this.MasterReport = false;
			this.PageSettings.Margins.Bottom = 0.5F;
			this.PageSettings.Margins.Left = 0.5F;
			this.PageSettings.Margins.Right = 0.5F;
			this.PageSettings.Margins.Top = 0.5F;
			this.PageSettings.PaperHeight = 11.69F;
			this.PageSettings.PaperWidth = 8.27F;
			this.PrintWidth = 7.5F;
			this.Sections.Add(this.groupHeader);
			this.Sections.Add(this.detail);
			this.Sections.Add(this.groupFooter);
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: nor" +
            "mal; font-size: 10pt; color: Black; ", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: itali" +
            "c; ", "Heading2", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
			this.ReportStart += new System.EventHandler(this.DataLogReport_ReportStart);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}

		#endregion
		#endregion
	}
}
