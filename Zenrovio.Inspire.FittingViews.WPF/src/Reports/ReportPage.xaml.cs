/*
 * User control that shows one supplied element as its body, adding it to the reportContent panel
 * declared in its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports
{
    /// <summary>
    /// Interaction logic for ReportPage.xaml
    /// </summary>
    public partial class ReportPage : UserControl
    {
        public ReportPage(UIElement content)
        {
            InitializeComponent();
            reportContent.Children.Add(content);
        }
    }
}
