/*
 * Lays out the remote-programming part of a data-log report as a header plus two side-by-side ear
 * panels. The constructor stores the header XML, the logo, the self-check flag and the data-log
 * data, and the records come from the XMLDataSource set on this report. When the group header
 * formats, it loads the header XML into a new data source and builds a ReportHeader whose side
 * comes from GetSide. When the detail formats, each instrument node becomes a
 * RemoteProgrammingPanel on the matching subreport, which is hidden again if the data log lacks
 * remote-programming support for that side.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Xml;

using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using DataDynamics.ActiveReports.DataSources;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Fitting.Reports.Utils;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
	#region Remote Programming Sections
	/// <summary>
	/// Container
	/// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class RemoteProgramming : AutoSizingActiveReport
	{
		/// <summary>
		/// Loaded into a new XMLDataSource each time the group header formats, with records matched
		/// by //ns:headerData.
		/// </summary>
		private string _xmlHeader;
		private string _xmlData;
		private Image _reportHeaderLogo;
        private bool _supportsT2InitiatedSelfCheck;
        /// <summary>
        /// Checked per side in detail_Format to decide whether a filled panel stays visible.
        /// </summary>
        private DataLogReportData _dataLogReportData;

		/// <summary>
		/// Chaining to the parameterless constructor runs InitializeComponent first, so the
		/// sections exist before the fields are set.
		/// </summary>
		internal RemoteProgramming(string xmlHeader, string xmlData, Image reportHeaderLogo, bool supportsT2InitiatedSelfCheck, DataLogReportData dataLogReportData)
			: this()
		{
			_xmlHeader = xmlHeader;
			_xmlData = xmlData;
			_reportHeaderLogo = reportHeaderLogo;
            _supportsT2InitiatedSelfCheck = supportsT2InitiatedSelfCheck;
            _dataLogReportData = dataLogReportData;
		}

		private Color _haInstrumentColor = DataLogColors.EarColors.DefaultEar;

		#region Generated Code

		/// <summary>
		/// Builds only the sections and controls; the data fields are set only by the internal
		/// constructor.
		/// </summary>
		public RemoteProgramming()
		{
			InitializeComponent();
		}

		private void groupHeader_Format(object sender, EventArgs e)
		{
			// A new data source is made on each header format, so every repeated page header reads
			// its own copy of the header records.
			XMLDataSource ds = new XMLDataSource();
			ds.RecordsetPattern = "//ns:headerData";
			ds.LoadXML(_xmlHeader);
			// The header is only built when the current record exists; otherwise the header
			// subreport keeps whatever report it had before.
			if (((XMLDataSource)this.DataSource).NodeList[((XMLDataSource)this.DataSource).CurrentPosition] != null)
			{
				// GetSide reads the current record of this report's data source, so the header
				// must be built while that record is positioned.
				subReportRemoteProgrammingHeader.Report = new ReportHeader(GetSide(), Report.DataLogReport, _reportHeaderLogo);
				subReportRemoteProgrammingHeader.Report.DataSource = ds;
			}
		}

		private void detail_Format(object sender, EventArgs e)
		{
			// there will only ever be two nodes returned (due to the way I'm getting the data)
			XmlNode xmlNode = ((XMLDataSource)this.DataSource).NodeList[0];
			//if not data, do nothing
			if (xmlNode == null)
			{
				return;
			}
			//get Instruments
			foreach (XmlNode node in xmlNode.ChildNodes)
			{
				//Get the HA Instrument ID attribute
				XmlAttribute instrumentAttribute = node.Attributes["haInstrumentID"];
				// The value must read as true or false in any case, or the Convert.ToBoolean calls
				// below throw FormatException.
				XmlAttribute enableRemoteProgramming = node.Attributes["enableRemoteProgramming"];
				// Nodes lacking either attribute are skipped, so that ear's panel keeps its
				// designer state and gets no report.
				if (instrumentAttribute != null && enableRemoteProgramming != null)
				{
					// Loading only this node's XML limits the panel's records to this one
					// instrument.
					XMLDataSource ds = new XMLDataSource();
					ds.RecordsetPattern = "//ns:remoteProgrammingData";
					ds.LoadXML(node.OuterXml);
					//get side to process
					Side side = EnumUtils.Parse<Side>(instrumentAttribute.Value, Side.Undefined);
					if (side == Side.Left)
					{
						subReportLeftRemoteProgramming.Visible = true;
						// The panel is first made visible and built from the node, then hidden
						// below if the log lacks remote-programming support, so the visibility set
						// here never outlasts that check.
						subReportLeftRemoteProgramming.Report = new RemoteProgrammingPanel(Side.Left, Convert.ToBoolean(enableRemoteProgramming.Value, CultureInfo.InvariantCulture), _supportsT2InitiatedSelfCheck);
						subReportLeftRemoteProgramming.Report.DataSource = ds;

                        //Make sure T2 Remote Programming is supported in the data log
                        if (!_dataLogReportData.CommonReportData.IsT2RemoteProgammingSupportedInDataLog(Side.Left))
                            subReportLeftRemoteProgramming.Visible = false;
					}
					else
					{
						// Any side other than Left, including Unknown when haInstrumentID does not
						// parse, fills the right-hand panel.
						subReportRightRemoteProgramming.Visible = true;
						subReportRightRemoteProgramming.Report = new RemoteProgrammingPanel(Side.Right, Convert.ToBoolean(enableRemoteProgramming.Value, CultureInfo.InvariantCulture), _supportsT2InitiatedSelfCheck);
						subReportRightRemoteProgramming.Report.DataSource = ds;

                        //Make sure T2 Remote Programming is supported in the data log
                        if (!_dataLogReportData.CommonReportData.IsT2RemoteProgammingSupportedInDataLog(Side.Right))
                            subReportRightRemoteProgramming.Visible = false;
					}
				}
			}
		}
        #endregion
		/// <summary>
		/// Called from groupHeader_Format while a record is current, and returns Side.None when
		/// there is no such record. For example, a record with one child whose haInstrumentID
		/// parses as Right returns Side.Right.
		/// </summary>
		private Side GetSide()
		{
			Side side = Side.None;
			XMLDataSource ds = this.DataSource as XMLDataSource;
			// The null check also covers a data source that is not an XMLDataSource.
			if (ds != null && ds.NodeList[ds.CurrentPosition] != null)
			{
				XmlNodeList childNodes = ds.NodeList[ds.CurrentPosition].ChildNodes;
				// Two instrument nodes mean both ears are fitted, so the header is binaural; one
				// node takes its side from haInstrumentID, and any other count leaves Side.None.
				if (childNodes.Count == 2)
				{
					side = Side.Binaural;
				}
				else if (childNodes.Count == 1)
				{
					XmlAttribute instrumentAttribute = childNodes[0].Attributes["haInstrumentID"];
					if (instrumentAttribute != null)
					{
						side = EnumUtils.Parse<Side>(instrumentAttribute.Value, Side.Undefined);
					}
				}
			}
			return side;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#region ActiveReports Designer generated code
		private SubReport subReportRightRemoteProgramming;
		private SubReport subReportLeftRemoteProgramming;
		private GroupHeader groupHeader;
		private SubReport subReportRemoteProgrammingHeader;
		private GroupFooter groupFooter;
        private GroupHeader groupHeaderSpace;
        private GroupFooter groupFooterSpace;


        /// <summary>
        /// The right-ear panel sits at 0 inches and the left-ear panel at 3.8 inches, each 3.7
        /// wide, inside the 7.5-inch print width, and the header spans the full width. Sections
        /// run: header, a 0.05-inch spacer header, detail, then zero-height spacer footer and
        /// footer. The header repeats on every page and is kept together with its group.
        /// </summary>
        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RemoteProgramming));
            this.subReportRightRemoteProgramming = new DataDynamics.ActiveReports.SubReport();
            this.subReportLeftRemoteProgramming = new DataDynamics.ActiveReports.SubReport();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.subReportRemoteProgrammingHeader = new DataDynamics.ActiveReports.SubReport();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            this.groupHeaderSpace = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooterSpace = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.subReportRightRemoteProgramming,
            this.subReportLeftRemoteProgramming});
            this.detail.Height = 5.6F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // subReportRightRemoteProgramming
            // 
            this.subReportRightRemoteProgramming.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportRightRemoteProgramming.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportRightRemoteProgramming.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportRightRemoteProgramming.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportRightRemoteProgramming.Border.RightColor = System.Drawing.Color.Black;
            this.subReportRightRemoteProgramming.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportRightRemoteProgramming.Border.TopColor = System.Drawing.Color.Black;
            this.subReportRightRemoteProgramming.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportRightRemoteProgramming.CloseBorder = false;
            this.subReportRightRemoteProgramming.Height = 5.55F;
            this.subReportRightRemoteProgramming.Left = 0F;
            this.subReportRightRemoteProgramming.Name = "subReportRightRemoteProgramming";
            this.subReportRightRemoteProgramming.Report = null;
            this.subReportRightRemoteProgramming.ReportName = "RightRemoteProgramming";
            this.subReportRightRemoteProgramming.Top = 0F;
            this.subReportRightRemoteProgramming.Width = 3.7F;
            // 
            // subReportLeftRemoteProgramming
            // 
            this.subReportLeftRemoteProgramming.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportLeftRemoteProgramming.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportLeftRemoteProgramming.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportLeftRemoteProgramming.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportLeftRemoteProgramming.Border.RightColor = System.Drawing.Color.Black;
            this.subReportLeftRemoteProgramming.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportLeftRemoteProgramming.Border.TopColor = System.Drawing.Color.Black;
            this.subReportLeftRemoteProgramming.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportLeftRemoteProgramming.CloseBorder = false;
            this.subReportLeftRemoteProgramming.Height = 5.55F;
            this.subReportLeftRemoteProgramming.Left = 3.8F;
            this.subReportLeftRemoteProgramming.Name = "subReportLeftRemoteProgramming";
            this.subReportLeftRemoteProgramming.Report = null;
            this.subReportLeftRemoteProgramming.ReportName = "LeftRemoteProgramming";
            this.subReportLeftRemoteProgramming.Top = 0F;
            this.subReportLeftRemoteProgramming.Width = 3.7F;
            // 
            // groupHeader
            // 
            this.groupHeader.CanGrow = false;
            this.groupHeader.ColumnLayout = false;
            this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.subReportRemoteProgrammingHeader});
            this.groupHeader.GroupKeepTogether = DataDynamics.ActiveReports.GroupKeepTogether.All;
            this.groupHeader.Height = 0.7F;
            this.groupHeader.KeepTogether = true;
            this.groupHeader.Name = "groupHeader";
            this.groupHeader.RepeatStyle = DataDynamics.ActiveReports.RepeatStyle.OnPage;
            this.groupHeader.Format += new System.EventHandler(this.groupHeader_Format);
            // 
            // subReportRemoteProgrammingHeader
            // 
            this.subReportRemoteProgrammingHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportRemoteProgrammingHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportRemoteProgrammingHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportRemoteProgrammingHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportRemoteProgrammingHeader.Border.RightColor = System.Drawing.Color.Black;
            this.subReportRemoteProgrammingHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportRemoteProgrammingHeader.Border.TopColor = System.Drawing.Color.Black;
            this.subReportRemoteProgrammingHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportRemoteProgrammingHeader.CloseBorder = false;
            this.subReportRemoteProgrammingHeader.Height = 0.7F;
            this.subReportRemoteProgrammingHeader.Left = 0F;
            this.subReportRemoteProgrammingHeader.Name = "subReportRemoteProgrammingHeader";
            this.subReportRemoteProgrammingHeader.Report = null;
            this.subReportRemoteProgrammingHeader.ReportName = "RemoteProgrammingHeader";
            this.subReportRemoteProgrammingHeader.Top = 0F;
            this.subReportRemoteProgrammingHeader.Width = 7.5F;
            // 
            // groupFooter
            // 
            this.groupFooter.Height = 0F;
            this.groupFooter.Name = "groupFooter";
            // 
            // groupHeaderSpace
            // 
            this.groupHeaderSpace.Height = 0.05F;
            this.groupHeaderSpace.Name = "groupHeaderSpace";
            // 
            // groupFooterSpace
            // 
            this.groupFooterSpace.Height = 0F;
            this.groupFooterSpace.Name = "groupFooterSpace";
            // 
            // RemoteProgramming
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.groupHeaderSpace);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooterSpace);
            this.Sections.Add(this.groupFooter);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; fo" +
                        "nt-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion
    }
	#endregion
}
