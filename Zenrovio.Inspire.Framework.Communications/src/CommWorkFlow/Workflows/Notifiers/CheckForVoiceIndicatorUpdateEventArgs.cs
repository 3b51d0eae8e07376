/*
 * Read-only payload for a voice-indicator update check, holding only the bookmark name and fitting
 * side passed to the constructor.
 */
using Zenrovio.Hia.Audiology;
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
  public class CheckForVoiceIndicatorUpdateEventArgs : EventArgs
  {
    public string BookmarkName { get; private set; }
    public Side FittingSide { get; private set; }

    public CheckForVoiceIndicatorUpdateEventArgs(string bookmarkName, Side fittingSide)
    {
      this.BookmarkName = bookmarkName;
      this.FittingSide = fittingSide;
    }
  }
}
