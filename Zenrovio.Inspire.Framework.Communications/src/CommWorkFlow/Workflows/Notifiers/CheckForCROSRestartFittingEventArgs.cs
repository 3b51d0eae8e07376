/*
 * Read-only payload with the same three values as the auto-path args, namely bookmark name,
 * fitting side and view type, each set once by the constructor through private setters.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
  public class CheckForCROSRestartFittingEventArgs : EventArgs
  {
    public string BookmarkName { get; private set; }
    public Side FittingSide { get; private set; }
    public NavigateViewType ViewType { get; private set; }

    public CheckForCROSRestartFittingEventArgs(string bookmarkName, Side fittingSide, NavigateViewType viewType)
    {
      this.BookmarkName = bookmarkName;
      this.FittingSide = fittingSide;
      this.ViewType = viewType;
    }
  }
}
