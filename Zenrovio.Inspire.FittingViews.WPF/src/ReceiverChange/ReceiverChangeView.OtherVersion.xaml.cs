/*
 * Code-behind for a WPF user control whose constructor only loads the control's XAML-defined
 * content through InitializeComponent.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.ReceiverChange
{
    /// <summary>
    /// Interaction logic for ReceiverChangeView.xaml
    /// </summary>
    public partial class ReceiverChangeView : UserControl
    {
        public ReceiverChangeView()
        {
            InitializeComponent();
        }
    }
}
