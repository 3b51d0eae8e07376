/*
 * Renders an ActiveReports section with a colored title bar and frequency headings above one
 * detail row per bound record, each row showing a name and a value for each of nine frequencies.
 * The constructor builds the controls first, then colors the title bar by side, then replaces the
 * designer's heading texts with translated units. Header and detail share vertical dividers every
 * 0.5 inch from 2.5 to 6.5, which forms the columns. The footer band is hidden and has zero
 * height.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport {
	/// <summary>
	/// Fitting-printout section with a title bar and one row of correction values, one column per
	/// test frequency.
	/// </summary>
	class RECDSubreport : AutoSizingActiveReport, ILocalize {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components;
		private GroupHeader groupHeaderTitle;
		private Shape shapeTitle;
		private GroupFooter groupFooterTitle;
		/// <summary>
		/// Spans the full 7.5-inch row behind the detail values.
		/// </summary>
		private Shape shapeValues;
		private Line line2;
		private Line line3;
		private Line line4;
		private Line line5;
		private Line line6;
		private Line line7;
		private Line line8;
		private Line line9;
		private Line line10;
		private TextBox textBox250Value;
		private TextBox textBox500Value;
		private TextBox textBox750Value;
		private TextBox textBox1000Value;
		private TextBox textBox1500Value;
		private TextBox textBox2000Value;
		private TextBox textBox3000Value;
		private TextBox textBox4000Value;
		private TextBox textBox6000Value;
		/// <summary>
		/// Shows the record's valuesRepresentationName attribute in the 2.5-inch space left of the
		/// first divider.
		/// </summary>
		private TextBox textBoxAverageRECD;
		private Label labelRECD;
		private TextBox textBox250;
		private TextBox textBox500;
		private TextBox textBox750;
		private TextBox textBox1k;
		private TextBox textBox1500;
		private TextBox textBox2k;
		private TextBox textBox3k;
		private TextBox textBox4k;
		private TextBox textBox6k;
		/// <summary>
		/// Header dividers share X positions with line2 to line10 (2.5 to 6.5, 0.5 apart); move
		/// both sets together or the columns misalign.
		/// </summary>
		private Line line13;
		private Line line14;
		private Line line15;
		private Line line16;
		private Line line17;
		private Line line18;
		private Line line19;
		private Line line20;
		private Line line21;

		/// <summary>
		/// InitializeComponent must run before any control is touched, so every public constructor
		/// chains here.
		/// </summary>
		private RECDSubreport() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public RECDSubreport(Side side) : this() {
			// Any side other than Right or Left, such as an unset value, gets a light grey title
			// bar.
			if ( side == Side.Right ) {
				shapeTitle.BackColor = ReportTools.RightSideColor;
			} else if ( side == Side.Left ) {
				shapeTitle.BackColor = ReportTools.LeftSideColor;
			} else {
				shapeTitle.BackColor = Color.FromArgb(255, 211, 211, 211);
			}

			// translate
            Localize(this);
		}

		/// <summary>
		/// Overwrites the designer's fixed English headings with translated units, e.g. "1.5 " plus
		/// the kilohertz string.
		/// </summary>
		public void Localize(ActiveReport target) {
			// This runs after InitializeComponent, so these assignments overwrite the designer
			// literals.
			string kilo = AudiologyTranslator.GetString(AudiologyStringKeys.KiloHertz);
			string hertz = AudiologyTranslator.GetString(AudiologyStringKeys.Hertz);
			textBox250.Text = "250 " + hertz;
			textBox500.Text = "500 " + hertz;
			textBox1k.Text = "1 " + kilo;
			textBox1500.Text = "1.5 " + kilo;
			textBox2k.Text = "2 " + kilo;
			textBox3k.Text = "3 " + kilo;
			textBox4k.Text = "4 " + kilo;
			textBox6k.Text = "6 " + kilo;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// components is only created when designer components need it, so it may be null.
			if ( disposing && components != null ) {
				components.Dispose();
			}

			// Called on both paths so base cleanup is never skipped.
			base.Dispose(disposing);
		}

		#region ActiveReport Designer generated code
		/// <summary>
		/// Control locations come from the resource file and only sizes and line coordinates are
		/// literal. Sections are added in header, detail, footer order on an 8.27 by 11.69 inch
		/// (A4) page.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager(typeof(RECDSubreport));
			this.shapeValues = new DataDynamics.ActiveReports.Shape();
			this.line2 = new DataDynamics.ActiveReports.Line();
			this.line3 = new DataDynamics.ActiveReports.Line();
			this.line4 = new DataDynamics.ActiveReports.Line();
			this.line5 = new DataDynamics.ActiveReports.Line();
			this.line6 = new DataDynamics.ActiveReports.Line();
			this.line7 = new DataDynamics.ActiveReports.Line();
			this.line8 = new DataDynamics.ActiveReports.Line();
			this.line9 = new DataDynamics.ActiveReports.Line();
			this.line10 = new DataDynamics.ActiveReports.Line();
			this.textBox250Value = new DataDynamics.ActiveReports.TextBox();
			this.textBox500Value = new DataDynamics.ActiveReports.TextBox();
			this.textBox750Value = new DataDynamics.ActiveReports.TextBox();
			this.textBox1000Value = new DataDynamics.ActiveReports.TextBox();
			this.textBox1500Value = new DataDynamics.ActiveReports.TextBox();
			this.textBox2000Value = new DataDynamics.ActiveReports.TextBox();
			this.textBox3000Value = new DataDynamics.ActiveReports.TextBox();
			this.textBox4000Value = new DataDynamics.ActiveReports.TextBox();
			this.textBox6000Value = new DataDynamics.ActiveReports.TextBox();
			this.textBoxAverageRECD = new DataDynamics.ActiveReports.TextBox();
			this.groupHeaderTitle = new DataDynamics.ActiveReports.GroupHeader();
			this.shapeTitle = new DataDynamics.ActiveReports.Shape();
			this.labelRECD = new DataDynamics.ActiveReports.Label();
			this.textBox250 = new DataDynamics.ActiveReports.TextBox();
			this.textBox500 = new DataDynamics.ActiveReports.TextBox();
			this.textBox750 = new DataDynamics.ActiveReports.TextBox();
			this.textBox1k = new DataDynamics.ActiveReports.TextBox();
			this.textBox1500 = new DataDynamics.ActiveReports.TextBox();
			this.textBox2k = new DataDynamics.ActiveReports.TextBox();
			this.textBox3k = new DataDynamics.ActiveReports.TextBox();
			this.textBox4k = new DataDynamics.ActiveReports.TextBox();
			this.textBox6k = new DataDynamics.ActiveReports.TextBox();
			this.line13 = new DataDynamics.ActiveReports.Line();
			this.line14 = new DataDynamics.ActiveReports.Line();
			this.line15 = new DataDynamics.ActiveReports.Line();
			this.line16 = new DataDynamics.ActiveReports.Line();
			this.line17 = new DataDynamics.ActiveReports.Line();
			this.line18 = new DataDynamics.ActiveReports.Line();
			this.line19 = new DataDynamics.ActiveReports.Line();
			this.line20 = new DataDynamics.ActiveReports.Line();
			this.line21 = new DataDynamics.ActiveReports.Line();
			this.groupFooterTitle = new DataDynamics.ActiveReports.GroupFooter();
			((System.ComponentModel.ISupportInitialize) (this.textBox250Value)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox500Value)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox750Value)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox1000Value)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox1500Value)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox2000Value)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox3000Value)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox4000Value)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox6000Value)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.textBoxAverageRECD)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.labelRECD)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox250)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox500)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox750)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox1k)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox1500)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox2k)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox3k)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox4k)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox6k)).BeginInit();
			// 
			// detail
			// 
			this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
				this.shapeValues,
				this.line2,
				this.line3,
				this.line4,
				this.line5,
				this.line6,
				this.line7,
				this.line8,
				this.line9,
				this.line10,
				this.textBox250Value,
				this.textBox500Value,
				this.textBox750Value,
				this.textBox1000Value,
				this.textBox1500Value,
				this.textBox2000Value,
				this.textBox3000Value,
				this.textBox4000Value,
				this.textBox6000Value,
				this.textBoxAverageRECD
			});
			this.detail.Height = 0.13f;
			this.detail.KeepTogether = true;
			this.detail.Name = "detail";
			// 
			// shapeValues
			// 
			this.shapeValues.Location = ((System.Drawing.PointF) (resources.GetObject("shapeValues.Location")));
			this.shapeValues.Name = "shapeValues";
			this.shapeValues.Size = new System.Drawing.SizeF(7.5f, 0.13f);
			// 
			// line2
			// 
			this.line2.LineWeight = 1f;
			this.line2.Name = "line2";
			this.line2.X1 = 2.5f;
			this.line2.X2 = 2.5f;
			this.line2.Y1 = 0f;
			this.line2.Y2 = 0.13f;
			// 
			// line3
			// 
			this.line3.LineWeight = 1f;
			this.line3.Name = "line3";
			this.line3.X1 = 3f;
			this.line3.X2 = 3f;
			this.line3.Y1 = 0f;
			this.line3.Y2 = 0.13f;
			// 
			// line4
			// 
			this.line4.LineWeight = 1f;
			this.line4.Name = "line4";
			this.line4.X1 = 3.5f;
			this.line4.X2 = 3.5f;
			this.line4.Y1 = 0f;
			this.line4.Y2 = 0.13f;
			// 
			// line5
			// 
			this.line5.LineWeight = 1f;
			this.line5.Name = "line5";
			this.line5.X1 = 4f;
			this.line5.X2 = 4f;
			this.line5.Y1 = 0f;
			this.line5.Y2 = 0.13f;
			// 
			// line6
			// 
			this.line6.LineWeight = 1f;
			this.line6.Name = "line6";
			this.line6.X1 = 4.5f;
			this.line6.X2 = 4.5f;
			this.line6.Y1 = 0f;
			this.line6.Y2 = 0.13f;
			// 
			// line7
			// 
			this.line7.LineWeight = 1f;
			this.line7.Name = "line7";
			this.line7.X1 = 5f;
			this.line7.X2 = 5f;
			this.line7.Y1 = 0f;
			this.line7.Y2 = 0.13f;
			// 
			// line8
			// 
			this.line8.LineWeight = 1f;
			this.line8.Name = "line8";
			this.line8.X1 = 5.5f;
			this.line8.X2 = 5.5f;
			this.line8.Y1 = 0f;
			this.line8.Y2 = 0.13f;
			// 
			// line9
			// 
			this.line9.LineWeight = 1f;
			this.line9.Name = "line9";
			this.line9.X1 = 6f;
			this.line9.X2 = 6f;
			this.line9.Y1 = 0f;
			this.line9.Y2 = 0.13f;
			// 
			// line10
			// 
			this.line10.LineWeight = 1f;
			this.line10.Name = "line10";
			this.line10.X1 = 6.5f;
			this.line10.X2 = 6.5f;
			this.line10.Y1 = 0f;
			this.line10.Y2 = 0.13f;
			// 
			// textBox250Value
			// 
			this.textBox250Value.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.textBox250Value.DataField = "ns:frequency[@id=250]//ns:value";
			this.textBox250Value.DistinctField = null;
			this.textBox250Value.Font = new System.Drawing.Font("Arial", 6f);
			this.textBox250Value.Location = ((System.Drawing.PointF) (resources.GetObject("textBox250Value.Location")));
			this.textBox250Value.Name = "textBox250Value";
			this.textBox250Value.OutputFormat = null;
			this.textBox250Value.Size = new System.Drawing.SizeF(0.4f, 0.13f);
			this.textBox250Value.Text = null;
			this.textBox250Value.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// textBox500Value
			// 
			this.textBox500Value.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.textBox500Value.DataField = "ns:frequency[@id=500]//ns:value";
			this.textBox500Value.DistinctField = null;
			this.textBox500Value.Font = new System.Drawing.Font("Arial", 6f);
			this.textBox500Value.Location = ((System.Drawing.PointF) (resources.GetObject("textBox500Value.Location")));
			this.textBox500Value.Name = "textBox500Value";
			this.textBox500Value.OutputFormat = null;
			this.textBox500Value.Size = new System.Drawing.SizeF(0.4f, 0.13f);
			this.textBox500Value.Text = null;
			this.textBox500Value.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// textBox750Value
			// 
			this.textBox750Value.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.textBox750Value.DataField = "ns:frequency[@id=750]//ns:value";
			this.textBox750Value.DistinctField = null;
			this.textBox750Value.Font = new System.Drawing.Font("Arial", 6f);
			this.textBox750Value.Location = ((System.Drawing.PointF) (resources.GetObject("textBox750Value.Location")));
			this.textBox750Value.Name = "textBox750Value";
			this.textBox750Value.OutputFormat = null;
			this.textBox750Value.Size = new System.Drawing.SizeF(0.4f, 0.13f);
			this.textBox750Value.Text = null;
			this.textBox750Value.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// textBox1000Value
			// 
			this.textBox1000Value.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.textBox1000Value.DataField = "ns:frequency[@id=1000]//ns:value";
			this.textBox1000Value.DistinctField = null;
			this.textBox1000Value.Font = new System.Drawing.Font("Arial", 6f);
			this.textBox1000Value.Location = ((System.Drawing.PointF) (resources.GetObject("textBox1000Value.Location")));
			this.textBox1000Value.Name = "textBox1000Value";
			this.textBox1000Value.OutputFormat = null;
			this.textBox1000Value.Size = new System.Drawing.SizeF(0.4f, 0.13f);
			this.textBox1000Value.Text = null;
			this.textBox1000Value.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// textBox1500Value
			// 
			this.textBox1500Value.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.textBox1500Value.DataField = "ns:frequency[@id=1500]//ns:value";
			this.textBox1500Value.DistinctField = null;
			this.textBox1500Value.Font = new System.Drawing.Font("Arial", 6f);
			this.textBox1500Value.Location = ((System.Drawing.PointF) (resources.GetObject("textBox1500Value.Location")));
			this.textBox1500Value.Name = "textBox1500Value";
			this.textBox1500Value.OutputFormat = null;
			this.textBox1500Value.Size = new System.Drawing.SizeF(0.4f, 0.13f);
			this.textBox1500Value.Text = null;
			this.textBox1500Value.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// textBox2000Value
			// 
			this.textBox2000Value.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.textBox2000Value.DataField = "ns:frequency[@id=2000]//ns:value";
			this.textBox2000Value.DistinctField = null;
			this.textBox2000Value.Font = new System.Drawing.Font("Arial", 6f);
			this.textBox2000Value.Location = ((System.Drawing.PointF) (resources.GetObject("textBox2000Value.Location")));
			this.textBox2000Value.Name = "textBox2000Value";
			this.textBox2000Value.OutputFormat = null;
			this.textBox2000Value.Size = new System.Drawing.SizeF(0.4f, 0.13f);
			this.textBox2000Value.Text = null;
			this.textBox2000Value.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// textBox3000Value
			// 
			this.textBox3000Value.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.textBox3000Value.DataField = "ns:frequency[@id=3000]//ns:value";
			this.textBox3000Value.DistinctField = null;
			this.textBox3000Value.Font = new System.Drawing.Font("Arial", 6f);
			this.textBox3000Value.Location = ((System.Drawing.PointF) (resources.GetObject("textBox3000Value.Location")));
			this.textBox3000Value.Name = "textBox3000Value";
			this.textBox3000Value.OutputFormat = null;
			this.textBox3000Value.Size = new System.Drawing.SizeF(0.4f, 0.13f);
			this.textBox3000Value.Text = null;
			this.textBox3000Value.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// textBox4000Value
			// 
			this.textBox4000Value.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.textBox4000Value.DataField = "ns:frequency[@id=4000]//ns:value";
			this.textBox4000Value.DistinctField = null;
			this.textBox4000Value.Font = new System.Drawing.Font("Arial", 6f);
			this.textBox4000Value.Location = ((System.Drawing.PointF) (resources.GetObject("textBox4000Value.Location")));
			this.textBox4000Value.Name = "textBox4000Value";
			this.textBox4000Value.OutputFormat = null;
			this.textBox4000Value.Size = new System.Drawing.SizeF(0.4f, 0.13f);
			this.textBox4000Value.Text = null;
			this.textBox4000Value.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// textBox6000Value
			// 
			this.textBox6000Value.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.textBox6000Value.DataField = "ns:frequency[@id=6000]//ns:value";
			this.textBox6000Value.DistinctField = null;
			this.textBox6000Value.Font = new System.Drawing.Font("Arial", 6f);
			this.textBox6000Value.Location = ((System.Drawing.PointF) (resources.GetObject("textBox6000Value.Location")));
			this.textBox6000Value.Name = "textBox6000Value";
			this.textBox6000Value.OutputFormat = null;
			this.textBox6000Value.Size = new System.Drawing.SizeF(0.4f, 0.13f);
			this.textBox6000Value.Text = null;
			this.textBox6000Value.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// textBoxAverageRECD
			// 
			this.textBoxAverageRECD.DataField = "@valuesRepresentationName";
			this.textBoxAverageRECD.DistinctField = null;
			this.textBoxAverageRECD.Font = new System.Drawing.Font("Arial", 6f);
			this.textBoxAverageRECD.Location = ((System.Drawing.PointF) (resources.GetObject("textBoxAverageRECD.Location")));
			this.textBoxAverageRECD.Name = "textBoxAverageRECD";
			this.textBoxAverageRECD.OutputFormat = null;
			this.textBoxAverageRECD.Size = new System.Drawing.SizeF(2.5f, 0.13f);
			this.textBoxAverageRECD.Text = "Average RECD";
			this.textBoxAverageRECD.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// groupHeaderTitle
			// 
			this.groupHeaderTitle.CanGrow = false;
			this.groupHeaderTitle.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
				this.shapeTitle,
				this.labelRECD,
				this.textBox250,
				this.textBox500,
				this.textBox750,
				this.textBox1k,
				this.textBox1500,
				this.textBox2k,
				this.textBox3k,
				this.textBox4k,
				this.textBox6k,
				this.line13,
				this.line14,
				this.line15,
				this.line16,
				this.line17,
				this.line18,
				this.line19,
				this.line20,
				this.line21
			});
			this.groupHeaderTitle.Height = 0.25f;
			this.groupHeaderTitle.KeepTogether = true;
			this.groupHeaderTitle.Name = "groupHeaderTitle";
			// 
			// shapeTitle
			// 
			this.shapeTitle.BackColor = System.Drawing.Color.Silver;
			this.shapeTitle.LineColor = System.Drawing.Color.Transparent;
			this.shapeTitle.LineWeight = 0f;
			this.shapeTitle.Location = ((System.Drawing.PointF) (resources.GetObject("shapeTitle.Location")));
			this.shapeTitle.Name = "shapeTitle";
			this.shapeTitle.Size = new System.Drawing.SizeF(7.5f, 0.25f);
			// 
			// labelRECD
			// 
			this.labelRECD.DataField = "@infoSetTitle";
			this.labelRECD.Font = new System.Drawing.Font("Arial", 12f, ((System.Drawing.FontStyle) ((System.Drawing.FontStyle.Bold))));
			this.labelRECD.ForeColor = System.Drawing.Color.White;
			this.labelRECD.HyperLink = null;
			this.labelRECD.Location = ((System.Drawing.PointF) (resources.GetObject("labelRECD.Location")));
			this.labelRECD.Name = "labelRECD";
			this.labelRECD.Size = new System.Drawing.SizeF(1.4f, 0.2f);
			this.labelRECD.Text = "RECD";
			this.labelRECD.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// textBox250
			// 
			this.textBox250.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.textBox250.DistinctField = null;
			this.textBox250.Font = new System.Drawing.Font("Arial", 6f);
			this.textBox250.ForeColor = System.Drawing.Color.White;
			this.textBox250.Location = ((System.Drawing.PointF) (resources.GetObject("textBox250.Location")));
			this.textBox250.Name = "textBox250";
			this.textBox250.OutputFormat = null;
			this.textBox250.Size = new System.Drawing.SizeF(0.5f, 0.13f);
			this.textBox250.Text = "250 Hz";
			this.textBox250.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// textBox500
			// 
			this.textBox500.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.textBox500.DistinctField = null;
			this.textBox500.Font = new System.Drawing.Font("Arial", 6f);
			this.textBox500.ForeColor = System.Drawing.Color.White;
			this.textBox500.Location = ((System.Drawing.PointF) (resources.GetObject("textBox500.Location")));
			this.textBox500.Name = "textBox500";
			this.textBox500.OutputFormat = null;
			this.textBox500.Size = new System.Drawing.SizeF(0.5f, 0.13f);
			this.textBox500.Text = "500 Hz";
			this.textBox500.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// textBox750
			// 
			this.textBox750.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.textBox750.DistinctField = null;
			this.textBox750.Font = new System.Drawing.Font("Arial", 6f);
			this.textBox750.ForeColor = System.Drawing.Color.White;
			this.textBox750.Location = ((System.Drawing.PointF) (resources.GetObject("textBox750.Location")));
			this.textBox750.Name = "textBox750";
			this.textBox750.OutputFormat = null;
			this.textBox750.Size = new System.Drawing.SizeF(0.5f, 0.13f);
			this.textBox750.Text = "750 Hz";
			this.textBox750.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// textBox1k
			// 
			this.textBox1k.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.textBox1k.DistinctField = null;
			this.textBox1k.Font = new System.Drawing.Font("Arial", 6f);
			this.textBox1k.ForeColor = System.Drawing.Color.White;
			this.textBox1k.Location = ((System.Drawing.PointF) (resources.GetObject("textBox1k.Location")));
			this.textBox1k.Name = "textBox1k";
			this.textBox1k.OutputFormat = null;
			this.textBox1k.Size = new System.Drawing.SizeF(0.5f, 0.13f);
			this.textBox1k.Text = "1 kHz";
			this.textBox1k.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// textBox1500
			// 
			this.textBox1500.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.textBox1500.DistinctField = null;
			this.textBox1500.Font = new System.Drawing.Font("Arial", 6f);
			this.textBox1500.ForeColor = System.Drawing.Color.White;
			this.textBox1500.Location = ((System.Drawing.PointF) (resources.GetObject("textBox1500.Location")));
			this.textBox1500.Name = "textBox1500";
			this.textBox1500.OutputFormat = null;
			this.textBox1500.Size = new System.Drawing.SizeF(0.5f, 0.13f);
			this.textBox1500.Text = "1.5 kHz";
			this.textBox1500.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// textBox2k
			// 
			this.textBox2k.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.textBox2k.DistinctField = null;
			this.textBox2k.Font = new System.Drawing.Font("Arial", 6f);
			this.textBox2k.ForeColor = System.Drawing.Color.White;
			this.textBox2k.Location = ((System.Drawing.PointF) (resources.GetObject("textBox2k.Location")));
			this.textBox2k.Name = "textBox2k";
			this.textBox2k.OutputFormat = null;
			this.textBox2k.Size = new System.Drawing.SizeF(0.5f, 0.13f);
			this.textBox2k.Text = "2 kHz";
			this.textBox2k.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// textBox3k
			// 
			this.textBox3k.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.textBox3k.DistinctField = null;
			this.textBox3k.Font = new System.Drawing.Font("Arial", 6f);
			this.textBox3k.ForeColor = System.Drawing.Color.White;
			this.textBox3k.Location = ((System.Drawing.PointF) (resources.GetObject("textBox3k.Location")));
			this.textBox3k.Name = "textBox3k";
			this.textBox3k.OutputFormat = null;
			this.textBox3k.Size = new System.Drawing.SizeF(0.5f, 0.13f);
			this.textBox3k.Text = "3 kHz";
			this.textBox3k.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// textBox4k
			// 
			this.textBox4k.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.textBox4k.DistinctField = null;
			this.textBox4k.Font = new System.Drawing.Font("Arial", 6f);
			this.textBox4k.ForeColor = System.Drawing.Color.White;
			this.textBox4k.Location = ((System.Drawing.PointF) (resources.GetObject("textBox4k.Location")));
			this.textBox4k.Name = "textBox4k";
			this.textBox4k.OutputFormat = null;
			this.textBox4k.Size = new System.Drawing.SizeF(0.5f, 0.13f);
			this.textBox4k.Text = "4 kHz";
			this.textBox4k.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// textBox6k
			// 
			this.textBox6k.Alignment = DataDynamics.ActiveReports.TextAlignment.Center;
			this.textBox6k.DistinctField = null;
			this.textBox6k.Font = new System.Drawing.Font("Arial", 6f);
			this.textBox6k.ForeColor = System.Drawing.Color.White;
			this.textBox6k.Location = ((System.Drawing.PointF) (resources.GetObject("textBox6k.Location")));
			this.textBox6k.Name = "textBox6k";
			this.textBox6k.OutputFormat = null;
			this.textBox6k.Size = new System.Drawing.SizeF(0.5f, 0.13f);
			this.textBox6k.Text = "6 kHz";
			this.textBox6k.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
			// 
			// line13
			// 
			this.line13.LineWeight = 1f;
			this.line13.Name = "line13";
			this.line13.X1 = 2.5f;
			this.line13.X2 = 2.5f;
			this.line13.Y1 = 0f;
			this.line13.Y2 = 0.25f;
			// 
			// line14
			// 
			this.line14.LineWeight = 1f;
			this.line14.Name = "line14";
			this.line14.X1 = 3f;
			this.line14.X2 = 3f;
			this.line14.Y1 = 0f;
			this.line14.Y2 = 0.25f;
			// 
			// line15
			// 
			this.line15.LineWeight = 1f;
			this.line15.Name = "line15";
			this.line15.X1 = 3.5f;
			this.line15.X2 = 3.5f;
			this.line15.Y1 = 0f;
			this.line15.Y2 = 0.25f;
			// 
			// line16
			// 
			this.line16.LineWeight = 1f;
			this.line16.Name = "line16";
			this.line16.X1 = 4f;
			this.line16.X2 = 4f;
			this.line16.Y1 = 0f;
			this.line16.Y2 = 0.25f;
			// 
			// line17
			// 
			this.line17.LineWeight = 1f;
			this.line17.Name = "line17";
			this.line17.X1 = 4.5f;
			this.line17.X2 = 4.5f;
			this.line17.Y1 = 0f;
			this.line17.Y2 = 0.25f;
			// 
			// line18
			// 
			this.line18.LineWeight = 1f;
			this.line18.Name = "line18";
			this.line18.X1 = 5f;
			this.line18.X2 = 5f;
			this.line18.Y1 = 0f;
			this.line18.Y2 = 0.25f;
			// 
			// line19
			// 
			this.line19.LineWeight = 1f;
			this.line19.Name = "line19";
			this.line19.X1 = 5.5f;
			this.line19.X2 = 5.5f;
			this.line19.Y1 = 0f;
			this.line19.Y2 = 0.25f;
			// 
			// line20
			// 
			this.line20.LineWeight = 1f;
			this.line20.Name = "line20";
			this.line20.X1 = 6f;
			this.line20.X2 = 6f;
			this.line20.Y1 = 0f;
			this.line20.Y2 = 0.25f;
			// 
			// line21
			// 
			this.line21.LineWeight = 1f;
			this.line21.Name = "line21";
			this.line21.X1 = 6.5f;
			this.line21.X2 = 6.5f;
			this.line21.Y1 = 0f;
			this.line21.Y2 = 0.25f;
			// 
			// groupFooterTitle
			// 
			this.groupFooterTitle.CanGrow = false;
			this.groupFooterTitle.Height = 0f;
			this.groupFooterTitle.KeepTogether = true;
			this.groupFooterTitle.Name = "groupFooterTitle";
			this.groupFooterTitle.Visible = false;
			// 
			// RECDSubreport
			// 
			this.PageSettings.PaperHeight = 11.69f;
			this.PageSettings.PaperWidth = 8.27f;
			this.PrintWidth = 7.75f;
			this.Sections.Add(this.groupHeaderTitle);
			this.Sections.Add(this.detail);
			this.Sections.Add(this.groupFooterTitle);
			((System.ComponentModel.ISupportInitialize) (this.textBox250Value)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox500Value)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox750Value)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox1000Value)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox1500Value)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox2000Value)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox3000Value)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox4000Value)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox6000Value)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.textBoxAverageRECD)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.labelRECD)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox250)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox500)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox750)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox1k)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox1500)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox2k)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox3k)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox4k)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.textBox6k)).EndInit();
		}
		#endregion
	}
}
