/*
 * Code-behind for the directionality panel user control, whose constructor only loads its
 * XAML-declared content.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// Interaction logic for DirectionalityPanel
    /// </summary>
    public partial class DirectionalityPanel : UserControl
    {
        public DirectionalityPanel()
        {
            InitializeComponent();
        }
    }
}
