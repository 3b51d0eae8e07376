/*
 * Code-behind for the gain adaptation page; its constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DataLog
{
    public partial class DataLogReportGainAdaptationPage
    {
        public DataLogReportGainAdaptationPage()
        {
            InitializeComponent();
        }
    }
}
