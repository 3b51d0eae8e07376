/*
 * Declares DisplayWirelessRecoveryPopupEvent and a method taking bookmark, the recovery side and a
 * flag marking whether this is the initial recovery.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IDisplayWirelessRecoveryPopupNotifier
    {
        event EventHandler<DisplayWirelessRecoveryPopupEventArgs> DisplayWirelessRecoveryPopupEvent;

        void DisplayWirelessRecoveryPopup(string bookmarkName, Side recoverySide, bool isInitialRecovery);
    }
}
