/*
 * Code-behind for a lock code view that only loads its XAML layout and adds no behavior of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidLockCode
{
    /// <summary>
    /// Interaction logic for HearingAidLockCodeView.xaml
    /// </summary>
    public partial class HearingAidLockCodeView : UserControl
    {
        public HearingAidLockCodeView()
        {
            InitializeComponent();
        }
    }
}
