using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Check for Audiogram status event notifier.
    /// </summary>
    public class CheckForInvalidAudiogramNotifier : ICheckForInvalidAudiogramNotifier
    {
        /// <summary>
        /// Occurs when [check for invalid audiogram].
        /// </summary>
        public event EventHandler<CheckForInvalidAudiogramEventArgs> CheckForInvalidAudiogramEvent;

        /// <summary>
        /// Checks the invalid audiogram.
        /// </summary>
        /// <param name="bookmarkName">Name of the bookmark.</param>
        public void CheckForInvalidAudiogram(string bookmarkName)
        {
            // With no subscriber this call does nothing, so the audiogram check has no effect
            // unless the user interface has attached.
            if (CheckForInvalidAudiogramEvent != null)
            {
                // Runs on the caller's thread, so a handler that touches WPF elements must already
                // be on the dispatcher thread or marshal to it.
                CheckForInvalidAudiogramEvent(this, new CheckForInvalidAudiogramEventArgs(bookmarkName));
            }
        }
    }
}
