/*
 * Code-behind that only loads the XAML-defined reference test gain view through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidTest
{
    /// <summary>
    /// Interaction logic for ReferenceTestGainView.xaml
    /// </summary>
    public partial class ReferenceTestGainView : UserControl
    {
        public ReferenceTestGainView()
        {
            InitializeComponent();
        }
    }
}
