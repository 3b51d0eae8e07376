/*
 * Code-behind for the Experience Manager panel; its constructor only loads the XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.ExperienceManager
{
    /// <summary>
    /// Interaction logic for ExperienceManagerPanel.xaml
    /// </summary>
    public partial class ExperienceManagerPanel : UserControl
    {
        public ExperienceManagerPanel()
        {
            InitializeComponent();
        }
    }
}
