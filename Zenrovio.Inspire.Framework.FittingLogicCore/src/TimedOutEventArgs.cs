/*
 * Completion event payload whose flag tells whether the command timed out.
 */
using System;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
  public class TimedOutEventArgs : EventArgs
  {
    public readonly bool timedOut;

    public TimedOutEventArgs(bool timedOut)
    {
      this.timedOut = timedOut;
    }
  }
}
