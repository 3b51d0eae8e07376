/*
 * Raises CheckForAutoPathEvent synchronously from CheckForAutoPath, building one new
 * CheckForAutoPathEventArgs per call from the three arguments as given; if no handler is attached
 * the call does nothing.
 */
using Zenrovio.Hia.Audiology;
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
  public class CheckForAutoPathNotifier : ICheckForAutoPathNotifier
  {
    #region Events
    public event EventHandler<CheckForAutoPathEventArgs> CheckForAutoPathEvent;
    #endregion Events

    #region Methods

    public void CheckForAutoPath(string bookmarkName, Side fittingSide, NavigateViewType viewType)
    {
      if (CheckForAutoPathEvent != null)
      {
        CheckForAutoPathEvent(this, new CheckForAutoPathEventArgs(bookmarkName, fittingSide, viewType));
      }
    }

    #endregion Methods
  }
}
