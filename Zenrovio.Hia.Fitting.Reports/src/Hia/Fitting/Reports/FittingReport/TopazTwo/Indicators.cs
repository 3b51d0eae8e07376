/*
 * Lays out a narrow two-column subreport: a grey header band with two translated captions, then
 * one 0.15-inch row per record showing its "@type" and "@presentation" fields. A vertical line at
 * 1.1 inches divides both the header and each row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using Zenrovio.Hia.Audiology;
using InspireStringEnums;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport.TopazTwo
{
    public class Indicators : AutoSizingActiveReport, ILocalize
    {
        #region Designer variables

        private GroupHeader groupHeader;
        private GroupFooter groupFooter1;
        private GroupHeader groupHeaderCounter;
        private GroupFooter groupFooter2;
        private Line line1;
        private Shape shapeType;
        private Label lblStimulus;
        private Label lblType;
        private TextBox txtLevel;
        private Shape shapeValues;
        private Line line4;
        private TextBox txtName;
        #endregion

        public Indicators()
        {
            InitializeComponent();
            // Must follow InitializeComponent, since it overwrites the designer's placeholder
            // captions on labels that method creates.
            Localize(this);
        }

		public void Localize(ActiveReport target)
		{
            lblType.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FITTINGS_INSTRUMENT_HF_STIMULUS);
            lblStimulus.Text = AudiologyTranslator.GetString(AudiologyStringKeys.FITTINGS_INSTRUMENT_HF_VALUES);
		}
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region ActiveReport Designer generated code
        /// <summary>
        /// The counter header and both footers have zero height, so they add no visible space
        /// around the detail rows.
        /// </summary>
        private void InitializeComponent()
        {
            this.shapeValues = new DataDynamics.ActiveReports.Shape();
            this.line4 = new DataDynamics.ActiveReports.Line();
            this.txtName = new DataDynamics.ActiveReports.TextBox();
            this.txtLevel = new DataDynamics.ActiveReports.TextBox();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.shapeType = new DataDynamics.ActiveReports.Shape();
            this.line1 = new DataDynamics.ActiveReports.Line();
            this.lblStimulus = new DataDynamics.ActiveReports.Label();
            this.lblType = new DataDynamics.ActiveReports.Label();
            this.groupFooter1 = new DataDynamics.ActiveReports.GroupFooter();
            this.groupHeaderCounter = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooter2 = new DataDynamics.ActiveReports.GroupFooter();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Indicators));
            ((System.ComponentModel.ISupportInitialize)(this.txtName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLevel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStimulus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeValues,
            this.line4,
            this.txtName,
            this.txtLevel});
            this.detail.Height = 0.15F;
            this.detail.Name = "detail";
            // 
            // shapeValues
            // 
            this.shapeValues.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeValues.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeValues.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeValues.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeValues.Border.RightColor = System.Drawing.Color.Black;
            this.shapeValues.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeValues.Border.TopColor = System.Drawing.Color.Black;
            this.shapeValues.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeValues.Height = 0.15F;
            this.shapeValues.Left = 0F;
            this.shapeValues.Name = "shapeValues";
            this.shapeValues.RoundingRadius = 9.999999F;
            this.shapeValues.Top = 0F;
            this.shapeValues.Width = 2.2F;
            // 
            // line4
            // 
            this.line4.Border.BottomColor = System.Drawing.Color.Black;
            this.line4.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.line4.Border.LeftColor = System.Drawing.Color.Black;
            this.line4.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.line4.Border.RightColor = System.Drawing.Color.Black;
            this.line4.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.line4.Border.TopColor = System.Drawing.Color.Black;
            this.line4.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.line4.Height = 0.15F;
            this.line4.Left = 1.1F;
            this.line4.LineWeight = 1F;
            this.line4.Name = "line4";
            this.line4.Top = 0F;
            this.line4.Width = 0F;
            this.line4.X1 = 1.1F;
            this.line4.X2 = 1.1F;
            this.line4.Y1 = 0.15F;
            this.line4.Y2 = 0F;
            // 
            // txtName
            // 
            this.txtName.Border.BottomColor = System.Drawing.Color.Black;
            this.txtName.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.txtName.Border.LeftColor = System.Drawing.Color.Black;
            this.txtName.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.txtName.Border.RightColor = System.Drawing.Color.Black;
            this.txtName.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.txtName.Border.TopColor = System.Drawing.Color.Black;
            this.txtName.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.txtName.CanGrow = false;
            this.txtName.DataField = "@type";
            this.txtName.Height = 0.13F;
            this.txtName.Left = 0.05F;
            this.txtName.MultiLine = false;
            this.txtName.Name = "txtName";
            this.txtName.Style = "font-size: 6pt; vertical-align: middle; white-space: nowrap";
            this.txtName.Text = null;
            this.txtName.Top = 0.01F;
            this.txtName.Width = 1F;
            // 
            // txtLevel
            // 
            this.txtLevel.Border.BottomColor = System.Drawing.Color.Black;
            this.txtLevel.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.txtLevel.Border.LeftColor = System.Drawing.Color.Black;
            this.txtLevel.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.txtLevel.Border.RightColor = System.Drawing.Color.Black;
            this.txtLevel.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.txtLevel.Border.TopColor = System.Drawing.Color.Black;
            this.txtLevel.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.txtLevel.CanGrow = false;
            this.txtLevel.DataField = "@presentation";
            this.txtLevel.Height = 0.13F;
            this.txtLevel.Left = 1.15F;
            this.txtLevel.MultiLine = false;
            this.txtLevel.Name = "txtLevel";
            this.txtLevel.Style = "font-size: 6pt; text-align: center; vertical-align: middle; white-space: nowrap";
            this.txtLevel.Text = null;
            this.txtLevel.Top = 0.01F;
            this.txtLevel.Width = 1F;
            // 
            // groupHeader
            // 
            this.groupHeader.CanGrow = false;
            this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeType,
            this.line1,
            this.lblStimulus,
            this.lblType});
            this.groupHeader.Height = 0.1458333F;
            this.groupHeader.KeepTogether = true;
            this.groupHeader.Name = "groupHeader";
            // 
            // shapeType
            // 
            this.shapeType.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.shapeType.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeType.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeType.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeType.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeType.Border.RightColor = System.Drawing.Color.Black;
            this.shapeType.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeType.Border.TopColor = System.Drawing.Color.Black;
            this.shapeType.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeType.Height = 0.15F;
            this.shapeType.Left = 0F;
            this.shapeType.Name = "shapeType";
            this.shapeType.RoundingRadius = 9.999999F;
            this.shapeType.Top = 0F;
            this.shapeType.Width = 2.2F;
            // 
            // line1
            // 
			this.line1.Border.BottomColor = Color.Black;
			this.line1.Border.BottomStyle = BorderLineStyle.None;
			this.line1.Border.LeftColor = Color.Black;
			this.line1.Border.LeftStyle = BorderLineStyle.None;
			this.line1.Border.RightColor = Color.Black;
			this.line1.Border.RightStyle = BorderLineStyle.None;
			this.line1.Border.TopColor = Color.Black;
			this.line1.Border.TopStyle = BorderLineStyle.None;
			this.line1.Height = 0.15F;
			this.line1.Left = 1.1F;
			this.line1.LineWeight = 1F;
			this.line1.Name = "line1";
			this.line1.Top = 0F;
			this.line1.Width = 0F;
			this.line1.X1 = 1.1F;
			this.line1.X2 = 1.1F;
			this.line1.Y1 = 0F;
			this.line1.Y2 = 0.15F;
            // 
            // lblStimulus
            // 
            this.lblStimulus.Border.BottomColor = System.Drawing.Color.Black;
            this.lblStimulus.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblStimulus.Border.LeftColor = System.Drawing.Color.Black;
            this.lblStimulus.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblStimulus.Border.RightColor = System.Drawing.Color.Black;
            this.lblStimulus.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblStimulus.Border.TopColor = System.Drawing.Color.Black;
            this.lblStimulus.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblStimulus.Height = 0.13F;
            this.lblStimulus.HyperLink = null;
            this.lblStimulus.Left = 1.15F;
            this.lblStimulus.MultiLine = false;
            this.lblStimulus.Name = "lblStimulus";
            this.lblStimulus.Style = "font-size: 6pt; text-align: center; vertical-align: middle; white-space: nowrap";
            this.lblStimulus.Text = "Stimulus";
            this.lblStimulus.Top = 0.01F;
            this.lblStimulus.Width = 1F;
            // 
            // lblType
            // 
            this.lblType.Border.BottomColor = System.Drawing.Color.Black;
            this.lblType.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblType.Border.LeftColor = System.Drawing.Color.Black;
            this.lblType.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblType.Border.RightColor = System.Drawing.Color.Black;
            this.lblType.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblType.Border.TopColor = System.Drawing.Color.Black;
            this.lblType.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblType.Height = 0.13F;
            this.lblType.HyperLink = null;
            this.lblType.Left = 0.05F;
            this.lblType.MultiLine = false;
            this.lblType.Name = "lblType";
            this.lblType.Style = "font-size: 6pt; white-space: nowrap";
            this.lblType.Text = "Type";
            this.lblType.Top = 0.01F;
            this.lblType.Width = 1F;
            // 
            // groupFooter1
            // 
            this.groupFooter1.Height = 0F;
            this.groupFooter1.Name = "groupFooter1";
            // 
            // groupHeaderCounter
            // 
            this.groupHeaderCounter.Height = 0F;
            this.groupHeaderCounter.Name = "groupHeaderCounter";
            // 
            // groupFooter2
            // 
            this.groupFooter2.Height = 0F;
            this.groupFooter2.Name = "groupFooter2";
            // 
            // Report
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 2.3F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.groupHeaderCounter);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter2);
            this.Sections.Add(this.groupFooter1);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font" +
                        "-size: 10pt; color: Black", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: ital" +
                        "ic", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.txtName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblStimulus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }


        #endregion
    }
}
