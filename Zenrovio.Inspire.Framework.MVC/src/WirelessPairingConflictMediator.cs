using System;
using System.Configuration;
using System.Globalization;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Determines and resolves wireless pairing conflicts.
    /// </summary>
    public class WirelessPairingConflictMediator
    {
        /// <summary>
        /// SpecialEvents like E2E Pairing so Inspire does not prompt
        /// twice monaurally and once binaurally
        /// </summary>
        private bool monauralPromptHasBeenCalled = false;

        /// <summary>
        /// SpecialEvents like E2E Pairing so Inspire does not prompt
        /// twice monaurally and once binaurally
        /// </summary>
        private bool binauralPromptHasBeenCalled = false;

        /// <summary>
        /// The mediate conflict info
        /// </summary>
        private readonly GenericPair<MediateConflictInfo> _MediateConflictInfos;

        /// <summary>
        /// Initializes a new instance of the <see cref="WirelessPairingConflictMediator"/> class
        /// </summary>
        /// <param name="rightMediateConflictInfo">right side MediateConflictInfo</param>
        /// <param name="leftMediateConflictInfo">left side MediateConflictInfo</param>
        public WirelessPairingConflictMediator(
            MediateConflictInfo rightMediateConflictInfo,
            MediateConflictInfo leftMediateConflictInfo)
        {
            // The constructor takes right then left, but the pair is built left then right; keep
            // that order if GenericPair's arguments change.
            _MediateConflictInfos = new GenericPair<MediateConflictInfo>(leftMediateConflictInfo, rightMediateConflictInfo);
        }

        /// <summary>
        /// Determines and resolves wireless pairing conflictswith default mediateConflictInfos, which are the ones provided in the constructor
        /// </summary>
        /// <param name="fromBinaural">From binaural.</param>
        public void MediateWirelessPairingConflicts(bool fromBinaural)
        {
            // The same instance keeps its prompt flags across calls, so each kind of prompt is
            // shown at most once over the mediator's life.
            MediateWirelessPairingConflicts(fromBinaural, _MediateConflictInfos);
        }

        /// <summary>
        /// Determines and resolves wireless pairing conflicts
        /// </summary>
        /// <param name="fromBinaural">From binaural.</param>
        /// <param name="mediateConflictInfos">Info about devices to detect conflicts between</param>
        public void MediateWirelessPairingConflicts(bool fromBinaural, GenericPair<MediateConflictInfo> mediateConflictInfos)
        {
            // must be going to a fitting view
            bool isGoingToAFittingView = !fromBinaural
                && mediateConflictInfos.GetValue(Side.Left) != null
                && mediateConflictInfos.GetValue(Side.Right) != null
                && AppController.Instance.ActiveView is IFittingView;

            // determine to mediate E2E
            E2EPairingResult result = DetermineE2EPairing(mediateConflictInfos);
            // NONE, ALREADY_PAIRED_TO_EACH_OTHER and AUDIOWAREHOUSE_NONE_DETECTED_IN_AID_PAIR_MODE
            // need no prompt.
            switch (result)
            {
                case E2EPairingResult.LeftPairedRightNotPaired:
                case E2EPairingResult.LeftNotPairedRightPaired:
                case E2EPairingResult.LeftAndRightPairedNotTogether:
                {
                    // The flag is set before prompting, so a cancelled prompt is not shown again
                    // on a later call.
                    if (this.binauralPromptHasBeenCalled == false)
                    {
                        this.binauralPromptHasBeenCalled = true;
                        if (AppController.Instance.PromptToResolveWirelessPairingConflicts(
                            string.Empty, result, isGoingToAFittingView, Side.None, Side.None) == false)
                        {
                            // A declined prompt aborts the caller's flow through CancelException.
                            throw new CancelException();
                        }
                    }

                    break;
                }

                case E2EPairingResult.MonaurallyPaired:
                {
                    if (this.monauralPromptHasBeenCalled == false)
                    {
                        this.monauralPromptHasBeenCalled = true;
                        if (AppController.Instance.PromptToResolveWirelessPairingConflicts(
                            string.Empty, result, isGoingToAFittingView, Side.None, Side.None) == false)
                        {
                            throw new CancelException();
                        }
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Sets the instrument properties for paired instruments
        /// </summary>
        /// <param name="rightAI">right side AudiologyInstrument</param>
        /// <param name="leftAI">left side AudiologyInstrument</param>
        public static void SetInstrumentProperties(IAudiologyInstrument rightAI, IAudiologyInstrument leftAI)
        {
            if (FittingDataManager.IsFirmwareValid(rightAI) && FittingDataManager.IsFirmwareValid(leftAI))
            {
                PairAidsE2E(rightAI, leftAI);
            }
        }

        /// <summary>
        /// Check if address is valid
        /// </summary>
        /// <param name="address">address</param>
        /// <returns>true if valid, false otherwise</returns>
        private static bool ValidAddress(string address)
        {
            // Only "0" and the empty string count as no address; null passes as valid.
            return address != "0" && address != string.Empty;
        }

        /// <summary>
        /// Determines the E2E Pairing result
        /// </summary>
        /// <param name="mediateConflictInfos">info about sides of instruments trying to mediate E2E</param>
        /// <returns>E2EPairingResult indicating E2E pairing result</returns>
        private static E2EPairingResult DetermineE2EPairing(GenericPair<MediateConflictInfo> mediateConflictInfos)
        {
            E2EPairingResult result = E2EPairingResult.NeitherPaired;

            MediateConflictInfo left = mediateConflictInfos.GetValue(Side.Left);
            MediateConflictInfo right = mediateConflictInfos.GetValue(Side.Right);

            // Both aids must be present and wireless for a binaural result; otherwise the
            // single-aid branch below is used.
            if (left != null && right != null
                && left.IsWirelessSupported
                && right.IsWirelessSupported)
            {
                // instruments are wireless, determine E2EPairing

                if (ValidAddress(right.PairedInstrumentAddress) == false
                    && ValidAddress(left.PairedInstrumentAddress) == false)
                {
                    result = E2EPairingResult.NeitherPaired;
                }

                // Only the left aid holds a pairing.
                if (ValidAddress(left.PairedInstrumentAddress)
                    && ValidAddress(right.PairedInstrumentAddress) == false)
                {
                    result = E2EPairingResult.LeftPairedRightNotPaired;
                }

                // Only the right aid holds a pairing.
                if (ValidAddress(left.PairedInstrumentAddress) == false
                    && ValidAddress(right.PairedInstrumentAddress))
                {
                    result = E2EPairingResult.LeftNotPairedRightPaired;
                }

                // Runs last, so when both aids hold a pairing its result replaces any set above.
                // Example: left paired to R and right paired to L gives
                // ALREADY_PAIRED_TO_EACH_OTHER; any other pair of addresses gives
                // PROCEED_SERVER_OVERWRITE.
                if (ValidAddress(right.PairedInstrumentAddress)
                    && ValidAddress(left.PairedInstrumentAddress))
                {
                    if (right.InstrumentAddress == left.PairedInstrumentAddress
                        && left.InstrumentAddress == right.PairedInstrumentAddress)
                    {
                        result = E2EPairingResult.LeftAndRightPairedTogether;
                    }
                    else
                    {
                        result = E2EPairingResult.LeftAndRightPairedNotTogether;
                    }
                }
            }
            else if (left != null || right != null)
            {
                // should only get here when in AID pair mode
                // really one of the items should be non-null
                MediateConflictInfo my = right ?? left;

                // Right is used when both are present, which happens here only when one of them
                // lacks wireless support.
                if (my.IsWirelessSupported)
                {
                    result = ValidAddress(my.PairedInstrumentAddress)
                        ? E2EPairingResult.MonaurallyPaired
                        : E2EPairingResult.MonaurallyNotPaired;
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the instrument patient name for wireless instruments
        /// </summary>
        /// <param name="audiologyInstrument">The instrument to set the patient name paramater.</param>
        /// <param name="patientName">Patient name to be set on the instrument.</param>
        public static void SetPatientName(IAudiologyInstrument audiologyInstrument, string patientName)
        {
            audiologyInstrument.PatientName = patientName;
        }

        /// <summary>
        /// Gets the current patient name to be set on wireless instruments.
        /// </summary>
        /// <returns>Returns the current wireless patient name.</returns>
        public static string GetPatientName()
        {
            string overrideWirelessPatientName = ConfigurationManager.AppSettings["OverrideWirelessPatientName"];
            string compPatientName = System.Environment.MachineName;

            // Only an override of "true" in any case keeps the machine name; otherwise the current
            // client's name is used, or an empty string when there is none.
            if (string.IsNullOrEmpty(overrideWirelessPatientName) || overrideWirelessPatientName.ToLowerInvariant() != "true")
            {
                if (OfficeSystemRoot.Instance.CurrentClient != null)
                {
                    compPatientName = string.Format(
                        CultureInfo.CurrentCulture, "{0} {1}", OfficeSystemRoot.Instance.CurrentClient.FirstName, OfficeSystemRoot.Instance.CurrentClient.LastName);
                }
                else
                {
                    compPatientName = string.Empty;
                }
            }

            // Trimming first means a client with no first name gives just the last name, without a
            // leading space.
            compPatientName = compPatientName.Trim();
            // Names are cut to 20 characters; for example a 25-character name keeps its first 20.
            compPatientName = compPatientName.Length > 20
                ? compPatientName.Substring(0, 20) : compPatientName;

            return compPatientName;
        }

        /// <summary>
        /// Pairs the AIDs E2E.
        /// </summary>
        /// <param name="rightAI">Right audiology instrument</param>
        /// <param name="leftAI">Left audiology instrument</param>
        private static void PairAidsE2E(IAudiologyInstrument rightAI, IAudiologyInstrument leftAI)
        {
            // With either aid missing nothing is paired.
            if (rightAI != null && leftAI != null)
            {
                // The E2E address is set only when both aids support paired tinnitus, and both
                // aids are cast to HIAInstrument for this.
                if (rightAI.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.E2EPairedTinnitus)
                    && leftAI.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.E2EPairedTinnitus))
                {
                    (rightAI as Hia.Audiology.InstrumentBase.Hia.HIAInstrument).E2EPairedAddress = leftAI.InstrumentAddress;
                    (leftAI as Hia.Audiology.InstrumentBase.Hia.HIAInstrument).E2EPairedAddress = rightAI.InstrumentAddress;
                }

                // Each aid always gets the other's address, whether or not the E2E address was
                // set.
                rightAI.PairAddress = leftAI.InstrumentAddress;
                leftAI.PairAddress = rightAI.InstrumentAddress;
            }
        }
    }
}
