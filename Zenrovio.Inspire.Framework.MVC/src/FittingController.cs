/*
 * Drives the fitting views for a left/right instrument pair: on the first view request it builds a
 * FittingDataManager and initializes the model, reconciles the two sides, and then asks the view
 * factory for the view. InitializeFitting must run before anything else, because
 * OnStateInitialized attaches this controller's handlers to the model, both side contexts, the
 * manager and the shared AudiogramManager; Dispose detaches most of them again. Two flags carry
 * state between handlers: _isAudiogramInvalid links the per-side audiogram event to a single
 * alert, and _WaitingToShowSuccessfulSaveMessage links the reconnect-to-save prompt to the later
 * success notice. The class also links office-system fitting records, copies settings between
 * sides and supplies shared report data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Threading;
using System.Linq;
using System.Drawing;
using System.Globalization;

using InspireStringEnums;
using Zenrovio.Hia.Fitting.Reports;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.TargetGeneration;
using System.Diagnostics.CodeAnalysis;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// This class represents the controller for all fitting views.
    /// When a fitting is initiated, this class handles the instantiation of the model and the individual views.
    /// </summary>
    /// <remarks>
    /// Someday, when our software fully incorporates the MVC design pattern, the controller pattern for fitting
    /// should be less complicated as we will not be required to handle device communication / bi-directional syncing (MVC)
    /// as the fitting environment allows. For the time being we will settle for a simple controller pattern that makes
    /// it simple to bootstrap from fitting type packages to EarMold and other external packages.
    /// </remarks>
    [InheritedExport]
    public abstract class FittingController : Controller<FittingModel, IFittingView, FittingViewType, SessionControllerBase>, Controllers.IFittingController
    {
        #region HiddenFeatures

        /// <summary>
        /// Created once per controller and read only in GetFinalDestination, where it decides
        /// whether the fine-tuning header opens tables or the slider view.
        /// </summary>
        private readonly HiddenUserPreferencesFacade _hiddenUserPrefs = new();

        #endregion HiddenFeatures

        public ICommunicationsServiceProvider CommServices => _CommServices;
        /// <summary>
        /// Set once in the constructor. It is handed to every FittingDataManager this controller
        /// builds and is queried per side in AreInstrumentsCompletelyRead.
        /// </summary>
        private readonly ICommunicationsServiceProvider _CommServices;

        #region Constructors

        /// <summary>
        /// DefaultViewType is set to Default so that the first navigation passes through the branch
        /// of CreateView that turns Default into the user's preferred view and runs the side
        /// synchronization.
        /// </summary>
        public FittingController(SessionControllerBase parent, ICommunicationsServiceProvider commServices)
            : base(parent)
        {
            _CommServices = commServices;

            DefaultViewType = FittingViewType.Default;
        }

        #endregion Constructors

        /// <summary>
        /// Detaches handlers before base disposal. Events hold references to their subscribers, so
        /// without this the model, the manager and the shared AudiogramManager instance would keep
        /// this controller alive and could call CurrentView after its views are gone.
        /// </summary>
        public override void Dispose()
        {
            if (Model != null)
            {
                Model.ExperienceLevelChangePrompt -= Model_ExperienceLevelChangePrompt;
                AudiogramManager.Instance.ValidateAudiogramAfterUpdate -= Model_InvalidAudiogramDetected;

                if (Model.LeftContext != null)
                {
                    Model.LeftContext.AcceptAudiogramChange -= SideContext_AcceptAudiogramChange;
                }

                if (Model.RightContext != null)
                {
                    Model.RightContext.AcceptAudiogramChange -= SideContext_AcceptAudiogramChange;
                }

                FittingDataManager manager = Model.FittingDataManager;
                if (manager != null)
                {
                    // Removal has to reach the same event sources that OnStateInitialized
                    // subscribed to, so the same GetInstrument / GetInterface chain is repeated
                    // here for each side.
                    manager.GetInstrument(Side.Left).SideCommServices.GetInterface<ISideConnectionStatusServices>().HasPendingChangesToWriteChanged -= FittingController_HasPendingChangesToWriteChanged;
                    manager.GetInstrument(Side.Right).SideCommServices.GetInterface<ISideConnectionStatusServices>().HasPendingChangesToWriteChanged -= FittingController_HasPendingChangesToWriteChanged;
                    manager.GetInstrument(Side.Left).BestFitter.NeedsPermissionToModifyReserveGain -= LeftBestFitter_NeedsPermissionToModifyReserveGain;
                    manager.GetInstrument(Side.Right).BestFitter.NeedsPermissionToModifyReserveGain -= RightBestFitter_NeedsPermissionToModifyReserveGain;
                    manager.VoiceIndicatorsDownloadManager.VoiceLanguageOutOfSyncWithEEPROM -= VoiceIndicatorsDownloadManager_VoiceLanguageOutOfSyncWithEEPROM;
                }
            }

            base.Dispose();
        }

        /// <summary>
        /// Null whenever the parent is not a SelectProductsSessionController. CreateView treats a
        /// non-null value as the signal to suspend undo transactions, and takes the new fitting
        /// condition from it.
        /// </summary>
        internal SelectionController ParentSelection
        {
            get
            {
                return (Parent as SelectProductsSessionController)?.SelectionController;
            }
        }

        /// <summary>
        /// Order matters here. The cloud flag has to be known before the manager is built, because
        /// the flag is passed to its constructor. Model.Initialize has to run before
        /// OnStateInitialized, because that method dereferences the side contexts and the manager
        /// that Initialize sets up.
        /// </summary>
        internal void InitializeFitting(BinauralFittingCondition fittingCondition)
        {
            BasicLogManager.GetLogger(GetType()).Info("Initializing FittingModel");
            bool isSynchronousRemoteFitting = GetIsSynchronousRemoteFitting(fittingCondition);

            FittingDataManager mgr = CreateFittingDataManager(isSynchronousRemoteFitting);
            Model.Initialize(fittingCondition, mgr);
            OnStateInitialized();

            // Patient indicators are hidden again on every initialization, whatever they were
            // before.
            DisplayPatientIndicators = false;
        }

        /// <summary>
        /// The predicate maps a missing cloud record to false. A fitting where one side has no
        /// condition or no cloud information therefore counts as not synchronous; for example, left
        /// true and right condition null gives false.
        /// </summary>
        private bool GetIsSynchronousRemoteFitting(BinauralFittingCondition fittingCondition)
        {
            FittingInstrumentCloudInformation leftInstrumentCloudInformation = fittingCondition.LeftCondition?.GetCloudInformation(Side.Left);
            FittingInstrumentCloudInformation rightInstrumentCloudInformation = fittingCondition.RightCondition?.GetCloudInformation(Side.Right);
            return new GenericPair<FittingInstrumentCloudInformation>(leftInstrumentCloudInformation, rightInstrumentCloudInformation)
                .All((info => info?.IsSynchronousRemoteFitting ?? false));
        }

        /// <summary>
        /// Reset to false by each InitializeFitting call.
        /// </summary>
        public bool DisplayPatientIndicators { get; set; }

        internal void DoCrosSynchronizationForARetreivedSession()
        {
            // If either instrument is CrosBi or Bi-sided Cros and is loaded from a file want cros to always be in sync because
            // we don't know which transmitter was connected when the session was saved
            if (Model.RightFittingInstrument.Source.IsLoadedSession() ||
               Model.LeftFittingInstrument.Source.IsLoadedSession())
            {
                // Both instruments must be present. The Cros side is passed as the second argument
                // and its partner as the first. The right side is tested first, so if both sides
                // report Cros only the right-side branch runs.
                IAudiologyInstrument rightInstrument = Model.RightFittingInstrument.Instrument;
                IAudiologyInstrument leftInstrument = Model.LeftFittingInstrument.Instrument;

                if (rightInstrument != null && leftInstrument != null)
                {
                    bool rightFittingFormulaChanged;

                    if (rightInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros)
                    {
                        CommonFittingDataFunctions.DoWiCrosSynchronization(leftInstrument, rightInstrument, out rightFittingFormulaChanged);
                    }
                    else if (leftInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros)
                    {
                        CommonFittingDataFunctions.DoWiCrosSynchronization(rightInstrument, leftInstrument, out rightFittingFormulaChanged);
                    }
                }
            }
        }

        #region Create view

        /// <summary>
        /// Resolves a requested view type to a concrete view. Initialization and the binaural
        /// reconciliation run only for the Default and AdvancedToolsDefault requests. Every other
        /// type goes straight to the factory, apart from ExpertAssistant, which is mapped first.
        /// </summary>
        protected override IFittingView CreateView(FittingViewType viewType)
        {
            IFittingView view;
            bool newCondition = false;
            try
            {
                // The flag set here is cleared in the finally block under the same condition, so
                // an exception during initialization or synchronization cannot leave the undo
                // manager ignoring transactions.
                if (ParentSelection != null)
                {
                    // Tell the undo manager to ignore its transactions in order to avoid
                    // sql connections being opened on a background thread
                    GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = true;
                }

                // If this is the first view we are creating and we are constructed with a new fitting condition,
                // initialize the model. (When we are loaded from an existing session, the model is initialized by the session controller)
                if (Model.Initialized == false && viewType != FittingViewType.ReceiverUpdate)
                {
                    // Records that this call created the condition, so the finally block clears
                    // the undo stacks a second time.
                    newCondition = true;
                    InitializeFitting(ParentSelection.CreateFittingCondition());
                }

                // Only these two request types trigger side synchronization. A request for a
                // specific view type skips it entirely.
                if (viewType == FittingViewType.Default || viewType == FittingViewType.AdvancedToolsDefault)
                {
                    if (viewType == FittingViewType.Default)
                    {
                        // The preference lookup can itself return AdvancedToolsDefault, which is
                        // why the next check is a separate if and not an else. For example,
                        // Default becomes AdvancedToolsDefault here, then ExpertAssistant below,
                        // and GetExpertAssistantViewType resolves it further down.
                        viewType = NavigationPreferences.GetDefaultFittingViewFromUserPreferences(Model.NextFittingCondition);
                    }

                    if (viewType == FittingViewType.AdvancedToolsDefault)
                    {
                        viewType = FittingViewType.ExpertAssistant;
                    }

                    // The subclass receives viewType by ref and may redirect the navigation while
                    // turning the setting off.
                    TurnOffMediumPushAndHoldWithNotification(ref viewType);

                    IAudiologyInstrument lInstrument = Model.LeftFittingInstrument.Instrument;
                    IAudiologyInstrument rInstrument = Model.RightFittingInstrument.Instrument;

                    // The E2E reconciliation needs both instruments, and each must support at
                    // least one of E2E_REV2 or Reserve_Output_Step_Size. The steps run in this
                    // order: pairing update, reserve output sync through the right instrument's
                    // service (skipped if that service is absent), the DRUC-plus-non-DRUC
                    // resolution, and finally the keep-in-sync flag.
                    if (lInstrument != null)
                    {
                        if ((lInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.E2E_REV2) || lInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Reserve_Output_Step_Size))
                           && rInstrument != null
                           && (rInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.E2E_REV2) || rInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Reserve_Output_Step_Size)))
                        {
                            E2ESynchronizer.UpdateE2EAdjustmentsDuringPairing(lInstrument, rInstrument);

                            IReserveOutputStepSizeBinauralController pReserveOutputService = rInstrument.ExternalServices.GetService<IReserveOutputStepSizeBinauralController>();
                            pReserveOutputService?.E2EBinauralSynchronize();

                            E2ESynchronizer.AutoResolveDifferencesForDRUCPlusNonDRUC(lInstrument, rInstrument);

                            Model.FittingDataManager.IsKeepingE2EInSync = true;
                        }
                    }

                    // Runs before the adjustment synchronization below, so that any best-fit
                    // values are in place when the sides are compared.
                    Model.RunBestFitInitializeIfSimulation();

                    // Sync adjustments if needed
                    if ((lInstrument != null) && (rInstrument != null))
                    {
                        // These checks test whether the adjustment exists, not its value. Because
                        // && binds tighter than ||, the first condition reads (rVRC && lVRC) ||
                        // (both sides support LNT_Config_Parameters). Only that case turns on
                        // ongoing syncing. When exactly one side has the adjustment, the
                        // differences are resolved once but not kept in sync. When neither side
                        // has it and LNT is not supported on both, nothing happens.
                        bool rVRC = rInstrument.Adjustments["VolumeResetOnMemoryChangeEnabled"] != null;
                        bool lVRC = lInstrument.Adjustments["VolumeResetOnMemoryChangeEnabled"] != null;

                        if (rVRC && lVRC
                            || (lInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.LNT_Config_Parameters)
                                && rInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.LNT_Config_Parameters)))
                        {
                            BinauralSynchronizer.ResolveDifferences(lInstrument, rInstrument, false);

                            Model.FittingDataManager.IsKeepingAdjustmentsInSync = true;
                        }
                        else if (rVRC != lVRC)
                        {
                            BinauralSynchronizer.ResolveDifferences(lInstrument, rInstrument, false);
                        }
                    }

                    // A monaural fitting gets the E2E fix-up on whichever single instrument is
                    // present.
                    if (lInstrument == null || rInstrument == null)
                    {
                        E2ESynchronizer.ResolveE2EIssuesForMonauralFitting(lInstrument ?? rInstrument);
                    }

                    // Now that we have sync'd the sides, we should clear the undo stacks to remove any
                    // changes made by the sync process.  In essence, the sync process should be ineffective.
                    GlobalFittingData.Instance.UndoMgr.ClearStacks();

                    // update session volume and program switch use data
                    Model.FittingDataManager.TrackFittingSessionStart();

                    // Indicator syncing is turned on only when both instruments support
                    // TinnitusBrightnessOutputShaping.
                    if (lInstrument != null && lInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TinnitusBrightnessOutputShaping)
                        && rInstrument != null && rInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TinnitusBrightnessOutputShaping))
                    {
                        Model.FittingDataManager.IsKeepingIndicatorsInSync = true;
                    }
                }

                // This covers ExpertAssistant whether it was requested directly or reached through
                // the Default or AdvancedToolsDefault mapping above.
                if (viewType == FittingViewType.ExpertAssistant)
                {
                    viewType = GetExpertAssistantViewType();
                }

                view = AppController.Instance.ViewFactory.CreateFittingView(this, viewType);
            }
            finally
            {
                // Runs on success and on failure alike, restoring normal undo recording.
                if (ParentSelection != null)
                {
                    GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = false;

                    if (newCondition) // have to do this twice just in case the user opens mutliple prefs windows and causes FUD to slip through
                    {
                        GlobalFittingData.Instance.UndoMgr.ClearStacks();
                    }
                }
            }

            return view;
        }

        /// <summary>
        /// Fallback order: with no side context on either side, the plain ExpertAssistant view is
        /// kept. Full mode or support for SingleExpertAssistantView gives the advanced view.
        /// Anything else follows the user's stored preference.
        /// </summary>
        private FittingViewType GetExpertAssistantViewType()
        {
            if (Model.LeftContext == null && Model.RightContext == null)
            {
                return FittingViewType.ExpertAssistant;
            }

            // NOTE: Hiding everest-based single assistant view from HR PFS++
            if (AppController.Instance.InspireIsInFullMode || Model.SupportsFeature(FittingFeatures.SingleExpertAssistantView))
            {
                return FittingViewType.ExpertAssistantAdvanced;
            }

            return NavigationPreferences.GetDefaultExpertAssistantViewFromUserPreferences();
        }

        #endregion Create view

        /// <summary>
        /// Maps a navigation target to the view actually shown. FineTuningHeader opens tables when
        /// the hidden preference is off. When the preference is on, it still opens tables if either
        /// instrument supports LowLevelGainRedux and either side's current memory is SpeechInNoise;
        /// otherwise it opens FineTuning. Memories falls back to MemoriesStandard without
        /// UserInterface2009. Any type not handled here goes to the base mapping.
        /// </summary>
        protected override FittingViewType GetFinalDestination(FittingViewType viewType)
        {
            if (viewType == FittingViewType.FineTuningHeader)
            {
                bool userPrefDefault = _hiddenUserPrefs.DefaultFineTuningForOpal2TablesVsSliders;
                if (!userPrefDefault)
                {
                    return FittingViewType.FineTuningTables;
                }

                if (Model.EitherInstrumentSupportsAudiologyFeature(AudiologyFeature.LowLevelGainRedux) &&
                    ((Model.LeftFittingInstrument.CurrentMemory != null &&
                      Model.LeftFittingInstrument.CurrentMemory.MemoryEnvironment == MemoryEnvironment.SpeechInNoise)
                     || (Model.RightFittingInstrument.CurrentMemory != null &&
                         Model.RightFittingInstrument.CurrentMemory.MemoryEnvironment ==
                         MemoryEnvironment.SpeechInNoise)))
                {
                    return FittingViewType.FineTuningTables;
                }

                return FittingViewType.FineTuning;
            }

            if (viewType == FittingViewType.Memories)
            {
                if (!Model.SupportsFeature(FittingFeatures.UserInterface2009))
                {
                    return FittingViewType.MemoriesStandard;
                }
            }
            else if (viewType == FittingViewType.ExpertAssistant)
            {
                return GetExpertAssistantViewType();
            }
            else if (viewType == FittingViewType.WirelessConfiguration)
            {
                return FittingViewType.UserControlSyncing;
            }

            return base.GetFinalDestination(viewType);
        }

        /// <summary>
        /// Relies on enum ordering: every value numerically from EndUserStats through
        /// UserControlSnapshotList counts as a data-log view, plus SelfLearning. A member added
        /// inside that range is classified as data-log automatically.
        /// </summary>
        public static bool ViewTypeIsDataLog(FittingViewType viewType)
        {
            return viewType is >= FittingViewType.EndUserStats and <= FittingViewType.UserControlSnapshotList || viewType == FittingViewType.SelfLearning;
        }

        /// <summary>
        /// Requires both side contexts and the manager to be non-null, which Model.Initialize
        /// provides. An override that skips the base call leaves all of these handlers unattached.
        /// </summary>
        protected virtual void OnStateInitialized()
        {
            Model.LeftContext.AcceptAudiogramChange += SideContext_AcceptAudiogramChange;
            Model.RightContext.AcceptAudiogramChange += SideContext_AcceptAudiogramChange;
            // The per-side event only raises a flag. The shared AudiogramManager event then shows
            // one alert, so both sides turning invalid in the same update still produce a single
            // alert.
            Model.LeftContext.InvalidAudiogramDetected += Model_InvalidAudiogramDetectedOnOneSide;
            Model.RightContext.InvalidAudiogramDetected += Model_InvalidAudiogramDetectedOnOneSide;
            AudiogramManager.Instance.ValidateAudiogramAfterUpdate += Model_InvalidAudiogramDetected;
            Model.ExperienceLevelChangePrompt += Model_ExperienceLevelChangePrompt;
            Model.FittingDataManager.GetInstrument(Side.Left).ModelAndTargetParameters.FittingFormulaChanged += ModelAndTargetParameters_FittingFormulaChanged;
            Model.FittingDataManager.GetInstrument(Side.Right).ModelAndTargetParameters.FittingFormulaChanged += ModelAndTargetParameters_FittingFormulaChanged;
            Model.FittingDataManager.GetInstrument(Side.Left).BestFitter.NeedsPermissionToModifyReserveGain += LeftBestFitter_NeedsPermissionToModifyReserveGain;
            Model.FittingDataManager.GetInstrument(Side.Right).BestFitter.NeedsPermissionToModifyReserveGain += RightBestFitter_NeedsPermissionToModifyReserveGain;
            Model.FittingDataManager.GetInstrument(Side.Left).SideCommServices.GetInterface<ISideConnectionStatusServices>().HasPendingChangesToWriteChanged += FittingController_HasPendingChangesToWriteChanged;
            Model.FittingDataManager.GetInstrument(Side.Right).SideCommServices.GetInterface<ISideConnectionStatusServices>().HasPendingChangesToWriteChanged += FittingController_HasPendingChangesToWriteChanged;
            Model.FittingDataManager.EnvironmentManager.MemoryEnvironmentChangeFailure += EnvironmentManager_MemoryEnvironmentChangeFailure;
            Model.FittingDataManager.VoiceIndicatorsDownloadManager.VoiceLanguageOutOfSyncWithEEPROM += VoiceIndicatorsDownloadManager_VoiceLanguageOutOfSyncWithEEPROM;
        }

        /// <summary>
        /// AppController's BeginInvoke is passed as a method group, giving the manager a way to
        /// post work through the application controller.
        /// </summary>
        protected FittingDataManager CreateFittingDataManager(bool isCloudFitting) => new(AppController.Instance.BeginInvoke, _CommServices, isCloudFitting);

        protected abstract void SetRealTimePresentationMediator(object realTimeMediator);
        protected abstract object GetRealTimePresentationMediatorCopy();
        protected abstract void SyncGraphDisplayModeForReport(FittingController fittingReportController, bool switchToRealEarResponse);
        protected abstract Image GetCommonReportDataHeaderImage();
        protected abstract string GetGraphDisplayModeTitle(Side side);
        #region Office System Synchronization

        /// <summary>
        /// Does nothing until the model is initialized. Model.SynchronizeOfficeSystem may replace
        /// or clear either record through the ref parameters, so the sibling links are set only
        /// after both sides have been processed.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#", Justification = "The fitting acts as a pass through between the framework and the office system")]
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "2#", Justification = "The fitting acts as a pass through between the framework and the office system")]
        internal void SynchronizeOfficeSystemFittings(ref IOfficeSystemFitting leftFitting, ref IOfficeSystemFitting rightFitting)
        {
            if (!Model.Initialized)
            {
                return;
            }

            Model.SynchronizeOfficeSystem(OfficeSystemSide.Left, ref leftFitting);
            Model.SynchronizeOfficeSystem(OfficeSystemSide.Right, ref rightFitting);

            // Both records present: left is linked to right. Only one present: that record's
            // existing sibling is deleted. Neither present: nothing changes.
            if (leftFitting != null)
            {
                if (rightFitting != null)
                {
                    leftFitting.Sibling = rightFitting;
                }
                else if (leftFitting.Sibling != null)
                {
                    leftFitting.Sibling.Delete();
                }
            }
            else if (rightFitting != null)
            {
                if (rightFitting.Sibling != null)
                {
                    rightFitting.Sibling.Delete();
                }
            }
        }

        #endregion Office System Synchronization

        // Any method to manipulate instruments could require the instruments to be read.
        // This method will check that all connected instruments have completed the initial fitting instrument read.
        // Any callers of this method should abort their processing until the instruments read is complete.
        internal bool AreInstrumentsCompletelyRead()
        {
            // Only sides whose instrument is connected and has a Live source are checked. A
            // disconnected or non-live side never blocks. For example, a live left side still
            // reading returns false even if the right side is absent.
            foreach (Side side in new SideHelper(Model.SupportedSide).SingleSideIterator)
            {
                FittingInstrument fittingInstrument = Model.FittingDataManager.GetInstrument(side);
                if (CommServices.GetSideInterface<ISideConnectionStatusServices>(side).InstrumentIsConnected &&
                    fittingInstrument.Source == FittingInstrumentSource.Live)
                {
                    if (fittingInstrument.ReadCompleteState.IsReadCompletelyFinished == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public void Swapfit(bool leftToRight)
        {
        }

        #region Report methods

        private VersionNumberProvider _versionNumberProvider;

        private VersionNumberProvider VersionNumberProvider => _versionNumberProvider ??= new VersionNumberProvider(PFSVersionManager.Instance.Manufacturer, PFSVersionManager.Instance.VersionDisplayText);

        /// <summary>
        /// Creates a data structure that is fed into the reporting engine. Reports can use any or all of this information.
        /// </summary>
        /// <returns></returns>
        public static CommonReportData GetCommonReportData(FittingModel model, VersionNumberProvider versionNumberProvider, Func<Image> GetReportHeaderImage)
        {
            var defaultInfo = new CommonReportData();

            if (model != null)
            {
                defaultInfo.LeftInstrument = model.GetHostInstrument(Side.Left);
                defaultInfo.RightInstrument = model.GetHostInstrument(Side.Right);
            }

            defaultInfo.SoftwareVersion = versionNumberProvider.PFSVersionDisplayShort;
            defaultInfo.Software = UITranslator.GetString(InspireStringKeys.PFS_PLUS_PLUS);

            IOfficeSystemClient client = OfficeSystemRoot.Instance.CurrentClient;
            if (client != null)
            {
                defaultInfo.ClientFirstName = client.FirstName;
                defaultInfo.ClientLastName = client.LastName;
            }
            else
            {
                defaultInfo.ClientFirstName = String.Empty;
                defaultInfo.ClientLastName = String.Empty;
            }


            if (BirthDateManager.IsUsingDefaultBirthdate)
            {
                defaultInfo.ClientBirthdate = DateTime.MinValue;
            }
            else
            {
                defaultInfo.ClientBirthdate = BirthDateManager.GetBirthDate(false);
            }

            defaultInfo.ReportHeaderImage = GetReportHeaderImage();

            return defaultInfo;
        }
        #endregion Report methods

        private bool IsEitherInstrumentDestiny() =>
            Model.LeftFittingInstrument.Instrument != null && !Model.LeftFittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VoiceActivityDetection) ||
            Model.RightFittingInstrument.Instrument != null && !Model.RightFittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VoiceActivityDetection);

        #region Private Members

        private SideContext GetValidSideContext()
        {
            if (!IsSideContextValid(Model.RightContext))
            {
                return IsSideContextValid(Model.LeftContext) ? Model.LeftContext : null;
            }

            return Model.RightContext;
        }

        private static bool IsSideContextValid(SideContext context)
        {
            return context is { IsValidContext: true };
        }

        private string GetBinauralCorrection(Side side, TargetAccessUserPreferencesFacade targetUserPrefs)
        {
            bool isBinauralSession = Model.IsSideValid(Side.Right) && Model.IsSideValid(Side.Left);
            string sBinCor = targetUserPrefs.BinauralCorrection.ToString(CultureInfo.CurrentCulture);
            string result = isBinauralSession
                ? sBinCor
                : "0";

            FittingInstrument instrument = Model.FittingDataManager.GetInstrument(side);
            if (instrument != null && instrument.Instrument != null && instrument.ModelAndTargetParameters != null && instrument.ModelAndTargetParameters.ClientType == Client_Type.CLIENT_TYPE_CHILD_LT3)
            {
                result = "0";
            }

            return result;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "This Method needs to be tested or at least revisited for possible usage with FUD.")]
        private DateTime? GetSessionDate()
        {
            IOfficeSystemBaseItem client = null;

                client = OfficeSystemRoot.Instance.CurrentClient;


            if (client != null)
            {
                return client.LastModifiedDate;
            }

            return null;
        }

        #endregion Private Members

        /// <summary>
        /// Only a CopyMoveMemoryException is caught and shown, prefixed with the translated action
        /// name. Any other exception propagates, but the finally block still runs the model's
        /// post-copy step.
        /// </summary>
        public void CopyRToL()
        {
            if (!Model.SupportsFeature(FittingFeatures.InstrumentCopy))
            {
                return;
            }

            try
            {
                Model.CopyRightToLeft();
            }
            catch (CopyMoveMemoryException copyMoveException)
            {
                string message = UITranslator.GetString(InspireStringKeys.PROGREVENTS_RTOL) + ": " + copyMoveException.Message;
                CurrentView.AlertToMemoryEnvironmentChangeFailure(message);
            }
            finally
            {
                Model.OnPostCopyRtoL();
            }
        }

        /// <summary>
        /// Mirror of CopyRToL with the direction and message key reversed.
        /// </summary>
        public void CopyLToR()
        {
            if (!Model.SupportsFeature(FittingFeatures.InstrumentCopy))
            {
                return;
            }

            try
            {
                Model.CopyLeftToRight();
            }
            catch (CopyMoveMemoryException copyMoveException)
            {
                string message = UITranslator.GetString(InspireStringKeys.PROGREVENTS_LTOR) + ": " + copyMoveException.Message;
                CurrentView.AlertToMemoryEnvironmentChangeFailure(message);
            }
            finally
            {
                Model.OnPostCopyLtoR();
            }
        }

        #region Event Handlers
        /// <summary>
        /// Shows the alert only if a side context has flagged an invalid audiogram since the last
        /// alert. The flag is cleared before alerting, so each batch of invalid updates yields one
        /// alert.
        /// </summary>
        private void Model_InvalidAudiogramDetected(object sender, EventArgs args)
        {
            if (_isAudiogramInvalid == false)
            {
                return;
            }

            _isAudiogramInvalid = false;
            if (Model != null)
            {
                CurrentView.AlertToInvalidAudiogram();
            }
        }

        private void Model_InvalidAudiogramDetectedOnOneSide()
        {
            _isAudiogramInvalid = true;
        }

        /// <summary>
        /// Returns the view's yes/no answer directly to the model that raised the prompt.
        /// </summary>
        private bool Model_ExperienceLevelChangePrompt(string message)
        {
            return CurrentView.PromptToAllowExperienceLevelChange(message);
        }

        /// <summary>
        /// Hands the user's answer back to the side context that asked.
        /// </summary>
        private bool SideContext_AcceptAudiogramChange(Side side, ActionChangedType changeType)
        {
            return CurrentView.PromptToAcceptAudiogramChange(side, changeType);
        }

        private void EnvironmentManager_MemoryEnvironmentChangeFailure(object sender, MemoryEnvironmentChangeFailureEventArgs eventArgs)
        {
            CurrentView.AlertToEnvironmentChangeFailure(eventArgs);
        }

        /// <summary>
        /// The arguments are rebuilt so that they carry this controller's IsInFitting value. The
        /// dialog is skipped while the session's download manager reports an active auto path.
        /// </summary>
        private void VoiceIndicatorsDownloadManager_VoiceLanguageOutOfSyncWithEEPROM(object sender, VoiceIndicatorsDownloadManager.VoiceLanguageDownloadEventArgs e)
        {
            var eventArgs = new VoiceIndicatorsDownloadManager.VoiceLanguageDownloadEventArgs(e.Side, e.SelectedLanguage, IsInFitting);
            if (!AppController.Instance.SessionController.FittingController.Model.FittingDataManager.VoiceIndicatorsDownloadManager.IsAutoPathActive)
            {
                CurrentView.ShowVoiceIndicatorsDownloadDialog(eventArgs);
            }
        }

        /// <summary>
        /// Copied into the voice-language download arguments, letting the dialog tell whether it
        /// was raised during a fitting.
        /// </summary>
        public abstract bool IsInFitting
        {
            get;
        }

        /// <summary>
        /// Cros-type instruments are skipped. When the audiogram is invalid for the new formula,
        /// there are two cases. If it was valid under the previous formula, the alert is posted to
        /// the current dispatcher and shown after this handler returns. If it was invalid under
        /// both and the change leaves Derived_Audioscan, the current audiogram is marked as
        /// estimated data for the changed side only; for example, a left-side change passes
        /// Undefined for the right formula and the new formula for the left.
        /// </summary>
        private void ModelAndTargetParameters_FittingFormulaChanged(object sender, FittingFormulaChangedEventArgs e)
        {
            var instrument = Model.FittingDataManager.GetInstrument(e.Side).Instrument;
            //We should not check if the audiogram is valid for any device other than a first fit, which is signified by not being Cros device type.
            if (instrument != null && instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Cros)
            {
                IFittingMdaV1 instrumentFittingMda = (IFittingMdaV1)instrument.FittingMDA;
                Audiogram audiogram = instrumentFittingMda.GetAudiogramCopy(false);
                if (!audiogram.Valid(e.Side, e.NewFittingFormula))
                {
                    if (audiogram.Valid(e.Side, e.PreviousFittingFormula))
                    {
                        Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                        {
                            CurrentView.AlertToInvalidAudiogram();
                        }));
                    }
                    else if (e.PreviousFittingFormula == FittingFormula.Derived_Audioscan && e.NewFittingFormula != FittingFormula.Derived_Audioscan)
                    {
                        Audiogram currentAudiogram = AudiogramManager.Instance.CurrentAudiogram.CopyAudiogram();
                        AudiogramManager.Instance.SetIsUsingEstimatedAudiogramData(
                            e.Side,
                            currentAudiogram,
                            currentAudiogram,
                            e.Side == Side.Right ? e.NewFittingFormula : FittingFormula.Undefined,
                            e.Side == Side.Left ? e.NewFittingFormula : FittingFormula.Undefined);
                    }
                }
            }
        }

        /// <summary>
        /// If the current view is a data-log view, it first navigates to QuickFit. All data-log
        /// views are collected in one loop and disposed in a second, which keeps the enumeration of
        /// Views separate from disposal. The model is then bound, the subclass hook runs, and
        /// pairing properties are set only when both sides are Live.
        /// </summary>
        public void BindToConnectedInstrument(MonauralFittingCondition fittingCondition)
        {
            if (!SupportsBindToConnectedInstrument(_currentView))
            {
                NavigateToView(FittingViewType.QuickFit);
            }
            var nonSupportedViews = new List<IFittingView>();
            foreach (IFittingView view in Views)
            {
                if (!SupportsBindToConnectedInstrument(view))
                {
                    nonSupportedViews.Add(view);
                }
            }
            foreach (IFittingView view in nonSupportedViews)
            {
                DisposeView(view);
            }

            Model.BindToConnectedInstrument(fittingCondition);
            OnInstrumentBound(fittingCondition);
            if (Model.RightFittingInstrument.Source == FittingInstrumentSource.Live &&
                Model.LeftFittingInstrument.Source == FittingInstrumentSource.Live)
            {
                WirelessPairingConflictMediator.SetInstrumentProperties(Model.RightFittingInstrument.Instrument, Model.LeftFittingInstrument.Instrument);
            }
        }

        /// <summary>
        /// Subclass hook that runs after the model is bound and before the wireless pairing
        /// properties are set.
        /// </summary>
        protected virtual void OnInstrumentBound(MonauralFittingCondition fittingCondition)
        {
        }

        public virtual void UpdateGraphDisplay(IFittingView currentFittingView)
        {
        }

        /// <summary>
        /// A null view counts as supported, so having no current view never forces the QuickFit
        /// navigation.
        /// </summary>
        private static bool SupportsBindToConnectedInstrument(IFittingView view)
        {
            return view == null || !ViewTypeIsDataLog(view.ViewType);
        }

        /// <summary>
        /// Returns a deferred Where query, so each enumeration, including each Any() call, reads
        /// the live pending-write status again. Only Live instruments are included.
        /// </summary>
        public IEnumerable<FittingInstrument> GetInstrumentsWithPendingChangesToWrite()
        {
            FittingInstrument[] allFittingInstruments = { Model.LeftFittingInstrument, Model.RightFittingInstrument };
            return allFittingInstruments.Where(fi => fi.Source == FittingInstrumentSource.Live && fi.SideCommServices.GetInterface<ISideConnectionStatusServices>().HasPendingChangesToWrite);
        }

        /// <summary>
        /// The prompt is shown only when something is pending and the model reports no Cros
        /// transmitter side. The waiting flag is set before prompting so that the pending-change
        /// handler can later report success.
        /// </summary>
        internal void RunSavePromptsForDisconnectedInstruments()
        {
            if (GetInstrumentsWithPendingChangesToWrite().Any() && Model.CrosTransmitterSide == Side.None)
            {
                _WaitingToShowSuccessfulSaveMessage = true;
                AppController.Instance.PromptToReconnectAidsToSave();
            }
        }

        /// <summary>
        /// Reports success once: only after the prompt has set the flag and no live instrument
        /// still has pending writes. Resetting the flag prevents repeat notices when the event
        /// fires again.
        /// </summary>
        private void FittingController_HasPendingChangesToWriteChanged(object sender, EventArgs e)
        {
            if (!GetInstrumentsWithPendingChangesToWrite().Any() && _WaitingToShowSuccessfulSaveMessage)
            {
                _WaitingToShowSuccessfulSaveMessage = false;
                AppController.Instance.NotifyThatSaveSucceededAfterReconnect();
            }
        }
        #endregion Event Handlers

        public FittingViewSubType NavigateToFittingViewSubType { get; set; }

        /// <summary>
        /// Set by either side context's invalid-audiogram event and consumed by the
        /// AudiogramManager validation handler.
        /// </summary>
        private bool _isAudiogramInvalid;

        /// <summary>
        /// Set by RunSavePromptsForDisconnectedInstruments and cleared once all pending writes have
        /// been flushed.
        /// </summary>
        private bool _WaitingToShowSuccessfulSaveMessage;

        /// <summary>
        /// Wired per side in OnStateInitialized. The subclass decides through the ref flag whether
        /// the best fitter may modify reserve gain.
        /// </summary>
        protected abstract void LeftBestFitter_NeedsPermissionToModifyReserveGain(ref bool allow);

        protected abstract void RightBestFitter_NeedsPermissionToModifyReserveGain(ref bool allow);

        public abstract void DoFeedbackCancellationFirmwareCheckAndFix(Side side);

        /// <summary>
        /// Called from CreateView before synchronization. The ref parameter lets the implementation
        /// change the view that will be created.
        /// </summary>
        public abstract void TurnOffMediumPushAndHoldWithNotification(ref FittingViewType desiredNavigation);
    }
}
