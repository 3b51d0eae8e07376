/*
 * Code-behind that only loads the XAML-defined hearing aid test view through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidTest
{
    /// <summary>
    /// Interaction logic for HearingAidTestView.xaml
    /// </summary>
    public partial class HearingAidTestView : UserControl
    {
        public HearingAidTestView()
        {
            InitializeComponent();
        }
	}
}
