/*
 * Renders one DAI/FM block of a data log report: a rounded outline, translated captions, two
 * values bound to the average and total usage attributes, and a subreport of memory rows. The
 * constructor builds the layout, localizes captions and applies colors. Each time the detail
 * section formats, detail_Format hands the memory data to a new DaiFmMemories subreport.
 */
using System;
using System.Drawing;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.DataLogColors;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{

	public class DaiFm : AutoSizingActiveReport, ILocalize
	{
		private DataDynamics.ActiveReports.Shape shapeDAIFM;
		private DataDynamics.ActiveReports.Label lblDaiFm;
		private DataDynamics.ActiveReports.SubReport subDaiFmMemories;
		private DataDynamics.ActiveReports.Label lblTotalUsage;
		private DataDynamics.ActiveReports.Shape shapeDaiHeader;
		private DataDynamics.ActiveReports.Shape shapeAvgWeeklyUsage;
		private DataDynamics.ActiveReports.Shape shapeTotalUsage;
		private DataDynamics.ActiveReports.Label lblAvgWeeklyUsage;
		private DataDynamics.ActiveReports.Shape shapeDai;
		private DataDynamics.ActiveReports.Label lblFullDataLogValue;
		private DataDynamics.ActiveReports.Label lblTotalUsageValue;

		public DaiFm(Color haInstrumentColor)
		{
			InitializeComponent();
			// Runs after InitializeComponent so the translated text replaces the captions the
			// layout code sets.
			Localize(this);
			// The outline keeps its layout line color when the default ear color is passed; any
			// other color replaces it.
			if (haInstrumentColor != DataLogColors.EarColors.DefaultEar)
			{
				shapeDAIFM.LineColor = haInstrumentColor;
			}
			shapeDaiHeader.BackColor = DecorationColors.TableColor;
		}

		private void detail_Format(object sender, EventArgs e)
		{
			// Needs DataSource to be an XMLDataSource with at least one node; only the first
			// node's XML is copied into a separate source whose records are the daiFmMemoryData
			// elements under it.
			string xmlString = ((DataDynamics.ActiveReports.DataSources.XMLDataSource) this.DataSource).NodeList[0].OuterXml;
			DataDynamics.ActiveReports.DataSources.XMLDataSource temp = new DataDynamics.ActiveReports.DataSources.XMLDataSource();
			temp.RecordsetPattern = "//ns:daiFmMemoryData";
			temp.LoadXML(xmlString);
			subDaiFmMemories.Visible = true;
			subDaiFmMemories.Report = new DaiFmMemories();
			subDaiFmMemories.Report.DataSource = temp;
		}

		public void Localize(DataDynamics.ActiveReports.ActiveReport target)
		{
			lblDaiFm.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.strDataLogDaiLabel);
			lblAvgWeeklyUsage.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.strDataLogDaiAvgWeeklyUsageLabel);
			lblTotalUsage.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.strDataLogDaiTotalUsageLabel);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		#region ActiveReports Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DaiFm));
			shapeDAIFM = new DataDynamics.ActiveReports.Shape();
			this.lblDaiFm = new DataDynamics.ActiveReports.Label();
			this.subDaiFmMemories = new DataDynamics.ActiveReports.SubReport();
			this.shapeDaiHeader = new DataDynamics.ActiveReports.Shape();
			this.shapeAvgWeeklyUsage = new DataDynamics.ActiveReports.Shape();
			this.shapeTotalUsage = new DataDynamics.ActiveReports.Shape();
			this.lblAvgWeeklyUsage = new DataDynamics.ActiveReports.Label();
			this.shapeDai = new DataDynamics.ActiveReports.Shape();
			this.lblFullDataLogValue = new DataDynamics.ActiveReports.Label();
			this.lblTotalUsageValue = new DataDynamics.ActiveReports.Label();
			this.lblTotalUsage = new DataDynamics.ActiveReports.Label();
			((System.ComponentModel.ISupportInitialize) (this.lblDaiFm)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.lblAvgWeeklyUsage)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.lblFullDataLogValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.lblTotalUsageValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.lblTotalUsage)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this)).BeginInit();
			// 
			// detail
			// 
			this.detail.ColumnSpacing = 0F;
			this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeDAIFM,
            this.lblDaiFm,
            this.subDaiFmMemories,
            this.shapeDaiHeader,
            this.shapeAvgWeeklyUsage,
            this.shapeTotalUsage,
            this.lblAvgWeeklyUsage,
            this.shapeDai,
            this.lblFullDataLogValue,
            this.lblTotalUsageValue,
            this.lblTotalUsage});
			this.detail.Height = 1.1F;
			this.detail.Name = "detail";
			this.detail.Format += new System.EventHandler(this.detail_Format);

			this.shapeDAIFM.BackColor = System.Drawing.Color.WhiteSmoke;
			this.shapeDAIFM.Border.BottomColor = System.Drawing.Color.Black;
			this.shapeDAIFM.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeDAIFM.Border.LeftColor = System.Drawing.Color.Black;
			this.shapeDAIFM.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeDAIFM.Border.RightColor = System.Drawing.Color.Black;
			this.shapeDAIFM.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeDAIFM.Border.TopColor = System.Drawing.Color.Black;
			this.shapeDAIFM.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeDAIFM.Height = 1.1F;
			this.shapeDAIFM.Left = 0F;
			this.shapeDAIFM.LineWeight = 3F;
			this.shapeDAIFM.Name = "shapeDAIFM";
			this.shapeDAIFM.RoundingRadius = 30F;
			this.shapeDAIFM.Style = DataDynamics.ActiveReports.ShapeType.RoundRect;
			this.shapeDAIFM.Top = 0F;
			this.shapeDAIFM.Width = 7.5F;
			// 
			// lblDaiFm
			// 
			this.lblDaiFm.Border.BottomColor = System.Drawing.Color.Black;
			this.lblDaiFm.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblDaiFm.Border.LeftColor = System.Drawing.Color.Black;
			this.lblDaiFm.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblDaiFm.Border.RightColor = System.Drawing.Color.Black;
			this.lblDaiFm.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblDaiFm.Border.TopColor = System.Drawing.Color.Black;
			this.lblDaiFm.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblDaiFm.Height = 0.18F;
			this.lblDaiFm.HyperLink = null;
			this.lblDaiFm.Left = 0.1F;
			this.lblDaiFm.Name = "lblDaiFm";
			this.lblDaiFm.Style = "text-align: left; font-weight: bold; font-size: 11pt; ";
			this.lblDaiFm.Text = "DAI/FM";
			this.lblDaiFm.Top = 0.05F;
			this.lblDaiFm.Width = 1F;
			// 
			// subDaiFmMemories
			// 
			this.subDaiFmMemories.Border.BottomColor = System.Drawing.Color.Black;
			this.subDaiFmMemories.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subDaiFmMemories.Border.LeftColor = System.Drawing.Color.Black;
			this.subDaiFmMemories.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subDaiFmMemories.Border.RightColor = System.Drawing.Color.Black;
			this.subDaiFmMemories.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subDaiFmMemories.Border.TopColor = System.Drawing.Color.Black;
			this.subDaiFmMemories.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.subDaiFmMemories.CloseBorder = false;
			this.subDaiFmMemories.Height = 0.75F;
			this.subDaiFmMemories.Left = 0.1F;
			this.subDaiFmMemories.Name = "subDaiFmMemories";
			this.subDaiFmMemories.Report = null;
			this.subDaiFmMemories.ReportName = "DaiFmMemories";
			this.subDaiFmMemories.Top = 0.28F;
			this.subDaiFmMemories.Width = 5F;
			// 
			// shapeDaiHeader
			// 
			this.shapeDaiHeader.Border.BottomColor = System.Drawing.Color.Black;
			this.shapeDaiHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeDaiHeader.Border.LeftColor = System.Drawing.Color.Black;
			this.shapeDaiHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeDaiHeader.Border.RightColor = System.Drawing.Color.Black;
			this.shapeDaiHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeDaiHeader.Border.TopColor = System.Drawing.Color.Black;
			this.shapeDaiHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeDaiHeader.Height = 0.31F;
			this.shapeDaiHeader.Left = 5.1F;
			this.shapeDaiHeader.LineColor = System.Drawing.Color.FromArgb(((int) (((byte) (153)))), ((int) (((byte) (153)))), ((int) (((byte) (153)))));
			this.shapeDaiHeader.Name = "shapeDaiHeader";
			this.shapeDaiHeader.RoundingRadius = 9.999999F;
			this.shapeDaiHeader.Top = 0.28F;
			this.shapeDaiHeader.Width = 1.2F;
			// 
			// shapeAvgWeeklyUsage
			// 
			this.shapeAvgWeeklyUsage.Border.BottomColor = System.Drawing.Color.Black;
			this.shapeAvgWeeklyUsage.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeAvgWeeklyUsage.Border.LeftColor = System.Drawing.Color.Black;
			this.shapeAvgWeeklyUsage.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeAvgWeeklyUsage.Border.RightColor = System.Drawing.Color.Black;
			this.shapeAvgWeeklyUsage.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeAvgWeeklyUsage.Border.TopColor = System.Drawing.Color.Black;
			this.shapeAvgWeeklyUsage.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeAvgWeeklyUsage.Height = 0.16F;
			this.shapeAvgWeeklyUsage.Left = 5.1F;
			this.shapeAvgWeeklyUsage.LineColor = System.Drawing.Color.FromArgb(((int) (((byte) (153)))), ((int) (((byte) (153)))), ((int) (((byte) (153)))));
			this.shapeAvgWeeklyUsage.Name = "shapeAvgWeeklyUsage";
			this.shapeAvgWeeklyUsage.RoundingRadius = 9.999999F;
			this.shapeAvgWeeklyUsage.Top = 0.28F;
			this.shapeAvgWeeklyUsage.Width = 2.3F;
			// 
			// shapeTotalUsage
			// 
			this.shapeTotalUsage.Border.BottomColor = System.Drawing.Color.Black;
			this.shapeTotalUsage.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeTotalUsage.Border.LeftColor = System.Drawing.Color.Black;
			this.shapeTotalUsage.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeTotalUsage.Border.RightColor = System.Drawing.Color.Black;
			this.shapeTotalUsage.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeTotalUsage.Border.TopColor = System.Drawing.Color.Black;
			this.shapeTotalUsage.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeTotalUsage.Height = 0.16F;
			this.shapeTotalUsage.Left = 5.1F;
			this.shapeTotalUsage.LineColor = System.Drawing.Color.FromArgb(((int) (((byte) (153)))), ((int) (((byte) (153)))), ((int) (((byte) (153)))));
			this.shapeTotalUsage.Name = "shapeTotalUsage";
			this.shapeTotalUsage.RoundingRadius = 9.999999F;
			this.shapeTotalUsage.Top = 0.44F;
			this.shapeTotalUsage.Width = 2.3F;
			// 
			// lblAvgWeeklyUsage
			// 
			this.lblAvgWeeklyUsage.Border.BottomColor = System.Drawing.Color.Black;
			this.lblAvgWeeklyUsage.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblAvgWeeklyUsage.Border.LeftColor = System.Drawing.Color.Black;
			this.lblAvgWeeklyUsage.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblAvgWeeklyUsage.Border.RightColor = System.Drawing.Color.Black;
			this.lblAvgWeeklyUsage.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblAvgWeeklyUsage.Border.TopColor = System.Drawing.Color.Black;
			this.lblAvgWeeklyUsage.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblAvgWeeklyUsage.Height = 0.14F;
			this.lblAvgWeeklyUsage.HyperLink = null;
			this.lblAvgWeeklyUsage.Left = 5.15F;
			this.lblAvgWeeklyUsage.Name = "lblAvgWeeklyUsage";
			this.lblAvgWeeklyUsage.Style = "font-weight: bold; font-size: 7pt; ";
			this.lblAvgWeeklyUsage.Text = "Avg Weekly Usage";
			this.lblAvgWeeklyUsage.Top = 0.29F;
			this.lblAvgWeeklyUsage.Width = 1.1F;
			// 
			// shapeDai
			// 
			this.shapeDai.Border.BottomColor = System.Drawing.Color.Black;
			this.shapeDai.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeDai.Border.LeftColor = System.Drawing.Color.Black;
			this.shapeDai.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeDai.Border.RightColor = System.Drawing.Color.Black;
			this.shapeDai.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeDai.Border.TopColor = System.Drawing.Color.Black;
			this.shapeDai.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.shapeDai.Height = 0.31F;
			this.shapeDai.Left = 6.3F;
			this.shapeDai.LineColor = System.Drawing.Color.FromArgb(((int) (((byte) (153)))), ((int) (((byte) (153)))), ((int) (((byte) (153)))));
			this.shapeDai.Name = "shapeDai";
			this.shapeDai.RoundingRadius = 9.999999F;
			this.shapeDai.Top = 0.28F;
			this.shapeDai.Width = 1.1F;
			// 
			// lblFullDataLogValue
			// 
			this.lblFullDataLogValue.Border.BottomColor = System.Drawing.Color.Black;
			this.lblFullDataLogValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblFullDataLogValue.Border.LeftColor = System.Drawing.Color.Black;
			this.lblFullDataLogValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblFullDataLogValue.Border.RightColor = System.Drawing.Color.Black;
			this.lblFullDataLogValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblFullDataLogValue.Border.TopColor = System.Drawing.Color.Black;
			this.lblFullDataLogValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblFullDataLogValue.DataField = "@avgDaiUsage";
			this.lblFullDataLogValue.Height = 0.14F;
			this.lblFullDataLogValue.HyperLink = null;
			this.lblFullDataLogValue.Left = 6.35F;
			this.lblFullDataLogValue.Name = "lblFullDataLogValue";
			this.lblFullDataLogValue.Style = "font-weight: bold; font-size: 7pt; vertical-align: middle; ";
			this.lblFullDataLogValue.Text = "";
			this.lblFullDataLogValue.Top = 0.29F;
			this.lblFullDataLogValue.Width = 1F;
			// 
			// lblTotalUsageValue
			// 
			this.lblTotalUsageValue.Border.BottomColor = System.Drawing.Color.Black;
			this.lblTotalUsageValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblTotalUsageValue.Border.LeftColor = System.Drawing.Color.Black;
			this.lblTotalUsageValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblTotalUsageValue.Border.RightColor = System.Drawing.Color.Black;
			this.lblTotalUsageValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblTotalUsageValue.Border.TopColor = System.Drawing.Color.Black;
			this.lblTotalUsageValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblTotalUsageValue.DataField = "@totalDaiTime";
			this.lblTotalUsageValue.Height = 0.14F;
			this.lblTotalUsageValue.HyperLink = null;
			this.lblTotalUsageValue.Left = 6.35F;
			this.lblTotalUsageValue.Name = "lblTotalUsageValue";
			this.lblTotalUsageValue.Style = "font-weight: bold; font-size: 7pt; vertical-align: middle; ";
			this.lblTotalUsageValue.Text = "";
			this.lblTotalUsageValue.Top = 0.45F;
			this.lblTotalUsageValue.Width = 1F;
			// 
			// lblTotalUsage
			// 
			this.lblTotalUsage.Border.BottomColor = System.Drawing.Color.Black;
			this.lblTotalUsage.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblTotalUsage.Border.LeftColor = System.Drawing.Color.Black;
			this.lblTotalUsage.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblTotalUsage.Border.RightColor = System.Drawing.Color.Black;
			this.lblTotalUsage.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblTotalUsage.Border.TopColor = System.Drawing.Color.Black;
			this.lblTotalUsage.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
			this.lblTotalUsage.Height = 0.14F;
			this.lblTotalUsage.HyperLink = null;
			this.lblTotalUsage.Left = 5.15F;
			this.lblTotalUsage.Name = "lblTotalUsage";
			this.lblTotalUsage.Style = "font-weight: bold; font-size: 7pt; ";
			this.lblTotalUsage.Text = "Total Hrs Usage";
			this.lblTotalUsage.Top = 0.45F;
			this.lblTotalUsage.Width = 1.1F;
			// 
			// DaiFm
			// 
			this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
			this.PrintWidth = 7.5F;
			this.Sections.Add(this.detail);
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; fo" +
				"nt-size: 10pt; color: Black; ", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic" +
				"; ", "Heading2", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
			((System.ComponentModel.ISupportInitialize) (this.lblDaiFm)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.lblAvgWeeklyUsage)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.lblFullDataLogValue)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.lblTotalUsageValue)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.lblTotalUsage)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this)).EndInit();

		}
		#endregion
	}
}
