/*
 * Code-behind for a panel control; it only loads the markup defined with it through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    /// <summary>
    /// Interaction logic for SelfLearningPanel.xaml
    /// </summary>
    public partial class SelfLearningPanel : UserControl
    {
        public SelfLearningPanel()
        {
            InitializeComponent();
        }
    }
}
