/*
 * Code-behind that only loads the control's XAML layout; its behaviour comes from markup and
 * bindings.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration
{
    /// <summary>
    /// Interaction logic for SlotBasedAccessoriesView.xaml
    /// </summary>
    public partial class SlotBasedAccessoriesView : UserControl
    {
        public SlotBasedAccessoriesView()
        {
            InitializeComponent();
        }
    }
}
