using System;
using System.Resources;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.Utils;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport.TopazTwo
{
    /// <summary>
    /// Summary description for MemoryShape.
    /// </summary>
    public partial class MemoryShape : AutoSizingActiveReport
    {
        #region Variables and Constant
        private bool _displayFeatures;
        private bool _alreadyDisposed;
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public MemoryShape(Side currentSide)
        {
            InitializeComponent();
            // When features are hidden, the detail section and the frame both shrink by the same
            // 2.55 so the frame still encloses the content. With the designer's 4.5 the new height
            // is 1.95.
            if (!_displayFeatures)
            {
                this.detail.Height = this.detail.Height - 2.55f;
                this.shapeMemory.Height = this.shapeMemory.Height - 2.55f;
                // The corner radius is recomputed from the shorter side of the shrunken frame. A
                // height of 1.95 and a width of 7.5 give 0.175 / 1.95 * 100 ≈ 8.97.
                this.shapeMemory.RoundingRadius = (float)(0.175 / Math.Min(this.shapeMemory.Height, this.shapeMemory.Width) * 100);
            }
            // The frame colour follows the ear side passed to the constructor.
            this.shapeMemory.LineColor = ServiceUtils.GetInstrumentColorByID(currentSide);
        }
        #endregion

        public object MemoryDataSource
        {
            get;
            set;
        }

        private void detail_Format(object sender, EventArgs e)
        {
            // A new Memory report is created each time the detail section formats, with the
            // current MemoryDataSource attached. Set MemoryDataSource before the report runs.
            this.subReportMemory.Report = new Memory(_displayFeatures);
            this.subReportMemory.Report.DataSource = MemoryDataSource;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // as this class appears to become quite massive - dispose all components that are getting created
            if (!this._alreadyDisposed)
            {
                if (disposing)
                {
                    // The child Memory report is disposed before the SubReport control, which
                    // releases the subreports that Memory itself created.
                    if (null != this.subReportMemory)
                    {
                        if (null != this.subReportMemory.Report)
                        {
                            this.subReportMemory.Report.Dispose();
                            this.subReportMemory.Report = null;
                        }

                        this.subReportMemory.Dispose();
                        this.subReportMemory = null;
                    }

                    this._alreadyDisposed = true;
                }
            }

            // now release any resources the base class might have created and or cached
            base.Dispose(disposing);
        }

    }
}
