/*
 * Declares an event spelled DisplayReceonnectExceptionEvent and a DisplayReconnectException method
 * taking the error side and the exception.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IReconnectExceptionNotifier
	{
		event EventHandler<ReconnectExceptionEventArgs> DisplayReceonnectExceptionEvent;
		void DisplayReconnectException(Side errorSide, Exception exception);
	}
}
