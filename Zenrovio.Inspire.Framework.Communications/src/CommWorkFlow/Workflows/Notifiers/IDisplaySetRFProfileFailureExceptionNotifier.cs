/*
 * Declares DisplaySetRFProfileFailureExceptionEvent and a method taking only a bookmark name, with
 * no side or exception object.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IDisplaySetRFProfileFailureExceptionNotifier
	{
		event EventHandler<DisplaySetRFProfileFailureExceptionEventArgs>
			DisplaySetRFProfileFailureExceptionEvent;

		void DisplaySetRFProfileFailureException(string bookmarkName);
	}
}
