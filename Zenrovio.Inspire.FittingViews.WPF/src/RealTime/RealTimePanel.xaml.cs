/*
 * Code-behind for the real-time panel control; it only loads its markup.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.RealTime
{
    public partial class RealTimePanel : UserControl
    {
        public RealTimePanel()
        {
            InitializeComponent();
        }
    }
}
