/*
 * Raises CheckFirmwareUpdateStatusEvent from CheckFirmwareUpdateStatus, wrapping the bookmark name
 * and fitting side in a read-only args object; handlers run synchronously before the method
 * returns.
 */
using Zenrovio.Hia.Audiology;
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
  public class CheckFirmwareUpdateStatusEventArgs : EventArgs
  {
    public string BookmarkName { get; private set; }
    public Side FittingSide { get; private set; }

    public CheckFirmwareUpdateStatusEventArgs(string bookmarkName, Side fittingSide)
    {
      this.BookmarkName = bookmarkName;
      this.FittingSide = fittingSide;
    }
  }

  public class CheckFirmwareUpdateStatusNotifier : ICheckFirmwareUpdateStatusNotifier
  {
    public event EventHandler<CheckFirmwareUpdateStatusEventArgs> CheckFirmwareUpdateStatusEvent;

    public void CheckFirmwareUpdateStatus(string bookmarkName, Side fittingSide)
    {
      // The null check skips raising when no handler is attached, since invoking a null delegate
      // would throw NullReferenceException.
      if (CheckFirmwareUpdateStatusEvent != null)
      {
        CheckFirmwareUpdateStatusEvent(this, new CheckFirmwareUpdateStatusEventArgs(bookmarkName, fittingSide));
      }
    }
  }
}
