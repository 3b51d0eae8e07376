/*
 * Declares SetWirelessPropertiesEvent and a method taking bookmark, side and the GenericPair of
 * start-fitting aids.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ISetWirelessPropertiesNotifier
	{
		event EventHandler<SetWirelessPropertiesEventArgs> SetWirelessPropertiesEvent;
		void SetWirelessProperties(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids);
	}
}
