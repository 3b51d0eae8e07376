/*
 * Code-behind for a user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows.Controls;
using Zenrovio.Inspire.Framework.MVC;


namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    /// <summary>
    /// Interaction logic for RemoveSelfLearningView.xaml
    /// </summary>
    public partial class RemoveSelfLearningView : UserControl
    {
        public RemoveSelfLearningView()
        {
            InitializeComponent();
        }
    }
}
