// GetStartedView: a plain view of its view model, shown by 063's welcome view.
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.GetStarted
{
	/// <summary>
	/// The get-started screen: the current client (which opens the office system's client list) and the audiogram
	/// button of its GetStartedViewModel.
	/// </summary>
	public partial class GetStartedView : UserControl
	{
		public GetStartedView()
		{
			InitializeComponent();
		}
	}
}
