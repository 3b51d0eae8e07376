using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event notifier for setting hearing aid to ship settings.
    /// </summary>
    public class SetToShipSettingsNotifier : ISetToShipSettingsNotifier
    {
        /// <summary>
        /// Occurs when [SetToShipSettingsEvent].
        /// </summary>
        public event EventHandler<SetToShipSettingsEventArgs> SetToShipSettingsEvent;

        /// <summary>
        /// Sets to ship settings.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="viewType">The view type</param>
        public void SetToShipSettings(string bookmarkName, Side fittingSide, NavigateViewType viewType)
        {
            // With no subscribers nothing is reset to ship settings.
            if (SetToShipSettingsEvent != null)
            {
                // Handlers run before this returns, and a throwing handler stops the later ones.
                SetToShipSettingsEvent(this, new SetToShipSettingsEventArgs(bookmarkName, fittingSide, viewType));
            }
        }
    }
}
