/*
 * Code-behind for the input select panel; the constructor loads its XAML layout.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar
{
    /// <summary>
    /// Interaction logic for InputSelectPanel.xaml
    /// </summary>
    public partial class InputSelectPanel : UserControl
    {
        public InputSelectPanel()
        {
            InitializeComponent();
        }
    }
}
