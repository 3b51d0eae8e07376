/*
 * Code-behind for the options-selection view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    /// <summary>
    /// Interaction logic for SelectOptionsView.xaml
    /// </summary>
    public partial class NewSelectOptionsView : UserControl
    {
        public NewSelectOptionsView()
        {
            InitializeComponent();
        }
    }
}
