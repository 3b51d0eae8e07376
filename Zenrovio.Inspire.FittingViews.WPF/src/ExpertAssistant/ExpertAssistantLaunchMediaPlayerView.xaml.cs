/*
 * Code-behind for a XAML user control; the constructor only loads the markup and adds no logic.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.ExpertAssistant
{
	/// <summary>
	/// Interaction logic for ExpertAssistantLaunchMediaPlayerView.xaml
	/// </summary>
	public partial class ExpertAssistantLaunchMediaPlayerView : UserControl
    {
        public ExpertAssistantLaunchMediaPlayerView()
        {
            InitializeComponent();
        }
    }
}
