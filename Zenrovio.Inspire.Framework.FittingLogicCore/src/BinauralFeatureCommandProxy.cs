/*
 * Runs one feature command on a left and a right proxy as a single command, one side after the
 * other when binaural is requested. BeginFeature queues one FeatureCommandProxyWrapper per
 * requested side and starts the first one. When that side's proxy raises FeatureCommandCompleted,
 * EndCurrentCommand stores its result in _CompletedProxyWrappers by side, and the next queued side
 * is started. Once the queue is empty, or a failure has stopped the run, this proxy raises its own
 * FeatureCommandCompleted. The caller then calls EndFeature, which merges the per-side results and
 * resets both collections. Progress from the running side is passed on as this proxy's
 * ProgressEvent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
  public class BinauralFeatureCommandProxy : IFeatureCommandProxy
  {
    /// <summary>
    /// Set through CancelPendingCommandsOnFailed and kept across runs, so it applies to every later
    /// BeginFeature until it is changed.
    /// </summary>
    private bool _CancelPendingCommandsOnFailed;
    /// <summary>
    /// Set when a side ends with a status other than Complete while _CancelPendingCommandsOnFailed
    /// is on, so the run is completed without starting the remaining queued sides. It is reset at
    /// each BeginFeature.
    /// </summary>
    private bool _CancelPendingCommands;
    private readonly IFeatureCommandProxy _LeftProxy;
    private readonly IFeatureCommandProxy _RightProxy;
    /// <summary>
    /// The side now running. It is not cleared when a run ends, so after completion it still names
    /// the last side started.
    /// </summary>
    private FeatureCommandProxyWrapper _CurrentProxyWrapper;
    /// <summary>
    /// Sides still to start, in execution order; emptied by CancelFeature and EndFeature.
    /// </summary>
    private Queue<FeatureCommandProxyWrapper> _PendingProxyWrappers = new Queue<FeatureCommandProxyWrapper>();

    /// <summary>
    /// Finished sides keyed by side; running the same side again before EndFeature replaces the
    /// earlier entry.
    /// </summary>
    private Dictionary<Side, FeatureCommandProxyWrapper> _CompletedProxyWrappers =
      new Dictionary<Side, FeatureCommandProxyWrapper>();

    private object _FeatureParameter;

    public BinauralFeatureCommandProxy(IFeatureCommandProxy left, IFeatureCommandProxy right)
    {
      _LeftProxy = left;
      _RightProxy = right;
      IsBinauralStartedWithRightSide = true; //default to right side.
    }

    /// <summary>
    /// If binaural is selected, determines whether the right side is executed first.
    /// </summary>
    internal bool IsBinauralStartedWithRightSide
    {
      get; set;
    }

    private IFeatureCommandProxy GetProxy(Side side)
    {
      return side == Side.Left ? _LeftProxy : _RightProxy;
    }

    #region IFeatureCommandProxy Members

    public object FeatureParameter
    {
      get
      {
        return _FeatureParameter;
      }
      set
      {
        // The value is stored here and pushed to each inner proxy that is not null, so both sides
        // get the same parameter.
        _FeatureParameter = value;
        if (_RightProxy != null)
          _RightProxy.FeatureParameter = value;
        if (_LeftProxy != null)
          _LeftProxy.FeatureParameter = value;
      }
    }

    /// <summary>
    /// Ready only when both inner proxies report ready for the same read state, even if only one
    /// side will run.
    /// </summary>
    public bool IsFeatureCommandReady(ReadCompleteState readCompleteState)
    {
      return _LeftProxy.IsFeatureCommandReady(readCompleteState) && _RightProxy.IsFeatureCommandReady(readCompleteState);
    }

    /// <summary>
    /// Routes by the instrument's own side; an instrument whose side is neither Left nor Right gets
    /// an ArgumentException.
    /// </summary>
    public bool IsInstrumentValidForFeature(FittingInstrument fi)
    {
      if (fi.Side == Side.Right)
        return _RightProxy.IsInstrumentValidForFeature(fi);
      else if (fi.Side == Side.Left)
        return _LeftProxy.IsInstrumentValidForFeature(fi);
      else
        throw new ArgumentException("Side must be left or right");
    }

    public IBinauralFeatureCommandServices BeginFeature(GenericPair<FittingInstrument> fittingInstruments, Side side)
    {
      // Clears a stop left by an earlier failed run, so this run starts fresh.
      _CancelPendingCommands = false;
      switch (side)
      {
        case Side.Binaural:
          // Example: with IsBinauralStartedWithRightSide true the queue becomes Right then Left;
          // with false it becomes Left then Right.
          Side firstSide = IsBinauralStartedWithRightSide ? Side.Right : Side.Left;
          _PendingProxyWrappers.Enqueue(new FeatureCommandProxyWrapper(GetProxy(firstSide), fittingInstruments.GetValue(firstSide), firstSide));
          Side secondSide = IsBinauralStartedWithRightSide ? Side.Left : Side.Right;
          _PendingProxyWrappers.Enqueue(new FeatureCommandProxyWrapper(GetProxy(secondSide), fittingInstruments.GetValue(secondSide), secondSide));
          break;
        case Side.Left:
          _PendingProxyWrappers.Enqueue(new FeatureCommandProxyWrapper(_LeftProxy, fittingInstruments.GetValue(Side.Left), Side.Left));
          break;
        case Side.Right:
          _PendingProxyWrappers.Enqueue(new FeatureCommandProxyWrapper(_RightProxy, fittingInstruments.GetValue(Side.Right), Side.Right));
          break;
        default:
          // For any other side nothing is queued, so BeginNextPendingCommand raises
          // FeatureCommandCompleted at once with no side results.
          break;
      }

      // Completion can be raised before BeginFeature returns, when nothing was queued or every
      // queued side fails to begin, so callers must subscribe first.
      BeginNextPendingCommand();
      // Each side's services object stays inside its wrapper. Callers get null, and that is what
      // they later pass back to EndFeature and CancelFeature, which do not use it.
      return null;
    }

    /// <summary>
    /// Call after FeatureCommandCompleted; a side that has not finished is simply missing from the
    /// merged result.
    /// </summary>
    public FeatureCommandCompletionResults EndFeature(IBinauralFeatureCommandServices featureCommandServices)
    {
      FeatureCommandCompletionInfo compInfo = new FeatureCommandCompletionInfo();
      FeatureCommandCompletionInfo rightProxyCmpInfo = _CompletedProxyWrappers.ContainsKey(Side.Right)
                                                         ? _CompletedProxyWrappers[Side.Right].completionInfo
                                                         : null;
      FeatureCommandCompletionInfo leftInfo = _CompletedProxyWrappers.ContainsKey(Side.Left)
                                                ? _CompletedProxyWrappers[Side.Left].completionInfo
                                                : null;

      // Both sides ran: a shared status is copied with an empty description, otherwise the status
      // is VariesBetweenSides. Example: Right Complete and Left Failed give VariesBetweenSides.
      if (rightProxyCmpInfo != null && leftInfo != null)
      {
        if (rightProxyCmpInfo.CompletedStatus == leftInfo.CompletedStatus)
        {
          compInfo.CompletedStatus = rightProxyCmpInfo.CompletedStatus;
        }
        else
        {
          compInfo.CompletedStatus = FeatureCommandCompletedStatus.VariesBetweenSides;
        }
      }
      else if (rightProxyCmpInfo != null)
      {
        // Only one side ran, so that side's own info object becomes the combined info.
        compInfo = rightProxyCmpInfo;
      }
      else if (leftInfo != null)
      {
        compInfo = leftInfo;
      }

      // If no side finished, the combined info keeps status None and both side infos are null.
      FeatureCommandCompletionResults results = new FeatureCommandCompletionResults(new FeatureCommandCompletedEventArgs(compInfo, leftInfo, rightProxyCmpInfo));
      foreach (FeatureCommandProxyWrapper wrapper in _CompletedProxyWrappers.Values)
      {
        // The result gets every exception collected for a side, including those caught while
        // beginning, ending or cancelling it.
        foreach (Exception ex in wrapper.exceptions)
        {
          results.AddException(ex);
        }
      }

      // Resetting both collections readies the proxy for the next BeginFeature.
      _CompletedProxyWrappers.Clear();
      _PendingProxyWrappers.Clear();
      return results;
    }

    public FeatureCommandCompletionResults GetFailedCompletionResults(Side side)
    {
      return new FeatureCommandCompletionResults(
        new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Failed, GetUnexpectedErrorMessage()),
        side);
    }

    public void CancelFeature(IBinauralFeatureCommandServices featureCommandServices)
    {
      // Clearing the queue first means no further side starts. The running side's handlers stay
      // attached, so its completion still ends the run through EndCurrentCommand and the empty
      // queue.
      _PendingProxyWrappers.Clear();
      if (_CurrentProxyWrapper != null)
      {
        try
        {
          _CurrentProxyWrapper.CancelFeature();
        }
        catch (Exception e)
        {
          // A failure to cancel is kept for EndFeature rather than thrown to the caller.
          _CurrentProxyWrapper.exceptions.Add(e);
        }
      }
    }

    public string GetUnexpectedErrorMessage()
    {
      // Uses the running or last-run side's proxy; before any run it falls back to the right
      // proxy, then the left.
      IFeatureCommandProxy proxy = _CurrentProxyWrapper == null ?
        _RightProxy ?? _LeftProxy : _CurrentProxyWrapper.proxy;
      return proxy.GetUnexpectedErrorMessage();
    }

    public event EventHandler<FeatureCommandProgressArgs> ProgressEvent;

    private void FireFeatureCommandProgress(FeatureCommandProgressArgs args)
    {
      if (ProgressEvent != null)
        ProgressEvent(this, args);
    }

    #endregion IFeatureCommandProxy Members

    #region private class FeatureCommandProxyWrapper

    /// <summary>
    /// Pairs one inner proxy with its instrument and side. It holds the services object that proxy
    /// returned from BeginFeature, so the same object reaches its EndFeature and CancelFeature. It
    /// also keeps the result and exceptions collected for that side.
    /// </summary>
    private class FeatureCommandProxyWrapper
    {
      public readonly IFeatureCommandProxy proxy;
      public readonly Side side;
      public FeatureCommandCompletionInfo completionInfo;
      private readonly FittingInstrument fi;
      private IBinauralFeatureCommandServices featureCommandServices;
      public List<Exception> exceptions = new List<Exception>();

      public FeatureCommandProxyWrapper(IFeatureCommandProxy proxy, FittingInstrument fi, Side side)
      {
        this.proxy = proxy;
        this.fi = fi;
        this.side = side;
      }

      public void BeginFeature()
      {
        // The pair carries only this side's instrument, with the other slot null, so the inner
        // proxy works on this side alone.
        GenericPair<FittingInstrument> pair = new GenericPair<FittingInstrument>(null, null);
        pair.SetValue(side, fi);
        featureCommandServices = proxy.BeginFeature(pair, side);
      }

      public FeatureCommandCompletionResults EndFeature()
      {
        return proxy.EndFeature(featureCommandServices);
      }

      public void CancelFeature()
      {
        proxy.CancelFeature(featureCommandServices);
      }
    }

    #endregion private class FeatureCommandProxyWrapper

    #region Pending Commands

    /// <summary>
    /// When on, a side ending with any status other than Complete stops the remaining queued sides.
    /// </summary>
    public void CancelPendingCommandsOnFailed(bool flag)
    {
      _CancelPendingCommandsOnFailed = flag;
    }

    public bool IsCancelPendingCommandsOnFailed()
    {
      return _CancelPendingCommandsOnFailed;
    }

    /// <summary>
    /// Each call starts at most one side, and later sides are started from the completion handler,
    /// so sides never overlap.
    /// </summary>
    private void BeginNextPendingCommand()
    {
      if (_PendingProxyWrappers.Count > 0)
      {
        _CurrentProxyWrapper = _PendingProxyWrappers.Dequeue();
        // Handlers are attached before BeginFeature so that a completion raised inside it is still
        // seen.
        _CurrentProxyWrapper.proxy.ProgressEvent += currentCommand_ProgressEvent;
        _CurrentProxyWrapper.proxy.FeatureCommandCompleted += currentCommand_FeatureCommandCompleted;
        try
        {
          _CurrentProxyWrapper.BeginFeature();
        }
        catch (Exception ex)
        {
          // A side that fails to begin is recorded as Failed and finished without calling its
          // EndFeature; EndCurrentCommand also detaches its handlers.
          _CurrentProxyWrapper.completionInfo = new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Failed);
          _CurrentProxyWrapper.exceptions.Add(ex);
          EndCurrentCommand(false);
          // EndCurrentCommand has already set the stop flag if stopping on failure is on;
          // otherwise the next side is tried by recursion.
          if (_CancelPendingCommands)
          {
            FireFeatureCommandCompleted();
          }
          else
          {
            BeginNextPendingCommand();
          }
        }
      }
      else
      {
        FireFeatureCommandCompleted();
      }
    }

    /// <summary>
    /// Finishes the current side; endFeature false skips the inner EndFeature for a side whose
    /// BeginFeature threw.
    /// </summary>
    private void EndCurrentCommand(bool endFeature)
    {
      // Detaching first keeps further events from this inner proxy from re-entering while the side
      // is ending or after it has ended.
      _CurrentProxyWrapper.proxy.FeatureCommandCompleted -= currentCommand_FeatureCommandCompleted;
      _CurrentProxyWrapper.proxy.ProgressEvent -= currentCommand_ProgressEvent;
      if (endFeature)
      {
        try
        {
          FeatureCommandCompletionResults results = _CurrentProxyWrapper.EndFeature();
          FeatureCommandCompletedEventArgs args = results.CompletedEventArgs;
          foreach (Exception ex in results.GetExceptions())
          {
            _CurrentProxyWrapper.exceptions.Add(ex);
          }

          // The side's result is the combined info of the inner proxy's event args; an EndFeature
          // that throws marks the side Failed instead.
          _CurrentProxyWrapper.completionInfo = args.FeatureCommandCompletedInfo;
        }
        catch (Exception ex)
        {
          _CurrentProxyWrapper.completionInfo = new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Failed);
          _CurrentProxyWrapper.exceptions.Add(ex);
        }
      }
      // Example: with stopping on failure on, a side ending Failed or VariesBetweenSides sets the
      // stop flag; Complete never does.
      if (_CancelPendingCommandsOnFailed && _CurrentProxyWrapper.completionInfo.CompletedStatus !=
          FeatureCommandCompletedStatus.Complete)
      {
        _CancelPendingCommands = true;
      }
      // Reports the finished side's completion description as a progress message.
      FireFeatureCommandProgress(new FeatureCommandProgressArgs(_CurrentProxyWrapper.completionInfo.Description));
      _CompletedProxyWrappers[_CurrentProxyWrapper.side] = _CurrentProxyWrapper;
    }

    private void currentCommand_ProgressEvent(object sender, FeatureCommandProgressArgs e)
    {
      FireFeatureCommandProgress(e);
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    private void currentCommand_FeatureCommandCompleted(object sender, TimedOutEventArgs e)
    {
      // Ends the side that raised the event; the sender and the timed-out flag are not consulted.
      EndCurrentCommand(true);
      // A stop set by this side's result completes the run; any remaining queued sides stay queued
      // until EndFeature clears them.
      if (_CancelPendingCommands)
      {
        FireFeatureCommandCompleted();
        return;
      }
      BeginNextPendingCommand();
    }

    #endregion Pending Commands

    #region IDisposable Members

    public event EventHandler<TimedOutEventArgs> FeatureCommandCompleted;

    /// <summary>
    /// Always reports timedOut false, so an inner proxy's timed-out flag is not passed on.
    /// </summary>
    private void FireFeatureCommandCompleted()
    {
      if (FeatureCommandCompleted != null)
        FeatureCommandCompleted(this, new TimedOutEventArgs(false));
    }

    public void Dispose()
    {
      // Disposes both inner proxies; both must be set here.
      _LeftProxy.Dispose();
      _RightProxy.Dispose();
    }

    #endregion IDisposable Members
  }
}
