/*
 * Draws one instrument's memories inside a rounded border, with a MemorySetReport nested in it. On
 * each detail Format it parses the stored XML, selects the memoryData nodes and gives that source
 * to a new MemorySetReport, together with the VoiceIQ label and the tinnitus flag. The border
 * takes the instrument colour unless that colour equals the default ear colour.
 */
using System;
using System.Drawing;

using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using DataLogColors = Zenrovio.Hia.Fitting.Reports.DataLogReport.DataLogColors;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo
{
    /// <summary>
    /// This is a framed wrapper that lists every memory of one instrument inside a rounded border.
    /// </summary>
    public class MemorySetReportShape : AutoSizingActiveReport
    {
        
        /// <summary>
        /// Kept as a string and parsed again on each Format, not once at construction.
        /// </summary>
        private string m_outerXml;
        private Color _haInstrumentColor;
        private string _voiceIQLabel;
        private readonly bool _isTinnitusSupported;

        private Shape shapeMemories;
        private SubReport subMemorySet;

        public MemorySetReportShape(string outerXml, Color haInstrumentColor, string voiceIQLabel, bool isTinnitusSupported)
        {
            
            InitializeComponent();
            m_outerXml = outerXml;
            _haInstrumentColor = haInstrumentColor;
            _voiceIQLabel = voiceIQLabel;
            _isTinnitusSupported = isTinnitusSupported;
        }

        private void detail_Format(object sender, EventArgs e)
        {
            XMLDataSource channelReportDataSource = new XMLDataSource();
            // load XML data
            channelReportDataSource.RecordsetPattern = "//ns:memoriesData//ns:memoryData";
            // The whole XML string is parsed again on each Format. The pattern selects every
            // memoryData under memoriesData.
            channelReportDataSource.LoadXML(m_outerXml);
            
            // With no memory nodes, no memory report is attached.
            if (channelReportDataSource.NodeList.Count > 0)
            {

                this.subMemorySet.Visible = true;

                // A fresh MemorySetReport is created here each time, so its node counter starts
                // again at 0 for this source.
                this.subMemorySet.Report = new MemorySetReport(_voiceIQLabel, _isTinnitusSupported);
                // The same source becomes the child's DataSource, so the child's NodeList indexing
                // and its bound labels both walk these memoryData nodes.
                this.subMemorySet.Report.DataSource = channelReportDataSource;
            }
            // set color of border shapes based on instrument frt/lft
            if (_haInstrumentColor != DataLogColors.EarColors.DefaultEar)
            {
                // With the default ear colour, the line keeps whatever colour it had, since it is
                // not set here or in InitializeComponent.
                this.shapeMemories.LineColor = _haInstrumentColor;
            }

        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// The sub-report sits 0.1 in from the left and is 7.3 wide, so it ends at 7.4, inside the
        /// 7.5-wide border.
        /// </summary>
        private void InitializeComponent()
        {
            this.shapeMemories = new Shape();
            this.subMemorySet = new SubReport();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Controls.AddRange(new ARControl[] {
                this.shapeMemories,
                this.subMemorySet});
            this.detail.Height = 4.95F;
            this.detail.Name = "detail";
            this.detail.Format += new EventHandler(this.detail_Format);
            // 
            // shapeMemories
            // 
            this.shapeMemories.BackColor = Color.WhiteSmoke;
            this.shapeMemories.Border.BottomColor = Color.Black;
            this.shapeMemories.Border.BottomStyle = BorderLineStyle.None;
            this.shapeMemories.Border.LeftColor = Color.Black;
            this.shapeMemories.Border.LeftStyle = BorderLineStyle.None;
            this.shapeMemories.Border.RightColor = Color.Black;
            this.shapeMemories.Border.RightStyle = BorderLineStyle.None;
            this.shapeMemories.Border.TopColor = Color.Black;
            this.shapeMemories.Border.TopStyle = BorderLineStyle.None;
            this.shapeMemories.Height = 6.3F;
            this.shapeMemories.Left = 0F;
            this.shapeMemories.LineWeight = 3F;
            this.shapeMemories.Name = "shapeMemories";
            this.shapeMemories.RoundingRadius = 9.999999F;
            this.shapeMemories.Style = ShapeType.RoundRect;
            this.shapeMemories.Top = 0F;
            this.shapeMemories.Width = 7.5F;
            // 
            // subMemorySet
            // 
            this.subMemorySet.Border.BottomColor = Color.Black;
            this.subMemorySet.Border.BottomStyle = BorderLineStyle.None;
            this.subMemorySet.Border.LeftColor = Color.Black;
            this.subMemorySet.Border.LeftStyle = BorderLineStyle.None;
            this.subMemorySet.Border.RightColor = Color.Black;
            this.subMemorySet.Border.RightStyle = BorderLineStyle.None;
            this.subMemorySet.Border.TopColor = Color.Black;
            this.subMemorySet.Border.TopStyle = BorderLineStyle.None;
            this.subMemorySet.CloseBorder = false;
            this.subMemorySet.Height = 6F;
            this.subMemorySet.Left = 0.1F;
            this.subMemorySet.Name = "subMemorySet";
            this.subMemorySet.Report = null;
            this.subMemorySet.ReportName = "subReport1";
            this.subMemorySet.Top = 0.2F;
            this.subMemorySet.Width = 7.3F;
            // 
            // MemorySetReportShape
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.detail);
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 16pt; font-weight: bold; ", "Heading1", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ", "Heading2", "Normal"));
            this.StyleSheet.Add(new DDCssLib.StyleSheetRule("font-size: 13pt; font-weight: bold; ", "Heading3", "Normal"));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
