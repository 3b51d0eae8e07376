/*
 * FeatureCommandCompletionInfo is a status-and-description value compared by content.
 * FeatureCommandCompletedEventArgs carries one combined info plus one info per side. Each args
 * constructor fills these slots in its own way: one shared instance, only the named side, or a
 * combined value derived from two side infos. The setters are internal, so only this assembly
 * changes an info after construction.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
  public class FeatureCommandCompletionInfo
  {
    private FeatureCommandCompletedStatus _CompletedStatus = FeatureCommandCompletedStatus.None;
    private string _Description = string.Empty;

    /// <summary>
    /// Same values as the field initializers: status None and an empty description.
    /// </summary>
    internal FeatureCommandCompletionInfo()
    {
      CompletedStatus = FeatureCommandCompletedStatus.None;
      Description = string.Empty;
    }

    /// <summary>
    /// Description keeps its initial empty string.
    /// </summary>
    public FeatureCommandCompletionInfo(FeatureCommandCompletedStatus completedStatus)
    {
      CompletedStatus = completedStatus;
    }

    public FeatureCommandCompletionInfo(FeatureCommandCompletedStatus completedStatus, string description)
      : this(completedStatus)
    {
      Description = description;
    }

    /// <summary>
    /// Two infos are equal when status and description match, so separate instances from different
    /// sides can compare equal.
    /// </summary>
    public override bool Equals(object obj)
    {
      FeatureCommandCompletionInfo info = obj as FeatureCommandCompletionInfo;
      if (info == null)
        return false;
      return (CompletedStatus == info.CompletedStatus && Description == info.Description);
    }

    /// <summary>
    /// Status hash bits fill the upper half and description hash bits the lower half.
    /// </summary>
    public override int GetHashCode()
    {
      return (CompletedStatus.GetHashCode() & 0x7FFF0000) | (Description.GetHashCode() & 0xFFFF);
    }

    #region Properties

    public FeatureCommandCompletedStatus CompletedStatus
    {
      get
      {
        return _CompletedStatus;
      }
      internal set
      {
        _CompletedStatus = value;
      }
    }

    public string Description
    {
      get
      {
        return _Description;
      }
      internal set
      {
        _Description = value;
      }
    }

    #endregion Properties
  }

  public class FeatureCommandCompletedEventArgs : EventArgs
  {
    private FeatureCommandCompletionInfo _FeatureCommandCompletedInfo;
    private FeatureCommandCompletionInfo _LeftCompletedInfo;
    private FeatureCommandCompletionInfo _RightCompletedInfo;

    public FeatureCommandCompletedEventArgs(FeatureCommandCompletedStatus status, string description)
      : this(new FeatureCommandCompletionInfo(status, description))
    { }

    public FeatureCommandCompletedEventArgs(FeatureCommandCompletedStatus leftStatus, string leftDescription,
                                            FeatureCommandCompletedStatus rightStatus, string rightDescription)
      : this(new FeatureCommandCompletionInfo(leftStatus, leftDescription),
             new FeatureCommandCompletionInfo(rightStatus, rightDescription))
    { }

    /// <summary>
    /// The same instance is stored as the combined, left and right info.
    /// </summary>
    internal FeatureCommandCompletedEventArgs(FeatureCommandCompletionInfo completedInfo)
    {
      _FeatureCommandCompletedInfo = completedInfo;
      _LeftCompletedInfo = completedInfo;
      _RightCompletedInfo = completedInfo;
    }

    /// <summary>
    /// Only the named side's slot is filled and the other stays null; Binaural fills both, and any
    /// other side leaves both null.
    /// </summary>
    internal FeatureCommandCompletedEventArgs(FeatureCommandCompletionInfo completedInfo, Side side)
    {
      _FeatureCommandCompletedInfo = completedInfo;
      switch (side)
      {
        case Side.Left:
          _LeftCompletedInfo = completedInfo;
          break;
        case Side.Right:
          _RightCompletedInfo = completedInfo;
          break;
        case Side.Binaural:
          _LeftCompletedInfo = completedInfo;
          _RightCompletedInfo = completedInfo;
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// leftCompletedInfo must not be null, as Equals is called on it. Example: left and right both
    /// Complete with empty descriptions give the right instance as combined. Complete against
    /// Failed gives a new info with VariesBetweenSides and an empty description.
    /// </summary>
    internal FeatureCommandCompletedEventArgs(FeatureCommandCompletionInfo leftCompletedInfo,
                                              FeatureCommandCompletionInfo rightCompletedInfo)
    {
      if (leftCompletedInfo.Equals(rightCompletedInfo))
      {
        _FeatureCommandCompletedInfo = rightCompletedInfo;
      }
      else
      {
        _FeatureCommandCompletedInfo = new FeatureCommandCompletionInfo();
        _FeatureCommandCompletedInfo.CompletedStatus = FeatureCommandCompletedStatus.VariesBetweenSides;
      }
      _LeftCompletedInfo = leftCompletedInfo;
      _RightCompletedInfo = rightCompletedInfo;
    }

    /// <summary>
    /// Takes all three as given, without comparing them; BinauralFeatureCommandProxy.EndFeature
    /// passes its merged info, with null for any side that did not run.
    /// </summary>
    internal FeatureCommandCompletedEventArgs(FeatureCommandCompletionInfo completedInfo,
                                              FeatureCommandCompletionInfo leftCompletedInfo,
                                              FeatureCommandCompletionInfo rightCompletedInfo)
    {
      _FeatureCommandCompletedInfo = completedInfo;
      _LeftCompletedInfo = leftCompletedInfo;
      _RightCompletedInfo = rightCompletedInfo;
    }

    /// <summary>
    /// Reads through the combined info, so that info must be set.
    /// </summary>
    public FeatureCommandCompletedStatus FeatureCommandCompletedStatus
    {
      get
      {
        return FeatureCommandCompletedInfo.CompletedStatus;
      }
    }

    public FeatureCommandCompletionInfo FeatureCommandCompletedInfo
    {
      get
      {
        return _FeatureCommandCompletedInfo;
      }
    }

    public FeatureCommandCompletionInfo LeftCompletedInfo
    {
      get
      {
        return _LeftCompletedInfo;
      }
      internal set
      {
        _LeftCompletedInfo = value;
      }
    }

    public FeatureCommandCompletionInfo RightCompletedInfo
    {
      get
      {
        return _RightCompletedInfo;
      }
      internal set
      {
        _RightCompletedInfo = value;
      }
    }

    /// <summary>
    /// Any side other than Right, including Binaural and None, returns the left info.
    /// </summary>
    public FeatureCommandCompletionInfo GetCompletedInfo(Side side)
    {
      return side == Side.Right ? RightCompletedInfo : LeftCompletedInfo;
    }
  }
}
