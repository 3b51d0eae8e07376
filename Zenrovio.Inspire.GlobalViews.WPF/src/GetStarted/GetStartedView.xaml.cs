// GetStartedView: a plain view of its view model, shown by Zenrovio.Inspire.Main's welcome view.
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.GetStarted
{
	/// <summary>
	/// The get-started screen: the current client (which opens the office system's client list), the audiogram button,
	/// the audiograms, the aids each programmer detected and the start choices of its GetStartedViewModel.
	/// </summary>
	public partial class GetStartedView : UserControl
	{
		public GetStartedView()
		{
			InitializeComponent();
		}
	}
}
