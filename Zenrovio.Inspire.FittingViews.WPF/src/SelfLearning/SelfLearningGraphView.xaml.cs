/*
 * Code-behind for the self-learning graph view; only loads its XAML content.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    public partial class SelfLearningGraphView : UserControl
    {
        public SelfLearningGraphView()
        {
            InitializeComponent();
        }
    }
}
