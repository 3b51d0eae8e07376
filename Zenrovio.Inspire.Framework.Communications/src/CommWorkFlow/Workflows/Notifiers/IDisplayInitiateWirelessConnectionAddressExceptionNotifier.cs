/*
 * Declares an event and a method for reporting an InitiateWirelessConnectionAddressException,
 * together with a bookmark name and the side on which the error arose.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IDisplayInitiateWirelessConnectionAddressExceptionNotifier
	{
		event EventHandler<DisplayInitiateWirelessConnectionAddressExceptionEventArgs>
			DisplayInitiateWirelessConnectionAddressExceptionEvent;

		void DisplayInitiateWirelessConnectionAddressException(string bookmarkName,
			Side errorSide,
			InitiateWirelessConnectionAddressException addressException);
	}
}
