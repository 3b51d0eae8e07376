using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Get sides that have rechargable batteries installed ids event notifier.
    /// </summary>
    public class GetSidesThatHaveRechargableBatteriesInstalledNotifier : IGetSidesThatHaveRechargableBatteriesInstalledNotifier
    {
        /// <summary>
        /// Occurs when [Get sides that have rechargable batteries installed].
        /// </summary>
        public event EventHandler<GetSidesThatHaveRechargableBatteriesInstalledEventArgs> GetSidesThatHaveRechargableBatteriesInstalledEvent;

        /// <summary>
        /// Checks for a Rechargable Battery.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        public void GetSidesThatHaveRechargableBatteriesInstalled(string bookmarkName, Side fittingSide)
        {
            // With no subscribers the battery query is skipped, and no sides are reported.
            if (GetSidesThatHaveRechargableBatteriesInstalledEvent != null)
            {
                // Handlers run in subscription order, and any exception propagates back to the
                // workflow caller.
                GetSidesThatHaveRechargableBatteriesInstalledEvent(this, new GetSidesThatHaveRechargableBatteriesInstalledEventArgs(bookmarkName, fittingSide));
            }
        }
    }
}
