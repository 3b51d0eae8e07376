/*
 * Code-behind for the receiver change user control; the constructor only loads the markup, and the
 * class also carries the ICloseableView interface.
 */
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.ReceiverChange
{
    /// <summary>
    /// Interaction logic for ReceiverChangeView.xaml
    /// </summary>
    public partial class ReceiverChangeView : UserControl, ICloseableView
    {
        public ReceiverChangeView()
        {
            InitializeComponent();
        }
    }
}
