/*
 * Lays out an ActiveReports table with two columns: a grey header row naming feature and setting,
 * then one detail row per record showing its @type and @value fields in 6pt text. Header captions
 * are set during component setup and may later be replaced by Localize.
 */
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport.TopazTwo {
	public class Features : AutoSizingActiveReport, ILocalize {
		private int _enableMemoryNumber;
		private DataDynamics.ActiveReports.Label labelTitle;
		private DataDynamics.ActiveReports.TextBox textBoxValue;
		private DataDynamics.ActiveReports.Shape shape3;
		private DataDynamics.ActiveReports.Shape shape2;
		private DataDynamics.ActiveReports.GroupHeader groupHeader;
		private DataDynamics.ActiveReports.GroupFooter groupFooter;
		private DataDynamics.ActiveReports.Label lblFeatures;
		private DataDynamics.ActiveReports.Label lblSetting;
		private DataDynamics.ActiveReports.Shape shapeFeatures;
		private DataDynamics.ActiveReports.Shape shapeSetting;

		/// <summary>
		/// The memory number is only stored here and never read by the shown code.
		/// </summary>
		public Features(int enableMemoryNumber) {
			InitializeComponent();
			_enableMemoryNumber = enableMemoryNumber;
		}

		/// <summary>
		/// Wired to ReportStart in InitializeComponent but empty, so no per-run setup happens.
		/// </summary>
		private void Features_ReportStart(object sender, EventArgs e) {
		}

		/// <summary>
		/// Overwrites the heading captions set in InitializeComponent, using the Features and
		/// Setting keys rather than Feature and Settings, so the wording depends on whether this
		/// runs.
		/// </summary>
		public void Localize(ActiveReport target) {
			this.lblFeatures.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Features);
			this.lblSetting.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Setting);
		}

		protected override void Dispose( bool disposing ) {
			base.Dispose( disposing );
		}

		#region ActiveReports Designer generated code
		/// <summary>
		/// Column boxes span 0 to 1.4 and 1.4 to 2.4 inches, with text inset 0.05 into each, so the
		/// setting column starts at 1.45 in both header and detail.
		/// </summary>
		private void InitializeComponent() {
			ResourceManager resources = new ResourceManager(typeof(Features));
			this.textBoxValue = new DataDynamics.ActiveReports.TextBox();
			this.labelTitle = new DataDynamics.ActiveReports.Label();
			this.shape2 = new DataDynamics.ActiveReports.Shape();
			this.shape3 = new DataDynamics.ActiveReports.Shape();
			this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
			this.lblFeatures = new DataDynamics.ActiveReports.Label();
			this.lblSetting = new DataDynamics.ActiveReports.Label();
			this.shapeFeatures = new DataDynamics.ActiveReports.Shape();
			this.shapeSetting = new DataDynamics.ActiveReports.Shape();
			this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
			((ISupportInitialize)(this.textBoxValue)).BeginInit();
			((ISupportInitialize)(this.labelTitle)).BeginInit();
			((ISupportInitialize)(this.lblFeatures)).BeginInit();
			((ISupportInitialize)(this.lblSetting)).BeginInit();
			((ISupportInitialize)(this)).BeginInit();
			// 
			// detail
			// 
			this.detail.CanGrow = true;
			this.detail.ColumnSpacing = 0F;
			this.detail.Controls.AddRange(new ARControl[] {
				this.shape2,
				this.shape3,
				this.textBoxValue,
				this.labelTitle});
			this.detail.Height = 0.13F;
			this.detail.Name = "detail";
			// 
			// shape2
			// 
			this.shape2.Border.BottomColor = Color.Black;
			this.shape2.Border.BottomStyle = BorderLineStyle.None;
			this.shape2.Border.LeftColor = Color.Black;
			this.shape2.Border.LeftStyle = BorderLineStyle.None;
			this.shape2.Border.RightColor = Color.Black;
			this.shape2.Border.RightStyle = BorderLineStyle.None;
			this.shape2.Border.TopColor = Color.Black;
			this.shape2.Border.TopStyle = BorderLineStyle.None;
			this.shape2.Height = 0.13F;
			this.shape2.Left = 0F;
			this.shape2.Name = "shape2";
			this.shape2.RoundingRadius = 9.999999F;
			this.shape2.Top = 0F;
			this.shape2.Width = 1.4F;
			// 
			// shape3
			// 
			this.shape3.Border.BottomColor = Color.Black;
			this.shape3.Border.BottomStyle = BorderLineStyle.None;
			this.shape3.Border.LeftColor = Color.Black;
			this.shape3.Border.LeftStyle = BorderLineStyle.None;
			this.shape3.Border.RightColor = Color.Black;
			this.shape3.Border.RightStyle = BorderLineStyle.None;
			this.shape3.Border.TopColor = Color.Black;
			this.shape3.Border.TopStyle = BorderLineStyle.None;
			this.shape3.Height = 0.13F;
			this.shape3.Left = 1.4F;
			this.shape3.Name = "shape3";
			this.shape3.RoundingRadius = 9.999999F;
			this.shape3.Top = 0F;
			this.shape3.Width = 1F;
			// 
			// textBoxValue
			// 
			this.textBoxValue.Border.BottomColor = Color.Black;
			this.textBoxValue.Border.BottomStyle = BorderLineStyle.None;
			this.textBoxValue.Border.LeftColor = Color.Black;
			this.textBoxValue.Border.LeftStyle = BorderLineStyle.None;
			this.textBoxValue.Border.RightColor = Color.Black;
			this.textBoxValue.Border.RightStyle = BorderLineStyle.None;
			this.textBoxValue.Border.TopColor = Color.Black;
			this.textBoxValue.Border.TopStyle = BorderLineStyle.None;
			this.textBoxValue.DataField = "@value";
			this.textBoxValue.Height = 0.13F;
			this.textBoxValue.Left = 1.45F;
			this.textBoxValue.Name = "textBoxValue";
			this.textBoxValue.Style = "font-size: 6pt; ";
			this.textBoxValue.Text = null;
			this.textBoxValue.Top = 0F;
			this.textBoxValue.Width = 0.8F;
			this.textBoxValue.CanGrow = true;
			this.textBoxValue.MultiLine = false;
			// 
			// labelTitle
			// 
			this.labelTitle.Border.BottomColor = Color.Black;
			this.labelTitle.Border.BottomStyle = BorderLineStyle.None;
			this.labelTitle.Border.LeftColor = Color.Black;
			this.labelTitle.Border.LeftStyle = BorderLineStyle.None;
			this.labelTitle.Border.RightColor = Color.Black;
			this.labelTitle.Border.RightStyle = BorderLineStyle.None;
			this.labelTitle.Border.TopColor = Color.Black;
			this.labelTitle.Border.TopStyle = BorderLineStyle.None;
			this.labelTitle.DataField = "@type";
			this.labelTitle.Height = 0.13F;
			this.labelTitle.HyperLink = null;
			this.labelTitle.Left = 0.05F;
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Style = "font-size: 6pt; vertical-align: middle; ";
			this.labelTitle.Text = "";
			this.labelTitle.Top = 0F;
			this.labelTitle.Width = 1.35F;
			this.labelTitle.MultiLine = false;
			// 
			// groupHeader
			// 
			this.groupHeader.Controls.AddRange(new ARControl[] {
				this.shapeFeatures,
				this.shapeSetting,
				this.lblFeatures,
				this.lblSetting});
			this.groupHeader.Height = 0.13F;
			this.groupHeader.Name = "groupHeader";
			// 
			// lblFeatures
			// 
			this.lblFeatures.Border.BottomColor = Color.Black;
			this.lblFeatures.Border.BottomStyle = BorderLineStyle.None;
			this.lblFeatures.Border.LeftColor = Color.Black;
			this.lblFeatures.Border.LeftStyle = BorderLineStyle.None;
			this.lblFeatures.Border.RightColor = Color.Black;
			this.lblFeatures.Border.RightStyle = BorderLineStyle.None;
			this.lblFeatures.Border.TopColor = Color.Black;
			this.lblFeatures.Border.TopStyle = BorderLineStyle.None;
			this.lblFeatures.Height = 0.13F;
			this.lblFeatures.HyperLink = null;
			this.lblFeatures.Left = 0.05F;
			this.lblFeatures.Name = "lblFeatures";
			this.lblFeatures.Style = "font-size: 6pt; vertical-align: middle; ";
			this.lblFeatures.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Feature);
			this.lblFeatures.Top = 0F;
			this.lblFeatures.Width = 1.75F;
			this.lblFeatures.MultiLine = false;
			// 
			// lblSetting
			// 
			this.lblSetting.Border.BottomColor = Color.Black;
			this.lblSetting.Border.BottomStyle = BorderLineStyle.None;
			this.lblSetting.Border.LeftColor = Color.Black;
			this.lblSetting.Border.LeftStyle = BorderLineStyle.None;
			this.lblSetting.Border.RightColor = Color.Black;
			this.lblSetting.Border.RightStyle = BorderLineStyle.None;
			this.lblSetting.Border.TopColor = Color.Black;
			this.lblSetting.Border.TopStyle = BorderLineStyle.None;
			this.lblSetting.Height = 0.13F;
			this.lblSetting.HyperLink = null;
			this.lblSetting.Left = 1.45F;
			this.lblSetting.Name = "lblSetting";
			this.lblSetting.Style = "font-size: 6pt; vertical-align: middle; ";
			this.lblSetting.Text = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Settings);
			this.lblSetting.Top = 0F;
			this.lblSetting.Width = 0.95F;
			this.lblSetting.MultiLine = false;
			// 
			// shapeFeatures
			// 
			this.shapeFeatures.Border.BottomColor = Color.Black;
			this.shapeFeatures.Border.BottomStyle = BorderLineStyle.None;
			this.shapeFeatures.Border.LeftColor = Color.Black;
			this.shapeFeatures.Border.LeftStyle = BorderLineStyle.None;
			this.shapeFeatures.Border.RightColor = Color.Black;
			this.shapeFeatures.Border.RightStyle = BorderLineStyle.None;
			this.shapeFeatures.Border.TopColor = Color.Black;
			this.shapeFeatures.Border.TopStyle = BorderLineStyle.None;
			this.shapeFeatures.Height = 0.13F;
			this.shapeFeatures.Left = 0F;
			this.shapeFeatures.Name = "shapeFeatures";
			this.shapeFeatures.RoundingRadius = 9.999999F;
			this.shapeFeatures.Top = 0F;
			this.shapeFeatures.Width = 1.4F;
			this.shapeFeatures.BackColor = Color.LightGray;
			// 
			// shapeSetting
			// 
			this.shapeSetting.Border.BottomColor = Color.Black;
			this.shapeSetting.Border.BottomStyle = BorderLineStyle.None;
			this.shapeSetting.Border.LeftColor = Color.Black;
			this.shapeSetting.Border.LeftStyle = BorderLineStyle.None;
			this.shapeSetting.Border.RightColor = Color.Black;
			this.shapeSetting.Border.RightStyle = BorderLineStyle.None;
			this.shapeSetting.Border.TopColor = Color.Black;
			this.shapeSetting.Border.TopStyle = BorderLineStyle.None;
			this.shapeSetting.Height = 0.13F;
			this.shapeSetting.Left = 1.4F;
			this.shapeSetting.Name = "shapeSetting";
			this.shapeSetting.RoundingRadius = 9.999999F;
			this.shapeSetting.Top = 0F;
			this.shapeSetting.Width = 1F;
			this.shapeSetting.BackColor = Color.LightGray;
			// 
			// groupFooter
			// 
			this.groupFooter.Height = 0F;
			this.groupFooter.Name = "groupFooter";
			// 
			// Features
			// 
			this.MasterReport = false;
			this.PageSettings.PaperHeight = 11F;
			this.PageSettings.PaperWidth = 8.5F;
			this.PrintWidth = 3.7F;
			this.Sections.Add(this.groupHeader);
			this.Sections.Add(this.detail);
			this.Sections.Add(this.groupFooter);
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
			this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
			this.ReportStart += new EventHandler(this.Features_ReportStart);
			((ISupportInitialize)(this.textBoxValue)).EndInit();
			((ISupportInitialize)(this.labelTitle)).EndInit();
			((ISupportInitialize)(this.lblFeatures)).EndInit();
			((ISupportInitialize)(this.lblSetting)).EndInit();
			((ISupportInitialize)(this)).EndInit();
		}
		#endregion
	}
}
