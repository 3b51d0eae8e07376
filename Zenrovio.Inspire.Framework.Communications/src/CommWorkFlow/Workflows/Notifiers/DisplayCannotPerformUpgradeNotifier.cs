using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event notifier for displaying the cannot perform upgrade error message.
    /// </summary>
    public class DisplayCannotPerformUpgradeNotifier : IDisplayCannotPerformUpgradeNotifier
    {
        /// <summary>
        /// Occurs when [DisplayCannotPerformUpgradeEvent].
        /// </summary>
        public event EventHandler<DisplayCannotPerformUpgradeEventArgs> DisplayCannotPerformUpgradeEvent;
        
        /// <summary>
        /// Displays the cannot perform upgrade error message.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The side the StartFittingAids are applied to.</param>
        /// <param name="startFittingAids">The start fitting aids.</param>
        public void DisplayCannotPerformUpgrade(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids)
        {
            // With no subscribers the upgrade error is not shown anywhere.
            if (DisplayCannotPerformUpgradeEvent != null)
            {
                // Handlers run synchronously in subscription order before this returns.
                DisplayCannotPerformUpgradeEvent(this, new DisplayCannotPerformUpgradeEventArgs(bookmarkName, fittingSide, startFittingAids));
            }
        }

        /// <summary>
        /// Occurs when the [UpdateCannotPerformUpgradeEvent].
        /// </summary>
        public event EventHandler<DisplayCannotPerformUpgradeEventArgs> UpdateCannotPerformUpgradeEvent;

        /// <summary>
        /// Checks for Cannot Perform Upgrade Error.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The side the StartFittingAids are applied to.</param>
        /// <param name="startFittingAids">The start fitting aids.</param>
        public void UpdateCannotPerformUpgrade(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids)
        {
            // The update event has its own subscriber list, separate from the display event, so
            // each must be subscribed separately.
            if (UpdateCannotPerformUpgradeEvent != null)
            {
                // It reuses the display event's argument type, so handlers of both events receive
                // the same three fields.
                UpdateCannotPerformUpgradeEvent(this, new DisplayCannotPerformUpgradeEventArgs(bookmarkName, fittingSide, startFittingAids));
            }
        }
    }
}
