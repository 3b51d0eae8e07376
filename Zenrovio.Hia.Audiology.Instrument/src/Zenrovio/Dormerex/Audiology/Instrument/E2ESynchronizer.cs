/*
 * Keeps two paired hearing instruments consistent by comparing their instrument and per-memory
 * adjustments and writing positions from one side to the other. ResolveDifferences gates the pair
 * on product family and feature support, then runs a fixed sequence of resolvers that each handle
 * one area and share only the two instrument objects they change. GetPairingConflicts runs
 * read-only checks and reports conflicting adjustment names by category; that dictionary can be
 * passed back to ResolveDifferences to steer gesture copying. Other public entry points cover
 * automatic resolution without a master, pairing-time updates, monaural fittings and memory
 * environment changes.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology.Data;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.Instrument.E2EAdjustments;
    using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;
    using Zenrovio.Hia.Audiology.Instrument.Services;

    /// <summary>
    /// Class to control e2e synchronization
    /// </summary>
    public static class E2ESynchronizer
    {
        /// <summary>
        /// Resolve Differences according to E2E
        /// </summary>
        /// <param name="master">Master Instrument</param>
        /// <param name="slave">Slave Instrument</param>
        /// <returns>Returns true if ResolveDifferences executed. Returns false if not</returns>
        public static bool ResolveDifferences(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            // Passes false and null, so no pairing-conflict dictionary reaches
            // HandleUserControlDirection. Gesture direction conflicts are then settled only by
            // copying the master's position for binaural composite directions and by disabling
            // slave composites that still differ; gestures named by the arbiter are never copied
            // wholesale on this path.
            return ResolveDifferences(master, slave, false, null);
        }

        /// <summary>
        /// Resolve Differences according to E2E
        /// </summary>
        /// <param name="master">Master Instrument</param>
        /// <param name="slave">Slave Instrument</param>
        /// <param name="suppressAllEvents">True if want to fire events false otherwise.</param>
        /// <param name="pairingConflicts">Dictionary that will let us know if we need to resolve the conflict in a specific way.  Currently,
        /// used to resolve user control direction conflicts in differing ways.  If this is set to null, no manual resolution will take place.</param>
        /// <returns>True if resolved; false otherwise.</returns>
        public static bool ResolveDifferences(IAudiologyInstrument master, IAudiologyInstrument slave, bool suppressAllEvents, Dictionary<PairingConflictCategories, List<string>> pairingConflicts)
        {
            // VC conflicts exist before we fix them. When this is the case, we need to recalculate the AGC threshold.
            //  Because max. power is lower.
            if (SupportsResolveDifferences(master, slave))
            {
                // Reached only when SupportsResolveDifferences accepts the pair; otherwise every
                // resolver is skipped. The out-of-sync flag is read here, before any resolver
                // runs, so the reserve gain branch near the end depends on the volume control
                // state on entry. SynchronizeReserveGain clears the flag on both instruments when
                // it succeeds.
                bool outOfSyncInAGCThreshold = master.VolumeControlManager.IsOutOfSyncForE2E || slave.VolumeControlManager.IsOutOfSyncForE2E;

                // Tinnitus with a muted microphone, and telephone or audio streaming environments,
                // decide for each shared memory whether its streaming microphone adjustment is
                // disabled, left alone or re-enabled. This runs before memory environments are
                // resolved, so it sees the environments as they were on entry.
                ResolveAudioStreamingMicrophoneEnabledPerMemory(master, slave);

                // resolve conflicts regarding DRVC.
                HandleDRVCPlusNonDRVCFittings(master, slave);
                // Tinnitus counterpart of the DRVC handling above. Both are called with
                // fromSessionConnect false, so they consult DigitalRotaryUserControl circuit
                // support as well as each fitting's FunctionsLike flags.
                HandleDigitalRotaryPlusNonDigitalRotaryTinnitusFittings(master, slave);

                // Conflicting memory environments are copied from master to slave, starting with
                // the memory that holds the first Normal environment. For a linked CROS pair the
                // instruments swap roles inside that method, so the LinkedSlaveMemoryIndex0
                // instrument becomes the source.
                ResolveMemoryEnvironments(master, slave);

                // This will handle the Include Last Memory in Rotation
                ResolveIncludeMemory4InRotation(master, slave);

                // Streaming accessory, remote control, remote mic, mini mobile, auto streaming and
                // streaming microphone attenuation settings are pulled over to the slave, with the
                // same CROS role swap applied once at the start.
                ResolveStreamingAdjustments(master, slave);

                // Copies SelfLearningEnable from master to slave when both instruments have it;
                // the CROS swap inside the copy helper can reverse the direction.
                ResolveSelfLearningAdjustment(master, slave);

                ResolvePushButton(master, slave);

                // Resolve Ear-To-Ear Adjustments
                ResolveEarToEar(master, slave);

                // Resolve E2E directionality
                ResolveE2EDirectionalityDifferences(master, slave);

                // Resolve user control directions between master and slave.
                HandleUserControlDirection(master, slave, true, pairingConflicts);

                //// Synchronize tinnitus indicator position/frequency/etc
                UserControlSynchronizer.ResolveTinnitusIndicatorsForE2E(master, slave);

                // Resolve Ear-To-ear Range Controls and Indicators. Fix range controls that are both in diferrent sides if linked. Fix the indicator accordingly.
                ResolveVCRangeControlsAndIndicators(master, slave);
                // isNewSession is passed as false. The tinnitus link flag becomes the OR of both
                // sides' E2E tinnitus enables, and indicators are refreshed only on a side whose
                // flag actually changed.
                ResolveTinnitusRangeControlsAndIndicators(master, slave, false);
                // Memory and mute indicators follow the same OR rule; the default
                // setEnabledPositionAlso of true lets the indicator refresh also set enabled
                // positions.
                ResolveMemoryIndicators(master, slave);
                ResolveMuteIndicators(master, slave);

                // Resolve Power off conflict
                ResolvePowerOffUserControl(master, slave);

                // Resolve Manual Alert conflict
                ResolveManualAlertUserControl(master, slave);

                // Resolve Indicator Include Custom Memory in Rotation adjustment
                ResolveIncludeCustomMemoryInRotation(master, slave);

                // Uses the flag captured on entry. When either volume control manager was out of
                // sync, both sides move to the most conservative common values; otherwise the
                // slave simply takes the master's positions.
                if (outOfSyncInAGCThreshold)
                {
                    // Takes the smaller step size position, the lower instrument reserve gain and
                    // the larger attenuation limit across both instruments, then clears both
                    // out-of-sync flags.
                    SynchronizeReserveGain(master, slave);
                }
                else
                {
                    // Copies step size, reserve gain and attenuation limit from master to slave,
                    // and resets both instruments to the slave's original values if the slave
                    // rejects one of them.
                    ResolveReserveGain(master, slave);
                }

                // NAPA VC Style
                ResolveNapaVCIndicatorStyleDifferences(master, slave);

                // Returns early only when neither instrument has hearing compatibility. Mismatched
                // BNR support or product tier turns BNR off on both first; then each memory's BNR
                // and MNR are aligned from the master.
                ResolveBNRandMNR(master, slave);

                // Runs only for pairs passing the firmware threshold: Directionality and
                // NaturalEarEnabled are copied for each enabled master memory, plus
                // DirectionalSwitching at instrument level.
                ResolveDirectionalityDifferences(master, slave);

                // These three resolvers act only when both instruments have the related feature.
                // The winning side is chosen from the values (fall detection off wins, remote
                // programming and auto sleep on win), not from the master and slave order passed
                // here.
                ResolveFallManagementDifferencesAutomatically(master, slave);
                ResolveRemoteProgrammingDifferencesAutomatically(master, slave);
                ResolveAutoSleepDifferencesAutomatically(master, slave);

                // NAPA 2.4Ghz and ASHA/LEA audio device compatibility
                ResolveASHAAndLEAStreamingMismatchAutomatically(master, slave);

                // Tap sensitivity and phone-call contextual UI are never copied from the master;
                // any difference puts both sides to a fixed value, Medium and On respectively.
                ResolveTapSensitivityDifferencesAutomatically(master, slave);
                ResolvePhoneCallContextualUIEnabledDifferencesAutomatically(master, slave);
            }

            // True is returned even when the support check failed and nothing was changed, so the
            // result does not tell a caller whether any resolution ran.
            return true;
        }

        /// <summary>
        /// Master-to-slave copy of directionality settings, done per memory index and then once at
        /// instrument level.
        /// </summary>
        private static void ResolveDirectionalityDifferences(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            if (NeedToSyncDirectionalityAdjustments(master, slave))
            {
                // Disabled master memories are skipped. DoesAdjustmentConflictExistInAnyMemory
                // likewise ignores memories disabled on the first instrument when it reports a
                // Directionality conflict.
                foreach (IMemory memoryFromInstrument1 in master.GetAllMemories().Where(mem => mem.Enabled))
                {
                    // The result is not null-checked here, but UpdateMemoryAdjustmentPosition goes
                    // through IsMemoryAdjustmentValid, which treats a null memory as invalid, so a
                    // missing slave index simply skips both copies.
                    IMemory memoryFromInstrument2 = slave.GetMemory(memoryFromInstrument1.MemoryIndex);

                    UpdateMemoryAdjustmentPosition(memoryFromInstrument1, memoryFromInstrument2, "Directionality");
                    UpdateMemoryAdjustmentPosition(memoryFromInstrument1, memoryFromInstrument2, "NaturalEarEnabled");
                }

                // Instrument-level copy; for a linked CROS pair the role swap inside
                // UpdateInstrumentAdjustmentPosition can reverse the direction.
                UpdateInstrumentAdjustmentPosition(master, slave, "DirectionalSwitching");
            }
        }

        /// <summary>
        /// Both instruments must report firmware at or above the threshold in the check. A single
        /// older instrument turns off every directionality sync and directionality conflict check
        /// that relies on this gate.
        /// </summary>
        private static bool NeedToSyncDirectionalityAdjustments(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2)
        {
            return instrument1.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Argus)
                && instrument2.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Argus);
        }

        // When there are no discrete conflicts between the aids to be synced, we need to iterate through key adjustments and resolve e2e conflicts automatically. We call the arbiter to accept the new position from the right aid as default.
        public static void ResolveE2EConflictsAutomaticallyWhenNoDiscreteConflictsExist(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo)
        {
            // No master is assumed on this path. Each helper below either lets a fixed value win
            // when the two sides differ (on, off, enabled, manual alert, indicator style value 1)
            // or forces both sides to one constant.
            ResolveNapaVCIndicatorStyleDifferencesAutomatically(aidOne, aidTwo);

            // Either side having the rotation adjustment Enabled enables it on the other, so the
            // argument order does not decide the outcome here.
            ResolveIncludeCustomMemoryInRotation(aidOne, aidTwo);

            // NaturalEarEnabled position 1 wins per memory; unlike
            // ResolveDirectionalityDifferences, Directionality itself is not copied on this path.
            ResolveImmersionDirectionalityDifferencesAutomatically(aidOne, aidTwo);

            // Uses the synchronizing variant, which lowers MNR to the smaller non-zero position
            // and may choose a best-fit BNR position, instead of ResolveBNRandMNR's master-copy
            // rules.
            SynchronizeBNRandMNR(aidOne, aidTwo);

            // Fall detection off wins; sensitivity is only aligned when detection is still on
            // afterwards.
            ResolveFallManagementDifferencesAutomatically(aidOne, aidTwo);

            // A manual alert on the extended-press gesture wins over any other function on the
            // other side.
            ResolveManualAlertAutomatically(aidOne, aidTwo);

            // Enabled wins for cloud remote programming, and in the next call for auto sleep.
            ResolveRemoteProgrammingDifferencesAutomatically(aidOne, aidTwo);

            ResolveAutoSleepDifferencesAutomatically(aidOne, aidTwo);

            // Requires both product families to pass the 2.4 GHz family check; the mismatch logic
            // itself belongs to the instrument.
            ResolveASHAAndLEAStreamingMismatchAutomatically(aidOne, aidTwo);

            ResolveTapSensitivityDifferencesAutomatically(aidOne, aidTwo);

            ResolvePhoneCallContextualUIEnabledDifferencesAutomatically(aidOne, aidTwo);
        }

        /// <summary>
        /// If either instrument's product family fails the 2.4 GHz family check nothing is changed;
        /// otherwise aidOne resolves the mismatch against aidTwo.
        /// </summary>
        private static void ResolveASHAAndLEAStreamingMismatchAutomatically(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo)
        {
            if (!aidOne.Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ() || !aidTwo.Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ())
            {
                return;
            }

            aidOne.ResolveASHAAndLEAStreamingMismatch(aidTwo);
        }

        /// <summary>
        /// Acts only when both instruments have the auto-sleep feature; equal positions return
        /// before anything is written.
        /// </summary>
        private static void ResolveAutoSleepDifferencesAutomatically(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo)
        {
            if (!aidOne.Has(AudiologyFeature.RomeAutoSleepV1_3) ||
                !aidTwo.Has(AudiologyFeature.RomeAutoSleepV1_3))
            {
                return;
            }

            if (aidOne.Adjustments["AutoSleepEnabled"].Position == aidTwo.Adjustments["AutoSleepEnabled"].Position)
            {
                return;
            }

            // The enabled side is made the source. Example: aidOne 0 and aidTwo 1 give
            // correctPosition 0, so aidTwo is master and aidOne is set to 1; aidOne 1 and aidTwo 0
            // make aidOne master and aidTwo is set to 1. Any aidOne position other than 1 makes
            // aidTwo the source.
            int correctPosition = aidOne.Adjustments["AutoSleepEnabled"].Position == 1 ? 1 : 0;
            IAudiologyInstrument masterInstrument = correctPosition == 1 ? aidOne : aidTwo;
            IAudiologyInstrument slaveInstrument = correctPosition != 1 ? aidOne : aidTwo;
            UpdateInstrumentAdjustmentPosition(masterInstrument, slaveInstrument, "AutoSleepEnabled");
        }

        /// <summary>
        /// Same shape as the auto-sleep resolver, keyed on the cloud remote programming feature and
        /// its enable adjustment.
        /// </summary>
        private static void ResolveRemoteProgrammingDifferencesAutomatically(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo)
        {
            if (!aidOne.Has(AudiologyFeature.RomeCloudRemoteProgrammingV2_3) ||
                !aidTwo.Has(AudiologyFeature.RomeCloudRemoteProgrammingV2_3))
            {
                return;
            }

            if (aidOne.Adjustments["CloudRemoteProgrammingEnabled"].Position == aidTwo.Adjustments["CloudRemoteProgrammingEnabled"].Position)
            {
                return;
            }

            // Example: positions 1 and 0 make aidOne master, so aidTwo becomes 1; positions 0 and
            // 1 make aidTwo master, so aidOne becomes 1. For a pair at 0 and 1 the enabled value
            // ends on both.
            int correctPosition = aidOne.Adjustments["CloudRemoteProgrammingEnabled"].Position == 1 ? 1 : 0;
            IAudiologyInstrument masterInstrument = correctPosition == 1 ? aidOne : aidTwo;
            IAudiologyInstrument slaveInstrument = correctPosition != 1 ? aidOne : aidTwo;
            UpdateInstrumentAdjustmentPosition(masterInstrument, slaveInstrument, "CloudRemoteProgrammingEnabled");
        }

        /// <summary>
        /// Acts only when both instruments have the fall management feature. Detection is resolved
        /// first because its result is then read back from aidOne to decide whether sensitivity
        /// needs aligning.
        /// </summary>
        private static void ResolveFallManagementDifferencesAutomatically(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo)
        {
            if (aidOne.Has(AudiologyFeature.RomeFallManagementV1_1)
                && aidTwo.Has(AudiologyFeature.RomeFallManagementV1_1))
            {
                ResolveFallDetectionEnabled(aidOne, aidTwo);
                // Read after ResolveFallDetectionEnabled, so when that resolution ran this
                // reflects the synchronized value on both sides.
                bool fallDetectionEnabled = aidOne.Adjustments["FallDetectionEnabled"].Position == 1;

                if (fallDetectionEnabled)
                {
                    // With detection off, differing sensitivity positions are left as they are.
                    ResolveFallDetectionSensitivity(aidOne, aidTwo);
                }
            }
        }

        /// <summary>
        /// Any difference is settled by writing the Yes position to both sides rather than copying
        /// one side; a missing adjustment on either side or equal positions exit before any write.
        /// </summary>
        private static void ResolveFallDetectionSensitivity(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo)
        {
            if (!IsInstrumentAdjustmentValid(aidOne, aidTwo, "FallDetectionSensitivity")
                || aidOne.Adjustments["FallDetectionSensitivity"].Position == aidTwo.Adjustments["FallDetectionSensitivity"].Position)
            {
                return;
            }

            UpdateInstrumentAdjustmentPosition(aidOne, "FallDetectionSensitivity", (int)FallDetectionSensitivityPosition.Yes);
            UpdateInstrumentAdjustmentPosition(aidTwo, "FallDetectionSensitivity", (int)FallDetectionSensitivityPosition.Yes);
        }

        private static void ResolveFallDetectionEnabled(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo)
        {
            if (!IsInstrumentAdjustmentValid(aidOne, aidTwo, "FallDetectionEnabled")
                || aidOne.Adjustments["FallDetectionEnabled"].Position == aidTwo.Adjustments["FallDetectionEnabled"].Position)
            {
                return;
            }

            // Off wins. Example: aidOne 1 and aidTwo 0 give correctPosition 1, so aidTwo is master
            // and aidOne is set to 0; aidOne 0 makes aidOne master and aidTwo is set to 0. Unlike
            // the other enable resolvers, the source here is picked on position 0.
            int correctPosition = aidOne.Adjustments["FallDetectionEnabled"].Position == 0 ? 0 : 1;
            IAudiologyInstrument masterInstrument = correctPosition == 0 ? aidOne : aidTwo;
            IAudiologyInstrument slaveInstrument = correctPosition == 0 ? aidTwo : aidOne;
            UpdateInstrumentAdjustmentPosition(masterInstrument, slaveInstrument, "FallDetectionEnabled");
        }

        /// <summary>
        /// A difference sets both sides to Medium. This runs in both ResolveDifferences and the
        /// automatic path, so neither path propagates one side's tap sensitivity.
        /// </summary>
        private static void ResolveTapSensitivityDifferencesAutomatically(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo)
        {
            if (!IsInstrumentAdjustmentValid(aidOne, aidTwo, "TapSensitivity") ||
                aidOne.Adjustments["TapSensitivity"].Position == aidTwo.Adjustments["TapSensitivity"].Position)
            {
                return;
            }

            UpdateInstrumentAdjustmentPosition(aidOne, "TapSensitivity", (int)TapSensitivityPosition.Medium);
            UpdateInstrumentAdjustmentPosition(aidTwo, "TapSensitivity", (int)TapSensitivityPosition.Medium);
        }

        /// <summary>
        /// Any difference turns the contextual UI On on both sides.
        /// </summary>
        private static void ResolvePhoneCallContextualUIEnabledDifferencesAutomatically(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo)
        {
            if (!IsInstrumentAdjustmentValid(aidOne, aidTwo, "PhoneCallContextualUIEnabled") ||
                aidOne.Adjustments["PhoneCallContextualUIEnabled"].Position == aidTwo.Adjustments["PhoneCallContextualUIEnabled"].Position)
            {
                return;
            }

            UpdateInstrumentAdjustmentPosition(aidOne, "PhoneCallContextualUIEnabled", (int)OnOffUspkgControlPosition.On);
            UpdateInstrumentAdjustmentPosition(aidTwo, "PhoneCallContextualUIEnabled", (int)OnOffUspkgControlPosition.On);
        }

        /// <summary>
        /// Runs only when both instruments have the extended-press gesture and their positions
        /// differ; if neither side is a manual alert nothing changes.
        /// </summary>
        private static void ResolveManualAlertAutomatically(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo)
        {
            if (!IsInstrumentAdjustmentValid(aidOne, aidTwo, "GestureExtendedPress")
               || aidOne.Adjustments["GestureExtendedPress"].Position == aidTwo.Adjustments["GestureExtendedPress"].Position)
            {
                return;
            }

            // Direct casts: the adjustment registered under this name must implement
            // IGestureAdjustment, otherwise an InvalidCastException is thrown.
            UserControlFunction aidOneUCF = ((IGestureAdjustment)aidOne.Adjustments["GestureExtendedPress"]).PositionAsUserControlFunction;
            UserControlFunction aidTwoUCF = ((IGestureAdjustment)aidTwo.Adjustments["GestureExtendedPress"]).PositionAsUserControlFunction;

            if (!aidOneUCF.IsManualAlert() && !aidTwoUCF.IsManualAlert())
            {
                return;
            }

            // The manual-alert side is master. If both are manual alerts with different positions,
            // aidOne wins because its check is made first; the slave is always the other aid.
            IAudiologyInstrument masterInstrument = aidOneUCF.IsManualAlert() ? aidOne : aidTwo;
            IAudiologyInstrument slaveInstrument = !aidOneUCF.IsManualAlert() ? aidOne : aidTwo;

            UpdateInstrumentAdjustmentPosition(masterInstrument, slaveInstrument, "GestureExtendedPress");
        }

        /// <summary>
        /// Needs both instruments past the firmware threshold. Each aidOne memory is paired with
        /// the same index on aidTwo, and NaturalEarEnabled is copied so that position 1 spreads to
        /// the other side.
        /// </summary>
        private static void ResolveImmersionDirectionalityDifferencesAutomatically(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo)
        {
            if (NeedToSyncDirectionalityAdjustments(aidOne, aidTwo))
            {
                // All memories are visited, enabled or not, unlike
                // ResolveDirectionalityDifferences.
                foreach (IMemory memoryFromInstrument1 in aidOne.GetAllMemories())
                {
                    // Returns from the method rather than continuing, so a memory without the
                    // adjustment also ends processing of every memory after it.
                    if (memoryFromInstrument1.Adjustments["NaturalEarEnabled"] == null)
                    {
                        return;
                    }

                    int correctPosition = memoryFromInstrument1.Adjustments["NaturalEarEnabled"].Position;
                    IMemory memoryFromInstrument2 = aidTwo.GetMemory(memoryFromInstrument1.MemoryIndex);

                    // Example: aidOne's memory at 1 makes it master and aidTwo gets 1; aidOne at 0
                    // makes aidTwo master and aidOne takes aidTwo's value. If both are 0 the copy
                    // writes nothing.
                    IMemory masterMemory = correctPosition == 1 ? memoryFromInstrument1 : memoryFromInstrument2;
                    IMemory slaveMemory = correctPosition != 1 ? memoryFromInstrument1 : memoryFromInstrument2;
                    UpdateMemoryAdjustmentPosition(masterMemory, slaveMemory, "NaturalEarEnabled");
                }
            }
        }

        /// <summary>
        /// Compares Value, not Position. aidOne with style value 1 becomes master; any other aidOne
        /// value makes aidTwo master. Example: values 1 and 0 copy aidOne's style to aidTwo; values
        /// 0 and 2 copy aidTwo's style to aidOne.
        /// </summary>
        private static void ResolveNapaVCIndicatorStyleDifferencesAutomatically(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo)
        {
            if (aidOne.Has(AudiologyFeature.RomeVCIndicatorStyleV1_2) && aidTwo.Has(AudiologyFeature.RomeVCIndicatorStyleV1_2))
            {
                double ai1IndicatorStyle = aidOne.Adjustments["VolumeControlIndicatorStyle"].Value;
                double ai2IndicatorStyle = aidTwo.Adjustments["VolumeControlIndicatorStyle"].Value;
                if (ai1IndicatorStyle != ai2IndicatorStyle)
                {
                    IAudiologyInstrument masterInstrument = ai1IndicatorStyle == 1 ? aidOne : aidTwo;
                    IAudiologyInstrument slaveInstrument = ai1IndicatorStyle == 1 ? aidTwo : aidOne;
                    // The called method repeats the feature and Value checks before copying
                    // Position and the volume indicators.
                    ResolveNapaVCIndicatorStyleDifferences(masterInstrument, slaveInstrument);
                }
            }
        }

        /// <summary>
        /// Master-wins copy of VolumeControlIndicatorStyle followed by the volume indicators'
        /// enable and frequency. The indicators are copied only when the style Values differ;
        /// matching styles leave indicators untouched.
        /// </summary>
        private static void ResolveNapaVCIndicatorStyleDifferences(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            if (master.Has(AudiologyFeature.RomeVCIndicatorStyleV1_2) && slave.Has(AudiologyFeature.RomeVCIndicatorStyleV1_2))
            {
                IInstrumentAdjustment masterIndicatorStyle = master.Adjustments["VolumeControlIndicatorStyle"];
                IInstrumentAdjustment slaveIndicatorStyle = slave.Adjustments["VolumeControlIndicatorStyle"];

                if (masterIndicatorStyle.Value != slaveIndicatorStyle.Value)
                {
                    // Value decides whether to act, but Position is what is copied to the slave.
                    slaveIndicatorStyle.Position = masterIndicatorStyle.Position;
                    CopyVCIndicatorsEnableAndFrequencyToDevice(master, slave);
                }
            }
        }

        /// <summary>
        /// When the user changes the VC indicators enable state and frequency in device setup, we need to make sure the e2e pair also gets them,
        /// otherwise we'll have a conflict in the future if the user goes forward with the sync. This will copy key enable and frequency states from one aid to the other.
        /// </summary>
        /// <param name="master"></param>
        /// <param name="slave"></param>
        public static void CopyVCIndicatorsEnableAndFrequencyToDevice(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            // Walks the IDs of the Volume indicator group, materialized once, and copies Frequency
            // and then Enable positions from master to slave for each ID both indicator managers
            // hold; IDs present on only one side are skipped.
            List<IndicatorID> relatedIndicators = IndicatorGroupType.Volume.GetRelatedIndicators().ToList();

            foreach (IndicatorID indicatorID in relatedIndicators)
            {
                if (master.IndicatorMgr.Indicators.ContainsKey(indicatorID) && slave.IndicatorMgr.Indicators.ContainsKey(indicatorID))
                {
                    slave.IndicatorMgr.Indicators[indicatorID].Frequency.Position = master.IndicatorMgr.Indicators[indicatorID].Frequency.Position;
                    slave.IndicatorMgr.Indicators[indicatorID].Enable.Position = master.IndicatorMgr.Indicators[indicatorID].Enable.Position;
                }
            }
        }

        /// <summary>
        /// The link flag becomes the OR of both sides' E2E memory enable, so one side enabling E2E
        /// memory links both. aidTwo is updated before aidOne, and each refreshes its Memory
        /// indicators only if its own flag changed.
        /// </summary>
        private static void ResolveMemoryIndicators(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo, bool setEnabledPositionAlso = true)
        {
            bool e2eMemoryEnabled = aidOne.UserControlManager.IsE2EMemoryEnabled || aidTwo.UserControlManager.IsE2EMemoryEnabled;
            UpdateSidesLinkedForMemory(aidTwo, e2eMemoryEnabled, setEnabledPositionAlso);
            UpdateSidesLinkedForMemory(aidOne, e2eMemoryEnabled, setEnabledPositionAlso);
        }

        /// <summary>
        /// An instrument whose flag already matches gets no write and no indicator refresh.
        /// </summary>
        private static void UpdateSidesLinkedForMemory(IAudiologyInstrument ai, bool sidesLinked, bool setEnabledPositionAlso)
        {
            if (sidesLinked != ai.UserControlManager.SidesLinkedForE2EMemoryControl)
            {
                ai.UserControlManager.SidesLinkedForE2EMemoryControl = sidesLinked;
                ai.IndicatorMgr.CommonIndicatorUpdateFunction(ai, new List<string> { "Memory" }, setEnabledPositionAlso);
            }
        }

        /// <summary>
        /// Same rule as the memory indicators: either side enabling E2E mute links both, aidTwo
        /// first, with a Mute indicator refresh only where the flag changes.
        /// </summary>
        private static void ResolveMuteIndicators(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo, bool setEnabledPositionAlso = true)
        {
            bool e2eMuteEnabled = aidOne.UserControlManager.IsE2EMuteEnabled || aidTwo.UserControlManager.IsE2EMuteEnabled;
            UpdateSidesLinkedForMute(aidTwo, e2eMuteEnabled, setEnabledPositionAlso);
            UpdateSidesLinkedForMute(aidOne, e2eMuteEnabled, setEnabledPositionAlso);
        }

        private static void UpdateSidesLinkedForMute(IAudiologyInstrument ai, bool sidesLinked, bool setEnabledPositionAlso)
        {
            if (ai.UserControlManager.SidesLinkedForE2EMuteControl != sidesLinked)
            {
                ai.UserControlManager.SidesLinkedForE2EMuteControl = sidesLinked;
                ai.IndicatorMgr.CommonIndicatorUpdateFunction(ai, new List<string> { "Mute" }, setEnabledPositionAlso);
            }
        }

        /// <summary>
        /// Only flips the accessory stream link flag; unlike the other side-link helpers it
        /// triggers no indicator refresh.
        /// </summary>
        private static void UpdateSidesLinkedForAccessoryStream(IAudiologyInstrument ai, bool sidesLinked)
        {
            if (ai.UserControlManager.SidesLinkedForE2EAccessoryStream != sidesLinked)
            {
                ai.UserControlManager.SidesLinkedForE2EAccessoryStream = sidesLinked;
            }
        }

        // <summary>
        // Handles the VC indicator and range linking states for the two instruments
        // </summary>
        private static void ResolveVCRangeControlsAndIndicators(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo, bool setEnabledPositionAlso = true)
        {
            // Unlike memory, mute and tinnitus, both volume updates run together: if either side's
            // link flag disagrees with the OR of the E2E volume enables, both sides are written
            // and both refresh their Volume indicators, including a side that already matched.
            bool e2eVolumeControlEnabled = aidOne.UserControlManager.IsE2EVolumeControlEnabled || aidTwo.UserControlManager.IsE2EVolumeControlEnabled;
            bool linkOutOfSync = aidOne.UserControlManager.SidesLinkedForE2EVolumeControl != e2eVolumeControlEnabled || aidTwo.UserControlManager.SidesLinkedForE2EVolumeControl != e2eVolumeControlEnabled;
            if (linkOutOfSync)
            {
                UpdateSidesLinkedForVolume(aidTwo, e2eVolumeControlEnabled, setEnabledPositionAlso);
                UpdateSidesLinkedForVolume(aidOne, e2eVolumeControlEnabled, setEnabledPositionAlso);
            }
        }

        /// <summary>
        /// Unconditional: sets the flag and refreshes indicators on every call, so callers decide
        /// when it is needed, as ResolveVCRangeControlsAndIndicators and the monaural update do.
        /// </summary>
        private static void UpdateSidesLinkedForVolume(IAudiologyInstrument ai, bool sidesLinked, bool setEnabledPositionAlso)
        {
            ai.UserControlManager.SidesLinkedForE2EVolumeControl = sidesLinked;
            ai.IndicatorMgr.CommonIndicatorUpdateFunction(ai, new List<string> { "Volume" }, setEnabledPositionAlso);
        }

        // <summary>
        // Handles the tinnitus indicator and range linking states for the two instruments
        // </summary>
        private static void ResolveTinnitusRangeControlsAndIndicators(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo, bool isNewSession, bool setEnabledPositionAlso = true)
        {
            // The tinnitus link flag becomes the OR of both sides' E2E tinnitus enables, applied
            // to aidTwo first and then aidOne.
            bool e2eTinnitusEnable = aidOne.UserControlManager.IsE2ETinnitusControlEnabled || aidTwo.UserControlManager.IsE2ETinnitusControlEnabled;

            UpdateSidesLinkedForTinnitus(aidTwo, e2eTinnitusEnable, setEnabledPositionAlso);
            UpdateSidesLinkedForTinnitus(aidOne, e2eTinnitusEnable, setEnabledPositionAlso);
        }

        /// <summary>
        /// Writes and refreshes Tinnitus indicators only when the flag changes.
        /// </summary>
        private static void UpdateSidesLinkedForTinnitus(IAudiologyInstrument ai, bool sidesLinked, bool setEnabledPositionAlso)
        {
            if (ai.UserControlManager.SidesLinkedForE2ETinnitusControl != sidesLinked)
            {
                ai.UserControlManager.SidesLinkedForE2ETinnitusControl = sidesLinked;
                ai.IndicatorMgr.CommonIndicatorUpdateFunction(ai, new List<string> { "Tinnitus" }, setEnabledPositionAlso);
            }
        }

        /// <summary>
        /// Checks to see how the right (left) and left (right) instruments will behave once they have been paired.
        /// </summary>
        /// <param name="instrument1">the right instrument</param>
        /// <param name="instrument2">the left instrument</param>
        /// <returns>True if resolve differences should be called; otherwise false.</returns>
        private static bool SupportsResolveDifferences(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2)
        {
            // Livio Lite not supported
            if (instrument1.Definition.AudiologyInstrumentConfig.ProductFamily.IsLivioLiteProductFamily()
                || instrument2.Definition.AudiologyInstrumentConfig.ProductFamily.IsLivioLiteProductFamily())
            {
                return false;
            }

            // Supports resolve difference when advanced e2e is supported or programming sync is supported.
            bool programmingSynchSupported = instrument1.Definition.SupportsAudiologyFeature(AudiologyFeature.ProgrammingSync) 
                && instrument2.Definition.SupportsAudiologyFeature(AudiologyFeature.ProgrammingSync);
            // True when SupportsE2E accepts the pair through any of its three feature pairs, or
            // when both instruments support ProgrammingSync; a pair with neither passes through
            // ResolveDifferences untouched.
            return SupportsE2E(instrument1, instrument2) || programmingSynchSupported;
        }

        /// <summary>
        /// Handles the memory environment setting and conflict resolution. This method should be called when wanting to set a memory environment either from the UI or from a master aid.
        /// If instruments are not paired, the environment will be simply set on the instrument and it's EarToEar counterpart. Otherwise, the environment will also be set and conflicts will be resolved.
        /// </summary>
        public static bool SetAndResolveMemoryEnvironments(IAudiologyInstrument masterInstrument, IAudiologyInstrument slaveInstrument, int memoryIndex, MemoryEnvironment newMemEnv, bool synch, bool telephoneSupport, bool isMasterStreamer)
        {
            // Sets newMemEnv on the master memory at memoryIndex, adjusts the slave memory only
            // where linking and telephone or telecoil rules allow, then runs the per-memory sync,
            // name refresh and ear-to-ear resolution. A null instrument returns false before any
            // change; invalid streamer setups throw CopyMoveMemoryException.
            if (masterInstrument == null || slaveInstrument == null)
            {
                return false;
            }

            // Neither memory is null-checked. The streamer branch below applies only when both
            // instruments support the UI streamers feature; otherwise the simpler branch sets the
            // environment and resets a telephone slave memory.
            IMemory memoryFromInstrument1 = masterInstrument.GetMemory(memoryIndex);
            IMemory memoryFromInstrument2 = slaveInstrument.GetMemory(memoryIndex);

            // check to see if the instrument hardware supports streamers.
            if (masterInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeUIStreamersV1_0)
                && slaveInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeUIStreamersV1_0))
            {
                // If setting env to streamer then check for other streamer memories.
                if ((EnumExtensions.GetMemoryEnvironmentType(newMemEnv) == MemoryEnvironmentType.StreamingEnv) && isMasterStreamer)
                {
                    // Only one master memory may be a phone-streaming sender: choosing a streaming
                    // environment as master streamer throws when another memory of the master
                    // already has the Sender mode.
                    foreach (IMemory mem in masterInstrument.GetAllMemories())
                    {
                        if (mem.MemoryIndex != memoryIndex && EnumExtensions.GetMemoryEnvironmentType(mem.MemoryEnvironment) == MemoryEnvironmentType.StreamingEnv
                            && mem.Adjustments["E2EPhoneStreamingMode"].Position == (int)StreamModePosition.Sender)
                        {
                            // Thrown before anything is written, so the master memory keeps its
                            // previous environment.
                            throw new CopyMoveMemoryException(AudiologyTranslator.GetString(AudiologyStringKeys.CopyMoveMemoryExceptionOnlyOneSenderMemory));
                        }
                    }
                }

                // Rejects the change when this master memory's streaming mode is not Disabled and
                // the slave has this index among two or more linked memories under LinkAny
                // linking. The mode read here is the one before it is rewritten at the end of this
                // branch.
                if (masterInstrument.GetMemory(memoryIndex).Adjustments["E2EPhoneStreamingMode"].Position != (int)StreamModePosition.Disabled
                    && slaveInstrument.Memories.LinkedMemories.Count > 1 && slaveInstrument.Memories.LinkedMemories.Any(memory => memory.MemoryIndex == memoryIndex)
                    && slaveInstrument.Memories.LinkedMemories.ActiveMemoryLinkingStyle == MemoryLinkingStyle.LinkAny)
                {
                    throw new CopyMoveMemoryException(AudiologyTranslator.GetString(AudiologyStringKeys.CopyMoveMemoryExceptionInActiveMemSlot));
                }

                // The environment is written when it changes, and always for the four
                // override-streaming environments, so re-selecting one of those still runs the
                // slave handling below.
                if (memoryFromInstrument1.MemoryEnvironment != newMemEnv || newMemEnv == MemoryEnvironment.StreamMemOverrideGeneral || newMemEnv == MemoryEnvironment.StreamMemOverrideGenComfort || newMemEnv == MemoryEnvironment.StreamingOverrideGeneral || newMemEnv == MemoryEnvironment.StreamingOverrideGenComfort)
                {
                    memoryFromInstrument1.MemoryEnvironment = newMemEnv;

                    // The negation of the rejection test above: the slave memory is only touched
                    // when it is not part of a LinkAny linked group of two or more that contains
                    // this index.
                    if (slaveInstrument.Memories.LinkedMemories.Count <= 1 || !slaveInstrument.Memories.LinkedMemories.Any(memory => memory.MemoryIndex == memoryIndex) || slaveInstrument.Memories.LinkedMemories.ActiveMemoryLinkingStyle != MemoryLinkingStyle.LinkAny)
                    {
                        // The slave keeps its own environment unless it is a telecoil or telephone
                        // memory; the master's new environment is never copied here, only these
                        // defaults.
                        MemoryEnvironment slaveEnvToTryToSync = memoryFromInstrument2.MemoryEnvironment;
                        if (memoryFromInstrument2.MemoryEnvironmentType == MemoryEnvironmentType.Telecoil)
                        {
                            if (memoryFromInstrument1.MemoryEnvironment == MemoryEnvironment.StreamMemOverrideGeneral || memoryFromInstrument1.MemoryEnvironment == MemoryEnvironment.StreamMemOverrideGenComfort)
                            {
                                // A telecoil slave memory becomes the receiver-offset environment
                                // when the master chose one of the two StreamMemOverride
                                // environments, and the receiver-offset coil environment for any
                                // other choice.
                                slaveEnvToTryToSync = MemoryEnvironment.DefaultReceiverOffsetEnv;
                            }
                            else
                            {
                                slaveEnvToTryToSync = MemoryEnvironment.DefaultReceiverOffsetCoilEnv;
                            }
                        }
                        else if (memoryFromInstrument2.MemoryEnvironmentType == MemoryEnvironmentType.Telephone)
                        {
                            // A telephone slave memory falls back to the normal-offset default.
                            slaveEnvToTryToSync = MemoryEnvironment.DefaultNormalOffsetEnv;
                        }

                        //// Memory environment can not be copied to the slave instrument memory environments that belong to linked memories
                        memoryFromInstrument2.MemoryEnvironment = slaveEnvToTryToSync;
                    }
                }

                // Written on every call in this branch, even when the environment did not change:
                // Sender when isMasterStreamer, otherwise Disabled.
                memoryFromInstrument1.Adjustments["E2EPhoneStreamingMode"].Position = isMasterStreamer ? (int)StreamModePosition.Sender : (int)StreamModePosition.Disabled;
            }
            else
            {
                // Without streamer support only a real change is written, and only a telephone
                // slave memory is reset; a telecoil slave is not adjusted on this branch.
                if (memoryFromInstrument1.MemoryEnvironment != newMemEnv)
                {
                    memoryFromInstrument1.MemoryEnvironment = newMemEnv;

                    //// Memory environment can not be copied to the slave instrument memory environments that belong to linked memories
                    if (memoryFromInstrument2.MemoryEnvironmentType == MemoryEnvironmentType.Telephone)
                    {
                        memoryFromInstrument2.MemoryEnvironment = MemoryEnvironment.DefaultNormalOffsetEnv;
                    }
                }
            }

            // Captured after the direct edits above but before the sync service runs, so the name
            // refresh can tell whether the slave memory was already telephone-type before the
            // sync.
            MemoryEnvironment oldSlaveMemoryEnvironment = memoryFromInstrument2.MemoryEnvironment;

            // synch and telephoneSupport pass straight through to the instrument's memory
            // environment sync service, when one is registered.
            ResolveMemoryEnvironments(memoryFromInstrument1, memoryFromInstrument2, synch, telephoneSupport);

            // Memory names are refreshed only when the slave memory was telephone-type before the
            // sync and still is afterwards.
            SyncCM3MemoryNameWithOtherAidIfNecessary(memoryFromInstrument2, oldSlaveMemoryEnvironment);

            // Ear-to-ear arrays and the self-check adjustment are reconciled for the whole pair
            // after every environment change, not only for this memory.
            ResolveEarToEar(masterInstrument, slaveInstrument);

            return true;
        }

        /// <summary>
        /// Resolves the types program according to the memory types. This should be called when a memory type is changed.
        /// </summary>
        /// <param name="masterMemory">The 'Master' memory which should someday perhaps be refered to as the 'sender' memory</param>
        /// <param name="slaveMemory">The 'Slave' memory which should someday perhaps be refered to as the 'receiver' memory</param>
        /// <param name="synch">Flag used to determine whether the user wants the memories to sync up automatically by copying the sender program to the receiver. This does not happen by default</param>
        /// <param name="telephoneSupport">Flag used to determine if telephone s are supported (are possible for this instrument</param>
        public static void ResolveMemoryEnvironments(IMemory masterMemory, IMemory slaveMemory, bool synch, bool telephoneSupport)
        {
            // The environment copy is delegated to the IE2EMemoryEnvironmentSyncService of the
            // master memory's instrument; when none is registered this step is skipped without
            // error and the rotation and binaural steps still run.
            Zenrovio.Hia.Audiology.Instrument.InstrumentServices.IE2EMemoryEnvironmentSyncService e2eMemoryEnvironmentSyncService = masterMemory.ParentInstrument.GetInstrumentService<Zenrovio.Hia.Audiology.Instrument.InstrumentServices.IE2EMemoryEnvironmentSyncService>();
            if (e2eMemoryEnvironmentSyncService != null)
            {
                e2eMemoryEnvironmentSyncService.SyncWithSlaveMemory(masterMemory, slaveMemory, synch, telephoneSupport);
            }

            // This will handle the Include Last Memory in Rotation
            if (masterMemory.MemoryIndex == 3)
            {
                // Only a change on memory index 3 re-resolves IncludeLastMemoryInRotation between
                // the two parent instruments; other indices leave it alone.
                ResolveIncludeMemory4InRotation(masterMemory.ParentInstrument, slaveMemory.ParentInstrument);
            }

            // Resolving BNR and MNR positions between instruments
            PullOverMemoryIndicators(masterMemory, slaveMemory);
        }

        /// <summary>
        /// Calls BinauralSynchronizer.ResolveDifferences for the two parent instruments when both
        /// have BinauralSynchronization; the memories serve only to reach their ParentInstrument,
        /// so the whole pair is affected.
        /// </summary>
        private static void PullOverMemoryIndicators(IMemory masterMemory, IMemory slaveMemory)
        {
            IAudiologyInstrument masterInstrument = masterMemory.ParentInstrument;
            IAudiologyInstrument slaveInstrument = slaveMemory.ParentInstrument;

            if (masterInstrument.Has(AudiologyFeature.BinauralSynchronization) && slaveInstrument.Has(AudiologyFeature.BinauralSynchronization))
            {
                BinauralSynchronizer.ResolveDifferences(masterInstrument, slaveInstrument, true);
            }
        }

        /// <summary>
        /// False for a null memory or a memory without E2EPhoneStreamingMode; true only for the
        /// Sender position.
        /// </summary>
        private static bool IsPhoneStreamingSender(IMemory memory) =>
            null != memory?.Adjustments["E2EPhoneStreamingMode"]
            && (memory.Adjustments["E2EPhoneStreamingMode"].Position == (int)StreamModePosition.Sender);

        /// <summary>
        /// Returns the side for a tinnitus control: Binaural by default, or the non-rotary aid's
        /// side when its on-device volume or tinnitus control was moved to short press. The early
        /// returns leave only pairs where exactly one aid supports DigitalRotaryTinnitusControl,
        /// each aid supports at least one rotary feature, and not both support
        /// DigitalRotaryUserControl.
        /// </summary>
        public static Side AutoResolveDifferencesForDRUCPlusNonDRUC(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo)
        {
            Side newTinnitusSidePosition = Side.Binaural;
            //// If supports DRUC, no changes are required --> it is expected to support DRUC on both instruments:
            if (aidOne.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryUserControl)
                && aidTwo.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryUserControl))
            {
                return newTinnitusSidePosition;
            }

            //// If none supports DRTC no changes are required --> it is expected to support DRTC on both instruments:
            if (aidOne.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryTinnitusControl)
                == aidTwo.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryTinnitusControl))
            {
                return newTinnitusSidePosition;
            }

            // If any other then DRUC and none of them DRTC, no changes are required:
            if ((aidOne.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryTinnitusControl)
                || aidOne.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryUserControl))
                && !(aidTwo.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryTinnitusControl)
                || aidTwo.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryUserControl)))
            {
                return newTinnitusSidePosition;
            }

            if ((aidTwo.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryTinnitusControl)
                || aidTwo.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryUserControl))
                && !(aidOne.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryTinnitusControl)
                || aidOne.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryUserControl)))
            {
                return newTinnitusSidePosition;
            }

            // Resolving DRUC and DRTC:
            IAudiologyInstrument digitalRotaryAid = null;
            // After the filters above at most one aid supports DigitalRotaryUserControl; that aid
            // is the rotary source and the other is adjusted. If neither does, the pair is left
            // unchanged and Binaural is returned.
            IAudiologyInstrument otherAid = null;

            // Deciding which aid is whith DRUC and which has not:
            if (aidOne.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryUserControl))
            {
                digitalRotaryAid = aidOne;
                otherAid = aidTwo;
            }
            else if (aidTwo.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryUserControl))
            {
                otherAid = aidOne;
                digitalRotaryAid = aidTwo;
            }
            else
            {
                // none supports DRUC, that would mean that no changes are required:
                return newTinnitusSidePosition;
            }

            // Volume takes precedence: the tinnitus branch is considered only when the rotary
            // aid's digital rotary volume control is not enabled.
            if (digitalRotaryAid.UserControlManager.IsDigitalRotaryVolumeControlEnabled)
            {
                if (otherAid.UserControlManager.IsOnDeviceVolumeControlEnabled)
                {
                    // Both branches move the other aid's control to short press by writing
                    // position 1, and disable the extended press only when it carries that same
                    // function, leaving other extended-press functions in place.
                    const int position_ShortPressControl = 1;
                    otherAid.Adjustments["GestureShortPress"].Position = position_ShortPressControl;
                    IGestureAdjustment otherAidExtendedGesture = otherAid.Adjustments["GestureExtendedPress"] as IGestureAdjustment;
                    if (otherAidExtendedGesture != null && otherAidExtendedGesture.PositionAsUserControlFunction.IsVolumeControl())
                    {
                        otherAidExtendedGesture.Position = (int)GesturePosition.Disabled;
                    }

                    // The other aid's Side is returned only when this change was made; otherwise
                    // the default Binaural remains.
                    newTinnitusSidePosition = otherAid.Side;
                }
            }
            else if (digitalRotaryAid.UserControlManager.IsDigitalRotaryTinnitusEnabled)
            {
                if (otherAid.UserControlManager.IsOnDeviceTinnitusLevelControlEnabled)
                {
                    const int position_ShortPressControl = 1;
                    otherAid.Adjustments["GestureShortPress"].Position = position_ShortPressControl;
                    IGestureAdjustment otherAidExtendedGesture = otherAid.Adjustments["GestureExtendedPress"] as IGestureAdjustment;
                    if (otherAidExtendedGesture != null && otherAidExtendedGesture.PositionAsUserControlFunction.IsTinnitusLevelControl())
                    {
                        otherAidExtendedGesture.Position = (int)GesturePosition.Disabled;
                    }

                    newTinnitusSidePosition = otherAid.Side;
                }
            }

            // Volume control enabled states are re-evaluated whenever resolution gets this far,
            // whichever branch ran or if neither did.
            UserControlSynchronizer.ResolveVolumeControlEnabledStates(aidOne, aidTwo);
            return newTinnitusSidePosition;
        }

        /// <summary>
        /// Resolves memory environment differences between two instruments
        /// </summary>
        /// <param name="master">Master Instrument</param>
        /// <param name="slave">Slave Instrument</param>
        private static void ResolveMemoryEnvironments(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            // Have to set the slave as the mebory index 0 aid if both instruments are linked
            if (master.CrosBiCrosDeviceType == CrosBiCrosDeviceType.LinkedMasterStandAlone &&
                slave.CrosBiCrosDeviceType == CrosBiCrosDeviceType.LinkedSlaveMemoryIndex0)
            {
                // For a linked CROS pair the LinkedSlaveMemoryIndex0 instrument is swapped in as
                // master, so its environments are the ones copied.
                IAudiologyInstrument temp = slave;
                slave = master;
                master = temp;
            }

            // Finds conflicting memories through MemoryConflictExists, aligns where the first
            // Normal memory sits, then pushes each conflicting master memory onto the slave memory
            // with the same index through the per-memory overload with synch and telephoneSupport
            // false.
            List<string> names = new List<string>();

            // Detect those memories that already has a difference and hence need to synch
            if (MemoryConflictExists(master, slave, out names))
            {
                // The Memory that corresponds to the very first NORMAL on each instrument
                int slaveStarMemoryIndex = slave.FindStarNormalMemoryIndex();
                // Both indices come from FindStarNormalMemoryIndex. The names list holds memory
                // indices as invariant-culture strings and may also hold
                // IncludeLastMemoryInRotation; nothing in this block runs when no conflict is
                // reported.
                int indexOfStarNormalMemoryInMaster = master.FindStarNormalMemoryIndex();

                // Check whether or not there is any normal memory environment other than the star normal memory
                bool existOtherNormalEnv = false;
                // The slave's star memory is copied to the master's star index only when the slave
                // index is listed, the master index is not, and the slave has no other Normal
                // memory. Example: slave star 2, master star 0, names contain "2" only, no other
                // Normal on the slave, so slave memory 2 is copied to index 0.
                foreach (IMemory mem in slave.GetAllMemories())
                {
                    if (mem.MemoryEnvironment == MemoryEnvironment.Normal && mem.MemoryIndex != slaveStarMemoryIndex)
                    {
                        existOtherNormalEnv = true;
                        break;
                    }
                }

                if (names.Contains(Convert.ToString(slaveStarMemoryIndex, CultureInfo.InvariantCulture)) && !names.Contains(Convert.ToString(indexOfStarNormalMemoryInMaster, CultureInfo.InvariantCulture)) && !existOtherNormalEnv)
                {
                    // The star normal memory resides on different memories in the slave and the master, so move it on the slave.
                    slave.Memories.Copy(slaveStarMemoryIndex, indexOfStarNormalMemoryInMaster);
                }

                // We then must find out the memory index that corresponds to the user's star normal in the master
                int indexToTryToSync = master.FindStarNormalMemoryIndex();

                // Checking if the names contains the new master index.
                if (names.Contains(Convert.ToString(indexToTryToSync, CultureInfo.InvariantCulture)))
                {
                    // We resolve the difference between the star memories
                    IMemory masterMemory = master.GetMemory(indexToTryToSync);
                    // The star memory is synced before the other conflicting memories, using the
                    // master star index read again after the possible copy.
                    ResolveMemoryEnvironments(masterMemory, slave.GetMemory(masterMemory.MemoryIndex), false, false);
                }

                // Then the unwanted mems replace slave ones by the mem 1 on the master
                IEnumerable<string> remainingNamesFiltered = names.Where(a => a != "IncludeLastMemoryInRotation");
                foreach (string qw in remainingNamesFiltered)
                {
                    // The star memory has already been resolved above.
                    if (qw == Convert.ToString(indexToTryToSync, CultureInfo.InvariantCulture))
                    {
                        // Skips the star memory already synced above so it is not processed twice.
                        continue;
                    }

                    // The slave memory is looked up by the master memory's own index, so both
                    // sides use the same index.
                    IMemory masterMemory = master.GetMemory(Convert.ToInt16(qw, CultureInfo.InvariantCulture));
                    ResolveMemoryEnvironments(masterMemory, slave.GetMemory(masterMemory.MemoryIndex), false, false);
                }
            }
        }

        /// <summary>
        /// Returns a list of tms AdjustmentConfigurations for wireless configuration.
        /// </summary>
        /// <param name="rightInstrument">The object reference for the right instrument.</param>
        /// <param name="leftInstrument">The object reference for the left instrument.</param>
        /// <returns>An array of the AdjustmentConfigurations.</returns>
        public static E2EAdjustmentConfiguration[] GetWirelessConfigurationAdjustmentsInformation(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument)
        {
            // Builds entries only when SupportsE2E accepts the pair. Each of the four E2E
            // adjustments is added only if both instruments have it, with one child entry
            // recording whether the child adjustment is at its on-position on each side. Otherwise
            // an empty array is returned.
            List<E2EAdjustmentConfiguration> e2eAdjustmentConfig = new List<E2EAdjustmentConfiguration>();

            if (SupportsE2E(rightInstrument, leftInstrument))
            {
                string e2eSelfCheckInitializationEnabledAdj = "E2ESelfCheckInitializationEnabled";
                if (IsInstrumentAdjustmentValid(rightInstrument, leftInstrument, e2eSelfCheckInitializationEnabledAdj))
                {
                    E2EAdjustmentConfiguration tmsEarToEarSelfDiagEnable = new E2EAdjustmentConfiguration(e2eSelfCheckInitializationEnabledAdj);

                    // E2E Adjustments with children
                    AddEarToEarChildInfo(rightInstrument, leftInstrument, tmsEarToEarSelfDiagEnable, "SelfDiagEnable", 1);

                    e2eAdjustmentConfig.Add(tmsEarToEarSelfDiagEnable);
                }

                string e2eDynamicDirectionalityEnabledAdj = "E2EDynamicDirectionalityEnabled";
                if (IsInstrumentAdjustmentValid(rightInstrument, leftInstrument, e2eDynamicDirectionalityEnabledAdj))
                {
                    E2EAdjustmentConfiguration tmsEarToEarDynamicDirectionality = new E2EAdjustmentConfiguration(e2eDynamicDirectionalityEnabledAdj);

                    // E2E Adjustments with children
                    AddEarToEarChildInfo(rightInstrument, leftInstrument, tmsEarToEarDynamicDirectionality, "Directionality", (int)DynamicDirectionalityPosition.IE3500);

                    e2eAdjustmentConfig.Add(tmsEarToEarDynamicDirectionality);
                }

                string e2eMachineNoiseEnabledAdj = "E2EMachineNoiseEnabled";
                if (IsInstrumentAdjustmentValid(rightInstrument, leftInstrument, e2eMachineNoiseEnabledAdj))
                {
                    E2EAdjustmentConfiguration tmsEarToEarMachineNoise = new E2EAdjustmentConfiguration(e2eMachineNoiseEnabledAdj);

                    // E2E Adjustments with children
                    AddEarToEarChildInfo(rightInstrument, leftInstrument, tmsEarToEarMachineNoise, "MachineNoiseGainReduction", (int)OnOffPositionNoYesPosition.On);

                    e2eAdjustmentConfig.Add(tmsEarToEarMachineNoise);
                }

                string e2eWindNoiseEnabledAdj = "E2EWindNoiseManagementEnabled";
                if (IsInstrumentAdjustmentValid(rightInstrument, leftInstrument, e2eWindNoiseEnabledAdj))
                {
                    E2EAdjustmentConfiguration tmsEarToEarWindNoise = new E2EAdjustmentConfiguration(e2eWindNoiseEnabledAdj);

                    // E2E Adjustments with children
                    AddEarToEarChildInfo(rightInstrument, leftInstrument, tmsEarToEarWindNoise, "WindNoiseGainReduction", (int)OnOffPositionNoYesPosition.On);

                    e2eAdjustmentConfig.Add(tmsEarToEarWindNoise);
                }
            }

            return e2eAdjustmentConfig.ToArray<E2EAdjustmentConfiguration>();
        }

        /// <summary>
        /// Checks to see if there are any e2e conflicts between instrument 1 (fitting/element) and instrument 2 (fitting/element).
        /// </summary>
        /// <param name="instrument1">fitting/element</param>
        /// <param name="instrument2">fitting/element</param>
        public static Dictionary<PairingConflictCategories, List<string>> GetPairingConflicts(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2)
        {
            // Runs each conflict check in turn and records a category only when its check reports
            // a conflict. Every out call assigns a fresh list, so categories never share or
            // accumulate names; an empty dictionary means no conflicts.
            Dictionary<PairingConflictCategories, List<string>> conflictDictionary = new Dictionary<PairingConflictCategories, List<string>>();
            List<string> adjNames = new List<string>();

            // Memory conflict begins.
            if (MemoryConflictExists(instrument1, instrument2, out adjNames))
            {
                conflictDictionary[PairingConflictCategories.Memories] = adjNames;
            }

            // User Control Direction conflict begins.
            if (UserControlConflictExists(instrument1, instrument2, out adjNames))
            {
                conflictDictionary[PairingConflictCategories.UserControlDirection] = adjNames;
            }

            if (RemoteControlConflictExists(instrument1, instrument2, out adjNames))
            {
                conflictDictionary[PairingConflictCategories.RemoteControl] = adjNames;
            }

            if (RemoteMicConflictExists(instrument1, instrument2, out adjNames))
            {
                conflictDictionary[PairingConflictCategories.RemoteMic] = adjNames;
            }

            if (MiniMobileConflictExists(instrument1, instrument2, out adjNames))
            {
                conflictDictionary[PairingConflictCategories.MiniMobile] = adjNames;
            }

            if (TVStreamerConflictExists(instrument1, instrument2, out adjNames))
            {
                conflictDictionary[PairingConflictCategories.AudioStreaming] = adjNames;
            }

            if (AutoStreamingConflictExists(instrument1, instrument2, out adjNames))
            {
                conflictDictionary[PairingConflictCategories.AutoStreamingEnabled] = adjNames;
            }

            // Custom prompt issue does not apply if one of the instruments is a CROS, otherwise it'll crash...
            if (!IsEitherInstrumentACrosDevice(instrument1, instrument2))
            {
                // Skipped whenever either instrument is anything other than HearingAidOnly.
                if (HAMicrophoneSettingsWhileStreamingConflictExists(instrument1, instrument2, out adjNames))
                {
                    conflictDictionary[PairingConflictCategories.HearingAidMicrophoneSettingsWhileStreaming] = adjNames;
                }
            }

            if (SelfLearningConflictExists(instrument1, instrument2, out adjNames))
            {
                conflictDictionary[PairingConflictCategories.SelfLearning] = adjNames;
            }

            if (DirectionalityConflictExists(instrument1, instrument2, out adjNames))
            {
                // Directionality conflicts are reported only for pairs passing the firmware
                // threshold, and only for memories enabled on instrument1.
                conflictDictionary[PairingConflictCategories.Directionality] = adjNames;
            }

            return conflictDictionary;
        }

        /// <summary>
        /// True unless both instruments are HearingAidOnly devices.
        /// </summary>
        private static bool IsEitherInstrumentACrosDevice(IAudiologyInstrument ai1, IAudiologyInstrument ai2)
        {
            return ai1.CrosBiCrosDeviceType != CrosBiCrosDeviceType.HearingAidOnly || ai2.CrosBiCrosDeviceType != CrosBiCrosDeviceType.HearingAidOnly;
        }

        /// <summary>
        /// Returns the standard memory environment for default normal offset
        /// </summary>
        /// <returns>The <see cref="MemoryEnvironment"/>.</returns>
        public static MemoryEnvironment DefaultNormalOffsetEnv()
        {
            return MemoryEnvironment.DefaultNormalOffsetEnv;
        }

        /// <summary>
        /// Returns the standard memory environment for default receiver offset
        /// </summary>
        /// <param name="isCoil">Whether or not the hearing aid supports a coil.</param>
        /// <returns>The <see cref="MemoryEnvironment"/>.</returns>
        public static MemoryEnvironment DefaultReceiverOffsetEnv(bool isCoil = false)
        {
            return isCoil ? MemoryEnvironment.DefaultReceiverOffsetCoilEnv : MemoryEnvironment.DefaultReceiverOffsetEnv;
        }

        /// <summary>
        /// True only when the memory exists and both TinnitusEnabled and TinnitusMuteMicEnabled are
        /// at position 1; a missing adjustment compares null with 1 and gives false.
        /// </summary>
        private static bool IsTinnitusOnAndMicMuted(IAudiologyInstrument ai, int memoryIndex)
        {
            IMemory memory = ai?.GetMemory(memoryIndex);
            if (memory == null)
            {
                return false;
            }

            const int position_UseTinnitusSignalEnabled = 1;
            bool tinnitusEnabled = memory.Adjustments["TinnitusEnabled"]?.Position == position_UseTinnitusSignalEnabled;

            if (tinnitusEnabled)
            {
                const int position_MuteMicEnabled = 1;
                bool tinnitusMicMuted = memory.Adjustments["TinnitusMuteMicEnabled"]?.Position == position_MuteMicEnabled;

                if (tinnitusMicMuted)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Forces the memory's streaming microphone adjustment to the MicOn position and disables
        /// it. It returns early for a null instrument, a missing memory or adjustment, or an
        /// adjustment already disabled, so a repeated call does not rewrite the position.
        /// </summary>
        private static void DisableAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai, int memoryIndex)
        {
            if (ai == null)
            {
                return;
            }

            IMemory memory = ai.GetMemory(memoryIndex);
            if (memory == null)
            {
                return;
            }

            IMemoryAdjustment audioStreamingMicrophoneEnabledPerMemory = memory.Adjustments["AudioStreamingMicrophoneEnabledPerMemory"];
            if (audioStreamingMicrophoneEnabledPerMemory == null)
            {
                return;
            }

            if (!audioStreamingMicrophoneEnabledPerMemory.Enabled)
            {
                return;
            }

            // The position is written while the adjustment is still enabled, and only then is it
            // disabled through ISetEnablePropertyExternally.
            const int position_MicOn = 4;
            audioStreamingMicrophoneEnabledPerMemory.Position = position_MicOn;
            (audioStreamingMicrophoneEnabledPerMemory as ISetEnablePropertyExternally).Enable(false);
        }

        /// <summary>
        /// Re-enables the adjustment and resets it to its default position, but only when it is
        /// currently disabled; an adjustment that is already enabled keeps its current position.
        /// </summary>
        private static void EnableAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai, int memoryIndex)
        {
            IMemory memory = ai?.GetMemory(memoryIndex);
            IMemoryAdjustment audioStreamingMicrophoneEnabledPerMemory = memory?.Adjustments["AudioStreamingMicrophoneEnabledPerMemory"];
            if (audioStreamingMicrophoneEnabledPerMemory == null)
            {
                return;
            }

            if (audioStreamingMicrophoneEnabledPerMemory.Enabled)
            {
                return;
            }

            (audioStreamingMicrophoneEnabledPerMemory as ISetEnablePropertyExternally).Enable(true);
            (audioStreamingMicrophoneEnabledPerMemory as ISetToDefaultPositionExternally).SetToDefaultPosition();
        }

        /// <summary>
        /// Only memory indices present on both instruments are handled. Per index: tinnitus with a
        /// muted mic on either side disables the adjustment on both; otherwise a telephone or
        /// AudioStreaming environment on either side leaves both as they are; otherwise both are
        /// re-enabled with defaults if disabled.
        /// </summary>
        public static void ResolveAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo)
        {
            IEnumerable<int> memories_1 = aidOne.Memories.Select(memory => memory.MemoryIndex);
            IEnumerable<int> memories_2 = aidTwo.Memories.Select(memory => memory.MemoryIndex);
            // Intersect yields each shared index once, so a memory present on only one aid is
            // skipped.
            IEnumerable<int> e2eMemories = memories_1.Intersect(memories_2);

            foreach (int memoryIndex in e2eMemories)
            {
                IMemory memoryOne = aidOne.GetMemory(memoryIndex);
                IMemory memoryTwo = aidTwo.GetMemory(memoryIndex);

                bool tinnitusEnabledAndMicMuted =
                    IsTinnitusOnAndMicMuted(aidOne, memoryIndex)
                    || IsTinnitusOnAndMicMuted(aidTwo, memoryIndex);

                bool anyMemoryTelephone = memoryOne.MemoryEnvironment.IsAnyTypeOfTelephone() || memoryTwo.MemoryEnvironment.IsAnyTypeOfTelephone();
                bool anyMemoryAudioStreaming = memoryOne.MemoryEnvironment == MemoryEnvironment.AudioStreaming || memoryTwo.MemoryEnvironment == MemoryEnvironment.AudioStreaming;

                // The tinnitus check wins over the environment checks: a muted-mic tinnitus memory
                // is disabled even when it is also a telephone memory.
                if (tinnitusEnabledAndMicMuted)
                {
                    DisableAudioStreamingMicrophoneEnabledPerMemory(aidOne, memoryIndex);
                    DisableAudioStreamingMicrophoneEnabledPerMemory(aidTwo, memoryIndex);

                    continue;
                }

                // Telephone and audio streaming memories keep their current enabled state and
                // position on both sides.
                if (anyMemoryTelephone || anyMemoryAudioStreaming)
                {
                    continue;
                }

                EnableAudioStreamingMicrophoneEnabledPerMemory(aidOne, memoryIndex);
                EnableAudioStreamingMicrophoneEnabledPerMemory(aidTwo, memoryIndex);
            }
        }

        /// <summary>
        /// Both wrappers pass fromSessionConnect false, which consults circuit support of
        /// DigitalRotaryUserControl as well as the fitting flags.
        /// </summary>
        public static void HandleDRVCPlusNonDRVCFittings(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo)
        {
            HandleDRVCPlusNonDRVCFittings(aidOne, aidTwo, false);
        }

        public static void HandleDigitalRotaryPlusNonDigitalRotaryTinnitusFittings(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo)
        {
            HandleDigitalRotaryPlusNonDigitalRotaryTinnitusFittings(aidOne, aidTwo, false);
        }

        /// <summary>
        /// With fromSessionConnect true only the FunctionsLikeDigitalRotaryVC flags of the two
        /// fittings decide; with false, DigitalRotaryUserControl circuit support is checked too.
        /// Both paths cast FittingMDA directly to IFittingMdaV2.
        /// </summary>
        public static void HandleDRVCPlusNonDRVCFittings(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo, bool fromSessionConnect)
        {
            if (fromSessionConnect)
            {
                IAudiologyInstrument aid = aidOne;
                IAudiologyInstrument other = aidTwo;

                // Equal flags need nothing; otherwise which fitting carries the flag decides
                // between synchronizing from aid and discontinuing the behavior on other.
                if (((IFittingMdaV2)aid.FittingMDA).FunctionsLikeDigitalRotaryVC == ((IFittingMdaV2)other.FittingMDA).FunctionsLikeDigitalRotaryVC)
                {
                    return; // for cases where DRVC is (aid=true, other=true) or (aid=false, other=false)
                }
                else if (((IFittingMdaV2)aid.FittingMDA).FunctionsLikeDigitalRotaryVC)
                {
                    // aid has DRVC but other doesn't.
                    // therefore, set VC gestures equal.
                    UserControlSynchronizer.SynchronizeVCIfOnlyOneSideHasDRVC(aid, other);
                }
                else
                {
                    // The other aid has DRVC but aid (singular) doesn't.
                    // Therefore, change what we show in Device Setup to the best possible representation.
                    UserControlSynchronizer.DiscontinueDRVCLikeBehavior(other);
                }
            }
            else
            {
                // Both fittings already behaving like a digital rotary VC return immediately,
                // before circuit support is looked at.
                if (((IFittingMdaV2)aidOne.FittingMDA).FunctionsLikeDigitalRotaryVC && ((IFittingMdaV2)aidTwo.FittingMDA).FunctionsLikeDigitalRotaryVC)
                {
                    // both instruments also support DRVC, no changes are required:
                    return;
                }

                if (aidOne.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryUserControl)
                    && aidTwo.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryUserControl))
                {
                    // both RIC instruments that support rotaries, no changes are required:
                    return;
                }

                // Exactly one aid supports the rotary circuit feature in this branch, because the
                // case where both do returned above.
                if (aidOne.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryUserControl)
                    || aidTwo.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryUserControl))
                {
                    // one of instruments is RIC supporting DRVC and the other is NOT, so...

                    // Resolving DRUC and DRVC:
                    IAudiologyInstrument digitalRotaryAid;
                    IAudiologyInstrument otherAid;

                    // Deciding which aid has DRUC and which does not:
                    if (aidOne.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryUserControl))
                    {
                        digitalRotaryAid = aidOne;
                        otherAid = aidTwo;
                    }
                    else
                    {
                        digitalRotaryAid = aidTwo;
                        otherAid = aidOne;
                    }

                    // Synchronization is skipped when the other aid's fitting already functions
                    // like a digital rotary VC.
                    if (!((IFittingMdaV2)otherAid.FittingMDA).FunctionsLikeDigitalRotaryVC)
                    {
                        UserControlSynchronizer.SynchronizeVCIfOnlyOneSideHasDRVC(digitalRotaryAid, otherAid);
                    }
                }
                else if (((IFittingMdaV2)aidOne.FittingMDA).FunctionsLikeDigitalRotaryVC || ((IFittingMdaV2)aidTwo.FittingMDA).FunctionsLikeDigitalRotaryVC)
                {
                    // none of the aids is DRUC, so...

                    // one of instruments has DRVC, so no longer RIC supporting DRVC...
                    IAudiologyInstrument instrumentWithDigitalRotaryVC;
                    // Neither aid supports the circuit feature here; the aid whose fitting still
                    // carries the flag, checking aidOne first, has that behavior discontinued.
                    if (((IFittingMdaV2)aidOne.FittingMDA).FunctionsLikeDigitalRotaryVC)
                    {
                        instrumentWithDigitalRotaryVC = aidOne;
                    }
                    else
                    {
                        instrumentWithDigitalRotaryVC = aidTwo;
                    }

                    UserControlSynchronizer.DiscontinueDRVCLikeBehavior(instrumentWithDigitalRotaryVC);
                }
            }
        }

        /// <summary>
        /// Tinnitus variant of the DRVC handling. Unlike that method it checks with as-casts that
        /// both fittings are IFittingMdaV6, and does nothing when either is not.
        /// </summary>
        public static void HandleDigitalRotaryPlusNonDigitalRotaryTinnitusFittings(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo, bool fromSessionConnect)
        {
            IFittingMdaV6 aidOneFitting = aidOne.FittingMDA as IFittingMdaV6;
            IFittingMdaV6 aidTwoFitting = aidTwo.FittingMDA as IFittingMdaV6;

            if (aidOneFitting == null || aidTwoFitting == null)
            {
                return;
            }

            // From session connect only the two FunctionsLikeDigitalRotaryTinnitus flags decide.
            if (fromSessionConnect)
            {
                if (aidOneFitting.FunctionsLikeDigitalRotaryTinnitus == aidTwoFitting.FunctionsLikeDigitalRotaryTinnitus)
                {
                    return; // for cases where DRTC is (aid=true, other=true) or (aid=false, other=false)
                }
                else if (aidOneFitting.FunctionsLikeDigitalRotaryTinnitus)
                {
                    // first aid has DRTC but the second doesn't.
                    // therefore, set VC gestures equal.
                    UserControlSynchronizer.SynchronizeTinnitusIfOnlyOneSideHasDigitalRotary(aidOne, aidTwo);
                }
                else
                {
                    // The second aid has DRTC but the first (singular) doesn't.
                    // Therefore, change what we show in Device Setup to the best possible representation.
                    UserControlSynchronizer.DiscontinueDigitalRotaryTinnitusLikeBehavior(aidTwo);
                }
            }
            else
            {
                if (aidOneFitting.FunctionsLikeDigitalRotaryTinnitus && aidTwoFitting.FunctionsLikeDigitalRotaryTinnitus)
                {
                    // both instruments also support DRTC, no changes are required:
                    return;
                }

                if (aidOne.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryUserControl)
                    && aidTwo.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryUserControl))
                {
                    // both RIC instruments that support rotaries, no changes are required:
                    return;
                }

                if (aidOne.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryUserControl)
                    || aidTwo.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryUserControl))
                {
                    // one of instruments is RIC supporting DRTC and the other is NOT, so...

                    // Resolving DRUC and DRTC
                    IAudiologyInstrument digitalRotaryAid;
                    IAudiologyInstrument otherAid;

                    // Deciding which aid is whith DRUC and which has not:
                    if (aidOne.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryUserControl))
                    {
                        digitalRotaryAid = aidOne;
                        otherAid = aidTwo;
                    }
                    else
                    {
                        digitalRotaryAid = aidTwo;
                        otherAid = aidOne;
                    }

                    // Both fittings were already confirmed as IFittingMdaV6 at the top, so this
                    // cast matches the earlier checks.
                    if (!((IFittingMdaV6)otherAid.FittingMDA).FunctionsLikeDigitalRotaryTinnitus)
                    {
                        UserControlSynchronizer.SynchronizeTinnitusIfOnlyOneSideHasDigitalRotary(digitalRotaryAid, otherAid);
                    }
                }
                else if (aidOneFitting.FunctionsLikeDigitalRotaryTinnitus || aidTwoFitting.FunctionsLikeDigitalRotaryTinnitus)
                {
                    // none of the aids is DRUC, so...

                    // one of instruments has DRTC, so no longer RIC supporting DRTC...
                    var instrumentWithDigitalRotaryVC = aidOneFitting.FunctionsLikeDigitalRotaryTinnitus ? aidOne : aidTwo;
                    // aidOne is chosen when its fitting carries the tinnitus flag, otherwise
                    // aidTwo.
                    UserControlSynchronizer.DiscontinueDigitalRotaryTinnitusLikeBehavior(instrumentWithDigitalRotaryVC);
                }
            }
        }

        /// <summary>
        /// Moves both instruments to the most conservative shared volume settings. Returns false
        /// without changes when ShouldKeepReserveGainInSync rejects the pair, true after all writes
        /// and after clearing both out-of-sync flags.
        /// </summary>
        public static bool SynchronizeReserveGain(IAudiologyInstrument aidOne, IAudiologyInstrument aidTwo)
        {
            if (!ShouldKeepReserveGainInSync(aidOne, aidTwo))
            {
                return false;
            }

            IAdjustment ai1_RG = aidOne.Adjustments["ReserveGain"];
            IAdjustment ai2_RG = aidTwo.Adjustments["ReserveGain"];

            IAdjustment ai1_SS = aidOne.Adjustments["VolumeControlStepSize"];
            IAdjustment ai2_SS = aidTwo.Adjustments["VolumeControlStepSize"];

            IAdjustment ai1_AL = aidOne.Adjustments["VolumeControlAttenuationLimit"];
            IAdjustment ai2_AL = aidTwo.Adjustments["VolumeControlAttenuationLimit"];

            // find most conservative solution
            int requiredStepSizePosition = ai1_SS.Position < ai2_SS.Position ? ai1_SS.Position : ai2_SS.Position;
            // The reserve gain bound comes from InstrumentReserveGain, not from the ReserveGain
            // adjustment's current value.
            double ai1AGCThreshold = aidOne.InstrumentReserveGain;
            double ai2AGCThreshold = aidTwo.InstrumentReserveGain;
            double requiredReserveGain = ai1AGCThreshold < ai2AGCThreshold ? ai1AGCThreshold : ai2AGCThreshold;
            // Stays 0 when either attenuation limit adjustment is missing; it is only used when
            // both exist.
            double requiredAttenuationValue = 0;

            if (ai1_AL != null && ai2_AL != null)
            {
                double attenuationLimit1Value = ai1_AL.Value;
                double attenuationLimit2Value = ai2_AL.Value;
                requiredAttenuationValue = attenuationLimit1Value > attenuationLimit2Value ? attenuationLimit1Value : attenuationLimit2Value;
            }

            //// change step size if necessary
            if (ai1_SS.Position != requiredStepSizePosition)
            {
                ai1_SS.Position = requiredStepSizePosition;
            }

            if (ai2_SS.Position != requiredStepSizePosition)
            {
                ai2_SS.Position = requiredStepSizePosition;
            }

            // change both RGs if necessary
            int requiredReserveGainPosition = aidOne.Adjustments["ReserveGain"].Taper.FindNearestPositionForValue(requiredReserveGain);
            // aidOne's taper is used for both instruments, so the same position number is written
            // to each side.
            if (aidOne.Adjustments["ReserveGain"].Taper[requiredReserveGainPosition] > requiredReserveGain)
            {
                --requiredReserveGainPosition;
            }

            if (ai1_RG.Position != requiredReserveGainPosition)
            {
                ai1_RG.Position = requiredReserveGainPosition;
            }

            if (ai2_RG.Position != requiredReserveGainPosition)
            {
                ai2_RG.Position = requiredReserveGainPosition;
            }

            if (ai1_AL != null && ai2_AL != null)
            {
                // change both connexted attenuation limits if necessary
                int attenuationLimitPosition = ai1_AL.Taper.FindNearestPositionForValue(requiredAttenuationValue);
                if (ai1_AL.Taper[attenuationLimitPosition] > requiredAttenuationValue)
                {
                    --attenuationLimitPosition;
                }

                if (ai1_AL.Position != attenuationLimitPosition)
                {
                    ai1_AL.Position = attenuationLimitPosition;
                }

                if (ai2_AL.Position != attenuationLimitPosition)
                {
                    ai2_AL.Position = attenuationLimitPosition;
                }
            }

            // set to false to resume normal update events during slew rate changes.
            aidOne.VolumeControlManager.IsOutOfSyncForE2E = false;
            // Both flags are cleared only on this success path; when the gate at the top returns
            // false they keep their values.
            aidTwo.VolumeControlManager.IsOutOfSyncForE2E = false;

            return true;
        }

        /// <summary>
        /// Resolves the reserveGain conflict
        /// </summary>
        /// <param name="master">The possible master instrument</param>
        /// <param name="slave">The slave instrument</param>
        public static void ResolveReserveGain(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            ResolveReserveGain(master, slave, false);
        }

        /// <summary>
        /// Same as ResolveReserveGain, but the slave writes happen inside adjustment change
        /// transactions opened on both instruments.
        /// </summary>
        public static void ResolveReserveGainForceSuppressPositionChangedEvent(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            ResolveReserveGain(master, slave, true);
        }

        /// <summary>
        /// Resolves the reserveGain conflict
        /// </summary>
        /// <param name="master">The possible master instrument</param>
        /// <param name="slave">The slave instrument</param>
        /// <param name="forceSuppressPositionChangedEvent">Force event changed event suppresion</param>
        private static void ResolveReserveGain(IAudiologyInstrument master, IAudiologyInstrument slave, bool forceSuppressPositionChangedEvent)
        {
            // Copies step size, reserve gain and attenuation limit from master to slave in that
            // order. After each write the slave is read back; if it did not take the master's
            // value, both instruments are reset to the slave's values captured before the first
            // write.
            if (!ShouldKeepReserveGainInSync(master, slave))
            {
                return;
            }

            AdjustmentChangeTransaction ifForceSuppressPositionChangedEventMaster = null;
            AdjustmentChangeTransaction ifForceSuppressPositionChangedEventSlave = null;

            IAdjustment vcstepsize_master_adj = master.Adjustments["VolumeControlStepSize"];
            IAdjustment vcstepsize_slave_adj = slave.Adjustments["VolumeControlStepSize"];

            IAdjustment rg_master_adj = master.Adjustments["ReserveGain"];
            IAdjustment rg_slave_adj = slave.Adjustments["ReserveGain"];

            IAdjustment vcal_master_adj = master.Adjustments["VolumeControlAttenuationLimit"];
            IAdjustment vcal_slave_adj = slave.Adjustments["VolumeControlAttenuationLimit"];

            try
            {
                if (forceSuppressPositionChangedEvent)
                {
                    // Transactions are opened on both instruments before any write and disposed in
                    // the finally block, so they are closed even when a setter throws.
                    ifForceSuppressPositionChangedEventMaster = master.BeginAdjustmentChangeTransaction();
                    ifForceSuppressPositionChangedEventSlave = slave.BeginAdjustmentChangeTransaction();
                }

                // Store the original values being pulled over from the aid for restoration later if needed
                int origSlaveStepSizePos = vcstepsize_slave_adj.Position;
                int origSlaveReserveGainPos = rg_slave_adj.Position;
                // 0 is carried when the slave lacks an attenuation limit;
                // RestoreMasterFromOriginalSlave writes it only when both instruments have the
                // adjustment, which is not the case then.
                int origSlaveAttenuationPos = 0;

                if (vcal_slave_adj != null)
                {
                    origSlaveAttenuationPos = vcal_slave_adj.Position;
                }

                if (vcstepsize_slave_adj.Position != vcstepsize_master_adj.Position)
                {
                    vcstepsize_slave_adj.Position = vcstepsize_master_adj.Position;

                    // Because slave changes sometimes get rejected because of other options, we need to make sure the original value is restored if the change is rejected.
                    if (vcstepsize_slave_adj.Position != vcstepsize_master_adj.Position)
                    {
                        // The later steps still run after a rollback; they compare the restored
                        // values, which then match on both sides unless a restore write was itself
                        // rejected.
                        RestoreMasterFromOriginalSlave(master, slave, origSlaveStepSizePos, origSlaveReserveGainPos, origSlaveAttenuationPos);
                    }
                }

                if (rg_slave_adj.Position != rg_master_adj.Position)
                {
                    rg_slave_adj.Position = rg_master_adj.Position;

                    // Because slave changes sometimes get rejected because of other options, we need to make sure the original value is restored if the change is rejected.
                    if (rg_slave_adj.Position != rg_master_adj.Position)
                    {
                        RestoreMasterFromOriginalSlave(master, slave, origSlaveStepSizePos, origSlaveReserveGainPos, origSlaveAttenuationPos);
                    }
                }

                // The attenuation limit is copied only when both instruments have the adjustment.
                if (vcal_master_adj != null && vcal_slave_adj != null && vcal_slave_adj.Position != vcal_master_adj.Position)
                {
                    vcal_slave_adj.Position = vcal_master_adj.Position;

                    // Because slave changes sometimes get rejected because of other options, we need to make sure the original value is restored if the change is rejected.
                    if (vcal_slave_adj.Position != vcal_master_adj.Position)
                    {
                        RestoreMasterFromOriginalSlave(master, slave, origSlaveStepSizePos, origSlaveReserveGainPos, origSlaveAttenuationPos);
                    }
                }
            }
            finally
            {
                if (forceSuppressPositionChangedEvent)
                {
                    ifForceSuppressPositionChangedEventMaster?.Dispose();
                    ifForceSuppressPositionChangedEventSlave?.Dispose();
                }
            }
        }

        /// <summary>
        /// True only when both instruments support the hotswap feature and at least one side has
        /// E2E volume control, remote control volume control, CPED or the lightning adapter
        /// enabled.
        /// </summary>
        public static bool ShouldKeepReserveGainInSync(IAudiologyInstrument ai1, IAudiologyInstrument ai2)
        {
            return ai1.Definition.SupportsAudiologyFeature(AudiologyFeature.UnitronHotswap)
                   && ai2.Definition.SupportsAudiologyFeature(AudiologyFeature.UnitronHotswap)
                   && ((ai1.VolumeControlManager.IsE2EVolumeControlEnabled || ai1.VolumeControlManager.IsRemoteControlVolumeControlEnabled || ai1.VolumeControlManager.IsCPEDEnabled || ai1.VolumeControlManager.IsLightningAdapterEnabled)
                       || (ai2.VolumeControlManager.IsE2EVolumeControlEnabled || ai2.VolumeControlManager.IsRemoteControlVolumeControlEnabled || ai2.VolumeControlManager.IsCPEDEnabled || ai2.VolumeControlManager.IsLightningAdapterEnabled));
        }

        /// <summary>
        /// Restore the Master adjustments (Step-size, RG, Limit) back to the original Slave values so a disallowed change doesn't end up diverging E2E adjustments
        /// </summary>
        /// <remarks>
        /// This is the scenario which would cause the initial change on the slave to be rejected, but would leave the adjustment positions unchanged on the Slave
        /// eventually leading to a divergence when the adjacent E2E adjustment is changed in another event and E2E-Sync is triggered.
        /// </remarks>
        private static void RestoreMasterFromOriginalSlave(IAudiologyInstrument master, IAudiologyInstrument slave, int origSlaveStepSizePos, int origSlaveReserveGainPos, int origSlaveAttenuationPos)
        {
            // Writes the slave's captured step size, reserve gain and, when both have it,
            // attenuation limit back to both instruments, slave first. The master is changed too,
            // so after a rejected copy both sides hold the slave's original values instead of
            // differing.
            slave.Adjustments["VolumeControlStepSize"].Position = origSlaveStepSizePos;
            master.Adjustments["VolumeControlStepSize"].Position = origSlaveStepSizePos;

            slave.Adjustments["ReserveGain"].Position = origSlaveReserveGainPos;
            master.Adjustments["ReserveGain"].Position = origSlaveReserveGainPos;

            if (slave.Adjustments["VolumeControlAttenuationLimit"] != null && master.Adjustments["VolumeControlAttenuationLimit"] != null)
            {
                slave.Adjustments["VolumeControlAttenuationLimit"].Position = origSlaveAttenuationPos;
                master.Adjustments["VolumeControlAttenuationLimit"].Position = origSlaveAttenuationPos;
            }
        }

        /// <summary>
        /// Resolves ear to ear issues when monural fitting and aid is offed fitting
        /// </summary>
        /// <param name="instrument">The ear aid that is being offed</param>
        public static void ResolveE2EIssuesForMonauralFitting(IAudiologyInstrument instrument)
        {
            // Null input is ignored. With a valid E2E pair address and the BNR feature, each
            // memory's BNR adjustment re-evaluates its enabled state; no position is changed here.
            if (instrument == null)
            {
                return;
            }

            // If the E2E address is valid, refresh the enabled state of the BNR adjustment of each memory.
            bool isValidAddress = instrument.IsE2EPairAddressValid();
            if (isValidAddress && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeBNRV1_4))
            {
                foreach (IMemory memory in instrument.GetAllMemories())
                {
                    (memory?.Adjustments["BinauralNoiseReductionEnabled"] as IBinauralNoiseReductionAdjustment)?.RefreshEnabledState();
                }
            }
        }

        /// <summary>
        /// Checks that the e2e adjustments are in the correct state while in a mono fitting.
        /// </summary>
        public static void UpdateE2EAdjustmentsInMonauralFitting(IAudiologyInstrument instrument)
        {
            // Brings one instrument's E2E-related state in line with whether its E2E pair address
            // is valid. Without a valid address, linked gestures, GMRActiveE2E, side links and BNR
            // are turned off; with one, side links are switched on wherever the matching E2E
            // control is enabled. The self-check adjustment and composite volume functions are
            // handled last.
            if (instrument == null)
            {
                return;
            }

            bool isValidAddress = instrument.IsE2EPairAddressValid();

            ////NOTE: The gestures that use e2e adjustments will need to either be turned off in mono or enabled in NAPA+ but not linked
            foreach (IGestureAdjustment ucfGesture in instrument.UserControlManager.GestureAdjustments.Where(a => a.E2EAdjustment != null))
            {
                // A gesture's E2E link is set OFF and its enabled state refreshed when there is no
                // valid address or the gesture's function is disabled; linked gestures on a valid
                // address keep their state.
                if (!isValidAddress || ucfGesture.PositionAsUserControlFunction.IsDisabled())
                {
                    ucfGesture.E2EAdjustment.Position = (int)E2ELinkedPosition.OFF;
                    ucfGesture.E2EAdjustment.UpdateEnabledState();
                }
            }

            IInstrumentAdjustment gmrActivePositionAdjustment = instrument.Adjustments["GMRActiveE2E"];
            // Only without a valid address is GMRActiveE2E forced Off and disabled; a valid
            // address does not re-enable it here.
            if (gmrActivePositionAdjustment != null && !isValidAddress)
            {
                gmrActivePositionAdjustment.Position = (int)ActivePosition.Off;
                ((ISetEnablePropertyExternally)gmrActivePositionAdjustment).Enable(false);
            }

            // A linked volume control is unlinked, with an indicator refresh, only when E2E volume
            // is disabled and there is no valid address; when not linked, instruments without the
            // user control feature just refresh their any-volume-control state.
            if (instrument.UserControlManager.SidesLinkedForE2EVolumeControl)
            {
                if (!instrument.UserControlManager.IsE2EVolumeControlEnabled && !isValidAddress)
                {
                    UpdateSidesLinkedForVolume(instrument, false, true);
                }
            }
            else
            {
                if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeUserControlV1_0))
                {
                    instrument.VolumeControlManager.RefreshIsAnyVolumeControlEnabled();
                }
            }

            // Memory, tinnitus, mute and accessory stream use the same unlink rule: linked, E2E
            // control not enabled, and no valid address.
            if (instrument.UserControlManager.SidesLinkedForE2EMemoryControl && !instrument.UserControlManager.IsE2EMemoryEnabled && !isValidAddress)
            {
                UpdateSidesLinkedForMemory(instrument, false, true);
            }

            if (instrument.UserControlManager.SidesLinkedForE2ETinnitusControl && !instrument.UserControlManager.IsE2ETinnitusControlEnabled && !isValidAddress)
            {
                UpdateSidesLinkedForTinnitus(instrument, false, true);
            }

            if (instrument.UserControlManager.SidesLinkedForE2EMuteControl && !instrument.UserControlManager.IsE2EMuteEnabled && !isValidAddress)
            {
                UpdateSidesLinkedForMute(instrument, false, true);
            }

            if (instrument.UserControlManager.SidesLinkedForE2EAccessoryStream && !instrument.UserControlManager.IsE2EAccessoryStreamEnabled && !isValidAddress)
            {
                UpdateSidesLinkedForAccessoryStream(instrument, false);
            }

            // With a valid address each link is set directly for every enabled E2E control,
            // without the indicator refresh that the side-link helpers perform.
            if (isValidAddress)
            {
                if (instrument.UserControlManager.IsE2EVolumeControlEnabled && !instrument.UserControlManager.SidesLinkedForE2EVolumeControl)
                {
                    instrument.UserControlManager.SidesLinkedForE2EVolumeControl = true;
                }

                if (instrument.UserControlManager.IsE2ETinnitusControlEnabled && !instrument.UserControlManager.SidesLinkedForE2ETinnitusControl)
                {
                    instrument.UserControlManager.SidesLinkedForE2ETinnitusControl = true;
                }

                if (instrument.UserControlManager.IsE2EMemoryEnabled && !instrument.UserControlManager.SidesLinkedForE2EMemoryControl)
                {
                    instrument.UserControlManager.SidesLinkedForE2EMemoryControl = true;
                }

                if (instrument.UserControlManager.IsE2EMuteEnabled && !instrument.UserControlManager.SidesLinkedForE2EMuteControl)
                {
                    instrument.UserControlManager.SidesLinkedForE2EMuteControl = true;
                }

                if (instrument.UserControlManager.IsE2EAccessoryStreamEnabled && !instrument.UserControlManager.SidesLinkedForE2EAccessoryStream)
                {
                    instrument.UserControlManager.SidesLinkedForE2EAccessoryStream = true;
                }
            }

            foreach (IMemory memory in instrument.GetAllMemories())
            {
                // For every memory that has a BNR adjustment, a missing valid address turns BNR
                // off on all memories of the instrument before that memory's BNR refreshes its
                // enabled state.
                if (memory?.Adjustments["BinauralNoiseReductionEnabled"] is IBinauralNoiseReductionAdjustment bnrAdjustment)
                {
                    if (!isValidAddress)
                    {
                        TurnOffAndDisableBNRAdjustments(instrument);
                    }

                    bnrAdjustment.RefreshEnabledState();
                }
            }

            // Disable e2e child adjustments if the address is 0
            string[] earToEarAdjustmentNames = new string[] { "E2ESelfCheckInitializationEnabled" };
            // Only the self-check adjustment is handled. When its child position is 0 or less, or
            // it is not an IEarToEar, its position is set to 0, and an IEarToEar is also disabled.
            foreach (string earToEarAdjName in earToEarAdjustmentNames)
            {
                if (instrument.Adjustments[earToEarAdjName] != null)
                {
                    int childResult = 0;
                    IEarToEar e2eInstrumentAdjustment = instrument.Adjustments[earToEarAdjName] as IEarToEar;
                    if (e2eInstrumentAdjustment != null)
                    {
                        childResult = e2eInstrumentAdjustment.ChildAdjustmentPosition();
                    }

                    IAdjustment earToEarAdjustment = instrument.Adjustments[earToEarAdjName];

                    if (childResult <= 0)
                    {
                        if (e2eInstrumentAdjustment != null)
                        {
                            // Stop child instruments from changing their position
                            e2eInstrumentAdjustment.SupressChildAdjustmentChanges = true;
                        }

                        // Child suppression stays on while position 0 is written and is lifted in
                        // finally, so it is cleared even if the write or Disable throws.
                        try
                        {
                            earToEarAdjustment.Position = 0;

                            if (e2eInstrumentAdjustment != null)
                            {
                                // Disable this ear to ear adjustment since it has no children that are ON and the adjustment is OFF.
                                e2eInstrumentAdjustment.Disable();
                            }
                        }
                        finally
                        {
                            if (e2eInstrumentAdjustment != null)
                            {
                                e2eInstrumentAdjustment.SupressChildAdjustmentChanges = false;
                            }
                        }
                    }
                }
            }

            // Composite volume control functions on both gestures are disabled for a monaural
            // fitting.
            UpdateVolumeControlCompositeUserControlFunctions(instrument, false);
        }

        /// <summary>
        /// Enables or disables all of the Volume Control User Control Functions that have a composite control
        /// </summary>
        /// <param name="instrument">The master instrument</param>
        /// <param name="enable">True to set enable to true (if they are supported) or false otherwise</param>
        public static void UpdateVolumeControlCompositeUserControlFunctions(IAudiologyInstrument instrument, bool enable)
        {
            // The requested enable is ANDed with this instrument's support for any of three
            // features, so passing true on an unsupported instrument still disables the composite
            // functions. Missing gesture adjustments are skipped.
            enable = enable 
                && (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeSixChannelRemoteControl) 
                    || instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedE2E)
                    || instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ConnexusPremUCF));

            var gestuareNames = new List<string>() { "GestureShortPress", "GestureExtendedPress" };

            IEnumerable<IGestureAdjustment> gestureAdjustments = gestuareNames
                .Select(gestureName => instrument.Adjustments[gestureName] as IGestureAdjustment)
                .Where(gesture => gesture != null);

            foreach (IGestureAdjustment gestureAdj in gestureAdjustments)
            {
                gestureAdj.SetEnabledStateOfEarToEarCompositeUserControlFunctions(enable);
            }
        }

        /// <summary>
        /// Checks that the e2e adjustments are in the correct state while in a binaural fitting and that it does not lead
        /// to conflicts for the pairing. This will handle the pairing situation in which one instrument has an array of e2e
        /// enabled features and the other does not.
        /// </summary>
        public static void UpdateE2EAdjustmentsDuringPairing(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2)
        {
            // Both instruments must support e2e.
            if (!(instrument1.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeSixChannelRemoteControl)
                    && instrument2.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeSixChannelRemoteControl))
                && !(instrument1.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedE2E)
                    && instrument2.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedE2E))
                && !(instrument1.Definition.SupportsAudiologyFeature(AudiologyFeature.ConnexusPremUCF)
                    && instrument2.Definition.SupportsAudiologyFeature(AudiologyFeature.ConnexusPremUCF)))
            {
                return;
            }

            // Pairing-time alignment for instruments sharing one of three E2E feature pairs: E2E
            // arrays go On if either side uses them, legacy gesture links are synced, the
            // self-check adjustment is settled, side links and indicators are resolved, and then
            // the rotary, reserve gain, user control direction, adaptive directionality,
            // directionality and receive-stream steps run in that order.
            IUserControlManager userControlManager1 = instrument1.UserControlManager;
            IUserControlManager userControlManager2 = instrument2.UserControlManager;

            string[] earToEarAdjustmentNames = new string[]
            {
                "E2EDynamicDirectionalityEnabled",
                "E2EMachineNoiseEnabled",
                "E2EWindNoiseManagementEnabled",
                "E2EMusicAdaptationEnabled"
            };

            foreach (string earToEarAdjName in earToEarAdjustmentNames)
            {
                if (IsInstrumentAdjustmentValid(instrument1, instrument2, earToEarAdjName))
                {
                    IAdjustment e2eAdj1 = instrument1.Adjustments[earToEarAdjName];
                    IAdjustment e2eAdj2 = instrument2.Adjustments[earToEarAdjName];

                    // Any position above Off on either side turns both On. Example: Off and On end
                    // as On and On; Off and Off stay untouched.
                    if (e2eAdj1.Position > (int)EnabledLinkedModePosition.Off || e2eAdj2.Position > (int)EnabledLinkedModePosition.Off)
                    {
                        e2eAdj1.Position = (int)EnabledLinkedModePosition.On;
                        e2eAdj2.Position = (int)EnabledLinkedModePosition.On;
                    }
                }
            }

            // In the case that instrument1 does not have user control manager composite controls, fall back on the old manual configurations.
            if (!instrument1.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeUserControlV1_0))
            {
                // Memory changes begin.
                IGestureAdjustment memoryGesture = userControlManager1.GestureAdjustments.SingleOrDefault(gesture => gesture.PositionAsUserControlFunction.IsMemoryChange());
                // SingleOrDefault throws when an instrument has more than one gesture of the same
                // function kind; a missing gesture gives null, which
                // SyncLegacyE2EGestureAdjustments ignores.
                IGestureAdjustment memoryGesture2 = userControlManager2.GestureAdjustments.SingleOrDefault(gesture => gesture.PositionAsUserControlFunction.IsMemoryChange());
                SyncLegacyE2EGestureAdjustments(memoryGesture, memoryGesture2);

                // Volume control changes begin.
                memoryGesture = userControlManager1.GestureAdjustments.SingleOrDefault(gesture => gesture.PositionAsUserControlFunction.IsVolumeControl());
                // The variables are reused for each function kind, and each pair is synced
                // independently of the others.
                memoryGesture2 = userControlManager2.GestureAdjustments.SingleOrDefault(gesture => gesture.PositionAsUserControlFunction.IsVolumeControl());
                SyncLegacyE2EGestureAdjustments(memoryGesture, memoryGesture2);

                // Tinnitus changes begin.
                memoryGesture = userControlManager1.GestureAdjustments.SingleOrDefault(gesture => gesture.PositionAsUserControlFunction.IsTinnitusLevelControl());
                memoryGesture2 = userControlManager2.GestureAdjustments.SingleOrDefault(gesture => gesture.PositionAsUserControlFunction.IsTinnitusLevelControl());
                SyncLegacyE2EGestureAdjustments(memoryGesture, memoryGesture2);

                // Mute changes begin.
                memoryGesture = userControlManager1.GestureAdjustments.SingleOrDefault(gesture => gesture.PositionAsUserControlFunction.IsMuteToggle());
                memoryGesture2 = userControlManager2.GestureAdjustments.SingleOrDefault(gesture => gesture.PositionAsUserControlFunction.IsMuteToggle());
                SyncLegacyE2EGestureAdjustments(memoryGesture, memoryGesture2);
            }

            string e2eSelfCheckInitializationEnabledAdj = "E2ESelfCheckInitializationEnabled";
            if (IsInstrumentAdjustmentValid(instrument1, instrument2, e2eSelfCheckInitializationEnabledAdj))
            {
                int instrument1ChildResult = 0;
                int instrument2ChildResult = 0;
                IEarToEar instrument1Adjustment = instrument1.Adjustments[e2eSelfCheckInitializationEnabledAdj] as IEarToEar;
                if (instrument1Adjustment != null)
                {
                    instrument1ChildResult = instrument1Adjustment.ChildAdjustmentPosition();
                }

                IEarToEar instrument2Adjustment = instrument2.Adjustments[e2eSelfCheckInitializationEnabledAdj] as IEarToEar;
                if (instrument2Adjustment != null)
                {
                    instrument2ChildResult = instrument2Adjustment.ChildAdjustmentPosition();
                }

                IAdjustment e2eAdjustment1 = instrument1.Adjustments[e2eSelfCheckInitializationEnabledAdj];
                IAdjustment e2eAdjustment2 = instrument2.Adjustments[e2eSelfCheckInitializationEnabledAdj];

                // The self-check adjustment may stay on only when both instruments report a
                // positive child position; then either side above Off turns both On. Otherwise
                // both go Off and each side that is an IEarToEar is disabled.
                if (instrument1ChildResult > 0 && instrument2ChildResult > 0)
                {
                    if (e2eAdjustment1.Position > (int)EnabledLinkedModePosition.Off || e2eAdjustment2.Position > (int)EnabledLinkedModePosition.Off)
                    {
                        e2eAdjustment1.Position = (int)EnabledLinkedModePosition.On;
                        e2eAdjustment2.Position = (int)EnabledLinkedModePosition.On;
                    }
                }
                else
                {
                    // Otherwise, if one address is 0 (and this adjustment is not)
                    e2eAdjustment1.Position = (int)EnabledLinkedModePosition.Off;
                    e2eAdjustment2.Position = (int)EnabledLinkedModePosition.Off;

                    if (instrument1Adjustment != null)
                    {
                        instrument1Adjustment.Disable();
                    }

                    if (instrument2Adjustment != null)
                    {
                        instrument2Adjustment.Disable();
                    }
                }
            }

            bool setEnabledPositionAlso = false;

            //// Resolve the indicators when they are different
            setEnabledPositionAlso = ShouldIndicatorPositionBeSet(userControlManager1.IsVolumeControlEnabled, userControlManager1.SidesLinkedForE2EVolumeControl, userControlManager2.IsVolumeControlEnabled, userControlManager2.SidesLinkedForE2EVolumeControl);
            ResolveVCRangeControlsAndIndicators(instrument1, instrument2, setEnabledPositionAlso);

            setEnabledPositionAlso = ShouldIndicatorPositionBeSet(userControlManager1.IsTinnitusLevelControlEnabled, userControlManager1.SidesLinkedForE2ETinnitusControl, userControlManager2.IsTinnitusLevelControlEnabled, userControlManager2.SidesLinkedForE2ETinnitusControl);
            ResolveTinnitusRangeControlsAndIndicators(instrument1, instrument2, true, setEnabledPositionAlso);

            setEnabledPositionAlso = ShouldIndicatorPositionBeSet(userControlManager1.IsE2EMemoryEnabled, userControlManager1.SidesLinkedForE2EMemoryControl, userControlManager2.IsE2EMemoryEnabled, userControlManager2.SidesLinkedForE2EMemoryControl);
            ResolveMemoryIndicators(instrument1, instrument2, setEnabledPositionAlso);

            setEnabledPositionAlso = ShouldIndicatorPositionBeSet(userControlManager1.IsE2EMuteEnabled, userControlManager1.SidesLinkedForE2EMuteControl, userControlManager2.IsE2EMuteEnabled, userControlManager2.SidesLinkedForE2EMuteControl);
            ResolveMuteIndicators(instrument1, instrument2, setEnabledPositionAlso);

            //// Ensure no conflict behaviors with DRVC
            HandleDRVCPlusNonDRVCFittings(instrument1, instrument2);
            // Both rotary handlers run with fromSessionConnect false here.
            HandleDigitalRotaryPlusNonDigitalRotaryTinnitusFittings(instrument1, instrument2);

            // The conservative synchronize variant is used here regardless of the out-of-sync
            // flags, and its result is ignored.
            SynchronizeReserveGain(instrument1, instrument2);

            // resolveDifferences false: no master direction is copied; mismatched binaural
            // composite directions are only normalized to their sprinkler-decrease form.
            HandleUserControlDirection(instrument1, instrument2, false, null);

            SynchronizeAutomaticAdaptivedirectionalityAvailable(instrument1, instrument2);

            ResolveE2EDirectionalityDifferences(instrument1, instrument2);

            // Runs last, after the user control and directionality updates of this method.
            ResolveReceiveStreamConflicts(instrument1, instrument2);
        }

        /// <summary>
        /// Needs both instruments with hearing compatibility. If either supports the BNR feature,
        /// the per-session BNR modified flag, each memory pair's BNR and the E2E dynamic
        /// directionality enabled state are synchronized; then every memory's MNR on both sides
        /// refreshes its enabled state.
        /// </summary>
        private static void SynchronizeBNRandMNR(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2)
        {
            if (instrument1.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeHearingCompatibility)
                && instrument2.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeHearingCompatibility))
            {
                if (instrument1.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeBNRV1_4)
                    || instrument2.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeBNRV1_4))
                {
                    IFittingMdaV6 instrument1Mda = instrument1.FittingMDA as IFittingMdaV6;
                    IFittingMdaV6 instrument2Mda = instrument2.FittingMDA as IFittingMdaV6;

                    // A mismatch resolves toward true, so once either fitting records a BNR
                    // modification both do.
                    if (instrument1Mda.HasBinauralNoiseReductionBeenModifiedInAFittingSession != instrument2Mda.HasBinauralNoiseReductionBeenModifiedInAFittingSession)
                    {
                        instrument1Mda.HasBinauralNoiseReductionBeenModifiedInAFittingSession = true;
                        instrument2Mda.HasBinauralNoiseReductionBeenModifiedInAFittingSession = true;
                    }

                    foreach (IMemory baseMemoryFromInstrument1 in instrument1.GetAllMemories())
                    {
                        IMemory baseMemoryFromInstrument2 = instrument2.GetMemory(baseMemoryFromInstrument1.MemoryIndex);
                        SynchronizeBNR(baseMemoryFromInstrument1, baseMemoryFromInstrument2, instrument1Mda, instrument2Mda);
                    }

                    IRefreshEnabledState e2eDynDirEnRefresh_1 = instrument1.Adjustments["E2EDynamicDirectionalityEnabled"] as IRefreshEnabledState;
                    IRefreshEnabledState e2eDynDirEnRefresh_2 = instrument2.Adjustments["E2EDynamicDirectionalityEnabled"] as IRefreshEnabledState;

                    if (e2eDynDirEnRefresh_1 != null)
                    {
                        e2eDynDirEnRefresh_1.RefreshEnabledState();
                    }

                    if (e2eDynDirEnRefresh_2 != null)
                    {
                        e2eDynDirEnRefresh_2.RefreshEnabledState();
                    }
                }

                // Loops up to instrument1's memory count and fetches both memories by the same
                // index; a missing memory or adjustment on either side just skips that refresh.
                for (int memoryIndex = 0; memoryIndex < instrument1.Memories.Count; ++memoryIndex)
                {
                    IRefreshEnabledState mnrRefresh = instrument1.GetMemory(memoryIndex)?.Adjustments["MonauralNoiseReduction"] as IRefreshEnabledState;
                    IRefreshEnabledState mnrRefresh2 = instrument2.GetMemory(memoryIndex)?.Adjustments["MonauralNoiseReduction"] as IRefreshEnabledState;

                    if (mnrRefresh != null)
                    {
                        mnrRefresh.RefreshEnabledState();
                    }

                    if (mnrRefresh2 != null)
                    {
                        mnrRefresh2.RefreshEnabledState();
                    }
                }

                for (int memoryIndex = 0; memoryIndex < instrument1.Memories.Count; ++memoryIndex)
                {
                    IRefreshEnabledState mnrRefresh = instrument1.GetMemory(memoryIndex)?.Adjustments["MonauralNoiseReduction"] as IRefreshEnabledState;
                    IRefreshEnabledState mnrRefresh2 = instrument2.GetMemory(memoryIndex)?.Adjustments["MonauralNoiseReduction"] as IRefreshEnabledState;

                    if (mnrRefresh != null)
                    {
                        mnrRefresh.RefreshEnabledState();
                    }

                    if (mnrRefresh2 != null)
                    {
                        mnrRefresh2.RefreshEnabledState();
                    }
                }
            }
        }

        /// <summary>
        /// Per memory pair: BNR is forced off on both when either BNR adjustment is missing, the
        /// product tiers differ, or either environment is not allowed for BNR. Otherwise frequency
        /// translation on either side turns BNR off; else, when BNR is on either side, MNR is
        /// aligned and BNR is set to a best-fit or On position on both.
        /// </summary>
        private static void SynchronizeBNR(IMemory memoryFromInstrument1, IMemory memoryFromInstrument2,
            IFittingMdaV6 fittingMda1, IFittingMdaV6 fittingMda2)
        {
            IMemoryAdjustment ftEnAdj_1 = memoryFromInstrument1?.Adjustments["FrequencyTranslationEnabled"];
            IMemoryAdjustment ftEnAdj_2 = memoryFromInstrument2?.Adjustments["FrequencyTranslationEnabled"];
            IBinauralNoiseReductionAdjustment e2eBnrEnAdj_1 = memoryFromInstrument1?.Adjustments["BinauralNoiseReductionEnabled"] as IBinauralNoiseReductionAdjustment;
            IBinauralNoiseReductionAdjustment e2eBnrEnAdj_2 = memoryFromInstrument2?.Adjustments["BinauralNoiseReductionEnabled"] as IBinauralNoiseReductionAdjustment;

            bool tierMismatch = memoryFromInstrument1.ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.Tier() !=
                                memoryFromInstrument2.ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.Tier();

            if (e2eBnrEnAdj_1 == null || e2eBnrEnAdj_2 == null
                || tierMismatch
                || e2eBnrEnAdj_1 == null || !e2eBnrEnAdj_1.IsAnAllowedMemoryEnvironment(memoryFromInstrument1.MemoryEnvironment)
                || e2eBnrEnAdj_2 == null || !e2eBnrEnAdj_2.IsAnAllowedMemoryEnvironment(memoryFromInstrument2.MemoryEnvironment))
            {
                TurnBNROffAndDisable(e2eBnrEnAdj_1);
                TurnBNROffAndDisable(e2eBnrEnAdj_2);

                return;
            }
            else
            {
                e2eBnrEnAdj_1.RefreshEnabledState();
                e2eBnrEnAdj_2.RefreshEnabledState();
            }

            // Frequency translation takes priority: a positive FrequencyTranslationEnabled
            // position on either side sets BNR Off on both, leaving MNR alone.
            if ((ftEnAdj_1 != null && ftEnAdj_1.Position > 0) || (ftEnAdj_2 != null && ftEnAdj_2.Position > 0))
            {
                SetAdjustmentPositionIfDifferent(e2eBnrEnAdj_1, (int)BinauralNoiseReductionPosition.Off);
                SetAdjustmentPositionIfDifferent(e2eBnrEnAdj_2, (int)BinauralNoiseReductionPosition.Off);
            }
            else if (e2eBnrEnAdj_1.Position > 0 || e2eBnrEnAdj_2.Position > 0)
            {
                var mnrAdj_1 = (IMonauralNoiseReductionAdjustment)memoryFromInstrument1.Adjustments["MonauralNoiseReduction"];
                var mnrAdj_2 = (IMonauralNoiseReductionAdjustment)memoryFromInstrument2.Adjustments["MonauralNoiseReduction"];

                // MNR becomes the smaller non-zero position of the two. Example: 0 and 3 give 3, 2
                // and 3 give 2, and 0 and 0 give 1.
                int requiredMnrPosition = MinGreaterThanZero(mnrAdj_1.Position, mnrAdj_2.Position);
                SetAdjustmentPositionIfDifferent(mnrAdj_1, requiredMnrPosition);
                SetAdjustmentPositionIfDifferent(mnrAdj_2, requiredMnrPosition);
                // BNR enabled states are refreshed after the MNR change and before the BNR
                // position is chosen.
                e2eBnrEnAdj_1.RefreshEnabledState();
                e2eBnrEnAdj_2.RefreshEnabledState();

                // Ability to modify configuration displayed on "Hearing Aid Features" page of Device setup
                bool modifyBnrConfiguration = !(fittingMda1.HasBinauralNoiseReductionBeenModifiedInAFittingSession || fittingMda2.HasBinauralNoiseReductionBeenModifiedInAFittingSession);

                // While neither fitting has recorded a BNR modification, both sides take the
                // best-fit position for ThreeToFive and the instrument1 memory's environment; once
                // either has, both are set On and both flags are kept true.
                int requiredBnrPosition = modifyBnrConfiguration ? e2eBnrEnAdj_1.GetBestFitPosition(PediatricGroup.ThreeToFive, memoryFromInstrument1.MemoryEnvironment) : (int)BinauralNoiseReductionPosition.On;

                if (modifyBnrConfiguration == false)
                {
                    fittingMda1.HasBinauralNoiseReductionBeenModifiedInAFittingSession = true;
                    fittingMda2.HasBinauralNoiseReductionBeenModifiedInAFittingSession = true;
                }

                SetAdjustmentPositionIfDifferent(e2eBnrEnAdj_1, requiredBnrPosition);
                SetAdjustmentPositionIfDifferent(e2eBnrEnAdj_2, requiredBnrPosition);
            }
        }

        /// <summary>
        /// Turn BNR off and disable it if the bnr adjustment is not null
        /// </summary>
        /// <param name="bnrAdjustment">Binaural noise reduction adjustment</param>
        private static void TurnBNROffAndDisable(IBinauralNoiseReductionAdjustment bnrAdjustment)
        {
            // Uses SetPositionInternally rather than the Position setter, then refreshes the
            // enabled state; a null adjustment is ignored.
            bnrAdjustment?.SetPositionInternally((int)BinauralNoiseReductionPosition.Off);
            bnrAdjustment?.RefreshEnabledState();
        }

        /// <summary>
        /// Set the position for the adjustment if they are different
        /// </summary>
        /// <param name="adjustment">Adjustment</param>
        /// <param name="position">Position</param>
        private static void SetAdjustmentPositionIfDifferent(IAdjustment adjustment, int position)
        {
            // The setter is called only when the position differs; a null adjustment is ignored.
            if (adjustment == null)
            {
                return;
            }

            if (adjustment.Position != position)
            {
                adjustment.Position = position;
            }
        }

        /// <summary>
        /// Will synchronize old legacy (&lt;Moxi) conditional updates that tie parity updates in volume control, tinnitus source, mute and memory adjustments between instruments to the use of linked gestures.
        /// </summary>
        /// <param name="adj1"></param>
        /// <param name="adj2"></param>
        private static void SyncLegacyE2EGestureAdjustments(IGestureAdjustment adj1, IGestureAdjustment adj2)
        {
            // Both links become OFF only when both are at or below OFF; otherwise both become ON.
            // Example: OFF and ON end ON on both. Nothing happens unless both gestures and their
            // E2E adjustments exist.
            if (adj1?.E2EAdjustment != null && adj2?.E2EAdjustment != null)
            {
                int adjustmentPosition = adj1.E2EAdjustment.Position <= (int)E2ELinkedPosition.OFF && adj2.E2EAdjustment.Position <= (int)E2ELinkedPosition.OFF ? (int)E2ELinkedPosition.OFF : (int)E2ELinkedPosition.ON;
                adj2.E2EAdjustment.Position = adj1.E2EAdjustment.Position = adjustmentPosition;
            }
        }

        /// <summary>
        /// Determines if the case is one in which one E2E indicator panel is open and collapsed.
        /// </summary>
        /// <param name="ai1E2E"></param>
        /// <param name="ai1SidesLinked"></param>
        /// <param name="ai2E2E"></param>
        /// <param name="ai2SidesLinked"></param>
        /// <returns></returns>
        private static bool ShouldIndicatorPositionBeSet(bool ai1E2E, bool ai1SidesLinked, bool ai2E2E, bool ai2SidesLinked)
        {
            // Determine if the case is one in which one E2E Remote panel is open and collapsed
            if ((ai1E2E && ai1SidesLinked && !(ai2E2E && ai2SidesLinked)) || (!(ai1E2E && ai1SidesLinked) && (ai2E2E && ai2SidesLinked)))
            {
                // Exclusive-or of "E2E enabled and sides linked" for the two instruments: true
                // when exactly one side qualifies, false when both or neither do.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Synchronizes the AADAvailable states in the e2e case.
        /// </summary>
        /// <param name="instrument1">The first instrument.</param>
        /// <param name="instrument2">The second instrument.</param>
        private static void SynchronizeAutomaticAdaptivedirectionalityAvailable(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2)
        {
            // Only when both support adaptive directionality and both have AADAvailable: the
            // factory wraps the two adjustments, and instrument1's wrapper pushes its state to
            // instrument2's when a conflict is reported.
            if (instrument1.Definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionality) &&
                instrument2.Definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionality) &&
                instrument1.Adjustments["AADAvailable"] != null && instrument2.Adjustments["AADAvailable"] != null)
            {
                ISynchAdjustment adj1 = SynchAdjustmentFactory.CreateSynchAdjustment(instrument1.Adjustments["AADAvailable"]);
                ISynchAdjustment adj2 = SynchAdjustmentFactory.CreateSynchAdjustment(instrument2.Adjustments["AADAvailable"]);

                if (adj1.ConflictExists(adj2))
                {
                    adj1.SynchWithSlaveAdjustment(adj2);
                }
            }
        }

        /// <summary>
        /// A null instrument counts as invalid through the null-conditional access; the adjustment
        /// must exist on both sides.
        /// </summary>
        private static bool IsInstrumentAdjustmentValid(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument, string adjustmentName)
        {
            return (rightInstrument?.Adjustments[adjustmentName] != null) && (leftInstrument?.Adjustments[adjustmentName] != null);
        }

        private static bool IsMemoryAdjustmentValid(IMemory memory1, IMemory memory2, string adjustmentName)
        {
            // Same check on two memories; a null memory gives false.
            return (memory1?.Adjustments[adjustmentName] != null) && (memory2?.Adjustments[adjustmentName] != null);
        }

        /// <summary>
        /// Adds ear to ear child information to the configuration adjustment
        /// </summary>
        /// <param name="rightInstrument">The right instrument that one class for adjustment is from</param>
        /// <param name="leftInstrument">The left instrument that one class for adjustment is from</param>
        /// <param name="earToEarAdjConfig">The AdjustmentConfiguration that this information will be added to</param>
        /// <param name="childAdjustmentName">The name of the child adjustment to build off of</param>
        /// <param name="turnedOnPosition">The integer that corresponds to the on position for that adjustment</param>
        private static void AddEarToEarChildInfo(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument, E2EAdjustmentConfiguration earToEarAdjConfig, string childAdjustmentName, int turnedOnPosition)
        {
            // Records for each side whether the named child adjustment is at exactly
            // turnedOnPosition; a missing instrument or adjustment counts as off.
            bool rightChildEnabled = (rightInstrument != null) && IsAdjustmentTurnedOn(rightInstrument.Adjustments[childAdjustmentName], turnedOnPosition);
            bool leftChildEnabled = (leftInstrument != null) && IsAdjustmentTurnedOn(leftInstrument.Adjustments[childAdjustmentName], turnedOnPosition);

            earToEarAdjConfig.AddEarToEarChildAdjustment(new E2EAdjustmentConfiguration.EarToEarChildAdjustmentInfo(childAdjustmentName, rightChildEnabled, leftChildEnabled));
        }

        private static bool IsAdjustmentTurnedOn(IAdjustment adjustment, int turnedOnPosition)
        {
            // A null adjustment is off; otherwise only an exact position match counts.
            return (adjustment != null) && (adjustment.Position == turnedOnPosition);
        }

        /// <summary>
        /// Method to resolve include MemoryIndex 3 in Rotation.
        /// </summary>
        /// <param name="master">Master Instrument.</param>
        /// <param name="slave">Slave Instrument.</param>
        private static void ResolveIncludeMemory4InRotation(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            // The master's IncludeLastMemoryInRotation is copied to the slave through the
            // CROS-aware helper, which repeats the validity check.
            if (IsInstrumentAdjustmentValid(master, slave, "IncludeLastMemoryInRotation"))
            {
                UpdateInstrumentAdjustmentPosition(master, slave, "IncludeLastMemoryInRotation");
            }
        }

        /// <summary>
        /// Method to resolve Include Custom Memory In Rotation. This will make the back Custom Memory include or exclude in rotation on both RIC instruments.
        /// </summary>
        /// <param name="master">Master Instrument.</param>
        /// <param name="slave">Slave Instrument.</param>
        private static void ResolveIncludeCustomMemoryInRotation(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            // Enabled wins on either side: when exactly one side is Enabled the other is set
            // Enabled. Two non-Enabled positions, even different ones, are left as they are.
            if (IsInstrumentAdjustmentValid(master, slave, "IncludeCustomMemoryInRotation"))
            {
                IInstrumentAdjustment masterIncludeCustomInRotationAdj = master.Adjustments["IncludeCustomMemoryInRotation"];
                IInstrumentAdjustment slaveIncludeCustomInRotationAdj = slave.Adjustments["IncludeCustomMemoryInRotation"];

                if (masterIncludeCustomInRotationAdj.Position == (int)UserControlPosition.Enabled && slaveIncludeCustomInRotationAdj.Position != (int)UserControlPosition.Enabled)
                {
                    slaveIncludeCustomInRotationAdj.Position = (int)UserControlPosition.Enabled;
                }
                else if (slaveIncludeCustomInRotationAdj.Position == (int)UserControlPosition.Enabled && masterIncludeCustomInRotationAdj.Position != (int)UserControlPosition.Enabled)
                {
                    masterIncludeCustomInRotationAdj.Position = (int)UserControlPosition.Enabled;
                }
            }
        }

        /// <summary>
        /// This method checks the pushbutton label changes to resolve conflicts.
        /// </summary>
        /// <param name="master">The master instrument</param>
        /// <param name="slave">The slave instrument</param>
        private static void ResolvePushButton(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            // Only re-evaluates volume control enabled states through UserControlSynchronizer; no
            // push-button position is copied here.
            UserControlSynchronizer.ResolveVolumeControlEnabledStates(master, slave);
        }

        /// <summary>
        /// Reports gesture names whose functions conflict. Short or extended presses conflict when
        /// either side is a binaural composite direction and the functions differ, unless either is
        /// memory change, mute toggle or disabled. Instruments without the user control feature
        /// also compare sprinkler direction, and the extended press is added for a power-off
        /// mismatch.
        /// </summary>
        private static bool UserControlConflictExists(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2, out List<string> adjNames)
        {
            bool doesConflictExist = false;
            adjNames = new List<string>();

            string uspkgAdjNameExtendedPress = "GestureExtendedPress";
            string[] gestureAdjustments = new string[]
            {
                "GestureShortPress",
                uspkgAdjNameExtendedPress
            };

            foreach (string gestureAdjustmentName in gestureAdjustments)
            {
                IGestureAdjustment ai1Gesture = instrument1.Adjustments[gestureAdjustmentName] as IGestureAdjustment;
                IGestureAdjustment ai2Gesture = instrument2.Adjustments[gestureAdjustmentName] as IGestureAdjustment;

                if (IsInstrumentAdjustmentValid(instrument1, instrument2, gestureAdjustmentName)
                    && ai1Gesture != null && ai2Gesture != null)
                {
                    // Example: a composite direction against a plain volume control conflicts; a
                    // composite direction against a memory change does not, nor do two identical
                    // functions.
                    UserControlFunction ai1UspkgPositionUCF = ai1Gesture.PositionAsUserControlFunction;
                    UserControlFunction ai2UspkgPositionUCF = ai2Gesture.PositionAsUserControlFunction;

                    if (ai1UspkgPositionUCF.IsBinauralCompositeDirection() || ai2UspkgPositionUCF.IsBinauralCompositeDirection())
                    {
                        if (ai1UspkgPositionUCF != ai2UspkgPositionUCF
                            && !ai1UspkgPositionUCF.IsMemoryChange()
                            && !ai2UspkgPositionUCF.IsMemoryChange()
                            && !ai1UspkgPositionUCF.IsMuteToggle()
                            && !ai2UspkgPositionUCF.IsMuteToggle()
                            && !ai1UspkgPositionUCF.IsDisabled()
                            && !ai2UspkgPositionUCF.IsDisabled())
                        {
                            // Flag to the E2E Arbiter that a conflict between the aids, wherein one bilateral controlled gesture has differing directional
                            // controls should be resolved.
                            doesConflictExist = true;
                            adjNames.Add(gestureAdjustmentName);
                        }
                    }
                }
            }

            // In the case that instrument1 does not have user control manager composite controls, fall back on the old manual configurations.
            if (!instrument1.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeUserControlV1_0))
            {
                IEnumerable<IGestureAdjustment> mainGestures1 = instrument1.UserControlManager.GestureAdjustments.Where(g => g.PositionAsUserControlFunction.IsSprinkler());
                IEnumerable<IGestureAdjustment> mainGestures2 = instrument2.UserControlManager.GestureAdjustments.Where(g => g.PositionAsUserControlFunction.IsSprinkler());

                // A conflict arises when one instrument has a sprinkler-decrease gesture and the
                // other does not; only gesture names present among either side's sprinkler
                // gestures are listed.
                if (mainGestures1.Any() && mainGestures2.Any())
                {
                    if (mainGestures1.Any(g => g.PositionAsUserControlFunction.IsSprinklerDecrease()) != mainGestures2.Any(g => g.PositionAsUserControlFunction.IsSprinklerDecrease()))
                    {
                        doesConflictExist = true;
                        if (mainGestures1.Any(g => g.Name.Equals(gestureAdjustments[0])) || mainGestures2.Any(g => g.Name.Equals(gestureAdjustments[0])))
                        {
                            adjNames.Add(gestureAdjustments[0]);
                        }

                        if (mainGestures1.Any(g => g.Name.Equals(gestureAdjustments[1])) || mainGestures2.Any(g => g.Name.Equals(gestureAdjustments[1])))
                        {
                            adjNames.Add(gestureAdjustments[1]);
                        }
                    }
                }
            }

            // Power Off UserControl begins.
            if (IsInstrumentAdjustmentValid(instrument1, instrument2, uspkgAdjNameExtendedPress))
            {
                IGestureAdjustment uspkgExtendedGestureMaster = instrument1.Adjustments[uspkgAdjNameExtendedPress] as IGestureAdjustment;
                IGestureAdjustment uspkgExtendedGestureSlave = instrument2.Adjustments[uspkgAdjNameExtendedPress] as IGestureAdjustment;
                // Exclusive-or: power off on exactly one side conflicts, and the name is not added
                // twice when the direction check above already listed it.
                bool powerOffConflict = uspkgExtendedGestureMaster.PositionAsUserControlFunction.IsPowerOff() ^ uspkgExtendedGestureSlave.PositionAsUserControlFunction.IsPowerOff();

                if (powerOffConflict && !adjNames.Contains(uspkgAdjNameExtendedPress))
                {
                    // Flag to the E2E Arbiter that a conflict between the aids, wherein one bilateral controlled gesture has differing directional
                    // controls should be resolved.
                    doesConflictExist = true;
                    adjNames.Add(uspkgAdjNameExtendedPress);
                }
            }

            return doesConflictExist;
        }

        /// <summary>
        /// This method handles common use cases when user control directions are selected for both the left and right instruments as well as considerations for pairing.
        /// </summary>
        /// <param name="master">The master instrument</param>
        /// <param name="slave">The slave instrument</param>
        /// <param name="resolveDifferences">True if the instruments are being paired and a conflict between bilateral user controlled gestures should be resolved</param>
        /// <param name="pairingConflicts">The dictionary containing bilateral uspkg conflict information if this request is from the arbiter.</param>
        private static void HandleUserControlDirection(IAudiologyInstrument master, IAudiologyInstrument slave, bool resolveDifferences, Dictionary<PairingConflictCategories, List<string>> pairingConflicts)
        {
            // Without the compatibility feature checked first on both sides, composite ear-to-ear
            // functions are disabled on all four gestures and nothing else happens. Otherwise,
            // when both short presses exist, it decides whether the gestures act as composite,
            // then either copies the master's directions or normalizes mismatched composites to
            // sprinkler decrease.
            IGestureAdjustment masterShortPress = master.Adjustments["GestureShortPress"] as IGestureAdjustment;
            IGestureAdjustment slaveShortPress = slave.Adjustments["GestureShortPress"] as IGestureAdjustment;

            IGestureAdjustment masterExtendedPress = master.Adjustments["GestureExtendedPress"] as IGestureAdjustment;
            IGestureAdjustment slaveExtendedPress = slave.Adjustments["GestureExtendedPress"] as IGestureAdjustment;

            if (!master.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeU8Compatibility) || !slave.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeU8Compatibility))
            {
                if (masterShortPress != null)
                {
                    masterShortPress.SetEnabledStateOfEarToEarCompositeUserControlFunctions(false);
                }

                if (slaveShortPress != null)
                {
                    slaveShortPress.SetEnabledStateOfEarToEarCompositeUserControlFunctions(false);
                }

                if (masterExtendedPress != null)
                {
                    masterExtendedPress.SetEnabledStateOfEarToEarCompositeUserControlFunctions(false);
                }

                if (slaveExtendedPress != null)
                {
                    slaveExtendedPress.SetEnabledStateOfEarToEarCompositeUserControlFunctions(false);
                }

                return;
            }

            if (masterShortPress != null && slaveShortPress != null)
            {
                bool isGestureComposite = false;

                // first see if we support rome user control function (i.e. composite UCF)
                if (master.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeUserControlV1_0))
                {
                    // With the user control feature on the master, composite volume functions are
                    // enabled on both instruments and the gestures count as composite without
                    // further checks.
                    isGestureComposite = true;
                    UpdateVolumeControlCompositeUserControlFunctions(master, true);
                    UpdateVolumeControlCompositeUserControlFunctions(slave, true);
                }
                else
                {
                    // are one of the user controls both volume control?
                    bool masterShortPressComposite = masterShortPress.PositionAsUserControlFunction.IsVolumeControl();
                    bool masterShortPressTinnitusComposite = masterShortPress.PositionAsUserControlFunction.IsTinnitusLevelControl();

                    bool slaveShortPressComposite = slaveShortPress.PositionAsUserControlFunction.IsVolumeControl();
                    bool slaveShortPressTinnitusComposite = slaveShortPress.PositionAsUserControlFunction.IsTinnitusLevelControl();

                    if (masterExtendedPress != null && slaveExtendedPress != null)
                    {
                        // Composite when both short presses are volume control and the master's is
                        // E2E-linked with no tinnitus extended press, or both short presses are
                        // linked tinnitus with no volume short press, or both extended presses are
                        // linked tinnitus while both short presses are linked volume control.
                        bool masterExtendedPressTinnitusComposite = masterExtendedPress.PositionAsUserControlFunction.IsTinnitusLevelControl();
                        bool slaveExtendedPressTinnitusComposite = slaveExtendedPress.PositionAsUserControlFunction.IsTinnitusLevelControl();

                        // are one of the user controls both volume control or do they are both tinnitus?
                        if ((masterShortPressComposite && slaveShortPressComposite && masterShortPress.IsE2EAdjustmentSet && !masterExtendedPressTinnitusComposite && !slaveExtendedPressTinnitusComposite)
                            || (masterShortPressTinnitusComposite && slaveShortPressTinnitusComposite && masterShortPress.IsE2EAdjustmentSet && !masterShortPressComposite && !slaveShortPressComposite)
                            || (masterExtendedPressTinnitusComposite && slaveExtendedPressTinnitusComposite && masterExtendedPress.IsE2EAdjustmentSet && masterShortPressComposite && slaveShortPressComposite && masterShortPress.IsE2EAdjustmentSet))
                        {
                            isGestureComposite = true;
                        }

                        // are both extended presses tinnitus while neither short press is volume control?
                        else if (masterExtendedPressTinnitusComposite && slaveExtendedPressTinnitusComposite && masterExtendedPress.IsE2EAdjustmentSet
                            && !masterShortPressComposite && !slaveShortPressComposite)
                        {
                            // Also composite when both extended presses are linked tinnitus and
                            // neither short press is volume control.
                            isGestureComposite = true;
                        }

                        masterExtendedPress.SetEnabledStateOfEarToEarCompositeUserControlFunctions(isGestureComposite);
                        slaveExtendedPress.SetEnabledStateOfEarToEarCompositeUserControlFunctions(isGestureComposite);
                    }
                    else
                    {
                        // Without extended presses, composite needs both short presses of the same
                        // kind, volume or tinnitus, with the master's linked.
                        isGestureComposite = (masterShortPressComposite && slaveShortPressComposite && masterShortPress.IsE2EAdjustmentSet)
                            || (masterShortPressTinnitusComposite && slaveShortPressTinnitusComposite && masterShortPress.IsE2EAdjustmentSet);
                    }

                    masterShortPress.SetEnabledStateOfEarToEarCompositeUserControlFunctions(isGestureComposite);
                    slaveShortPress.SetEnabledStateOfEarToEarCompositeUserControlFunctions(isGestureComposite);
                }

                // true on the ResolveDifferences path, false on the pairing path.
                if (resolveDifferences)
                {
                    if (isGestureComposite)
                    {
                        // increase to increase and decrease to decrease based on the master
                        SetRRLLIfBinuralCompositeDirection(master, masterShortPress, slaveShortPress);
                        // For short and extended presses, the slave takes the master's raw
                        // position whenever the master's function is a binaural composite
                        // direction.
                        SetRRLLIfBinuralCompositeDirection(master, masterExtendedPress, slaveExtendedPress);

                        SetSprinklerDirectionOnOtherSideIfApplicable(master, slave);

                        if (pairingConflicts != null && pairingConflicts.ContainsKey(PairingConflictCategories.UserControlDirection))
                        {
                            // With arbiter conflicts, each gesture listed under
                            // UserControlDirection is copied from master to slave regardless of
                            // its function.
                            List<string> uspkgConflictsFromArbiter = pairingConflicts[PairingConflictCategories.UserControlDirection];
                            if (uspkgConflictsFromArbiter.Contains("GestureShortPress"))
                            {
                                slaveShortPress.Position = masterShortPress.Position;
                            }

                            if (masterExtendedPress != null && slaveExtendedPress != null && uspkgConflictsFromArbiter.Contains("GestureExtendedPress"))
                            {
                                slaveExtendedPress.Position = masterExtendedPress.Position;
                            }
                        }

                        // let's check the slaves UCF to make sure that they have the proper new directional control (if necessary), otherwise turn them off as the release is already completed in the arbiter after the resolve differences call
                        if (master.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeUserControlV1_0))
                        {
                            // A slave composite direction that still differs from the master's
                            // function is set to Disabled.
                            if (slaveShortPress.PositionAsUserControlFunction.IsBinauralCompositeDirection() && slaveShortPress.PositionAsUserControlFunction != masterShortPress.PositionAsUserControlFunction)
                            {
                                slaveShortPress.PositionAsUserControlFunction = UserControlFunction.Disabled;
                            }

                            if (masterExtendedPress != null && slaveExtendedPress != null && slaveExtendedPress.PositionAsUserControlFunction.IsBinauralCompositeDirection() && slaveExtendedPress.PositionAsUserControlFunction != masterExtendedPress.PositionAsUserControlFunction)
                            {
                                slaveExtendedPress.PositionAsUserControlFunction = UserControlFunction.Disabled;
                            }
                        }
                    }
                    else
                    {
                        SetSprinklerDirectionOnOtherSideIfApplicable(master, slave);
                    }
                }
                else
                {
                    // make sure that the instruments supports B72/NAPA because if so, we don't need to set sprinkler compositve (DirectionalnVC or DirectionalnTC)) and the slave has a binaural composite direction set
                    // then we first need to reset it to the sprinkler composite equivalent as we will want to check to make sure that they are exactly the same in both of the instruments
                    // in certain situations the .Position would not accurately reflect which UCF is being applied.
                    SetGestureToSprinklerDecreaseIfBinauralCompositeDirection(masterShortPress, slaveShortPress);
                    // Called in both directions, so whichever side holds the mismatched composite
                    // direction is the one rewritten.
                    SetGestureToSprinklerDecreaseIfBinauralCompositeDirection(slaveShortPress, masterShortPress);

                    SetGestureToSprinklerDecreaseIfBinauralCompositeDirection(masterExtendedPress, slaveExtendedPress);
                    SetGestureToSprinklerDecreaseIfBinauralCompositeDirection(slaveExtendedPress, masterExtendedPress);
                }
            }
        }

        /// <summary>
        /// Rewrites gestureAdj1 to the sprinkler-decrease form of its function when it is a
        /// binaural composite direction that differs from gestureAdj2 and the two are not the same
        /// kind (volume, tinnitus or balance). Same-kind composites with different directions are
        /// left alone.
        /// </summary>
        private static void SetGestureToSprinklerDecreaseIfBinauralCompositeDirection(IGestureAdjustment gestureAdj1, IGestureAdjustment gestureAdj2)
        {
            if (gestureAdj1 == null || gestureAdj2 == null)
            {
                return;
            }

            UserControlFunction ai1UCF = gestureAdj1.PositionAsUserControlFunction;
            UserControlFunction ai2UCF = gestureAdj2.PositionAsUserControlFunction;

            if (ai1UCF.IsBinauralCompositeDirection() && ai1UCF != ai2UCF)
            {
                if ((ai1UCF.IsVolumeControl() && !ai2UCF.IsVolumeControl())
                   || (ai1UCF.IsTinnitusLevelControl() && !ai2UCF.IsTinnitusLevelControl())
                   || (ai1UCF.IsBalanceControl() && !ai2UCF.IsBalanceControl()))
                {
                    gestureAdj1.PositionAsUserControlFunction = ai1UCF.ToSprinklerDecrease();
                }
            }
        }

        /// <summary>
        /// When this is a composite UCF, when we are syncing instruments, the slave must synchronize to the master's direction. In these instances, if the positions are not the same, the slave takes the master's position.
        /// </summary>
        /// <param name="masterGesture">The master instrument's gesture</param>
        /// <param name="slaveGesture">The slave instrument's gesture</param>
        private static void SetRRLLIfBinuralCompositeDirection(IAudiologyInstrument master, IGestureAdjustment masterGesture, IGestureAdjustment slaveGesture)
        {
            // The slave takes the master's raw Position only when the master's function is a
            // binaural composite direction and the positions differ; a null gesture on either side
            // skips it.
            if (masterGesture == null || slaveGesture == null)
            {
                return;
            }

            UserControlFunction masterUCF = masterGesture.PositionAsUserControlFunction;

            if (masterUCF.IsBinauralCompositeDirection() && masterGesture.Position != slaveGesture.Position)
            {
                slaveGesture.Position = masterGesture.Position;
            }
        }

        /// <summary>
        /// Only for masters without the user control feature that have a sprinkler gesture. Slave
        /// short presses and volume or tinnitus extended presses whose sprinkler-decrease state
        /// differs from the master gesture of the same name switch to increase if any master
        /// gesture is sprinkler increase, else to decrease.
        /// </summary>
        private static void SetSprinklerDirectionOnOtherSideIfApplicable(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            if (!master.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeUserControlV1_0))
            {
                // resolve differences where instrument both support Sprinkler stuff but the instrument does
                // not support Compositve stuff
                if (master.UserControlManager.GestureAdjustments.Any(a => a.PositionAsUserControlFunction.IsSprinkler()))
                {
                    bool masterIsDirectionalUp = master.UserControlManager.GestureAdjustments.Any(a => a.PositionAsUserControlFunction.IsSprinklerIncrease());
                    var slaveButtons = slave.UserControlManager.GestureAdjustments.Where(a => a.GestureType == UserControlGesture.PushButtonShortPress
                        || a.GestureType == UserControlGesture.CapacativeShortPress
                        || (a.GestureType == UserControlGesture.PushButtonExtendedPress
                        && (a.PositionAsUserControlFunction.IsVolumeControl() || a.PositionAsUserControlFunction.IsTinnitusLevelControl())));

                    foreach (IGestureAdjustment slaveGestureAdj in slaveButtons)
                    {
                        IGestureAdjustment masterGestureAdj = master.Adjustments[slaveGestureAdj.Name] as IGestureAdjustment;
                        if (masterGestureAdj != null && slaveGestureAdj.PositionAsUserControlFunction.IsSprinklerDecrease() != masterGestureAdj.PositionAsUserControlFunction.IsSprinklerDecrease())
                        {
                            slaveGestureAdj.PositionAsUserControlFunction = (masterIsDirectionalUp)
                                ? slaveGestureAdj.PositionAsUserControlFunction.ToSprinklerIncrease()
                                : slaveGestureAdj.PositionAsUserControlFunction.ToSprinklerDecrease();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Manual alert on the master is copied to the slave; a slave manual alert without one on
        /// the master is disabled, so the master decides.
        /// </summary>
        private static void ResolveManualAlertUserControl(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            if (IsInstrumentAdjustmentValid(master, slave, "GestureExtendedPress"))
            {
                IGestureAdjustment masterExtendedGesture = master.Adjustments["GestureExtendedPress"] as IGestureAdjustment;
                IGestureAdjustment slaveExtendedGesture = slave.Adjustments["GestureExtendedPress"] as IGestureAdjustment;

                if (masterExtendedGesture.PositionAsUserControlFunction.IsManualAlert())
                {
                    slaveExtendedGesture.Position = masterExtendedGesture.Position;
                }
                else if (slaveExtendedGesture.PositionAsUserControlFunction.IsManualAlert())
                {
                    slaveExtendedGesture.PositionAsUserControlFunction = UserControlFunction.Disabled;
                }
            }
        }

        /// <summary>
        /// Same master-decides rule for power off on the extended press.
        /// </summary>
        private static void ResolvePowerOffUserControl(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            string uspkgAdjNameExtendedPress = "GestureExtendedPress";
            if (IsInstrumentAdjustmentValid(master, slave, uspkgAdjNameExtendedPress))
            {
                IGestureAdjustment uspkgExtendedGestureMaster = master.Adjustments[uspkgAdjNameExtendedPress] as IGestureAdjustment;
                IGestureAdjustment uspkgExtendedGestureSlave = slave.Adjustments[uspkgAdjNameExtendedPress] as IGestureAdjustment;

                if (uspkgExtendedGestureMaster.PositionAsUserControlFunction.IsPowerOff())
                {
                    uspkgExtendedGestureSlave.Position = uspkgExtendedGestureMaster.Position;
                }
                else if (uspkgExtendedGestureSlave.PositionAsUserControlFunction.IsPowerOff())
                {
                    uspkgExtendedGestureSlave.PositionAsUserControlFunction = UserControlFunction.Disabled;
                }
            }
        }

        /// <summary>
        /// Copies the global streaming enable and mode from master to slave, then aligns
        /// AudioStreamingOverrideEnabled for memories whose position or enabled state differs. A
        /// slave memory with a streaming, telephone, telecoil or CROS tinnitus environment,
        /// opposite a master memory with none of those, pushes its value to the master instead.
        /// </summary>
        private static void ResolveTVStreamer(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            const string accessoryStreamingEnabledAdj = "AudioStreamingEnabled";
            const string accessoryStreamingModeAdj = "AudioStreamingMode";

            if (IsInstrumentAdjustmentValid(master, slave, accessoryStreamingEnabledAdj)
                && IsInstrumentAdjustmentValid(master, slave, accessoryStreamingModeAdj))
            {
                // Resolve Global Streaming adjustments
                UpdateInstrumentAdjustmentPosition(master, slave, accessoryStreamingEnabledAdj);
                UpdateInstrumentAdjustmentPosition(master, slave, accessoryStreamingModeAdj);
            }

            const string streamingOverrideEnabledAdj = "AudioStreamingOverrideEnabled";
            // Per-memory support is judged from memory 0 of each instrument only.
            if (IsMemoryAdjustmentValid(master.GetMemory(0), slave.GetMemory(0), streamingOverrideEnabledAdj))
            {
                foreach (IMemory memoryFromInstrument1 in master.GetAllMemories().Where(memory => memory.Adjustments[streamingOverrideEnabledAdj].Position != slave.GetMemory(memory.MemoryIndex).Adjustments[streamingOverrideEnabledAdj].Position
                                                                                        || !(memory.Adjustments[streamingOverrideEnabledAdj].Enabled == slave.GetMemory(memory.MemoryIndex).Adjustments[streamingOverrideEnabledAdj].Enabled)))
                {
                    EnvironmentItem slaveEnv = new EnvironmentItem(memoryFromInstrument1.MemoryEnvironment, memoryFromInstrument1.MemoryEnvironment.ToString());
                    EnvironmentItem slaveEnvOriginal = new EnvironmentItem(slave.GetMemory(memoryFromInstrument1.MemoryIndex).MemoryEnvironment, slave.GetMemory(memoryFromInstrument1.MemoryIndex).MemoryEnvironment.ToString());

                    if (slaveEnvOriginal.MemoryEnvironmentType == MemoryEnvironmentType.StreamingEnv || slaveEnvOriginal.MemoryEnvironmentType == MemoryEnvironmentType.Telephone ||
                        slaveEnvOriginal.MemoryEnvironmentType == MemoryEnvironmentType.Telecoil || slave.GetMemory(memoryFromInstrument1.MemoryIndex).MemoryEnvironment == MemoryEnvironment.CROSTinnitus)
                    {
                        if (slaveEnv.MemoryEnvironmentType != MemoryEnvironmentType.StreamingEnv && slaveEnv.MemoryEnvironmentType != MemoryEnvironmentType.Telephone &&
                        slaveEnv.MemoryEnvironmentType != MemoryEnvironmentType.Telecoil && master.GetMemory(memoryFromInstrument1.MemoryIndex).MemoryEnvironment != MemoryEnvironment.CROSTinnitus)
                        {
                            // A disabled master memory in that reverse case is skipped entirely,
                            // so the slave is not updated from it either.
                            if (!master.GetMemory(memoryFromInstrument1.MemoryIndex).Enabled)
                            {
                                continue;
                            }

                            master.GetMemory(memoryFromInstrument1.MemoryIndex).Adjustments[streamingOverrideEnabledAdj].Position = slave.GetMemory(memoryFromInstrument1.MemoryIndex).Adjustments[streamingOverrideEnabledAdj].Position;
                            (master.GetMemory(memoryFromInstrument1.MemoryIndex).Adjustments[streamingOverrideEnabledAdj] as ISetEnablePropertyExternally).Enable(slave.GetMemory(memoryFromInstrument1.MemoryIndex).Adjustments[streamingOverrideEnabledAdj].Enabled);
                            continue;
                        }
                    }

                    // Writes to the slave happen only when the slave memory is enabled.
                    if (slave.GetMemory(memoryFromInstrument1.MemoryIndex).Enabled)
                    {
                        slave.GetMemory(memoryFromInstrument1.MemoryIndex).Adjustments[streamingOverrideEnabledAdj].Position = master.GetMemory(memoryFromInstrument1.MemoryIndex).Adjustments[streamingOverrideEnabledAdj].Position;
                        (slave.GetMemory(memoryFromInstrument1.MemoryIndex).Adjustments[streamingOverrideEnabledAdj] as ISetEnablePropertyExternally).Enable(master.GetMemory(memoryFromInstrument1.MemoryIndex).Adjustments[streamingOverrideEnabledAdj].Enabled);
                    }
                }
            }
        }

        /// <summary>
        /// Copies five remote control adjustments master to slave. Then, when the master has remote
        /// control, cell phone entertainment device or lightning adapter on and supports the
        /// six-channel remote control feature, the slave gets the master's remote address if
        /// paired, is disabled when the master's address is 0, and is unpaired otherwise.
        /// </summary>
        private static void ResolveRemoteControl(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            string[] remoteControlAdjustments = new string[]
            {
                "CellPhoneEntertainmentDeviceEnabled",
                "RemoteControlEnabled",
                "LightningAdapterEnabled",
                "RemoteControlSpecialFeature",
                "RemoteControlType"
            };

            foreach (string rcAdjustmentName in remoteControlAdjustments)
            {
                if (IsInstrumentAdjustmentValid(master, slave, rcAdjustmentName))
                {
                    UpdateInstrumentAdjustmentPosition(master, slave, rcAdjustmentName);
                }
            }

            if (IsInstrumentAdjustmentValid(master, slave, "CellPhoneEntertainmentDeviceEnabled")
                || IsInstrumentAdjustmentValid(master, slave, "RemoteControlEnabled")
                || IsInstrumentAdjustmentValid(master, slave, "LightningAdapterEnabled"))
            {
                const int position_On = 1;

                if (master.Adjustments["RemoteControlEnabled"].Position == position_On
                    || master.Adjustments["CellPhoneEntertainmentDeviceEnabled"]?.Position == position_On
                    || master.Adjustments["LightningAdapterEnabled"]?.Position == position_On)
                {
                    if (master.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeSixChannelRemoteControl))
                    {
                        if (master.InstrumentRemoteControlFeature.IsPairedWithRemoteControl)
                        {
                            slave.InstrumentRemoteControlFeature.RemoteControlAddress = master.InstrumentRemoteControlFeature.RemoteControlAddress;
                        }
                        else if (master.InstrumentRemoteControlFeature.RemoteControlAddress == 0)
                        {
                            slave.InstrumentRemoteControlFeature.IsEnabled = false;
                        }
                        else
                        {
                            slave.InstrumentRemoteControlFeature.UnpairFromRemoteControl();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Master-to-slave copy of RemoteMicEnabled when both have it; the next two resolvers do
        /// the same for mini mobile and auto streaming.
        /// </summary>
        private static void ResolveRemoteMic(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            string remoteMicEnabledAdj = "RemoteMicEnabled";
            if (IsInstrumentAdjustmentValid(master, slave, remoteMicEnabledAdj))
            {
                UpdateInstrumentAdjustmentPosition(master, slave, remoteMicEnabledAdj);
            }
        }

        private static void ResolveMiniMobile(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            string miniMobileEnabledAdj = "MiniMobileEnabled";
            if (IsInstrumentAdjustmentValid(master, slave, miniMobileEnabledAdj))
            {
                UpdateInstrumentAdjustmentPosition(master, slave, miniMobileEnabledAdj);
            }
        }

        private static void ResolveAutoStreaming(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            string autoStreamingEnabledAdj = "AutoStreamingEnabled";
            if (IsInstrumentAdjustmentValid(master, slave, autoStreamingEnabledAdj))
            {
                UpdateInstrumentAdjustmentPosition(master, slave, autoStreamingEnabledAdj);
            }
        }

        /// <summary>
        /// Three attenuation stages, table mic, global and per memory, all resolved from master
        /// toward slave.
        /// </summary>
        private static void ResolveHAMicrophoneSettingsWhileStreaming(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            ResolveNuanceStreamingMicAttenuation(master, slave);

            ResolveGlobalGlobalAccessoryStreamingMicAttenuation(master, slave);

            ResolvePerMemoryAccessoryStreamingMicAttenuation(master, slave);
        }

        /// <summary>
        /// Per-memory streaming microphone alignment, judged by memory 0 support. If the master's
        /// vent is not occluded but the slave's is, roles swap so the occluded aid is the source.
        /// </summary>
        private static void ResolvePerMemoryAccessoryStreamingMicAttenuation(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            if (IsMemoryAdjustmentValid(master.GetMemory(0), slave.GetMemory(0), "AudioStreamingMicrophoneEnabledPerMemory"))
            {
                if (!master.Model.VentIsOccluded() && slave.Model.VentIsOccluded())
                {
                    IAudiologyInstrument ai = master;
                    master = slave;
                    slave = ai;
                }

                // Private path: when any private streaming adjustment exists on both and the
                // possibly swapped master has one on, enabled slave memories copy the master's
                // position and enabled state.
                bool adjusterValid = _privateStreamingAccessoryAdjustments.Any(adj => IsInstrumentAdjustmentValid(master, slave, adj));

                IEnumerable<IMemory> memories = master.GetAllMemories().Where(
                    memory =>
                    {
                        IMemoryAdjustment masterStreamingEnabled = memory.Adjustments["AudioStreamingMicrophoneEnabledPerMemory"];
                        IMemoryAdjustment slaveStreamingEnabled = slave.GetMemory(memory.MemoryIndex).Adjustments["AudioStreamingMicrophoneEnabledPerMemory"];

                        return
                            (masterStreamingEnabled != null)
                            && (slaveStreamingEnabled != null)
                            && (masterStreamingEnabled.Position != slaveStreamingEnabled.Position
                                || !(masterStreamingEnabled.Enabled == slaveStreamingEnabled.Enabled));
                    });

                foreach (IMemory memory in memories)
                {
                    if (adjusterValid && IsPrivateAccessoryStreamingEnabled(master))
                    {
                        IMemory slaveMemory = slave.GetMemory(memory.MemoryIndex);

                        if (slaveMemory.Enabled)
                        {
                            slaveMemory.Adjustments["AudioStreamingMicrophoneEnabledPerMemory"].Position = memory.Adjustments["AudioStreamingMicrophoneEnabledPerMemory"].Position;
                            (slaveMemory.Adjustments["AudioStreamingMicrophoneEnabledPerMemory"] as ISetEnablePropertyExternally).Enable(memory.Adjustments["AudioStreamingMicrophoneEnabledPerMemory"].Enabled);
                        }
                    }
                    else if (IsPublicAccessoryStreamingEnabled(master))
                    {
                        // Public path: a telephone or AudioStreaming slave memory opposite an
                        // ordinary master memory pushes its values to the master; otherwise
                        // enabled slave memories take the master's.
                        EnvironmentItem masterEnv = new EnvironmentItem(memory.MemoryEnvironment, memory.MemoryEnvironment.ToString());
                        EnvironmentItem slaveEnv = new EnvironmentItem(slave.GetMemory(memory.MemoryIndex).MemoryEnvironment, slave.GetMemory(memory.MemoryIndex).MemoryEnvironment.ToString());

                        // If the slave memory is a telephone or audio streaming memory and the master memory is not, pull the slave's mic attenuation over to the master.
                        if (slaveEnv.MemoryEnvironment.IsAnyTypeOfTelephone() || slaveEnv.MemoryEnvironment == MemoryEnvironment.AudioStreaming)
                        {
                            if (!masterEnv.MemoryEnvironment.IsAnyTypeOfTelephone() && masterEnv.MemoryEnvironment != MemoryEnvironment.AudioStreaming)
                            {
                                if (!memory.Enabled)
                                {
                                    continue;
                                }

                                memory.Adjustments["AudioStreamingMicrophoneEnabledPerMemory"].Position = slave.GetMemory(memory.MemoryIndex).Adjustments["AudioStreamingMicrophoneEnabledPerMemory"].Position;
                                (memory.Adjustments["AudioStreamingMicrophoneEnabledPerMemory"] as ISetEnablePropertyExternally).Enable(slave.GetMemory(memory.MemoryIndex).Adjustments["AudioStreamingMicrophoneEnabledPerMemory"].Enabled);
                                continue;
                            }
                        }

                        // Only pull over the attenuation if the memory is enabled in slave, as change will be rejected otherwise.
                        if (slave.GetMemory(memory.MemoryIndex).Enabled)
                        {
                            slave.GetMemory(memory.MemoryIndex).Adjustments["AudioStreamingMicrophoneEnabledPerMemory"].Position = memory.Adjustments["AudioStreamingMicrophoneEnabledPerMemory"].Position;
                            (slave.GetMemory(memory.MemoryIndex).Adjustments["AudioStreamingMicrophoneEnabledPerMemory"] as ISetEnablePropertyExternally).Enable(memory.Adjustments["AudioStreamingMicrophoneEnabledPerMemory"].Enabled);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the global accessory streaming microphone attenuation when both instruments have
        /// it.
        /// </summary>
        private static void ResolveGlobalGlobalAccessoryStreamingMicAttenuation(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            const string streamingMicAttenuationAdjustName = "AccessoryStreamingMicrophoneAttenuation";

            if (IsInstrumentAdjustmentValid(master, slave, streamingMicAttenuationAdjustName))
            {
                slave.Adjustments[streamingMicAttenuationAdjustName].Position = master.Adjustments[streamingMicAttenuationAdjustName].Position;
            }
        }

        /// <summary>
        /// Copies the table-mic streaming attenuation when both instruments have it.
        /// </summary>
        private static void ResolveNuanceStreamingMicAttenuation(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            const string streamingMicAttenuationAdjustName = "NuanceTableMicStreamingMicrophoneAttenuation";

            if (IsInstrumentAdjustmentValid(master, slave, streamingMicAttenuationAdjustName))
            {
                slave.Adjustments[streamingMicAttenuationAdjustName].Position = master.Adjustments[streamingMicAttenuationAdjustName].Position;
            }
        }

        /// <summary>
        /// After this swap the copy helper's own CROS condition no longer matches, so the
        /// LinkedSlaveMemoryIndex0 instrument stays the source for all six resolvers.
        /// </summary>
        private static void ResolveStreamingAdjustments(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            // Have to set the slave as the mebory index 0 aid if both instruments are linked
            if (master.CrosBiCrosDeviceType == CrosBiCrosDeviceType.LinkedMasterStandAlone &&
                slave.CrosBiCrosDeviceType == CrosBiCrosDeviceType.LinkedSlaveMemoryIndex0)
            {
                IAudiologyInstrument temp = slave;
                slave = master;
                master = temp;
            }

            ResolveTVStreamer(master, slave);

            ResolveRemoteControl(master, slave);

            ResolveRemoteMic(master, slave);

            ResolveMiniMobile(master, slave);

            ResolveAutoStreaming(master, slave);

            ResolveHAMicrophoneSettingsWhileStreaming(master, slave);
        }

        /// <summary>
        /// Master-to-slave copy of SelfLearningEnable when both have it.
        /// </summary>
        private static void ResolveSelfLearningAdjustment(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            if (IsInstrumentAdjustmentValid(master, slave, "SelfLearningEnable"))
            {
                UpdateInstrumentAdjustmentPosition(master, slave, "SelfLearningEnable");
            }
        }

        /// <summary>
        /// Private accessory adjustments: one of them at position 1 counts as private streaming,
        /// and one present on both instruments makes the private path valid.
        /// </summary>
        private static string[] _privateStreamingAccessoryAdjustments = new string[]
        {
            "CellPhoneEntertainmentDeviceEnabled",
            "RemoteMicEnabled",
            "MiniMobileEnabled",
            "LightningAdapterEnabled",
        };

        /// <summary>
        /// Each side's E2EDynamicDirectionalityEnabled synchronizes against the other instrument,
        /// ai toward ai2 first; skipped unless both implement IE2ESynchronization.
        /// </summary>
        private static void ResolveE2EDirectionalityDifferences(IAudiologyInstrument ai, IAudiologyInstrument ai2)
        {
            IE2ESynchronization sync = ai.Adjustments["E2EDynamicDirectionalityEnabled"] as IE2ESynchronization;
            IE2ESynchronization sync2 = ai2.Adjustments["E2EDynamicDirectionalityEnabled"] as IE2ESynchronization;

            if (sync != null && sync2 != null)
            {
                sync.SynchronizeWithInstrument(ai2);
                sync2.SynchronizeWithInstrument(ai);
            }
        }

        /// <summary>
        /// Cannot set one aid's memory as a production streamer because its hardware indicates it's a telecoil. This is the exception.
        /// </summary>
        /// <param name="ai1">The first aid.</param>
        /// <param name="ai2">The second aid.</param>
        private static void ResolveReceiveStreamConflicts(IAudiologyInstrument ai1, IAudiologyInstrument ai2)
        {
            // When either instrument supports UI streamers, base memories are scanned for a
            // telephone-related environment facing a telecoil memory. If their non-acoustic flags
            // disagree, the telephone side is a sender and the sync service reports no conflict,
            // the telephone memory's environment is synced onto the telecoil one.
            if (ai1.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeUIStreamersV1_0) || ai2.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeUIStreamersV1_0))
            {
                foreach (IMemory memory in ai1.BaseMemories)
                {
                    IMemory aiSecondMemory = ai2.GetMemory(memory.MemoryIndex);

                    IMemory aiMemoryNonNullable = null;
                    IMemory aiSecondMemoryNonNullable = null;

                    if (memory.MemoryEnvironment.IsTelephoneRelatedEnvironment() && aiSecondMemory.MemoryEnvironmentType == MemoryEnvironmentType.Telecoil)
                    {
                        // The telephone-side memory becomes the source whichever instrument it is
                        // on.
                        aiMemoryNonNullable = memory;
                        aiSecondMemoryNonNullable = aiSecondMemory;
                    }
                    else if (memory.MemoryEnvironmentType == MemoryEnvironmentType.Telecoil && aiSecondMemory.MemoryEnvironment.IsTelephoneRelatedEnvironment())
                    {
                        aiMemoryNonNullable = aiSecondMemory;
                        aiSecondMemoryNonNullable = memory;
                    }

                    if (aiMemoryNonNullable != null && aiSecondMemoryNonNullable != null &&
                        aiMemoryNonNullable.MemoryEnvironment.IsNonAcousticEnvironment() != aiSecondMemoryNonNullable.MemoryEnvironment.IsReceiveStreamFromNonAcousticEnvironment())
                    {
                        IE2EMemoryEnvironmentSyncService e2eMemoryEnvSyncService = ai1.GetInstrumentService<IE2EMemoryEnvironmentSyncService>();
                        List<string> adjNames = new List<string>();

                        // Also, we only need to care about this if one of the aid's is a production streamer sender. If this is not a production streamer set up, this functionality doesn't matter.
                        bool masterEnvIsStreaming = aiMemoryNonNullable.Adjustments["E2EPhoneStreamingMode"] != null && aiMemoryNonNullable.Adjustments["E2EPhoneStreamingMode"].Position == (int)StreamModePosition.Sender;

                        // Check for conflicts.
                        if (masterEnvIsStreaming && e2eMemoryEnvSyncService != null && !e2eMemoryEnvSyncService.DetermineIfMemoryConflictExists(memory, aiSecondMemory, adjNames))
                        {
                            // if no conflict exists, it is impossible to end up with a production streamer and telephone environment on the same memory. Always default to the
                            //production streamer situation as acoustic mode takes no effect on these hearing instruments
                            ResolveMemoryEnvironments(aiMemoryNonNullable, aiSecondMemoryNonNullable, false, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves ear to ear adjustment differences for the given pair
        /// </summary>
        /// <param name="master">The master e2e instrument</param>
        /// <param name="slave">The slave e2e instrument</param>
        private static void ResolveEarToEar(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            // In the case that one instrument has any advanced e2e arrays, then the instrument lacking the array should have only advanced e2e activated as well.
            // Would get here in the case that a single aid was set with an advanced e2e array enabled and that instrument was then paired with another instrument that lacked the capability to control these gestures.
            string[] earToEarAdjustmentNames = new string[]
            {
                "E2EDynamicDirectionalityEnabled",
                "E2EMachineNoiseEnabled",
                "E2EWindNoiseManagementEnabled",
                "E2EMusicAdaptationEnabled"
            };

            // Aligns the four E2E arrays to the higher position of the two sides, mirrors legacy
            // gesture links from master for instruments without the user control feature, and
            // reconciles the self-check adjustment from the master or turns it off on both.
            foreach (string earToEarAdjName in earToEarAdjustmentNames)
            {
                if (IsInstrumentAdjustmentValid(master, slave, earToEarAdjName))
                {
                    // Example: slave 0 and master 2 give 2 on both; slave 2 and master 1 give 2,
                    // so the slave can raise the master.
                    int leastConservativePosition = slave.Adjustments[earToEarAdjName].Position;

                    if (leastConservativePosition < master.Adjustments[earToEarAdjName].Position)
                    {
                        leastConservativePosition = master.Adjustments[earToEarAdjName].Position;
                    }

                    UpdateInstrumentAdjustmentPosition(slave, earToEarAdjName, leastConservativePosition);
                    UpdateInstrumentAdjustmentPosition(master, earToEarAdjName, leastConservativePosition);
                }
            }

            // In the case that one instrument has user control functions (Post U8) begin.
            if (!master.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeUserControlV1_0))
            {
                // Legacy gestures: the master's E2E link is copied one way to the slave for
                // memory, volume, tinnitus and mute; SingleOrDefault throws when an instrument has
                // two gestures of one kind.
                IGestureAdjustment masterGesture = master.UserControlManager.GestureAdjustments.SingleOrDefault(gesture => gesture.PositionAsUserControlFunction.IsMemoryChange());
                IGestureAdjustment slaveGesture = slave.UserControlManager.GestureAdjustments.SingleOrDefault(gesture => gesture.PositionAsUserControlFunction.IsMemoryChange());
                if (masterGesture?.E2EAdjustment != null && slaveGesture?.E2EAdjustment != null)
                {
                    slaveGesture.E2EAdjustment.Position = masterGesture.E2EAdjustment.Position;
                }

                // Volume control changes begin.
                IGestureAdjustment volumeControlGesture = master.UserControlManager.GestureAdjustments.SingleOrDefault(gesture => gesture.PositionAsUserControlFunction.IsVolumeControl());
                IGestureAdjustment volumeControlGestureOnSlave = slave.UserControlManager.GestureAdjustments.SingleOrDefault(gesture => gesture.PositionAsUserControlFunction.IsVolumeControl());
                if (volumeControlGesture?.E2EAdjustment != null && volumeControlGestureOnSlave?.E2EAdjustment != null)
                {
                    volumeControlGestureOnSlave.E2EAdjustment.Position = volumeControlGesture.E2EAdjustment.Position;
                }

                // Tinnitus changes begin.
                IGestureAdjustment tinnitusControlGesture = master.UserControlManager.GestureAdjustments.SingleOrDefault(gesture => gesture.PositionAsUserControlFunction.IsTinnitusLevelControl());
                IGestureAdjustment tinnitusControlGestureOnSlave = slave.UserControlManager.GestureAdjustments.SingleOrDefault(gesture => gesture.PositionAsUserControlFunction.IsTinnitusLevelControl());
                if (tinnitusControlGesture?.E2EAdjustment != null && tinnitusControlGestureOnSlave?.E2EAdjustment != null)
                {
                    tinnitusControlGestureOnSlave.E2EAdjustment.Position = tinnitusControlGesture.E2EAdjustment.Position;
                }

                // Mute changes begin.
                IGestureAdjustment muteControlGesture = master.UserControlManager.GestureAdjustments.SingleOrDefault(gesture => gesture.PositionAsUserControlFunction.IsMuteToggle());
                IGestureAdjustment muteControlGestureOnSlave = slave.UserControlManager.GestureAdjustments.SingleOrDefault(gesture => gesture.PositionAsUserControlFunction.IsMuteToggle());
                if (muteControlGesture?.E2EAdjustment != null && muteControlGestureOnSlave?.E2EAdjustment != null)
                {
                    muteControlGestureOnSlave.E2EAdjustment.Position = muteControlGesture.E2EAdjustment.Position;
                }
            }

            string e2eSelfCheckInitializationEnabledAdj = "E2ESelfCheckInitializationEnabled";
            if (IsInstrumentAdjustmentValid(master, slave, e2eSelfCheckInitializationEnabledAdj))
            {
                int instrument1ChildResult = 0;
                int instrument2ChildResult = 0;
                IEarToEar ai1Adj = (master.Adjustments[e2eSelfCheckInitializationEnabledAdj]) as IEarToEar;
                if (ai1Adj != null)
                {
                    instrument1ChildResult = ai1Adj.ChildAdjustmentPosition();
                }

                IEarToEar ai2Adj = (slave.Adjustments[e2eSelfCheckInitializationEnabledAdj]) as IEarToEar;
                if (ai2Adj != null)
                {
                    instrument2ChildResult = ai2Adj.ChildAdjustmentPosition();
                }

                IAdjustment e2eAdjustment1 = master.Adjustments[e2eSelfCheckInitializationEnabledAdj];
                int e2eAdjPosition = e2eAdjustment1.Position;
                // Either side with a child position of 0 or below turns the self-check adjustment
                // Off and disabled on both; otherwise both take the master's position.
                bool enableE2EAdj = true;

                // If both addresses are non 0, then pull over e2e adjustment position.
                // Else, if one address is 0, turn the adjustment off on both instruments.
                if (instrument1ChildResult <= 0 || instrument2ChildResult <= 0)
                {
                    e2eAdjPosition = (int)EnabledLinkedModePosition.Off;
                    enableE2EAdj = false;
                }

                // Stop child instruments from changing their position
                ai1Adj.SupressChildAdjustmentChanges = true;
                ai2Adj.SupressChildAdjustmentChanges = true;

                // Suppression is lifted in finally so it is cleared even if a write throws;
                // Disable runs only after it is lifted.
                try
                {
                    UpdateInstrumentAdjustmentPosition(slave, e2eSelfCheckInitializationEnabledAdj, e2eAdjPosition);
                    UpdateInstrumentAdjustmentPosition(master, e2eSelfCheckInitializationEnabledAdj, e2eAdjPosition);
                }
                finally
                {
                    // remove suppress
                    ai1Adj.SupressChildAdjustmentChanges = false;
                    ai2Adj.SupressChildAdjustmentChanges = false;
                }

                if (!enableE2EAdj)
                {
                    ai1Adj.Disable();
                    ai2Adj.Disable();
                }
            }
        }

        /// <summary>
        /// Differing enable flags conflict outright; RemoteControlType conflicts only when remote
        /// control is involved; RemoteControlSpecialFeature conflicts unless a type conflict
        /// overrides it; six-channel instruments with an accessory on conflict when remote
        /// addresses differ.
        /// </summary>
        private static bool RemoteControlConflictExists(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2, out List<string> adjNames)
        {
            bool doesConflictExist = false;
            adjNames = new List<string>();

            bool cellPhoneEntertainmentDeviceWasOn = false;
            bool remoteControlWasOn = false;
            bool lightningAdapterWasOn = false;
            bool remoteControlTypeIsDetermining = false;

            const int position_On = 1;

            if (IsInstrumentAdjustmentValid(instrument1, instrument2, "CellPhoneEntertainmentDeviceEnabled")
                && instrument1.Adjustments["CellPhoneEntertainmentDeviceEnabled"].Position != instrument2.Adjustments["CellPhoneEntertainmentDeviceEnabled"].Position)
            {
                adjNames.Add("CellPhoneEntertainmentDeviceEnabled");
                doesConflictExist = true;

                // These WasOn flags record that the setting differs between the instruments, not
                // that it is on.
                cellPhoneEntertainmentDeviceWasOn = true;
            }

            if (IsInstrumentAdjustmentValid(instrument1, instrument2, "LightningAdapterEnabled")
                && instrument1.Adjustments["LightningAdapterEnabled"].Position != instrument2.Adjustments["LightningAdapterEnabled"].Position)
            {
                adjNames.Add("LightningAdapterEnabled");
                doesConflictExist = true;

                lightningAdapterWasOn = true;
            }

            if (IsInstrumentAdjustmentValid(instrument1, instrument2, "RemoteControlEnabled")
                && instrument1.Adjustments["RemoteControlEnabled"].Position != instrument2.Adjustments["RemoteControlEnabled"].Position)
            {
                adjNames.Add("RemoteControlEnabled");
                doesConflictExist = true;

                remoteControlWasOn = true;
            }

            if (IsInstrumentAdjustmentValid(instrument1, instrument2, "RemoteControlType")
                && instrument1.Adjustments["RemoteControlType"].Position != instrument2.Adjustments["RemoteControlType"].Position)
            {
                // Type matters only when remote control itself differs or is on for instrument1.
                if (remoteControlWasOn || instrument1.Adjustments["RemoteControlEnabled"].Position == position_On)
                {
                    adjNames.Add("RemoteControlType");
                    doesConflictExist = true;

                    remoteControlTypeIsDetermining = true;
                }
            }

            if (IsInstrumentAdjustmentValid(instrument1, instrument2, "RemoteControlSpecialFeature")
                && instrument1.Adjustments["RemoteControlSpecialFeature"].Position != instrument2.Adjustments["RemoteControlSpecialFeature"].Position)
            {
                // if the type is changed the 6 channel rc special feature will be overridden by it; otherwise, or if an
                // accessory attached to the remote control is being turned on, the special feature is a conflict of its own.
                if (!remoteControlTypeIsDetermining
                    || cellPhoneEntertainmentDeviceWasOn
                    || lightningAdapterWasOn
                    || (instrument1.Adjustments["CellPhoneEntertainmentDeviceEnabled"] != null && instrument1.Adjustments["CellPhoneEntertainmentDeviceEnabled"].Position == position_On))
                {
                    // Example: a type conflict alone suppresses the special feature; a type
                    // conflict plus a differing cell phone setting still lists it.
                    adjNames.Add("RemoteControlSpecialFeature");
                    doesConflictExist = true;
                }
            }

            // Conflict that only applies to new remote control
            if (IsInstrumentAdjustmentValid(instrument1, instrument2, "CellPhoneEntertainmentDeviceEnabled")
                || IsInstrumentAdjustmentValid(instrument1, instrument2, "RemoteControlEnabled")
                || IsInstrumentAdjustmentValid(instrument1, instrument2, "LightningAdapterEnabled"))
            {
                if (instrument1.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeSixChannelRemoteControl))
                {
                    bool isDifferentRemoteControlAddress = instrument1.InstrumentRemoteControlFeature.RemoteControlAddress != instrument2.InstrumentRemoteControlFeature.RemoteControlAddress;
                    bool anyRemoteControlAccessoryEnabled = instrument1.IsAnyRemoteControlAccessoryEnabled() || instrument2.IsAnyRemoteControlAccessoryEnabled();

                    if (anyRemoteControlAccessoryEnabled && isDifferentRemoteControlAddress)
                    {
                        adjNames.Add("RemoteControlAddress");
                        doesConflictExist = true;
                    }
                }
            }

            return doesConflictExist;
        }

        /// <summary>
        /// A global enable difference is the only item reported when present; otherwise a mode
        /// difference and each non-telephone memory whose override position differs are listed,
        /// memories by invariant index string.
        /// </summary>
        private static bool TVStreamerConflictExists(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2, out List<string> adjNames)
        {
            bool doesConflictExist = false;
            adjNames = new List<string>();

            const string audioStreamingEnabledAdj = "AudioStreamingEnabled";
            const string audioStreamingModeAdj = "AudioStreamingMode";

            if (IsInstrumentAdjustmentValid(instrument1, instrument2, audioStreamingEnabledAdj)
                && IsInstrumentAdjustmentValid(instrument1, instrument2, audioStreamingModeAdj))
            {
                // You can be streaming global OR per-memory but not both, and global supersedes per-memory.
                if (instrument1.Adjustments[audioStreamingEnabledAdj].Position != instrument2.Adjustments[audioStreamingEnabledAdj].Position)
                {
                    adjNames.Add(audioStreamingEnabledAdj);
                    doesConflictExist = true;
                }
                else
                {
                    if (instrument1.Adjustments[audioStreamingModeAdj].Position != instrument2.Adjustments[audioStreamingModeAdj].Position)
                    {
                        adjNames.Add(audioStreamingModeAdj);
                        doesConflictExist = true;
                    }

                    IEnumerable<IMemory> streamingOverrideMemories =
                        instrument1
                          .GetAllMemories()
                          .Where(memory => memory.Adjustments["AudioStreamingOverrideEnabled"] != null && instrument2.GetMemory(memory.MemoryIndex).Adjustments["AudioStreamingOverrideEnabled"] != null)
                          .Where(memory => !(memory.Adjustments["AudioStreamingOverrideEnabled"].Position == instrument2.GetMemory(memory.MemoryIndex).Adjustments["AudioStreamingOverrideEnabled"].Position))
                          .Where(memory => !memory.MemoryEnvironment.IsAnyTypeOfTelephone() && !instrument2.GetMemory(memory.MemoryIndex).MemoryEnvironment.IsAnyTypeOfTelephone());

                    foreach (IMemory mem in streamingOverrideMemories)
                    {
                        adjNames.Add(mem.MemoryIndex.ToString(CultureInfo.InvariantCulture));
                        doesConflictExist = true;
                    }
                }
            }

            return doesConflictExist;
        }

        /// <summary>
        /// A name is listed only when both instruments have the adjustment and positions differ;
        /// mini mobile, auto streaming and self learning use the same check.
        /// </summary>
        private static bool RemoteMicConflictExists(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2, out List<string> adjNames)
        {
            adjNames = new List<string>();

            bool conflictExists = DoesInstrumentAdjustmentConflictExist(instrument1, instrument2, "RemoteMicEnabled");

            if (conflictExists)
            {
                adjNames.Add("RemoteMicEnabled");
            }

            return conflictExists;
        }

        private static bool MiniMobileConflictExists(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2, out List<string> adjNames)
        {
            adjNames = new List<string>();

            bool conflictExists = DoesInstrumentAdjustmentConflictExist(instrument1, instrument2, "MiniMobileEnabled");

            if (conflictExists)
            {
                adjNames.Add("MiniMobileEnabled");
            }

            return conflictExists;
        }

        private static bool AutoStreamingConflictExists(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2, out List<string> adjNames)
        {
            adjNames = new List<string>();

            bool conflictExists = DoesInstrumentAdjustmentConflictExist(instrument1, instrument2, "AutoStreamingEnabled");

            if (conflictExists)
            {
                adjNames.Add("AutoStreamingEnabled");
            }

            return conflictExists;
        }

        /// <summary>
        /// Per-memory support is judged from instrument1's memory 0. With private accessories any
        /// memory difference conflicts; with public streaming only an ordinary memory whose
        /// override is enabled and General on both sides does. Otherwise global attenuation is
        /// compared; table-mic attenuation is always compared.
        /// </summary>
        private static bool HAMicrophoneSettingsWhileStreamingConflictExists(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2, out List<string> conflictingAdjNames)
        {
            bool conflictExists = false;

            conflictingAdjNames = new List<string>();

            // If instruments support per memory accessory streaming mic attenuation...
            if (instrument1.Memories[0].Adjustments["AudioStreamingMicrophoneEnabledPerMemory"] != null)
            {
                bool adjusterValid = _privateStreamingAccessoryAdjustments.Any(adj => IsInstrumentAdjustmentValid(instrument1, instrument2, adj));

                // If at least one instrument is a mini remote microphone...
                bool isMiniRemoteMic = IsPrivateAccessoryStreamingEnabled(instrument1) || IsPrivateAccessoryStreamingEnabled(instrument2);
                bool isStreamAudio = IsPublicAccessoryStreamingEnabled(instrument1) || IsPublicAccessoryStreamingEnabled(instrument2);

                if (adjusterValid && isMiniRemoteMic)
                {
                    if (instrument1.Memories.Any(memory => !(memory.Adjustments["AudioStreamingMicrophoneEnabledPerMemory"].Position == instrument2.GetMemory(memory.MemoryIndex).Adjustments["AudioStreamingMicrophoneEnabledPerMemory"].Position)))
                    {
                        // Names are the adjustment name with the memory index appended, for every
                        // instrument1 memory, not just those that differ.
                        conflictingAdjNames.AddRange(instrument1.Memories.Select(memory => "AudioStreamingMicrophoneEnabledPerMemory" + memory.MemoryIndex.ToString(CultureInfo.InvariantCulture)));
                        conflictExists = true;
                    }
                }

                // If at least one instrument is a NuanceAudio master aid
                else if (isStreamAudio)
                {
                    if (instrument1.Memories.Any(memory =>
                    {
                        bool masterStreamingMicEnabledPerMemoryDiffers = !(memory.Adjustments["AudioStreamingMicrophoneEnabledPerMemory"].Position == instrument2.GetMemory(memory.MemoryIndex).Adjustments["AudioStreamingMicrophoneEnabledPerMemory"].Position);
                        bool adjMemAandB_Env_NOT_TelephoneOrTelecoil = !memory.MemoryEnvironment.IsAnyTypeOfTelephone() && !instrument2.GetMemory(memory.MemoryIndex).MemoryEnvironment.IsAnyTypeOfTelephone();
                        bool adjMemA_MemoryEnvironment_NOT_AudioStreaming = memory.MemoryEnvironment != MemoryEnvironment.AudioStreaming && !(instrument2.GetMemory(memory.MemoryIndex).MemoryEnvironment == MemoryEnvironment.AudioStreaming);
                        bool adjMemA_Enabled_adjMemB_Enabled = memory.Adjustments["AudioStreamingOverrideEnabled"].Enabled && instrument2.GetMemory(memory.MemoryIndex).Adjustments["AudioStreamingOverrideEnabled"].Enabled;
                        bool adjMemA_adjMemB_Position_Equal_General = memory.Adjustments["AudioStreamingOverrideEnabled"].Position == (int)OverridePosition.General && instrument2.GetMemory(memory.MemoryIndex).Adjustments["AudioStreamingOverrideEnabled"].Position == (int)OverridePosition.General;

                        return masterStreamingMicEnabledPerMemoryDiffers && adjMemAandB_Env_NOT_TelephoneOrTelecoil && adjMemA_MemoryEnvironment_NOT_AudioStreaming && adjMemA_Enabled_adjMemB_Enabled && adjMemA_adjMemB_Position_Equal_General;
                    }))
                    {
                        conflictingAdjNames.AddRange(instrument1.Memories.Select(memory => "AudioStreamingMicrophoneEnabledPerMemory" + memory.MemoryIndex.ToString(CultureInfo.InvariantCulture)));
                        conflictExists = true;
                    }
                }
            }

            //// If instruments support GLOBAL accessory streaming microphone attenuation...
            else if (IsInstrumentAdjustmentValid(instrument1, instrument2, "AccessoryStreamingMicrophoneAttenuation"))
            {
                //// If instruments have a different GLOBAL accessory streaming microphone attenuation...
                if (instrument1.Adjustments["AccessoryStreamingMicrophoneAttenuation"].Position != instrument2.Adjustments["AccessoryStreamingMicrophoneAttenuation"].Position)
                {
                    conflictingAdjNames.Add("AccessoryStreamingMicrophoneAttenuation");
                    conflictExists = true;
                }
            }

            //// If instruments support NUANCE table mic accessory streaming microphone attenuation ...
            if (IsInstrumentAdjustmentValid(instrument1, instrument2, "NuanceTableMicStreamingMicrophoneAttenuation"))
            {
                //// If instruments have a different NUANCE table mic accessory streaming microphone attenuation...
                if (instrument1.Adjustments["NuanceTableMicStreamingMicrophoneAttenuation"].Position != instrument2.Adjustments["NuanceTableMicStreamingMicrophoneAttenuation"].Position)
                {
                    conflictingAdjNames.Add("NuanceTableMicStreamingMicrophoneAttenuation");
                    conflictExists = true;
                }
            }

            return conflictExists;
        }

        /// <summary>
        /// On means position 1; a missing AudioStreamingEnabled counts as off.
        /// </summary>
        private static bool IsPublicAccessoryStreamingEnabled(IAudiologyInstrument instrument)
        {
            const int position_On = 1;
            return (instrument.Adjustments["AudioStreamingEnabled"]?.Position == position_On);
        }

        /// <summary>
        /// True at the first private accessory adjustment at position 1; missing ones count as off.
        /// </summary>
        private static bool IsPrivateAccessoryStreamingEnabled(IAudiologyInstrument instrument)
        {
            foreach (string adjustment in _privateStreamingAccessoryAdjustments)
            {
                const int position_On = 1;
                if (instrument.Adjustments[adjustment]?.Position == position_On)
                {
                    return true;
                }
            }

            return false;
        }

        private static bool SelfLearningConflictExists(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2, out List<string> adjNames)
        {
            adjNames = new List<string>();

            bool conflictExists = DoesInstrumentAdjustmentConflictExist(instrument1, instrument2, "SelfLearningEnable");

            if (conflictExists)
            {
                adjNames.Add("SelfLearningEnable");
            }

            return conflictExists;
        }

        /// <summary>
        /// A memory is passed to the sync service when environments differ, either side is a
        /// phone-streaming sender, or it is telephone or telecoil; without the service no memory
        /// conflict is reported. A differing IncludeLastMemoryInRotation is always added.
        /// </summary>
        public static bool MemoryConflictExists(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2, out List<string> adjNames)
        {
            bool doesConflictExist = false;

            adjNames = new List<string>();
            foreach (IMemory mem in instrument1.Memories)
            {
                // Check the memory environment if it matches and if so make sure that E2E memory sync cares about the memory.  If it does not, make sure that one of the memories is a streaming memory.  This is an edge case.  You imagine the situation in which you have
                // one aid as streaming/streaming frequency transposition and the other without either.  We want to raise a conflict for memory as a front end as a preventative measure, but we don't expect that either of these conditions will ever come
                // out differently.  In this state, we serve up a conflict warning noting memory as incorrect when it's not.
                if ((mem.MemoryEnvironment != instrument2.GetMemory(mem.MemoryIndex).MemoryEnvironment)
                        || IsPhoneStreamingSender(mem)
                        || IsPhoneStreamingSender(instrument2.GetMemory(mem.MemoryIndex))
                        || mem.MemoryEnvironmentType == MemoryEnvironmentType.Telephone
                        || mem.MemoryEnvironmentType == MemoryEnvironmentType.Telecoil)
                {
                    IE2EMemoryEnvironmentSyncService e2eMemoryEnvSyncService = instrument1.GetInstrumentService<IE2EMemoryEnvironmentSyncService>();

                    // The service appends into one shared adjNames list across all memories.
                    if (e2eMemoryEnvSyncService != null && e2eMemoryEnvSyncService.DetermineIfMemoryConflictExists(mem, instrument2.GetMemory(mem.MemoryIndex), adjNames))
                    {
                        doesConflictExist = true;
                    }
                }
            }

            if (IsInstrumentAdjustmentValid(instrument1, instrument2, "IncludeLastMemoryInRotation") && instrument1.Adjustments["IncludeLastMemoryInRotation"].Position != instrument2.Adjustments["IncludeLastMemoryInRotation"].Position)
            {
                adjNames.Add("IncludeLastMemoryInRotation");
                doesConflictExist = true;
            }

            return doesConflictExist;
        }

        /// <summary>
        /// Both checks are gated by the firmware threshold, and Directionality compares only
        /// memories enabled on instrument1.
        /// </summary>
        private static bool DirectionalityConflictExists(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2, out List<string> adjNames)
        {
            bool doesConflictExist = false;
            adjNames = new List<string>();

            if (NeedToSyncDirectionalityAdjustments(instrument1, instrument2))
            {
                // Memory based check
                if (DoesAdjustmentConflictExistInAnyMemory(instrument1, instrument2, "Directionality"))
                {
                    adjNames.Add("Directionality");
                    doesConflictExist = true;
                }

                // Instrument based check
                if (DoesInstrumentAdjustmentConflictExist(instrument1, instrument2, "DirectionalSwitching"))
                {
                    adjNames.Add("DirectionalSwitching");
                    doesConflictExist = true;
                }
            }

            return doesConflictExist;
        }

        /// <summary>
        /// False when either instrument lacks the adjustment, so a missing adjustment never counts
        /// as a conflict.
        /// </summary>
        private static bool DoesInstrumentAdjustmentConflictExist(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2, string adjustmentName)
        {
            if (IsInstrumentAdjustmentValid(instrument1, instrument2, adjustmentName))
            {
                IInstrumentAdjustment ai1Adj = instrument1.Adjustments[adjustmentName];
                IInstrumentAdjustment ai2Adj = instrument2.Adjustments[adjustmentName];

                return ai1Adj.Position != ai2Adj.Position;
            }

            return false;
        }

        private static bool DoesAdjustmentConflictExistInAnyMemory(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2, string memoryAdjustmentName)
        {
            // Only instrument1's Enabled flag is consulted; a memory conflicts when both sides
            // have the adjustment and positions differ.
            return instrument1.Memories.Any(memory =>
            {
                IMemoryAdjustment ai1MemoryAdjustment = memory.Adjustments[memoryAdjustmentName];
                IMemoryAdjustment ai2MemoryAdjustment = instrument2.GetMemory(memory.MemoryIndex).Adjustments[memoryAdjustmentName];

                return memory.Enabled && (ai1MemoryAdjustment != null) && (ai2MemoryAdjustment != null) && !(ai1MemoryAdjustment.Position == ai2MemoryAdjustment.Position);
            });
        }

        /// <summary>
        /// True when both instruments share any one of three features; one feature on each side
        /// does not count.
        /// </summary>
        private static bool SupportsE2E(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2)
        {
            // Instruments must both support ear-to-ear features (Beethoven and Advanced E2E).
            if ((instrument1.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeSixChannelRemoteControl) && instrument2.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeSixChannelRemoteControl))
                || (instrument1.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedE2E) && instrument2.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedE2E))
                || (instrument1.Definition.SupportsAudiologyFeature(AudiologyFeature.ConnexusPremUCF) && instrument2.Definition.SupportsAudiologyFeature(AudiologyFeature.ConnexusPremUCF))
                )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when the instrument supports wireless memory sync, has E2E memory enabled, or has
        /// GMRActiveE2E at Acoustic.
        /// </summary>
        public static bool MemoriesShouldBeSetForE2E(IAudiologyInstrument ai)
        {
            bool e2eMemEnabled = ai.UserControlManager.IsE2EMemoryEnabled;

            IInstrumentAdjustment gmrSoftExtender = ai.Adjustments["GMRActiveE2E"];
            bool gmrActiveIsNotOff = (gmrSoftExtender != null) && (gmrSoftExtender.Position == (int)ActivePosition.Acoustic);
            bool resolveDifferences = ai.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeWirelessMemorySync) || e2eMemEnabled || gmrActiveIsNotOff;

            return resolveDifferences;
        }

        /// <summary>
        /// Master-to-slave copy that returns when either lacks the adjustment. For a linked CROS
        /// pair roles swap when positions differ, and when the slave is LinkedMasterStandAlone and
        /// both positions map to the same taper value, the write is wrapped in an undo transaction
        /// aborted in finally.
        /// </summary>
        private static void UpdateInstrumentAdjustmentPosition(IAudiologyInstrument master, IAudiologyInstrument slave, string adjustmentName)
        {
            if (!IsInstrumentAdjustmentValid(master, slave, adjustmentName))
            {
                return;
            }

            if (slave.Adjustments[adjustmentName].Position != master.Adjustments[adjustmentName].Position)
            {
                if (master.CrosBiCrosDeviceType == CrosBiCrosDeviceType.LinkedMasterStandAlone &&
                    slave.CrosBiCrosDeviceType == CrosBiCrosDeviceType.LinkedSlaveMemoryIndex0)
                {
                    IAudiologyInstrument temp = slave;
                    slave = master;
                    master = temp;
                }

                int desiredPosition = master.Adjustments[adjustmentName].Position;
                IInstrumentAdjustment adjustment = slave.Adjustments[adjustmentName];
                // The slave's taper is indexed by the master's position, so that position must be
                // in range on the slave's taper.
                bool openTransaction = false;

                // When the taper values of both positions are equal, the change is wrapped in an undo transaction that is aborted afterwards.
                if (slave.CrosBiCrosDeviceType == CrosBiCrosDeviceType.LinkedMasterStandAlone && adjustment.Taper[desiredPosition] == adjustment.Taper[adjustment.Position])
                {
                    (slave as AudiologyInstrumentBase).FireUndoTransactionBegin(string.Empty);
                    openTransaction = true;
                }

                try
                {
                    slave.Adjustments[adjustmentName].Position = desiredPosition;
                }
                finally
                {
                    if (openTransaction)
                    {
                        (slave as AudiologyInstrumentBase).FireUndoTransactionAbort();
                    }
                }
            }
        }

        /// <summary>
        /// Writes only when the position differs; there is no validity check, so the adjustment
        /// must exist.
        /// </summary>
        private static void UpdateInstrumentAdjustmentPosition(IAudiologyInstrument instrument, string adjustmentName, int position)
        {
            if (instrument.Adjustments[adjustmentName].Position != position)
            {
                instrument.Adjustments[adjustmentName].Position = position;
            }
        }

        /// <summary>
        /// Per-memory master-to-slave copy, skipped when either memory or adjustment is missing.
        /// </summary>
        private static void UpdateMemoryAdjustmentPosition(IMemory master, IMemory slave, string adjustmentName)
        {
            if (IsMemoryAdjustmentValid(master, slave, adjustmentName))
            {
                int correctPosition = master.Adjustments[adjustmentName].Position;
                IAdjustment slaveAjustment = slave.Adjustments[adjustmentName];

                if (slaveAjustment.Position != correctPosition)
                {
                    slaveAjustment.Position = correctPosition;
                }
            }
        }

        /// <summary>
        /// Names are refreshed only when the slave memory was telephone-type before and still is;
        /// nothing happens if no naming service is exposed.
        /// </summary>
        private static void SyncCM3MemoryNameWithOtherAidIfNecessary(IMemory slaveMemory, MemoryEnvironment oldSlaveMemoryEnvironment)
        {
            if (EnumExtensions.GetMemoryEnvironmentType(slaveMemory.MemoryEnvironment) == MemoryEnvironmentType.Telephone
                && EnumExtensions.GetMemoryEnvironmentType(oldSlaveMemoryEnvironment) == MemoryEnvironmentType.Telephone)
            {
                IMemoryEnvironmentNamingService memoryEnvironmentNamingService = slaveMemory.ParentInstrument.ExternalServices.GetService<IMemoryEnvironmentNamingService>();

                if (memoryEnvironmentNamingService != null)
                {
                    memoryEnvironmentNamingService.RefreshMemoryNames();
                }
            }
        }

        /// <summary>
        /// Returns only when neither has hearing compatibility, so one side having it is enough.
        /// Mismatched BNR support or tier turns BNR off everywhere first; then every master memory
        /// index is resolved and the slave's E2E directionality refreshes.
        /// </summary>
        private static void ResolveBNRandMNR(IAudiologyInstrument master, IAudiologyInstrument slave)
        {
            if (!master.Has(AudiologyFeature.RomeHearingCompatibility) && !slave.Has(AudiologyFeature.RomeHearingCompatibility))
            {
                return;
            }

            if (!master.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeBNRV1_4) ||
                !slave.Definition.SupportsAudiologyFeature(AudiologyFeature.RomeBNRV1_4) ||
                master.Definition.AudiologyInstrumentConfig.ProductFamily.Tier() != slave.Definition.AudiologyInstrumentConfig.ProductFamily.Tier())
            {
                TurnOffAndDisableBNRAdjustments(master);
                TurnOffAndDisableBNRAdjustments(slave);
            }

            foreach (IMemory memory in master.GetAllMemories())
            {
                ResolveBNRandMNROnMemory(master, slave, memory.MemoryIndex);
            }

            RefreshE2EDirectionalityEnabledState(slave);
        }

        private static void TurnOffAndDisableBNRAdjustments(IAudiologyInstrument ai)
        {
            foreach (IMemory memory in ai.GetAllMemories())
            {
                if (memory.Adjustments["BinauralNoiseReductionEnabled"] is IBinauralNoiseReductionAdjustment bnrAdj)
                {
                    // Uses the Position setter, unlike TurnBNROffAndDisable, which uses
                    // SetPositionInternally.
                    bnrAdj.Position = (int)BinauralNoiseReductionPosition.Off;
                    bnrAdj.RefreshEnabledState();
                }
            }
        }

        private static void RefreshE2EDirectionalityEnabledState(IAudiologyInstrument ai)
        {
            if (ai.Adjustments["E2EDynamicDirectionalityEnabled"] is IRefreshEnabledState e2eDynDirEnRefresh)
            {
                e2eDynDirEnRefresh.RefreshEnabledState();
            }
        }

        /// <summary>
        /// Requires both memories, all four adjustments and equal MNR taper sizes. When BNR
        /// differs, master On over slave Off takes the smaller non-zero MNR on both, and slave On
        /// over master Off with master MNR Off turns slave MNR Off; the slave then takes the
        /// master's BNR. Matching BNR above Off copies MNR master to slave.
        /// </summary>
        private static void ResolveBNRandMNROnMemory(IAudiologyInstrument master, IAudiologyInstrument slave, int memoryIndex)
        {
            IMemory masterMemory = master?.GetMemory(memoryIndex);
            IMemory slaveMemory = slave?.GetMemory(memoryIndex);

            if (masterMemory == null || slaveMemory == null)
            {
                return;
            }

            var bnrAdj_master = masterMemory.Adjustments["BinauralNoiseReductionEnabled"] as IBinauralNoiseReductionAdjustment;
            var mnrAdj_master = masterMemory.Adjustments["MonauralNoiseReduction"] as IMonauralNoiseReductionAdjustment;
            var bnrAdj_slave = slaveMemory.Adjustments["BinauralNoiseReductionEnabled"] as IBinauralNoiseReductionAdjustment;
            var mnrAdj_slave = slaveMemory.Adjustments["MonauralNoiseReduction"] as IMonauralNoiseReductionAdjustment;

            if (mnrAdj_master == null || mnrAdj_slave == null || bnrAdj_master == null || bnrAdj_slave == null)
            {
                return;
            }

            if (mnrAdj_master.Taper.Count != mnrAdj_slave.Taper.Count)
            {
                return;
            }

            if (bnrAdj_slave.Position != bnrAdj_master.Position)
            {
                int slaveBnrPos = bnrAdj_slave.Position;

                if (slaveBnrPos == (int)BinauralNoiseReductionPosition.Off && bnrAdj_master.Position == (int)BinauralNoiseReductionPosition.On)
                {
                    // Example: master MNR 0 and slave 2 set both to 2; master 3 and slave 1 set
                    // both to 1.
                    int requiredMnrPosition = MinGreaterThanZero(mnrAdj_master.Position, mnrAdj_slave.Position);
                    mnrAdj_master.Position = requiredMnrPosition;
                    mnrAdj_slave.Position = requiredMnrPosition;
                }
                else if (slaveBnrPos == (int)BinauralNoiseReductionPosition.On &&
                         bnrAdj_master.Position == (int)BinauralNoiseReductionPosition.Off &&
                         mnrAdj_master.Position == (int)NoiseReductionPosition.Off) //////BNR fitting has priority)
                {
                    mnrAdj_slave.Position = (int)NoiseReductionPosition.Off;
                }

                bnrAdj_slave.Position = bnrAdj_master.Position;
            }
            else if (bnrAdj_master.Position > (int)BinauralNoiseReductionPosition.Off)
            {
                if (mnrAdj_slave.Position != mnrAdj_master.Position)
                {
                    mnrAdj_slave.Position = mnrAdj_master.Position;
                }
            }

            // All four adjustments refresh their enabled states on every path past the guards,
            // even when nothing changed.
            bnrAdj_master.RefreshEnabledState();
            bnrAdj_slave.RefreshEnabledState();

            mnrAdj_master.RefreshEnabledState();
            mnrAdj_slave.RefreshEnabledState();
        }

        /// <summary>
        /// Min of two numbers. If there's a 0 then disregard that number.
        /// </summary>
        /// <param name="a">A number</param>
        /// <param name="b">B number</param>
        /// <returns>The min of A and B, or 1 if both A and B are 0.</returns>
        private static int MinGreaterThanZero(int a, int b)
        {
            // Example traces: (2, 5) gives 2, (0, 5) gives 5, and (-1, 0) gives 1.
            if (a > 0 && b > 0)
            {
                return Math.Min(a, b);
            }
            else if (a <= 0 && b > 0)
            {
                return b;
            }
            else if (b <= 0 && a > 0)
            {
                return a;
            }
            else
            {
                return 1;
            }
        }
    }
}
