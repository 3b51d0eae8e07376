/*
 * Settable data for one graph cell: image, settings text and memory caption.
 */
using System.Drawing;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport
{
    public class FittingReportGraphViewModel
    {
        public Image Image { get; set; }
        public string CurrentSettings { get; set; }
        public string MemoryText { get; set; }
    }
}
