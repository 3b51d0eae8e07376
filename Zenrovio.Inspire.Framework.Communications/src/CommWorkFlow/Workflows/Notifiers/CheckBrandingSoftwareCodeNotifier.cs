/*
 * Pairs a read-only args type holding a bookmark name and fitting side with a notifier whose
 * CheckSoftwareBrandingCode method raises CheckBrandingSoftwareCodeEvent synchronously, building
 * one new args object per call.
 */
using Zenrovio.Hia.Audiology;
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
  public class CheckBrandingSoftwareCodeEventArgs : EventArgs
  {
    public string BookmarkName { get; private set; }
    public Side FittingSide { get; private set; }

    public CheckBrandingSoftwareCodeEventArgs(string bookmarkName, Side fittingSide)
    {
      this.BookmarkName = bookmarkName;
      this.FittingSide = fittingSide;
    }
  }

  public class CheckBrandingSoftwareCodeNotifier : ICheckBrandingSoftwareCodeNotifier
  {
    #region Events
    public event EventHandler<CheckBrandingSoftwareCodeEventArgs> CheckBrandingSoftwareCodeEvent;
    #endregion Events

    #region Methods
    public void CheckSoftwareBrandingCode(string bookmarkName, Side fittingSide)
    {
      // Without subscribers nothing is raised and the call returns silently, so callers get no
      // signal that no handler ran.
      if (CheckBrandingSoftwareCodeEvent != null)
      {
        CheckBrandingSoftwareCodeEvent(this, new CheckBrandingSoftwareCodeEventArgs(bookmarkName, fittingSide));
      }
    }
    #endregion Methods
  }
}
