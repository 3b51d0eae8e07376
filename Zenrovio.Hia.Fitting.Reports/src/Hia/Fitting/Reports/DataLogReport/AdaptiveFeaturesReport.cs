/*
 * Renders one band for each adaptive feature memory record in the bound XML data. Each band pairs
 * a group header with a detail section. The group header formats from the current XML node's
 * attributes: it shows the feature name and value and takes its colours from the parsed
 * environment type. The detail section hosts a subreport that gets a new
 * AdaptiveFeatureDiagramsPanel carrying the instrument side. Construction runs
 * InitializeComponent, then Localize, then stores the side.
 */
using System;
using System.Globalization;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.Utils;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using Color=System.Drawing.Color;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport
{
    /// <summary>
    /// This report is used to display all hearing instrument adaptive feature memories.
    /// Each record contains a different hearing instrument adaptive feature memory.
    /// It will contains the name of the feature, the setting value, and the user 
    /// engagement levels for each memory.
    /// 
    /// The data is expected to be stored in the DataSource as
    /// an adaptiveFeatureMemoryData ADM/p.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    internal class AdaptiveFeaturesReport : AutoSizingActiveReport, ILocalize
    {
        /// <summary>
        /// Handed to every diagram panel built in detail_Format; Localize does not read it, so
        /// assigning it after Localize is harmless.
        /// </summary>
        private Audiology.Side _instrumentID;

        /// <summary>
        /// A String containing the Audiology<=>RESX key for the Header label.
        /// </summary>
        private string STR_HEADER = String.Empty;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;

        private GroupHeader groupHeader;
        private GroupFooter groupFooter;
        private Shape shapeGlobal;
        private SubReport subReportAdaptiveFeatureMemoriesDiagrams;
        private Shape shapeHeader;
        private Label lblFeatureName;
        private Label lblGainAdapation;

        /// <summary>
        /// Default constructor.
        /// </summary>
        internal AdaptiveFeaturesReport(Side instrumentID)
            : this()
        {
            // Runs after the private constructor's InitializeComponent, so lblGainAdapation
            // already exists here.
            Localize(this);

            _instrumentID = instrumentID;
        }

        /// <summary>
        /// Default constructor, not available externally.
        /// </summary>
        private AdaptiveFeaturesReport()
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            InitializeComponent();
        }

        public void Localize(ActiveReport target)
        {
            lblGainAdapation.Text =
                AudiologyTranslator.GetString(AudiologyStringKeys.SRTaskAdaptation);
        }

        private void detail_Format(object sender, EventArgs e)
        {
            // A fresh panel is assigned each time the detail section formats, so every record gets
            // its own instance with the stored side.
            subReportAdaptiveFeatureMemoriesDiagrams.Report =
                new AdaptiveFeatureDiagramsPanel(_instrumentID);
        }

        private void groupHeader_Format(object sender, EventArgs e)
        {
            // CurrentPosition indexes NodeList, so the attributes below come from the record being
            // formatted.
            int currentNodePosition =
                ((XMLDataSource)DataSource).CurrentPosition;
            String featureName = "";
            // featureName is optional; when absent the label starts with a blank, for example "
            // 40%".
            if (((XMLDataSource)DataSource).NodeList[currentNodePosition].Attributes["featureName"] != null)
            {
                featureName =
                    ((XMLDataSource)DataSource).NodeList[currentNodePosition].Attributes["featureName"].Value;
            }
            String featureType =
                ((XMLDataSource)DataSource).NodeList[currentNodePosition].Attributes["featureType"].Value;
            EnvironmentType envType = EnvironmentType.Other;
            try
            {
                // A featureType that does not name an EnvironmentType member makes Enum.Parse
                // throw ArgumentException, which falls back to Other.
                envType = (EnvironmentType)Enum.Parse(typeof(EnvironmentType), featureType);
            }
            catch (ArgumentException)
            {
                envType = EnvironmentType.Other;
            }

            // For example, featureName "Noise" and featureValue "40" give "Noise 40%".
            lblFeatureName.Text =
                String.Format(CultureInfo.CurrentCulture,
                              "{0} {1}%",
                              featureName,
                              ((XMLDataSource)DataSource).NodeList[currentNodePosition].Attributes["featureValue"].Value);

            // The header background and both label fore colours all follow the same environment
            // type, so the text colour matches the band.
            shapeHeader.BackColor = ServiceUtils.GetBackColorByName(envType);

            lblFeatureName.ForeColor = ServiceUtils.GetForeColorByName(envType);
            lblGainAdapation.ForeColor = ServiceUtils.GetForeColorByName(envType);
        }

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

        #region ActiveReports Designer generated code

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AdaptiveFeaturesReport));
            this.shapeGlobal = new DataDynamics.ActiveReports.Shape();
            this.subReportAdaptiveFeatureMemoriesDiagrams = new DataDynamics.ActiveReports.SubReport();
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.shapeHeader = new DataDynamics.ActiveReports.Shape();
            this.lblFeatureName = new DataDynamics.ActiveReports.Label();
            this.lblGainAdapation = new DataDynamics.ActiveReports.Label();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize)(this.lblFeatureName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdapation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeGlobal,
            this.subReportAdaptiveFeatureMemoriesDiagrams});
            this.detail.Height = 0.8F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // shapeGlobal
            // 
            this.shapeGlobal.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeGlobal.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGlobal.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeGlobal.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGlobal.Border.RightColor = System.Drawing.Color.Black;
            this.shapeGlobal.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGlobal.Border.TopColor = System.Drawing.Color.Black;
            this.shapeGlobal.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeGlobal.Height = 0.8F;
            this.shapeGlobal.Left = 0F;
            this.shapeGlobal.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.shapeGlobal.Name = "shapeGlobal";
            this.shapeGlobal.RoundingRadius = 9.999999F;
            this.shapeGlobal.Top = 0F;
            this.shapeGlobal.Width = 7.5F;
            // 
            // subReportAdaptiveFeatureMemoriesDiagrams
            // 
            this.subReportAdaptiveFeatureMemoriesDiagrams.Border.BottomColor = System.Drawing.Color.Black;
            this.subReportAdaptiveFeatureMemoriesDiagrams.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportAdaptiveFeatureMemoriesDiagrams.Border.LeftColor = System.Drawing.Color.Black;
            this.subReportAdaptiveFeatureMemoriesDiagrams.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportAdaptiveFeatureMemoriesDiagrams.Border.RightColor = System.Drawing.Color.Black;
            this.subReportAdaptiveFeatureMemoriesDiagrams.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportAdaptiveFeatureMemoriesDiagrams.Border.TopColor = System.Drawing.Color.Black;
            this.subReportAdaptiveFeatureMemoriesDiagrams.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.subReportAdaptiveFeatureMemoriesDiagrams.CloseBorder = false;
            this.subReportAdaptiveFeatureMemoriesDiagrams.DataField = "ns:adaptiveFeatureMemoriesData";
            this.subReportAdaptiveFeatureMemoriesDiagrams.Height = 0.8F;
            this.subReportAdaptiveFeatureMemoriesDiagrams.Left = 0F;
            this.subReportAdaptiveFeatureMemoriesDiagrams.Name = "subReportAdaptiveFeatureMemoriesDiagrams";
            this.subReportAdaptiveFeatureMemoriesDiagrams.Report = null;
            this.subReportAdaptiveFeatureMemoriesDiagrams.ReportName = "AdaptiveFeatureMemoriesDiagrams";
            this.subReportAdaptiveFeatureMemoriesDiagrams.Top = 0F;
            this.subReportAdaptiveFeatureMemoriesDiagrams.Width = 7.5F;
            // 
            // groupHeader
            // 
            this.groupHeader.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shapeHeader,
            this.lblFeatureName,
            this.lblGainAdapation});
            this.groupHeader.DataField = "@featureName";
            this.groupHeader.Height = 0.2F;
            this.groupHeader.Name = "groupHeader";
            this.groupHeader.Format += new System.EventHandler(this.groupHeader_Format);
            // 
            // shapeHeader
            // 
            this.shapeHeader.Border.BottomColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeHeader.Border.LeftColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeHeader.Border.RightColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeHeader.Border.TopColor = System.Drawing.Color.Black;
            this.shapeHeader.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.shapeHeader.Height = 0.2F;
            this.shapeHeader.Left = 0F;
            this.shapeHeader.Name = "shapeHeader";
            this.shapeHeader.RoundingRadius = 9.999999F;
            this.shapeHeader.Top = 0F;
            this.shapeHeader.Width = 7.5F;
            // 
            // lblFeatureName
            // 
            this.lblFeatureName.Border.BottomColor = System.Drawing.Color.Black;
            this.lblFeatureName.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFeatureName.Border.LeftColor = System.Drawing.Color.Black;
            this.lblFeatureName.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFeatureName.Border.RightColor = System.Drawing.Color.Black;
            this.lblFeatureName.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFeatureName.Border.TopColor = System.Drawing.Color.Black;
            this.lblFeatureName.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblFeatureName.DataField = "@featureName";
            this.lblFeatureName.Height = 0.16F;
            this.lblFeatureName.HyperLink = null;
            this.lblFeatureName.Left = 0.064375F;
            this.lblFeatureName.Name = "lblFeatureName";
            this.lblFeatureName.Style = "font-weight: bold; font-size: 8pt; vertical-align: middle; ";
            this.lblFeatureName.Text = "";
            this.lblFeatureName.Top = 0.02F;
            this.lblFeatureName.Width = 1.9375F;
            // 
            // lblGainAdapation
            // 
            this.lblGainAdapation.Border.BottomColor = System.Drawing.Color.Black;
            this.lblGainAdapation.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdapation.Border.LeftColor = System.Drawing.Color.Black;
            this.lblGainAdapation.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdapation.Border.RightColor = System.Drawing.Color.Black;
            this.lblGainAdapation.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdapation.Border.TopColor = System.Drawing.Color.Black;
            this.lblGainAdapation.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            this.lblGainAdapation.Height = 0.16F;
            this.lblGainAdapation.HyperLink = null;
            this.lblGainAdapation.Left = 2.04F;
            this.lblGainAdapation.Name = "lblGainAdapation";
            this.lblGainAdapation.Style = "text-align: center; font-weight: bold; font-size: 8pt; vertical-align: middle; ";
            this.lblGainAdapation.Text = "";
            this.lblGainAdapation.Top = 0.02F;
            this.lblGainAdapation.Width = 5.35F;
            // 
            // groupFooter
            // 
            this.groupFooter.Height = 0.05F;
            this.groupFooter.Name = "groupFooter";
            // 
            // AdaptiveFeaturesReport
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this.lblFeatureName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblGainAdapation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion
    }
}
