/*
 * Read-only payload for an auto-path check, carrying the bookmark name, fitting side and
 * NavigateViewType, all fixed at construction because the setters are private.
 */
using Zenrovio.Hia.Audiology;
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
  public class CheckForAutoPathEventArgs : EventArgs
  {
    public string BookmarkName { get; private set; }
    public Side FittingSide { get; private set; }
    public NavigateViewType ViewType { get; private set; }

    public CheckForAutoPathEventArgs(string bookmarkName, Side fittingSide, NavigateViewType viewType)
    {
      this.BookmarkName = bookmarkName;
      this.FittingSide = fittingSide;
      this.ViewType = viewType;
    }
  }
}
