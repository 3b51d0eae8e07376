/*
 * Builds the self-check display for the left and right ears from each fitted instrument's
 * self-diagnosis status. The constructor creates one SelfCheckResults per ear, fills both, and
 * then subscribes to the status events of each fitted ear, so that any status change reruns the
 * same refresh. RefreshMappingsWithCurrentSide updates both ears through UpdateSelfCheckResults
 * and then recomputes IsDataAvailableOnCurrentSide for the ears in the host's side selection. Side
 * changes go through that path, while memory-type changes only update the results.
 * UpdateSelfCheckResults chooses one of three states for an ear: not supported, no results with a
 * link to the self check, or full results with a picture for the shell type and up to four
 * ratings.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;
using System.ComponentModel.Composition;

// ReSharper disable once CheckNamespace
namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    #region Using Directives

    using System.Collections.Generic;
    using System.IO;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Globalization;

    #endregion

    #region Class SelfCheck View Model

    /// <summary>
    /// NonShared gives each import its own instance, each with its own status subscriptions.
    /// </summary>
    [Export(typeof(DataLoggingSelfCheckViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class DataLoggingSelfCheckViewModel: DataLoggingViewModelBase
    {
        #region constructor

        /// <summary>
        /// MEF calls this with the host view model, which goes to the base constructor before the
        /// body runs; the rest of the class reads it back as HostViewModel.
        /// </summary>
        [ImportingConstructor]
        public DataLoggingSelfCheckViewModel(DataLoggingHostViewModel hostViewModel) : base(hostViewModel)
        {
            // The memory type is set from the host before any results are built.
            HostViewModel.CurrentMemoryType = HostViewModel.CurrentMemoryTypeFromCurrentIndex;

            // Both results objects exist before the first refresh, because each refresh updates
            // both ears, whatever the fitted sides are.
            _LeftResults = new SelfCheckResults(Side.Left);
            _RightResults = new SelfCheckResults(Side.Right);
            // The first fill reads status directly, so the view has data before any StatusChanged
            // event arrives.
            RefreshMappingsWithCurrentSide();
            // The supported side decides the subscriptions, not the current selection, so a later
            // side change neither adds nor removes handlers.
            var fittedSides = new SideHelper(hostViewModel.SupportedSide);
            // Subscribes only for fitted sides; GetInstrument is not called for an unfitted ear.
            foreach (Side side in fittedSides.SingleSideIterator)
            {
                // A status change on either ear leads to a full refresh of both ears.
                GetInstrument(side).SelfDiagnosisSideManager.StatusChanged += SelfDiagnosisSideManager_StatusChanged;
            }
        }

        #endregion constructor

        #region private methods

        private void UpdateSelfCheckResults(SelfCheckResults results)
        {
            // An ear outside the current side selection is shown as not supported, whatever its
            // device reports.
            if (!CurrentSide.IsSideIncluded(results.Side))
            {
                results.RefreshNotSupported();
                return;
            }

            FittingInstrument instrument = GetInstrument(results.Side);


            // The indicator text comes from the cached status call, while the switch below
            // branches on the non-cached status; both are read on every refresh.
            string indicatorText = instrument.SelfDiagnosisSideManager.GetSelfDiagnosisStatus(true, null).indicatorText;
            switch (instrument.SelfDiagnosisSideManager.GetNonCachedSelfDiagnosisStatus(true))
            {
                // With no baseline, or a baseline but no results yet, the ear shows no results and
                // offers the host's navigation command to the self check screen.
                case SelfDiagnosisManager.SelfDiagnosisStatus.NoBaselineExists:
                case SelfDiagnosisManager.SelfDiagnosisStatus.BaselineExistsButNoResults:
                    results.RefreshNoResults(HostViewModel.GetNavigationCommand(commands => commands.NavigateToSelfCheck), indicatorText);
                    break;
                case SelfDiagnosisManager.SelfDiagnosisStatus.Unavailable:
                    results.RefreshNotSupported();
                    break;
                default:
                    // Any other status counts as having results, but only if the shell code below
                    // produces a picture path.
                    string imageResourcePath = string.Empty;
                    // Decides both the direct or omni picture and whether the directional
                    // microphone rating is filled in.
                    bool isCirciutFeatureSupported = instrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.SelfCheck);
                    AudiologyInstrumentConfig config = instrument.Instrument.Definition.AudiologyInstrumentConfig;
                    switch (config.ShellCode)
                    {
                        case ShellCode.CIC_160A:
                            imageResourcePath = "DataLogging\\SelfCheckImages\\HA_CIC_{0}.png";
                            break;
                        case ShellCode.ITC_150A:
                            if (isCirciutFeatureSupported)
                            {
                                config = instrument.Instrument.Definition.AudiologyInstrumentConfig;
                                // StyleID 7 selects the half-shell picture for this shell code.
                                imageResourcePath = config.StyleID == 7
                                    ? "DataLogging\\SelfCheckImages\\HA_ITChalfdirect_{0}.png"
                                    : "DataLogging\\SelfCheckImages\\HA_ITCdirect_{0}.png";
                            }
                            else
                            {
                                config = instrument.Instrument.Definition.AudiologyInstrumentConfig;
                                imageResourcePath = config.StyleID == 7
                                    ? "DataLogging\\SelfCheckImages\\HA_ITChalfomni_{0}.png"
                                    : "DataLogging\\SelfCheckImages\\HA_omni_{0}.png";
                            }
                            break;
                        case ShellCode.ITE_140A:
                            // For ITE shells, circuit feature support chooses between the
                            // directional picture and the omni picture.
                            imageResourcePath = isCirciutFeatureSupported
                                ? "DataLogging\\SelfCheckImages\\HA_ITEdirect_{0}.png"
                                : "DataLogging\\SelfCheckImages\\HA_ITEomni_{0}.png";
                            break;
                        case ShellCode.RIC_170A:
                            imageResourcePath = "DataLogging\\SelfCheckImages\\HA_RIC_{0}.png";
                            break;
                        case ShellCode.BTE_130A:
                            imageResourcePath = "DataLogging\\SelfCheckImages\\HA_BTE_{0}.png";
                            break;
                    }

                    // Any other shell code leaves the path empty and is shown as no results, with
                    // a link to run a self check.
                    if (imageResourcePath.Length > 0)
                    {
                        // The {0} in the template is filled with the side's enum name under the
                        // invariant culture and joined to the executing assembly's folder. For
                        // example, HA_RIC_{0}.png for Side.Left becomes <assembly
                        // folder>\DataLogging\SelfCheckImages\HA_RIC_Left.png. Without the circuit
                        // feature, the directional rating is passed as default, the enum's zero
                        // value.
                        results.RefreshResults(indicatorText,
                            instrument.Instrument.SelfDiagnostics.NumberOfUserRuns,
                            Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                            string.Format(CultureInfo.InvariantCulture, imageResourcePath, results.Side)),
                            isCirciutFeatureSupported ? GetSelfCheckStatus(instrument.Instrument.SelfDiagnostics.DirMicPercentGood) : default,
                            GetSelfCheckStatus(instrument.Instrument.SelfDiagnostics.OmniMicPercentGood),
                            GetSelfCheckStatus(instrument.Instrument.SelfDiagnostics.CircuitPercentGood),
                            GetSelfCheckStatus(instrument.Instrument.SelfDiagnostics.ReceiverPercentGood));
                    }
                    else
                    {
                        results.RefreshNoResults(HostViewModel.GetNavigationCommand(commands => commands.NavigateToSelfCheck), indicatorText);
                    }
                    break;
            }
        }

        /// <summary>
        /// Below 25 means repair, above 75 means baseline, and 25 to 75 inclusive means check for
        /// debris; e.g. 25 and 75 both give CheckForDebris.
        /// </summary>
        private static SelfCheckStatus GetSelfCheckStatus(int percentGood)
        {
            // Worked cases: 24 gives RepairRecommended, 50 gives CheckForDebris and 76 gives
            // PerformingToBaseline. Negative values and values above 100 follow the same
            // comparisons.
            return percentGood < 25 ? SelfCheckStatus.RepairRecommended : percentGood > 75 ? SelfCheckStatus.PerformingToBaseline : SelfCheckStatus.CheckForDebris;
        }
        
        /// <summary>
        /// Sender is ignored, so a change on either ear rebuilds both ears and recomputes the
        /// availability flag.
        /// </summary>
        private void SelfDiagnosisSideManager_StatusChanged(object sender, EventArgs e)
        {
            RefreshMappingsWithCurrentSide();
        }

        /// <summary>
        /// Data is available when any ear in the current selection has results; ears outside it do
        /// not count.
        /// </summary>
        private void RefreshMappingsWithCurrentSide()
        {
            // The selection is read once, so the availability check below uses the same side that
            // UpdateSelfCheckResults tested against through CurrentSide.
            Side side = HostViewModel.CurrentSide;
            UpdateSelfCheckResults(_RightResults);
            UpdateSelfCheckResults(_LeftResults);
            bool dataAvail = false;
            SideHelper selectedSideHelper = new SideHelper(side);
            foreach (Side singleSide in selectedSideHelper.SingleSideIterator)
            {
                // Single sides map to the results object of the same ear.
                SelfCheckResults results = singleSide == Side.Left ? LeftResults : RightResults;
                if (results != null)
                {
                    // Once any included ear reports data, the flag stays true. If no side is
                    // included, it stays false.
                    dataAvail |= results.IsDataAvailable;
                }
            }

            // Going through the setter raises a change only when the value actually differs.
            IsDataAvailableOnCurrentSide = dataAvail;
        }

        /// <summary>
        /// Refreshes results but leaves IsDataAvailableOnCurrentSide as it was.
        /// </summary>
        private void RefreshMappingsWithCurrentMemory()
        {
            // Both ears are still checked against the current side selection inside
            // UpdateSelfCheckResults.
            UpdateSelfCheckResults(_RightResults);
            UpdateSelfCheckResults(_LeftResults);     
        }

        #endregion private methods

        #region protected methods

        protected override void OnSideChanged()
        {
            // The base runs first. Then both ears are rebuilt for the new selection, and
            // CurrentSide is re-announced, because it only forwards the host's value and cannot
            // notify by itself.
            base.OnSideChanged();
            RefreshMappingsWithCurrentSide();
            RaisePropertyChanged(() => CurrentSide);
        }

        protected override void OnMemoryTypeChanged()
        {
            base.OnMemoryTypeChanged();
            // Only the results are rebuilt here; the availability flag is not recomputed.
            RefreshMappingsWithCurrentMemory();
        }
        #endregion protected methods

        #region private fields

        private bool _IsDataAvailableOnCurrentSide;
        private readonly SelfCheckResults _LeftResults;
        private readonly SelfCheckResults _RightResults;

        #endregion private fields

        #region public properties

        /// <summary>
        /// This screen has no memory tabs; only Unknown is supported.
        /// </summary>
        protected override MemoryType MemoryTypeOnRefresh => MemoryType.AllMemories;

        /// <summary>
        /// This single-entry list is created once per instance, and the same list is returned on
        /// every read.
        /// </summary>
        private readonly List<MemoryType> _SupportedMemoryTabs = new List<MemoryType> {MemoryType.AllMemories};

        protected override List<MemoryType> SupportedMemoryTabs => _SupportedMemoryTabs;

        public Side CurrentSide => HostViewModel.CurrentSide;

        public bool IsDataAvailableOnCurrentSide
        {
            get => _IsDataAvailableOnCurrentSide;
            set
            {
                // The equality guard keeps bindings from receiving notifications when a refresh
                // finds the same availability.
                if (_IsDataAvailableOnCurrentSide != value)
                {
                    _IsDataAvailableOnCurrentSide = value;
                    RaisePropertyChanged(() => IsDataAvailableOnCurrentSide);
                }
            }
        }
        /// <summary>
        /// These objects live as long as the view model and are refreshed in place, so bindings
        /// never need to switch to a new instance.
        /// </summary>
        public SelfCheckResults LeftResults => _LeftResults;
        public SelfCheckResults RightResults => _RightResults;

        #endregion
    }
    #endregion
}
