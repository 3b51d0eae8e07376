/*
 * Raises CheckForVoiceIndicatorUpdateEvent from CheckForVoiceIndicatorUpdate with a fresh args
 * object per call; handlers run synchronously before the method returns.
 */
using Zenrovio.Hia.Audiology;
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
  public class CheckForVoiceIndicatorUpdateNotifier : ICheckForVoiceIndicatorUpdateNotifier
  {
    #region Events
    public event EventHandler<CheckForVoiceIndicatorUpdateEventArgs> CheckForVoiceIndicatorUpdateEvent;
    #endregion Events

    #region Methods

    public void CheckForVoiceIndicatorUpdate(string bookmarkName, Side fittingSide)
    {
      // An empty invocation list makes the call a quiet no-op rather than an error.
      if (CheckForVoiceIndicatorUpdateEvent != null)
      {
        CheckForVoiceIndicatorUpdateEvent(this, new CheckForVoiceIndicatorUpdateEventArgs(bookmarkName, fittingSide));
      }
    }

    #endregion Methods
  }
}
