/*
 * Builds the self-diagnostics section of the data log report. SubReportSelfDiag deserializes the
 * first record of its XML data source into a SelfDiagSet. In ReportStart it then either lays out
 * one SubReportGauge sub-report per diagnostic element across the 7.5-inch width, or shows a
 * localized no-data label. Each SubReportGauge draws a pass/fail gauge control into a DPI-sized
 * bitmap, places it as a picture, and captions it with the element's description. Localized
 * strings are loaded in the constructor, so they are ready before ReportStart runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Zenrovio.Hia.Fitting.Reports.Schemas;
using Zenrovio.Hia.Fitting.Reports.Utils;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.Controls;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using System.Drawing;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using InspireStringEnums;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport
{
	#region SubReportGauge
	/// <summary>
	/// Displays the Guage.
	/// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
	internal class SubReportGauge : AutoSizingActiveReport
	{
		#region Terminators

		private SubReportGauge()
		{
			InitializeComponent();
		}

		#endregion

		#region Constructor

		/// <summary>
		/// ReportStart reads the element's value and description, so the element must be set before
		/// rendering. The side is only stored.
		/// </summary>
		internal SubReportGauge(SelfDiagElement element, Side side)
			: this()
		{
			Element = element;
			Side = side;
		}

		#endregion

		#region Instance Properties

		private SelfDiagElement Element
		{
			get { return m_element; }
			set { m_element = value; }
		}

		#region Side

		/// <summary>
		/// Set the Side, LEFT or RIGHT.
		/// </summary>
		private Side Side
		{
			set { m_side = value; }
		}

		#endregion

		#endregion

		#region Private Members

		private Schemas.SelfDiagElement m_element;
		private Audiology.Side m_side;

		#endregion

		#region Events

		/// <summary>
		/// Sizes the gauge control in pixels from inch dimensions, draws it into a bitmap, and adds
		/// the bitmap to the detail band as a Picture.
		/// </summary>
		private void SubReportGauge_ReportStart(object sender, EventArgs e)
		{
			UserControlPassFailGauge passFailGauge = new UserControlPassFailGauge();
			passFailGauge.PassFailPercent = Element.value;
			passFailGauge.DescriptionText = this.GetLocalizedDescriptionByValue(Element.value);

			Graphics g = passFailGauge.CreateGraphics();
			// Converts 1.78 by 0.55 inches to pixels at the control's DPI. At 96 DPI this gives
			// 170.88 by 52.8, which rounds to 171 by 53 below.
			SizeF theSize = new SizeF(1.78F * g.DpiX, 0.55F * g.DpiY);
			g.Dispose();

			passFailGauge.Size = Size.Round(theSize);

			Bitmap bmp = new Bitmap(passFailGauge.Width, passFailGauge.Height);
			passFailGauge.DrawToBitmap(bmp, passFailGauge.Bounds);

			Picture picture = new Picture();
			picture.Location = new PointF(0.01F, 0.01F);
			picture.Size = new SizeF(1.78F, 0.55F);
			picture.Image = bmp;
			picture.Name = "pictureControl";

			this.detail.Controls.Add(picture);

			this.textBoxDescription.Text = Element.description;
		}

		#endregion

		#region GetLocalizedDescriptionByValue

		/// <summary>
		/// Both thresholds are inclusive: 25 or less is Good and 75 or more is Poor. Anything
		/// between, such as 50, is Average.
		/// </summary>
		private string GetLocalizedDescriptionByValue(double value)
		{
			// 0 to 25 = Good
			if (value <= 25D)
			{
				return AudiologyTranslator.GetString(
					AudiologyStringKeys.DataLogReport_SubReportSelfDiag_Good);
			}
			else if (value >= 75D)
			{
				return AudiologyTranslator.GetString(
					AudiologyStringKeys.DataLogReport_SubReportSelfDiag_Poor);
			}
			// > 25 && < 75 = Average
			else
			{
				return AudiologyTranslator.GetString(
					AudiologyStringKeys.DataLogReport_SubReportSelfDiag_Average);
			}
		}
		#endregion

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#endregion

		#region ActiveReports Designer generated code
		private DataDynamics.ActiveReports.GroupHeader groupHeader;
		private DataDynamics.ActiveReports.GroupFooter groupFooter;
		private DataDynamics.ActiveReports.TextBox textBoxDescription;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		#region InitializeComponent

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubReportGauge));
			this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
			this.textBoxDescription = new DataDynamics.ActiveReports.TextBox();
			this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
			((System.ComponentModel.ISupportInitialize)(this.textBoxDescription)).BeginInit();
			// 
			// detail
			// 
			this.detail.CanGrow = false;
			this.detail.Height = 0.6F;
			this.detail.KeepTogether = true;
			this.detail.Name = "detail";
			// 
			// groupHeader
			// 
			this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.textBoxDescription});
			this.groupHeader.Height = 0.2F;
			this.groupHeader.Name = "groupHeader";
			// 
			// textBoxDescription
			// 
			this.textBoxDescription.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.textBoxDescription.DistinctField = null;
			this.textBoxDescription.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.textBoxDescription.Location = ((System.Drawing.PointF)(resources.GetObject("textBoxDescription.Location")));
			this.textBoxDescription.Name = "textBoxDescription";
			this.textBoxDescription.OutputFormat = null;
			this.textBoxDescription.Size = new System.Drawing.SizeF(1.8F, 0.2F);
			this.textBoxDescription.Text = "Description";
			this.textBoxDescription.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Center;
			// 
			// groupFooter
			// 
			this.groupFooter.CanGrow = false;
			this.groupFooter.Height = 0F;
			this.groupFooter.KeepTogether = true;
			this.groupFooter.Name = "groupFooter";
			// 
			// SubReportGauge
			// 
			this.PageSettings.PaperHeight = 11.69F;
			this.PageSettings.PaperWidth = 8.27F;
			this.PrintWidth = 1.8F;
			this.Sections.Add(this.groupHeader);
			this.Sections.Add(this.detail);
			this.Sections.Add(this.groupFooter);
			this.ReportStart += new System.EventHandler(this.SubReportGauge_ReportStart);
			((System.ComponentModel.ISupportInitialize)(this.textBoxDescription)).EndInit();

		}
		#endregion
		#endregion
	}
	#endregion

	#region SubReportSelfDiag
	/// <summary>
	/// Displys the Self Diag Reports.
	/// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
	internal class SubReportSelfDiag : AutoSizingActiveReport, ILocalize
	{
		#region Private Members

		private string m_noDataAvailable = string.Empty;
		private SelfDiagSet m_selfDiagSet;
		Zenrovio.Hia.Audiology.Side m_side;

		#endregion

		#region Terminators

		private SubReportSelfDiag()
		{
			InitializeComponent();
		}

		#endregion

		#region Constructor

		internal SubReportSelfDiag(Side side)
			: this()
		{
			m_side = side;

			this.Localize(this);
		}

		#endregion

		#region Events

		private void SubReportSelfDiag_ReportStart(object sender, EventArgs e)
		{
			// Only the first node of the data source is read, and its outer XML becomes the whole
			// SelfDiagSet.
			m_selfDiagSet = SerializationUtils.GetSelfDiagSet(((XMLDataSource)this.DataSource).NodeList[0].OuterXml);

			// A null set or a null element array means no diagnostics, which hides the attempt
			// labels. An empty array counts as attempted but adds no gauges.
			bool diagAttempted = m_selfDiagSet != null && m_selfDiagSet.selfDiagDataElement != null;
			this.labelDiagAttempted.Visible = diagAttempted;
			this.labelNumberOfAttempts.Visible = diagAttempted;

			if (diagAttempted)
			{
				// Each gauge gets an equal slot of the 7.5-inch width and is centred in that slot.
				// With three elements the slot is 2.5 inches and deltaX is 0.35, so the gauges
				// start at 0.35, 2.85 and 5.35.
				float gaugeWidth = 7.5F / m_selfDiagSet.selfDiagDataElement.Length;
				float deltaX = (gaugeWidth - 1.8F) / 2F;

				for (int i = 0; i < m_selfDiagSet.selfDiagDataElement.Length; i++)
				{
					SubReport subReport = new SubReport();
					subReport.Report = new SubReportGauge(m_selfDiagSet.selfDiagDataElement[i], m_side);
					subReport.Location = new PointF(gaugeWidth * i + deltaX, 0F);

					this.detail.Controls.Add(subReport);
				}
			}
			else // No Self Diagnostics data available
			{
				Label label = new Label();

				// Starting at 2.0 inches with a 3.5-inch width centres the label at 3.75 inches,
				// the middle of the print width.
				label.Location = new PointF(2.0f, 0.25f);
				label.Size = new SizeF(3.5f, 0.25f);

				label.Font = new Font("Arial", 12F, FontStyle.Bold);
				label.ForeColor = Color.FromArgb(0xFF, 0x58, 0x59, 0x5B);
				label.VerticalAlignment = VerticalTextAlignment.Center;
				label.Alignment = TextAlignment.Center;
				label.Text = m_noDataAvailable;

				this.detail.Controls.Add(label);
			}
		}

		#endregion

		#region ILocalize implementation

		#region Localize

		/// <summary>
		/// Localize this instance.
		/// </summary>
		public void Localize(DataDynamics.ActiveReports.ActiveReport target)
		{
			// Must run before ReportStart, which uses m_noDataAvailable as the no-data label's
			// text.
			m_noDataAvailable = AudiologyTranslator.GetString(
				AudiologyStringKeys.DataLogReport_SubReportSelfDiag_NoDataAvailable);
			labelDescription.Text = AudiologyTranslator.GetString(
				AudiologyStringKeys.DataLogReport_SubReportSelfDiag_DiagnosticsSummary);
			labelDiagAttempted.Text = AudiologyTranslator.GetString(
				AudiologyStringKeys.DataLogReport_SubReportSelfDiag_DiagnosticsAttemptedInPast30Days);
		}

		#endregion

		#endregion

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#endregion

		#region ActiveReports Designer generated code
		private DataDynamics.ActiveReports.GroupHeader groupHeader;
		private DataDynamics.ActiveReports.GroupFooter groupFooter;
		private DataDynamics.ActiveReports.Shape shapeHeader;
		private DataDynamics.ActiveReports.Label labelDescription;
		private DataDynamics.ActiveReports.Label labelNumberOfAttempts;
		private DataDynamics.ActiveReports.Label labelDiagAttempted;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		#region InitializeComponent

		/// <summary>
		/// labelNumberOfAttempts gets its text from the diagnosticsAttempted attribute through
		/// DataField, while the other two labels get theirs from Localize.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubReportSelfDiag));
			this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
			this.shapeHeader = new DataDynamics.ActiveReports.Shape();
			this.labelDescription = new DataDynamics.ActiveReports.Label();
			this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
			this.labelNumberOfAttempts = new DataDynamics.ActiveReports.Label();
			this.labelDiagAttempted = new DataDynamics.ActiveReports.Label();
			((System.ComponentModel.ISupportInitialize)(this.labelDescription)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.labelNumberOfAttempts)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.labelDiagAttempted)).BeginInit();
			// 
			// detail
			// 
			this.detail.CanGrow = false;
			this.detail.Height = 0.8F;
			this.detail.Name = "detail";
			// 
			// groupHeader
			// 
			this.groupHeader.CanGrow = false;
			this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeHeader,
            this.labelDescription,
            this.labelNumberOfAttempts,
            this.labelDiagAttempted});
			this.groupHeader.Height = 0.2F;
			this.groupHeader.Name = "groupHeader";
			// 
			// shapeHeader
			// 
			this.shapeHeader.BackColor = System.Drawing.Color.Gray;
			this.shapeHeader.Location = ((System.Drawing.PointF)(resources.GetObject("shapeHeader.Location")));
			this.shapeHeader.Name = "shapeHeader";
			this.shapeHeader.Size = new System.Drawing.SizeF(7.5F, 0.2F);
			// 
			// labelDescription
			// 
			this.labelDescription.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.labelDescription.ForeColor = System.Drawing.Color.White;
			this.labelDescription.HyperLink = null;
			this.labelDescription.Location = ((System.Drawing.PointF)(resources.GetObject("labelDescription.Location")));
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.Size = new System.Drawing.SizeF(3.5F, 0.16F);
			this.labelDescription.Text = "";
			this.labelDescription.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Center;
			// 
			// groupFooter
			// 
			this.groupFooter.Height = 0F;
			this.groupFooter.Name = "groupFooter";
			this.groupFooter.Visible = false;
			// 
			// labelNumberOfAttempts
			// 
			this.labelNumberOfAttempts.DataField = "@diagnosticsAttempted";
			this.labelNumberOfAttempts.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.labelNumberOfAttempts.ForeColor = System.Drawing.Color.White;
			this.labelNumberOfAttempts.HyperLink = null;
			this.labelNumberOfAttempts.Location = ((System.Drawing.PointF)(resources.GetObject("labelNumberOfAttempts.Location")));
			this.labelNumberOfAttempts.Name = "labelNumberOfAttempts";
			this.labelNumberOfAttempts.Size = new System.Drawing.SizeF(0.2F, 0.16F);
			this.labelNumberOfAttempts.Text = "";
			this.labelNumberOfAttempts.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Center;
			// 
			// labelDiagAttempted
			// 
			this.labelDiagAttempted.Alignment = DataDynamics.ActiveReports.TextAlignment.Right;
			this.labelDiagAttempted.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.labelDiagAttempted.ForeColor = System.Drawing.Color.White;
			this.labelDiagAttempted.HyperLink = null;
			this.labelDiagAttempted.Location = ((System.Drawing.PointF)(resources.GetObject("labelDiagAttempted.Location")));
			this.labelDiagAttempted.Name = "labelDiagAttempted";
			this.labelDiagAttempted.Size = new System.Drawing.SizeF(3F, 0.16F);
			this.labelDiagAttempted.Text = "";
			this.labelDiagAttempted.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Center;
			// 
			// SubReportSelfDiag
			// 
			this.PageSettings.PaperHeight = 11.69F;
			this.PageSettings.PaperWidth = 8.27F;
			this.PrintWidth = 7.5F;
			this.Sections.Add(this.groupHeader);
			this.Sections.Add(this.detail);
			this.Sections.Add(this.groupFooter);
			this.ReportStart += new System.EventHandler(this.SubReportSelfDiag_ReportStart);
			((System.ComponentModel.ISupportInitialize)(this.labelDescription)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.labelNumberOfAttempts)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.labelDiagAttempted)).EndInit();

		}
		#endregion
		#endregion
	}
	#endregion
}
