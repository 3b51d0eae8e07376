/*
 * Declares SetToShipSettingsEvent with a method of the same name taking bookmark name, fitting
 * side and NavigateViewType.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ISetToShipSettingsNotifier
    {
        event EventHandler<SetToShipSettingsEventArgs> SetToShipSettingsEvent;

        void SetToShipSettings(string bookmarkName, Side fittingSide, NavigateViewType viewType);
    }
}
