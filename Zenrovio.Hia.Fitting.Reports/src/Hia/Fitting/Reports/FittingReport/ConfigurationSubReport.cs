/*
 * Renders configuration entries as a 3-inch-wide subreport: a colored title banner in the group
 * header, then one detail row per record with the "@type" field on the left and the "@value" field
 * on the right. The constructor that takes a side stores the ear side and localizes the title, and
 * the ReportStart handler later colors the banner from that side. Records are grouped on
 * "@uniqueID" through a hidden, zero-height group header, so the grouping prints nothing.
 */
using System;
using System.Drawing;

using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport
{
	/// <summary>
	/// Test Page for Instrument Configuration XML.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude=true)]
	internal class ConfigurationSubReport : AutoSizingActiveReport, Zenrovio.Hia.Fitting.Reports.ILocalize
	{
		#region Instance Variables

		/// <summary>
		/// Set only by the side-taking constructor and read in the ReportStart handler to choose
		/// the banner fill.
		/// </summary>
		Side _sideID;

		#endregion

		#region Constructors
		private ConfigurationSubReport() : base()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Every instance gets its ear side and localized title here; the parameterless constructor
		/// is private so designer setup always runs first via this().
		/// </summary>
		internal ConfigurationSubReport( Side sideID ) : this()
		{
			_sideID = sideID;

			// Localize instance variables
			this.Localize( this );
		}
		#endregion

		#region ILocalize
		public void Localize(DataDynamics.ActiveReports.ActiveReport target)
		{
			// Overwrites the designer text "Configuration" with the translated label, so the title
			// follows the current audiology language.
			this.lblConfig.Text = Zenrovio.Hia.Audiology.AudiologyTranslator.GetString( InspireStringEnums.AudiologyStringKeys.CONFIGURATIONLABEL );
		}
		#endregion

		private void ConfigurationSubReport_ReportStart(object sender, System.EventArgs eArgs)
		{
			// Runs at ReportStart, after construction, so the designer's red header fill is always
			// replaced before rendering; any side other than LEFT or RIGHT falls to grey.
			switch (_sideID)
			{
				case Side.Left:
					this.shapeHeader.BackColor = ReportTools.LeftSideColor;
					break;

				case Side.Right:
					this.shapeHeader.BackColor = ReportTools.RightSideColor;
					break;

				default:
					this.shapeHeader.BackColor = Color.Gray;
					break;
			}
		}

		#region Component Designer generated code
		/// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private DataDynamics.ActiveReports.Label lblNodeTitle;
        private DataDynamics.ActiveReports.TextBox txtNodeValue;
        private DataDynamics.ActiveReports.GroupHeader groupHeader;
        private DataDynamics.ActiveReports.Shape shapeHeader;
        private DataDynamics.ActiveReports.Label lblConfig;
        private DataDynamics.ActiveReports.GroupFooter groupFooter;
        private DataDynamics.ActiveReports.GroupHeader groupHeaderCounter;
        private DataDynamics.ActiveReports.GroupFooter groupFooterCounter;
        /// <summary>
        /// These shapes are the row backgrounds: the grey left shape spans 0 to 1.3in and the right
        /// one 1.3 to 3in, so 1.3 plus 1.7 fills the 3in print width.
        /// </summary>
        private DataDynamics.ActiveReports.Shape shapeLeft;
        private DataDynamics.ActiveReports.Shape shapeRight;

        /// <summary>
        /// Disposes designer components only when called from Dispose(), not from a finalizer, then
        /// lets the base report release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region ActiveReports Designer generated code

        /// <summary>
        /// Required method for ActiveReport Designer support - 
        /// do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Zenrovio.Hia.Fitting.Reports.FittingReport.ConfigurationSubReport));
            this.shapeLeft = new DataDynamics.ActiveReports.Shape();
            this.shapeRight = new DataDynamics.ActiveReports.Shape();
            this.lblNodeTitle = new DataDynamics.ActiveReports.Label();
            this.txtNodeValue = new DataDynamics.ActiveReports.TextBox();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.shapeHeader = new DataDynamics.ActiveReports.Shape();
            this.lblConfig = new DataDynamics.ActiveReports.Label();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            this.groupHeaderCounter = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooterCounter = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this.lblNodeTitle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtNodeValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblConfig)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeLeft,
            this.shapeRight,
            this.lblNodeTitle,
            this.txtNodeValue});
            this.detail.Height = 0.13F;
            this.detail.Name = "detail";
            // 
            // shapeLeft
            // 
            this.shapeLeft.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.shapeLeft.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeLeft.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeLeft.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeLeft.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeLeft.Border.RightColor = System.Drawing.Color.Black;
            this.shapeLeft.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeLeft.Border.TopColor = System.Drawing.Color.Black;
            this.shapeLeft.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeLeft.Height = 0.13f;
            this.shapeLeft.Left = 0F;
            this.shapeLeft.Name = "shapeLeft";
            this.shapeLeft.RoundingRadius = 10F;
            this.shapeLeft.Top = 0F;
            this.shapeLeft.Width = 1.3F;
            // 
            // shapeRight
            // 
            this.shapeRight.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeRight.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeRight.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeRight.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeRight.Border.RightColor = System.Drawing.Color.Black;
            this.shapeRight.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeRight.Border.TopColor = System.Drawing.Color.Black;
            this.shapeRight.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeRight.Height = 0.13f;
            this.shapeRight.Left = 1.3F;
            this.shapeRight.Name = "shapeRight";
            this.shapeRight.RoundingRadius = 9.999999F;
            this.shapeRight.Top = 0F;
            this.shapeRight.Width = 1.7F;
            // 
            // lblNodeTitle
            // 
            this.lblNodeTitle.Border.BottomColor = System.Drawing.Color.Black;
            this.lblNodeTitle.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblNodeTitle.Border.LeftColor = System.Drawing.Color.Black;
            this.lblNodeTitle.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblNodeTitle.Border.RightColor = System.Drawing.Color.Black;
            this.lblNodeTitle.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblNodeTitle.Border.TopColor = System.Drawing.Color.Black;
            this.lblNodeTitle.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblNodeTitle.DataField = "@type";
            this.lblNodeTitle.Height = 0.13f;
            this.lblNodeTitle.HyperLink = null;
            this.lblNodeTitle.Left = 0.0625F;
            this.lblNodeTitle.MultiLine = false;
            this.lblNodeTitle.Name = "lblNodeTitle";
            this.lblNodeTitle.Style = "font-size: 6pt; white-space: nowrap; vertical-align: middle; ";
            this.lblNodeTitle.Text = "";
            this.lblNodeTitle.Top = 0F;
            this.lblNodeTitle.Width = 1.2F;
            // 
            // txtNodeValue
            // 
            this.txtNodeValue.Border.BottomColor = System.Drawing.Color.Black;
            this.txtNodeValue.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.txtNodeValue.Border.LeftColor = System.Drawing.Color.Black;
            this.txtNodeValue.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.txtNodeValue.Border.RightColor = System.Drawing.Color.Black;
            this.txtNodeValue.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.txtNodeValue.Border.TopColor = System.Drawing.Color.Black;
            this.txtNodeValue.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.txtNodeValue.DataField = "@value";
            this.txtNodeValue.Height = 0.125F;
            this.txtNodeValue.Left = 1.35F;
            this.txtNodeValue.MultiLine = false;
            this.txtNodeValue.Name = "txtNodeValue";
            this.txtNodeValue.Style = "font-size: 6pt; white-space: nowrap; vertical-align: middle; ";
            this.txtNodeValue.Text = null;
            this.txtNodeValue.Top = 0F;
            this.txtNodeValue.Width = 1.6F;
            // 
            // groupHeader
            // 
            this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeHeader,
            this.lblConfig});
            this.groupHeader.Height = 0.25F;
            this.groupHeader.KeepTogether = true;
            this.groupHeader.Name = "groupHeader";
            // 
            // shapeHeader
            // 
            this.shapeHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.shapeHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeHeader.Border.RightColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeHeader.Border.TopColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeHeader.Height = 0.25F;
            this.shapeHeader.Left = 0F;
            this.shapeHeader.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.shapeHeader.LineStyle = DataDynamics.ActiveReports.LineStyle.Solid;
            this.shapeHeader.LineWeight = 0F;
            this.shapeHeader.Name = "shapeHeader";
            this.shapeHeader.RoundingRadius = 10F;
            this.shapeHeader.Top = 0F;
            this.shapeHeader.Width = 3F;
            // 
            // lblConfig
            // 
            this.lblConfig.Border.BottomColor = System.Drawing.Color.Black;
            this.lblConfig.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblConfig.Border.LeftColor = System.Drawing.Color.Black;
            this.lblConfig.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblConfig.Border.RightColor = System.Drawing.Color.Black;
            this.lblConfig.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblConfig.Border.TopColor = System.Drawing.Color.Black;
            this.lblConfig.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblConfig.Height = 0.2F;
            this.lblConfig.HyperLink = null;
            this.lblConfig.Left = 0.05F;
            this.lblConfig.Name = "lblConfig";
            this.lblConfig.Style = "color: White; font-weight: bold; font-size: 12pt; vertical-align: middle; ";
            this.lblConfig.Text = "Configuration";
            this.lblConfig.Top = 0.03F;
            this.lblConfig.Width = 1.4F;
            // 
            // groupFooter
            // 
            this.groupFooter.Height = 0F;
            this.groupFooter.Name = "groupFooter";
            // 
            // groupHeaderCounter
            // 
            this.groupHeaderCounter.DataField = "@uniqueID";
            this.groupHeaderCounter.Height = 0F;
            this.groupHeaderCounter.KeepTogether = true;
            this.groupHeaderCounter.Name = "groupHeaderCounter";
            this.groupHeaderCounter.Visible = false;
            // 
            // groupFooterCounter
            // 
            this.groupFooterCounter.Height = 0F;
            this.groupFooterCounter.Name = "groupFooterCounter";
            // 
            // ConfigurationSubReport
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11.69F;
            this.PageSettings.PaperWidth = 8.27F;
            this.PrintWidth = 3F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.groupHeaderCounter);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooterCounter);
            this.Sections.Add(this.groupFooter);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font" +
                        "-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: ita" +
                        "lic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            this.ReportStart += new System.EventHandler(this.ConfigurationSubReport_ReportStart);
            ((System.ComponentModel.ISupportInitialize)(this.lblNodeTitle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtNodeValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblConfig)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion ActiveReports Designer generated code
        #endregion Component Designer generated code
    }
}
