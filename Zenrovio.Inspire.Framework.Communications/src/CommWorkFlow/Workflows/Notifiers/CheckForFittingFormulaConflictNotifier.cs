using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Check for fitting formula conflict
    /// </summary>
    public class CheckForFittingFormulaConflictNotifier : ICheckForFittingFormulaConflictNotifier
    {
        /// <summary>
        /// Occurs when [check for fitting formula conflict]
        /// </summary>
        public event EventHandler<CheckForFittingFormulaConflictEventArgs> CheckForFittingFormulaConflictEvent;

        /// <summary>
        /// Check for fitting formula conflict
        /// </summary>
        /// <param name="bookmarkName">Name of the bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="viewType">Type of the view.</param>
        public void CheckForFittingFormulaConflict(string bookmarkName, Side fittingSide, NavigateViewType viewType)
        {
            // With no subscribers the fitting formula conflict check is skipped silently.
            if (CheckForFittingFormulaConflictEvent != null)
            {
                // Invocation is synchronous in subscription order, and a throwing handler stops
                // the remaining ones.
                CheckForFittingFormulaConflictEvent(this, new CheckForFittingFormulaConflictEventArgs(bookmarkName, fittingSide, viewType));
            }
        }
    }
}
