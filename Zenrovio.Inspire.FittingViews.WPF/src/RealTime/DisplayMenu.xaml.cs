/*
 * Code-behind for the display menu control; it only loads the XAML layout.
 */
using System.Windows.Controls;
using System.Windows.Markup;

namespace Zenrovio.Inspire.FittingViews.WPF.RealTime
{
    public partial class DisplayMenu : UserControl
    {
        public DisplayMenu()
        {
            InitializeComponent();
        }
    }
}
