/*
 * Builds a narrow ActiveReports sub-report that lists one row per memory, showing three
 * percentages bound from the inputLevel attributes lvl50, lvl5080 and lvl80. The public
 * constructor sets up the layout first, then localizes the header and tints its bar with the given
 * color. For each detail row, a format handler appends a percent sign to the bound values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using DataDynamics.ActiveReports;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.DataLogReport;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport
{
	[Obfuscation(Exclude = true)]
	internal class AverageInputReport : AutoSizingActiveReport, ILocalize
	{
		private Container components;

		private GroupHeader groupHeader;

		private GroupFooter groupFooter;

		private GroupHeader groupHeaderCounter;

		private GroupFooter groupFooterCounter;

		private Shape shape80Header;

		private Shape shape5080Header;

		private Shape shape50Header;

		private Shape shapeMemoryIDHeader;

		private Shape shapeHeader;

		private Label lblHeader;

		private Label lbl50;

		private Label lbl5080;

		private Label lbl80;

		private Label lblMemoryID;

		private Shape shapeMemoryID;

		private Shape shape5080;

		private Shape shape80;

		private Shape shape50;

		private Label lblMemoryIDValue;

		private Label lbl50value;

		private Label lbl5080value;

		private Label lbl80value;

		internal AverageInputReport(Color haInstrumentColor)
			: this()
		{
			// This must run after this() has called InitializeComponent, because the labels it
			// sets exist only from then on.
			Localize(this);
			shapeHeader.BackColor = haInstrumentColor;
			lblHeader.ForeColor = DataLogColors.TextColors.WhiteText;
		}

		private AverageInputReport()
		{
			InitializeComponent();
		}

		public void Localize(ActiveReport target)
		{
			lblHeader.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.INPUT_LEVEL_LABEL_L_SUP);
			lblMemoryID.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.INPUT_LEVEL_LABEL_MEMORY_ID);
		}

		private void detail_Format(object sender, EventArgs e)
		{
			// This runs on each row after binding, so bound text "42" becomes "42%".
			lbl50value.Text = string.Format(CultureInfo.CurrentCulture, "{0}%", lbl50value.Text);
			lbl5080value.Text = string.Format(CultureInfo.CurrentCulture, "{0}%", lbl5080value.Text);
			lbl80value.Text = string.Format(CultureInfo.CurrentCulture, "{0}%", lbl80value.Text);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AverageInputReport));
			this.shapeMemoryID = new DataDynamics.ActiveReports.Shape();
			this.shape5080 = new DataDynamics.ActiveReports.Shape();
			this.shape80 = new DataDynamics.ActiveReports.Shape();
			this.shape50 = new DataDynamics.ActiveReports.Shape();
			this.lblMemoryIDValue = new DataDynamics.ActiveReports.Label();
			this.lbl50value = new DataDynamics.ActiveReports.Label();
			this.lbl5080value = new DataDynamics.ActiveReports.Label();
			this.lbl80value = new DataDynamics.ActiveReports.Label();
			this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
			this.shape80Header = new DataDynamics.ActiveReports.Shape();
			this.shape5080Header = new DataDynamics.ActiveReports.Shape();
			this.shape50Header = new DataDynamics.ActiveReports.Shape();
			this.shapeMemoryIDHeader = new DataDynamics.ActiveReports.Shape();
			this.shapeHeader = new DataDynamics.ActiveReports.Shape();
			this.lblHeader = new DataDynamics.ActiveReports.Label();
			this.lbl50 = new DataDynamics.ActiveReports.Label();
			this.lbl5080 = new DataDynamics.ActiveReports.Label();
			this.lbl80 = new DataDynamics.ActiveReports.Label();
			this.lblMemoryID = new DataDynamics.ActiveReports.Label();
			this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
			this.groupHeaderCounter = new DataDynamics.ActiveReports.GroupHeader();
			this.groupFooterCounter = new DataDynamics.ActiveReports.GroupFooter();
			((System.ComponentModel.ISupportInitialize)(this.lblMemoryIDValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lbl50value)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lbl5080value)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lbl80value)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblHeader)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lbl50)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lbl5080)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lbl80)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblMemoryID)).BeginInit();
			((DataDynamics.ActiveReports.Section)(this.detail)).Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] { this.shapeMemoryID, this.lblMemoryIDValue, this.shape5080, this.shape80, this.shape50, this.lbl50value, this.lbl5080value, this.lbl80value });
			((DataDynamics.ActiveReports.Section)(this.detail)).Height = 0.16f;
			((DataDynamics.ActiveReports.Section)(this.detail)).Name = "detail";
			((DataDynamics.ActiveReports.Section)(this.detail)).Format += new System.EventHandler(detail_Format);
			((DataDynamics.ActiveReports.ARControl)(this.shapeMemoryID)).Location = ((System.Drawing.PointF)(resources.GetObject("shapeMemoryID.Location")));
			((DataDynamics.ActiveReports.ARControl)(this.shapeMemoryID)).Name = "shapeMemoryID";
			((DataDynamics.ActiveReports.ARControl)(this.shapeMemoryID)).Size = new System.Drawing.SizeF(0.76f, 0.16f);
			((DataDynamics.ActiveReports.ARControl)(this.shape5080)).Location = ((System.Drawing.PointF)(resources.GetObject("shape5080.Location")));
			((DataDynamics.ActiveReports.ARControl)(this.shape5080)).Name = "shape5080";
			((DataDynamics.ActiveReports.ARControl)(this.shape5080)).Size = new System.Drawing.SizeF(0.38f, 0.16f);
			((DataDynamics.ActiveReports.ARControl)(this.shape80)).Location = ((System.Drawing.PointF)(resources.GetObject("shape80.Location")));
			((DataDynamics.ActiveReports.ARControl)(this.shape80)).Name = "shape80";
			((DataDynamics.ActiveReports.ARControl)(this.shape80)).Size = new System.Drawing.SizeF(0.38f, 0.16f);
			((DataDynamics.ActiveReports.ARControl)(this.shape50)).Location = ((System.Drawing.PointF)(resources.GetObject("shape50.Location")));
			((DataDynamics.ActiveReports.ARControl)(this.shape50)).Name = "shape50";
			((DataDynamics.ActiveReports.ARControl)(this.shape50)).Size = new System.Drawing.SizeF(0.38f, 0.16f);
			this.lblMemoryIDValue.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			((DataDynamics.ActiveReports.ARControl)(this.lblMemoryIDValue)).DataField = "@memoryID";
			this.lblMemoryIDValue.Font = new System.Drawing.Font("Arial", 6f, System.Drawing.FontStyle.Bold);
			this.lblMemoryIDValue.HyperLink = null;
			((DataDynamics.ActiveReports.ARControl)(this.lblMemoryIDValue)).Location = ((System.Drawing.PointF)(resources.GetObject("lblMemoryIDValue.Location")));
			((DataDynamics.ActiveReports.ARControl)(this.lblMemoryIDValue)).Name = "lblMemoryIDValue";
			((DataDynamics.ActiveReports.ARControl)(this.lblMemoryIDValue)).Size = new System.Drawing.SizeF(0.7f, 0.12f);
			this.lblMemoryIDValue.Text = "";
			this.lblMemoryIDValue.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			this.lbl50value.Alignment = DataDynamics.ActiveReports.TextAlignment.Right;
			((DataDynamics.ActiveReports.ARControl)(this.lbl50value)).DataField = "ns:inputLevel//@lvl50";
			this.lbl50value.Font = new System.Drawing.Font("Arial", 7f, System.Drawing.FontStyle.Bold);
			this.lbl50value.HyperLink = null;
			((DataDynamics.ActiveReports.ARControl)(this.lbl50value)).Location = ((System.Drawing.PointF)(resources.GetObject("lbl50value.Location")));
			((DataDynamics.ActiveReports.ARControl)(this.lbl50value)).Name = "lbl50value";
			((DataDynamics.ActiveReports.ARControl)(this.lbl50value)).Size = new System.Drawing.SizeF(0.32f, 0.12f);
			this.lbl50value.Text = "";
			this.lbl50value.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			this.lbl5080value.Alignment = DataDynamics.ActiveReports.TextAlignment.Right;
			((DataDynamics.ActiveReports.ARControl)(this.lbl5080value)).DataField = "ns:inputLevel//@lvl5080";
			this.lbl5080value.Font = new System.Drawing.Font("Arial", 7f, System.Drawing.FontStyle.Bold);
			this.lbl5080value.HyperLink = null;
			((DataDynamics.ActiveReports.ARControl)(this.lbl5080value)).Location = ((System.Drawing.PointF)(resources.GetObject("lbl5080value.Location")));
			((DataDynamics.ActiveReports.ARControl)(this.lbl5080value)).Name = "lbl5080value";
			((DataDynamics.ActiveReports.ARControl)(this.lbl5080value)).Size = new System.Drawing.SizeF(0.34f, 0.12f);
			this.lbl5080value.Text = "";
			this.lbl5080value.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			this.lbl80value.Alignment = DataDynamics.ActiveReports.TextAlignment.Right;
			((DataDynamics.ActiveReports.ARControl)(this.lbl80value)).DataField = "ns:inputLevel//@lvl80";
			this.lbl80value.Font = new System.Drawing.Font("Arial", 7f, System.Drawing.FontStyle.Bold);
			this.lbl80value.HyperLink = null;
			((DataDynamics.ActiveReports.ARControl)(this.lbl80value)).Location = ((System.Drawing.PointF)(resources.GetObject("lbl80value.Location")));
			((DataDynamics.ActiveReports.ARControl)(this.lbl80value)).Name = "lbl80value";
			((DataDynamics.ActiveReports.ARControl)(this.lbl80value)).Size = new System.Drawing.SizeF(0.32f, 0.12f);
			this.lbl80value.Text = "";
			this.lbl80value.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			((DataDynamics.ActiveReports.Section)(this.groupHeader)).BackColor = System.Drawing.Color.Gainsboro;
			((DataDynamics.ActiveReports.Section)(this.groupHeader)).Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] { this.shapeMemoryIDHeader, this.shape50Header, this.shape5080Header, this.shape80Header, this.lblMemoryID, this.lbl80, this.lbl5080, this.lbl50, this.shapeHeader, this.lblHeader });
			((DataDynamics.ActiveReports.Section)(this.groupHeader)).Height = 0.36f;
			((DataDynamics.ActiveReports.Section)(this.groupHeader)).Name = "groupHeader";
			((DataDynamics.ActiveReports.ARControl)(this.shape80Header)).Location = ((System.Drawing.PointF)(resources.GetObject("shape80Header.Location")));
			((DataDynamics.ActiveReports.ARControl)(this.shape80Header)).Name = "shape80Header";
			((DataDynamics.ActiveReports.ARControl)(this.shape80Header)).Size = new System.Drawing.SizeF(0.38f, 0.16f);
			((DataDynamics.ActiveReports.ARControl)(this.shape5080Header)).Location = ((System.Drawing.PointF)(resources.GetObject("shape5080Header.Location")));
			((DataDynamics.ActiveReports.ARControl)(this.shape5080Header)).Name = "shape5080Header";
			((DataDynamics.ActiveReports.ARControl)(this.shape5080Header)).Size = new System.Drawing.SizeF(0.38f, 0.16f);
			((DataDynamics.ActiveReports.ARControl)(this.shape50Header)).Location = ((System.Drawing.PointF)(resources.GetObject("shape50Header.Location")));
			((DataDynamics.ActiveReports.ARControl)(this.shape50Header)).Name = "shape50Header";
			((DataDynamics.ActiveReports.ARControl)(this.shape50Header)).Size = new System.Drawing.SizeF(0.38f, 0.16f);
			((DataDynamics.ActiveReports.ARControl)(this.shapeMemoryIDHeader)).Location = ((System.Drawing.PointF)(resources.GetObject("shapeMemoryIDHeader.Location")));
			((DataDynamics.ActiveReports.ARControl)(this.shapeMemoryIDHeader)).Name = "shapeMemoryIDHeader";
			((DataDynamics.ActiveReports.ARControl)(this.shapeMemoryIDHeader)).Size = new System.Drawing.SizeF(0.76f, 0.16f);
			this.shapeHeader.LineWeight = 2f;
			((DataDynamics.ActiveReports.ARControl)(this.shapeHeader)).Location = ((System.Drawing.PointF)(resources.GetObject("shapeHeader.Location")));
			((DataDynamics.ActiveReports.ARControl)(this.shapeHeader)).Name = "shapeHeader";
			((DataDynamics.ActiveReports.ARControl)(this.shapeHeader)).Size = new System.Drawing.SizeF(1.9f, 0.2f);
			this.lblHeader.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.lblHeader.Font = new System.Drawing.Font("Arial", 8f, System.Drawing.FontStyle.Bold);
			this.lblHeader.HyperLink = null;
			((DataDynamics.ActiveReports.ARControl)(this.lblHeader)).Location = ((System.Drawing.PointF)(resources.GetObject("lblHeader.Location")));
			((DataDynamics.ActiveReports.ARControl)(this.lblHeader)).Name = "lblHeader";
			((DataDynamics.ActiveReports.ARControl)(this.lblHeader)).Size = new System.Drawing.SizeF(1.85f, 0.16f);
			this.lblHeader.Text = "";
			this.lblHeader.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			this.lbl50.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.lbl50.Font = new System.Drawing.Font("Arial", 6f, System.Drawing.FontStyle.Bold);
			this.lbl50.HyperLink = null;
			((DataDynamics.ActiveReports.ARControl)(this.lbl50)).Location = ((System.Drawing.PointF)(resources.GetObject("lbl50.Location")));
			((DataDynamics.ActiveReports.ARControl)(this.lbl50)).Name = "lbl50";
			((DataDynamics.ActiveReports.ARControl)(this.lbl50)).Size = new System.Drawing.SizeF(0.32f, 0.12f);
			this.lbl50.Text = "<50dB";
			this.lbl50.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			this.lbl50.WordWrap = false;
			this.lbl5080.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.lbl5080.Font = new System.Drawing.Font("Arial", 6f, System.Drawing.FontStyle.Bold);
			this.lbl5080.HyperLink = null;
			((DataDynamics.ActiveReports.ARControl)(this.lbl5080)).Location = ((System.Drawing.PointF)(resources.GetObject("lbl5080.Location")));
			this.lbl5080.MultiLine = false;
			((DataDynamics.ActiveReports.ARControl)(this.lbl5080)).Name = "lbl5080";
			((DataDynamics.ActiveReports.ARControl)(this.lbl5080)).Size = new System.Drawing.SizeF(0.36f, 0.12f);
			this.lbl5080.Text = "50-80dB";
			this.lbl5080.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			this.lbl5080.WordWrap = false;
			this.lbl80.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.lbl80.Font = new System.Drawing.Font("Arial", 6f, System.Drawing.FontStyle.Bold);
			this.lbl80.HyperLink = null;
			((DataDynamics.ActiveReports.ARControl)(this.lbl80)).Location = ((System.Drawing.PointF)(resources.GetObject("lbl80.Location")));
			((DataDynamics.ActiveReports.ARControl)(this.lbl80)).Name = "lbl80";
			((DataDynamics.ActiveReports.ARControl)(this.lbl80)).Size = new System.Drawing.SizeF(0.32f, 0.12f);
			this.lbl80.Text = ">80dB";
			this.lbl80.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			this.lbl80.WordWrap = false;
			this.lblMemoryID.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.lblMemoryID.Font = new System.Drawing.Font("Arial", 6f, System.Drawing.FontStyle.Bold);
			this.lblMemoryID.HyperLink = null;
			((DataDynamics.ActiveReports.ARControl)(this.lblMemoryID)).Location = ((System.Drawing.PointF)(resources.GetObject("lblMemoryID.Location")));
			((DataDynamics.ActiveReports.ARControl)(this.lblMemoryID)).Name = "lblMemoryID";
			((DataDynamics.ActiveReports.ARControl)(this.lblMemoryID)).Size = new System.Drawing.SizeF(0.72f, 0.12f);
			this.lblMemoryID.Text = "Memory";
			this.lblMemoryID.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			this.lblMemoryID.WordWrap = false;
			((DataDynamics.ActiveReports.Section)(this.groupFooter)).Height = 0f;
			((DataDynamics.ActiveReports.Section)(this.groupFooter)).Name = "groupFooter";
			this.groupHeaderCounter.DataField = "@memoryID";
			((DataDynamics.ActiveReports.Section)(this.groupHeaderCounter)).Height = 0f;
			((DataDynamics.ActiveReports.Section)(this.groupHeaderCounter)).Name = "groupHeaderCounter";
			((DataDynamics.ActiveReports.Section)(this.groupFooterCounter)).Height = 0f;
			((DataDynamics.ActiveReports.Section)(this.groupFooterCounter)).Name = "groupFooterCounter";
			base.PageSettings.PaperHeight = 11.69f;
			base.PageSettings.PaperWidth = 8.27f;
			this.PrintWidth = 1.9f;
			base.Sections.Add(this.groupHeader);
			base.Sections.Add(this.groupHeaderCounter);
			base.Sections.Add(this.detail);
			base.Sections.Add(this.groupFooterCounter);
			base.Sections.Add(this.groupFooter);
			((System.ComponentModel.ISupportInitialize)(this.lblMemoryIDValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lbl50value)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lbl5080value)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lbl80value)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblHeader)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lbl50)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lbl5080)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lbl80)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblMemoryID)).EndInit();
		}
	}
}
