using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC.Controllers;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Framework;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Cloud;

namespace Zenrovio.Inspire.Framework.MVC
{
  /// <summary>
  /// Holds information about the current fitting. Both current settings and
  /// the condition in which the fitting started with.
  /// This data structure serves as the central oversight to the state and life-cycle of a fitting
  /// Other than internal usages, all other clients must use IFittingModel, whose implementation is ReadonlyFittingProxy
  /// NOTE: THIS SHOULD ONLY BE USED IN CONJUNCTION WITH THE MODEL VIEW CONTROLLER CONSTRUCT
  /// </summary>
  public sealed partial class FittingModel : IDisposable, Zenrovio.Inspire.Framework.MVC.Controllers.IFittingModel
  {
    #region Members
    internal bool Initialized;
    private BinauralFittingCondition _NextFittingCondition;
    private FittingModel()
    {
      MonitorTargetPreferences();
      ConfigureSubjectiveSpaceSoundPlaybackLevel();
    }
    #endregion
    /// <summary>
    /// Used by the MVC construct to create a proposed next session
    /// </summary>
    internal BinauralFittingCondition NextFittingCondition
    {
      get { return _NextFittingCondition; }
    }
    #region Context Management
    public FittingInstrumentSource GetContextInitializeCondition(Zenrovio.Hia.Audiology.Side side)
    {
      if (side != Zenrovio.Hia.Audiology.Side.Left && side != Zenrovio.Hia.Audiology.Side.Right)
      {
        throw new Exception ("GetContextInitializeCondition -- Invalid Side");
      }
      switch(side)
      {
        case Zenrovio.Hia.Audiology.Side.Right:
          if(null != RightContext && RightContext.IsValidContext)
            return RightContext.ContextInitializeCondition;
          break;
        case Zenrovio.Hia.Audiology.Side.Left:
          if(null != LeftContext && LeftContext.IsValidContext)
            return LeftContext.ContextInitializeCondition;
          break;
      }
      return FittingInstrumentSource.NotConnected;
    }
    /// <summary>
    /// Either side being FittingInstrumentSource.Live makes this property return true
    /// </summary>
    public bool IsThereALiveFitting
    {
      get
      {
        return (GetContextInitializeCondition(Zenrovio.Hia.Audiology.Side.Right) == FittingInstrumentSource.Live ||
                GetContextInitializeCondition(Zenrovio.Hia.Audiology.Side.Left) == FittingInstrumentSource.Live);
      }
    }
    public bool IsT2RemoteProgrammingEnabled
    {
      get
      {
        return IsSupportT2RemoteProgramming(LeftFittingInstrument) ||
          IsSupportT2RemoteProgramming(RightFittingInstrument);
      }
    }
    /// <summary>
    /// True only when the instrument defines DTMF remote programming and its enable adjustment is
    /// at position 1.
    /// </summary>
    bool IsSupportT2RemoteProgramming(FittingInstrument fittingInstrument)
    {
      if (fittingInstrument != null)
      {
        var host = fittingInstrument.Instrument;
        if (host != null && host.Definition.SupportsAudiologyFeature(AudiologyFeature.DTMFRemoteProgramming))
        {
          var dtmfEnableAdj = host.Adjustments["DTMFRemoteProgrammingEnable"];
          if (dtmfEnableAdj != null && dtmfEnableAdj.Position == 1)
            return true;
        }
      }
      return false;
    }
    public RemoteControlType? RemoteControlType { get; set; }
    /// <summary>
    /// These are general comments to be attached to the fitting object, any context can have its own set of comments...this is
    /// at a higher level than a SideContext
    /// </summary>
    public string FittingComments { get; set; }
    #endregion Context Management

    #region SideContexts helpers
    public bool GetIsMemoryIndexValidForBothSides(int memoryIndex)
    {
      return (LeftContext.IsValidContext && RightContext.IsValidContext &&
              LeftContext.ContainsMemoryIndex(memoryIndex) && RightContext.ContainsMemoryIndex(memoryIndex));
    }
    /// <summary>
    /// Used by the DataViewModel and FittingView, this is part of a temporary work-around and should go
    /// away in the next development cycle.
    /// </summary>
    /// <returns></returns>
    public GenericPair<Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument> GetGenericInstrumentPair()
    {
      var result = new GenericPair<IAudiologyInstrument>(LeftContext.Instrument, RightContext.Instrument);
      //The DataView expects left and right to switch with the currentside
      return result.ViewFrom(CurrentSide);
    }
    /// <summary>
    /// Used by the DataViewModel and FittingView, this is part of a temporary work-around and should go
    /// away in the next development cycle.
    /// </summary>
    /// <returns></returns>
    public FittingInstrument GetFittingInstrument(Zenrovio.Hia.Audiology.Side side)
    {
      if (!side.IsSingleSide())
        throw new Exception("GetFittingInstrument -- Invalid Side");

      return side == Zenrovio.Hia.Audiology.Side.Left ? LeftFittingInstrument : RightFittingInstrument;
    }
    public Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument GetHostInstrument(Zenrovio.Hia.Audiology.Side side)
    {
      if (!side.IsSingleSide())
        throw new Exception("GetHostInstrument -- Invalid Side");

      switch (side)
      {
        case Zenrovio.Hia.Audiology.Side.Right:
          if (RightContext != null && RightContext.IsValidContext)
            return RightContext.Instrument;
          break;
        case Zenrovio.Hia.Audiology.Side.Left:
          if (LeftContext != null && LeftContext.IsValidContext)
            return LeftContext.Instrument;
          break;
      }
      return null;
    }
    /// <summary>
    /// Max Product Band width in the current fitting. Implemented to help assist best fit band displY
    /// </summary>
    /// <returns></returns>
    public int GetMaxProductBandwidth()
    {
      // Starts at 1, so with no valid instruments the width is 1, not 0.
      int maxWidth = 1;
      foreach (var instrument in GetValidInstruments())
      {
        int tempWidth = instrument.Model.FrequencySetProvider.ProductBandwidth;
        if (tempWidth > maxWidth)
          maxWidth = tempWidth;
      }
      return maxWidth;
    }

    /// <summary>
    /// Used by the DataViewModel and FittingView, this is part of a temporary work-around and should go
    /// away in the next development cycle.
    /// </summary>
    /// <returns></returns>
    public FittingInstrument LeftFittingInstrument
    {
      get { return LeftContext != null ? LeftContext.FittingInstrument : null; }
    }
    /// <summary>
    /// Used by the DataViewModel and FittingView, this is part of a temporary work-around and should go
    /// away in the next development cycle.
    /// </summary>
    /// <returns></returns>
    public FittingInstrument RightFittingInstrument
    {
      get { return RightContext != null ? RightContext.FittingInstrument : null; }
    }
    /// <summary>
    /// Used by the DataViewModel and FittingView, this is part of a temporary work-around and should go
    /// away in the next development cycle.
    /// </summary>
    /// <returns></returns>
    public Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument LeftSwapFitSessionInstrument
    {
      get;
      private set;
    }
    public Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument RightSwapFitSessionInstrument
    {
      get;
      private set;
    }

    #endregion SideContexts helpers
    #region XXX REWORK
    public FittingViewType ReturnFittingViewType { get; set; }
    #endregion

    #region Communications Managers
    /// <summary>
    /// The sender carries the Side, boxed. An event transaction is opened only for a live (Fitting)
    /// instrument and is held until the matching After event disposes it. This groups the changes
    /// made while a read is applied.
    /// </summary>
    void CommunicationsMgr_BeforeApplyReadTransaction(object sender, EventArgs e)
    {
      if (sender == null)
        return;

      var side = (Zenrovio.Hia.Audiology.Side) sender;
      var fittingInstrument = FittingDataManager.GetInstrument(side);

      if (fittingInstrument.Source != FittingLogicCore.FittingInstrumentSource.Live)
        return;

      _PendingEventTransactionsFromApplyReadTransaction.SetValue(side, fittingInstrument.CreateEventTransaction());
    }
    /// <summary>
    /// The pending transaction is disposed and cleared, so an After event without a matching Before
    /// event does nothing.
    /// </summary>
    void CommunicationsMgr_AfterApplyReadTransaction(object sender, EventArgs e)
    {
      if (sender == null)
        return;

      var side = (Zenrovio.Hia.Audiology.Side) sender;
      var eventTransaction = _PendingEventTransactionsFromApplyReadTransaction.GetValue(side);

      if (eventTransaction != null)
      {
        eventTransaction.Dispose();
        _PendingEventTransactionsFromApplyReadTransaction.SetValue(side, null);
      }
    }
    private GenericPair<IDisposable> _PendingEventTransactionsFromApplyReadTransaction = new GenericPair<IDisposable>(null, null);

    #endregion

    #region Property: FittingDataManager
    private Zenrovio.Inspire.Framework.FittingLogicCore.FittingDataManager _FittingDataManager;
    /// <value>The fitting data manager.</value>
    public FittingDataManager FittingDataManager
    {
      get { return _FittingDataManager; }
    }
    #endregion Property: FittingDataManager
    public Zenrovio.Hia.Audiology.Side SetTouchMemoryAndVolumeControlConfigurationPromptFlag(Zenrovio.Hia.Audiology.Side side)
    {
      return _FittingDataManager.SetTouchMemoryAndVolumeControlConfigurationPromptFlag(side);
    }
    /// <summary>
    /// this should be moved to the fitting controller.  Just leaving here for now.
    /// </summary>
    internal event ExperienceLevelChangePromptHandler ExperienceLevelChangePrompt;
    internal delegate bool ExperienceLevelChangePromptHandler(string description);
    /// <summary>
    /// SetLevels, and an Invalid or None side, need no confirmation. Otherwise the user is asked
    /// only when some side would have its experience level changed. The result is false when no
    /// prompt handler is attached.
    /// </summary>
    public bool CheckForExperienceLevelModificationWithUserPrompt(Hia.Audiology.Side side, BestFitMode bestFitMode)
    {
      if (bestFitMode == BestFitMode.SetLevels || side == Hia.Audiology.Side.Undefined || side == Hia.Audiology.Side.None)
        return true;
      var promptMessages = new Dictionary<Hia.Audiology.Side, string>();
      foreach (var sideToProcess in side.GetSingleSideIterator())
      {
        var message = GetExperienceLevelChangeSideMessage(sideToProcess, bestFitMode);
        if (message != null)
        {
          promptMessages[sideToProcess] = message;
        }
      }
      if (promptMessages.Count > 0)
      {
        var sb = new StringBuilder();
        sb.AppendLine(UITranslator.GetString(InspireStringKeys.YouAreAboutToModifyComma));
        // When both sides get the same text, one "both instruments" line is shown instead of two.
        // Right is listed before Left.
        if (promptMessages.Count == 2 && promptMessages[Hia.Audiology.Side.Right].Equals(promptMessages[Hia.Audiology.Side.Left], StringComparison.Ordinal))
        {
          sb.AppendLine();
          sb.Append(UITranslator.GetString(InspireStringKeys.BothInstruments));
          sb.Append(": ");
          sb.AppendLine(promptMessages[Hia.Audiology.Side.Right]);
        }
        else
        {
          if (promptMessages.ContainsKey(Hia.Audiology.Side.Right))
          {
            sb.AppendLine();
            sb.Append(UITranslator.GetString(InspireStringKeys.Right));
            sb.Append(": ");
            sb.AppendLine(promptMessages[Hia.Audiology.Side.Right]);
          }
          if (promptMessages.ContainsKey(Hia.Audiology.Side.Left))
          {
            sb.AppendLine();
            sb.Append(UITranslator.GetString(InspireStringKeys.Left));
            sb.Append(": ");
            sb.AppendLine(promptMessages[Hia.Audiology.Side.Left]);
          }
        }
        var promptResult = ExperienceLevelChangePrompt == null ? false : ExperienceLevelChangePrompt.Invoke(sb.ToString());
        return promptResult;
      }
      return true;
    }

