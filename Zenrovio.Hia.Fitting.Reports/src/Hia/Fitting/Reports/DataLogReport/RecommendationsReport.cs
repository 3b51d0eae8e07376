/*
 * Renders hearing-aid recommendations from the XMLDataSource the caller assigns as DataSource.
 * Each group header hosts a ReportHeader sub-report built from the header XML given to the
 * constructor, with the ear side taken from the current record. Each detail band hosts a left and
 * a right RecommendationsPanel fed by that record's recommendation cards. Both Format handlers
 * read the node at the data source's current position, so DataSource must be an XMLDataSource.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using Zenrovio.Hia.Fitting.Reports.Utils;
using Zenrovio.Hia.Fitting.Reports.Schemas;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using System.ComponentModel;
using System.Drawing;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport
{
	#region RecommendationsReport
	/// <summary>
	/// RecommendationsReport Class
	/// Contains the declaration and definition for the RecommendationsReport Report.
	/// </summary>
	[Obfuscation(Exclude = true)]
	internal class RecommendationsReport : AutoSizingActiveReport
	{
		#region Private Instance Fields

		/// <summary>
		/// XML for the header sub-report; it is loaded into a new XMLDataSource on every group
		/// header format.
		/// </summary>
		string _xmlHeader;
		string _xmlData;
		System.Drawing.Image _reportHeaderLogo;

		#endregion

		#region Constructor/Destructor

		internal RecommendationsReport(
			string xmlHeader, string xmlData, System.Drawing.Image reportHeaderLogo)
			: this()
		{
			this._xmlHeader = xmlHeader;
			this._xmlData = xmlData;
			_reportHeaderLogo = reportHeaderLogo;
		}

		#endregion

		#region Private Instance Fields

		private System.Drawing.Color _haInstrumentColor = DataLogColors.EarColors.DefaultEar;

		#endregion

		#region Terminators
		/// <summary>
		/// Used by the ActiveReports Designer Only.
		/// </summary>
		private RecommendationsReport()
		{
			InitializeComponent();
		}
		#endregion

		#region Events

		/// <summary>
		/// Builds the header data source before the null check. A ReportHeader sub-report is
		/// attached only when the current record exists, and its side comes from GetSide.
		/// </summary>
		private void groupHeader_Format(object sender, EventArgs e)
		{
			//Formatting the recommendation header for Ha compare card //
			XMLDataSource headerData = new XMLDataSource();
			headerData.RecordsetPattern = "//ns:headerData";
			headerData.LoadXML(_xmlHeader);

			//Header only if we have an HA
			if (((XMLDataSource)this.DataSource).NodeList[((XMLDataSource)this.DataSource).CurrentPosition] != null)
			{

				this.subReportRecommendationsHeader.Report = new ReportHeader(GetSide(), Report.DataLogReport, _reportHeaderLogo);
				this.subReportRecommendationsHeader.Report.DataSource = headerData;
			}
		}

		private void detail_Format(object sender, EventArgs e)
		{
			XMLDataSource cardData = new XMLDataSource();
			cardData.RecordsetPattern = "//ns:haiRecommendations";
			cardData.LoadXML(((XMLDataSource)this.DataSource).NodeList[((XMLDataSource)this.DataSource).CurrentPosition].OuterXml);
			// Both panels are cleared first, so a record with no card for one side leaves that
			// side empty instead of showing the previous record's panel.
			subReportLeftInstrumentRecommendations.Report = null;
			subReportRightInstrumentRecommendations.Report = null;
			// If two cards name the same side, the later card's panel replaces the earlier one.
			for (int i = 0; i < cardData.NodeList.Count; i++)
			{
				XMLDataSource recommendationDatasource = new XMLDataSource();
				recommendationDatasource.RecordsetPattern = "//ns:memoriesRecommendations";
				recommendationDatasource.LoadXML(cardData.NodeList[i].OuterXml);

				// The haInstrumentID attribute must be present and name a Side, or this line
				// throws. Any side other than Left, including Binaural, goes to the right panel.
				if (((Side)Enum.Parse(typeof(Side), cardData.NodeList[i].Attributes["haInstrumentID"].Value))
					== Side.Left)
				{
					subReportLeftInstrumentRecommendations.Report = new RecommendationsPanel(Side.Left);
					subReportLeftInstrumentRecommendations.Report.DataSource = recommendationDatasource;
				}
				else
				{
					subReportRightInstrumentRecommendations.Report = new RecommendationsPanel(Side.Right);
					subReportRightInstrumentRecommendations.Report.DataSource = recommendationDatasource;
				}
			}
		}
		/// <summary>
		/// Counts the child nodes of the current record. Two give Binaural, and one gives that
		/// child's haInstrumentID parsed with Side.None as the fallback. No children, more than
		/// two, a null record or a non-XML source give Undefined. For example, a record holding
		/// only a Right card yields Side.Right.
		/// </summary>
		private Side GetSide()
		{
			Side side = Side.Undefined;
			XMLDataSource XMLDataSource = this.DataSource as XMLDataSource;
			if (XMLDataSource != null && XMLDataSource.NodeList[XMLDataSource.CurrentPosition] != null)
			{
				XmlNodeList hearingAidsData = XMLDataSource.NodeList[XMLDataSource.CurrentPosition].ChildNodes;
				if (hearingAidsData.Count == 2)
				{
					side = Side.Binaural;
				}
				else if (hearingAidsData.Count == 1)
				{
					XmlAttribute attribute = hearingAidsData[0].Attributes["haInstrumentID"];
					if (attribute != null)
					{
						side = EnumUtils.Parse<Side>(attribute.Value, Side.None);
					}
				}
			}
			return side;
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region ActiveReports Designer generated code
		private DataDynamics.ActiveReports.GroupHeader groupHeader;
		private DataDynamics.ActiveReports.GroupFooter groupFooter;
		private DataDynamics.ActiveReports.GroupHeader groupHeaderSpace;
		private DataDynamics.ActiveReports.GroupFooter groupFooterSpace;
		private DataDynamics.ActiveReports.SubReport subReportRecommendationsHeader;
		private DataDynamics.ActiveReports.SubReport subReportRightInstrumentRecommendations;
		private DataDynamics.ActiveReports.SubReport subReportLeftInstrumentRecommendations;
		private System.ComponentModel.Container components;

		#region InitializeComponent

		/// <summary>
		/// Sections print in this order: group header, a 0.05-inch spacer, detail, a zero-height
		/// spacer and the footer. The page is 8.27 by 11.69 inches with a 7.5-inch print width.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecommendationsReport));
			this.subReportRightInstrumentRecommendations = new DataDynamics.ActiveReports.SubReport();
			this.subReportLeftInstrumentRecommendations = new DataDynamics.ActiveReports.SubReport();
			this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
			this.subReportRecommendationsHeader = new DataDynamics.ActiveReports.SubReport();
			this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
			this.groupHeaderSpace = new DataDynamics.ActiveReports.GroupHeader();
			this.groupFooterSpace = new DataDynamics.ActiveReports.GroupFooter();
			this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.subReportRightInstrumentRecommendations,
            this.subReportLeftInstrumentRecommendations});
			this.detail.Height = 1F;
			this.detail.Name = "detail";
			this.detail.Format += new System.EventHandler(this.detail_Format);
			// 
			// subReportRightInstrumentRecommendations
			// 
			this.subReportRightInstrumentRecommendations.CloseBorder = false;
			this.subReportRightInstrumentRecommendations.Location = ((System.Drawing.PointF)(resources.GetObject("subReportRightInstrumentRecommendations.Location")));
			this.subReportRightInstrumentRecommendations.Name = "subReportRightInstrumentRecommendations";
			this.subReportRightInstrumentRecommendations.Report = null;
			this.subReportRightInstrumentRecommendations.ReportName = "";
			this.subReportRightInstrumentRecommendations.Size = new System.Drawing.SizeF(3.7F, 1F);
			// 
			// subReportLeftInstrumentRecommendations
			// 
			this.subReportLeftInstrumentRecommendations.CloseBorder = false;
			this.subReportLeftInstrumentRecommendations.Location = ((System.Drawing.PointF)(resources.GetObject("subReportLeftInstrumentRecommendations.Location")));
			this.subReportLeftInstrumentRecommendations.Name = "subReportLeftInstrumentRecommendations";
			this.subReportLeftInstrumentRecommendations.Report = null;
			this.subReportLeftInstrumentRecommendations.ReportName = "";
			this.subReportLeftInstrumentRecommendations.Size = new System.Drawing.SizeF(3.7F, 1F);
			// 
			// groupHeader
			// 
			this.groupHeader.CanGrow = false;
			this.groupHeader.ColumnLayout = false;
			this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.subReportRecommendationsHeader});
			this.groupHeader.GroupKeepTogether = DataDynamics.ActiveReports.GroupKeepTogether.All;
			this.groupHeader.Height = 0.7F;
			this.groupHeader.KeepTogether = true;
			this.groupHeader.Name = "groupHeader";
			this.groupHeader.RepeatStyle = DataDynamics.ActiveReports.RepeatStyle.OnPage;
			this.groupHeader.Format += new System.EventHandler(this.groupHeader_Format);
			// 
			// subReportRecommendationsHeader
			// 
			this.subReportRecommendationsHeader.CanGrow = false;
			this.subReportRecommendationsHeader.CanShrink = false;
			this.subReportRecommendationsHeader.CloseBorder = false;
			this.subReportRecommendationsHeader.Location = ((System.Drawing.PointF)(resources.GetObject("subReportRecommendationsHeader.Location")));
			this.subReportRecommendationsHeader.Name = "subReportRecommendationsHeader";
			this.subReportRecommendationsHeader.Report = null;
			this.subReportRecommendationsHeader.Size = new System.Drawing.SizeF(7.5F, 0.7F);
			// 
			// groupFooter
			// 
			this.groupFooter.Height = 0F;
			this.groupFooter.Name = "groupFooter";
			this.groupFooter.PrintAtBottom = true;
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
			// RecommendationsReport
			// 
			this.PageSettings.PaperHeight = 11.69F;
			this.PageSettings.PaperWidth = 8.27F;
			this.PrintWidth = 7.5F;
			this.Sections.Add(this.groupHeader);
			this.Sections.Add(this.groupHeaderSpace);
			this.Sections.Add(this.detail);
			this.Sections.Add(this.groupFooterSpace);
			this.Sections.Add(this.groupFooter);
		}
		#endregion
		#endregion
	}
	#endregion
}
