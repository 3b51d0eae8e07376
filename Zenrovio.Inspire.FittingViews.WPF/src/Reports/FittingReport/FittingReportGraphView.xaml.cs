/*
 * Code-behind for a WPF user control whose constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport
{
    /// <summary>
    /// The channel specific graph.
    /// </summary>
    public partial class FittingReportGraphView : UserControl
    {
        public FittingReportGraphView()
        {
            InitializeComponent();
        }
    }
}
