/*
 * Coordinates a left and a right FittingInstrument as one fitting. The constructor builds both
 * sides and the managers that share them. BindToInstrument attaches one side's audiology
 * instrument and rebuilds the binaural instrument, the registered services and the managers;
 * Dispose unregisters those services and releases the managers. Shared parameters such as coupler,
 * view mode, input stimulus, binaural correction and the main audiogram are written to both sides.
 * Per-side FittingDataChanged events are queued and raised as one BinauralFittingDataChanged once
 * no BinauralEventTransaction is open, followed by frequency translation, ear-to-ear, binaural and
 * reserve-gain synchronisation, and data-tracking records are built at session start and end.
 */
#region Using Directives
using InspireStringEnums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Zenrovio.DataTracking;
using Zenrovio.DataTracking.DataTrackingObjects;
using Zenrovio.Framework;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusE2E.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Cloud;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Cloud.Remoting;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore.Telriria;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.FittingLogicCore.Managers;
using Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.OfficeSystem;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using device = Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.CommonAdjustmentFunctions;
#endregion
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
  public class FittingDataManager : IBinauralFittingServices, IDisposable
  {
    /// <summary>
    /// Shared by both FittingInstrument objects. It is created before them because they take it in
    /// their constructors, and it is disposed in Dispose.
    /// </summary>
    private readonly TargetManager _targetManager;
    private readonly FittingInstrument _leftInstrument;
    private readonly FittingInstrument _rightInstrument;
    private readonly AutoCenterStrategyHandler _autoCenterStrategyHandler;
    private readonly ICommunicationsServiceProvider _commServices;
    /// <summary>
    /// Wraps both sides. BindToInstrument registers it in each bound instrument's external services
    /// as the provider of the opposite instrument, and Dispose unregisters it as
    /// IOtherInstrumentProvider.
    /// </summary>
    private readonly EarToEarServices _earToEarWrap;
    /// <summary>
    /// Not readonly because BindToInstrument creates it lazily from the first bound side that
    /// exposes ITinnitusUserControlFeature. Once created it is kept across later binds and shared
    /// by both sides, each filling its own Left or Right properties.
    /// </summary>
    private IReserveOutputStepSizeBinauralController _reserveOutputStepSizeBinauralController;
    private readonly InstrumentHALockCodeWatch _instrumentHALockCodeWatch;
    private readonly InstrumentAlertWatch _instrumentAlertWatch;
    private readonly OldMemoryEnvironmentService _oldMemoryEnvironmentService;


    /// <summary>
    /// Rebuilt by CreatePhoneOffsetMediators on each binaural bind, refreshed when the outermost
    /// BinauralEventTransaction closes, and disposed in Dispose.
    /// </summary>
    private List<PhoneOffsetEnabledMediator> _PhoneOffsetEnabledMediators = new List<PhoneOffsetEnabledMediator>();

    public ICommunicationsServiceProvider CommServices
    {
      get { return _commServices; }
    }

    public IOtherInstrumentProvider EarToEarWrap
    {
      get { return _earToEarWrap; }
    }

    public IReserveOutputStepSizeBinauralController ReserveOutputStepSizeBinauralController
    {
      get { return _reserveOutputStepSizeBinauralController; }
    }

    public InstrumentHALockCodeWatch InstrumentHALockCodeWatch
    {
      get { return _instrumentHALockCodeWatch; }
    }

    public InstrumentAlertWatch InstrumentAlertWatch
    {
      get { return _instrumentAlertWatch; }
    }
    public IOldMemoryEnvironmentService OldMemoryEnvironmentService
    {
      get { return _oldMemoryEnvironmentService; }
    }

    public bool IsBinauralWireless
    {
      get
      {
        // True only when both sides are fitted and the right instrument's definition supports
        // BinauralSynchronization; the left definition is not checked.
        return SupportedSide == Side.Binaural && GetInstrument(Side.Right).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralSynchronization);
      }
    }

    /// <summary>
    /// The two FittingInstrument objects are created first because nearly every collaborator below
    /// takes them, or this manager, in its constructor. The static RealTimeDataProvider and
    /// AdvancedRealEarCommandExecutor are read here once, so they must be assigned before
    /// construction to take effect. isCloudFitting picks the feedback command executor exposed as
    /// ActiveFeedbackInterceptManager.
    /// </summary>
    public FittingDataManager(IBeginInvoke beginInvoker, ICommunicationsServiceProvider commServices, bool isCloudFitting)
    {
      _commServices = commServices;
      _targetManager = new TargetManager(false);

      _leftInstrument = new FittingInstrument(Side.Left, _targetManager, _commServices, this, beginInvoker);
      _rightInstrument = new FittingInstrument(Side.Right, _targetManager, _commServices, this, beginInvoker);

      _instrumentHALockCodeWatch = new InstrumentHALockCodeWatch(_rightInstrument, _leftInstrument);

      _earToEarWrap = new EarToEarServices(_leftInstrument, _rightInstrument);

      _oldMemoryEnvironmentService = new OldMemoryEnvironmentService(_rightInstrument, _leftInstrument, _commServices.GetCommMgr());

      // Both sides feed one handler, which queues the change and flushes it as a single binaural
      // event when no transaction is open. Dispose removes these subscriptions before disposing
      // the instruments.
      _leftInstrument.FittingDataChanged += FittingInstrument_FittingDataChanged;
      _rightInstrument.FittingDataChanged += FittingInstrument_FittingDataChanged;

      _autoCenterStrategyHandler = new AutoCenterStrategyHandler(this);

      // Uses the static provider when it is set, otherwise a fresh RealTimeDataProvider; later
      // changes to the static field do not affect this instance.
      _realTimeManager = new RealTimeManager(RealTimeDataProvider??new RealTimeDataProvider(), beginInvoker, commServices);
      _realTimeCaptureManager = new RealTimeCaptureManager();

      _environmentManager = new EnvironmentManager();
      // Created after _realTimeManager because it takes that manager as an argument.
      _instrumentAlertWatch = new InstrumentAlertWatch(_rightInstrument, _leftInstrument, _realTimeManager);

      // Non-cloud fittings get a FeatureCommandExecutor that sends commands through an
      // AFICommandProxy over this manager; cloud fittings get a
      // CloudFeedbackCancellerCommandExecutor that receives only the two instruments.
      IFeatureCommandExecutor executor = !isCloudFitting ? (IFeatureCommandExecutor)new FeatureCommandExecutor(GetInstrument(Side.Left),
        GetInstrument(Side.Right), new AFICommandProxy(this), CommServices) : new CloudFeedbackCancellerCommandExecutor(GetInstrument(Side.Left), GetInstrument(Side.Right));

      ActiveFeedbackInterceptManager = executor;
      _firmwareUpgradeManager = new FirmwareUpgradeManager(this);
      _realEarMeasurementManager = new RealEarMeasurementManager(GetInstrument(Side.Left), GetInstrument(Side.Right), _commServices, beginInvoker);
      AdvancedRealEarMeasurementManager = new AdvancedRealEarMeasurementManager(GetInstrument(Side.Left), GetInstrument(Side.Right), _commServices, AdvancedRealEarCommandExecutor, beginInvoker);
      _selfDiagnosisManager = new SelfDiagnosisManager(this);
      _autofitManager = new AutofitManager(_rightInstrument, _leftInstrument);
      _voiceIndicatorsDownloadManager = new VoiceIndicatorsDownloadManager(this, beginInvoker);
      _receiverGainChangeManager = new ReceiverGainChangeManager(this, beginInvoker);
      _setToShipSettingsManager = new SetToShipSettingsManager(this, beginInvoker);
      _swapFitManager = new SwapFitManager(this, beginInvoker);
      GenerateToneSequenceManager = new GenerateToneSequenceManager(this);
      _selfLearningManager= new SelfLearningManager(GetInstrument(Side.Left), GetInstrument(Side.Right),_commServices, beginInvoker);

      // Preference changes for input stimulus and binaural correction reach both sides through
      // these handlers; Dispose detaches them.
      _targetPrefs = new TargetTabUserPreferencesFacade();
      _targetPrefs.TargetInputStimulusChanged += TargetPrefs_TargetInputStimulusChanged;
      _targetPrefs.BinauralCorrectionChanged += TargetPrefs_BinauralCorrectionChanged;
    }

    /// <summary>
    /// Process-wide hook read only by the constructor; when it is null, each manager creates its
    /// own RealTimeDataProvider.
    /// </summary>
    public static IRealTimeDataProvider RealTimeDataProvider;

    /// <summary>
    /// Process-wide executor handed to AdvancedRealEarMeasurementManager at construction; it is
    /// passed as null when never assigned.
    /// </summary>
    public static IFeatureCommandExecutor AdvancedRealEarCommandExecutor;

    private readonly RealTimeManager _realTimeManager;
    public RealTimeManager RealTimeManager
    {
      get { return _realTimeManager; }
    }

    private readonly RealTimeCaptureManager _realTimeCaptureManager;
    public RealTimeCaptureManager RealTimeCaptureManager
    {
      get { return _realTimeCaptureManager; }
    }

    private readonly EnvironmentManager _environmentManager;

    public EnvironmentManager EnvironmentManager
    {
      get { return _environmentManager; }
    }

    /// <summary>
    /// Disposed in Dispose only when the chosen executor implements IDisposable.
    /// </summary>
    public IFeatureCommandExecutor ActiveFeedbackInterceptManager { get; }
    
    private readonly FirmwareUpgradeManager _firmwareUpgradeManager;

    public FirmwareUpgradeManager FirmwareUpgradeManager
    {
      get { return _firmwareUpgradeManager; }
    }
    
    private readonly ReceiverGainChangeManager _receiverGainChangeManager;
    
    public ReceiverGainChangeManager ReceiverGainChangeManager
    {
      get { return _receiverGainChangeManager; }
    }

    private readonly RealEarMeasurementManager _realEarMeasurementManager;
    
    public RealEarMeasurementManager RealEarMeasurementManager
    {
      get { return _realEarMeasurementManager; }
    }

    public AdvancedRealEarMeasurementManager AdvancedRealEarMeasurementManager { get; private set; }

    private readonly SelfDiagnosisManager _selfDiagnosisManager;
    
    public SelfDiagnosisManager SelfDiagnosisManager
    {
      get { return _selfDiagnosisManager; }
    }

    private readonly AutofitManager _autofitManager;

    public AutofitManager AutofitManager
    {
      get { return _autofitManager; }
    }

    private readonly VoiceIndicatorsDownloadManager _voiceIndicatorsDownloadManager;
    public VoiceIndicatorsDownloadManager VoiceIndicatorsDownloadManager
    {
      get { return _voiceIndicatorsDownloadManager; }
    }

    /// <summary>
    /// Gets the generate tone sequence manager.
    /// </summary>
    /// <value>The generate tone sequence manager.</value>
    public GenerateToneSequenceManager GenerateToneSequenceManager { get; private set; }

    private readonly SetToShipSettingsManager _setToShipSettingsManager;
    public SetToShipSettingsManager SetToShipSettingsManager
    {
      get { return _setToShipSettingsManager;}
    }

    private readonly SwapFitManager _swapFitManager;
    public SwapFitManager SwapFitManager
    {
      get { return _swapFitManager; }
    }
      
    private readonly SelfLearningManager _selfLearningManager;
    public SelfLearningManager SelfLearningManager
    {
      get { return _selfLearningManager; }
    }
    #region Translated Strings
    /// <summary>
    /// Maps a synonym to the adjustment or feature that decides which side's translation is shown
    /// when the sides differ. Synonyms not listed in the switch return an empty string.
    /// </summary>
    public string GetWinningTranslatedSynonym(Synonyms synonym)
    {

      string winningTranslatedSynonym = string.Empty;
      switch (synonym)
      {
        case Synonyms.DataLoggingOtherSoundsName:
        case Synonyms.DataLoggingOtherSoundsToolTip:
          // The adjustment-name overload prefers the first side whose memory 0 contains the named
          // adjustment.
          winningTranslatedSynonym = DetermineWinningTranslatedSynonym(synonym, "NoiseOnlyGainReduction");
          break;

        case Synonyms.FeedbackCancellationAdaptationRate:
        case Synonyms.FeedbackCancellationFrequencyAttenuation:
        case Synonyms.FeedbackCancellationName:
          winningTranslatedSynonym = DetermineWinningTranslatedSynonym(synonym, "FeedbackCancellation");
          break;

        case Synonyms.NoiseManagementExpansionThreshold:
          winningTranslatedSynonym = DetermineWinningTranslatedSynonym(synonym, "Directionality");
          break;

        case Synonyms.NoiseManagementExpansionAdapRate:
        case Synonyms.NoiseSystemNameBase:
          winningTranslatedSynonym = DetermineWinningTranslatedSynonym(synonym, "NoiseManagement");
          break;

        case Synonyms.BinauralCorrectionName:
        case Synonyms.BinauralCorrectionToolTip:
          // Passing false makes the first side that does not support the feature win. For example,
          // if left supports BinauralBestFitCorrection and right does not, the right side's text
          // is returned.
          winningTranslatedSynonym = DetermineWinningTranslatedSynonym(synonym, AudiologyFeature.BinauralBestFitCorrection, false);
          break;

        case Synonyms.RbsweToolTip:
          winningTranslatedSynonym = DetermineWinningTranslatedSynonym(synonym, AudiologyFeature.Latency, false);
          break;
        case Synonyms.RbsweLongName:
          winningTranslatedSynonym = DetermineWinningTranslatedSynonym(synonym, AudiologyFeature.Rbswe, false);
          break;
      }
      return winningTranslatedSynonym;
    }

    public string DataLoggingOtherSoundsName
    {
      get { return GetWinningTranslatedSynonym(Synonyms.DataLoggingOtherSoundsName); }
    }

    public string DataLoggingOtherSoundsToolTip
    {
      get { return GetWinningTranslatedSynonym(Synonyms.DataLoggingOtherSoundsToolTip); }
    }

    /// <summary>
    /// Walks left then right, reading each side's translation and stopping at the first side whose
    /// memory 0 contains adjustmentName. If no side matches, or the match produced an empty string,
    /// the last translation read is used. Example: left lacks the adjustment and right has it, so
    /// right's text wins; neither has it, so right's text, read last, is returned.
    /// </summary>
    private string DetermineWinningTranslatedSynonym(Synonyms synonym, string adjustmentName)
    {
      string winningTranslatedSynonym = String.Empty;
      string hasSynonymTranslatedSynonym = string.Empty;

      foreach (var instrument in GetValidInstruments())
      {
        // GetValidInstruments yields the inner Instrument, which is null for an unbound side, so
        // that side is skipped.
        if (instrument != null)
        {
          hasSynonymTranslatedSynonym = instrument.GetTranslatedSynonym(synonym);
          if (instrument.GetMemory(0).Adjustments[adjustmentName] != null)
          {
            winningTranslatedSynonym = hasSynonymTranslatedSynonym;
            break;
          }
        }
      }
      if (String.Empty == winningTranslatedSynonym)
      {
        winningTranslatedSynonym = hasSynonymTranslatedSynonym;
      }

      return winningTranslatedSynonym;
    }

    /// <summary>
    /// Uses the same walk as the adjustment overload, but the winner is the first instrument whose
    /// support for feature equals featureSupporterWins. If both sides support the feature and
    /// featureSupporterWins is false, nothing wins and the last side's text is used.
    /// </summary>
    private string DetermineWinningTranslatedSynonym(Synonyms synonym, AudiologyFeature feature, bool featureSupporterWins)
    {
      string winningTranslatedSynonym = string.Empty;
      string translatedSynonym = string.Empty;

      foreach (var instrument in GetValidInstruments())
      {
        if (instrument != null)
        {
          translatedSynonym = instrument.GetTranslatedSynonym(synonym);
          bool supportsFeature = instrument.Definition.SupportsAudiologyFeature(feature);
          // Special case when displaying tooltip, we are asking about the supporter, Otherwise, conditions are false
          if (featureSupporterWins == supportsFeature)
          {
            winningTranslatedSynonym = translatedSynonym;
            break;
          }
        }
      }
      if (String.Empty == winningTranslatedSynonym)
      {
        winningTranslatedSynonym = translatedSynonym;
      }

      return winningTranslatedSynonym;
    }

    /// <summary>
    /// Gets the valid instruments.
    /// </summary>
    /// <returns>The left and right audiology instruments.</returns>
    private IEnumerable<IAudiologyInstrument> GetValidInstruments()
    {
      // Yields left before right, which sets the tie-breaking order of both
      // DetermineWinningTranslatedSynonym overloads; the yielded values can be null.
      if (_leftInstrument != null)
      {
        yield return _leftInstrument.Instrument;
      }
      if (_rightInstrument != null)
      {
        yield return _rightInstrument.Instrument;
      }
    }
    #endregion

    public AudiogramComposer AudiogramComposer
    {
      get { return _audiogramComposer; }
    }

    public AutoCenterStrategyBase CalculateAutoCenter<T>() where T : IModelCurves
    {
      // Uses each side's current Target and model curves of type T; the overload below lets
      // callers supply the targets and curves themselves.
      return _autoCenterStrategyHandler.CalculateAutoCenter<T>(_leftInstrument.Target, _rightInstrument.Target, _leftInstrument.GetModelCurves<T>(), _rightInstrument.GetModelCurves<T>());
    }

    public AutoCenterStrategyBase CalculateAutoCenter<T>(Curve leftSoftTarget, Curve leftLoudTarget, Curve rightSoftTarget, Curve rightLoudTarget, T leftCurves, T rightCurves) where T : IModelCurves
    {
      return _autoCenterStrategyHandler.CalculateAutoCenter<T>(leftSoftTarget, leftLoudTarget, rightSoftTarget, rightLoudTarget, leftCurves, rightCurves);
    }

    public BinauralInstrument BinauralInstrument
    {
      get { return _binauralInstrument; }
    }

    /// <summary>
    /// Only single sides have an opposite; Binaural or None throws.
    /// </summary>
    private Side GetOtherSide(Side side)
    {
      switch (side)
      {
        case Side.Right:
          return Side.Left;

        case Side.Left:
          return Side.Right;

        default:
          throw new Exception(String.Format(CultureInfo.InvariantCulture, "Cannot get other side for {0}", side));
      }
    }

    /// <summary>
    /// Holds the side being bound for the duration of BindToInstrument and is reset to None at its
    /// end.
    /// </summary>
    Side _InitializingSide = Side.None;

    private Side SideToUseWhenBinauralIsAskedFor
    {
      get
      {
        // While a side is being bound, binaural audiogram reads come from the opposite side;
        // otherwise the right side is used. Example: binding Left gives Right, binding Right gives
        // Left, and with no bind in progress the result is Right.
        return _InitializingSide == Side.None ? Side.Right : GetOtherSide(_InitializingSide);
      }
    }

    /// <summary>
    /// Guards against re-entry, since resolving differences edits the other side and can raise
    /// further FittingDataChanged events.
    /// </summary>
    bool IsSyncingFrequencyTranslation = false;

    private void SyncFrequencyTranslationIfNecessary(IAudiologyInstrument justChanged, IAudiologyInstrument otherSide)
    {
      if (!IsSyncingFrequencyTranslation && SupportedSide == Side.Binaural)
      {
        // The finally block clears the guard even when ResolveDifferences throws, so later syncs
        // are not blocked.
        try
        {
          IsSyncingFrequencyTranslation = true;
          FrequencyTranslation.ResolveDifferences(justChanged, otherSide);
        }
        finally
        {
          IsSyncingFrequencyTranslation = false;
        }
      }
    }

    /// <summary>
    /// Keep E2E adjustments in sync between binaural sides.
    /// </summary>
    public bool IsKeepingE2EInSync { get; set; }
    /// <summary>
    /// Keep voice indicators in sync between binaural sides.
    /// </summary>
    public bool IsKeepingIndicatorsInSync { get; set; }
    /// <summary>
    /// Keep all adjustments in sync between binaural sides(not including
    /// E2E and voice indicators)
    /// </summary>
    public bool IsKeepingAdjustmentsInSync { get; set; }

    private bool _preventReentry_SyncE2EIfNecessary = false;
    /// <summary>
    /// True only for a non-null instrument that supports at least one of the three wireless-related
    /// features and is neither mid firmware upgrade nor flagged as not processed after a factory
    /// reset. It decides whether phone-offset mediators are built.
    /// </summary>
    private static bool IsValidWireless(IAudiologyInstrument ai)
    {
      if (ai != null &&
          (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralSynchronization)
          || ai.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization)
          || ai.Definition.SupportsAudiologyFeature(AudiologyFeature.RealTimeAudiologyUsageStatus)))
      {
        if (((IFittingMdaV1)ai.FittingMDA).HAFirmwareUpgradeInProgress == false && ai.NotProcessedDueToFactoryReset == false)
        {
          return true;
        }
      }
      return false;
    }

    private void SyncE2EIfNecessary(IAudiologyInstrument justChanged, IAudiologyInstrument otherSide)
    {
      // E2E sync runs only when the flag is on, the fitting is binaural, no E2E sync is already
      // running, and neither aid is in test mode.
      if (IsKeepingE2EInSync && SupportedSide == Side.Binaural && !_preventReentry_SyncE2EIfNecessary && !((IFittingMdaV1)justChanged.FittingMDA).AidInTestMode && !((IFittingMdaV1)otherSide.FittingMDA).AidInTestMode)
      {
        _preventReentry_SyncE2EIfNecessary = true;
        try
        {
          E2ESynchronizer.ResolveDifferences(justChanged, otherSide);
        }
        finally
        {
          _preventReentry_SyncE2EIfNecessary = false;
        }
      }
      else if(otherSide == null)
      {
        //If it is a monaural situation and a feature with E2E has changed, we may need to update E2E effect adjusments
        E2ESynchronizer.UpdateE2EAdjustmentsInMonauralFitting(justChanged);
      }
    }

    /// <summary>
    /// Makes at most one ResolveDifferences call. It runs the voice-indicator sync when both sides
    /// support VoicePhrases and indicators are kept in sync; otherwise it runs the general
    /// adjustment sync when that flag is on. Both calls pass false as the third argument.
    /// </summary>
    private void SyncBinauralIfNecessary(IAudiologyInstrument justChanged, IAudiologyInstrument otherSide)
    {
      bool binauralSynced = false;
      if (IsKeepingIndicatorsInSync && SupportedSide == Side.Binaural &&
          justChanged.Definition.SupportsAudiologyFeature(AudiologyFeature.VoicePhrases) &&
          otherSide.Definition.SupportsAudiologyFeature(AudiologyFeature.VoicePhrases))
      {
        BinauralSynchronizer.ResolveDifferences(justChanged, otherSide, false);
        binauralSynced = true;
      }

      //  We only care about adjustment change events when the indicators have not changed.
      if (IsKeepingAdjustmentsInSync && SupportedSide == Side.Binaural && !binauralSynced)
      {
        BinauralSynchronizer.ResolveDifferences(justChanged, otherSide, false);
        binauralSynced = true;
      }
    }

    private bool _preventReentry_SynchronizeToLowerReserveGainAfterBestFit = false;
    
    /// <summary>
    /// Called when any change in a flushed batch carried a best-fit operation. It is guarded
    /// against re-entry and limited to binaural fittings with E2E sync on; right is passed first
    /// and left second.
    /// </summary>
    private void SynchronizeToLowerReserveGainAfterBestFit()
    {
      if (IsKeepingE2EInSync && SupportedSide == Side.Binaural && !_preventReentry_SynchronizeToLowerReserveGainAfterBestFit)
      {
        _preventReentry_SynchronizeToLowerReserveGainAfterBestFit = true;
        try
        {
          E2ESynchronizer.SynchronizeReserveGain(_rightInstrument.Instrument, _leftInstrument.Instrument);
        }
        finally
        {
          _preventReentry_SynchronizeToLowerReserveGainAfterBestFit = false;
        }
      }
    }

    /// <summary>
    /// Binds one side's audiology instrument and rebuilds everything that depends on the pair. The
    /// steps run inside an adjustment-change transaction on ai and a binaural event transaction, so
    /// FittingDataChanged events raised while binding are flushed only when the using block ends.
    /// The Changing event fires before binding and the Changed events fire after the transactions
    /// close. Binding the second side is what can make SupportedSide Binaural and create the
    /// binaural instrument.
    /// </summary>
    public void BindToInstrument(IAudiologyInstrument ai, FittingInstrumentSource source,
         IDataLog dataLog, Side side, AudiogramComposer audiogramComposer, int memoryIndex)
    {
      // E2E and indicator sync are switched off here, and nothing in this method turns them on
      // again; IsKeepingAdjustmentsInSync keeps its value.
      IsKeepingE2EInSync = false;
      IsKeepingIndicatorsInSync = false;
      // Makes SideToUseWhenBinauralIsAskedFor pick the opposite side until the end of this method.
      _InitializingSide = side;

      // If we have an old binaural instrument from before, we want to clean it up before
      // we bring in the new instrument sides (i.e. so any on-off binding ends are called).
      BinauralInstrumentBuilder.DisposeBinauralInstrument(_binauralInstrument);
      _binauralInstrument = null;
      _audiogramComposer = audiogramComposer;
      // Dropped so that the next BackgroundInSituAudiogram read copies it from the newly bound
      // audiogram.
      _backgroundInSituAudiogram = null;

      FittingInstrument fi = GetInstrument(side);
      // otherFi is always the right side and cannyFi the left, whichever side is being bound; fi
      // is the one actually bound.
      FittingInstrument otherFi = GetInstrument(Side.Right);
      FittingInstrument cannyFi = GetInstrument(Side.Left);

      // ensure we end up with a single lockstep portion with no interruptions.
      using (ai.BeginAdjustmentChangeTransaction())
      using (CreateBinauralEventTransaction(string.Empty))
      {
        switch (side)
        {
          case Side.Right:
            OnRightInstrumentChanging();
            break;
          case Side.Left:
            OnLeftInstrumentChanging();
            break;
        }

        fi.BindToInstrument(ai, source);
        fi.DataLogSideManager.BindToDataLog(dataLog);

        // An invalid instrument ends binding here. Both transactions still close, but nothing
        // after the using block runs, including the Changed events and the reset of
        // _InitializingSide.
        if (!CommonFittingDataFunctions.IsValidFittingInstrument(fi))
        {
          return;
        }

        // the coupler type, viewmode, input stimulus, binaural mode and binaural correction are no longer fitting
        // parameters on a per instrument basis, set coupler, viewmode, input stimulus, and binaural correction
        Coupler = fi.ModelAndTargetParameters.Coupler;
        // Together with the coupler line above, these setters write the bound side's values to
        // both sides. The last side bound therefore decides the shared coupler, view mode, input
        // stimulus and binaural correction.
        ViewMode = fi.ModelAndTargetParameters.ViewMode;
        InputStimulus = fi.ModelAndTargetParameters.InputStimulus;
        BinauralCorrection = fi.ModelAndTargetParameters.BinauralCorrection;
        // Both sides share the composer's main audiogram object, and _tempAudiogram makes the
        // Audiogram property return it until binding finishes.
        _leftInstrument.Audiogram = audiogramComposer.MainAudiogram;
        _rightInstrument.Audiogram = audiogramComposer.MainAudiogram;
        _tempAudiogram = audiogramComposer.MainAudiogram;
        // Reading InSituAudiogramManager here creates it on first use, seeded with the current
        // Audiogram, which is the temporary one just set.
        InSituAudiogramManager.RefreshAudiogram(_audiogramComposer.MainAudiogram);

        // Recomputed from both sides on every bind; the memory index is applied only to the side
        // being bound.
        _supportedSide = CommonFittingDataFunctions.GetSupportedSide(GetInstrument(Side.Right), GetInstrument(Side.Left));
        fi.CurrentMemoryIndex = memoryIndex;

        if (SupportedSide == Side.Binaural)
        {
          FittingInstrument RightFi = GetInstrument(Side.Right), LeftFi = GetInstrument(Side.Left);
          IAudiologyInstrument rightAi = RightFi.Instrument, leftAi = LeftFi.Instrument;
          // A binaural instrument is built only when neither side is IsRenoSSI and the builder
          // accepts the pair; otherwise it stays null even in a binaural fitting.
          if (!GetInstrument(Side.Right).IsRenoSSI && !GetInstrument(Side.Left).IsRenoSSI && BinauralInstrumentBuilder.CanCreateBinauralInstrument(leftAi, rightAi))
          {
            _binauralInstrument = BinauralInstrumentBuilder.CreateBinauralInstrument(leftAi, rightAi);
          }
          else
          {
            // Bind to instruments failed; can not make binaural instrument.
            _binauralInstrument = null;
          }
          // Create/destroy _PhoneOffsetEnabled mediators if conditions for wireless binaural wants to be satisfied
          CreatePhoneOffsetMediators();
        }

        // Clears the binaural instrument for monaural results; the previous one was already
        // disposed at the start.
        if (SupportedSide != Side.Binaural)
        {
          _binauralInstrument = null;
        }

        fi.SelfDiagnosisSideManager.Refresh();
        otherFi.FittingSupportedSide = _supportedSide; // Handles both monaural and binaural, current memory handled below, fixes flashing of information in display Awp#39735
        cannyFi.FittingSupportedSide = _supportedSide; // Handles both monaural and binaural, current memory handled below, fixes flashing of information in display Awp#39735
        TargetVariableProvider targetVariableProvider = new TargetVariableProvider(cannyFi, otherFi, _targetManager);
        if (otherFi.Instrument != null)
        {
          // Response-modified events of music memories with self-learning are suppressed while
          // services are registered. They are re-enabled only after the using block closes, so the
          // binaural flush also runs with them suppressed.
          SuppressGainChangeEventInMusicMemories(otherFi, true);
          // The controller is created once, from whichever side first offers
          // ITinnitusUserControlFeature, with right checked before left.
          if (null == _reserveOutputStepSizeBinauralController && null != otherFi.Instrument.GetFeature<ITinnitusUserControlFeature>())
          {
            _reserveOutputStepSizeBinauralController = otherFi.Instrument.GetFeature<ITinnitusUserControlFeature>().CreateNewReserveOutputStepSizeBinauralController();
          }
          if (null != _reserveOutputStepSizeBinauralController)
          {
            _reserveOutputStepSizeBinauralController.RightE2EFeature = otherFi.Instrument.GetFeature<ITinnitusE2EFeature>();
            _reserveOutputStepSizeBinauralController.RightUserControlFeature = otherFi.Instrument.GetFeature<ITinnitusUserControlFeature>();
          }
          // Registration happens even when no controller exists yet, in which case null is passed.
          otherFi.Instrument.ExternalServices.RegisterService<IReserveOutputStepSizeBinauralController>(_reserveOutputStepSizeBinauralController);
          // Both sides share the one TargetVariableProvider built from left and right for this
          // bind.
          otherFi.Instrument.ExternalServices.RegisterService<INonAcousticTargetMatchVariableProvider>(targetVariableProvider);
          otherFi.Instrument.ExternalServices.RegisterService(EarToEarWrap);
          // Recomputes indicator and alert availability with a list holding only IndicatorID.None,
          // after the ear-to-ear wrapper has been registered.
          CommonAdjustmentFunctions.CalculateAvailableIndicatorAndAlertState(otherFi.Instrument, true, new List<IndicatorID> { IndicatorID.None });
        }
        if (cannyFi.Instrument != null)
        {
          SuppressGainChangeEventInMusicMemories(cannyFi, true);
          if (null == _reserveOutputStepSizeBinauralController && null != cannyFi.Instrument.GetFeature<ITinnitusUserControlFeature>())
          {
            _reserveOutputStepSizeBinauralController = cannyFi.Instrument.GetFeature<ITinnitusUserControlFeature>().CreateNewReserveOutputStepSizeBinauralController();
          }
          if (null != _reserveOutputStepSizeBinauralController)
          {
            _reserveOutputStepSizeBinauralController.LeftE2EFeature = cannyFi.Instrument.GetFeature<ITinnitusE2EFeature>();
            _reserveOutputStepSizeBinauralController.LeftUserControlFeature = cannyFi.Instrument.GetFeature<ITinnitusUserControlFeature>();
          }
          cannyFi.Instrument.ExternalServices.RegisterService<IReserveOutputStepSizeBinauralController>(_reserveOutputStepSizeBinauralController);
          cannyFi.Instrument.ExternalServices.RegisterService<INonAcousticTargetMatchVariableProvider>(targetVariableProvider);
          cannyFi.Instrument.ExternalServices.RegisterService(EarToEarWrap);
          CommonAdjustmentFunctions.CalculateAvailableIndicatorAndAlertState(cannyFi.Instrument, true, new List<IndicatorID> { IndicatorID.None });
        }

        // Managers are reinitialised with right first and left second, once both sides' services
        // are registered.
        _realTimeManager.Initialize(otherFi, cannyFi);
        _realTimeCaptureManager.Initialize(_realTimeManager, this);
        _environmentManager.Reset(otherFi.Instrument, cannyFi.Instrument);
        _realEarMeasurementManager.Initialize();
        AdvancedRealEarMeasurementManager.Initialize();
        _selfDiagnosisManager.Initialize();
        _voiceIndicatorsDownloadManager.Initialize();

        // Only this manager receives the side being bound.
        _selfLearningManager.Initialize(side);
      }

      // Runs after the binaural transaction has flushed, restoring normal gain-change handling in
      // the music memories of both sides.
      SuppressGainChangeEventInMusicMemories(otherFi, false);
      SuppressGainChangeEventInMusicMemories(cannyFi, false);

      switch (side)
      {
        case Side.Right:
          OnRightInstrumentChanged();
          break;
        case Side.Left:
          OnLeftInstrumentChanged();
          break;
      }

      // Raised after the side's Changed event, so handlers see both sides updated;
      // OnBinauralInstrumentChanged registers the binaural instrument for undo tracking first.
      if (SupportedSide == Side.Binaural)
      {
        OnBinauralInstrumentChanged();
      }

      // Ends the binding window, so Audiogram goes back to reading from an instrument instead of
      // the temporary reference.
      _InitializingSide = Side.None;
      _tempAudiogram = null;
    }

    /// <summary>
    /// Suppresses the gain change event in music memories so not to clear valid digitalgain for music memories.
    /// </summary>
    /// <param name="fittingInst">The fitting inst.</param>
    /// <param name="suppressResponseModifiedEvent">if set to <c>true</c> [suppress response modified event].</param>
    private void SuppressGainChangeEventInMusicMemories(FittingInstrument fittingInst, bool suppressResponseModifiedEvent)
    {
      // A null fitting instrument or an unbound one is ignored.
      IAudiologyInstrument ai = fittingInst?.Instrument;
      if (ai == null)
      {
        return;
      }

      // Only memories whose environment is a music environment and that have a SelfLearning object
      // are touched.
      var musicMemories = ai.Memories.Where(x => x.MemoryEnvironment.IsMusicMECOEnvironment() && x.SelfLearning != null);
      foreach (var memory in musicMemories)
      {
        memory.SelfLearning.SuppressResponseModifiedEvent = suppressResponseModifiedEvent;
      }
    }

    /// <summary>
    /// Create or destroy _PhoneOffsetEnabled mediators based on current conditions of instruments
    /// </summary>
    private void CreatePhoneOffsetMediators()
    {
      // Existing mediators are disposed and dropped on every call, so repeated calls do not
      // accumulate them.
      foreach (PhoneOffsetEnabledMediator m in _PhoneOffsetEnabledMediators)
      {
        m.Dispose();
      }
      _PhoneOffsetEnabledMediators.Clear();

      // New mediators are made only when both sides pass IsValidWireless.
      if (IsValidWireless(_leftInstrument.Instrument) && IsValidWireless(_rightInstrument.Instrument))
      {
        IEnumerable<int> visibleMemIndices = MemoriesUtils.GetVisibleMemoryIndicesForAllInstruments(_leftInstrument.Instrument, _rightInstrument.Instrument);
        // Creates two mediators per visible memory index, one for the memory adjustment and one
        // for its single-phone-offset filtered variant. Example: visible indices 0 and 2 give four
        // mediators.
        foreach (int memIndex in visibleMemIndices)
        {
          string adjustmentName = FittingInstrument.GetMemoryAdjustmentName(memIndex);
          _PhoneOffsetEnabledMediators.Add(new PhoneOffsetEnabledMediator(_leftInstrument.Instrument.GetMemory(memIndex), _rightInstrument.Instrument.GetMemory(memIndex), _leftInstrument.GetAdjustment(adjustmentName), _rightInstrument.GetAdjustment(adjustmentName)));

          adjustmentName = FittingInstrument.GetFilteredMemoryAdjustmentName(memIndex, MemoryAdjustmentFilter.SinglePhoneOffset);
          _PhoneOffsetEnabledMediators.Add(new PhoneOffsetEnabledMediator(_leftInstrument.Instrument.GetMemory(memIndex), _rightInstrument.Instrument.GetMemory(memIndex), _leftInstrument.GetAdjustment(adjustmentName), _rightInstrument.GetAdjustment(adjustmentName)));
        }
      }
    }

    /// <summary>
    /// Subscribers to the instrument events below are stored in WeakMulticastDelegate fields
    /// through explicit add and remove accessors.
    /// </summary>
    private WeakMulticastDelegate<EventHandler> _RightInstrumentChanged;

    [WeakEvent("_RightInstrumentChanged")]
    public event EventHandler RightInstrumentChanged
    {
      add
      {
        WeakMulticastDelegate<EventHandler>.Add(ref _RightInstrumentChanged, value);
      }
      remove
      {
        WeakMulticastDelegate<EventHandler>.Remove(ref _RightInstrumentChanged, value);
      }
    }

    private void OnRightInstrumentChanged()
    {
      if (_RightInstrumentChanged != null)
      {
        _RightInstrumentChanged.Invoke(this, EventArgs.Empty);
      }
    }

    private WeakMulticastDelegate<EventHandler> _LeftInstrumentChanged;

    [WeakEvent("_LeftInstrumentChanged")]
    public event EventHandler LeftInstrumentChanged
    {
      add
      {
        WeakMulticastDelegate<EventHandler>.Add(ref _LeftInstrumentChanged, value);
      }
      remove
      {
        WeakMulticastDelegate<EventHandler>.Remove(ref _LeftInstrumentChanged, value);
      }
    }

    private void OnLeftInstrumentChanged()
    {
      if (_LeftInstrumentChanged != null)
      {
        _LeftInstrumentChanged.Invoke(this, EventArgs.Empty);
      }
    }

    private WeakMulticastDelegate<EventHandler> _rightInstrumentChanging;

    [WeakEvent("_rightInstrumentChanging")]
    public event EventHandler RightInstrumentChanging
    {
      add
      {
        WeakMulticastDelegate<EventHandler>.Add(ref _rightInstrumentChanging, value);
      }
      remove
      {
        WeakMulticastDelegate<EventHandler>.Remove(ref _rightInstrumentChanging, value);
      }
    }

    private void OnRightInstrumentChanging()
    {
      if (_rightInstrumentChanging != null)
      {
        _rightInstrumentChanging.Invoke(this, EventArgs.Empty);
      }
    }

    private WeakMulticastDelegate<EventHandler> _leftInstrumentChanging;

    [WeakEvent("_leftInstrumentChanging")]
    public event EventHandler LeftInstrumentChanging
    {
      add
      {
        WeakMulticastDelegate<EventHandler>.Add(ref _leftInstrumentChanging, value);
      }
      remove
      {
        WeakMulticastDelegate<EventHandler>.Remove(ref _leftInstrumentChanging, value);
      }
    }

    private void OnLeftInstrumentChanging()
    {
      if (_leftInstrumentChanging != null)
      {
        _leftInstrumentChanging.Invoke(this, EventArgs.Empty);
      }
    }

    private WeakMulticastDelegate<EventHandler> _BinauralInstrumentChanged;

    [WeakEvent("_BinauralInstrumentChanged")]
    public event EventHandler BinauralInstrumentChanged
    {
      add
      {
        WeakMulticastDelegate<EventHandler>.Add(ref _BinauralInstrumentChanged, value);
      }
      remove
      {
        WeakMulticastDelegate<EventHandler>.Remove(ref _BinauralInstrumentChanged, value);
      }
    }

    /// <summary>
    /// The binaural instrument, if any, is registered for undo tracking before subscribers are told
    /// it changed.
    /// </summary>
    private void OnBinauralInstrumentChanged()
    {
      if (BinauralInstrument != null)
      {
        GlobalFittingData.Instance.AddInstrumentToTrackableUndoItems(BinauralInstrument);
      }
      if(_BinauralInstrumentChanged != null)
      {
        _BinauralInstrumentChanged.Invoke(this, EventArgs.Empty);
      }
    }

    public event EventHandler ReceiverChangeCompleted;

    /// <summary>
    /// Raised with a null sender, unlike the other events here.
    /// </summary>
    public void FireReceiverChangeCompleted()
    {
      if (ReceiverChangeCompleted != null)
        ReceiverChangeCompleted(null, EventArgs.Empty);
    }

    /// <summary>
    /// Stays None until BindToInstrument computes it from both sides.
    /// </summary>
    private Side _supportedSide = Side.None;

    public Side SupportedSide
    {
      get
      {
        return _supportedSide;
      }
    }

    /// <summary>
    /// Binaural or None throws ArgumentException, so callers must split binaural requests into
    /// single sides first.
    /// </summary>
    public FittingInstrument GetInstrument(Side side)
    {
      switch (side)
      {
        case Side.Right:
          return _rightInstrument;
        case Side.Left:
          return _leftInstrument;
        default:
          throw new ArgumentException("Side must be right or left");
      }
    }

    /// <summary>
    /// Keeps the side's current memory and its max-stable-gain provider on the same index; the next
    /// method moves only the provider.
    /// </summary>
    public void SetCurrentMemoryIndex(Side side, int memoryIndex)
    {
      FittingInstrument fi = GetInstrument(side);
      fi.CurrentMemoryIndex = memoryIndex;
      fi.MaxStableGainDataProvider.CurrentMemoryIndex = memoryIndex;
    }

    public void SetMaxStableGainDataProviderCurrentMemoryIndex(Side side, int memoryIndex)
    {
      FittingInstrument fi = GetInstrument(side);
      fi.MaxStableGainDataProvider.CurrentMemoryIndex = memoryIndex;
    }


    private WeakMulticastDelegate<EventHandler<BinauralFittingDataChangedEventArgs>> _BinauralFittingDataChanged;

    [WeakEvent("_BinauralFittingDataChanged")]
    public event EventHandler<BinauralFittingDataChangedEventArgs> BinauralFittingDataChanged
    {
      add
      {
        WeakMulticastDelegate<EventHandler<BinauralFittingDataChangedEventArgs>>.Add(ref _BinauralFittingDataChanged, value);
      }
      remove
      {
        WeakMulticastDelegate<EventHandler<BinauralFittingDataChangedEventArgs>>.Remove(ref _BinauralFittingDataChanged, value);
      }
    }

    private void OnBinauralFittingDataChanged(BinauralFittingDataChangedEventArgs e)
    {
      if (_BinauralFittingDataChanged != null)
      {
        _BinauralFittingDataChanged.Invoke(this, e);
      }
    }

    /// <summary>
    /// Every per-side change is queued. It is flushed immediately only when no binaural transaction
    /// is open; otherwise the outermost transaction's Dispose flushes it.
    /// </summary>
    private void FittingInstrument_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
    {
      _changesInCurrentTransaction.Add(e);
      if (_BinauralTransactionCounter == 0)
      {
        FirePendingEvents();
      }
    }

    /// <summary>
    /// Counts open BinauralEventTransaction objects. FirePendingEvents also raises it while
    /// syncing, so changes made by the syncs are not flushed recursively.
    /// </summary>
    private int _BinauralTransactionCounter = 0;
    /// <summary>
    /// Holds changes collected since the last flush; it is replaced by a new list after each flush.
    /// </summary>
    private List<FittingInstrument.FittingDataChangedEventArgs> _changesInCurrentTransaction = new List<FittingInstrument.FittingDataChangedEventArgs>();

    internal void FirePendingEvents()
    {
      // Nothing happens while either side still has its own changed events pending, and the queue
      // keeps growing until both sides are clear.
      if (_leftInstrument.ChangedEventsPending == false && _rightInstrument.ChangedEventsPending == false)
      {
        // The flags are summarised from the queued changes before subscribers run, so the event
        // reports only the original edits.
        var args = new BinauralFittingDataChangedEventArgs(_changesInCurrentTransaction);

        // Subscribers run before any of the synchronisation below.
        OnBinauralFittingDataChanged(args);
        try
        {
          // Holding the counter above zero makes changes raised by the sync calls just queue up
          // instead of re-entering this method.
          _BinauralTransactionCounter++;

          // *** Frequency Translation ***
          FittingInstrument.FittingDataChangedEventArgs firstLeftChange = _changesInCurrentTransaction.Find((s) => { return s.changedInstrument.Side == Side.Left; });
          FittingInstrument.FittingDataChangedEventArgs firstRightChange = _changesInCurrentTransaction.Find((s) => { return s.changedInstrument.Side == Side.Right; });
          // Frequency translation is synced only when every queued change came from one side, and
          // only if the first queued change reports that the enabled state changed. Example: two
          // left changes and no right change qualify; one left and one right change do not.
          if ((firstLeftChange == null && firstRightChange != null) || (firstRightChange == null && firstLeftChange != null))
          {
            var changed = _changesInCurrentTransaction[0];
            if (changed.freqTranslationEnabledChanged.HasValue)
            {
              var side = changed.changedInstrument.Side;
              SyncFrequencyTranslationIfNecessary(GetInstrument(side).Instrument, GetInstrument(GetOtherSide(side)).Instrument);
            }
          }

          // *** Make sure binaural instruments are in sync. ***
          foreach (FittingInstrument.FittingDataChangedEventArgs ea in _changesInCurrentTransaction)
          {
            if (ea.e2eSyncRequired)
            {
              var side = ea.changedInstrument.Side;
              SyncE2EIfNecessary(GetInstrument(side).Instrument, GetInstrument(GetOtherSide(side)).Instrument);
              if (!ea.binauralSyncRequired)
                break;
            }
            if (ea.binauralSyncRequired)
            {
              var side = ea.changedInstrument.Side;
              SyncBinauralIfNecessary(GetInstrument(side).Instrument, GetInstrument(GetOtherSide(side)).Instrument);
              break;
            }
          }
          // Any best fit in the batch triggers the reserve-gain sync once, after the other syncs.
          if (_changesInCurrentTransaction.Any(change => change.bestFitOperation != null))
          {
            SynchronizeToLowerReserveGainAfterBestFit();
          }
        }
        finally
        {
          _BinauralTransactionCounter--;
        }

        // Changes queued during the syncs above were added to the old list, so replacing it here
        // means they never produce a second BinauralFittingDataChanged.
        _changesInCurrentTransaction = new List<FittingInstrument.FittingDataChangedEventArgs>();

        // Deferred work registered by subscribers runs last, after all handlers and syncs.
        args.RunDeferredFunctions();
      }
    }

    /// <summary>
    /// Each transaction opens per-side event transactions and holds the flush until it is disposed.
    /// Transactions can nest, and only the outermost dispose flushes.
    /// </summary>
    public IDisposable CreateBinauralEventTransaction(Func<string> getUndoText)
    {
      return new BinauralEventTransaction(getUndoText, this);
    }

    /// <summary>
    /// The string is wrapped in a lambda; an empty or null string means no undo transaction is
    /// opened.
    /// </summary>
    public IDisposable CreateBinauralEventTransaction(string getUndoText)
    {
      return CreateBinauralEventTransaction(() => getUndoText);
    }

    public class BinauralFittingDataChangedEventArgs : System.EventArgs
    {
      public BinauralFittingDataChangedEventArgs(List<FittingInstrument.FittingDataChangedEventArgs> changesDuringTransaction)
      {
        // Summarises a batch of per-side changes, recording a best fit from any side and target
        // and model changes per side. Example: a right target change plus a left model change give
        // AutoCenterRequired true, GetTargetsChanged(Right) true and GetRMSErrorChanged(Left)
        // true.
        leftTargetsChanged = rightTargetsChanged = leftModelChanged = rightModelChanged = bestFitRun = false;
        foreach (var fi in changesDuringTransaction)
        {
          bestFitRun |= fi.bestFitOperation != null;
          // A change from a side other than Left or Right still counts toward bestFitRun but sets
          // no per-side flag.
          if (Side.Right == fi.changedInstrument.Side)
          {
            rightTargetsChanged |= fi.targetsChanged;
            rightModelChanged |= fi.modelChanged;
          }
          else if (Side.Left == fi.changedInstrument.Side)
          {
            leftTargetsChanged |= fi.targetsChanged;
            leftModelChanged |= fi.modelChanged;
          }
        }
      }

      public BinauralFittingDataChangedEventArgs(bool leftTargetsChanged, bool rightTargetsChanged, bool leftModelChanged, bool rightModelChanged, bool bestFitRun)
      {
        this.leftTargetsChanged = leftTargetsChanged;
        this.rightTargetsChanged = rightTargetsChanged;
        this.leftModelChanged = leftModelChanged;
        this.rightModelChanged = rightModelChanged;
        this.bestFitRun = bestFitRun;
      }

      private readonly bool leftTargetsChanged = false;
      private readonly bool rightTargetsChanged = false;
      private readonly bool leftModelChanged = false;
      private readonly bool rightModelChanged = false;
      private readonly bool bestFitRun = false;

      /// <summary>
      /// Auto-centering is needed when targets changed on either side or a best fit ran; model-only
      /// changes do not require it.
      /// </summary>
      public bool AutoCenterRequired
      {
        get
        {
          return leftTargetsChanged || rightTargetsChanged || bestFitRun;
        }
      }

      public bool GetTargetsChanged(Side side)
      {
        return new GenericPair<bool>(leftTargetsChanged, rightTargetsChanged).GetValue(side);
      }

      public bool GetModelChanged(Side side)
      {
        return new GenericPair<bool>(leftModelChanged, rightModelChanged).GetValue(side);
      }

      /// <summary>
      /// A change to either the targets or the model counts as a change to the RMS error.
      /// </summary>
      public bool GetRMSErrorChanged(Side side)
      {
        return GetTargetsChanged(side) || GetModelChanged(side);
      }

      public delegate void DeferredFunction();

      private readonly List<DeferredFunction> deferredFunctions = new List<DeferredFunction>();
      /// <summary>
      /// Lets an event handler queue work to run after every handler of this event and the binaural
      /// syncs have finished.
      /// </summary>
      public void RunAfterAllEventHandlers(DeferredFunction func)
      {
        deferredFunctions.Add(func);
      }

      internal void RunDeferredFunctions()
      {
        deferredFunctions.ForEach(f => f());
      }
    }

    public class BinauralEventTransaction : IDisposable
    {
      private readonly FittingDataManager _fittingDataManager;
      private readonly IDisposable _leftTransaction;
      private readonly IDisposable _rightTransaction;
      private readonly string _undoText;
      private readonly bool _isUndoTransaction;

      /// <summary>
      /// getUndoText is invoked once, here, so the undo text is fixed at construction. The counter
      /// is raised before the per-side transactions open, so changes reported while they are open
      /// are queued.
      /// </summary>
      public BinauralEventTransaction(Func<string> getUndoText, FittingDataManager fittingDataManager)
      {
        _undoText = getUndoText();
        _fittingDataManager = fittingDataManager;
        _fittingDataManager._BinauralTransactionCounter++;

        if (!string.IsNullOrEmpty(_undoText))
        {
          _isUndoTransaction = true;
          // The binaural undo transaction begins with an empty name; the real text is passed when
          // it ends.
          GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(string.Empty, Side.Binaural);
        }
        else
        {
          _isUndoTransaction = false;
        }
        // Left opens before right, and Dispose closes them in the reverse order.
        _leftTransaction = _fittingDataManager._leftInstrument.CreateEventTransaction();
        _rightTransaction = _fittingDataManager._rightInstrument.CreateEventTransaction();
      }

      public void Dispose()
      {
        // The nested finally blocks make sure that closing the left transaction, decrementing the
        // counter and ending the undo transaction all run even if closing a side throws.
        try
        {
          _rightTransaction.Dispose();
        }
        finally
        {
          try
          {
            _leftTransaction.Dispose();
          }
          finally
          {
            _fittingDataManager._BinauralTransactionCounter--;
            // Only the outermost transaction flushes queued events and then refreshes each
            // phone-offset mediator's enabled state.
            if (_fittingDataManager._BinauralTransactionCounter == 0)
            {
              _fittingDataManager.FirePendingEvents();

              // Enabling of these adjustments might change during the transaction, so refresh
              // their enabling states once all changes have been seen.
              foreach (PhoneOffsetEnabledMediator m in _fittingDataManager._PhoneOffsetEnabledMediators)
              {
                m.RefreshPhoneOffsetEnabledStatus();
              }
            }

            // The undo transaction closes last, after the flush, so changes made by the binaural
            // syncs fall inside it.
            if (_isUndoTransaction)
            {
              GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(Side.Binaural, _undoText);
            }
          }
        }
      }
    }

    private readonly TargetTabUserPreferencesFacade _targetPrefs;

    /// <summary>
    /// Lets subscribers of DefaultInputStimulusChanged veto the automatic switch to a new preferred
    /// stimulus by setting PreventAutomaticChange.
    /// </summary>
    public class DefaultInputStimulusChangedEventArgs : EventArgs
    {
      public bool PreventAutomaticChange { get; set; }
      public InputStimulus NewDefaultInputStimulus { get; internal set; }
    }

    public event EventHandler<DefaultInputStimulusChangedEventArgs> DefaultInputStimulusChanged;

    private InputStimulus _inputStimulus;
    public InputStimulus InputStimulus
    {
      get
      {
        return _inputStimulus;
      }
      // Each shared property keeps its own copy and pushes the value to both sides'
      // ModelAndTargetParameters. Both FittingInstrument objects are assigned in the constructor,
      // so this works even before a side is bound.
      set
      {
        _inputStimulus = value;
        GetInstrument(Side.Right).ModelAndTargetParameters.InputStimulus = value;
        GetInstrument(Side.Left).ModelAndTargetParameters.InputStimulus = value;
      }
    }

    private int _binauralCorrection;
    public int BinauralCorrection
    {
      get
      {
        return _binauralCorrection;
      }
      set
      {
        _binauralCorrection = value;
        GetInstrument(Side.Right).ModelAndTargetParameters.BinauralCorrection = value;
        GetInstrument(Side.Left).ModelAndTargetParameters.BinauralCorrection = value;
      }
    }

    /// <summary>
    /// Does nothing when the preference already matches. Otherwise the new correction is pushed to
    /// both sides, and each bound side reruns BestFitAll with false.
    /// </summary>
    void TargetPrefs_BinauralCorrectionChanged()
    {
      if (BinauralCorrection != _targetPrefs.BinauralCorrection)
      {
        BinauralCorrection = _targetPrefs.BinauralCorrection;
        if (_rightInstrument != null && _rightInstrument.Instrument != null)
          _rightInstrument.BestFitter.BestFitAll(false);
        if (_leftInstrument != null && _leftInstrument.Instrument != null)
          _leftInstrument.BestFitter.BestFitAll(false);
      }
    }

    void TargetPrefs_TargetInputStimulusChanged()
    {
      // When the preference equals the current stimulus, the change is allowed and the overrides
      // are still cleared. When it differs, DefaultInputStimulusChanged subscribers can veto it.
      bool allowChange = true;
      if (InputStimulus != _targetPrefs.TargetInputStimulus)
      {
        var args = new DefaultInputStimulusChangedEventArgs() { NewDefaultInputStimulus = _targetPrefs.TargetInputStimulus };
        if (DefaultInputStimulusChanged != null)
        {
          DefaultInputStimulusChanged(this, args);
        }

        if (args.PreventAutomaticChange)
        {
          allowChange = false;
        }
      }

      if (allowChange)
      {
        // The field is set directly instead of through the setter, so the sides' InputStimulus
        // values are not written. Each side only drops its override, inside one transaction, so a
        // single binaural event results.
        using (CreateBinauralEventTransaction(string.Empty))
        {
          _inputStimulus = _targetPrefs.TargetInputStimulus;
          _rightInstrument.ModelAndTargetParameters.ClearInputStimulusOverride();
          _leftInstrument.ModelAndTargetParameters.ClearInputStimulusOverride();
        }
      }
    }

    private Coupler _coupler;
    public Coupler Coupler
    {
      get
      {
        return _coupler;
      }
      set
      {
        _coupler = value;
        GetInstrument(Side.Right).ModelAndTargetParameters.Coupler = value;
        GetInstrument(Side.Left).ModelAndTargetParameters.Coupler = value;
      }
    }

    private ViewMode _viewMode;
    public ViewMode ViewMode
    {
      get
      {
        return _viewMode;
      }
      set
      {
        _viewMode = value;
        GetInstrument(Side.Right).ModelAndTargetParameters.ViewMode = value;
        GetInstrument(Side.Left).ModelAndTargetParameters.ViewMode = value;
      }
    }

    /// <summary>
    /// Returns false when no audiogram is available; otherwise validity is checked for side against
    /// that side's fitting formula.
    /// </summary>
    public bool IsAudiogramValid(Side side)
    {
      if (Audiogram == null)
      {
        return false;
      }
      return Audiogram.Valid(side, GetInstrument(side).ModelAndTargetParameters.FittingFormula);
    }

    private Audiogram _tempAudiogram;
    /// <summary>
    /// Returns an audiogram where one side is always the side being modified.
    /// Note that it is very possible to modify this audiogram and not send changes to hearing aids
    /// </summary>
    public Audiogram Audiogram
    {
      get
      {
        // During BindToInstrument the temporary audiogram wins. Otherwise a binaural fitting reads
        // from the right side, or from the side opposite the one being bound, and a monaural
        // fitting reads from its own side. With SupportedSide None, GetInstrument throws.
        if (_tempAudiogram != null)
        {
          return _tempAudiogram;
        }

        Side side = (SupportedSide == Side.Binaural) ? SideToUseWhenBinauralIsAskedFor : SupportedSide;

        return GetInstrument(side).Audiogram;
      }
    }

    protected void SetPrimaryInSituAudiogram(Audiogram audiogram, Side side)
    {
      // Replaces only the given side of the primary in-situ audiogram, taking that same side from
      // the source.
      Audiogram _audiogram = PrimaryInSituAudiogram.Audiogram;
      _audiogram.ReplaceSide(side, audiogram, side);
    }

    /// <summary>
    /// Processes the audiogram for each single side in side using that side's fitting formula,
    /// stores it in the composer, then assigns the composer's main audiogram to both instruments.
    /// Subscribers are notified before the background copy and the in-situ manager are updated.
    /// </summary>
    public void SetMainAudiogram(Audiogram audiogram, Side side, AudiogramMode mainAudiogramMode, bool isExternalChange)
    {
      foreach (Side s in side.GetSingleSideIterator())
      {
        AudiogramProcessor.DoAudiogramProcessing(audiogram, s, GetInstrument(s).ModelAndTargetParameters.FittingFormula);
      }

      AudiogramComposer.SetMainAudiogram(side, audiogram);

      Audiogram _audiogram = AudiogramComposer.MainAudiogram;
      AudiogramComposer.SetMainAudiogramMode(side, mainAudiogramMode);

      _leftInstrument.Audiogram = _audiogram;
      _rightInstrument.Audiogram = _audiogram;

      OnAudiogramChanged();

      // The background copy is updated only for non-in-situ modes, so it keeps the last
      // non-in-situ thresholds.
      if (mainAudiogramMode != AudiogramMode.InSitu)
      {
        SetBackgroundInSituAudiogram(side, _audiogram);
      }

      _inSituAudiogramManager.HandleAudiogramChange(side, _audiogram, isExternalChange);
    }

    public AudiogramMode GetMainAudiogramMode(Side side)
    {
      // Before any bind there is no composer, so the mode is reported as None.
      if (AudiogramComposer == null)
      {
        return AudiogramMode.None;
      }

      return AudiogramComposer.GetMainAudiogramMode(side);
    }

    public void SetMainAudiogramMode(Side side, AudiogramMode mainAudiogramMode)
    {
      // Binaural and None are rejected, since the mode and the threshold source are stored per
      // side.
      if (side != Side.Left && side != Side.Right)
      {
        throw new Exception("Cannot fire _MainAudiogramModeChanged event for invalid side");
      }

      // Sets the mode in the composer, then sets the side's MDA threshold source: InSitu for
      // in-situ mode and Standard for every other mode.
      AudiogramComposer.SetMainAudiogramMode(side, mainAudiogramMode);
      ((IFittingMdaV1)GetInstrument(side).Instrument.FittingMDA).AudiogramThresholdSource = mainAudiogramMode == AudiogramMode.InSitu ? AudiogramSource.InSitu : AudiogramSource.Standard;
    }

    private InSituAudiogramManager _inSituAudiogramManager;

    public FittingAudiogram PrimaryInSituAudiogram
    {
      get
      {
        return InSituAudiogramManager.PrimaryInSituAudiogram;
      }
    }

    /// <summary>
    /// Created on first read and seeded with the current Audiogram when one exists;
    /// BindToInstrument reads it during binding, so it is built then.
    /// </summary>
    public InSituAudiogramManager InSituAudiogramManager
    {
      get
      {
        if (_inSituAudiogramManager == null)
        {
          if (Audiogram != null)
          {
            _inSituAudiogramManager = new InSituAudiogramManager(Audiogram, this);
          }
          else
          {
            _inSituAudiogramManager = new InSituAudiogramManager(this);
          }
        }
        return _inSituAudiogramManager;
      }
    }

    public void UsePrimaryInSituAudiogramInFitting(Side side)
    {
      AudiogramMode audiogramMode = AudiogramMode.InSitu;
      // If the background and primary in-situ audiograms have equal curves, the fitting switches
      // to Regular mode instead of InSitu.
      if (Audiogram.AllCurvesAreEqual(BackgroundInSituAudiogram, PrimaryInSituAudiogram.Audiogram))
      {
        SetMainAudiogramMode(side, AudiogramMode.Regular);
        audiogramMode = AudiogramMode.Regular;
      }

      SetMainAudiogram(PrimaryInSituAudiogram.Audiogram, side, audiogramMode, false);
      _inSituAudiogramManager.UsePrimaryInSituAudiogramInFitting(side, audiogramMode);
    }

    /// <summary>
    /// Applies the primary in-situ audiogram to one or both sides and tells the in-situ manager
    /// which mode each side ended in. It then clears the undo stacks, so the switch cannot be
    /// undone.
    /// </summary>
    public void UsePrimaryInSituAudiogramInFittingAndBestFit(Side side)
    {
      AudiogramMode rightAudiogramMode = AudiogramMode.None;
      AudiogramMode leftAudiogramMode = AudiogramMode.None;
      if (side == Side.Binaural)
      {
        rightAudiogramMode = DoInSituAudiogramSet(Side.Left);
        leftAudiogramMode = DoInSituAudiogramSet(Side.Right);
      }
      else if (side == Side.Left)
      {
        rightAudiogramMode = DoInSituAudiogramSet(side);
      }
      else
      {
        leftAudiogramMode = DoInSituAudiogramSet(side);
      }
      if (side == Side.Binaural)
      {
        DoUpdateInSituAudiogramManagerOfBestFit(Side.Binaural, rightAudiogramMode, leftAudiogramMode);
      }
      else
      {
        DoUpdateInSituAudiogramManagerOfBestFit(side, (side == Side.Right) ? leftAudiogramMode : rightAudiogramMode, AudiogramMode.None);
      }
      GlobalFittingData.Instance.UndoMgr.ClearStacks();
    }

    private void DoUpdateInSituAudiogramManagerOfBestFit(Side side, AudiogramMode audiogramMode, AudiogramMode otherSideAudiogramMode)
    {
      _inSituAudiogramManager.UsePrimaryInSituAudiogramInFittingAndBestFit(side, audiogramMode, otherSideAudiogramMode);
    }

    /// <summary>
    /// Compares the background and primary in-situ audiograms for side after translation:
    /// bone-threshold curves when the BoneConducationGainRatio UI feature is on, otherwise ATL
    /// curves, plus UCL curves. Equal curves give Regular mode and anything else gives InSitu;
    /// either way the primary audiogram becomes the main audiogram for side.
    /// </summary>
    private AudiogramMode DoInSituAudiogramSet(Side side)
    {
      AudiogramMode audiogramMode = AudiogramMode.InSitu;
      Curve bt_atl = UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.BoneConducationGainRatio) ? Audiogram.TranslateBoneThresholdCurve(BackgroundInSituAudiogram.GetBoneThresholdCurve(side)) : Audiogram.TranslateATLCurve(BackgroundInSituAudiogram.GetATLCurve(side));
      Curve bt_ucl = Audiogram.TranslateUCLCurve(BackgroundInSituAudiogram.GetUCLCurve(side));
      Curve primtf_atl = UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.BoneConducationGainRatio) ? Audiogram.TranslateBoneThresholdCurve(PrimaryInSituAudiogram.Audiogram.GetBoneThresholdCurve(side)) : Audiogram.TranslateATLCurve(PrimaryInSituAudiogram.Audiogram.GetATLCurve(side));
      Curve primtf_ucl = Audiogram.TranslateUCLCurve(PrimaryInSituAudiogram.Audiogram.GetUCLCurve(side));
      if (CommonFittingDataFunctions.CheckCurveEquality(bt_atl, primtf_atl) && CommonFittingDataFunctions.CheckCurveEquality(bt_ucl, primtf_ucl))
      {
        SetMainAudiogramMode(side, AudiogramMode.Regular);
        audiogramMode = AudiogramMode.Regular;
      }

      SetMainAudiogram(PrimaryInSituAudiogram.Audiogram, side, audiogramMode, false);
      return audiogramMode;
    }

    private Audiogram _backgroundInSituAudiogram;

    public Audiogram BackgroundInSituAudiogram
    {
      get
      {
        // Built lazily as a copy of the current Audiogram, or left empty when none exists.
        // BindToInstrument clears the cache, so each bind starts from the new audiogram.
        if (_backgroundInSituAudiogram == null)
        {
          _backgroundInSituAudiogram = new Audiogram();
          if (Audiogram != null)
          {
            _backgroundInSituAudiogram = Audiogram?.CopyAudiogram();
          }
        }

        // Every read unprocesses both sides of the cached audiogram before returning it.
        AudiogramProcessor.UnprocessAudiogram(_backgroundInSituAudiogram, Side.Binaural);
        return _backgroundInSituAudiogram;
      }
    }

    private WeakMulticastDelegate<EventHandler> _BackgroundInSituAudiogramChanged;

    [WeakEvent("_BackgroundInSituAudiogramChanged")]
    public event EventHandler BackgroundInSituAudiogramChanged
    {
      add
      {
        WeakMulticastDelegate<EventHandler>.Add(ref _BackgroundInSituAudiogramChanged, value);
      }
      remove
      {
        WeakMulticastDelegate<EventHandler>.Remove(ref _BackgroundInSituAudiogramChanged, value);
      }
    }

    private void OnBackgroundInSituAudiogramChanged()
    {
      if (_BackgroundInSituAudiogramChanged != null)
      {
        _BackgroundInSituAudiogramChanged.Invoke(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Replaces only side in the background audiogram, taking the same side from audiogram, then
    /// notifies subscribers.
    /// </summary>
    public void SetBackgroundInSituAudiogram(Side side, Audiogram audiogram)
    {
      BackgroundInSituAudiogram.ReplaceSide(side, audiogram, side);

      OnBackgroundInSituAudiogramChanged();
    }

    public bool GetIsAudiogramInSitu(Side side)
    {
      if (GetMainAudiogramMode(side) == AudiogramMode.InSitu)
      {
        return true;
      }
      return false;
    }

    private WeakMulticastDelegate<EventHandler> _audiogramChanged;

    private void OnAudiogramChanged()
    {
      if (_audiogramChanged != null)
      {
        _audiogramChanged.Invoke(this, EventArgs.Empty);
      }
    }

    [WeakEvent("_audiogramChanged")]
    public event EventHandler AudiogramChanged
    {
      add
      {
        WeakMulticastDelegate<EventHandler>.Add(ref _audiogramChanged, value);
      }
      remove
      {
        WeakMulticastDelegate<EventHandler>.Remove(ref _audiogramChanged, value);
      }
    }

    /// <summary>
    /// Track Feedback Alert.
    /// </summary>
    /// <param name="haveFeedback">if set to <c>true</c> [have feedback].</param>
    public void TrackFeedbackAlert(bool haveFeedback)
    {
      // The tracker exists only between TrackFittingSessionStart and the session-end tracking, so
      // alerts outside a session are dropped.
      if (_fbcFeedbackAlertDataTracker != null)
      {
        _fbcFeedbackAlertDataTracker.Track(haveFeedback);
      }
    }

    private FBCFeedbackAlertDataTracker _fbcFeedbackAlertDataTracker = null;

    private bool _dataTrackingSessionStarted;

    /// <summary>
    /// Track the start of the session to Data Tracking.
    /// </summary>
    public void TrackFittingSessionStart()
    {
      // If single-sided fitting, we determine if we are ready only on one side.
      if (SupportedSide == Side.Binaural
        && (!IsFirmwareValid(GetInstrument(Side.Right).Instrument) || !IsFirmwareValid(GetInstrument(Side.Left).Instrument)))
      {
        return;
      }

      // A single-sided fitting is blocked only when its own side's firmware is invalid.
      if (SupportedSide == Side.Left && !IsFirmwareValid(GetInstrument(Side.Left).Instrument) ||
        SupportedSide == Side.Right && !IsFirmwareValid(GetInstrument(Side.Right).Instrument))
      {
        return;
      }

      // Tracking starts at most once per session, since _dataTrackingSessionStarted blocks repeats
      // until TrackDataOnSessionEnd, and every fitted side must have finished its full read. With
      // SupportedSide None, nothing is tracked.
      if (SupportedSide == Side.Binaural)
      {
        // If any ReadComplete does not exist, we are not ready to track because the data is not ready.
        ReadCompleteState readCompleteStateR = GetInstrument(Side.Right).ReadCompleteState;
        ReadCompleteState readCompleteStateL = GetInstrument(Side.Left).ReadCompleteState;
        if (!_dataTrackingSessionStarted && readCompleteStateR != null && readCompleteStateR.IsReadCompletelyFinished && readCompleteStateL != null && readCompleteStateL.IsReadCompletelyFinished)
        {
          // GetFittingData(true) also creates the session GUID that the end record reuses.
          TrackData.TrackFittingSessionStart(GetFittingData(true));
          TrackAutoRealEarEligible();
          TrackFrequencyTranslationEligible();
          TrackPatientHash();
          TrackFBCStatus();
          TrackTargetData(Side.Binaural, "Target Curves Start");
          // Created last, so feedback alerts are counted from this point until the session ends.
          _fbcFeedbackAlertDataTracker = new FBCFeedbackAlertDataTracker();
          _dataTrackingSessionStarted = true;
        }
      }
      else if (SupportedSide == Side.Right)
      {
        // If the Right ReadComplete does not exist, we are not ready to track because the data is not ready.
        ReadCompleteState readCompleteState = GetInstrument(Side.Right).ReadCompleteState;
        if (!_dataTrackingSessionStarted && readCompleteState != null && readCompleteState.IsReadCompletelyFinished)
        {
          TrackData.TrackFittingSessionStart(GetFittingData(true));
          TrackAutoRealEarEligible();
          TrackFrequencyTranslationEligible();
          TrackPatientHash();
          TrackFBCStatus();
          TrackTargetData(Side.Right, "Target Curves Start");
          _fbcFeedbackAlertDataTracker = new FBCFeedbackAlertDataTracker();
          _dataTrackingSessionStarted = true;
        }
      }
      else if (SupportedSide == Side.Left)
      {
        // If the Left ReadComplete does not exist, we are not ready to track because the data is not ready.
        ReadCompleteState readCompleteState = GetInstrument(Side.Left).ReadCompleteState;
        if (!_dataTrackingSessionStarted && readCompleteState != null && readCompleteState.IsReadCompletelyFinished)
        {
          TrackData.TrackFittingSessionStart(GetFittingData(true));
          TrackAutoRealEarEligible();
          TrackFrequencyTranslationEligible();
          TrackPatientHash();
          TrackFBCStatus();
          TrackTargetData(Side.Left, "Target Curves Start");
          _fbcFeedbackAlertDataTracker = new FBCFeedbackAlertDataTracker();
          _dataTrackingSessionStarted = true;
        }
      }
    }

    /// <summary>
    /// Builds target lists only for the sides included in side and sends both lists, with an
    /// excluded side giving an empty list. Pending-change assertions are suppressed on each side
    /// while its targets are refreshed.
    /// </summary>
    private void TrackTargetData(Side side, string featureKey)
    {
      List<TargetsData> dataTrackingRightTargetData = new List<TargetsData>();
      List<TargetsData> dataTrackingLeftTargetData = new List<TargetsData>();

      if (side.IsSideIncluded(Side.Left))
      {
        FittingInstrument leftFittingInstrument = GetInstrument(Side.Left);
        leftFittingInstrument.SuppressPendingChangeAssertions = true;
        BuildTargetData(dataTrackingLeftTargetData, leftFittingInstrument);
        leftFittingInstrument.SuppressPendingChangeAssertions = false;
      }
      if (side.IsSideIncluded(Side.Right))
      {
        FittingInstrument rightFittingInstrument = GetInstrument(Side.Right);
        rightFittingInstrument.SuppressPendingChangeAssertions = true;
        BuildTargetData(dataTrackingRightTargetData, rightFittingInstrument);
        rightFittingInstrument.SuppressPendingChangeAssertions = false;
      }

      TrackData.TrackTargets(dataTrackingLeftTargetData, dataTrackingRightTargetData, featureKey);
    }

    private static void BuildTargetData(List<TargetsData> dataTrackingTargetData, FittingInstrument fi)
    {

      // Memories with environment None are skipped, as are memories with no target.
      foreach (IMemory mem in fi.Instrument.Memories)
      {
        if (MemoryEnvironment.None != mem.MemoryEnvironment)
        {
          Target target = fi.GetTarget(mem.MemoryIndex);
          if (null != target)
          {
            // Each target is set to a 2cc coupler, all modes and comfortable stimulus, then
            // refreshed before its curves are read, so the tracked curves use fixed settings
            // instead of the user's view settings.
            target.Coupler = Coupler.TwoCC;
            target.Mode = TargetMode.All;
            target.InputStimulus = InputStimulus.Comfortable;
            target.Refresh();
            TargetsData dtTarget = new TargetsData();
            dtTarget.MemoryIndex = mem.MemoryIndex;
            dtTarget.SoftCurve = target.SoftTargetCurve;
            dtTarget.MidCurve = target.AverageTargetCurve;
            dtTarget.LoudCurve = target.LoudTargetCurve;
            dtTarget.MaxCurve = target.MaxTargetCurve;
            dataTrackingTargetData.Add(dtTarget);
          }
        }
      }

    }

    /// <summary>
    /// Records the supported side and, for each fitted side, memory 0's feedback-cancellation state
    /// and the instrument's bulk delay, formatted with the invariant culture.
    /// </summary>
    public void TrackFBCStatus()
    {
      Dictionary<string, string> FBCdataTrackingDictionary = new Dictionary<string, string>();
      FBCdataTrackingDictionary.Add("FBC Parameters - InitializedSide", SupportedSide.ToString());
      if (SupportedSide.IsSideIncluded(Side.Left))
      {
        FBCdataTrackingDictionary.Add("FBC - Initialized State Left Before", GetInstrument(Side.Left).Instrument.GetMemory(0).FeedbackCancellationState.ToString());
        double leftBulkDelayInMilliseconds = GetInstrument(Side.Left).Instrument.BulkDelay;
        FBCdataTrackingDictionary.Add("FBC - Left BulkDelay", leftBulkDelayInMilliseconds.ToString(CultureInfo.InvariantCulture));
      }
      if (SupportedSide.IsSideIncluded(Side.Right))
      {
        FBCdataTrackingDictionary.Add("FBC - Initialized State Right Before", GetInstrument(Side.Right).Instrument.GetMemory(0).FeedbackCancellationState.ToString());
        double rightBulkDelayInMilliseconds = GetInstrument(Side.Right).Instrument.BulkDelay;
        FBCdataTrackingDictionary.Add("FBC - Right BulkDelay", rightBulkDelayInMilliseconds.ToString(CultureInfo.InvariantCulture));
      }
      TrackData.TrackGenericDictionary("Feedback Canceller Initialized State", FBCdataTrackingDictionary);
    }

    private void TrackPatientHash()
    {
      // Skipped when the office system has the name in this literal; otherwise the current
      // client's names and short birth date are passed to TrackData.TrackPatientHash.
      if (OfficeSystemRoot.Instance.OfficeSystemName != "TextFixture")
      {
        string firstName = OfficeSystemRoot.Instance.CurrentClient.FirstName;
        string lastName = OfficeSystemRoot.Instance.CurrentClient.LastName;
        string birth = OfficeSystemRoot.Instance.CurrentClient.BirthDate.ToShortDateString();
        TrackData.TrackPatientHash(firstName, lastName, birth);
      }
    }

    /// <summary>
    /// Classifies frequency-translation eligibility from the audiograms stored in each instrument's
    /// MDA. The borderline check runs first; a borderline candidate is then tested as normal,
    /// giving "Normal Candidate" or "Borderline Candidate", while a non-borderline one gives "Not
    /// Eligible". Nothing is tracked when neither side is bound.
    /// </summary>
    private void TrackFrequencyTranslationEligible()
    {
      Curve leftATLCurve = null;
      AudiogramCurve rightATLCurve = null;

      if (_leftInstrument != null && _leftInstrument.Instrument != null)
      {
        IAudiologyInstrument ai = _leftInstrument.Instrument;
        IFittingMdaV1 fittingMDA = (IFittingMdaV1)ai.FittingMDA;
        FittingFormula side = fittingMDA.FittingFormula;
        FittingFormula otherSide = CommonFittingDataFunctions.GetOtherSideFittingFormula(ai);
        Audiogram leftMyAudiogram = fittingMDA.GetAudiogramCopy(true);
        if (leftMyAudiogram != null)
        {
          AudiogramCurve leftAudiogramCurve = leftMyAudiogram.GetATLCurve(fittingMDA.Side);
          // The left ATL curve is translated, while the right curve below is passed as read.
          leftATLCurve = Audiogram.TranslateATLCurve(leftAudiogramCurve);
        }
        if (_rightInstrument != null && _rightInstrument.Instrument != null)
        {
          IFittingMdaV1 fMDA = (IFittingMdaV1)_rightInstrument.Instrument.FittingMDA;
          Audiogram rightMyAudiogram = fMDA.GetAudiogramCopy(true);
          if (rightMyAudiogram != null)
          {
            AudiogramCurve rightAudiogramCurve = rightMyAudiogram.GetATLCurve(fMDA.Side);
            rightATLCurve = rightAudiogramCurve;
          }
        }

        // Left's formula is passed before the other side's formula, matching the left-then-right
        // order of the curves.
        bool isBorderline = FrequencyTranslation.IsBorderlineBestFitCandidate(leftATLCurve, fittingMDA.PediatricGroup, rightATLCurve, side, otherSide);
        if (isBorderline)
        {
          bool isNormal = FrequencyTranslation.IsNormalBestFitCandidate(leftATLCurve, fittingMDA.PediatricGroup, rightATLCurve, side, otherSide);
          if (isNormal)
          {
            TrackData.TrackFrequencyTranslationEligible("Normal Candidate");
            return;
          }
          else
          {
            TrackData.TrackFrequencyTranslationEligible("Borderline Candidate");
            return;
          }
        }
        else
        {
          TrackData.TrackFrequencyTranslationEligible("Not Eligible");
          return;
        }
      }
      else if (_rightInstrument != null && _rightInstrument.Instrument != null)
      {
        // For a right-only fitting, the right curve is translated and passed in the first curve
        // slot, the second curve stays null, and the formulas are passed with the other side
        // first.
        IAudiologyInstrument ai = _rightInstrument.Instrument;
        IFittingMdaV1 fittingMDA = (IFittingMdaV1)ai.FittingMDA;
        FittingFormula side = fittingMDA.FittingFormula;
        FittingFormula otherSide = CommonFittingDataFunctions.GetOtherSideFittingFormula(ai);
        Audiogram rightMyAudiogram = fittingMDA.GetAudiogramCopy(true);
        if (rightMyAudiogram != null)
        {
          AudiogramCurve rightAudiogramCurve = rightMyAudiogram.GetATLCurve(fittingMDA.Side);
          leftATLCurve = Audiogram.TranslateATLCurve(rightAudiogramCurve);
        }

        bool isBorderline = FrequencyTranslation.IsBorderlineBestFitCandidate(leftATLCurve, fittingMDA.PediatricGroup, rightATLCurve, otherSide, side);
        if (isBorderline)
        {
          bool isNormal = FrequencyTranslation.IsNormalBestFitCandidate(leftATLCurve, fittingMDA.PediatricGroup, rightATLCurve, otherSide, side);
          if (isNormal)
          {
            TrackData.TrackFrequencyTranslationEligible("Normal Candidate");
            return;
          }
          else
          {
            TrackData.TrackFrequencyTranslationEligible("Borderline Candidate");
            return;
          }
        }
        else
        {
          TrackData.TrackFrequencyTranslationEligible("Not Eligible");
          return;
        }
      }
    }

    private void TrackAutoRealEarEligible()
    {
      // Eligible only when the office system supports auto real-ear or the network-scan preference
      // is set, and at least one side supports TrueRealEar; right is checked first, but either
      // side gives the same result.
      if (OfficeSystemManager.CurrentRoot.SupportsAutoRealEar || new AutoRealEarAccessUserPreferencesFacade().ScanNetworkForVerifits)
      {
        // First check right side
        if (_rightInstrument?.Instrument != null && _rightInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TrueRealEar))
        {
          TrackData.TrackAutoRealEarEligible("Eligible");
          return;
        }
        else if (_leftInstrument?.Instrument != null && _leftInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TrueRealEar))
        {
          TrackData.TrackAutoRealEarEligible("Eligible");
          return;
        }
      }
      // If we make it here, the hearing aids don't support the feature.
      TrackData.TrackAutoRealEarEligible("Not Eligible");
    }

    /// <summary>
    /// Empty means no tracked session is open; GetFittingData(true) fills it and
    /// GetFittingData(false) clears it.
    /// </summary>
    private Guid _dataTrackingFittingGuid = Guid.Empty;

    /// <summary>
    /// A start call creates the session GUID and returns null if one already exists; an end call
    /// returns null if none exists and clears it after building. Right is read before left, so in a
    /// binaural fitting left's pediatric group, programmer names, ID and firmware overwrite
    /// right's. Returns null when neither side is bound.
    /// </summary>
    public FittingData GetFittingData(bool startFitting)
    {
      FittingData fd = null;

      // passign a flag indicating start/end tracking so we can know what was set without running switch statements or comparisons
      if (startFitting)
      {
        if (_dataTrackingFittingGuid != Guid.Empty)
        {
          return fd;
        }
        else
        {
          _dataTrackingFittingGuid = Guid.NewGuid();
        }
      }
      else if (_dataTrackingFittingGuid == Guid.Empty)
      {
        return fd;
      }
      
      FittingInstrument rightFi = GetInstrument(Side.Right);
      IAudiologyInstrument right = rightFi.Instrument;
      if (right != null)
      {
        if (fd == null)
        {
          fd = new FittingData();
        }

        // at this point if it is not a SSI, we have non-live data that has already been set, so we need to be careful not to override it
        if (rightFi.Source == FittingInstrumentSource.Live || rightFi.Source.IsLoadedSession())
        {
          // Instrument data is written only for live or loaded-session sources, and the data log
          // XML is added only at session start.
          fd.RightHearingAidData.AudiologyInstrument = right.Serialize(SerializationType.DataLog);
          if (startFitting)
            fd.RightHearingAidData.DataLog = GetDataLogString(right);
          fd.RightHearingAidData.SerialNumber = rightFi.SerialNumber;
          fd.RightHearingAidData.ProductFamilyName = GetProductFamilyName(rightFi.Instrument);
          fd.RightHearingAidData.PairedAccessories = GetDataTrackingAccessoriesString(rightFi);
        }

        fd.PediatricGroup = GetPediatricGroup(right);
        fd.FittingInstrumentSource = rightFi.Source.ToString();
        fd.SessionProgrammer = CommServices.GetInterface<IProgrammerServices>().GetCurrentDisplayableProgrammerName(false);
        fd.SessionProgrammerInEnglish = CommServices.GetInterface<IProgrammerServices>().GetCurrentDisplayableProgrammerName(true);
        fd.ID = _dataTrackingFittingGuid;
        // Programmer firmware is read only for a live source; other sources record "N/A".
        fd.ProgrammerFirmware = rightFi.Source == FittingInstrumentSource.Live ? CommServices.GetInterface<IProgrammerServices>().GetProgrammerFirmware() : "N/A";

        // Adjustment data is logged when the untranslated programmer name starts with "telriria",
        // ignoring case.
        if (fd.SessionProgrammer.ToLowerInvariant().StartsWith("telriria"))
        {
          LogTelririaAdjustmentData(right, rightFi, startFitting, _dataTrackingFittingGuid);
        }
      }

      FittingInstrument leftFi = GetInstrument(Side.Left);
      IAudiologyInstrument left = leftFi.Instrument;
      if (left != null)
      {
        if (fd == null)
        {
          fd = new FittingData();
        }
        // at this point if it is not a SSI, we have non-live data that has already been set, so we need to be careful not to override it
        if (leftFi.Source == FittingInstrumentSource.Live || leftFi.Source.IsLoadedSession())
        {
          fd.LeftHearingAidData.AudiologyInstrument = left.Serialize(SerializationType.DataLog);
          if (startFitting)
            fd.LeftHearingAidData.DataLog = GetDataLogString(left);
          fd.LeftHearingAidData.SerialNumber = leftFi.SerialNumber;
          fd.LeftHearingAidData.ProductFamilyName = GetProductFamilyName(leftFi.Instrument);
          fd.LeftHearingAidData.PairedAccessories = GetDataTrackingAccessoriesString(leftFi);
        }

        fd.PediatricGroup = GetPediatricGroup(left);

        // We might be entring this code, even though there's a right instrument
        fd.SessionProgrammer = CommServices.GetInterface<IProgrammerServices>().GetCurrentDisplayableProgrammerName(false);
        fd.SessionProgrammerInEnglish = CommServices.GetInterface<IProgrammerServices>().GetCurrentDisplayableProgrammerName(true);
        fd.ID = _dataTrackingFittingGuid;
        fd.ProgrammerFirmware = leftFi.Source == FittingInstrumentSource.Live ? CommServices.GetInterface<IProgrammerServices>().GetProgrammerFirmware() : "N/A";

        // when monaural, we've already been getting/setting this value from the right being null check
        if (fd.FittingInstrumentSource != FittingInstrumentSource.Live.ToString())
        {
          // Left's source replaces the recorded one unless right already recorded Live. Example:
          // right Live and left loaded session keep "Live"; right loaded session and left Live
          // record left's source.
          fd.FittingInstrumentSource = leftFi.Source.ToString();
        }
        if (fd.SessionProgrammer.ToLowerInvariant().StartsWith("telriria"))
        {
          LogTelririaAdjustmentData(left, leftFi, startFitting, _dataTrackingFittingGuid);
        }
      }

      if (!startFitting)
      {
        // Clearing the GUID at session end lets the next start create a new one.
        _dataTrackingFittingGuid = Guid.Empty;
      }

      return fd;
    }

    private void LogTelririaAdjustmentData(IAudiologyInstrument audiologyInstrument, FittingInstrument fittingInstrument, bool startFitting, Guid dataTrackingFittingGuid)
    {
      // Nothing is logged when the tracking environment is Live.
      if (TelririaDataTracking.TelririaDataTrackingEnvironment == TelririaDataTrackingEnvironment.Live)
      {
        return;
      }
      var instrumentAdjustments = new SortedDictionary<string, object>();
      var memoryAdjustments = new SortedDictionary<string, object>();

      foreach (var adjustment in audiologyInstrument.Adjustments.Values)
      {
        // Adjustments whose name contains any blacklisted substring are left out, and the rest are
        // stored by name with their position in sorted order. A duplicate name would make
        // SortedDictionary.Add throw.
        if (!TelririaDataTracking.BlacklistedAdjustments.Any(s => adjustment.Name.Contains(s)))
        {
          instrumentAdjustments.Add(adjustment.Name, adjustment.Position);
        }
      }

      foreach (IMemory memory in audiologyInstrument.GetAllMemories())
      {
        SortedDictionary<string, object> adjustments = new SortedDictionary<string, object>();
        // Each memory's key combines index and environment as "[index] environment", for example
        // "[0]" followed by the environment name.
        string memoryConfigurationName = String.Format("[{0}] {1}", memory.MemoryIndex.ToString(), memory.MemoryEnvironment);

        foreach (IMemoryAdjustment adjustment in memory.Adjustments.Values)
        {
          if (!TelririaDataTracking.BlacklistedAdjustments.Any(s => adjustment.Name.Contains(s)))
          {
            adjustments.Add(adjustment.Name, adjustment.Position);
          }
        }
        memoryAdjustments.Add(memoryConfigurationName, adjustments);
      }

      // The session identifier is read from the SessionId property of the programmer handle.
      string noahSessionGuid = ProgrammerHandleParser.FindProgrammerProperty("SessionId", CommServices.GetCommMgr().ProgrammerHandle);
      TelririaDataTracking.TrackTelririaFittingSession(instrumentAdjustments, memoryAdjustments, fittingInstrument.SerialNumber,
        audiologyInstrument.Side, startFitting, noahSessionGuid, dataTrackingFittingGuid);
    }

    #region FittingData Helper Methods
    private string GetPediatricGroup(IAudiologyInstrument ai)
    {
      return ((IFittingMdaV1)ai.FittingMDA).PediatricGroup.ToString();
    }

    private string GetProductFamilyName(IAudiologyInstrument ai)
    {
      // An ID with no matching ProductFamily member prints as its number, as enum ToString does.
      return ((ProductFamily)ai.Definition.AudiologyInstrumentConfig.ProductFamilyID).ToString();
    }

    /// <summary>
    /// Gets the data log string.
    /// </summary>
    /// <param name="instrument">The instrument.</param>
    /// <returns>Data log XML as a string.</returns>
    private static string GetDataLogString(IAudiologyInstrument instrument)
    {
      // The data log is serialised to XML in a string writer that uses the invariant culture.
      InstrumentDataLogV1 dataLog = (InstrumentDataLogV1)instrument.ConstructDataLog(false);
      StringWriter textWriter = new StringWriter(CultureInfo.InvariantCulture);
      XmlTextWriter xmlTextWriter = new XmlTextWriter(textWriter);
      dataLog.WriteXml(xmlTextWriter);
      textWriter.Flush();
      return textWriter.ToString();
    }
    #endregion

    #region Accessory Data Tracking
    /// <summary>
    /// Gets the accessories string.
    /// </summary>
    /// <param name="fi">The fi.</param>
    /// <returns>The comma separated list of paired accessories for data tracking.</returns>
    private static string GetDataTrackingAccessoriesString(FittingInstrument fi)
    {
      // Returns an empty string unless the instrument has the accessory feature checked here.
      if (!fi.Instrument.Has(AudiologyFeature.AppleSupported))
      {
        return string.Empty;
      }
      // A missing pairing manager gives zero slots, so both loops are skipped.
      int slotCount = fi.Instrument.AccessoryPairingManager?.SlotCount ?? 0;
      int remoteSlotCount = fi.Instrument.AccessoryPairingManager?.RemoteSlotCount ?? 0;
      List<string> protos = new List<string>();
      for (int i = 0; i < slotCount; i++)
      {
        StreamingAccessory accessoryProto = fi.Instrument.AccessoryPairingManager.GetPairedAccessoryForSlot(i);
        // Invalid and None slots are skipped. Example: slots [A, None, B] and one Invalid remote
        // slot give "A,B".
        if (accessoryProto != StreamingAccessory.Invalid && accessoryProto != StreamingAccessory.None)
        {
          protos.Add(accessoryProto.ToString());
        }
      }
      for (int i = 0; i < remoteSlotCount; i++)
      {
        BluetoothRemoteAccessory remoteProto = fi.Instrument.AccessoryPairingManager.GetPairedRemoteForSlot(i);
        if (remoteProto != BluetoothRemoteAccessory.Invalid && remoteProto != BluetoothRemoteAccessory.None)
        {
          protos.Add(remoteProto.ToString());
        }
      }
      return String.Join(",", protos);
    }
    #endregion

    /// <summary>
    /// Returns true when there is no instrument, no MDA, or an MDA release version below 1;
    /// otherwise only a successful firmware-upgrade status counts as valid.
    /// </summary>
    public static bool IsFirmwareValid(IAudiologyInstrument instrument)
    {
      if (instrument != null && instrument.FittingMDA != null && instrument.FittingMDA.ReleaseVersion >= 1)
      {
        IFittingMdaV1 fittingMda = (IFittingMdaV1)instrument.FittingMDA;
        return fittingMda.HAFirmwareUpgradeStatus == HAFirmwareUpgradeState.UpgradeSuccessful;
      }
      return true;
    }

    public void TrackDataOnSessionEnd(bool isFirmwareUpgrade)
    {
      // Only track targets again at end of session if a full fitting session occurred
      if (!isFirmwareUpgrade)
      {
        // The sides tracked follow SupportedSide at the time of the call.
        TrackTargetData(SupportedSide, "Target Curves End");
      }

      this.TrackFBCSessionEndData();
      this.TrackTinnitusSessionEndData();
      // GetFittingData(false) also clears the session GUID, and resetting the started flag
      // afterwards allows a new session start.
      TrackData.TrackFittingSessionEnd(GetFittingData(false));
      _dataTrackingSessionStarted = false;
    }

    /// <summary>
    /// Services are unregistered only for the sides in SupportedSide, before the instruments
    /// themselves are disposed. Subscriptions on both instruments and on the preferences are
    /// removed, so this object stops receiving their events.
    /// </summary>
    public void Dispose()
    {
      foreach (Side side in SupportedSide.GetSingleSideIterator())
      {
        IAudiologyInstrument ai = GetInstrument(side).Instrument;
        ai.ExternalServices.UnregisterService<IOtherInstrumentProvider>();
        ai.ExternalServices.UnregisterService<INonAcousticTargetMatchVariableProvider>();
        ai.ExternalServices.UnregisterService<IReserveOutputStepSizeBinauralController>();
      }

      _binauralInstrument = null;
      _audiogramComposer = null;
      _backgroundInSituAudiogram = null;
      _InitializingSide = Side.None;
      _tempAudiogram = null;

      // Detached before the instruments are disposed, so their FittingDataChanged events no longer
      // reach this manager during disposal.
      _leftInstrument.FittingDataChanged -= FittingInstrument_FittingDataChanged;
      _rightInstrument.FittingDataChanged -= FittingInstrument_FittingDataChanged;

      _instrumentHALockCodeWatch.Dispose();

      _leftInstrument.Dispose();
      _rightInstrument.Dispose();
      _targetManager.Dispose();
      _instrumentAlertWatch.Dispose();
      _environmentManager.Dispose();

      (ActiveFeedbackInterceptManager as IDisposable)?.Dispose();
      _firmwareUpgradeManager.Dispose();
      _realEarMeasurementManager.Dispose();
      AdvancedRealEarMeasurementManager.Dispose();
      _selfDiagnosisManager.Dispose();

      // Created lazily, so it may not exist.
      if (_inSituAudiogramManager != null)
      {
        _inSituAudiogramManager.Dispose();
      }

      _realTimeCaptureManager.Dispose();
      _voiceIndicatorsDownloadManager.Dispose();
      _receiverGainChangeManager.Dispose();
      GenerateToneSequenceManager.Dispose();
      _realTimeManager.Dispose();
      // Null when no bound side offered ITinnitusUserControlFeature.
      if (null != _reserveOutputStepSizeBinauralController)
      {
        _reserveOutputStepSizeBinauralController.Dispose();
      }
      foreach (PhoneOffsetEnabledMediator m in _PhoneOffsetEnabledMediators)
      {
        m.Dispose();
      }
      _PhoneOffsetEnabledMediators.Clear();
      _selfLearningManager.Dispose();
      _targetPrefs.TargetInputStimulusChanged -= TargetPrefs_TargetInputStimulusChanged;
      _targetPrefs.BinauralCorrectionChanged -= TargetPrefs_BinauralCorrectionChanged;
    }

    private static void TrackFBCSessionEndDataHelper(Dictionary<string, string> dataTrackingDictionary, IAudiologyInstrument audiologyInstrument, string memoryEnvironmentsKeyString, string digitalGainKeyString)
    {
      // Only instruments whose model reports that FBC has run contribute. Their environments are
      // joined by commas with the trailing comma trimmed, so "A,B," becomes "A,B".
      if (audiologyInstrument != null && audiologyInstrument.Model.HasFBCBeenRun)
      {
        var memoryEnvironmentsValueString = new StringBuilder();
        audiologyInstrument.Memories.ForEach(memory => memoryEnvironmentsValueString.Append(string.Format(CultureInfo.InvariantCulture, "{0},", memory.MemoryEnvironment)));

        dataTrackingDictionary.Add(memoryEnvironmentsKeyString, memoryEnvironmentsValueString.ToString().TrimEnd(','));
        dataTrackingDictionary.Add(digitalGainKeyString, audiologyInstrument.Model.GetSerializedDigitalGain());
      }
    }

    private void TrackFBCSessionEndData()
    {
      var dataTrackingDictionary = new Dictionary<string, string>();
      TrackFBCSessionEndDataHelper(dataTrackingDictionary, GetInstrument(Side.Left).Instrument, "FBC - Left Memory Environments", "FBC - Left Digital Gain");
      TrackFBCSessionEndDataHelper(dataTrackingDictionary, GetInstrument(Side.Right).Instrument, "FBC - Right Memory Environments", "FBC - Right Digital Gain");
      // The alert tracker adds its data and is then dropped, ending alert tracking for this
      // session.
      if (_fbcFeedbackAlertDataTracker != null)
      {
        _fbcFeedbackAlertDataTracker.AddToDataTrackingDictionary(dataTrackingDictionary);
        _fbcFeedbackAlertDataTracker = null;
      }
      // No record is sent when neither side contributed anything.
      if (dataTrackingDictionary.Count > 0)
      {
        TrackData.TrackGenericDictionary("Feedback Canceller Fitting End", dataTrackingDictionary);
      }
    }

    private void TrackTinnitusSessionEndData()
    {
      TrackImprovedTinnitusData(GetInstrument(Side.Left).Instrument, "Left Tinnitus Target Match - Final Adjusted Band Levels (in 2cc Coupler dB SPL)");
      TrackImprovedTinnitusData(GetInstrument(Side.Right).Instrument, "Right Tinnitus Target Match - Final Adjusted Band Levels (in 2cc Coupler dB SPL)");
    }

    private static void TrackImprovedTinnitusData(IAudiologyInstrument ai, string sideFeatureString)
    {
      // Only instruments with TinnitusFoundationV1 and a tinnitus feature object are tracked, with
      // one record per memory whose stimulus is enabled.
      if (ai != null && ai.Has(AudiologyFeature.TinnitusFoundationV1))
      {
        ITinnitusFeature tinnitusFeature = ai.GetFeature<ITinnitusFeature>();
        if (tinnitusFeature == null)
        {
          return;
        }

        foreach (IMemory mem in ai.GetAllMemories())
        {
          int memIndex = mem.MemoryIndex;
          if (tinnitusFeature.GetMemoryController(memIndex).StimulusEnabled)
          {
            var tinnitusBandLevels = CommonFittingDataFunctions.GetTinnitusBandLevelsForDataTracking(ai, memIndex);
            TrackData.TrackCurrentTinnitusLevels(sideFeatureString, tinnitusBandLevels, memIndex);
          }
        }
      }
    }

    public bool CheckReadCompleteState(Side side, int memoryIndex)
    {
      // Binaural and None return false.
      if (!(side == Side.Right || side == Side.Left))
      {
        return false;
      }

      FittingInstrument fi = GetInstrument(side);

      // A non-live source is treated as fully read.
      if (fi.Source != FittingInstrumentSource.Live)
      {
        // if the instrument is not connected the link is indeed done initial programming
        return true;
      }
      if (fi != null)
      {
        IMemory memory = fi.Instrument.GetMemory(memoryIndex);
        if (memory != null)
        {
          ISideConnectionStatusServices connectionStatusServices = fi.SideCommServices.GetInterface<ISideConnectionStatusServices>();
          // Readiness comes from a new ReadCompleteState built on the side's initial-read-complete
          // status; a missing memory falls through to the exception below.
          ReadCompleteState readCompleteState = new ReadCompleteState(connectionStatusServices.GetInitialReadComplete, fi.Instrument);
          return readCompleteState.IsMemoryReady(memoryIndex);
        }
      }

      throw new Exception("Invalid conditions (perhaps bad memory index, or instrument source)");
    }

    public void MoveFeedbackBandsBelowMSG(Side side)
    {
      // All band moves for the requested sides share one undo transaction, which ends in the
      // finally block even when the side is invalid.
      GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringKeys.MsgMoveFeedbackBelowMsgUndoText), side);
      try
      {
        switch (side)
        {
          case Side.Binaural:
            _leftInstrument.MaxStableGainDataProvider.MoveFeedbackBandsBelowMSG();
            _rightInstrument.MaxStableGainDataProvider.MoveFeedbackBandsBelowMSG();
            break;
          case Side.Left:
            _leftInstrument.MaxStableGainDataProvider.MoveFeedbackBandsBelowMSG();
            break;
          case Side.Right:
            _rightInstrument.MaxStableGainDataProvider.MoveFeedbackBandsBelowMSG();
            break;
          default:
            throw new ArgumentException("Invalid Side");
        }
      }
      finally
      {
        GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
      }
    }

    private MaxStableGainAutoCenter _maxStableGainAutoCenter;

    public MaxStableGainAutoCenter MaxStableGainAutoCenter
    {
      get
      {
        // Created lazily from both sides' max-stable-gain providers; its Disposing event clears
        // the cache, so the next read builds a fresh one.
        if (_maxStableGainAutoCenter == null)
        {
          _maxStableGainAutoCenter = new MaxStableGainAutoCenter(_rightInstrument.MaxStableGainDataProvider, _leftInstrument.MaxStableGainDataProvider);
          _maxStableGainAutoCenter.Disposing += MaxStableGainAutoCenter_Disposing;
        }
        return _maxStableGainAutoCenter;
      }
    }

    /// <summary>
    /// Unsubscribes from and clears the cached instance.
    /// </summary>
    void MaxStableGainAutoCenter_Disposing(object sender, EventArgs e)
    {
      if (_maxStableGainAutoCenter != null)
      {
        _maxStableGainAutoCenter.Disposing -= MaxStableGainAutoCenter_Disposing;
      }
      _maxStableGainAutoCenter = null;
    }

    /// <summary>
    /// Sets the touch memory and volume control configuration prompt flag
    /// for the specified side(s) so that these prompts are displayed for the
    /// specified side(s). Returns the side(s) that don't already have this
    /// flag set.
    /// </summary>
    /// <param name="side">Sides to set for.</param>
    /// <returns>The sides that didn't already have the flag sets.</returns>
    public Side SetTouchMemoryAndVolumeControlConfigurationPromptFlag(Side side)
    {
      // Example: for side Binaural with the left flag already set, the result is Right. Unbound
      // sides are skipped and never appear in the result.
      var setSide = new SideHelper();
      foreach (Side s in new SideHelper(side).SingleSideIterator)
      {
        FittingInstrument fi = GetInstrument(s);
        if (fi.Instrument != null)
        {
          var mda = (IFittingMdaV1)fi.Instrument.FittingMDA;
          if (mda.TouchMemoryAndVolumeControlConfigurationPromptOccurred == false)
          {
            mda.TouchMemoryAndVolumeControlConfigurationPromptOccurred = true;
            setSide.Add(s);
          }
        }
      }
      return setSide.Side;
    }

    /// <summary>
    /// Created in BindToInstrument only for binaural fittings the builder accepts, disposed there
    /// before each rebind, and set to null in Dispose.
    /// </summary>
    private BinauralInstrument _binauralInstrument = null;
    /// <summary>
    /// Set by BindToInstrument; it is null before the first bind and after Dispose, and
    /// GetMainAudiogramMode reports None while it is null.
    /// </summary>
    private AudiogramComposer _audiogramComposer;
  }
}