    /// <summary>
    /// Names the experience level that a best fit applies to the side (the side's best fit
    /// preference); null when the side has no instrument or its level is not one the prompt names.
    /// </summary>
    private string GetExperienceLevelChangeSideMessage(Hia.Audiology.Side side, BestFitMode bestFitMode)
    {
      FittingInstrument fittingInstrument = FittingDataManager.GetInstrument(side);
      if (fittingInstrument == null || fittingInstrument.Instrument == null)
        return null;
      BestFitExperienceLevel level = fittingInstrument.BestFitPreferences.ExperienceManagerLevel;
      switch (level)
      {
        case BestFitExperienceLevel.New:
        case BestFitExperienceLevel.Experienced:
        case BestFitExperienceLevel.MoreAggressive:
        case BestFitExperienceLevel.Custom:
          return GetExperienceLevelString(level);
        default:
          return null;
      }
    }

    /// <summary>
    /// Custom maps to the keep-progress text. Any level not listed here throws.
    /// </summary>
    private string GetExperienceLevelString(Hia.Audiology.BestFitExperienceLevel level)
    {
      string message;
      switch (level)
      {
        case BestFitExperienceLevel.New:
          message = UITranslator.GetString(InspireStringKeys.New);
          break;
        case BestFitExperienceLevel.Experienced:
          message = UITranslator.GetString(InspireStringKeys.Experienced);
          break;
        case BestFitExperienceLevel.MoreAggressive:
          message = UITranslator.GetString(InspireStringKeys.MoreAggressive) ;
          break;
        case BestFitExperienceLevel.Custom:
          message = UITranslator.GetString(InspireStringKeys.KeepProgress);
          break;
        default:
          throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Translation of experience level {0} is not supported yet.", level));
      }
      return message;
    }
    #region InstrumentState
    public bool AreInstrumentsReadComplete(Func<ReadCompleteState, bool> isReadCompleteStateReady)
    {
      foreach (var side in new SideHelper(SupportedSide).SingleSideIterator)
      {
        if (!IsInstrumentReadComplete(side, isReadCompleteStateReady))
          return false;
      }
      return true;
    }
    public bool IsInstrumentReadComplete(Zenrovio.Hia.Audiology.Side side, Func<ReadCompleteState, bool> isReadCompleteStateReady)
    {
      //Let us get the FittingDataManager
      FittingDataManager fittingDataManager = FittingDataManager;

      if (fittingDataManager == null)
        return false;

      FittingInstrument fittingInstrument = fittingDataManager.GetInstrument(side);

      if (fittingInstrument.Instrument == null)
        return false;

      // A simulated or cloud instrument counts as read-complete once it exists. Only live
      // instruments are checked with the predicate.
      if (fittingInstrument.Source == FittingInstrumentSource.Live &&
          (isReadCompleteStateReady(fittingInstrument.ReadCompleteState) == false))
      {
        return false;
      }
      return true;
    }
    public bool GetAreAllSidesAFIReady()
    {
      return
        (AreInstrumentsReadComplete(rc =>
                                    rc.CanStartCheckForAFIBug));
    }
    public bool IsSideSimulated(Zenrovio.Hia.Audiology.Side side)
    {
      FittingInstrument fittingInstrument = FittingDataManager.GetInstrument(side);

      if (fittingInstrument.Instrument != null)
        return fittingInstrument.Source != FittingInstrumentSource.Live;
      // Throws instead of guessing when the side has no instrument.
      throw new Exception("Cannot check side simulation for null instrument");
    }
    public bool GetIsMemoryReady(Zenrovio.Hia.Audiology.Side side, int memoryIndex)
    {
      return IsInstrumentReadComplete(side, rc => rc.IsMemoryReady(memoryIndex));
    }
    #endregion InstrumentState
    #region Misc getters/setters...scheduled for review

