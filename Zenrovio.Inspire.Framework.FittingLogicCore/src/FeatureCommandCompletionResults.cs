/*
 * Bundles completion event args with the exceptions collected while a feature command ran, so a
 * proxy's EndFeature can return both together. The info-based constructors build the args, either
 * shared by both sides or for one named side.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
  public class FeatureCommandCompletionResults
  {
    FeatureCommandCompletedEventArgs _completedEventArgs;
    private readonly List<Exception> _Exceptions = new List<Exception>();

    internal FeatureCommandCompletionResults()
    {
    }

    /// <summary>
    /// A null array and null entries are skipped, so only real exceptions are stored.
    /// </summary>
    public FeatureCommandCompletionResults(FeatureCommandCompletedEventArgs args, params Exception[] exceptions)
    {
      _completedEventArgs = args;
      if (exceptions != null)
      {
        foreach (Exception ex in exceptions)
        {
          if (ex != null)
          {
            AddException(ex);
          }
        }
      }
    }

    public FeatureCommandCompletionResults(FeatureCommandCompletionInfo info, params Exception[] exceptions)
      : this(new FeatureCommandCompletedEventArgs(info), exceptions)
    {
    }

    public FeatureCommandCompletionResults(FeatureCommandCompletionInfo info, Side side, params Exception[] exceptions)
      : this(new FeatureCommandCompletedEventArgs(info, side), exceptions)
    {
    }

    internal void AddException(Exception ex)
    {
      _Exceptions.Add(ex);
    }

    public IEnumerable<Exception> GetExceptions()
    {
      // Returns the internal list itself, not a copy.
      return _Exceptions;
    }

    public FeatureCommandCompletedEventArgs CompletedEventArgs
    {
      get
      {
        return _completedEventArgs;
      }
      set
      {
        _completedEventArgs = value;
      }
    }
  }
}
