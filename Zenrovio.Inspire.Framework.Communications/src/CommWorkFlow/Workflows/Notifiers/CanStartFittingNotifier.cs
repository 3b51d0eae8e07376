/*
 * Turns a CanStartFitting call into a CanStartFittingEvent, packing its four arguments into one
 * new CanStartFittingEventArgs; handlers run synchronously on the caller's thread before the
 * method returns.
 */
#region Using Directives
using System;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Hia.Audiology;
#endregion Using Directives

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
  public class CanStartFittingNotifier : ICanStartFittingNotifier
  {
    #region Events
    public event EventHandler<CanStartFittingEventArgs> CanStartFittingEvent;
    #endregion Events

    #region Methods

    public void CanStartFitting(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids, FittingType type)
    {
      // With no subscribers the call does nothing: no event args are created and nothing tells the
      // caller that no handler ran.
      if (CanStartFittingEvent != null)
      {
        CanStartFittingEvent(this, new CanStartFittingEventArgs(bookmarkName, fittingSide, startFittingAids, type));
      }
    }

    #endregion Methods
  }
}
