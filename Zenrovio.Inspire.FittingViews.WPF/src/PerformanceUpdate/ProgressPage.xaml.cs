/*
 * Page that loads its markup and binds to the progress view model it is given.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate
{
    /// <summary>
    /// Interaction logic for ProgressPage.xaml
    /// </summary>
    public partial class ProgressPage : Page
    {
        public ProgressPage(ProgressPageViewModel progressPageViewModel)
        {
            InitializeComponent();
            DataContext = progressPageViewModel;
        }
    }
}
