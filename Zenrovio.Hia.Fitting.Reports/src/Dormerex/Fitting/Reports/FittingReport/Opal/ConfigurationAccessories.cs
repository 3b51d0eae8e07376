/*
 * Builds a small ActiveReports section that lists accessory rows under a grey heading, each row
 * showing the "@type" field beside the "@value" field. The constructor stores the row counts, lays
 * out the controls and then sets the translated heading text. When the report starts, the stored
 * counts set the height of each row and of the heading controls. The detail rows sit inside two
 * nested groups whose headers and footers have no height.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using DDCssLib;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport.Opal
{
	/// <summary>
	/// Configuration Accessories report
	/// </summary>
	public class ConfigurationAccessories : AutoSizingActiveReport, ILocalize
	{
		#region Fields

		/// <summary>
		/// Total height in inches shared by all rows.
		/// </summary>
		private const float DETAIL_HEIGHT = 1.4f;
		private GroupHeader groupHeaderCounter;
		private GroupFooter groupFooter1;
		private Shape shapeRight;
		private TextBox txtNodeValue;
		private GroupHeader groupHeader1;
		private GroupFooter groupFooter2;
		private Label lblNodeTitle;
		private Shape shapeTitle;
		private Label lblAccessories;
		private Shape shapeLeft;
		/// <summary>
		/// Divides DETAIL_HEIGHT in ReportStart; the only constructor overwrites this default of
		/// 13.
		/// </summary>
		private int _totalRows = 13;
		/// <summary>
		/// Only compared with zero in ReportStart, so any nonzero count gives the same layout.
		/// </summary>
		private int _accessoriesRows = 1;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationAccessories"/> class.
		/// </summary>
		/// <param name="totalRows">The total rows.</param>
		/// <param name="accessoriesRows">The accessories rows.</param>
		public ConfigurationAccessories(int totalRows, int accessoriesRows)
		{
			// The row counts must be stored before InitializeComponent, which wires ReportStart to
			// read them.
			_totalRows = totalRows;
			_accessoriesRows = accessoriesRows;
			InitializeComponent();
			// Overwrites the designer's placeholder heading text with the translated label.
			Localize(this);
		}

		#endregion   

		#region Events

		/// <summary>
		/// Replaces the designer heights (0.13 for rows, 0.117 for the heading controls) with one
		/// shared value; groupHeader1's own height is left unchanged.
		/// </summary>
		private void ConfigurationAccessories_ReportStart(object sender, EventArgs e)
		{
			if (_accessoriesRows == 0)
			{
				// With no accessories the heading and the rows collapse to zero height, so the
				// section takes no space in the parent report.
				detail.Height = shapeLeft.Height = shapeRight.Height = lblAccessories.Height = shapeTitle.Height = lblNodeTitle.Height = txtNodeValue.Height = 0f;
			}
			else
			{
				// Every row of the detail band takes an equal share of DETAIL_HEIGHT, so all rows
				// together fill the same fixed height; with _totalRows = 14 each row is 0.1 inch.
				// A _totalRows of zero gives a division by zero, which for floats yields infinity
				// rather than an exception.
				detail.Height = shapeLeft.Height = shapeRight.Height = lblAccessories.Height = shapeTitle.Height = lblNodeTitle.Height = txtNodeValue.Height = DETAIL_HEIGHT / _totalRows;
			}
		}

		#endregion Events
		#region ILocalize Implementation

		/// <summary>
		/// Localizes the specified target.
		/// </summary>
		/// <param name="target">The target.</param>
		public void Localize(ActiveReport target)
		{
			// The target argument is not used; the label of this instance is set.
			lblAccessories.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.AccessoriesLabel);
		}

		#endregion

		#region IDisposable Implementation

		/// <summary>
		/// Disposes of the resources (other than memory) used by the report.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#endregion

		#region ActiveReport Designer generated code

		/// <summary>
		/// Two shapes form the columns: shapeLeft spans 0 to 1.5 and shapeRight spans 1.5 to
		/// 2.50875. Their total width matches shapeTitle's width of 2.50875.
		/// </summary>
		private void InitializeComponent()
		{
			shapeRight = new Shape();
			txtNodeValue = new TextBox();
			lblNodeTitle = new Label();
			shapeLeft = new Shape();
			groupHeaderCounter = new GroupHeader();
			groupFooter1 = new GroupFooter();
			groupHeader1 = new GroupHeader();
			shapeTitle = new Shape();
			lblAccessories = new Label();
			groupFooter2 = new GroupFooter();
			((ISupportInitialize)txtNodeValue).BeginInit();
			((ISupportInitialize)lblNodeTitle).BeginInit();
			((ISupportInitialize)lblAccessories).BeginInit();
			((ISupportInitialize)this).BeginInit();
			// 
			// detail
			// 
			detail.CanGrow = false;
			detail.ColumnSpacing = 0f;
			detail.Controls.AddRange(new ARControl[] { shapeRight, txtNodeValue, lblNodeTitle, shapeLeft });
			detail.Height = 0.13f;
			detail.Name = "detail";
			// 
			// shapeRight
			// 
			shapeRight.Border.BottomColor = Color.Black;
			shapeRight.Border.BottomStyle = BorderLineStyle.None;
			shapeRight.Border.LeftColor = Color.Black;
			shapeRight.Border.LeftStyle = BorderLineStyle.None;
			shapeRight.Border.RightColor = Color.Black;
			shapeRight.Border.RightStyle = BorderLineStyle.None;
			shapeRight.Border.TopColor = Color.Black;
			shapeRight.Border.TopStyle = BorderLineStyle.None;
			shapeRight.Height = 0.13f;
			shapeRight.Left = 1.5f;
			shapeRight.Name = "shapeRight";
			shapeRight.RoundingRadius = 9.999999f;
			shapeRight.Top = 0f;
			shapeRight.Width = 1.00875f;
			// 
			// txtNodeValue
			// 
			txtNodeValue.Border.BottomColor = Color.Black;
			txtNodeValue.Border.BottomStyle = BorderLineStyle.None;
			txtNodeValue.Border.LeftColor = Color.Black;
			txtNodeValue.Border.LeftStyle = BorderLineStyle.None;
			txtNodeValue.Border.RightColor = Color.Black;
			txtNodeValue.Border.RightStyle = BorderLineStyle.None;
			txtNodeValue.Border.TopColor = Color.Black;
			txtNodeValue.Border.TopStyle = BorderLineStyle.None;
			txtNodeValue.DataField = "@value";
			txtNodeValue.Height = 0.13f;
			txtNodeValue.Left = 1.53f;
			txtNodeValue.MultiLine = false;
			txtNodeValue.Name = "txtNodeValue";
			txtNodeValue.Style = "font-size: 6pt; white-space: nowrap; vertical-align: middle; ";
			txtNodeValue.Text = null;
			txtNodeValue.Top = 0f;
			txtNodeValue.Width = 0.95875f;
			// 
			// lblNodeTitle
			// 
			lblNodeTitle.Border.BottomColor = Color.Black;
			lblNodeTitle.Border.BottomStyle = BorderLineStyle.None;
			lblNodeTitle.Border.LeftColor = Color.Black;
			lblNodeTitle.Border.LeftStyle = BorderLineStyle.None;
			lblNodeTitle.Border.RightColor = Color.Black;
			lblNodeTitle.Border.RightStyle = BorderLineStyle.None;
			lblNodeTitle.Border.TopColor = Color.Black;
			lblNodeTitle.Border.TopStyle = BorderLineStyle.None;
			lblNodeTitle.DataField = "@type";
			lblNodeTitle.Height = 0.13f;
			lblNodeTitle.HyperLink = null;
			lblNodeTitle.Left = 0.05f;
			lblNodeTitle.MultiLine = false;
			lblNodeTitle.Name = "lblNodeTitle";
			lblNodeTitle.Style = "font-size: 6pt; white-space: nowrap; vertical-align: middle; ";
			lblNodeTitle.Text = "";
			lblNodeTitle.Top = 0f;
			lblNodeTitle.Width = 1.44f;
			lblNodeTitle.VerticalAlignment = VerticalTextAlignment.Middle;
			// 
			// shapeLeft
			// 
			shapeLeft.Border.BottomColor = Color.Black;
			shapeLeft.Border.BottomStyle = BorderLineStyle.None;
			shapeLeft.Border.LeftColor = Color.Black;
			shapeLeft.Border.LeftStyle = BorderLineStyle.None;
			shapeLeft.Border.RightColor = Color.Black;
			shapeLeft.Border.RightStyle = BorderLineStyle.None;
			shapeLeft.Border.TopColor = Color.Black;
			shapeLeft.Border.TopStyle = BorderLineStyle.None;
			shapeLeft.Height = 0.13f;
			shapeLeft.Left = 0f;
			shapeLeft.Name = "shapeLeft";
			shapeLeft.RoundingRadius = 9.999999f;
			shapeLeft.Top = 0f;
			shapeLeft.Width = 1.5f;
			// 
			// groupHeaderCounter
			// 
			groupHeaderCounter.DataField = "@uniqueID";
			groupHeaderCounter.Height = 0f;
			groupHeaderCounter.Name = "groupHeaderCounter";
			// 
			// groupFooter1
			// 
			groupFooter1.Height = 0f;
			groupFooter1.Name = "groupFooter1";
			// 
			// groupHeader1
			// 
			groupHeader1.Controls.AddRange(new ARControl[] { shapeTitle, lblAccessories });
			groupHeader1.Height = 0.117f;
			groupHeader1.Name = "groupHeader1";
			// 
			// shapeTitle
			// 
			shapeTitle.BackColor = Color.FromArgb(211, 211, 211);
			shapeTitle.Border.BottomColor = Color.Black;
			shapeTitle.Border.BottomStyle = BorderLineStyle.None;
			shapeTitle.Border.LeftColor = Color.Black;
			shapeTitle.Border.LeftStyle = BorderLineStyle.None;
			shapeTitle.Border.RightColor = Color.Black;
			shapeTitle.Border.RightStyle = BorderLineStyle.None;
			shapeTitle.Border.TopColor = Color.Black;
			shapeTitle.Border.TopStyle = BorderLineStyle.None;
			shapeTitle.Height = 0.117f;
			shapeTitle.Left = 0f;
			shapeTitle.Name = "shapeTitle";
			shapeTitle.RoundingRadius = 9.999999f;
			shapeTitle.Top = 0f;
			shapeTitle.Width = 2.50875f;
			// 
			// lblAccessories
			// 
			lblAccessories.Border.BottomColor = Color.Black;
			lblAccessories.Border.BottomStyle = BorderLineStyle.None;
			lblAccessories.Border.LeftColor = Color.Black;
			lblAccessories.Border.LeftStyle = BorderLineStyle.None;
			lblAccessories.Border.RightColor = Color.Black;
			lblAccessories.Border.RightStyle = BorderLineStyle.None;
			lblAccessories.Border.TopColor = Color.Black;
			lblAccessories.Border.TopStyle = BorderLineStyle.None;
			lblAccessories.Height = 0.117f;
			lblAccessories.HyperLink = null;
			lblAccessories.Left = 0.05f;
			lblAccessories.MultiLine = false;
			lblAccessories.Name = "lblAccessories";
			lblAccessories.Style = "font-size: 6pt; white-space: nowrap; ";
			lblAccessories.Text = "zzz Accessories";
			lblAccessories.Top = 0f;
			lblAccessories.Width = 2.46875f;
			lblAccessories.VerticalAlignment = VerticalTextAlignment.Middle;
			// 
			// groupFooter2
			// 
			groupFooter2.Height = 0f;
			groupFooter2.Name = "groupFooter2";
			// 
			// ActiveReport
			// 
			MasterReport = false;
			PageSettings.PaperHeight = 11f;
			PageSettings.PaperWidth = 8.5f;
			PrintWidth = 2.53625f;
			Sections.Add(groupHeaderCounter);
			Sections.Add(groupHeader1);
			Sections.Add(detail);
			Sections.Add(groupFooter2);
			Sections.Add(groupFooter1);
			StyleSheet.Add(new StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
			StyleSheet.Add(new StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
			StyleSheet.Add(new StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
			StyleSheet.Add(new StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
			ReportStart += new EventHandler(ConfigurationAccessories_ReportStart);
			((ISupportInitialize)txtNodeValue).EndInit();
			((ISupportInitialize)lblNodeTitle).EndInit();
			((ISupportInitialize)lblAccessories).EndInit();
			((ISupportInitialize)this).EndInit();
		}

		#endregion
	}
}
