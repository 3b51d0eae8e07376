/*
 * Read-only payload for an audiogram conflict check; the selected session and both per-side
 * session instruments are typed as object, so handlers must cast them to whatever type the sender
 * passed in.
 */
using Zenrovio.Hia.Audiology;
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
  public class CheckForAudiogramConflictEventArgs : EventArgs
  {
    public string BookmarkName { get; private set; }
    public Side FittingSide { get; private set; }
    public FittingType Type { get; private set; }
    public bool AddingNewInstrument { get; private set; }
    /// <summary>
    /// These three values are stored untyped and unchecked, so any of them may be null when the
    /// caller passed null, and handlers should test before casting.
    /// </summary>
    public object SelectedSession { get; private set; }
    public object RightSessionInstrument { get; private set; }
    public object LeftSessionInstrument { get; private set; }

    public CheckForAudiogramConflictEventArgs(string bookmarkName, Side fittingSide, FittingType type, bool addingNewInstrument, object selectedSession, object rightSessionInstrument, object leftSessionInstrument)
    {
      this.BookmarkName = bookmarkName;
      this.FittingSide = fittingSide;
      this.Type = type;
      this.AddingNewInstrument = addingNewInstrument;
      this.SelectedSession = selectedSession;
      this.RightSessionInstrument = rightSessionInstrument;
      this.LeftSessionInstrument = leftSessionInstrument;
    }
  }
}
