/*
 * Declares DisplayWirelessRecoverySucceededEvent and a same-named method taking a bookmark name
 * and the side that was recovered.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IDisplayWirelessRecoverySucceededNotifier
    {
        event EventHandler<DisplayWirelessRecoverySucceededEventArgs> DisplayWirelessRecoverySucceededEvent;

        void DisplayWirelessRecoverySucceeded(string bookmarkName, Side recoverySide);
    }
}
