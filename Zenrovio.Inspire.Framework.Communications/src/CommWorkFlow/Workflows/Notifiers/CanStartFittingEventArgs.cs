/*
 * Carries the data of one can-start-fitting notification; each value is set once in the
 * constructor and is read-only afterwards because every setter is private.
 */
using Zenrovio.Hia.Audiology;
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
  public class CanStartFittingEventArgs : EventArgs
  {
    public string BookmarkName { get; private set; }

    public Side FittingSide { get; private set; }

    public GenericPair<IStartFittingAid> StartFittingAids { get; private set; }

    public FittingType FittingType { get; private set; }

    /// <summary>
    /// Stores each argument exactly as given, with no null or range checks, so a null
    /// startFittingAids reaches handlers unchanged.
    /// </summary>
    public CanStartFittingEventArgs(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids, FittingType type)
    {
      this.BookmarkName = bookmarkName;
      this.FittingSide = fittingSide;
      this.StartFittingAids = startFittingAids;
      this.FittingType = type;
    }
  }
}
