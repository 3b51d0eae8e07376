using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	/// <summary>
	/// An interface that notifies of a FittingTerminatedDueToIncompleteRead event.  Raised when a fitting is terminated due to an incomplete read.
	/// </summary>
	public interface ITerminateFittingDueToIncompleteReadNotifier
	{
		/// <summary>
		/// There is no bookmark here, so ending the fitting does not resume a paused workflow step.
		/// </summary>
		event EventHandler<TerminateFittingDueToIncompleteReadEventArgs> FittingTerminatedDueToIncompleteRead;
		/// <summary>
		/// This flag decides whether the user is shown the terminate fitting dialog.
		/// </summary>
		void TerminateFittingDueToIncompleteRead(bool shouldDisplayTerminateFittingDialog);
	}
}
