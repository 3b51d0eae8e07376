/*
 * Asks the user to confirm an acoustic plumbing item change when that change would affect earlier
 * fitting work: an initialized AFI, a self-check baseline that was run, or measured real-ear data.
 * Initialize subscribes to the item-changing event of each mediated side's
 * AcousticPlumbingSideManager, but only when at least one present instrument lacks binaural
 * acoustic plumbing support. The handler builds one RedoProcessWarningText per affected process in
 * a RedoProcessWarningList, which turns them into a single message from translated single or
 * multiple format strings. Cancel in the message box cancels the change. OK records the accepted
 * warnings as flags so they are not shown again until the next Initialize.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Shared.Controls.WPF;
using INFO = Zenrovio.Inspire.Framework.CustomMessageCore.CustomMessageBoxIcon;
using RESULT = Zenrovio.Inspire.Framework.CustomMessageCore.CustomMessageBoxResult;

namespace Zenrovio.Inspire.Main.AcousticPlumbing {
    /// <summary>
    /// Handles mediating events related to altering the acoustic plumbing options for the session.
    /// </summary>
    public class AcousticPlumbingItemChangingMediator : IDisposable {
        private FittingDataManager _FittingDataManager;
        /// <summary>
        /// Holds the side or sides whose events are subscribed; Initialize sets it, and unbinding
        /// and all status checks iterate it.
        /// </summary>
        private SideHelper _MediateSide = new SideHelper();
        private List<AcousticPlumbingSelectionBalloonWrapper> _BalloonsToPreventFromClosingOnChangeWarning = new List<AcousticPlumbingSelectionBalloonWrapper>();
        /// <summary>
        /// Accumulates the warnings the user accepted with OK; the handler skips any process whose
        /// flag is already set here.
        /// </summary>
        private FeatureAffirmedChangeWarning _AlreadyAffirmedChangeWarning;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fittingDataManager">Entry in to fitting data.</param>
        public AcousticPlumbingItemChangingMediator(FittingDataManager fittingDataManager) {
            _FittingDataManager = fittingDataManager;
        }

        /// <summary>
        /// Disposes of unmanaged resources.
        /// </summary>
        public void Dispose() {
            // Removes the handlers from the sides currently held in _MediateSide.
            UnbindFromEvents();
        }

        /// <summary>
        /// BalloonsToPreventFromClosingOnChangeWarning to manipulate.
        /// </summary>
        public List<AcousticPlumbingSelectionBalloonWrapper> BalloonsToPreventFromClosingOnChangeWarning {
            // Returns the list itself, so callers add balloons to it directly; Initialize clears
            // it when it subscribes.
            get { return _BalloonsToPreventFromClosingOnChangeWarning; }
        }

        /// <summary>
        /// Initializes for the specified side.
        /// </summary>
        /// <param name="side">Side initialized for.</param>
        public void Initialize(Side side) {
            // Unbinding first removes the handlers of the previously mediated sides, so repeated
            // Initialize calls do not subscribe the handler twice.
            UnbindFromEvents();
            // Sides without an instrument are ignored here; when every present instrument supports
            // binaural acoustic plumbing, nothing is subscribed and the side, balloon list and
            // accepted flags keep their old values.
            if ((_FittingDataManager.GetInstrument(Side.Left).Instrument != null &&
                 _FittingDataManager.GetInstrument(Side.Left).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralAcousticPlumbing) == false) ||
                (_FittingDataManager.GetInstrument(Side.Right).Instrument != null &&
                 _FittingDataManager.GetInstrument(Side.Right).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralAcousticPlumbing) == false)) {
                // The side is set before subscribing because the iterator below, later unbinding
                // and every check in the handler read it.
                _MediateSide.Side = side;
                foreach (Side mediateSide in _MediateSide.SingleSideIterator) {
                    GetAcousticPlumbingSideManager(mediateSide).AcousticPlumbingItemChanging += AcousticPlumbingSideManager_AcousticPlumbingItemChanging;
                }
                BalloonsToPreventFromClosingOnChangeWarning.Clear();
                // Cleared so every warning can be shown again for the newly initialized side.
                _AlreadyAffirmedChangeWarning = FeatureAffirmedChangeWarning.None;
            }
        }

        // when acoustic plumbing item is chaanged provide the user the option to redo the required selfcheck/AFI
        private void AcousticPlumbingSideManager_AcousticPlumbingItemChanging(object sender, AcousticPlumbingSideManager.AcousticPlumbingItemChangingEventArgs e) {
            // Holds only the flags of warnings added in this call; they join
            // _AlreadyAffirmedChangeWarning only if the user presses OK.
            FeatureAffirmedChangeWarning affirmedChangeWarning = FeatureAffirmedChangeWarning.None;
            RedoProcessWarningList processList = new RedoProcessWarningList();

            // have to check AFI first since Initialized state can change when FLs exist
            if ((_AlreadyAffirmedChangeWarning & FeatureAffirmedChangeWarning.AFI) != FeatureAffirmedChangeWarning.AFI) {
                if (GetIsAfiInitialized()) {
                    string sSynonymWinning = _FittingDataManager.GetWinningTranslatedSynonym(Synonyms.FittingLimitsFAQ);
                    // The synonym serves as the current process name, and the same synonym fills
                    // the translated format to give the recommended text.
                    string sSynonymWinningSingle = sSynonymWinning;

                    string format = UITranslator.GetString(InspireStringEnums.InspireStringKeys._1641478_WarningRedoAFIFormat);
                    string sFLMsg = string.Format(CultureInfo.InvariantCulture, format, sSynonymWinning);
                    processList.Add(new RedoProcessWarningText(sSynonymWinningSingle, sFLMsg));

                    affirmedChangeWarning |= FeatureAffirmedChangeWarning.AFI;
                }
            }

            if ((_AlreadyAffirmedChangeWarning & FeatureAffirmedChangeWarning.SelfCheck) != FeatureAffirmedChangeWarning.SelfCheck) {
                if (GetWasSelfCheckBaselineRun()) {
                    // The first text is the current process name and the second the recommended
                    // one, matching the two-argument constructor.
                    processList.Add(new RedoProcessWarningText(UITranslator.GetString(InspireStringEnums.InspireStringKeys._1641467_WarningRedoSelfCheckSingle), UITranslator.GetString(InspireStringEnums.InspireStringKeys._1641468_WarningRedoSelfCheckMultiple)));
                    affirmedChangeWarning |= FeatureAffirmedChangeWarning.SelfCheck;
                }
            }

            if ((_AlreadyAffirmedChangeWarning & FeatureAffirmedChangeWarning.RealEar) != FeatureAffirmedChangeWarning.RealEar) {
                if (GetWillMeasuredRealEarDataBeCleared(e.Side, e.NewAcousticPlumbingItem)) {
                    // When advanced real-ear or the new item's integrated measurement is
                    // supported, the second text goes in the Recommended slot; otherwise the same
                    // text goes in the NotSupported slot and is worded with the not-supported
                    // format strings.
                    if (IsAdvancedRealEarSupported(e.Side) || e.NewAcousticPlumbingItem.SupportsIntegratedRealEarMeasurements) {
                        processList.Add(new RedoProcessWarningText(UITranslator.GetString(InspireStringEnums.InspireStringKeys._1641475_WarningRealEarProcessClearedSupported),
                                                                   UITranslator.GetString(InspireStringEnums.InspireStringKeys._1641476_WarningRealEarProcessSupported)));
                    } else {
                        processList.Add(new RedoProcessWarningText(UITranslator.GetString(InspireStringEnums.InspireStringKeys._1641475_WarningRealEarProcessClearedSupported),
                                                                   null,
                                                                   UITranslator.GetString(InspireStringEnums.InspireStringKeys._1641476_WarningRealEarProcessSupported)));
                    }
                    affirmedChangeWarning |= FeatureAffirmedChangeWarning.RealEar;
                }
            }

            // No affected process means the change goes ahead without a prompt.
            if (processList.Count == 0) {
                return;
            }

            // The modal box takes focus, so these balloons are told not to close on the focus
            // change while it is shown.
            foreach (AcousticPlumbingSelectionBalloonWrapper balloonToKeepOpen in BalloonsToPreventFromClosingOnChangeWarning) {
                balloonToKeepOpen.DisableCloseOnFocusChange();
            }

            if (SimpleCustomWpfMessageBox.Show(processList.CreateProcessWarning(),
                                               UITranslator.GetString(InspireStringEnums.InspireStringKeys.Warning),
                                               MessageBoxButtons.OKCancel, INFO.Information) == RESULT.Cancel) {
                // Cancel rejects the change through the event args, and no flags are recorded, so
                // the same warnings appear on the next attempt.
                e.Cancel = true;
            } else {
                _AlreadyAffirmedChangeWarning |= affirmedChangeWarning;
            }

            // Focus-change closing is restored whichever button was pressed.
            foreach (AcousticPlumbingSelectionBalloonWrapper balloonToKeepOpen in BalloonsToPreventFromClosingOnChangeWarning) {
                balloonToKeepOpen.EnableCloseOnFocusChange();
            }
        }

        private void UnbindFromEvents() {
            foreach (Side mediateSide in _MediateSide.SingleSideIterator) {
                GetAcousticPlumbingSideManager(mediateSide).AcousticPlumbingItemChanging -= AcousticPlumbingSideManager_AcousticPlumbingItemChanging;
            }
        }

        private AcousticPlumbingSideManager GetAcousticPlumbingSideManager(Side side) {
            return _FittingDataManager.GetInstrument(side).AcousticPlumbingSideManager;
        }

        private AcousticOptionsSideManager GetAcousticOptionsSideManager(Side side) {
            return _FittingDataManager.GetInstrument(side).AcousticOptionSideManager;
        }

        // are we initialized?
        private bool GetIsAfiInitialized() {
            // Memories are bound for both sides; GetCurrentMemory returns null for a side outside
            // _MediateSide.
            AFIInitializedStatus afiInitializedStatus = new AFIInitializedStatus(_MediateSide.Side);
            afiInitializedStatus.BindToMemory(GetCurrentMemory(Side.Left),
                                              GetCurrentMemory(Side.Right));
            
            // Combines the attempted and succeeded sides; AFI counts as initialized when either
            // names any side.
            SideHelper sideHelper = new SideHelper(afiInitializedStatus.InitializedAttemptedSide);
            sideHelper.Add(afiInitializedStatus.InitializedSucceededSide);
            return sideHelper.Side != Side.None;
        }

        private IMemory GetCurrentMemory(Side side) {
            // Null for sides not mediated and for sides without an instrument.
            if (!_MediateSide.IsSideIncluded(side)) {
                return null;
            }

            IAudiologyInstrument instrument = _FittingDataManager.GetInstrument(side).Instrument;
            if (instrument != null) {
                return instrument.GetMemory(_FittingDataManager.GetInstrument(side).CurrentMemoryIndex);
            }
            return null;
        }

        // was the self diagnosis baseline run?
        private bool GetWasSelfCheckBaselineRun() {
            // The data-log state is passed through to the status query for each side.
            bool isInDataLog = CurrentViewManager.Instance.IsInDataLog;

            foreach (Side checkSide in _MediateSide.SingleSideIterator) {
                SelfDiagnosisManager.SelfDiagnosisStatus status = _FittingDataManager.SelfDiagnosisManager.GetNonCachedSelfDiagnosisStatus(checkSide, isInDataLog);
                // Only these three statuses on any mediated side count as a run baseline; the
                // first match returns true.
                if ((status == SelfDiagnosisManager.SelfDiagnosisStatus.ActiveButNotVerified) ||
                    (status == SelfDiagnosisManager.SelfDiagnosisStatus.Pass) ||
                    (status == SelfDiagnosisManager.SelfDiagnosisStatus.Fail)) {
                    return true;
                }
            }

            return false;
        }

        // will the real ear data be cleared?
        private bool GetWillMeasuredRealEarDataBeCleared(Side side, AcousticPlumbingItem newAcousticPlumbingItem) {
            bool cleared = false;

            if (_FittingDataManager.RealEarMeasurementManager.GetIsRealEarMeasurementDataAvailable(side)) {
                // Data is cleared only when the category changes. Example: measurement data
                // exists, the selected category id is X, and the new item's category is X, so this
                // stays false.
                cleared |= (newAcousticPlumbingItem.AcousticPlumbingItemCategory != _FittingDataManager.GetInstrument(side).AcousticPlumbingSideManager.SelectedAcousticPlumbingCategory.Id);
            }

            // Either kind of available measurement data is enough for the result to become true.
            if (_FittingDataManager.AdvancedRealEarMeasurementManager.GetIsAdvancedRealEarMeasuredDataAvailable(side)) {
                cleared |= (newAcousticPlumbingItem.AcousticPlumbingItemCategory != _FittingDataManager.GetInstrument(side).AcousticPlumbingSideManager.SelectedAcousticPlumbingCategory.Id);
            }

            return cleared;
        }

        private bool IsAdvancedRealEarSupported(Side side) {
            foreach (Side oSide in (new SideHelper(side)).SingleSideIterator) {
                // Returns true as soon as the side's RemSideManager reports real-ear measurement
                // as Supported.
                RemSideManager remSideManager = _FittingDataManager.GetInstrument(side).RemSideManager;
                if (remSideManager.GetSupportedStatus(AudiologyFeature.RealEarMeasurement) == RemSideManager.SupportedStatuses.Supported) {
                    return true;
                }
            }
            return false;
        }

        [Flags]
        private enum FeatureAffirmedChangeWarning {
            None = 0,
            AFI = 1,
            SelfCheck = 2,
            RealEar = 4,
        }

        private class RedoProcessWarningText {
            /// <summary>
            /// A missing key means the process has no text for that type; GetProcessName then
            /// returns an empty string.
            /// </summary>
            Dictionary<ProcessType, String> _ProcessNames = new Dictionary<ProcessType,string>();

            public enum ProcessType {
                Current,
                Recommended,
                NotSupported,
            }

            /// <summary>
            /// Stores Current and Recommended only; GetProcessName gives an empty string for
            /// NotSupported.
            /// </summary>
            public RedoProcessWarningText(string currentProcessName, string recommendedProcessName) {
                _ProcessNames.Add(ProcessType.Current, currentProcessName);
                _ProcessNames.Add(ProcessType.Recommended, recommendedProcessName);
            }

            /// <summary>
            /// Stores Current and NotSupported only, so the entry is counted under those two types.
            /// </summary>
            public RedoProcessWarningText(string currentProcessName, string recommendedProcessName, string notSupportedProcessName) {
                _ProcessNames.Add(ProcessType.Current, currentProcessName);
                _ProcessNames.Add(ProcessType.NotSupported, notSupportedProcessName);
            }

            public string GetProcessName(ProcessType processType) {
                if (_ProcessNames.ContainsKey(processType)) {
                    return _ProcessNames[processType];
                }
                // The list counts and indexes entries by non-empty names, so this empty string
                // marks a type as absent.
                return string.Empty;
            }

            /// <summary>
            /// This fixed order decides the order of the sentences in the composed message.
            /// </summary>
            public static IEnumerable<ProcessType> GetEnumerator() {
                yield return ProcessType.Current;
                yield return ProcessType.NotSupported;
                yield return ProcessType.Recommended;
            }
        }

        private class RedoProcessWarningList : List<RedoProcessWarningText> {
            public RedoProcessWarningList() : base() {
            }

            /// <summary>
            /// Counts the entries that have a non-empty name for the given type.
            /// </summary>
            public int GetProcessTypeCount(RedoProcessWarningText.ProcessType processType) {
                int result = 0;

                foreach (RedoProcessWarningText processWarning in this) {
                    if (processWarning.GetProcessName(processType).Length > 0) {
                        ++result;
                    }
                }

                return result;
            }

            private string GetProcessWarningFormatString(RedoProcessWarningText.ProcessType processType) {
                int numberOfProcesses = GetProcessTypeCount(processType);
                // An empty result makes CreateProcessWarning skip this type entirely.
                if (numberOfProcesses == 0) {
                    return string.Empty;
                }

                switch (processType) {
                    case RedoProcessWarningText.ProcessType.Current:
                        if (numberOfProcesses == 1) {
                            return UITranslator.GetString(InspireStringEnums.InspireStringKeys._1641471_WarningCurrentProcessSingle);
                        } else {
                            return UITranslator.GetString(InspireStringEnums.InspireStringKeys._1641473_WarningCurrentProcessMultiple);
                        }
                    case RedoProcessWarningText.ProcessType.Recommended:
                        if (numberOfProcesses == 1) {
                            return UITranslator.GetString(InspireStringEnums.InspireStringKeys._1641464_WarningRecommendedProcessSingle);
                        } else {
                            return UITranslator.GetString(InspireStringEnums.InspireStringKeys._1641465_WarningRecommendedProcessMultiple);
                        }
                    case RedoProcessWarningText.ProcessType.NotSupported:
                        if (numberOfProcesses == 1) {
                            return UITranslator.GetString(InspireStringEnums.InspireStringKeys._1641472_WarningRealEarNotSupportedSingle);
                        } else {
                            return UITranslator.GetString(InspireStringEnums.InspireStringKeys._1641474_WarningRealEarNotSupportedMultiple);
                        }
                    default:
                        return string.Empty;
                }
            }

            /// <summary>
            /// relativeIndex counts only entries with a name for the type. Example: entries
            /// [AFI(Current, Recommended), RealEar(Current, NotSupported), SelfCheck(Current,
            /// Recommended)]; for Recommended, index 1 skips RealEar and returns the SelfCheck
            /// text. Out of range gives an empty string.
            /// </summary>
            private string GetProcessName(int relativeIndex, RedoProcessWarningText.ProcessType processType) {
                int actualIndex = 0;
                for (int i = 0; i < Count; ++i) {
                    if (this[i].GetProcessName(processType).Length > 0) {
                        if (actualIndex == relativeIndex) {
                            return this[i].GetProcessName(processType);
                        }
                        ++actualIndex;
                    }
                }
                return string.Empty;
            }

            /// <summary>
            /// Builds one sentence per type that has names. Example: AFI and self-check entries
            /// give Current count 2, filled with both current names; NotSupported count 0, skipped;
            /// Recommended count 2, filled with both recommended texts. The two sentences are
            /// joined by two spaces.
            /// </summary>
            public string CreateProcessWarning() {
                string sWarning = string.Empty;
                foreach (RedoProcessWarningText.ProcessType processType in RedoProcessWarningText.GetEnumerator()) {
                    string processWarningFormat = GetProcessWarningFormatString(processType);
                    if (processWarningFormat.Length > 0) {
                        if (sWarning.Length > 0) {
                            // Two spaces separate a new sentence from the previous one.
                            sWarning += "  ";
                        }

                        int processTypeCount = GetProcessTypeCount(processType);
                        switch (processTypeCount) {
                            case 1:
                                sWarning += string.Format(CultureInfo.InvariantCulture, processWarningFormat,
                                                          GetProcessName(0, processType));
                                break;
                            case 2:
                                sWarning += string.Format(CultureInfo.InvariantCulture, processWarningFormat,
                                                          GetProcessName(0, processType), GetProcessName(1, processType));
                                break;
                            // For three or more names, list positions 0 to Count-2 are joined with
                            // ", " as the first argument and position Count-1 is the second.
                            // Example: names A, B, C give "A, B" and "C".
                            default:
                                string processNames = string.Empty;
                                for (int i = 0; i < Count-1; ++i) {
                                    if (processNames.Length == 0) {
                                        processNames = GetProcessName(i, processType);
                                    } else {
                                        processNames = String.Format(CultureInfo.CurrentCulture, "{0}, {1}", processNames, GetProcessName(i, processType));
                                    }
                                }
                                sWarning += string.Format(CultureInfo.InvariantCulture, processWarningFormat,
                                                          processNames,
                                                          GetProcessName(Count-1, processType));
                                break;
                        }
                    }
                }
                return sWarning;
            }
        }
    }
}
