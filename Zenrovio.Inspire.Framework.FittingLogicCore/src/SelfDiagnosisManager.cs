/*
 * Coordinates self-diagnosis for both hearing-aid sides on top of MemoryReadSequenceBase. It owns
 * two lazily built FeatureCommandExecutors, one for baseline commands and one for test commands,
 * and each drives a binaural proxy that wraps per-side proxies given a reference back to this
 * manager. When any command from either executor completes, both per-side
 * SelfDiagnosisSideManagers are refreshed, and their StatusChanged events are raised again here as
 * one StatusChanged with this manager as sender. Initialize starts listening for communication
 * events, and InitialReadCompleteChanged stops listening per side once the reads are done or the
 * live aid lacks self-diagnostics.
 */
using System;
using System.Globalization;

using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
using Zenrovio.Inspire.Framework;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class SelfDiagnosisManager : MemoryReadSequenceBase
    {
        #region Constants

        public const int PassingPercent = 75;
        public const int FailingPercent = 25;

        #endregion

        #region Private Fields

        /// <summary>
        /// Created on first access through BaselineCommandManager; the constructor already reads
        /// that property, so the executor exists from construction onward.
        /// </summary>
        FeatureCommandExecutor _baselineCommandManager;
        FeatureCommandExecutor _testCommandManager;

        /// <summary>
        /// Set to null by Dispose; InitialReadCompleteChanged checks for null, so read
        /// notifications that arrive after disposal skip the instrument lookups.
        /// </summary>
        FittingDataManager fittingDataManager;

        #endregion

        #region Constructor

        public SelfDiagnosisManager(FittingDataManager fittingDataManager) : base(fittingDataManager.CommServices)
        {
            // Must be assigned before the next two lines, because the BaselineCommandManager and
            // TestCommandManager getters build their executors from this field on first access.
            this.fittingDataManager = fittingDataManager;

            // Reading these properties here creates both executors, so command completion is
            // observed from construction onward.
            BaselineCommandManager.FeatureCommandCompleted += new EventHandler<FeatureCommandCompletedEventArgs>(BaselineCommandManager_FeatureCommandCompleted);
            TestCommandManager.FeatureCommandCompleted += new EventHandler<FeatureCommandCompletedEventArgs>(TestCommandManager_FeatureCommandCompleted);

            // For reporting the status to the object listening for the StatusChanged event.
            RightSideManager.StatusChanged += SideManager_StatusChanged;
            LeftSideManager.StatusChanged += SideManager_StatusChanged;
        }

        /// <summary>
        /// Raises this manager's event for a change on either side; the sender becomes this
        /// manager, so listeners cannot tell from the sender which side changed and must query
        /// both.
        /// </summary>
        void SideManager_StatusChanged(object sender, EventArgs e)
        {
            OnStatusChanged();
        }
        #endregion


        #region Public Properties

        public event EventHandler StatusChanged;

        void OnStatusChanged()
        {
            if (StatusChanged != null)
            {
                StatusChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Private Properties
        /// <summary>
        /// Resolved on every access from the fitting data manager rather than stored, so it follows
        /// whatever FittingInstrument GetInstrument returns at that moment.
        /// </summary>
        SelfDiagnosisSideManager LeftSideManager
        {
            get
            {
                return GetFittingInstrument(Side.Left).SelfDiagnosisSideManager;
            }
        }
        SelfDiagnosisSideManager RightSideManager
        {
            get
            {
                return GetFittingInstrument(Side.Right).SelfDiagnosisSideManager;
            }
        }
        #endregion

        #region Public To Other FL Methods

        public void Initialize()
        {
            StartListeningForCommunicationEvents();
            // Refresh follows so that listeners receive the current status for each side right
            // after listening starts.
            Refresh();
        }

        /// <summary>
        /// Each side manager's Refresh raises its StatusChanged, which SideManager_StatusChanged
        /// passes on, so one call here raises this class's StatusChanged twice, right side first.
        /// </summary>
        public void Refresh()
        {
            RightSideManager.Refresh();
            LeftSideManager.Refresh();
        }

        public SelfDiagnosisStatus GetNonCachedSelfDiagnosisStatus(Side side, bool allowDefaultData)
        {
            // Only Left and Right are accepted; Binaural, None and Undefined all throw, because
            // the status is read from a single side manager.
            if (side != Side.Left && side != Side.Right)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Invalid side {0} fed to get IsSingleSideSelfDiagnosisVisible", side));
            }
            return GetFittingInstrument(side).SelfDiagnosisSideManager.GetNonCachedSelfDiagnosisStatus(allowDefaultData);
        }

        public bool HasBaseline(Side side)
        {
            if (side == Side.None || side == Side.Undefined)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Invalid side {0} fed to get HasBaseline", side));
            }

            // Binaural is true when either side has a baseline. Example: right without a baseline
            // and left with one gives true.
            if (side == Side.Binaural)
            {
                return (HasBaseline(Side.Right) || HasBaseline(Side.Left));
            }
            // Passes true, so a baseline only counts when the self-diagnosis data was read from
            // the live aid.
            return GetFittingInstrument(side).SelfDiagnosisSideManager.HasBaseline(true);
        }

        #endregion

        #region Private Methods Used To Communicate With the Aids

        public FeatureCommandExecutor BaselineCommandManager
        {
            get
            {
                if (_baselineCommandManager == null)
                {
                    // The binaural proxy pairs one baseline proxy per side, and each proxy is
                    // given this manager; the executor gets both instruments and the shared
                    // communication services.
                    _baselineCommandManager = new FeatureCommandExecutor(fittingDataManager.GetInstrument(Side.Left), fittingDataManager.GetInstrument(Side.Right),
                                                                        new BinauralFeatureCommandProxy(
                                                                            new MonauralSelfDiagnosisBaselineCommandProxy(Side.Left, this),
                                                                            new MonauralSelfDiagnosisBaselineCommandProxy(Side.Right, this)),
                                                                        fittingDataManager.CommServices);
                }
                return _baselineCommandManager;
            }
        }

        public FeatureCommandExecutor TestCommandManager
        {
            get
            {
                if (_testCommandManager == null)
                {
                    // Same structure as the baseline executor, but built from per-side test
                    // proxies.
                    _testCommandManager = new FeatureCommandExecutor(fittingDataManager.GetInstrument(Side.Left), fittingDataManager.GetInstrument(Side.Right), 
                                                                    new BinauralFeatureCommandProxy(
                                                                            new MonauralSelfDiagnosisTestCommandProxy(Side.Left, this),
                                                                            new MonauralSelfDiagnosisTestCommandProxy(Side.Right, this)),
                                                                    fittingDataManager.CommServices);
                }
                return _testCommandManager;
            }
        }
        #endregion

        #region Private Methods Shared By Commands
        /// <summary>
        /// Overrides the base lookup so that instruments come straight from the fitting data
        /// manager.
        /// </summary>
        protected override FittingInstrument GetFittingInstrument(Side side)
        {
            return fittingDataManager.GetInstrument(side);
        }

        protected override void InitialReadCompleteChanged(Side side)
        {

            if (fittingDataManager != null)
            {
                FittingInstrument fittingInstrument = fittingDataManager.GetInstrument(side);
                // Only a live instrument is checked here; a loaded or cloud instrument keeps
                // listening even if its definition lacks self-diagnostics.
                if (fittingInstrument.Instrument != null && fittingInstrument.Source == FittingInstrumentSource.Live)
                {
                    if (!fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
                    {
                        // A live aid without the feature has nothing to read, so listening for
                        // that side stops at once and the pending-read check below is skipped.
                        StopListeningForCommunicationEvents(side);
                        return;
                    }
                }
            }
            // Once no feature command reads are pending for the side, a live aid's reads are
            // finished: listening stops, and the side manager refreshes so its status reflects the
            // data just read.
            if (GetFeatureCommandReadPendingState(side) == ReadPendingState.NoReadsPending)
            {
                if (fittingDataManager != null)
                {
                    //stop listening for bits that will no longer be needed
                    var fi = fittingDataManager.GetInstrument(side);
                    if (fi != null && fi.Source == FittingInstrumentSource.Live)
                    {
                        StopListeningForCommunicationEvents(side);
                        GetFittingInstrument(side).SelfDiagnosisSideManager.Refresh();
                    }
                }
            }
        }

        #endregion

        #region Private Events

        /// <summary>
        /// Refreshes both sides whichever side the command ran on; the baseline handler below does
        /// the same.
        /// </summary>
        void TestCommandManager_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            Refresh();
        }
        void BaselineCommandManager_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            Refresh();
        }

        #endregion
        public override void Dispose()
        {
            // Removing with a new delegate works because delegates compare equal when their target
            // and method match.
            BaselineCommandManager.FeatureCommandCompleted -= new EventHandler<FeatureCommandCompletedEventArgs>(BaselineCommandManager_FeatureCommandCompleted);
            TestCommandManager.FeatureCommandCompleted -= new EventHandler<FeatureCommandCompletedEventArgs>(TestCommandManager_FeatureCommandCompleted);

            BaselineCommandManager.Dispose();
            TestCommandManager.Dispose();

            // Viewed results are reverted to BaselineComplete on each side that supports the
            // feature. After that, ValidSelfDiagResultsExist no longer counts them as valid
            // results, while GetNonCachedSelfDiagnosisStatus maps both states to
            // BaselineExistsButNoResults.
            var sides = new Side[] { Side.Right, Side.Left };
            foreach (Side side in sides)
            {
                FittingInstrument fittingInstrument = GetFittingInstrument(side);
                IAudiologyInstrument instrument = fittingInstrument.Instrument;
                if (instrument != null
                    && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics)
                    && instrument.SelfDiagnostics.DiagnosticsCompletedState == DiagnosticsCompletedState.DiagnosticResultsViewed)
                {
                    instrument.SelfDiagnostics.DiagnosticsCompletedState = DiagnosticsCompletedState.BaselineComplete;
                }
            }


            base.Dispose();
            fittingDataManager = null;
        }

        protected override bool IsFeatureCommandReady(ReadCompleteState readCompleteState)
        {
            // Readiness for this feature is the IsSelfDiagnosisReady flag of the read-complete
            // state.
            return readCompleteState.IsSelfDiagnosisReady;
        }

        /// <summary>
        /// Distinct from the SelfDiagnosisStatus struct in the same namespace;
        /// SelfDiagnosisSideManager.GetNonCachedSelfDiagnosisStatus produces every value here
        /// except ActiveButNotVerified.
        /// </summary>
        public enum SelfDiagnosisStatus
        {
            Unavailable,
            NoBaselineExists,
            BaselineExistsButNoResults,
            Pass,
            Fail,
            // Names that Zenrovio.Inspire.Main uses.
            ActiveButNotVerified,
        }
    }
}
