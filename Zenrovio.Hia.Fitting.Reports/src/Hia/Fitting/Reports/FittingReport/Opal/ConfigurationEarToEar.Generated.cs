/*
 * Lays out a narrow sub-report: a grey heading band, then one 0.13-inch row per record that shows
 * its @type beside its @value in 6pt text, grouped by @uniqueID.
 */
namespace Zenrovio.Hia.Fitting.Reports.FittingReport.Opal
{
    using DataDynamics.ActiveReports;
    using DataDynamics.ActiveReports.Document;
    using System;
    using System.ComponentModel;
    using System.Drawing;

    public partial class ConfigurationEarToEar : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// Block height spread over _totalRows in ReportStart; with 13 rows each row and the
        /// heading get 1.4 / 13 ≈ 0.108.
        /// </summary>
        private const float DETAIL_HEIGHT = 1.4f;
        private DataDynamics.ActiveReports.GroupHeader groupHeaderCounter;
        private DataDynamics.ActiveReports.GroupFooter groupFooter1;
        private DataDynamics.ActiveReports.Shape shapeRight;
        private DataDynamics.ActiveReports.TextBox txtNodeValue;
        private DataDynamics.ActiveReports.GroupHeader groupHeader1;
        private DataDynamics.ActiveReports.GroupFooter groupFooter2;
        private DataDynamics.ActiveReports.Label lblNodeTitle;
        private DataDynamics.ActiveReports.Shape shapeTitle;
        private DataDynamics.ActiveReports.Label lblEarToEar;
        private DataDynamics.ActiveReports.Shape shapeLeft;

        private void InitializeComponent()
        {
            var resources = new System.Resources.ResourceManager(typeof(ConfigurationEarToEar));
            this.shapeRight = new DataDynamics.ActiveReports.Shape();
            this.txtNodeValue = new DataDynamics.ActiveReports.TextBox();
            this.lblNodeTitle = new DataDynamics.ActiveReports.Label();
            this.shapeLeft = new DataDynamics.ActiveReports.Shape();
            this.groupHeaderCounter = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooter1 = new DataDynamics.ActiveReports.GroupFooter();
            this.groupHeader1 = new DataDynamics.ActiveReports.GroupHeader();
            this.shapeTitle = new DataDynamics.ActiveReports.Shape();
            this.lblEarToEar = new DataDynamics.ActiveReports.Label();
            this.groupFooter2 = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this.txtNodeValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNodeTitle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblEarToEar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.CanGrow = false;
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeRight,
            this.txtNodeValue,
            this.lblNodeTitle,
            this.shapeLeft});
            this.detail.Height = 0.13F;
            this.detail.Name = "detail";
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
            this.shapeRight.Height = 0.13F;
            this.shapeRight.Left = 1.5F;
            this.shapeRight.Name = "shapeRight";
            this.shapeRight.RoundingRadius = 9.999999F;
            this.shapeRight.Top = 0F;
            this.shapeRight.Width = 1.00875F;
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
            this.txtNodeValue.Height = 0.13F;
            this.txtNodeValue.Left = 1.53F;
            this.txtNodeValue.MultiLine = false;
            this.txtNodeValue.Name = "txtNodeValue";
            this.txtNodeValue.Style = "font-size: 6pt; white-space: nowrap; vertical-align: middle; ";
            this.txtNodeValue.Text = null;
            this.txtNodeValue.Top = 0F;
            this.txtNodeValue.Width = 0.95875F;
            this.txtNodeValue.MultiLine = false;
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
            this.lblNodeTitle.Height = 0.13F;
            this.lblNodeTitle.HyperLink = null;
            this.lblNodeTitle.Left = 0.05F;
            this.lblNodeTitle.MultiLine = false;
            this.lblNodeTitle.Name = "lblNodeTitle";
            this.lblNodeTitle.Style = "font-size: 6pt; white-space: nowrap; vertical-align: middle; ";
            this.lblNodeTitle.Text = "";
            this.lblNodeTitle.Top = 0F;
            this.lblNodeTitle.Width = 1.44F;
            this.lblNodeTitle.MultiLine = false;
            this.lblNodeTitle.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
            // 
            // shapeLeft
            // 
            this.shapeLeft.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeLeft.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeLeft.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeLeft.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeLeft.Border.RightColor = System.Drawing.Color.Black;
            this.shapeLeft.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeLeft.Border.TopColor = System.Drawing.Color.Black;
            this.shapeLeft.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeLeft.Height = 0.13F;
            this.shapeLeft.Left = 0F;
            this.shapeLeft.Name = "shapeLeft";
            this.shapeLeft.RoundingRadius = 9.999999F;
            this.shapeLeft.Top = 0F;
            this.shapeLeft.Width = 1.5F;
            // 
            // groupHeaderCounter
            // 
            this.groupHeaderCounter.DataField = "@uniqueID";
            this.groupHeaderCounter.Height = 0F;
            this.groupHeaderCounter.Name = "groupHeaderCounter";
            // 
            // groupFooter1
            // 
            this.groupFooter1.Height = 0F;
            this.groupFooter1.Name = "groupFooter1";
            // 
            // groupHeader1
            // 
            this.groupHeader1.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeTitle,
            this.lblEarToEar});
            this.groupHeader1.Height = 0.117F;
            this.groupHeader1.Name = "groupHeader1";
            // 
            // shapeTitle
            // 
            this.shapeTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.shapeTitle.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeTitle.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeTitle.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeTitle.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeTitle.Border.RightColor = System.Drawing.Color.Black;
            this.shapeTitle.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeTitle.Border.TopColor = System.Drawing.Color.Black;
            this.shapeTitle.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeTitle.Height = 0.117F;
            this.shapeTitle.Left = 0F;
            this.shapeTitle.Name = "shapeTitle";
            this.shapeTitle.RoundingRadius = 9.999999F;
            this.shapeTitle.Top = 0F;
            this.shapeTitle.Width = 2.50875F;
            // 
            // lblEarToEar
            // 
            this.lblEarToEar.Border.BottomColor = System.Drawing.Color.Black;
            this.lblEarToEar.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblEarToEar.Border.LeftColor = System.Drawing.Color.Black;
            this.lblEarToEar.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblEarToEar.Border.RightColor = System.Drawing.Color.Black;
            this.lblEarToEar.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblEarToEar.Border.TopColor = System.Drawing.Color.Black;
            this.lblEarToEar.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblEarToEar.Height = 0.117F;
            this.lblEarToEar.HyperLink = null;
            this.lblEarToEar.Left = 0.05F;
            this.lblEarToEar.MultiLine = false;
            this.lblEarToEar.Name = "lblEarToEar";
            this.lblEarToEar.Style = "font-weight: normal; font-size: 6pt; white-space: nowrap; ";
            this.lblEarToEar.Text = "zzz Ear to Ear";
            this.lblEarToEar.Top = 0F;
            this.lblEarToEar.Width = 2.46875F;
            this.lblEarToEar.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
            // 
            // groupFooter2
            // 
            this.groupFooter2.Height = 0F;
            this.groupFooter2.Name = "groupFooter2";
            // 
            // ConfigurationEarToEar
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 2.53625F;
            this.Sections.Add(this.groupHeaderCounter);
            this.Sections.Add(this.groupHeader1);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter2);
            this.Sections.Add(this.groupFooter1);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; " +
                        "font-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic" +
                        "; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            this.ReportStart += new System.EventHandler(this.ConfigurationEarToEar_ReportStart);
            ((System.ComponentModel.ISupportInitialize)(this.txtNodeValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNodeTitle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblEarToEar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
    }
}
