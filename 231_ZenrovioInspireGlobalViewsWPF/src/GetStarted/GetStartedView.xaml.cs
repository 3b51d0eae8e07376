// GetStartedView, which no file held: a plain view of its view model, written from its caller in 063 (the welcome view).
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
