/*
 * Code-behind for a XAML user control whose constructor only loads its markup.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.ExpertAssistant
{
	/// <summary>
	/// Interaction logic for ExpertAssistantStandardView.xaml
	/// </summary>
	public partial class ExpertAssistantStandardView : UserControl
    {
        public ExpertAssistantStandardView()
        {
            InitializeComponent();
        }
    }
}
