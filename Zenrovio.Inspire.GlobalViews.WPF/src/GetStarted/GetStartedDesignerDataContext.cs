/*
 * Holds design-time sample values for the Get Started view's state, communications and dock
 * commands.
 */
using System.Collections;

namespace Zenrovio.Inspire.GlobalViews.WPF.GetStarted
{
	public class GetStartedDesignerDataContext
	{
		public GetStartedViewState ViewState { get; set; }
		public object CommunicationsViewModel { get; set; }
		public IEnumerable DockCommands { get; set; }
	}
}
