/*
 * Code-behind for a user control whose only work is loading its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate
{
    public partial class HAUpgradeInfo : UserControl
    {
        public HAUpgradeInfo()
        {
            InitializeComponent();
        }
    }
}