    public bool ShowingMonauralOnlyScreen { get; set; }
    /// <summary>
    /// Indicates if the fitting screens need to update the RMS values for each band/chanel. 
    /// </summary>
    private bool _ShowRMSValue;
    public bool ShowRMSValue
    {
      get { return _ShowRMSValue; }
      set { _ShowRMSValue = value; OnShowRMSValueChanged(); }
    }
    private Zenrovio.Framework.WeakMulticastDelegate<EventHandler> _ShowRMSValueChanged;
    private void OnShowRMSValueChanged()
    {
      var handler = _ShowRMSValueChanged;
      if (handler != null)
        handler.Invoke(this, EventArgs.Empty);
    }
    [Zenrovio.Framework.WeakEvent("_ShowRMSValueChanged")]
    public event EventHandler ShowRMSValueChanged
    {
      add
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Add(ref _ShowRMSValueChanged, value);
      }
      remove
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Remove(ref _ShowRMSValueChanged, value);
      }
    }
    public Hia.Audiology.PediatricGroup PediatricGroup { get; internal set; }
    /// <summary>
    /// REVIEW: Used by the end-to-end view in the save session function to force the E2E in sync at the last
    /// possible moment.
    /// </summary>
    public void KeepE2EInSync()
    {
      _FittingDataManager.IsKeepingE2EInSync = true;
    }
    #endregion Misc getters/setters...scheduled for review
    #region Initilize/Uninilizie
    /// <summary>
    /// This is an initialization of the fitting to the condition that it was opened in.
    /// </summary>
    /// <param name="monauralFittingCondition">The _next session.</param>
    internal void BindToConnectedInstrument(MonauralFittingCondition monauralFittingCondition)
    {
      NextFittingCondition.BindToFittingCondition (monauralFittingCondition);

      FittingComments = string.Empty;

      // Connecting the opposite ear to a one-sided fitting makes it binaural. A binaural fitting
      // has no CROS transmitter side and shows no transmitter data. Connecting the same ear leaves
      // the side unchanged.
      if (SupportedSide == Hia.Audiology.Side.Left)
      {
        if (monauralFittingCondition.Side == Hia.Audiology.Side.Right)
        {
          _SupportedSide = Hia.Audiology.Side.Binaural;
          _CrosTransmitterSide = Hia.Audiology.Side.Undefined;
          _ShowCrosTransmitterData = false;
        }
        else
        {
          _SupportedSide = Hia.Audiology.Side.Left;
        }
      }

      // This check runs after the Left block has already run. Once SupportedSide is Binaural,
      // neither block matches again.
      if (SupportedSide == Hia.Audiology.Side.Right)
      {
        if (monauralFittingCondition.Side == Hia.Audiology.Side.Left)
        {
          _SupportedSide = Hia.Audiology.Side.Binaural;
          _CrosTransmitterSide = Hia.Audiology.Side.Undefined;
          _ShowCrosTransmitterData = false;
        }
        else
        {
          _SupportedSide = Hia.Audiology.Side.Right;
        }
      }

      switch (monauralFittingCondition.Side)
      {
        case Hia.Audiology.Side.Right:
          RightContext.BindToConnectedInstrument(monauralFittingCondition.Side);
          break;
        case Hia.Audiology.Side.Left:
          LeftContext.BindToConnectedInstrument(monauralFittingCondition.Side);
          break;
      }

      // The view moves to Binaural only when the condition is binaural and the caller has not
      // locked the current side.
      if (NextFittingCondition.IsBinaural && !LockCurrentSideOnInstrumentConnect)
      {
        CurrentSide = Hia.Audiology.Side.Binaural;
      }
    }
    bool _LockCurrentSideOnInstrumentConnect;
    public bool LockCurrentSideOnInstrumentConnect
    {
      set { _LockCurrentSideOnInstrumentConnect = value; }
      get { return _LockCurrentSideOnInstrumentConnect; }
    }
    int _SupressTargetEventCount;
    public bool SupressTargetEvents
    {
      get { return _SupressTargetEventCount > 0; }
    }
    [Zenrovio.Framework.WeakEvent("_CurrentMemoryEnvironmentChanged")]
    public event EventHandler CurrentMemoryEnvironmentChanged
    {
      add
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Add(ref _CurrentMemoryEnvironmentChanged, value);
      }
      remove
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Remove(ref _CurrentMemoryEnvironmentChanged, value);
      }
    }
    public void OnCurrentMemoryEnvironmentChanged()
    {
      var handler = _CurrentMemoryEnvironmentChanged;
      if (handler != null)
        handler.Invoke(this, EventArgs.Empty);
    }
    private Zenrovio.Framework.WeakMulticastDelegate<EventHandler> _CurrentMemoryEnvironmentChanged;
    public bool BinauralCircuitsIncompatible
    {
      get
      {
        return SupportedSide == Zenrovio.Hia.Audiology.Side.Binaural &&
          !Zenrovio.Hia.Audiology.Instrument.BinauralInstrumentBuilder.CanCreateBinauralInstrument(LeftContext.Instrument, RightContext.Instrument);
      }
    }
    public bool BinauralCircuitsFirmwareIncompatible
    {
      get
      {
        return CheckBinauralCircuitsFirmwareCompatible();
      }
    }
    /// <summary>
    /// The firmware counts as incompatible when exactly one side's memory 0 has
    /// NoiseOnlyGainReduction. The result is false unless both contexts are valid.
    /// </summary>
    private bool CheckBinauralCircuitsFirmwareCompatible()
    {
      bool result = false;
      // Read the value of NoiseOnlyGainReduction to determin the firmware versions are not compatible.
      if (LeftContext.IsValidContext && RightContext.IsValidContext)
      {
        // In the following conditions, show warning for incompatible rather than synchronizing devices.
        // Left Adj != null // Right Adj == null // Left Position == 0 // Right Position = 0
        // Left Adj == 0 // Right Adj != null // Left Position == 0 // Right Position = 0
        if ((RightContext.Instrument.GetMemory(0).Adjustments["NoiseOnlyGainReduction"] != null &&
           LeftContext.Instrument.GetMemory(0).Adjustments["NoiseOnlyGainReduction"] == null) ||
           (RightContext.Instrument.GetMemory(0).Adjustments["NoiseOnlyGainReduction"] == null &&
           LeftContext.Instrument.GetMemory(0).Adjustments["NoiseOnlyGainReduction"] != null))
        {
          result = true;
        }
        else
        {
          result = false;
        }
      }
      return result;
    }
    /// <summary>
    /// Both directions use the left BestFitter. The first argument is the source instrument.
    /// </summary>
    public void Swapfit(bool leftToRight)
    {
      if (leftToRight)
        LeftContext.FittingInstrument.BestFitter.Swapfit(LeftContext.Instrument, RightContext.Instrument, true);
      else
        LeftContext.FittingInstrument.BestFitter.Swapfit(RightContext.Instrument, LeftContext.Instrument, true);
    }
    public bool CanBestFitR
    {
      get { return FittingDataManager.GetInstrument(Zenrovio.Hia.Audiology.Side.Right).BestFitter.BestFitSingleAvailable; }
    }
    public bool CanBestFitL
    {
      get { return FittingDataManager.GetInstrument(Zenrovio.Hia.Audiology.Side.Left).BestFitter.BestFitSingleAvailable; }
    }
    /// <summary>
    /// Copies only the current memory of each side, from the right instrument's current memory to
    /// the left's.
    /// </summary>
    internal void CopyRightToLeft()
    {
      RightContext.Instrument.GetMemory(RightContext.CurrentMemoryIndex).CopyToExternalInstrument
        (LeftContext.Instrument.GetMemory(LeftContext.CurrentMemoryIndex));
    }
    #region Event PostCopyRtoL
    [Zenrovio.Framework.WeakEvent("_PostCopyRtoL")]
    public event EventHandler PostCopyRtoL
    {
      add
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Add(ref _PostCopyRtoL, value);
      }
      remove
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Remove(ref _PostCopyRtoL, value);
      }
    }
    internal void OnPostCopyRtoL()
    {
      var handler = _PostCopyRtoL;
      if (handler != null)
        handler.Invoke(this, EventArgs.Empty);
    }
    private Zenrovio.Framework.WeakMulticastDelegate<EventHandler> _PostCopyRtoL;
    #endregion Event PostCopyRtoL
    #region Event PostCopyLtoR
    [Zenrovio.Framework.WeakEvent("_PostCopyLtoR")]
    public event EventHandler PostCopyLtoR
    {
      add
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Add(ref _PostCopyLtoR, value);
      }
      remove
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Remove(ref _PostCopyLtoR, value);
      }
    }
    internal void OnPostCopyLtoR()
    {
      var handler = _PostCopyLtoR;
      if (handler != null)
        handler.Invoke(this, EventArgs.Empty);
    }
    private Zenrovio.Framework.WeakMulticastDelegate<EventHandler> _PostCopyLtoR;
    #endregion Event PostCopyLtoR
    internal void CopyLeftToRight()
    {
      LeftContext.Instrument.GetMemory(LeftContext.CurrentMemoryIndex).CopyToExternalInstrument
        (RightContext.Instrument.GetMemory(RightContext.CurrentMemoryIndex));
    }

    private TargetTabUserPreferencesFacade _TargetPrefs;
    private const double DEFAULT_SUBJECTIVE_SPACE_VOLUME_LEVEL = 0.1;
    /// <summary>
    /// Reading the property creates the preferences facade and subscribes to it, so calibration is
    /// cleared on medium target level changes from construction on.
    /// </summary>
    private void MonitorTargetPreferences()
    {
      var targetPrefsIgnored = TargetUserPreferences;
    }
    /// <summary>
    /// Fills in the default level 0.1, written in invariant culture, when the machine setting is
    /// missing, so later readers always find a value.
    /// </summary>
    private void ConfigureSubjectiveSpaceSoundPlaybackLevel()
    {
      var subjectiveSpaceVolumeLevel = MachineConfigurationData.Instance.SubjectiveSpaceVolumeLevel;
      if (string.IsNullOrEmpty(subjectiveSpaceVolumeLevel))
      {
        subjectiveSpaceVolumeLevel = Convert.ToString(DEFAULT_SUBJECTIVE_SPACE_VOLUME_LEVEL, CultureInfo.InvariantCulture);
        MachineConfigurationData.Instance.SubjectiveSpaceVolumeLevel = subjectiveSpaceVolumeLevel;
      }
    }
    public TargetTabUserPreferencesFacade TargetUserPreferences
    {
      get
      {
        if (_TargetPrefs == null)
        {
          _TargetPrefs = new TargetTabUserPreferencesFacade();
          _TargetPrefs.TargetLevelMediumChanged += _TargetPrefs_TargetLevelMediumChanged;
        }

        return _TargetPrefs;
      }
    }

    /// <summary>
    /// Speech mapping calibration is kept per side and does not hold once the medium target level
    /// changes, so it is dropped.
    /// </summary>
    void _TargetPrefs_TargetLevelMediumChanged()
    {
      _speechMappingSoundCalibrationData.Clear();
    }
    internal bool IsEitherSideRenoSSI
    {
      get
      {
        return ((_LeftContext != null && _LeftContext.FittingInstrument.IsRenoSSI) ||
                (_RightContext != null && _RightContext.FittingInstrument.IsRenoSSI));
      }
    }
    /// <summary>
    /// This method should only be called by the MVC to create the fitting objects for the fitting once the
    /// fitting is established.
    /// </summary>
    /// <param name="fittingCondition"></param>
    /// <param name="fittingDataManager"></param>
    internal void Initialize(BinauralFittingCondition fittingCondition, FittingDataManager fittingDataManager)
    {
      // Initialized is set first and the contexts are built inside one binaural event transaction,
      // so their construction is treated as a single change.
      Initialized = true;
      _NextFittingCondition = fittingCondition;
      _FittingDataManager = fittingDataManager;

      using (_FittingDataManager.CreateBinauralEventTransaction(string.Empty))
      {
        _LeftContext = new LeftContext(this);
        _RightContext = new RightContext(this);
        _BinauralContext = new BinauralContext(this);
      } //using _CacheData.CreateBinauralEventTransaction()

      GlobalFittingData.Instance.UndoMgr.ClearStacks();
      RealTimeCaptureCollection captures = fittingCondition.GetCapturedRealTimedata(Hia.Audiology.Side.Left);
      if (captures != null)
      {
        // the equals uses a copy not the message buffer
        FittingDataManager.RealTimeCaptureManager.CompositeDataCollection = captures.Copy();
      }

      // The left condition is read after the right one. When both exist, the left condition's
      // swap-fit instruments overwrite those taken from the right condition.
      if (null != fittingCondition.RightCondition)
      {
        RightSwapFitSessionInstrument = fittingCondition.RightCondition.GetSavedInstrumentForSwapFit(Hia.Audiology.Side.Right);
        LeftSwapFitSessionInstrument = fittingCondition.RightCondition.GetSavedInstrumentForSwapFit(Hia.Audiology.Side.Left);
        FittingDataManager.GetInstrument(Zenrovio.Hia.Audiology.Side.Right).CloudInformation =
          fittingCondition.RightCondition.GetCloudInformation(Zenrovio.Hia.Audiology.Side.Right);
      }

      if (null != fittingCondition.LeftCondition)
      {
        LeftSwapFitSessionInstrument = fittingCondition.LeftCondition.GetSavedInstrumentForSwapFit(Hia.Audiology.Side.Left);
        RightSwapFitSessionInstrument = fittingCondition.LeftCondition.GetSavedInstrumentForSwapFit(Hia.Audiology.Side.Right);
        FittingDataManager.GetInstrument(Zenrovio.Hia.Audiology.Side.Left).CloudInformation =
          fittingCondition.LeftCondition.GetCloudInformation(Zenrovio.Hia.Audiology.Side.Left);
      }

      // A valid binaural context gives precedence to Binaural. Cloud flags come from the left
      // instrument when it is loaded from the cloud, and from the right instrument otherwise.
      if (BinauralContext.IsValidContext)
      {
        _CurrentContext = BinauralContext;
        _SupportedSide = Hia.Audiology.Side.Binaural;
        _CrosTransmitterSide = Hia.Audiology.Side.Undefined;
        _ShowCrosTransmitterData = false;

        var leftInstrument = fittingDataManager.GetInstrument(Hia.Audiology.Side.Left);
        var rightInstrument = fittingDataManager.GetInstrument(Hia.Audiology.Side.Right);

        if (leftInstrument.Source == Zenrovio.Inspire.Framework.FittingLogicCore.FittingInstrumentSource.Cloud)
        {
          IsAsynchronousCloudFitting = leftInstrument.CloudInformation.IsAsynchronousRemoteFitting;
          IsSynchronousCloudFitting = leftInstrument.CloudInformation.IsSynchronousRemoteFitting;
            IsCloudFittingThatAllowsInstrumentWideChanges =
                leftInstrument.CloudInformation.IsSynchronousRemoteFitting;
            IsCloudFittingThatAllowsOnlyMemoryChanges =
                leftInstrument.CloudInformation.IsAsynchronousRemoteFitting;
        }
        else
        {
            IsAsynchronousCloudFitting = rightInstrument.CloudInformation.IsAsynchronousRemoteFitting;
            IsSynchronousCloudFitting = rightInstrument.CloudInformation.IsSynchronousRemoteFitting;
            IsCloudFittingThatAllowsInstrumentWideChanges =
                rightInstrument.CloudInformation.IsSynchronousRemoteFitting;
            IsCloudFittingThatAllowsOnlyMemoryChanges =
                rightInstrument.CloudInformation.IsAsynchronousRemoteFitting;

        }

        // DT 26595 cros transmitter ci to ci audiogram save
        // Chang to support the bilateral data for the CI transmitter for the case CI to CI
        if (leftInstrument.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
        {
          _CrosTransmitterSide = Hia.Audiology.Side.Left;
          var audiogramModel = rightInstrument.Audiogram;
          audiogramModel.CopySides(Hia.Audiology.Side.Right, Hia.Audiology.Side.Left);
          rightInstrument.Audiogram = audiogramModel;
          leftInstrument.Audiogram = audiogramModel;
        }
        else if (rightInstrument.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
        {
          _CrosTransmitterSide = Hia.Audiology.Side.Right;
          var audiogramModel = leftInstrument.Audiogram;
          audiogramModel.CopySides(Hia.Audiology.Side.Left, Hia.Audiology.Side.Right);
          rightInstrument.Audiogram = audiogramModel;
          leftInstrument.Audiogram = audiogramModel;
        }

        var showCrosTransmitterData =
          Hia.Audiology.SDKAppSettings.GetAppSettingFromAnywhere("ShowCrosTransmitterData");

        // Only the text "true", in any case, turns on display of transmitter data. A missing or
        // empty setting leaves it off.
        if (!string.IsNullOrEmpty(showCrosTransmitterData) && showCrosTransmitterData.ToUpper(CultureInfo.CurrentCulture) == "TRUE")
        {
          _ShowCrosTransmitterData = true;
        }

      }
      else
      {
        // In a monaural fitting a receiver-only device means the transmitter sits on the opposite,
        // unfitted ear.
        _CrosTransmitterSide = Hia.Audiology.Side.Undefined;

        // Right is checked before Left, so right is taken if both contexts were valid while the
        // binaural context was not.
        if (RightContext.IsValidContext)
        {
          _CurrentContext = RightContext;
          _SupportedSide = Hia.Audiology.Side.Right;

          var rightInstrument = fittingDataManager.GetInstrument(Hia.Audiology.Side.Right);
          if (rightInstrument.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Receiver)
          {
            _CrosTransmitterSide = Hia.Audiology.Side.Left;
          }

          IsAsynchronousCloudFitting = rightInstrument.CloudInformation.IsAsynchronousRemoteFitting;
          IsSynchronousCloudFitting = rightInstrument.CloudInformation.IsSynchronousRemoteFitting;
          IsCloudFittingThatAllowsInstrumentWideChanges = rightInstrument.CloudInformation.IsSynchronousRemoteFitting;
          IsCloudFittingThatAllowsOnlyMemoryChanges = rightInstrument.CloudInformation.IsAsynchronousRemoteFitting;
        }
        else if (LeftContext.IsValidContext)
        {
          _CurrentContext = LeftContext;
          _SupportedSide = Hia.Audiology.Side.Left;

          var leftInstrument = fittingDataManager.GetInstrument(Hia.Audiology.Side.Left);
          if (leftInstrument.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Receiver)
          {
            _CrosTransmitterSide = Hia.Audiology.Side.Right;
          }

          IsAsynchronousCloudFitting = leftInstrument.CloudInformation.IsAsynchronousRemoteFitting;
          IsSynchronousCloudFitting = leftInstrument.CloudInformation.IsSynchronousRemoteFitting;
          IsCloudFittingThatAllowsInstrumentWideChanges = leftInstrument.CloudInformation.IsSynchronousRemoteFitting;
          IsCloudFittingThatAllowsOnlyMemoryChanges = leftInstrument.CloudInformation.IsAsynchronousRemoteFitting;
        }
      }

      //Comments for the next fitting are not allowed if there is a live fitting already.
      if (IsThereALiveFitting)
        FittingComments = String.Empty;
      //In this case, the current fitting comments prevail.
      else
        FittingComments = fittingCondition.FittingComments; //Comments in the session always prevail.

      // CurrentSide is set only after SupportedSide is final, because the setter rejects sides
      // that are not supported.
      CurrentSide = GetDefaultSide();

      FittingDataManager.GetInstrument(Hia.Audiology.Side.Right).BestFitter.BestFitSingleAvailableChanged += FittingDataManager_BestFitRightAvailableChanged;
      FittingDataManager.GetInstrument(Hia.Audiology.Side.Left).BestFitter.BestFitSingleAvailableChanged += FittingDataManager_BestFitLeftAvailableChanged;

      // These handlers are removed again in Dispose. Calling Initialize twice would subscribe them
      // twice.
      CommServices.GetInterface<IReadTransactionServices>().BeforeApplyReadTransaction += new EventHandler(CommunicationsMgr_BeforeApplyReadTransaction);
      CommServices.GetInterface<IReadTransactionServices>().AfterApplyReadTransaction += new EventHandler(CommunicationsMgr_AfterApplyReadTransaction);

      // The theme depends on SupportsFeature, which needs the contexts and the data manager, so it
      // comes last.
      ThemeDataManager.Instance.CurrentThemeStyle = SupportsFeature(FittingFeatures.UserInterface2009) ? ThemeStyle.UserInterface2009 : ThemeStyle.Original;
    }

    /// <summary>
    /// Only Simulation instruments are best-fit initialized, inside one binaural transaction. Live
    /// and cloud instruments keep their stored settings.
    /// </summary>
    public void RunBestFitInitializeIfSimulation()
    {
      //Ensure data is loaded so we don't stomp over stored behavior Preferences
      using (_FittingDataManager.CreateBinauralEventTransaction(string.Empty))
      {
        foreach (var side in new[] { Hia.Audiology.Side.Right, Hia.Audiology.Side.Left })
        {
          var fittingInstrument = FittingDataManager.GetInstrument(side);
          if (fittingInstrument.Source == FittingInstrumentSource.ChosenFromSimulation)
          {
            fittingInstrument.BestFitter.BestFitInitialize();
          }
        } //foreach side
      } // using
    }
    #endregion Initilize/Uninilizie
    #region Misc Properties & Dispose Pattern
    /// <summary>
    /// for internal use -- use the CommunicationsController directly in other assemblies
    /// </summary>
    private ICommunicationsServiceProvider CommServices => AppController.Instance.CommunicationsController.CommServices;
    public bool Disposing
    {
      get { return _Disposing; }
    }
    private bool _Disposing;
    public event EventHandler Disposed;
    private void OnDisposed()
    {
      EventHandler handler = Disposed;
      if (handler != null)
        handler(this, EventArgs.Empty);
    }
    public event EventHandler<ChangeHATEventArgs> ChangeHAT;
    public void OnChangeHAT(bool changeHAT)
    {
      EventHandler<ChangeHATEventArgs> handler = ChangeHAT;
      if (handler != null)
        handler(this, new ChangeHATEventArgs(changeHAT));
    }
    public bool IsInHAT { get; set; }
    public bool IsDisposed
    {
      get { return _IsDisposed; }
    }
    private bool _IsDisposed;
    /// <summary>
    /// Releases the contexts and updates the fitting with new staus information
    /// </summary>
    public void Dispose()
    {
      try
      {
        if (!Disposing && !_IsDisposed)
        {
          _Disposing = true;
          //check to see if there was a valid connection
          if ((LeftContext != null) && (LeftContext.IsValidContext))
          {
            //notify the Left context to release its instrument
            LeftContext.UninitializeSideContext();
          }
          if ((RightContext != null) && (RightContext.IsValidContext))
          {
            //notify the Right context to release its instrument
            RightContext.UninitializeSideContext();
          }

          CommServices.GetInterface<IReadTransactionServices>().BeforeApplyReadTransaction -= CommunicationsMgr_BeforeApplyReadTransaction;
          CommServices.GetInterface<IReadTransactionServices>().AfterApplyReadTransaction -= CommunicationsMgr_AfterApplyReadTransaction;

          if (_FittingDataManager != null)
          {
            _FittingDataManager.RealTimeManager.Dispose();
          }

          // BestFit handlers are removed before the data manager is disposed and set to null,
          // while GetInstrument can still be called.
          if (_FittingDataManager != null)
          {
            _FittingDataManager.GetInstrument(Zenrovio.Hia.Audiology.Side.Right).BestFitter.BestFitSingleAvailableChanged -= FittingDataManager_BestFitRightAvailableChanged;
            _FittingDataManager.GetInstrument(Zenrovio.Hia.Audiology.Side.Left).BestFitter.BestFitSingleAvailableChanged -= FittingDataManager_BestFitLeftAvailableChanged;
            _FittingDataManager.Dispose();
            _FittingDataManager = null;
          }

          if (_TargetPrefs != null)
            _TargetPrefs.TargetLevelMediumChanged -= _TargetPrefs_TargetLevelMediumChanged;

          //Null out the objects we pass into the fitting Object
          _NextFittingCondition = null;

          _adaptiveFeatureAdjustmentsToRestore = null;

          //drop back to old theme as we go back to product selection
          ThemeDataManager.Instance.CurrentThemeStyle = ThemeStyle.Original;
          _LastAutoCenterResult = null;
          OnDisposed();
        }
      }
      finally
      {
        _Disposing = false;
        _IsDisposed = true;
      }
    }
    #endregion Misc Properties & Dispose Pattern
    #region Event SideChanged
    private Zenrovio.Framework.WeakMulticastDelegate<EventHandler> _SideChanged;
    [Zenrovio.Framework.WeakEvent("_SideChanged")]
    public event EventHandler SideChanged
    {
      add
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Add(ref _SideChanged, value);
      }
      remove
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Remove(ref _SideChanged, value);
      }
    }
    public event EventHandler<Zenrovio.Inspire.Framework.FittingLogicCore.SideEventArgs> SideChanging;
    #endregion Event SideChanged
    #region Current Side
    /// <summary>
    /// Falls back to None when no side is supported, and the CurrentSide setter rejects None.
    /// </summary>
    private Zenrovio.Hia.Audiology.Side GetDefaultSide()
    {
      if (SupportedSide == Zenrovio.Hia.Audiology.Side.Binaural)
      {
        return Zenrovio.Hia.Audiology.Side.Binaural;
      }
      if (SupportedSide == Zenrovio.Hia.Audiology.Side.Left)
      {
        return Zenrovio.Hia.Audiology.Side.Left;
      }
      if (SupportedSide == Zenrovio.Hia.Audiology.Side.Right)
      {
        return Zenrovio.Hia.Audiology.Side.Right;
      }
      return Zenrovio.Hia.Audiology.Side.None;
    }
    public Zenrovio.Hia.Audiology.Side SupportedSide
    {
      get { return _SupportedSide; }
    }
    /// <summary>
    /// Returns true if either side is in a synchronous or asynchronous cloud fitting.
    /// </summary>
    public bool IsCloudFitting
    {
      get { return IsSynchronousCloudFitting || IsAsynchronousCloudFitting; }
    }
    public bool IsAsynchronousCloudFitting { get; private set; }
    public bool IsSynchronousCloudFitting { get; private set; }
    public bool IsCloudFittingThatAllowsInstrumentWideChanges { get; private set; }
    public bool IsCloudFittingThatAllowsOnlyMemoryChanges { get; private set; }
    /// <summary>
    /// True if device was configured using non-standard (i.e. custom) memory and this
    /// device is still configured using this memory.  This condition has no m necessarily
    /// restricted feature availability.
    /// </summary>
    public bool IsCustomMemoryLoadedIntoAnyInstrument
    {
      get
      {
        foreach (var side in new SideHelper(SupportedSide).SingleSideIterator)
        {
          if (GetFittingInstrument(side)?.CloudInformation.IsCustomMemoryLoaded ?? false)
            return true;
        }
        return false;
      }
    }
    private Zenrovio.Hia.Audiology.Side _CurrentSide;
    private Zenrovio.Hia.Audiology.Side _SupportedSide;
    private Zenrovio.Hia.Audiology.Side _CrosTransmitterSide;
    public Zenrovio.Hia.Audiology.Side CrosTransmitterSide
    {
      get { return _CrosTransmitterSide; }
    }

    private bool _ShowCrosTransmitterData;
    public bool ShowCrosTransmitterData
    {
      get { return _ShowCrosTransmitterData; }
    }
    /// <summary>
    /// This method forwards the switch side information onto the mediator
    /// </summary>
    /// <value>The type of the current side.</value>
    public Zenrovio.Hia.Audiology.Side CurrentSide
    {
      get { return _CurrentSide; }
      // The setter returns early when the requested side is not supported or is already current,
      // so SideChanging and SideChanged only fire on a real change. Any value other than Left,
      // Right or Binaural throws ArgumentException.
      set
      {
        switch (value)
        {
          case Zenrovio.Hia.Audiology.Side.Left:
            // Left is refused in a Right-only fitting and when Left is already current.
            if (((SupportedSide != Zenrovio.Hia.Audiology.Side.Binaural) && (SupportedSide != Zenrovio.Hia.Audiology.Side.Left)) ||
                CurrentSide == Zenrovio.Hia.Audiology.Side.Left)
            {
              return;
            }
            break;
          case Zenrovio.Hia.Audiology.Side.Right:
            if (((SupportedSide != Zenrovio.Hia.Audiology.Side.Binaural) && (SupportedSide != Zenrovio.Hia.Audiology.Side.Right)) ||
                CurrentSide == Zenrovio.Hia.Audiology.Side.Right)
            {
              return;
            }
            break;
          // Going to Binaural first asks the mediator for the new side and the memory index of
          // each side. If a mediator is built, its result decides everything and the rest of the
          // setter is skipped.
          case Zenrovio.Hia.Audiology.Side.Binaural:
            if ((SupportedSide != Zenrovio.Hia.Audiology.Side.Binaural) || CurrentSide == Zenrovio.Hia.Audiology.Side.Binaural)
              return;

            //Notify the mediator that the side is changing
            SideSwitchMediator mediator = SwitchMediatorBuilder.Instance.CreateSideSwitchMediator(SupportedSide, CurrentSide, Zenrovio.Hia.Audiology.Side.Binaural,
                RightContext, LeftContext);
            if (null != mediator)
            {
              SwitchResult switchResult = mediator.ManageSideSwitch();                           //Letting the mediator manage the switch and determine which parameters require changing
              // SideChanging gets the side the mediator picked, which need not be Binaural, so
              // handlers must not assume the requested value.
              if (SideChanging != null) SideChanging(this, new SideEventArgs(switchResult._NewSide));

              RightContext.SetCurrentMemory(switchResult._NewRightMemoryIndex);                       //EnsTuRe that the Right context has a valid memory
              LeftContext.SetCurrentMemory(switchResult._NewLeftMemoryIndex);                         //Ensure that the Left context has a valid memory
              // Both side memories are set before _CurrentSide changes, so SetCurrentContext and
              // the SideChanged handlers see memories that match the new side.
              _CurrentSide = switchResult._NewSide;                                              //Set the current side

              SetCurrentContext();
              if (_SideChanged != null) _SideChanged.Invoke(this, null);                      //Notify event subscribers
              return;
            }
            break;
          default:
            throw new ArgumentException("Invalid CurrentSide value: " + value);
        }
        //Notify the mediator that the side is changing
        if (SideChanging != null) SideChanging(this, new SideEventArgs(value));

        bool clearSides = false;

        // pre-switch sanity
        if (value == Zenrovio.Hia.Audiology.Side.Binaural)
          BinauralContext.SetCurrentMemory(_CurrentSide == Zenrovio.Hia.Audiology.Side.None ? RightContext.CurrentMemoryIndex : CurrentContext.CurrentMemoryIndex);
        // Coming from one side to Binaural, the other side must use the same memory index. If it
        // has no memory at that index, both sides fall back to memory 0 below.
        if (value == Zenrovio.Hia.Audiology.Side.Binaural && _CurrentSide == Zenrovio.Hia.Audiology.Side.Right)
        {
          if (!LeftContext.ContainsMemoryIndex(RightContext.CurrentMemoryIndex))
          {
            clearSides = true;
          }
          else
          {
            LeftContext.SetCurrentMemory(RightContext.CurrentMemoryIndex);
          }
        }
        if (value == Zenrovio.Hia.Audiology.Side.Binaural && _CurrentSide == Zenrovio.Hia.Audiology.Side.Left)
        {
          if (!RightContext.ContainsMemoryIndex(LeftContext.CurrentMemoryIndex))
          {
            clearSides = true;
          }
          else
          {
            RightContext.SetCurrentMemory(LeftContext.CurrentMemoryIndex);
          }
        }

        // left/right cloud check
        if (clearSides)
        {
          RightContext.SetCurrentMemory(0);
          LeftContext.SetCurrentMemory(0);
        }

        //Switch
        _CurrentSide = value;
        Zenrovio.Framework.Logging.BasicLogManager.GetLogger(typeof(FittingModel)).Info(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Switching Sides: Current Side is now {0}", _CurrentSide));

        //Set the property to the appropriate current context
        SetCurrentContext();
        if (_SideChanged != null) _SideChanged.Invoke(this, null);
      }
    }

    #endregion Current Side
    #region Contexts
    private IFittingContext _CurrentContext;
    /// <value>The current context.</value>
    public IFittingContext CurrentContext
    {
      get { return _CurrentContext; }
      set { _CurrentContext = value; }
    }
    private SideContext _LeftContext;
    /// <value>The left context.</value>
    public SideContext LeftContext
    {
      get { return _LeftContext; }
    }
    private SideContext _RightContext;

    /// <value>The right context.</value>
    public SideContext RightContext
    {
      get { return _RightContext; }
    }
    /// <summary>
    /// Only Left or Right is accepted. Binaural or None throws, unlike GetContext, which returns
    /// null.
    /// </summary>
    public SideContext GetSideContext(Zenrovio.Hia.Audiology.Side side)
    {
      switch (side)
      {
        case Zenrovio.Hia.Audiology.Side.Left:
          return _LeftContext;
        case Zenrovio.Hia.Audiology.Side.Right:
          return _RightContext;
      }
      throw new ArgumentException("GetSideContext does not support any side other than Right or Left, " + side.ToString() + " was passed.");
    }
    private BinauralContext _BinauralContext;

    /// <value>The binaural context.</value>
    public BinauralContext BinauralContext
    {
      get { return _BinauralContext; }
    }
    /// <summary>
    /// Sides other than Left, Right and Binaural leave CurrentContext unchanged.
    /// </summary>
    private void SetCurrentContext()
    {
      switch (CurrentSide)
      {
        case Zenrovio.Hia.Audiology.Side.Left:
          CurrentContext = LeftContext;
          break;
        case Zenrovio.Hia.Audiology.Side.Right:
          CurrentContext = RightContext;
          break;
        case Zenrovio.Hia.Audiology.Side.Binaural:
          CurrentContext = BinauralContext;
          break;
      }
    }

    #endregion Contexts
    #region Switch Mediator
    /// <value>The switch mediator builder.</value>
    public SwitchMediatorBuilder SwitchMediatorBuilder
    {
      get { return Zenrovio.Inspire.Framework.MVC.SwitchMediatorBuilder.Instance; }
    }
    #endregion Switch Mediator
    #region Memory Environment Management

    public delegate void MemoryChangedEventHandler(int memoryIndex, Zenrovio.Hia.Audiology.Side side);
    public delegate void MemoryModeChangedEventHandler(MemoryMode memoryMode, Zenrovio.Hia.Audiology.Side side);
    /// <summary>
    /// Notify subscribers to the changing of a memory
    /// </summary>
    private Zenrovio.Framework.WeakMulticastDelegate<MemoryChangedEventHandler> _MemoryChanged;
    [Zenrovio.Framework.WeakEvent("_MemoryChanged")]
    public event MemoryChangedEventHandler MemoryChanged
    {
      add
      {
        Zenrovio.Framework.WeakMulticastDelegate<MemoryChangedEventHandler>.Add(ref _MemoryChanged, value);
      }
      remove
      {
        Zenrovio.Framework.WeakMulticastDelegate<MemoryChangedEventHandler>.Remove(ref _MemoryChanged, value);
      }
    }
    public void FireMemoryChanged(int memoryIndex, Zenrovio.Hia.Audiology.Side side)
    {
      var handler = _MemoryChanged;
      if (handler != null)
        handler.Invoke(memoryIndex, side);
    }
    /// <summary>
    /// Notify subscribers to the mode of the memory is changed
    /// </summary>
    private Zenrovio.Framework.WeakMulticastDelegate<MemoryModeChangedEventHandler> _MemoryModeChanged;
    [Zenrovio.Framework.WeakEvent("_MemoryModeChanged")]
    public event MemoryModeChangedEventHandler MemoryModeChanged
    {
      add
      {
        Zenrovio.Framework.WeakMulticastDelegate<MemoryModeChangedEventHandler>.Add(ref _MemoryModeChanged, value);
      }
      remove
      {
        Zenrovio.Framework.WeakMulticastDelegate<MemoryModeChangedEventHandler>.Remove(ref _MemoryModeChanged, value);
      }
    }
    /// <summary>
    /// The suppress flag is checked on every call, so while it is set the event is dropped and not
    /// queued.
    /// </summary>
    public void FireMemoryModeChanged(MemoryMode memoryMode, Zenrovio.Hia.Audiology.Side side)
    {
      var handler = _MemoryModeChanged;
      if (SupressMemoryModeChanged)
        return;

      if (handler != null)
        handler.Invoke(memoryMode, side);
    }

    private bool _SupressMemoryModeChanged;
    public bool SupressMemoryModeChanged
    {
      get { return _SupressMemoryModeChanged; }
      set { _SupressMemoryModeChanged = value; }
    }

    public int ChannelCount
    {
      get { return CurrentContext.ChannelCount; }
    }
    public int BandCount
    {
      get { return CurrentContext.BandCount; }
    }
    /// <summary>
    /// Sets the current memory of the context to the index provided
    /// </summary>
    /// <param name="memoryIndex">Index</param>
    public void SetCurrentMemory(int memoryIndex)
    {
      CurrentContext.SetCurrentMemory(memoryIndex);
    }
    /// <summary>
    /// sets the current memory of the context without notifying listeners that a switch is taking place
    /// </summary>
    /// <param name="side"></param>
    /// <param name="memoryIndex"></param>
    public void SetCurrentMemoryWithoutMediation(Zenrovio.Hia.Audiology.Side side, int memoryIndex)
    {
      switch (side)
      {
        case Hia.Audiology.Side.Right:
          RightContext.SetCurrentMemory(memoryIndex);
          break;
        case Hia.Audiology.Side.Left:
          LeftContext.SetCurrentMemory(memoryIndex);
          break;
      }
    }
    /// <summary>
    /// None is taken to mean every supported side. A Binaural request is narrowed to the single
    /// side that holds the memory when only one side has it. When both sides have the memory, or
    /// neither does, the request stays Binaural.
    /// </summary>
    public void SetCurrentMemoryWithMediation (Zenrovio.Hia.Audiology.Side side, int memoryIndex)
    {
      if (side == Hia.Audiology.Side.None)
        side = SupportedSide;

      if (side == Hia.Audiology.Side.Binaural)
      {
        if (LeftContext.ContainsMemoryIndex (memoryIndex) && !RightContext.ContainsMemoryIndex (memoryIndex))
          side = Hia.Audiology.Side.Left;
        else if (!LeftContext.ContainsMemoryIndex (memoryIndex) && RightContext.ContainsMemoryIndex (memoryIndex))
          side = Hia.Audiology.Side.Right;
      }

      MemorySwitchMediator mediator = SwitchMediatorBuilder.Instance.CreateMemorySwitchMediator(SupportedSide, CurrentSide,
          side, memoryIndex, RightContext, LeftContext);
      if (null != mediator)
      {
        SwitchResult result = mediator.ManageMemorySwitch();            //Letting the mediator manage the switch and determine which parameters require changing

        // The binaural context is set without changing sides only when both instruments hold the
        // index and the mediator also picked Binaural. Otherwise the mediator's side is applied
        // first and then each side's memory index.
        if (SupportedSide == Zenrovio.Hia.Audiology.Side.Binaural &&                                                       //If the device supports binaural
            LeftContext.ContainsMemoryIndex(memoryIndex) && RightContext.ContainsMemoryIndex(memoryIndex) &&     //If both contexts contain the desired memory
            result._NewSide == Hia.Audiology.Side.Binaural)
        {
          BinauralContext.SetCurrentMemory(memoryIndex);                                              //Set the binaural context
        }
        else
        {
          // CurrentSide is set before the side memories. The setter may itself reset memories to 0
          // or align them, and the mediator's indices must win over that.
          CurrentSide = result._NewSide;                                                                          //Set the current side
          if (SupportedSide.IsSideIncluded(Hia.Audiology.Side.Left))
          {
            LeftContext.SetCurrentMemory(result._NewLeftMemoryIndex);                                           //Ensure that the Left context has a valid memory
          }
          if (SupportedSide.IsSideIncluded(Hia.Audiology.Side.Right))
          {
            RightContext.SetCurrentMemory(result._NewRightMemoryIndex);                                         //Ensure that the Right context has a valid memory
          }
        }
      }
      else
      {
        if (SupportedSide == Zenrovio.Hia.Audiology.Side.Binaural &&                                                       //If the device supports binaural
            LeftContext.ContainsMemoryIndex(memoryIndex) && RightContext.ContainsMemoryIndex(memoryIndex))       //If both contexts contain the desired memory
        {
          BinauralContext.SetCurrentMemory(memoryIndex);                                              //Set the binaural context
        }
        else
        {
          // With no mediator, an index that the chosen side does not hold is ignored without a
          // message. GetSideContext throws if side is still Binaural here, which happens when
          // neither context holds the index.
          SideContext context = GetSideContext(side);                                                         //Get the work context
          if (context.ContainsMemoryIndex(memoryIndex))                                                       //If the context contains the desired memory
          {
            context.SetCurrentMemory(memoryIndex);                                                          //Set the work context
            CurrentSide = side;                                                                             //Set the work side
          }
        }
      }
    }
    private Zenrovio.Framework.WeakMulticastDelegate<EventHandler> _CurrentMemoryEnabledChanged;
    /// <summary>
    /// Notify subscribers when the memory is changed
    /// </summary>
    [Zenrovio.Framework.WeakEvent("_CurrentMemoryEnabledChanged")]
    public event EventHandler CurrentMemoryEnabledChanged
    {
      add
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Add(ref _CurrentMemoryEnabledChanged, value);
      }
      remove
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Remove(ref _CurrentMemoryEnabledChanged, value);
      }
    }
    private void OnAnyMemoryEnabledChanged()
    {
      var handler = _AnyMemoryEnabledChanged;
      if (handler != null)
        handler.Invoke(this, EventArgs.Empty);
    }
    private Zenrovio.Framework.WeakMulticastDelegate<EventHandler> _AnyMemoryEnabledChanged;
    /// <summary>
    /// Notify subscribers when the state of the memory changes
    /// </summary>
    [Zenrovio.Framework.WeakEvent("_AnyMemoryEnabledChanged")]
    [Obsolete("FittingModel.AnyMemoryEnabledChanged is never fired")]
    public event EventHandler AnyMemoryEnabledChanged
    {
      add
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Add(ref _AnyMemoryEnabledChanged, value);
      }
      remove
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Remove(ref _AnyMemoryEnabledChanged, value);
      }
    }
    public bool IsCurrentMemoryEnabled
    {
      get { return CurrentContext.IsCurrentMemoryEnabled; }
    }
    public bool IsMemoryAtIndexEnabled(int memoryIndex)
    {
      return CurrentContext.IsMemoryAtIndexEnabled(memoryIndex);
    }
    public MemoryMode CurrentMemoryMode
    {
      get
      {
        return CurrentContext.CurrentMemoryMode;
      }
      set
      {
        CurrentContext.CurrentMemoryMode = value;
      }
    }
    /// <summary>
    /// this returns the cached memory index of the current instrument and does not hit the instrument.
    /// </summary>
    /// <value>The index of the current memory.</value>
    public int CurrentMemoryIndex
    {
      get { return CurrentContext.CurrentMemoryIndex; }
    }
    #endregion Memory Environment Management
    #region Best Fit Management
    public void DoBestFit(BestFitMode bestFitMode)
    {
      CurrentContext.DoBestFit(bestFitMode, false, false);
    }
    public void DoBestFit(Hia.Audiology.Side side, BestFitMode bestFitMode)
    {
      IFittingContext context = GetContext(side);
      if (context != null)
        context.DoBestFit(bestFitMode, false, false);
    }
    private IFittingContext GetContext(Hia.Audiology.Side side)
    {
      switch (side)
      {
        case Hia.Audiology.Side.Binaural:
          return _BinauralContext;
        case Hia.Audiology.Side.Left:
          return _LeftContext;
        case Hia.Audiology.Side.Right:
          return _RightContext;
        default:
          return null;
      }
    }
    private AutoCenterStrategyBase _LastAutoCenterResult;
    public AutoCenterStrategyBase CalculateAutoCenterStrategy<T>() where T : IModelCurves
    {
      _LastAutoCenterResult = FittingDataManager.CalculateAutoCenter<T>();
      return _LastAutoCenterResult;
    }
    public AutoCenterStrategyBase GetLatestAutoCenterStrategy(Hia.Audiology.Side side)
    {
      return _LastAutoCenterResult;
    }
    #endregion Best Fit Management
    #region Target Management
    private Zenrovio.Framework.WeakMulticastDelegate<EventHandler> _RefreshTargetRECDDifference;
    [Zenrovio.Framework.WeakEvent("_RefreshTargetRECDDifference")]
    [Obsolete("FittingModel.RefreshTargetRECDDifference is never fired")]
    public event EventHandler RefreshTargetRECDDifference
    {
      add
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Add(ref _RefreshTargetRECDDifference, value);
      }
      remove
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Remove(ref _RefreshTargetRECDDifference, value);
      }
    }

    private void OnRefreshTargetRECDDifference()
    {
      var handler = _RefreshTargetRECDDifference;
      if (handler != null)
        handler.Invoke(this, EventArgs.Empty);
    }
    #endregion Target Management
    #region FittingModel Properties
    /// <summary>
    /// Gets if the connection of the current context is valid
    /// </summary>
    /// <value>If this context is valid.</value>
    public bool IsValidContext
    {
      get { return CurrentContext.IsValidContext; }
    }
    #endregion FittingModel Properties
    #region FittingModel Events

    /// <summary>
    /// Notifies the client that current memory is changed for some reason. The client should then update its dependent items from the memory. 
    /// </summary>
    /// <param name="sender">The source of the event</param>
    /// <param name="e">The arguments pertaining to this event</param>
    public void FireCurrentMemoryEnabledChanged(object sender, EventArgs e)
    {
      var handler = _CurrentMemoryEnabledChanged;
      if (handler != null)
        handler.Invoke(sender, e);
    }
    #endregion FittingModel Events
    #region Side Information
    /// <summary>
    /// With createIfNotValid the side must have a valid live context. Without it, the side only has
    /// to be within SupportedSide. Binaural and None always give false.
    /// </summary>
    public bool IsSideValid(Zenrovio.Hia.Audiology.Side side, bool createIfNotValid)
    {
      if (side != Zenrovio.Hia.Audiology.Side.Right && side != Zenrovio.Hia.Audiology.Side.Left)
      {
        return false;
      }

      if (side == Zenrovio.Hia.Audiology.Side.Right)
      {
        if (createIfNotValid)
          return (RightContext != null && RightContext.IsValidContext);

        return (SupportedSide == Zenrovio.Hia.Audiology.Side.Binaural || SupportedSide == Zenrovio.Hia.Audiology.Side.Right);
      }

      if (side == Zenrovio.Hia.Audiology.Side.Left)
      {
        if (createIfNotValid)
          return (LeftContext != null && LeftContext.IsValidContext);

        return (SupportedSide == Zenrovio.Hia.Audiology.Side.Binaural || SupportedSide == Zenrovio.Hia.Audiology.Side.Left);
      }

      return false;
    }
    public bool IsSideValid(Zenrovio.Hia.Audiology.Side side)
    {
      return IsSideValid(side, true);
    }

    #region Synronize Office System Methods

    /// <summary>
    /// Keeps the Office System Fittings in sync with the fitting model by
    /// supplying a streamed fitting for the specified side
    /// </summary>
    /// <param name="side">The side to synchronize</param>
    /// <param name="fitting">The reference to the current fitting data for the side
    /// if null this will create a new object and add it to the Office System.</param>
    public void SynchronizeOfficeSystem(OfficeSystemSide side, ref IOfficeSystemFitting fitting)
    {
      // Unknown throws. Any other unmapped value turns into None, fails IsSideValid, and deletes
      // the record.
      Hia.Audiology.Side fittingSide;
      
      switch (side)
      {
        case OfficeSystemSide.Unknown:
          throw new ArgumentException("The side specified cannot be unknown", nameof(side));
        case OfficeSystemSide.Left:
          fittingSide = Hia.Audiology.Side.Left;
          break;
        case OfficeSystemSide.Right:
          fittingSide = Hia.Audiology.Side.Right;
          break;
        default:
          fittingSide = Hia.Audiology.Side.None; 
          break;
      }

      // An invalid side deletes any existing office record and sets the reference to null, so the
      // caller's reference stays in step.
      if (IsSideValid(fittingSide)) //if the fitting side is valid
      {
        //if the fitting object is null then create one
        if (fitting == null)
        {
          fitting = OfficeSystemRoot.Instance.CreateFitting();
        }
      }
      else // fitting side is not valid
      {
        //if the fitting object is not null then we need to remove it
        if (fitting != null)
        {
          fitting.Delete();
        }

        fitting = null;
        return;
      }

      //Serialize the fitting data object (a readonlyXmlDocumentSerializable)
      // Get the serializable object from the next fitting state for this side
      FittingStateSerializer binToSerial = NextFittingCondition.GetFittingStateSerializer(fittingSide);

      // Have it store the objects from this fitting model
      binToSerial.StoreObjectsToSerialize(this, fittingSide);

      fitting.Fitting = binToSerial;
      fitting.Side = side;

      // synchronize any additional information from the session to the item, this lets us save the person onto the
      // side as opposed to the session of the fitting
      IFittingContext context = GetUnsafeAssociatedContext(fittingSide);
      if (context != null)
      {
        SideContext sideContext = (SideContext)context;
        sideContext.SynchronizeFittingOfficeSystemItem(fitting);
        IAudiologyInstrument instrument = sideContext.Instrument;
        if (instrument != null)//if there is still an instrument connected update the fitting with the model
        {
          //Update the fitting record with the model
          fitting.ProductName = Naming.GetMasterProductLineName_FromProductLineIncludeID(instrument.Definition.AudiologyInstrumentConfig.ProductLineIncludeID, instrument.GetFirmwareVersion(), instrument.Definition.AudiologyInstrumentConfig.Style);
          fitting.ProductFamily = (int)instrument.Definition.AudiologyInstrumentConfig.ProductFamily;
        }
      }
    }

    #endregion Synronize Office System Methods 

    /// <summary>
    /// Returns null for a side that has no calibration yet. Sides other than Right and Left throw.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, float> GetSpeechMappingSoundCalibrationData(Hia.Audiology.Side side)
    {
      if (side != Hia.Audiology.Side.Right && side != Hia.Audiology.Side.Left)
      {
        throw new Exception("Right or left side is only allowed to GetSpeechMappingSoundCalibrationData");
      }

      System.Collections.Generic.Dictionary<int, float> calibrationData;
      if (_speechMappingSoundCalibrationData.TryGetValue(side, out calibrationData))
        return calibrationData;
      return null;
    }

    public bool DoesSpeechMappingCalibrationDataExistForSide(Hia.Audiology.Side side)
    {
      System.Collections.Generic.Dictionary<int, float> calibrationData;
      return _speechMappingSoundCalibrationData.TryGetValue(side, out calibrationData) && calibrationData != null;
    }
    /// <summary>
    /// Collects the calibrated sides. Left and right together give the combined side value, and
    /// none gives the empty side.
    /// </summary>
    public Hia.Audiology.Side GetSpeechMappingCalibratedSide()
    {
      var helper = new SideHelper();
      foreach (var side in new SideHelper(SupportedSide).SingleSideIterator)
      {
        if (GetSpeechMappingSoundCalibrationData(side) != null)
        {
          helper.Add(side);
        }
      }
      return helper.Side;
    }

    /// <summary>
    /// A null value can be stored. It counts as absent for GetSpeechMappingCalibratedSide and
    /// DoesSpeechMappingCalibrationDataExistForSide.
    /// </summary>
    public void SetSpeechMappingSoundCalibrationData(Hia.Audiology.Side side, System.Collections.Generic.Dictionary<int, float> calibrationData)
    {
      if (side != Hia.Audiology.Side.Right && side != Hia.Audiology.Side.Left)
      {
        throw new Exception("Right or left side is only allowed to SetSpeechMappingSoundCalibrationData");
      }

      if (_speechMappingSoundCalibrationData.ContainsKey(side))
      {
        _speechMappingSoundCalibrationData[side] = calibrationData;
      }
      else
      {
        _speechMappingSoundCalibrationData.Add(side, calibrationData);
      }
    }

    private Dictionary<Hia.Audiology.Side, System.Collections.Generic.Dictionary<int, float>> _speechMappingSoundCalibrationData = new Dictionary<Side, System.Collections.Generic.Dictionary<int, float>>(3);

    /// <summary>
    /// This method returns the associated context with the side provided or null if there is no context for the side provided
    /// </summary>
    /// <param name="side"></param>
    /// <returns>IFittingContext</returns>
    private IFittingContext GetUnsafeAssociatedContext(Zenrovio.Hia.Audiology.Side side)
    {
      switch (side)
      {
        case Zenrovio.Hia.Audiology.Side.Left:
          return _LeftContext;
        case Zenrovio.Hia.Audiology.Side.Right:
          return _RightContext;
        default:
          return null;
      }
    }
    #endregion Side Information
    #region InstrumentUI Properties
    /// <summary>
    /// Get the name of the specified instrument
    /// </summary>
    /// <param name="side">Right or Left</param>
    /// <returns>string</returns>
    public string GetInstrumentName(Zenrovio.Hia.Audiology.Side side)
    {
      // Any failure while reading the name is logged and swallowed, and the result falls back to
      // "Unknown".
      try
      {
        switch (side)
        {
          case Zenrovio.Hia.Audiology.Side.Right:
            if (RightContext.IsValidContext)
              return RightContext.GetInstrumentName();
            break;

          case Zenrovio.Hia.Audiology.Side.Left:
            if (LeftContext.IsValidContext)
              return LeftContext.GetInstrumentName();
            break;
        }
      }
      catch (Exception)
      {
        //the file view logic is doing this hackery and needs to
        //be abandond
        BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, string.Empty);
      }

      return "Unknown";
    }

    /// <summary>
    /// Returns the tool tip for the side given
    /// </summary>
    /// <param name="side"></param>
    /// <returns></returns>
    public string GetInstrumentToolTipHTML(Zenrovio.Hia.Audiology.Side side)
    {
      try
      {
        switch (side)
        {
          case Zenrovio.Hia.Audiology.Side.Right:
            if (RightContext.IsValidContext)
              return RightContext.GetInstrumentToolTipHTML();
            break;

          case Zenrovio.Hia.Audiology.Side.Left:
            if (LeftContext.IsValidContext)
              return LeftContext.GetInstrumentToolTipHTML();
            break;
        }
      }
      catch (Exception)
      {
        //the file view logic is doing this hackery and needs to
        //be abandond
        BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, string.Empty);
      }

      return HtmlUtilities.MakeBold("Unknown");
    }
    #endregion InstrumentUI Properties
    #region Focus Instrument and RefreshExitTestMode
    /// <summary>
    /// Live instruments only. Test mode is left only after the instrument read is complete and when
    /// the instrument reports aid or user test mode.
    /// </summary>
    public void RefreshExitTestMode(Hia.Audiology.Side side, Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument)
    {
      // Do this only when its not simulated
      if (null == instrument)
        return;
      if (IsSideSimulated(side))
        return;
      if (IsInstrumentReadComplete(side, rc => rc.IsInstrumentReady))
      {
        IFittingMdaV1 mdaV1 = instrument.FittingMDA as IFittingMdaV1;
        if (null != mdaV1)
        {
          if (mdaV1.AidInTestMode || mdaV1.UserTestMode)
            FittingDataManager.GetInstrument(side).BestFitter.ExitTestModeDuringRead();
        }
      }
    }

    public void RefreshExitTestMode(Hia.Audiology.Side side)
    {
      if (IsSideValid(side))
        RefreshExitTestMode(side, GetHostInstrument(side));
    }

    #endregion Focus Instrument and RefreshExitTestMode
    #region Event Properties
    /// <summary>
    /// Notify subscribers when the BestFitRightAvailable is changed
    /// </summary>
    private Zenrovio.Framework.WeakMulticastDelegate<EventHandler> _BestFitRightAvailableChanged;
    [Zenrovio.Framework.WeakEvent("_BestFitRightAvailableChanged")]
    public event EventHandler BestFitRightAvailableChanged
    {
      add
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Add(ref _BestFitRightAvailableChanged, value);
      }
      remove
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Remove(ref _BestFitRightAvailableChanged, value);
      }
    }
    private void FittingDataManager_BestFitRightAvailableChanged(object sender, EventArgs e)
    {
      var handler = _BestFitRightAvailableChanged;
      if (handler != null)
        handler.Invoke(sender, e);
    }
    /// <summary>
    /// Notify subscribers when the BestFitLeftAvailable is changed
    /// </summary>
    private Zenrovio.Framework.WeakMulticastDelegate<EventHandler> _BestFitLeftAvailableChanged;
    [Zenrovio.Framework.WeakEvent("_BestFitLeftAvailableChanged")]
    public event EventHandler BestFitLeftAvailableChanged
    {
      add
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Add(ref _BestFitLeftAvailableChanged, value);
      }
      remove
      {
        Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Remove(ref _BestFitLeftAvailableChanged, value);
      }
    }
    private void FittingDataManager_BestFitLeftAvailableChanged(object sender, EventArgs e)
    {
      var handler = _BestFitLeftAvailableChanged;
      if (handler != null)
        handler.Invoke(sender, e);
    }
    #endregion Event Properties
    #region Features and Adjustments Support
    /// <summary>
    /// Helper property used by features that are uniquely supproted if we are only fitting a situational
    /// </summary>
    public bool IsSingleMemoryDeviceInFitting
    {
      // Binaural counts as single-memory when either instrument has only one memory. No supported
      // side throws.
      get
      {
        switch (SupportedSide)
        {
          case Hia.Audiology.Side.Right:
            return RightContext.Instrument.Memories.Count == 1;
          case Hia.Audiology.Side.Left:
            return LeftContext.Instrument.Memories.Count == 1;
          case Hia.Audiology.Side.Binaural:
            return LeftContext.Instrument.Memories.Count == 1 || RightContext.Instrument.Memories.Count == 1;
          default:
            throw new Exception(string.Format(System.Globalization.CultureInfo.InvariantCulture, "IsSingleMemoryDeviceInFitting - Invalid side {0}", SupportedSide));
        }
      }
    }

    /// <summary>
    /// Method exists to allow all clients to check the validity of a certain feature in FittingSoftware;
    /// In the spirit of the spec
    /// </summary>
    /// <returns></returns>
    public bool SupportsFeature(FittingFeatures feature)
    {
      // Features marked per side follow CurrentSide. "Either" features need one valid instrument,
      // "Both" features need every side of CurrentSide, and unlisted features are false.
      switch (feature)
      {
        case FittingFeatures.AutoPath:
          return FittingDataManager.AutofitManager.AutofitCanBeShown(SupportedSide);
        case FittingFeatures.RealEarMeasurement:
        case FittingFeatures.AdvancedRealEarMeasurement:
        case FittingFeatures.DataLog:
        case FittingFeatures.DirectionalDataLog:
        case FittingFeatures.ResetDataLog:
        case FittingFeatures.SelfLearning:
        case FittingFeatures.SingleMicNoiseReduction:
        case FittingFeatures.MonauralNoiseReduction:
          return SupportedBySide(CurrentSide, feature);
        case FittingFeatures.FeatureValidation:
        case FittingFeatures.InSituAudiometry:
        case FittingFeatures.EnvironmentalWindNoise:
        case FittingFeatures.EnvironmentalMachineNoise:
        case FittingFeatures.SelfDiagnosis:
        case FittingFeatures.SelfDiagnosis2:
        case FittingFeatures.SelfDiagnosis3:
        case FittingFeatures.Acoustics:
        case FittingFeatures.SpeechMappingScreen:
        case FittingFeatures.NoiseOnly:
        case FittingFeatures.ReminderTone:
        case FittingFeatures.AcousticSignature:
        case FittingFeatures.WirelessConfiguration:
        case FittingFeatures.WirelessConfigurationThroughPhone:
        case FittingFeatures.Tinnitus:
        case FittingFeatures.BandsAreLabeledAsChannels:
        case FittingFeatures.CloudFeatures:
        case FittingFeatures.FallManagement:
        case FittingFeatures.CloudProgramming:
          return SupportedByEitherInstrument(feature);
        case FittingFeatures.VolumeControl:
          return SupportedByEitherInstrument(feature);
        case FittingFeatures.SpeechMapping:
          return (FittingDataManager.RealTimeManager.IsRealTimeSupported(CurrentSide) ||
                 FittingDataManager.RealTimeCaptureManager.DoRealTimeCapturesExist (CurrentSide));
        case FittingFeatures.GainView:
        case FittingFeatures.InputStimulusSinusoid:
          return (!FittingDataManager.RealTimeManager.IsRealTimeForFittingRequested(CurrentSide));
        case FittingFeatures.Coupler2CC:
          // Coupler2CC is allowed with the 2009 UI plus the toolbox, or whenever real-time for
          // fitting is not requested.
          return (SupportsFeature(FittingFeatures.UserInterface2009) && IsToolBoxEnabled) || !FittingDataManager.RealTimeManager.IsRealTimeForFittingRequested (CurrentSide);
        case FittingFeatures.MultiCurveView:
          return (!FittingDataManager.RealTimeManager.IsRealTimeForFittingRequested(CurrentSide)
                  && !IsSingleMemoryDeviceInFitting);
        case FittingFeatures.ShowInputStimulusCurves:
          return (!FittingDataManager.RealTimeManager.IsRealTimeForFittingRequested(CurrentSide));
        case FittingFeatures.DemoRoom:
        case FittingFeatures.OutputView:
        case FittingFeatures.InputStimulusSpeech:
        case FittingFeatures.ShowInputStimulusSelectionInMenu:
        case FittingFeatures.GraphDisplayModeChange:
        case FittingFeatures.FittingFormulaChange:
        case FittingFeatures.SaveSession:
        case FittingFeatures.BestFit:
          return true;
        case FittingFeatures.VerifyLoudness:
          {
            // This audience setting turns off loudness verification and the no-coupler option
            // whatever the instrument supports.
            if (UITranslator.Context.targetAudience == "Medtronic")
              return false;
            return SupportedByEitherInstrument(feature);
          }
        case FittingFeatures.CouplerNone:
          return UITranslator.Context.targetAudience != "Medtronic";
        case FittingFeatures.InstrumentCopy:
          return (AudiologyInstrumentBuilder.AreInstrumentsEligibleForMemoryCopyOperations (RightContext.Instrument, LeftContext.Instrument));
        case FittingFeatures.AutoRealEarMeasurement:
        case FittingFeatures.CapSwitch:
        case FittingFeatures.FrequencyTranslation:
        case FittingFeatures.UserInterface2009:
        case FittingFeatures.IndicatorsGeneration2:
        case FittingFeatures.FittingSummary:
        case FittingFeatures.DAIAdvanced:
        case FittingFeatures.SingleExpertAssistantView:
        case FittingFeatures.DualCompressionRatios:
        case FittingFeatures.AutoAcclimatization:
          return SupportedByEitherInstrument(feature);
        case FittingFeatures.PairedWireless:
        case FittingFeatures.NoiseControl:
        case FittingFeatures.AcousticAnalyzer:
          return SupportedByBothInstruments(feature);
        default:
          return false;
      }
    }

    public bool IsToolBoxEnabled
    {
      get
      {
        // The toolbox is on only for the text "true" in any case. A missing or other value is off.
        string showToolbox = Hia.Audiology.SDKAppSettings.GetAppSettingFromAnywhere("ShowTechnicalToolbox");
        if (showToolbox != null)
        {
          if ((showToolbox.ToLowerInvariant() != "true"))
            return false;
          else
            return true;
        }
        else
          return false;
      }
    }

    /// <summary>
    /// If either side if fit along with the feature return true.
    /// </summary>
    /// <param name="feature">The feature to evaluate</param>
    /// <returns>If either side is fit along with the conditions, return true.</returns>
    private bool SupportedByEitherFittingInstrument(FittingFeatures feature)
    {
      return SupportedByFittingInstrument(this.LeftContext.FittingInstrument, feature) || 
        SupportedByFittingInstrument(this.RightContext.FittingInstrument, feature);
    }

    /// <summary>
    /// Returns a boolean indicatine if the supplied side supports a certain feature
    /// </summary>
    /// <param name="side"></param>
    /// <param name="feature"></param>
    /// <returns></returns>
    private bool SupportedBySide(Hia.Audiology.Side side, FittingFeatures feature)
    {
      foreach (var sideBinder in new SideHelper(side).SingleSideIterator)
      {
        // Works off the FittingInstrument instead of the instrument itself.  We had issues where the instrument was not yet
        // available in CurrentSide change, but since the FittingInstrument would be available, we worked off of that.
        FittingInstrument fittingInstrument = FittingDataManager.GetInstrument(sideBinder);
        if (SupportedByFittingInstrument (fittingInstrument, feature))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Determines if the feature provided supported by the fitting instrument provided on conditions that are specific
    /// to fittingsoftware.
    /// </summary>
    /// <param name="fittingInstrument"></param>
    /// <param name="feature"></param>
    /// <returns></returns>
    private bool SupportedByFittingInstrument(FittingInstrument fittingInstrument, FittingFeatures feature)
    {
      switch (feature)
      {
        case FittingFeatures.RealEarMeasurement:
          return (fittingInstrument.RemSideManager.GetSupportedStatus(Hia.Audiology.Definition.AudiologyFeature.StandardREM) != RemSideManager.SupportedStatuses.NotSupportedByInstrument);

        case FittingFeatures.AdvancedRealEarMeasurement:
          return (fittingInstrument.RemSideManager.GetSupportedStatus(Hia.Audiology.Definition.AudiologyFeature.AdvancedREM) != RemSideManager.SupportedStatuses.NotSupportedByInstrument);

        case FittingFeatures.DataLog:
          return fittingInstrument.DataLogSideManager.IsDataLogSupported;

        case FittingFeatures.DirectionalDataLog:
          return fittingInstrument.DataLogSideManager.IsDirectionalDataLogSupported;

        case FittingFeatures.ResetDataLog:
          return fittingInstrument.DataLogSideManager.CanClearDataLog;

        case FittingFeatures.SelfLearning:
          return fittingInstrument.DataLogSideManager.IsSelfLearningSupported;

        case FittingFeatures.SingleMicNoiseReduction:
          return fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VoiceRelevantFocusingSettingPerBand)
              || fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VoiceRelevantFocusingSettingPerFixedBands);

        case FittingFeatures.MonauralNoiseReduction:
          return fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.MonauralSpeechEnhancement);

        default:
          return false;
      }
    }

    /// <summary>
    /// Determine if the supplied instrument supports a feature.
    /// </summary>
    /// <param name="ai"></param>
    /// <param name="feature"></param>
    /// <returns></returns>
    public static bool InstrumentSupportsFeature(IAudiologyInstrument ai, FittingFeatures feature)
    {
      switch (feature)
      {
        case FittingFeatures.InSituAudiometry:
          // In-situ audiometry is always offered when the application is not in full mode.
          return (ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.InSitu) ||
                  !AppController.Instance.InspireIsInFullMode);
        case FittingFeatures.VerifyLoudness:
          return ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.VerifyLoudness);

        case FittingFeatures.VolumeControl:
          return ai.Adjustments.ContainsKey("PhysicalVolumeControl");

        case FittingFeatures.ReminderTone:
          return ai.Adjustments.ContainsKey("ReminderDateInterval");

        case FittingFeatures.EnvironmentalWindNoise:
          return ai.GetMemory(0).Adjustments.ContainsKey("WindNoiseGainReduction");

        case FittingFeatures.EnvironmentalMachineNoise:
          return ai.GetMemory(0).Adjustments.ContainsKey("MachineNoiseGainReduction");
        case FittingFeatures.NoiseOnly:
          return ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.NoiseOnly);
        case FittingFeatures.SelfDiagnosis:
          return (BirthDateManager.IsSelfCheckSupported &&
                  ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.SelfDiagnostics));
        case FittingFeatures.SelfDiagnosis2:
          return (BirthDateManager.IsSelfCheckSupported &&
                  ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.SelfDiagnostics2));
        case FittingFeatures.SelfDiagnosis3:
          return (BirthDateManager.IsSelfCheckSupported &&
                  ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.SelfDiagnostics3));
        case FittingFeatures.Acoustics:
          return (null != ai.Model.AvailableAcousticPlumbingItems && ai.Model.AvailableAcousticPlumbingItems.Count > 0);
        case FittingFeatures.FeatureValidation:
          return ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.DataLogFeatureValidation);
        case FittingFeatures.SpeechMappingScreen:
          return ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.SpeechMapping);
        case FittingFeatures.AcousticSignature:
          return (ai.GetMemory(0).Adjustments.ContainsKey("OtherSpeechGainReduction") &&
                  ai.GetMemory(0).Adjustments.ContainsKey("QuietGainReduction") &&
                  ai.GetMemory(0).Adjustments.ContainsKey("WindNoiseGainReduction") &&
                  ai.GetMemory(0).Adjustments.ContainsKey("MachineNoiseGainReduction"));

        case FittingFeatures.CapSwitch:
          return (ai.Adjustments.ContainsKey("CapSwitchVolumeControl"));
        case FittingFeatures.FrequencyTranslation:
          return (ai.GetMemory(0).Adjustments.ContainsKey("FrequencyTranslationEnabled"));
        case FittingFeatures.UserInterface2009:
          return ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.UserInterface2009);

        case FittingFeatures.IndicatorsGeneration2:
          return ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.IndicatorsGeneration2);
        case FittingFeatures.FittingSummary:
          return ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.FittingSummary);
        case FittingFeatures.DAIAdvanced:
          return ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.DAIAdvanced);
        case FittingFeatures.WirelessConfiguration:
          return ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.WirelessAdvanced);
        case FittingFeatures.WirelessConfigurationThroughPhone:
            return ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.WirelessMobileConfiguration);
        case FittingFeatures.SelfLearning:
          return ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.SelfLearning);
        case FittingFeatures.DualCompressionRatios:
          return ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.ExpansionMeetingInUIchange1);
        case FittingFeatures.SingleExpertAssistantView:
          return (AppController.Instance.InspireIsInFullMode || ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.UserInterface2009));
        case FittingFeatures.SingleMicNoiseReduction:
          return ai.Definition.SupportsAudiologyFeature (Hia.Audiology.Definition.AudiologyFeature.VoiceRelevantFocusingSettingPerBand);
        case FittingFeatures.MonauralNoiseReduction:
          return ai.Definition.SupportsAudiologyFeature (Hia.Audiology.Definition.AudiologyFeature.MonauralSpeechEnhancement);
        case FittingFeatures.NoiseControl:
          return (ai.Adjustments["E2EDynamicDirectionalityEnabled"] != null ||
                ai.Adjustments["E2EWindNoiseManagementEnabled"] != null ||
                ai.Adjustments["E2EMachineNoiseEnabled"] != null ||
                ai.Adjustments["E2EDynamicDirectionalityEnabled"] != null);
        case FittingFeatures.PairedWireless:
          // A pair address of "0" means no wireless partner.
          return ai.PairAddress != "0";
        case FittingFeatures.Tinnitus:
          return ai.SupportsTinnitusFeature ();

        case FittingFeatures.BandsAreLabeledAsChannels:
          return ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.ExpansionMeetingInUIchange2);

        case FittingFeatures.AutoAcclimatization:
          return ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.AutoAcclimatization);

        case FittingFeatures.AcousticAnalyzer:
          return ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.AcousticAnalyzer);

        case FittingFeatures.CloudFeatures:
          return ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.CloudFeatures);

        case FittingFeatures.FallManagement:
          return ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.FallManagement);

        case FittingFeatures.CloudProgramming:
          return CloudFittingFunctions.IsRemoteCloudProgrammingSupportedAndEnabled &&
            ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.CloudFeatures);

        case FittingFeatures.AutoRealEarMeasurement:
          return (ai.Definition.SupportsAudiologyFeature(Zenrovio.Hia.Audiology.Definition.AudiologyFeature.AutomatedRealEar));

        default:
          return false;
      }
    }

    /// <summary>
    /// Yields the instruments of valid contexts, left first, so the callers skip a missing side.
    /// </summary>
    private IEnumerable<IAudiologyInstrument> GetValidInstruments()
    {
      foreach (var c in new[] { LeftContext, RightContext })
      {
        if (c != null && c.IsValidContext)
        {
          yield return c.Instrument;
        }
      }
    }

    public bool EitherInstrumentSupportsAudiologyFeature(AudiologyFeature feature)
    {
      foreach (var instrument in GetValidInstruments())
      {
        if (instrument.Definition.SupportsAudiologyFeature(feature))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// True when there are no valid instruments at all.
    /// </summary>
    public bool BothInstrumentsSupportAudiologyFeature(AudiologyFeature feature)
    {
      foreach (var instrument in GetValidInstruments())
      {
        if (!instrument.Definition.SupportsAudiologyFeature(feature))
        {
          return false;
        }
      }
      return true;
    }

    private bool SupportedByEitherInstrument(FittingFeatures feature)
    {
      foreach (var instrument in GetValidInstruments())
      {
        if (InstrumentSupportsFeature(instrument, feature))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Iterates CurrentSide, not SupportedSide, so with one side current only that side is checked.
    /// </summary>
    private bool SupportedByBothInstruments(FittingFeatures feature)
    {
      foreach (var side in CurrentSide.GetSingleSideIterator())
      {
        if (!InstrumentSupportsFeature(((SideContext)GetContext(side)).Instrument, feature))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// turn all the available adaptive features to off.The off way in HA2581-NOISE mode is apply UseHD adjustment to value 0.Apply it on the device. we are setting all available features of adaptive in HA2581 
    /// to off till there in not implementation for apply it through structure
    /// Eg: we are removing the gain reudctions, UseHD adjustments from the device instead of apply directly on the adjustment types.
    /// </summary>
    public void TurnOffAllCurrentMemoryAdaptiveFeaturesForAllInstruments(Zenrovio.Hia.Audiology.Side side)
    {
      if (side != Hia.Audiology.Side.Left && side != Hia.Audiology.Side.Right && side != Hia.Audiology.Side.Binaural)
      {
        throw new Exception(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Invalid side fed to TurnOffAllCurrentMemoryAdaptiveFeaturesForAllConnectedInstruments: {0}", side));
      }

      System.Collections.Generic.List<SideContext> contextsToProcess = new System.Collections.Generic.List<SideContext>(2);
      switch (side)
      {
        case Hia.Audiology.Side.Left:
          contextsToProcess.Add(LeftContext);
          break;
        case Hia.Audiology.Side.Right:
          contextsToProcess.Add(RightContext);
          break;
        case Hia.Audiology.Side.Binaural:
          contextsToProcess.Add(LeftContext);
          contextsToProcess.Add(RightContext);
          break;
        default:
          throw new Exception(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Invalid side: {0}", side));
      }

      foreach (SideContext context in contextsToProcess)
      {
        GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = true;
        try
        {
          IAudiologyInstrument instrument = context.Instrument;
          _adaptiveFeatureAdjustmentsToRestore[context.Side].Clear();

          if (null != instrument)
          {
            //Write
            IAdjustment[] adaptiveFeatureAdjustments =
                instrument.GetMemory(CurrentMemoryIndex).GetSupportedAcousticSignatureAdjustments();

            foreach (IAdjustment adjustment in adaptiveFeatureAdjustments)
            {
              _adaptiveFeatureAdjustmentsToRestore[context.Side].Add(new AdjustmentPositionBinder(adjustment));
            }

            foreach (IAdjustment adjustment in adaptiveFeatureAdjustments)
            {
              adjustment.Position = 0;
            }
          }
        }
        finally
        {
          GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = false;
        }
      }
    }

    private Dictionary<Side, List<AdjustmentPositionBinder>> _adaptiveFeatureAdjustmentsToRestore =
        new Dictionary<Side, List<AdjustmentPositionBinder>>() { { Side.Right, new List<AdjustmentPositionBinder>(4) }, { Side.Left, new List<AdjustmentPositionBinder>(4) } };

    /// <summary>
    /// Restore the HD setting that are disabled in turn off all current memory adaptive features. We are restoring all available features in HA2581 to the settings we changed in turn off all current memory features
    /// </summary>
    public void RestoreAdaptiveFeatureAdjustmentsForAllCachedSides()
    {
      foreach (var side in new SideHelper(Side.Binaural).SingleSideIterator)
      {
        RestoreAdaptiveFeatureAdjustments(side);
      }
    }

    /// <summary>
    /// Restore the HD setting that are  disabled in turn off all current memory features Restore each device available HD setting what ever it cached no matter it containing each device
    /// HD settings for all the other
    /// </summary>
    public void RestoreAdaptiveFeatureAdjustments(Hia.Audiology.Side side)
    {
      GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = true;
      try
      {
        GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = true;
        foreach (var adjustmentToRestore in _adaptiveFeatureAdjustmentsToRestore[side])
        {
          adjustmentToRestore.RestorePosition();
        }
      }
      finally
      {
        GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = false;
        _adaptiveFeatureAdjustmentsToRestore[side].Clear();
      }
    }

    private bool? _cloudProgrammingConsentHasBeenAccepted;

    /// <summary>
    /// Property for cloud programming feature as per CR 211989:HA2628-02.
    /// This feature remembers the state of the Cloud Programing consent check box on Cloud UI tab for the current session.
    /// It also restores the state when the user navigates between connected / not-connected instrument.
    /// This feature only lasts for the current session, once we change session we loose the state of the check box
    /// </summary>
    public bool CloudProgrammingConsentHasBeenAccepted
    {
      // The consent starts as true when any valid instrument already has cloud remote programming
      // enabled. It is worked out on first read and then kept for the session.
      get
      {
        if (!_cloudProgrammingConsentHasBeenAccepted.HasValue)
        {
          _cloudProgrammingConsentHasBeenAccepted = SetInititialValueForCloudProgrammingPateintConsent();
        }
        return _cloudProgrammingConsentHasBeenAccepted.Value;
      }
      set
      {
        _cloudProgrammingConsentHasBeenAccepted = value;
      }
    }

    /// <summary>
    /// Cheks whether there is any device with Cloud Programming Enabled, if any device found Cloud programming flag tru will return
    /// </summary>
    /// <returns></returns>
    private bool SetInititialValueForCloudProgrammingPateintConsent()
    {      
      // A missing adjustment gives null, so that instrument does not count as enabled.
      return GetValidInstruments().Any(x => ((IPositionAdjustment)x.Adjustments["CloudRemoteProgrammingEnabled"])?.Position == 1);
    }

    #endregion Features and Adjustments Support
  }
}
