/*
 * Code-behind for the display options panel; the constructor loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar
{
    /// <summary>
    /// Interaction logic for DisplayOptionsPanel.xaml
    /// </summary>
    public partial class DisplayOptionsPanel : UserControl
    {
        public DisplayOptionsPanel()
        {
            InitializeComponent();
        }
    }
}
