/*
 * Code-behind for the data-log report main page; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DataLog
{
    public partial class DataLogReportMainPage : UserControl
    {
        public DataLogReportMainPage()
        {
            InitializeComponent();
        }
    }
}
