/*
 * Declares UpdateWirelessAidLevelsEvent and a method taking WirelessAidLevels and a side; unlike
 * every other interface shown, its name lacks the Notifier suffix.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IUpdateWirelessAidLevels
	{
		event EventHandler<UpdateWirelessAidLevelsEventArgs> UpdateWirelessAidLevelsEvent;
		void UpdateWirelessAidLevels(WirelessAidLevels wirelessAidLevels, Side side);
	}
}
