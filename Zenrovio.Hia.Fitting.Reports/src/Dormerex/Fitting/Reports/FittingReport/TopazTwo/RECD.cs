/*
 * Builds a table for ActiveReports with one silver header row of frequency labels and one detail
 * row per XML data node. Each detail row shows a name column and nine value columns, each bound by
 * an XPath. InitializeComponent lays out every control through the shared Setup helpers. The
 * constructor then overwrites the header labels with translated unit texts. When the report
 * starts, RECD_ReportStart splits the fixed total height evenly between the header and the detail
 * rows.
 */
using System.Drawing;
using DataDynamics.ActiveReports;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport.TopazTwo
{
	/// <summary>
	/// This prints one header row of frequencies, then one row per data node with its values per
	/// frequency.
	/// </summary>
	internal class RECD : AutoSizingActiveReport, ILocalize
	{
		/// <summary>
		/// FrequencyStyle differs from ValueStyle only by its explicit black color; both center 6pt
		/// text vertically and horizontally.
		/// </summary>
		private const string ValueStyle = "text-align: center; font-size: 6pt; vertical-align: middle; ";
		private const string FrequencyStyle = "color: Black; text-align: center; font-size: 6pt; vertical-align: middle; ";
		/// <summary>
		/// This is only the design-time row height; ReportStart replaces it on the text boxes and
		/// sections.
		/// </summary>
		private const float RowHeight = 0.13f;

		private System.ComponentModel.Container components;
		private DataDynamics.ActiveReports.GroupHeader groupHeaderTitle;
		private DataDynamics.ActiveReports.Shape shapeTitle;
		private DataDynamics.ActiveReports.GroupFooter groupFooterTitle;
		private DataDynamics.ActiveReports.Shape shapeValues;
		/// <summary>
		/// line2 to line10 divide the detail row at x = 2.5 to 6.5 in steps of 0.5; line13 to
		/// line21 repeat the same positions in the header, so the columns line up.
		/// </summary>
		private DataDynamics.ActiveReports.Line line2;
		private DataDynamics.ActiveReports.Line line3;
		private DataDynamics.ActiveReports.Line line4;
		private DataDynamics.ActiveReports.Line line5;
		private DataDynamics.ActiveReports.Line line6;
		private DataDynamics.ActiveReports.Line line7;
		private DataDynamics.ActiveReports.Line line8;
		private DataDynamics.ActiveReports.Line line9;
		private DataDynamics.ActiveReports.Line line10;
		/// <summary>
		/// Each value box is 0.4 wide inside a 0.5 column, so textBox500Value at 3.05 covers 3.05
		/// to 3.45 within the 3.0 to 3.5 column.
		/// </summary>
		private DataDynamics.ActiveReports.TextBox textBox250Value;
		private DataDynamics.ActiveReports.TextBox textBox500Value;
		private DataDynamics.ActiveReports.TextBox textBox750Value;
		private DataDynamics.ActiveReports.TextBox textBox1000Value;
		private DataDynamics.ActiveReports.TextBox textBox1500Value;
		private DataDynamics.ActiveReports.TextBox textBox2000Value;
		private DataDynamics.ActiveReports.TextBox textBox3000Value;
		private DataDynamics.ActiveReports.TextBox textBox4000Value;
		private DataDynamics.ActiveReports.TextBox textBox6000Value;
		/// <summary>
		/// This box fills the first column, from 0 to 2.5. Its DataField binds it to the node's
		/// valuesRepresentationName attribute, so "Average RECD" is only the text it starts with.
		/// </summary>
		private DataDynamics.ActiveReports.TextBox textBoxAverageRECD;
		/// <summary>
		/// The header labels are 0.5 wide and sit edge to edge from 2.5 to 7.0, one above each
		/// value column.
		/// </summary>
		private DataDynamics.ActiveReports.TextBox textBox250;
		private DataDynamics.ActiveReports.TextBox textBox500;
		private DataDynamics.ActiveReports.TextBox textBox750;
		private DataDynamics.ActiveReports.TextBox textBox1k;
		private DataDynamics.ActiveReports.TextBox textBox1500;
		private DataDynamics.ActiveReports.TextBox textBox2k;
		private DataDynamics.ActiveReports.TextBox textBox3k;
		private DataDynamics.ActiveReports.TextBox textBox4k;
		private DataDynamics.ActiveReports.TextBox textBox6k;
		private DataDynamics.ActiveReports.Line line13;
		private DataDynamics.ActiveReports.Line line14;
		private DataDynamics.ActiveReports.Line line15;
		private DataDynamics.ActiveReports.Line line16;
		private DataDynamics.ActiveReports.Line line17;
		private DataDynamics.ActiveReports.Line line18;
		private DataDynamics.ActiveReports.Line line19;
		private DataDynamics.ActiveReports.Line line20;
		private DataDynamics.ActiveReports.Line line21;
		/// <summary>
		/// This is the total height shared by the header row and all data rows, in report units.
		/// </summary>
		private float height = 0.3f;

		public RECD()
		{
			InitializeComponent();
			// This must follow InitializeComponent, which first writes the default English
			// headings that these translated texts replace.
			this.Localize(this);
		}

		/// <summary>
		/// Localize the strings used in this report
		/// </summary>
		public void Localize(DataDynamics.ActiveReports.ActiveReport target)
		{
			// Both unit texts come from AudiologyTranslator, so each heading's suffix follows the
			// current translation and not the English default set in InitializeComponent.
			var languageDependentString = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.HzAsInitial);
			var languageIndependentString = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.kHzAsInitial);

			// Frequencies below 1000 take the Hz unit. From 1000 up they are written in kHz, so
			// 1500 becomes "1.5".
			this.textBox250.Text = "250 " + languageDependentString;
			this.textBox500.Text = "500 " + languageDependentString;
			this.textBox1k.Text = "1 " + languageIndependentString;
			this.textBox1500.Text = "1.5 " + languageIndependentString;
			this.textBox2k.Text = "2 " + languageIndependentString;
			this.textBox3k.Text = "3 " + languageIndependentString;
			this.textBox4k.Text = "4 " + languageIndependentString;
			this.textBox6k.Text = "6 " + languageIndependentString;
		}

		/// <summary>
		/// This runs once before any section prints, so the new heights apply to the header and to
		/// every detail row.
		/// </summary>
		private void RECD_ReportStart(object sender, System.EventArgs e)
		{
			// The number of data nodes is the number of detail rows the report will print.
			int count = ((DataDynamics.ActiveReports.DataSources.XMLDataSource)this.DataSource).NodeList.Count;
			// The header and each data row get an equal share of the fixed height. For example, 2
			// nodes give 0.3 / 3 = 0.1 for every row. With no nodes the header alone gets 0.3. The
			// cast requires the DataSource to be an XMLDataSource.
			float newHeight = this.height / (count + 1);
			// Header labels and value boxes all get the same height, so every row is drawn at one
			// common height.
			textBox1000Value.Height = newHeight;
			textBox1500.Height = textBox1500Value.Height = textBox1k.Height = 
				textBox2000Value.Height = textBox250.Height = textBox250Value.Height = 
				textBox2k.Height = textBox3000Value.Height = textBox3k.Height =
				textBox4000Value.Height = textBox4k.Height = textBox500.Height =
				textBox500Value.Height = textBoxAverageRECD.Height = textBox6000Value.Height =
				textBox6k.Height = textBox750.Height = textBox750Value.Height = newHeight;
			// The header section and both background shapes match the row height, so the header
			// looks like one more table row.
			this.groupHeaderTitle.Height = newHeight;
			this.shapeValues.Height = newHeight;
			this.shapeTitle.Height = newHeight;
			// The detail section cannot grow, so each row stays at the computed height.
			this.detail.Height = newHeight;
		}

		protected override void Dispose(bool disposing)
		{
			// Only the container is disposed here, and only on an explicit dispose; base.Dispose
			// always runs afterwards.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// All Setup helpers call this first, so every control starts with the same black, unstyled
		/// border.
		/// </summary>
		private static void SetBlackBorder(ARControl control)
		{
			control.Border.BottomColor = Color.Black;
			// Every edge is styled None, so these colors show only if a style is set later.
			control.Border.BottomStyle = BorderLineStyle.None;
			control.Border.LeftColor = Color.Black;
			control.Border.LeftStyle = BorderLineStyle.None;
			control.Border.RightColor = Color.Black;
			control.Border.RightStyle = BorderLineStyle.None;
			control.Border.TopColor = Color.Black;
			control.Border.TopStyle = BorderLineStyle.None;
		}

		/// <summary>
		/// This builds a vertical column divider: zero width, with X1 equal to X2, spanning one row
		/// height.
		/// </summary>
		private static void SetupLine(Line line, string name, float x)
		{
			SetBlackBorder(line);
			line.Height = RowHeight;
			line.Left = x;
			line.LineWeight = 1f;
			line.Name = name;
			line.Top = 0f;
			line.Width = 0f;
			// X1 and X2 both equal Left, so the divider is drawn exactly on the column boundary.
			line.X1 = x;
			line.X2 = x;
			line.Y1 = 0f;
			line.Y2 = RowHeight;
		}

		/// <summary>
		/// The DataField is an XPath resolved against each data node, one frequency per box.
		/// </summary>
		private static void SetupValueTextBox(TextBox textBox, string name, string dataField, float left)
		{
			SetBlackBorder(textBox);
			// The data field is set on every value box, so each row's values come from its node
			// and not from design-time text.
			textBox.DataField = dataField;
			textBox.Height = RowHeight;
			textBox.Left = left;
			textBox.Name = name;
			textBox.Style = ValueStyle;
			textBox.Text = null;
			textBox.Top = 0f;
			textBox.Width = 0.4f;
		}

		/// <summary>
		/// The text passed in is the starting heading; the constructor's Localize call overwrites
		/// it for the localized columns.
		/// </summary>
		private static void SetupFrequencyTextBox(TextBox textBox, string name, string text, float left)
		{
			SetBlackBorder(textBox);
			textBox.Height = RowHeight;
			textBox.Left = left;
			textBox.Name = name;
			textBox.Style = FrequencyStyle;
			textBox.Text = text;
			textBox.Top = 0f;
			// Width 0.5 equals the divider spacing, so each label fills its column between two
			// lines.
			textBox.Width = 0.5f;
		}

		/// <summary>
		/// Used for both the header background and the detail background; both sit at the left edge
		/// and at the top.
		/// </summary>
		private static void SetupShape(Shape shape, string name)
		{
			SetBlackBorder(shape);
			shape.Height = RowHeight;
			shape.Left = 0f;
			shape.Name = name;
			shape.RoundingRadius = 9.999999f;
			shape.Top = 0f;
			// This matches the report's PrintWidth, so the shape spans the full row.
			shape.Width = 7.4f;
		}

		/// <summary>
		/// All text boxes and the report get BeginInit before any property is set and EndInit after
		/// all are set, so each control's properties are applied as one batch. The header, detail
		/// and footer are added to Sections in that order. The footer stays hidden with zero
		/// height. ReportStart is connected here, so the height split needs this method to run
		/// first.
		/// </summary>
		private void InitializeComponent()
		{
			this.shapeValues = new Shape();
			this.line2 = new Line();
			this.line3 = new Line();
			this.line4 = new Line();
			this.line5 = new Line();
			this.line6 = new Line();
			this.line7 = new Line();
			this.line8 = new Line();
			this.line9 = new Line();
			this.line10 = new Line();
			this.textBox250Value = new TextBox();
			this.textBox500Value = new TextBox();
			this.textBox750Value = new TextBox();
			this.textBox1000Value = new TextBox();
			this.textBox1500Value = new TextBox();
			this.textBox2000Value = new TextBox();
			this.textBox3000Value = new TextBox();
			this.textBox4000Value = new TextBox();
			this.textBox6000Value = new TextBox();
			this.textBoxAverageRECD = new TextBox();
			this.groupHeaderTitle = new GroupHeader();
			this.shapeTitle = new Shape();
			this.textBox250 = new TextBox();
			this.textBox500 = new TextBox();
			this.textBox750 = new TextBox();
			this.textBox1k = new TextBox();
			this.textBox1500 = new TextBox();
			this.textBox2k = new TextBox();
			this.textBox3k = new TextBox();
			this.textBox4k = new TextBox();
			this.textBox6k = new TextBox();
			this.line13 = new Line();
			this.line14 = new Line();
			this.line15 = new Line();
			this.line16 = new Line();
			this.line17 = new Line();
			this.line18 = new Line();
			this.line19 = new Line();
			this.line20 = new Line();
			this.line21 = new Line();
			this.groupFooterTitle = new GroupFooter();

			TextBox[] textBoxes = new TextBox[]
			{
				this.textBox250Value, this.textBox500Value, this.textBox750Value, this.textBox1000Value,
				this.textBox1500Value, this.textBox2000Value, this.textBox3000Value, this.textBox4000Value,
				this.textBox6000Value, this.textBoxAverageRECD, this.textBox250, this.textBox500,
				this.textBox750, this.textBox1k, this.textBox1500, this.textBox2k,
				this.textBox3k, this.textBox4k, this.textBox6k
			};
			foreach (TextBox textBox in textBoxes)
			{
				((System.ComponentModel.ISupportInitialize)textBox).BeginInit();
			}
			((System.ComponentModel.ISupportInitialize)this).BeginInit();

			// detail
			this.detail.BackColor = Color.White;
			this.detail.CanGrow = false;
			this.detail.ColumnSpacing = 0f;
			this.detail.Controls.AddRange(new ARControl[]
			{
				this.shapeValues, this.line2, this.line3, this.line4, this.line5, this.line6, this.line7,
				this.line8, this.line9, this.line10, this.textBox250Value, this.textBox500Value,
				this.textBox750Value, this.textBox1000Value, this.textBox1500Value, this.textBox2000Value,
				this.textBox3000Value, this.textBox4000Value, this.textBox6000Value, this.textBoxAverageRECD
			});
			this.detail.Height = RowHeight;
			this.detail.KeepTogether = true;
			this.detail.Name = "detail";

			SetupShape(this.shapeValues, "shapeValues");

			SetupLine(this.line2, "line2", 2.5f);
			SetupLine(this.line3, "line3", 3f);
			SetupLine(this.line4, "line4", 3.5f);
			SetupLine(this.line5, "line5", 4f);
			SetupLine(this.line6, "line6", 4.5f);
			SetupLine(this.line7, "line7", 5f);
			SetupLine(this.line8, "line8", 5.5f);
			SetupLine(this.line9, "line9", 6f);
			SetupLine(this.line10, "line10", 6.5f);

			SetupValueTextBox(this.textBox250Value, "textBox250Value", "ns:frequency[@id=250]//ns:value", 2.5625f);
			SetupValueTextBox(this.textBox500Value, "textBox500Value", "ns:frequency[@id=500]//ns:value", 3.05f);
			SetupValueTextBox(this.textBox750Value, "textBox750Value", "ns:frequency[@id=750]//ns:value", 3.55f);
			SetupValueTextBox(this.textBox1000Value, "textBox1000Value", "ns:frequency[@id=1000]//ns:value", 4.05f);
			SetupValueTextBox(this.textBox1500Value, "textBox1500Value", "ns:frequency[@id=1500]//ns:value", 4.55f);
			SetupValueTextBox(this.textBox2000Value, "textBox2000Value", "ns:frequency[@id=2000]//ns:value", 5.05f);
			SetupValueTextBox(this.textBox3000Value, "textBox3000Value", "ns:frequency[@id=3000]//ns:value", 5.55f);
			SetupValueTextBox(this.textBox4000Value, "textBox4000Value", "ns:frequency[@id=4000]//ns:value", 6.05f);
			SetupValueTextBox(this.textBox6000Value, "textBox6000Value", "ns:frequency[@id=6000]//ns:value", 6.55f);

			// textBoxAverageRECD
			SetBlackBorder(this.textBoxAverageRECD);
			this.textBoxAverageRECD.DataField = "@valuesRepresentationName";
			this.textBoxAverageRECD.Height = RowHeight;
			this.textBoxAverageRECD.Left = 0f;
			this.textBoxAverageRECD.Name = "textBoxAverageRECD";
			this.textBoxAverageRECD.Style = "font-size: 6pt; vertical-align: middle; ";
			this.textBoxAverageRECD.Text = "Average RECD";
			this.textBoxAverageRECD.Top = 0f;
			this.textBoxAverageRECD.Width = 2.5f;

			// groupHeaderTitle
			this.groupHeaderTitle.CanGrow = false;
			this.groupHeaderTitle.Controls.AddRange(new ARControl[]
			{
				this.shapeTitle, this.textBox250, this.textBox500, this.textBox750, this.textBox1k,
				this.textBox1500, this.textBox2k, this.textBox3k, this.textBox4k, this.textBox6k,
				this.line13, this.line14, this.line15, this.line16, this.line17, this.line18,
				this.line19, this.line20, this.line21
			});
			this.groupHeaderTitle.Height = RowHeight;
			this.groupHeaderTitle.KeepTogether = true;
			this.groupHeaderTitle.Name = "groupHeaderTitle";

			this.shapeTitle.BackColor = Color.Silver;
			SetupShape(this.shapeTitle, "shapeTitle");
			this.shapeTitle.LineWeight = 0f;

			SetupFrequencyTextBox(this.textBox250, "textBox250", "250 Hz", 2.5f);
			SetupFrequencyTextBox(this.textBox500, "textBox500", "500 Hz", 3f);
			SetupFrequencyTextBox(this.textBox750, "textBox750", "750 Hz", 3.5f);
			SetupFrequencyTextBox(this.textBox1k, "textBox1k", "1 kHz", 4f);
			SetupFrequencyTextBox(this.textBox1500, "textBox1500", "1.5 kHz", 4.5f);
			SetupFrequencyTextBox(this.textBox2k, "textBox2k", "2 kHz", 5f);
			SetupFrequencyTextBox(this.textBox3k, "textBox3k", "3 kHz", 5.5f);
			SetupFrequencyTextBox(this.textBox4k, "textBox4k", "4 kHz", 6f);
			SetupFrequencyTextBox(this.textBox6k, "textBox6k", "6 kHz", 6.5f);

			SetupLine(this.line13, "line13", 2.5f);
			SetupLine(this.line14, "line14", 3f);
			SetupLine(this.line15, "line15", 3.5f);
			SetupLine(this.line16, "line16", 4f);
			SetupLine(this.line17, "line17", 4.5f);
			SetupLine(this.line18, "line18", 5f);
			SetupLine(this.line19, "line19", 5.5f);
			SetupLine(this.line20, "line20", 6f);
			SetupLine(this.line21, "line21", 6.5f);

			// groupFooterTitle
			this.groupFooterTitle.CanGrow = false;
			this.groupFooterTitle.Height = 0f;
			this.groupFooterTitle.KeepTogether = true;
			this.groupFooterTitle.Name = "groupFooterTitle";
			this.groupFooterTitle.Visible = false;

			// RECD
			this.MasterReport = false;
			this.PageSettings.PaperHeight = 11f;
			this.PageSettings.PaperWidth = 8.5f;
			this.PrintWidth = 7.4f;
			this.Sections.Add(this.groupHeaderTitle);
			this.Sections.Add(this.detail);
			this.Sections.Add(this.groupFooterTitle);
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
			this.ReportStart += new System.EventHandler(this.RECD_ReportStart);

			foreach (TextBox textBox in textBoxes)
			{
				((System.ComponentModel.ISupportInitialize)textBox).EndInit();
			}
			((System.ComponentModel.ISupportInitialize)this).EndInit();
		}
	}
}
