/*
 * Works out the self-diagnosis status of one hearing-aid side from its instrument's
 * SelfDiagnostics data and turns it into display data. No status is stored:
 * GetNonCachedSelfDiagnosisStatus derives an enum value on every call, and GetSelfDiagnosisStatus
 * wraps that value with translated indicator text and availability and dialog flags in a
 * SelfDiagnosisStatus struct. Refresh requests from the acoustic plumbing and acoustic options
 * side managers, or from SelfDiagnosisManager through the internal Refresh, only raise
 * StatusChanged so that listeners query the status again.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Framework;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Immutable snapshot for display; the enum status it is built from is
    /// SelfDiagnosisManager.SelfDiagnosisStatus, a different type with the same name.
    /// </summary>
    public struct SelfDiagnosisStatus
    {
        public readonly bool available;
        public readonly bool baselineExists;
        public readonly bool validResultsExist;
        public readonly string indicatorText;
        public readonly bool canShowDialog;

        public SelfDiagnosisStatus(bool available, bool baselineExists, bool validResultsExist, string indicatorText, bool canShowDialog)
        {
            this.available = available;
            this.baselineExists = baselineExists;
            this.validResultsExist = validResultsExist;
            this.indicatorText = indicatorText;
            this.canShowDialog = canShowDialog;
        }
    }

    public partial class SelfDiagnosisSideManager
    {
        /// <summary>
        /// Backing store for StatusChanged, changed only by reference through
        /// WeakMulticastDelegate's static Add and Remove.
        /// </summary>
        WeakMulticastDelegate<EventHandler> _StatusChanged;

        public SelfDiagnosisSideManager(FittingInstrument fittingInstrument, AcousticPlumbingSideManager acousticPlumbing, AcousticOptionsSideManager acousticOptions)
        {
            FittingInstrument = fittingInstrument;
            // Both sources share one handler, so a refresh request from either one raises
            // StatusChanged in the same way.
            acousticPlumbing.SelfDiagnosisDataNeedsRefresh += acousticPlumbing_SelfDiagnosisDataNeedsRefresh;
            acousticOptions.SelfDiagnosisDataNeedsRefresh += acousticPlumbing_SelfDiagnosisDataNeedsRefresh;
        }
        FittingInstrument FittingInstrument { get; set; }
        public Side Side { get { return FittingInstrument.Side; } }

        [WeakEvent("_StatusChanged")]
        public event EventHandler StatusChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _StatusChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _StatusChanged, value); }
        }
        void OnStatusChanged()
        {
            if (_StatusChanged != null)
            {
                _StatusChanged.Invoke(this, EventArgs.Empty);
            }
        }

        // In some cases outside the AcousticPlumbingSideManager (which has all various flags public to define self-diagnosis health status)
        // want to cause refresh of the status.  This is the work-around for them.
        internal void Refresh()
        {
            OnStatusChanged();
        }

        void acousticPlumbing_SelfDiagnosisDataNeedsRefresh(object sender, EventArgs e)
        {
            Refresh();
        }

        public SelfDiagnosisManager.SelfDiagnosisStatus GetNonCachedSelfDiagnosisStatus(bool allowDefaultData)
        {
            // The checks run in order: an unsupported side is Unavailable before SelfDiagnostics
            // is read, and a baseline that was never captured wins over any completed state.
            if (!IsSupported)
            {
                return SelfDiagnosisManager.SelfDiagnosisStatus.Unavailable;
            }

            ISelfDiagnostics selfDiagnostics = FittingInstrument.Instrument.SelfDiagnostics;
            if (!selfDiagnostics.BaselineCaptured)
            {
                return SelfDiagnosisManager.SelfDiagnosisStatus.NoBaselineExists;
            }

            switch (selfDiagnostics.DiagnosticsCompletedState)
            {
                // Viewed results count the same as a bare baseline here: both give
                // BaselineExistsButNoResults.
                case DiagnosticsCompletedState.DiagnosticResultsViewed:
                case DiagnosticsCompletedState.BaselineComplete:
                    return SelfDiagnosisManager.SelfDiagnosisStatus.BaselineExistsButNoResults;
                case DiagnosticsCompletedState.NoBaseline:
                    // Applies when BaselineCaptured is true but the completed state says
                    // NoBaseline. Example: with DiagnosticsPassed false this gives Fail when
                    // allowDefaultData is true and NoBaselineExists when it is false.
                    if (!allowDefaultData)
                    {
                        return SelfDiagnosisManager.SelfDiagnosisStatus.NoBaselineExists;
                    }
                    return (!selfDiagnostics.DiagnosticsPassed) ? SelfDiagnosisManager.SelfDiagnosisStatus.Fail : SelfDiagnosisManager.SelfDiagnosisStatus.Pass;
                case DiagnosticsCompletedState.DiagnosticsComplete:
                // DiagnosticsComplete and any other state report pass or fail from
                // DiagnosticsPassed.
                default:
                    return (!selfDiagnostics.DiagnosticsPassed) ? SelfDiagnosisManager.SelfDiagnosisStatus.Fail : SelfDiagnosisManager.SelfDiagnosisStatus.Pass;
            }
        }

        /// <summary>
        /// Returns false for an unsupported side without reading SelfDiagnostics; when
        /// requireDataFromLiveAid is true, a captured baseline still counts as absent unless the
        /// data was read from the live aid.
        /// </summary>
        public bool HasBaseline(bool requireDataFromLiveAid)
        {
            if (IsSupported)
            {
                ISelfDiagnostics selfDiagnostics = FittingInstrument.Instrument.SelfDiagnostics;

                // if we have to use information from the aid specifically, check that first
                if (requireDataFromLiveAid && !selfDiagnostics.DataReadFromLiveAid)
                {
                    return false;
                }

                return selfDiagnostics.BaselineCaptured;
            }

            return false;
        }

        public SelfDiagnosisStatus GetSelfDiagnosisStatus(bool allowDefaultData, string unavailableText)
        {
            SelfDiagnosisManager.SelfDiagnosisStatus SelfDiagStatus = GetNonCachedSelfDiagnosisStatus(allowDefaultData);

            string statusText = GetText(SelfDiagStatus, unavailableText);

            // available is false only for Unavailable; canShowDialog is also false for
            // NoBaselineExists.
            bool available = (SelfDiagStatus != SelfDiagnosisManager.SelfDiagnosisStatus.Unavailable);
            bool canShowDialog = available && (SelfDiagStatus != SelfDiagnosisManager.SelfDiagnosisStatus.NoBaselineExists);
            // Results count as valid only in the DiagnosticResultsViewed or DiagnosticsComplete
            // states, whatever enum status was derived above.
            bool anyValidResultsWouldIndicateCanShowDialog = ValidSelfDiagResultsExist(FittingInstrument);

            // the "anyValidResultsWouldIndicateCanShowDialog" bit down there isn't quite right for linked fittings, but the live bit
            // is sufficient to maintain correctness.
            bool dialogShowable = canShowDialog || anyValidResultsWouldIndicateCanShowDialog || (FittingInstrument.Source == FittingInstrumentSource.Live);


            // The baselineExists slot receives canShowDialog, so it is true for every status
            // except Unavailable and NoBaselineExists. Example: a loaded side with no baseline and
            // no valid results gets dialogShowable false, while the same data on a live aid gives
            // true.
            return new SelfDiagnosisStatus(available, canShowDialog, anyValidResultsWouldIndicateCanShowDialog, statusText, dialogShowable);
        }

        /// <summary>
        /// Handles null, unlike the status path above: a missing instrument or SelfDiagnostics
        /// object gives false.
        /// </summary>
        private static bool ValidSelfDiagResultsExist(FittingInstrument fi)
        {
            var ai = fi.Instrument;

            if (ai != null)
            {
                var sd = ai.SelfDiagnostics;

                if (sd != null)
                {
                    var state = sd.DiagnosticsCompletedState;
                    return (state == DiagnosticsCompletedState.DiagnosticResultsViewed || state == DiagnosticsCompletedState.DiagnosticsComplete);
                }
            }

            return false;
        }


        private string GetText(SelfDiagnosisManager.SelfDiagnosisStatus status, string unavailableText)
        {
            // Unavailable, ActiveButNotVerified and any other value not listed fall back to the
            // caller's unavailableText; the other statuses come from UITranslator.
            switch (status)
            {
                case SelfDiagnosisManager.SelfDiagnosisStatus.BaselineExistsButNoResults:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelfDiagResultsViewNoResults);

                case SelfDiagnosisManager.SelfDiagnosisStatus.Fail:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelfDiagResultsViewFail);

                case SelfDiagnosisManager.SelfDiagnosisStatus.NoBaselineExists:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelfDiagResultsViewNoBaseline);

                case SelfDiagnosisManager.SelfDiagnosisStatus.Pass:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SelfDiagResultsViewPass);

                case SelfDiagnosisManager.SelfDiagnosisStatus.Unavailable:
                default:
                    return unavailableText;
            }
        }

        /// <summary>
        /// Public and assignable, so any code can replace how SelfDiagnostics is obtained from an
        /// instrument.
        /// </summary>
        public static Func<IAudiologyInstrument, ISelfDiagnostics> GetSelfDiagnostics = (ai) => ai.SelfDiagnostics;
    }
}
