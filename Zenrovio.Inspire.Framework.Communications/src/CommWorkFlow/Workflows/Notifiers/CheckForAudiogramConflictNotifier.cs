/*
 * Raises CheckForAudiogramConflictEvent from CheckForAudiogramConflict, forwarding all seven
 * arguments unchanged into a new CheckForAudiogramConflictEventArgs; handlers run synchronously on
 * the calling thread before the method returns.
 */
using Zenrovio.Hia.Audiology;
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
  public class CheckForAudiogramConflictNotifier : ICheckForAudiogramConflictNotifier
  {
    #region Events
    public event EventHandler<CheckForAudiogramConflictEventArgs> CheckForAudiogramConflictEvent;
    #endregion Events

    #region Methods

    public void CheckForAudiogramConflict(string bookmarkName, Side fittingSide, FittingType type, bool addingNewInstrument,  object selectedSession, object rightSessionInstrument, object leftSessionInstrument)
    {
      // When nothing is subscribed the arguments are discarded and no event args object is built
      // at all.
      if (CheckForAudiogramConflictEvent != null)
      {
        CheckForAudiogramConflictEvent(this, new CheckForAudiogramConflictEventArgs(bookmarkName, fittingSide, type, addingNewInstrument, selectedSession, rightSessionInstrument, leftSessionInstrument));
      }
    }

    #endregion Methods
  }
}
