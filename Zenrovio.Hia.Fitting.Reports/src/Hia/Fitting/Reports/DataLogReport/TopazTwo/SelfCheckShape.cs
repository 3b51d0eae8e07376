/*
 * Lays out a report section with a rounded frame, a header label and a nested SelfCheck subreport.
 * The constructor colors the frame, and each detail format binds a fresh SelfCheck to this
 * report's DataSource.
 */
using System.Drawing;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    public class SelfCheckShape : AutoSizingActiveReport, ILocalize
    {
        private DataDynamics.ActiveReports.Shape shapeSelfCheck;
        private DataDynamics.ActiveReports.SubReport subSelfCheck;
        private DataDynamics.ActiveReports.Label lblHeaderSelfCheck;

        public SelfCheckShape(Color haInstrumentColor)
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the shape.
            shapeSelfCheck.LineColor = haInstrumentColor;
        }

        public void Localize(DataDynamics.ActiveReports.ActiveReport target)
        {
            // Replaces the fixed header text set in InitializeComponent.
            lblHeaderSelfCheck.Text = AudiologyTranslator.GetString(AudiologyStringKeys.SelfCheckHeader);
        }

        private void detail_Format(object sender, System.EventArgs e)
        {
            // Runs on every detail format, giving each pass its own SelfCheck.
            subSelfCheck.Report = new SelfCheck();
            subSelfCheck.Report.DataSource = DataSource;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            shapeSelfCheck = new DataDynamics.ActiveReports.Shape();
            subSelfCheck = new DataDynamics.ActiveReports.SubReport();
            lblHeaderSelfCheck = new DataDynamics.ActiveReports.Label();
            ((System.ComponentModel.ISupportInitialize)lblHeaderSelfCheck).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            // 
            // detail
            // 
            detail.ColumnSpacing = 0f;
            detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] { shapeSelfCheck, subSelfCheck, lblHeaderSelfCheck });
            detail.Height = 1.2f;
            detail.Name = "detail";
            detail.Format += new System.EventHandler(detail_Format);
            // 
            // shapeSelfCheck
            // 
            shapeSelfCheck.BackColor = Color.WhiteSmoke;
            shapeSelfCheck.Border.BottomColor = Color.Black;
            shapeSelfCheck.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSelfCheck.Border.LeftColor = Color.Black;
            shapeSelfCheck.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSelfCheck.Border.RightColor = Color.Black;
            shapeSelfCheck.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSelfCheck.Border.TopColor = Color.Black;
            shapeSelfCheck.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            shapeSelfCheck.Height = 1.2f;
            shapeSelfCheck.Left = 0f;
            shapeSelfCheck.LineWeight = 3f;
            shapeSelfCheck.Name = "shapeSelfCheck";
            shapeSelfCheck.RoundingRadius = 25f;
            shapeSelfCheck.Style = DataDynamics.ActiveReports.ShapeType.RoundRect;
            shapeSelfCheck.Top = 0f;
            shapeSelfCheck.Width = 4.55f;
            // 
            // subSelfCheck
            // 
            subSelfCheck.Border.BottomColor = Color.Black;
            subSelfCheck.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            subSelfCheck.Border.LeftColor = Color.Black;
            subSelfCheck.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            subSelfCheck.Border.RightColor = Color.Black;
            subSelfCheck.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            subSelfCheck.Border.TopColor = Color.Black;
            subSelfCheck.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            subSelfCheck.CloseBorder = false;
            subSelfCheck.Height = 0.8f;
            subSelfCheck.Left = 0.05f;
            subSelfCheck.Name = "subSelfCheck";
            subSelfCheck.Report = null;
            subSelfCheck.ReportName = "Self Check";
            subSelfCheck.Top = 0.27f;
            subSelfCheck.Width = 4.45f;
            // 
            // lblHeaderSelfCheck
            // 
            lblHeaderSelfCheck.Border.BottomColor = Color.Black;
            lblHeaderSelfCheck.Border.BottomStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeaderSelfCheck.Border.LeftColor = Color.Black;
            lblHeaderSelfCheck.Border.LeftStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeaderSelfCheck.Border.RightColor = Color.Black;
            lblHeaderSelfCheck.Border.RightStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeaderSelfCheck.Border.TopColor = Color.Black;
            lblHeaderSelfCheck.Border.TopStyle = DataDynamics.ActiveReports.BorderLineStyle.None;
            lblHeaderSelfCheck.Height = 0.1875f;
            lblHeaderSelfCheck.HyperLink = null;
            lblHeaderSelfCheck.Left = 0.125f;
            lblHeaderSelfCheck.Name = "lblHeaderSelfCheck";
            lblHeaderSelfCheck.Style = "text-align: left; font-weight: bold; font-size: 11pt; vertical-align: middle; ";
            lblHeaderSelfCheck.Text = "Self Check";
            lblHeaderSelfCheck.Top = 0.05f;
            lblHeaderSelfCheck.Width = 2.625f;
            // 
            // SelfCheckShape
            // 
            MasterReport = false;
            PageSettings.PaperHeight = 11f;
            PageSettings.PaperWidth = 8.5f;
            PrintWidth = 4.55f;
            Sections.Add(detail);
            StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
            StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)lblHeaderSelfCheck).EndInit();
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
        }
    }
}
