/*
 * Code-behind for a user control that only builds its XAML-defined content when it is constructed.
 */
using System.Windows.Controls;
using System.Windows.Markup;

namespace Zenrovio.Inspire.FittingViews.WPF.Features
{
    /// <summary>
    /// Interaction logic for FeaturePriority.xaml
    /// </summary>
    public partial class FeaturePriority : UserControl
    {
        public FeaturePriority()
        {
            InitializeComponent();
        }
    }
}
