using System.Drawing;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport
{
    /// <summary>
    /// This report contains chart subreports "adaptive feature diagrams"
    /// on a single line. 
    /// 
    /// The data is expected to be stored in the DataSource as
    /// an adaptiveFeatureMemoryDataCollection ADM/p. It will generate a report containing
    /// one chart for each adaptiveFeatureMemoryData element.
    /// </summary>
    /// 
    /// <remarks>This report must be contained within the AdaptiveFeaturesReport.</remarks>
    [System.Reflection.Obfuscation(Exclude = true)]
    internal class AdaptiveFeatureDiagramsPanel : AutoSizingActiveReport
    {
        private Audiology.Side _instrumentID;

        private float _baseChartArea;
        private float _baseChartSize = 1.875f;

        /// <summary>
        /// The calculated width of each sub-chart offset from the left-most edge
        /// to center each of the charts within their assigned area.
        /// </summary>
        private float _chartOffset;

        /// <summary>
        /// The number of charts to lay out in this container.
        /// </summary>
        private int _numberOfCharts;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;
        private GroupHeader groupHeader;
        private GroupFooter groupFooter;

        /// <summary>
        /// Default constructor.
        /// </summary>
        internal AdaptiveFeatureDiagramsPanel(Audiology.Side instrumentID)
            : this()
        {
            _instrumentID = instrumentID;
            Localize(this);
        }

        /// <summary>
        /// Default constructor, not available externally.
        /// </summary>
        private AdaptiveFeatureDiagramsPanel()
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            InitializeComponent();
        }

        public void Localize(ActiveReport target)
        {
            // No translation elements found.
        }

        private void AdaptiveFeatureDiagramsPanel_ReportStart(object sender, System.EventArgs e)
        {
            XMLDataSource data = new XMLDataSource();
            data.RecordsetPattern = "//ns:adaptiveFeatureMemoryData";
            // Reparses the current record's outer XML so the pattern selects only that record's
            // memory entries, not every entry in the parent document.
            data.LoadXML(((XMLDataSource)base.DataSource).NodeList[0].OuterXml);
            // The count drives both the slot width and the loop, so both must come from the same
            // NodeList.
            _numberOfCharts = data.NodeList.Count;

            // PrintWidth is 7.5 in, so with 4 charts each gets a 1.875 in slot, exactly the chart
            // width. An empty collection makes the count zero and this float division gives
            // infinity rather than throwing.
            _baseChartArea = (float)(base.PrintWidth/_numberOfCharts);

            // Charts wider than their slot start at the slot's left edge instead of taking a
            // negative offset; otherwise each is centred, e.g. 3 charts give 2.5 in slots and a
            // 0.3125 in offset.
            _chartOffset = (_baseChartArea < _baseChartSize)
                ? 0
                : (_baseChartArea - _baseChartSize)/2;

            for (int i = 0; i < data.NodeList.Count; i++)
            {
                SubReport sub = new SubReport();
                // Each chart gets its own node's XML and the side passed to the constructor, so
                // the panel must be built through the public constructor for the side to be set.
                sub.Report = new AFChartSubReport(data.NodeList[i].OuterXml, _instrumentID);
                sub.Location =
                    new PointF(i*_baseChartArea + _chartOffset, 0.025f);

                // Controls are added at ReportStart, before the detail section is laid out, so
                // they appear in the single detail band.
                detail.Controls.Add(sub);
            }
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
            System.Resources.ResourceManager resources =
                new System.Resources.ResourceManager(
                    typeof (AdaptiveFeatureDiagramsPanel));
            this.groupHeader = new DataDynamics.ActiveReports.GroupHeader();
            this.groupFooter = new DataDynamics.ActiveReports.GroupFooter();
            ((System.ComponentModel.ISupportInitialize) (this)).BeginInit();
            // 
            // detail
            // 
            this.detail.ColumnSpacing = 0F;
            this.detail.Height = 0.8F;
            this.detail.Name = "detail";
            // 
            // groupHeader
            // 
            this.groupHeader.DataField = "@memoryID";
            this.groupHeader.Height = 0F;
            this.groupHeader.Name = "groupHeader";
            // 
            // groupFooter
            // 
            this.groupFooter.Height = 0F;
            this.groupFooter.Name = "groupFooter";
            // 
            // AdaptiveFeatureDiagramsPanel
            // 
            this.MasterReport = false;
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 7.5F;
            this.Sections.Add(this.groupHeader);
            this.Sections.Add(this.detail);
            this.Sections.Add(this.groupFooter);
            this.StyleSheet.Add(
                new DDCssLib.StyleSheetRule(
                    "font-family: Arial; font-style: normal; text-decoration: none; font-weight: normal; font-size: 10pt; color: Black; ",
                    "Normal"));
            this.StyleSheet.Add(
                new DDCssLib.StyleSheetRule(
                    "font-size: 16pt; font-weight: bold; ",
                    "Heading1", "Normal"));
            this.StyleSheet.Add(
                new DDCssLib.StyleSheetRule(
                    "font-family: Times New Roman; font-size: 14pt; font-weight: bold; font-style: italic; ",
                    "Heading2", "Normal"));
            this.StyleSheet.Add(
                new DDCssLib.StyleSheetRule(
                    "font-size: 13pt; font-weight: bold; ",
                    "Heading3", "Normal"));
            this.ReportStart += new System.EventHandler(this.AdaptiveFeatureDiagramsPanel_ReportStart);
            ((System.ComponentModel.ISupportInitialize) (this)).EndInit();
        }

        #endregion
    }
}
