/*
 * Progress payload for feature commands, carrying an optional description, completion percentage
 * and side; a null percentage or side means it was not given. Each public constructor fixes which
 * of these are set, and all of them delegate to the internal constructor that takes all three.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
  public class FeatureCommandProgressArgs : EventArgs
  {
    private double? _PercentComplete;
    private string _ProgressDescription;
    private Side? _Side;

    public FeatureCommandProgressArgs(string progressDescription)
      : this(progressDescription, null, null)
    { }

    public FeatureCommandProgressArgs(string progressDescription, double? percentComplete)
      : this(progressDescription, percentComplete, null)
    { }

    public FeatureCommandProgressArgs(string progressDescription, Side side)
      : this(progressDescription, null, side)
    { }

    /// <summary>
    /// The description becomes an empty string, not null, when only a percentage and side are
    /// reported.
    /// </summary>
    public FeatureCommandProgressArgs(double? percentComplete, Side side)
      : this(String.Empty, percentComplete, side)
    { }

    internal FeatureCommandProgressArgs(string progressDescription, double? percentComplete, Side? currentSide)
    {
      _ProgressDescription = progressDescription;
      _PercentComplete = percentComplete;
      _Side = currentSide;
    }

    #region Properties

    public double? PercentComplete
    {
      get
      {
        return _PercentComplete;
      }
    }

    public string ProgressDescription
    {
      get
      {
        return _ProgressDescription;
      }
    }

    public Side? Side
    {
      get
      {
        return _Side;
      }
    }

    #endregion Properties
  }
}
