/*
 * Draws one memory's graph section of a fitting report: a colored bar holding the memory name and
 * current-settings labels, above a picture of the graph. The public constructor keeps a
 * GraphAdapter. When the detail section formats, the handler colors the bar by the adapter's side
 * and shows the adapter's graph, redrawing 96-DPI bitmaps to fill the picture.
 */
#region

using System;
using System.Drawing;
using DataDynamics.ActiveReports;
using Zenrovio.Hia.Audiology;

#endregion

namespace Zenrovio.Hia.Fitting.Reports.FittingReport {
    /// <summary>
    ///     Memory Graph Report.
    /// </summary>
    internal class MemoryGraphSubReport : AutoSizingActiveReport, ILocalize {
        /// <summary>
        /// Gives the side and the graph image that detail_Format reads each time the section
        /// formats.
        /// </summary>
        private readonly FittingReport.GraphAdapter _graphAdapter;
        private System.ComponentModel.Container components;
        private DataDynamics.ActiveReports.Shape shape1;
        private DataDynamics.ActiveReports.Picture graph;
        private DataDynamics.ActiveReports.Label labelMemoryIndex;
        private DataDynamics.ActiveReports.Label labelCurrentSettings;
        /// <summary>
        ///     Create an empty Memory Graph Report.
        /// </summary>
        private MemoryGraphSubReport() {
            InitializeComponent();

            Localize(this);
        }

        /// <summary>
        ///     Create a Memory Graph Subreport with the information from the associated GraphAdapter.
        /// </summary>
        /// <param name="graphAdapter">Graph Adaptor to combine with this class.</param>
        internal MemoryGraphSubReport(FittingReport.GraphAdapter graphAdapter) : this() {
            _graphAdapter = graphAdapter;
        }

        public void Localize(ActiveReport target) {
        }

        private void detail_Format(object sender, EventArgs e) {
            // Set the memory color block from the color associated with the given side.
            if (_graphAdapter.Side == Side.Right) {
                // Back and line colors are set together so the bar shows as one solid color.
                shape1.BackColor = ReportTools.RightSideColor;
                shape1.LineColor = ReportTools.RightSideColor;
            }
            else {
                shape1.BackColor = ReportTools.LeftSideColor;
                shape1.LineColor = ReportTools.LeftSideColor;
            }

            // With no graph, the picture keeps whatever image it already had.
            if (_graphAdapter.Graph != null) {
                // Throws InvalidCastException if the graph is an Image that is not a Bitmap.
                var bitmap = (Bitmap) _graphAdapter.Graph;
                // For example, at 96 DPI the new bitmap is 96*3.75-15 = 345 pixels wide and
                // (int)(96*2.333333-15) = 208 high; bitmaps at any other DPI are used as they are.
                if (bitmap.HorizontalResolution.Equals(96)) {
                    // Redraw the graph to fill the picture area
                    var highDpiBitmap = new Bitmap((int) (bitmap.HorizontalResolution*graph.Width - 15),
                                                   (int) (bitmap.VerticalResolution*graph.Height - 15));
                    using (var graphics = Graphics.FromImage(highDpiBitmap)) {
                        // Stretches the whole source bitmap across the new bitmap.
                        graphics.DrawImage(bitmap,
                                           new Rectangle(0, 0, highDpiBitmap.Width, highDpiBitmap.Height),
                                           0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel);
                    }

                    graph.Image = highDpiBitmap;
                }
                else {
                    graph.Image = bitmap;
                }
            }
        }

        #region Component Designer generated code

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // The components container is released only on an explicit dispose, not from a
            // finalizer.
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        ///     The design of the graph.
        /// </summary>
        private void InitializeComponent() {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(MemoryGraphSubReport));
            this.shape1 = new DataDynamics.ActiveReports.Shape();
            this.graph = new DataDynamics.ActiveReports.Picture();
            this.labelMemoryIndex = new DataDynamics.ActiveReports.Label();
            this.labelCurrentSettings = new DataDynamics.ActiveReports.Label();
            ((System.ComponentModel.ISupportInitialize)(this.labelMemoryIndex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelCurrentSettings)).BeginInit();
            // 
            // detail
            // 
            this.detail.CanGrow = false;
            this.detail.Controls.AddRange(new DataDynamics.ActiveReports.ARControl[] {
            this.shape1,
            this.graph,
            this.labelMemoryIndex,
            this.labelCurrentSettings});
            this.detail.Height = 2.5F;
            this.detail.Name = "detail";
            this.detail.Format += new System.EventHandler(this.detail_Format);
            // 
            // shape1
            // 
            this.shape1.BackColor = System.Drawing.Color.Red;
            this.shape1.LineColor = System.Drawing.Color.Red;
            this.shape1.Location = ((System.Drawing.PointF)(resources.GetObject("shape1.Location")));
            this.shape1.Name = "shape1";
            this.shape1.Size = new System.Drawing.SizeF(3.75F, 0.25F);
            // 
            // graph
            // 
            this.graph.Image = null;
            this.graph.LineWeight = 0F;
            this.graph.Location = ((System.Drawing.PointF)(resources.GetObject("graph.Location")));
            this.graph.Name = "graph";
            this.graph.Size = new System.Drawing.SizeF(3.75F, 2.333333F);
            // 
            // labelMemoryIndex
            // 
            this.labelMemoryIndex.DataField = "@memoryName";
            this.labelMemoryIndex.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelMemoryIndex.ForeColor = System.Drawing.Color.White;
            this.labelMemoryIndex.HyperLink = null;
            this.labelMemoryIndex.Location = ((System.Drawing.PointF)(resources.GetObject("labelMemoryIndex.Location")));
            this.labelMemoryIndex.Name = "labelMemoryIndex";
            this.labelMemoryIndex.Size = new System.Drawing.SizeF(1.825F, 0.25F);
            this.labelMemoryIndex.Text = "[Memory Index]";
            this.labelMemoryIndex.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
            // 
            // labelCurrentSettings
            // 
            this.labelCurrentSettings.Alignment = DataDynamics.ActiveReports.TextAlignment.Right;
            this.labelCurrentSettings.DataField = "@currentSettings";
            this.labelCurrentSettings.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCurrentSettings.ForeColor = System.Drawing.Color.White;
            this.labelCurrentSettings.HyperLink = null;
            this.labelCurrentSettings.Location = ((System.Drawing.PointF)(resources.GetObject("labelCurrentSettings.Location")));
            this.labelCurrentSettings.Name = "labelCurrentSettings";
            this.labelCurrentSettings.Size = new System.Drawing.SizeF(1.825F, 0.25F);
            this.labelCurrentSettings.Text = "[Current Settings:]";
            this.labelCurrentSettings.VerticalAlignment = DataDynamics.ActiveReports.VerticalTextAlignment.Middle;
            // 
            // PageSettings
            // 
            this.PageSettings.PaperHeight = 11F;
            this.PageSettings.PaperWidth = 8.5F;
            this.PrintWidth = 3.75F;
            this.Sections.Add(this.detail);
            ((System.ComponentModel.ISupportInitialize)(this.labelMemoryIndex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelCurrentSettings)).EndInit();
        }

        #endregion
    }
}
