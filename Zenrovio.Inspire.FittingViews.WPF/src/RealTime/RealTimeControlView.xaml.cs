/*
 * Code-behind for a WPF user control; its only work is building the XAML-defined visual tree when
 * constructed.
 */
using Zenrovio.Shared.Controls.WPF;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.RealTime
{
    /// <summary>
    /// Interaction logic for RealTimeControlView.xaml
    /// </summary>
    public partial class RealTimeControlView : UserControl
    {
        public RealTimeControlView()
        {
            InitializeComponent();
        }
    }
}
