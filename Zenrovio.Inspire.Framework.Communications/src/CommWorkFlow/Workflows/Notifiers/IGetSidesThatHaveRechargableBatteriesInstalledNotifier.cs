/*
 * Declares an event and a method for finding the sides with rechargeable batteries installed,
 * taking bookmark name and fitting side; the identifiers spell it Rechargable.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IGetSidesThatHaveRechargableBatteriesInstalledNotifier
    {
        event EventHandler<GetSidesThatHaveRechargableBatteriesInstalledEventArgs> GetSidesThatHaveRechargableBatteriesInstalledEvent;

        void GetSidesThatHaveRechargableBatteriesInstalled(string bookmarkName, Side fittingSide);
    }
}
