/*
 * Declares CheckFirmwareUpdateStatusEvent and a matching method taking a bookmark name and the
 * side being fitted.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ICheckFirmwareUpdateStatusNotifier
	{
		event EventHandler<CheckFirmwareUpdateStatusEventArgs> CheckFirmwareUpdateStatusEvent;
		void CheckFirmwareUpdateStatus(string bookmarkName, Side fittingSide);
	}
}
