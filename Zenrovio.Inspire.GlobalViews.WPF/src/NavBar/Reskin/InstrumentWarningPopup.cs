/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content through
 * InitializeComponent, with no behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin
{
    /// <summary>
    /// Interaction logic for InstrumentWarningPopup.xaml
    /// </summary>
    public partial class InstrumentWarningPopup : UserControl
    {
        public InstrumentWarningPopup()
        {
            this.InitializeComponent();
        }
    }
}
