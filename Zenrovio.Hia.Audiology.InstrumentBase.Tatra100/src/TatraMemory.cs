/*
 * Implements one hearing-aid memory (program) for a family of instruments by reading and writing
 * firmware parameters through the parent HIAInstrument and keeping adjustment positions in step
 * with those parameters. The central routine,
 * SyncTelecoilAndDirectionalAdjustmentsAndSetInputParameters, runs in three stages: it derives a
 * snapshot of input, coil and directional flags from parameters, optionally rewrites parameters to
 * a canonical layout for that snapshot, and then sets adjustment positions from the snapshot. The
 * other members write further parameter groups: directivity indexes, default thresholds, feedback
 * handling, coil and telephone switching and beep tones. They also forward environment and
 * memory-sync events to feature notification centers. MemoryIndex, the firmware memory type
 * derived from it and the global MemorySetting parameter are shared state that several of these
 * paths read and write.
 */
using System;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.InstrumentCommands;
using static Zenrovio.Hia.Audiology.Instrument.MemoryBase;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.NonAcoustic;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    // ReSharper disable once ClassWithVirtualMembersNeverInherited.Global : implementation for Hermes and subsequent instruments.
    public class TatraMemory : HIAMemory
    {
        /// <summary>
        /// Reserve gain is the first taper entry minus the current value of the
        /// VirtualVolumeControl adjustment. For example, Taper[0] = 12 and Value = 5 give 7. A
        /// memory without that adjustment throws instead of returning a value.
        /// </summary>
        public override float VirtualVolumeControlReserveGain
        {
            get
            {
                if (Adjustments["VirtualVolumeControl"] != null)
                {
                    return (float)Adjustments["VirtualVolumeControl"].Taper[0] - (float)Adjustments["VirtualVolumeControl"].Value;
                }
                throw new AudiologyException("This memory has no virtual volume control.");
            }
        }

        /// <summary>
        /// Maps a requested command interface to a concrete command object. For any type other than
        /// IMemorySetEnvironmentCommand it returns default(T), which is null for an interface type.
        /// </summary>
        private static class TatraMemoryCommandBuilder
        {
            /// <summary>
            /// The flag picks between the two set-environment command classes. Each returned object
            /// is cast first to IInstrumentCommand and then to T, which succeeds because both
            /// classes implement the requested interface.
            /// </summary>
            public static T BuildCommand<T>(bool instrumentIsNonAcoustic) where T : IInstrumentCommand
            {
                if (typeof(T) == typeof(IMemorySetEnvironmentCommand))
                {
                    if (instrumentIsNonAcoustic)
                    {
                        return (T)(IInstrumentCommand)new TatraMemoryNonAcousticSetEnvironmentCommand();
                    }
                    return (T)(IInstrumentCommand)new MemoryBaseSetEnvironmentCommand();
                }
                return default(T);
            }
        }

        /// <summary>
        /// Set-environment command variant that hands both the pre-change processing and the
        /// target-match test to SpecialTargetMatchProcessor in place of the base behaviour.
        /// </summary>
        private class TatraMemoryNonAcousticSetEnvironmentCommand : MemoryBaseSetEnvironmentCommand
        {
            /// <summary>
            /// Runs before the environment-changed event is raised, so special target rationales
            /// are applied to the memory before listeners see the new environment.
            /// </summary>
            protected override void DoProcessingBeforeFireEnvironmentChanged(IMemory memory, MemoryEnvironment nextMemoryEnvironment, bool isBinauralOperation)
            {
                SpecialTargetMatchProcessor.DoProcessingForSpecialTargetRationales(memory, nextMemoryEnvironment, isBinauralOperation);
            }

            /// <summary>
            /// Decides target matching through SpecialTargetMatchProcessor using the target
            /// environment and the instrument rather than the base rule.
            /// </summary>
            public override bool IsTargetMatchedOnExecute(MemoryEnvironment targetMemoryEnvironment, IAudiologyInstrument instrument)
            {
                return SpecialTargetMatchProcessor.IsTargetMatchedOnProcess(targetMemoryEnvironment, instrument);
            }
        }

        /// <summary>
        /// Directivity index tables, paired as KEMAR and free-field (FF) per device style group and
        /// indexed by the index passed to RecalculateDirectivityIndexes. The tables differ in
        /// length (two to four entries), so the valid index range depends on the style chosen.
        /// </summary>
        private readonly double[] m_bteFF_DI = new[] { 0d, 4.1d, 3d, 4.7d };
        private readonly double[] m_bteKEMAR_DI = new[] { -1.3d, 3.9d };
        private readonly double[] m_halfshellFF_DI = new[] { 0d, 6d, 5.7d, 6d };
        private readonly double[] m_halfsshellKEMAR_DI = new[] { 0.2d, 5.4d, 5.6d };
        private readonly double[] m_iteFF_DI = new[] { 0d, 5.6d, 5.3d, 5.5d };
        private readonly double[] m_iteKEMAR_DI = new[] { 0.3d, 5.1d, 5.2d };
        private readonly double[] m_lowprofileFF_DI = new[] { 0d, 5.6d, 5.3d, 5.5d };
        private readonly double[] m_lowprofileKEMAR_DI = new[] { 0.3d, 5.3d, 5.1d, 5.2d };
        /// <summary>
        /// Gets the number of possible DSP channels for the device type
        /// </summary>
        /// <value>
        /// The DSP channel count.
        /// </value>
        public override int DSPChannelCount => 16;

        /// <summary>
        /// Chooses one KEMAR/free-field pair from the tables by the instrument's configured Style
        /// and stores it through SetDirectivityIndexValues. Both values start as NaN, so a style
        /// matched by no branch stores NaN for both. The index must be lower than both chosen
        /// tables' lengths, or the array access throws. For RIC and the B100/B200/CROS styles, that
        /// means 0 or 1, because the BTE KEMAR table has two entries.
        /// </summary>
        protected override void RecalculateDirectivityIndexes(int index)
        {
            Style deviceStyle = m_parentInstrument.Definition.AudiologyInstrumentConfig.Style;
            double kemarDI = double.NaN;
            double fieldDI = double.NaN;

            // The RIC styles, the half-shell styles, ITE and ITC each map to their own table pair.
            // Every remaining style goes to the default branch.
            switch (deviceStyle)
            {
                case Style.TT_RIC:
                case Style.QX_RIC:
                case Style.RT_RIC:
                case Style.YT_RIC:
                case Style.RIC_Marti:
                case Style.RIC_Valencia:
                    kemarDI = m_bteKEMAR_DI[index];
                    fieldDI = m_bteFF_DI[index];
                    break;
                case Style.HS4:
                case Style.HS2_E2E:
                case Style.HS3_Lynx:
                case Style.HS1_VRS:
                    kemarDI = m_halfsshellKEMAR_DI[index];
                    fieldDI = m_halfshellFF_DI[index];
                    break;
                case Style.ITE:
                    kemarDI = m_iteKEMAR_DI[index];
                    fieldDI = m_iteFF_DI[index];
                    break;
                case Style.ITC:
                    kemarDI = m_lowprofileKEMAR_DI[index];
                    fieldDI = m_lowprofileFF_DI[index];
                    break;
                default:
                    // Within the default branch, only B100, B200 and CROS reuse the BTE tables.
                    // Any other style keeps both values at NaN.
                    if (m_parentInstrument.Definition.AudiologyInstrumentConfig.Style == Style.B100 ||
                        m_parentInstrument.Definition.AudiologyInstrumentConfig.Style == Style.B200 ||
                        m_parentInstrument.Definition.AudiologyInstrumentConfig.Style == Style.CROS)
                    {
                        kemarDI = m_bteKEMAR_DI[index];
                        fieldDI = m_bteFF_DI[index];
                    }
                    break;
            }
            // Called on every path, including those that leave NaN, so the stored indexes are
            // always replaced.
            SetDirectivityIndexValues(kemarDI, fieldDI);
        }

        /// <summary>
        /// Writes firmware parameters for the new enabled state before the base class records it.
        /// Invisible memories skip all parameter writes and only reach the base call.
        /// </summary>
        protected override void SetEnabled(bool newValue)
        {
            var parentInstrument = (HIAInstrument)ParentInstrument;

            if (Visible)
            {
                // Program_Index is written only when this memory controls its own enable flag and
                // the parameter is defined for this memory index. Enabling an auto-streaming
                // memory skips this write.
                if (IsMemoryEnableControlledByMemory(newValue))
                {
                    if (parentInstrument.GetParamDefinition(MemoryTypeID.Hearing_Program, ParamIdentifier.Program_Index, m_memoryIndex) != null)
                    {
                        parentInstrument.SetParamValue(MemoryTypeID.Hearing_Program, ParamIdentifier.Program_Index, m_memoryIndex, (newValue ? 1 : 0));
                    }
                }
                // Set number of memories available.
                double newMemoriesAvailableValue = newValue ? 1 : 0;
                // MemAvailableForUser is written only when it is defined and differs from the
                // target (1 when enabling, 0 when disabling). Repeated calls with the same value
                // therefore make no further writes and no further counter calls.
                if (parentInstrument.GetParamDefinition(MemoryTypeID.Hearing_Program, ParamIdentifier.MemAvailableForUser, m_memoryIndex) != null &&
                    parentInstrument.GetParamValue(MemoryTypeID.Hearing_Program, ParamIdentifier.MemAvailableForUser, m_memoryIndex) != newMemoriesAvailableValue)
                {
                    parentInstrument.SetParamValue(MemoryTypeID.Hearing_Program, ParamIdentifier.MemAvailableForUser, m_memoryIndex, newMemoriesAvailableValue);
                    // Reached whenever the availability parameter actually changes, in either
                    // direction.
                    parentInstrument.IncrementAvailablePrograms();
                }
            }
            // Runs last, so any base-class work on the enabled state happens after the firmware
            // parameters are written.
            base.SetEnabled(newValue);
        }

        /// <summary>
        /// Returns false only when this is an auto-streaming memory and it is being enabled. Every
        /// other combination returns true, and overrides can change this rule.
        /// </summary>
        protected virtual bool IsMemoryEnableControlledByMemory(bool newValue)
        {
            return !(IsAutoStreamingMemory && newValue);
        }

        /// <summary>
        /// Instruments that support HAS_SOUND_RECORDER_AND_PLAYER get the command that routes
        /// through SpecialTargetMatchProcessor; all others get MemoryBaseSetEnvironmentCommand.
        /// </summary>
        protected override IMemorySetEnvironmentCommand CreateSetEnvironmentCommand()
        {
            return TatraMemoryCommandBuilder.BuildCommand<IMemorySetEnvironmentCommand>(ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.HAS_SOUND_RECORDER_AND_PLAYER));
        }

        /// <summary>
        /// Base threshold handling runs first and catalog defaults are written afterwards, so for
        /// the threshold parameters the defaults touch, the default values are what remain.
        /// </summary>
        public override void UpdateThresholds(MemoryEnvironment memoryEnvironment)
        {
            base.UpdateThresholds(memoryEnvironment);

            SetThresholdsToDefaults();
        }

        /// <summary>
        /// Writes product-catalog compression threshold defaults into both the unadjusted and
        /// adjusted hearing-threshold parameters of every DSP channel in this memory. It skips all
        /// writes when the instrument is not in its fitting state, or when the channel or
        /// LowThreshold data needed to find the defaults is absent.
        /// </summary>
        private void SetThresholdsToDefaults()
        {
            IAudiologyInstrument audiologyInstrument = ParentInstrument;
            HIAInstrument hiaInstrument = (HIAInstrument)audiologyInstrument;
            MemoryTypeID memoryType = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex);
            var engInstrument = (EngineeringInstrument)hiaInstrument;
            var audMda = audiologyInstrument.IdentityMDA as AudiologyIdentityMdaV1;

            // Stops early only when the identity data is AudiologyIdentityMdaV1 and its AidState
            // is anything other than FittingState. Identity data of another type gives null here
            // and the method continues.
            if (audMda != null && audMda.AidState != AidStateEnum.FittingState)
            {
                return; //Don't change default thresholds if the instrument is configured.
            }

            // Instruments differ in their channel config - they may be non-existent
            if (Channels == null || Channels.Count < 1)
            {
                return; //Don't assume there is a channel available here - device types may not have it.
            }

            // Only the first channel's LowThreshold adjustment is consulted to fetch the defaults,
            // which are then applied to all channels.
            IChannelAdjustment compressionThresholdService = Channels.First().Adjustments["LowThreshold"];

            if (compressionThresholdService == null)
            {
                return;
            }
            var hiaLowThreshold = compressionThresholdService as HIALowThresholdAdjustment;
            if (hiaLowThreshold == null)
            {
                return;
            }
            // Past the early returns, missing catalog values mean the instrument is set up for
            // thresholds but holds no data, so the method throws rather than writing nothing.
            double[] compValues = hiaLowThreshold.DefaultCompressionThresholdsValuesFromProductCatalog;
            if (compValues == null || compValues.Length == 0)
            {
                throw new AudiologyException(
                    "No CompressionThreshold parameters found for this instrument. It appears the instrument has not been initialized correctly");
            }

            // Iterates the channels of the memory returned by GetMemory(MemoryIndex), not this
            // object's own Channels collection used above.
            foreach (HIAChannel c in hiaInstrument.GetMemory(MemoryIndex).Channels)
            {
                foreach (HIAChannelFrequency dspChannel in c.DSPChannels)
                {
                    // The DSP channel index is used both as the parameter channel and as the
                    // catalog array position. For example, DSP channel 5 gets compValues[5] in
                    // both parameters, so the array must cover the highest DSP channel index or
                    // the access throws.
                    hiaInstrument.SetParamValue(memoryType, ParamIdentifierAcoustic.UnadjustedHearingThreshold, dspChannel.ChannelIndex, compValues[dspChannel.ChannelIndex]);
                    hiaInstrument.SetParamValue(memoryType, ParamIdentifierAcoustic.AdjustedHearingThreshold, dspChannel.ChannelIndex, compValues[dspChannel.ChannelIndex]);
                }
            }
        }

        /// <summary>
        /// Only for product families that IsParisOrNewer accepts: it points the max-stable-gain
        /// curve handler at this memory and, if that memory shows feedback potential, moves the
        /// feedback bands below the max-stable-gain curve.
        /// </summary>
        public override void AutoAdjustGainIfNecessary()
        {
            if (ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer())
            {
                IMaxStableGainCurveHandler msgCurveHandler = ParentInstrument.MaxStableGainCurveHandler;

                // The handler's CurrentMemoryIndex is shared by all memories, so the temporary
                // change is wrapped in a disposable transaction built from the handler and
                // disposed when the block exits, including on an exception.
                using (new PreserveMemoryIndexForMSGCurveHandlerTransaction(msgCurveHandler))
                {
                    msgCurveHandler.CurrentMemoryIndex = MemoryIndex;
                    if (msgCurveHandler.DoesFeedbackPotentialExistForCurrentMemory)
                    {
                        msgCurveHandler.MoveFeedbackBandsBelowMSG();
                    }
                }
            }
        }


        /// <summary>
        /// Returns true only when it switches the mid-frequency management adjustment on for this
        /// memory. The base result is computed but not used in the returned value.
        /// </summary>
        public override bool ReduceFeedbackUsingFBCMidFrequencyManagement()
        {
            base.ReduceFeedbackUsingFBCMidFrequencyManagement();
            
            // Any one of these ends the method with false: the instrument lacks the datalog-based
            // feedback feature, the memory is in the EXTENDED environment, or the mid-frequency
            // management adjustment is disabled.
            if (!ParentInstrument.Has(AudiologyFeature.FEEDBACK_CANCEL_DATALOG_BASED_ADJUSTMENT) ||
                MemoryEnvironment == MemoryEnvironment.EXTENDED ||
                !Adjustments["FeedbackCancellationMidFrequencyManagement"].Enabled)
            {
                return false;
            }

            IMaxStableGainCurveHandler msgCurveHandler = ParentInstrument.MaxStableGainCurveHandler;

            // Same scoped switch of the shared handler's memory index as in
            // AutoAdjustGainIfNecessary, so the check below runs for this memory.
            using (new PreserveMemoryIndexForMSGCurveHandlerTransaction(msgCurveHandler))
            {
                msgCurveHandler.CurrentMemoryIndex = MemoryIndex;
                // Position 1 is set only when the handler reports that a mid-frequency change
                // lowers feedback potential. Otherwise the adjustment keeps its current position.
                if (msgCurveHandler.DoesAMidFrequencyManagementChangeReduceFeedbackPotentialForCurrentMemory)
                {
                    Adjustments["FeedbackCancellationMidFrequencyManagement"].Position = 1;
                    return true;
                }

                return false;
            }
        }


        /// <summary>
        /// Returns the low edge of DSP channel 3 and the high edge of DSP channel 4 across all
        /// channels, truncated to int. A side whose DSP channel is not found stays 0. For example,
        /// if channel 3 spans 1000–1500 Hz and channel 4 spans 1500–2000 Hz, the result is (1000,
        /// 2000).
        /// </summary>
        public override (int, int) GetMidFrequencyManagementFrequencyRange()
        {
            int lowFrequency = 0, highFrequency = 0;
            foreach (var c in Channels)
            {
                foreach (var dspChannel in ((HIAChannel)c).DSPChannels)
                {
                    // If several channels contain DSP channel 3 or 4, the last one visited wins,
                    // because later matches overwrite earlier ones.
                    if (dspChannel.ChannelIndex == 3)
                    {
                        lowFrequency = (int)dspChannel.LowFrequency;
                    }
                    if (dspChannel.ChannelIndex == 4)
                    {
                        highFrequency = (int)dspChannel.HighFrequency;
                        // The break leaves only the inner DSP loop; the outer loop still visits
                        // the remaining channels.
                        break;
                    }

                }
            }

            return (lowFrequency, highFrequency);
        }

        /// <summary>
        /// Sends this memory's index and the target-match result to the environment-update
        /// notification center. Nothing happens when there is no FeatureBuilder or no such center.
        /// </summary>
        protected override void PerformFeatureMemoryEnvironmentActions(bool isTargetMatch)
        {
            var tatraInstrument = (TatraInstrument)ParentInstrument;
            if (tatraInstrument.FeatureBuilder != null)
            {
                var environmentUpdateFeatureNotificationCenter = tatraInstrument.FeatureBuilder.GetFeatureNotificationCenter<IMemoryEnvironmentUpdateNotification>();
                // The null-conditional call makes an unregistered notification type a silent
                // no-op.
                environmentUpdateFeatureNotificationCenter?.BroadcastEnvironmentUpdatedNotification(MemoryIndex, isTargetMatch);
            }
        }

        /// <summary>
        /// Copies the fitted settings from the active memory to RAM_Active
        /// </summary>
        public void CopyToRAM_Active()
        {
            // ParentInstrument is expected to be a TatraInstrument; the following casts and member
            // calls rely on that.
            var inst = ParentInstrument as TatraInstrument;
            var engInstrument = (EngineeringInstrument)((HIAInstrument)inst);
            // Serializes every parameter of this memory's firmware memory type, rewrites the
            // serialization's memory type to RAM_Active, and deserializes it, so RAM_Active
            // receives the same parameter values.
            var memsrc = engInstrument.SerializeParametersByMemoryType(inst.GetMemoryType(CommonAdjustmentFunctions.GetFirmwareMemory(m_memoryIndex)));
            engInstrument.DeserializeParameters(EngineeringInstrument.ConvertSerializationToMemoryType(MemoryTypeID.RAM_Active, memsrc));
        }

        /// <summary>
        /// With trusted = true, parameters are only read and adjustments are set from them. With
        /// false, the parameters are first rewritten to the canonical layout for the detected
        /// state. Positions are always set from the snapshot taken before the writes; the update
        /// step can change that snapshot's flags, for example forcing omni on SUPPORT_OMNI
        /// instruments.
        /// </summary>
        protected override void SyncTelecoilAndDirectionalAdjustmentsAndSetInputParameters(bool trusted)
        {
            var currentSyncTelecoilValue = GetTelecoilAndDirectionalAdjustmentState();
            if (!trusted)
            {
                SyncTelecoilAndDirectionalHelper newUpdatedValues = GetTelecoilAndDirectionalAdjustmentNewStateFromCurrentState(currentSyncTelecoilValue);
                UpdateTelecoilAndDirectionalAdjustmentBasedOnStates(currentSyncTelecoilValue, newUpdatedValues);
            }
            SetAdjustmentPositionsFromCurrentState(currentSyncTelecoilValue, trusted);
        }

        /// <summary>
        /// Snapshot of input, coil and directional parameter values (doubles as read from or
        /// written to firmware) plus derived mode flags. The flags are not mutually exclusive: coil
        /// flags can coexist with directional flags set from a saved directionality type.
        /// </summary>
        class SyncTelecoilAndDirectionalHelper
        {
            public double InputEnableSecondary { set; get; }
            public double InputEnableSecondary1 { set; get; }
            public double InputEnableSecondary2 { set; get; }
            public double InputSelectMain { set; get; }
            public double InputSelectSecondary { set; get; }
            public double InputSelectSecondary1 { set; get; }
            public double InputSelectSecondary2 { set; get; }
            public double TelecoilEnable { set; get; }
            public double DirectionalityEnable { set; get; }
            public double AutoDirectionalEnable { set; get; }
            public double InputSignalWeightingFactor { set; get; }
            public double MemoryIndexToSwitchToWhenMagnetDetected { set; get; }
            public bool StateCoilOnly { set; get; }
            public bool StateCoilWithEnableMT { set; get; }
            public bool StateOmni { set; get; }
            public bool StateDirectionalStatic { set; get; }
            public bool StateDirectionalDynamic { set; get; }
            public bool StateDirectionalATR { set; get; }
            public bool StateDirectionalAdaptive { set; get; }
            public double InputEnablePrimary { set; get; }
        }

        /// <summary>
        /// Reads this memory's input, branch and directionality parameters and derives the mode
        /// flags. It makes no parameter writes; it reads parameters and adjustments, and it may
        /// clamp the magnet memory index inside the returned snapshot.
        /// </summary>
        private SyncTelecoilAndDirectionalHelper GetTelecoilAndDirectionalAdjustmentState()
        {
            SyncTelecoilAndDirectionalHelper state = new SyncTelecoilAndDirectionalHelper();
            HIAInstrument hia = (HIAInstrument)ParentInstrument;
            MemoryTypeID memoryType = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex);
            MemoryAdjustments adjustments = Adjustments;

            // Input2Enable and Input2CodeName are read on channels 0–2. Enable on channel 2 is
            // read only when defined and otherwise stays 0, while the code name on channel 2 is
            // read unconditionally.
            state.InputEnablePrimary = hia.GetParamValue(memoryType, ParamIdentifier.InputEnable, channelIndex: 0);
            state.InputEnableSecondary = hia.GetParamValue(memoryType, ParamIdentifier.Input2Enable, channelIndex: 0);
            state.InputEnableSecondary1 = hia.GetParamValue(memoryType, ParamIdentifier.Input2Enable, channelIndex: 1);
            state.InputEnableSecondary2 = 0d;
            if (hia.GetParamDefinition(memoryType, ParamIdentifier.Input2Enable, channelIndex: 2) != null)
            {
                state.InputEnableSecondary2 = hia.GetParamValue(memoryType, ParamIdentifier.Input2Enable, channelIndex: 2);
            }


            state.InputSelectMain = hia.GetParamValue(memoryType, ParamIdentifier.InputCodeName, channelIndex: 0);
            state.InputSelectSecondary = hia.GetParamValue(memoryType, ParamIdentifier.Input2CodeName, channelIndex: 0);
            state.InputSelectSecondary1 = hia.GetParamValue(memoryType, ParamIdentifier.Input2CodeName, channelIndex: 1);
            state.InputSelectSecondary2 = hia.GetParamValue(memoryType, ParamIdentifier.Input2CodeName, channelIndex: 2);

            state.TelecoilEnable = hia.GetParamValue(memoryType, ParamIdentifier.InputBranch2SigmaMuthresholdEnable, channelIndex: 0);
            state.DirectionalityEnable = 0d;
            state.AutoDirectionalEnable = 0d;
            state.InputSignalWeightingFactor = 0d;

            bool baseInputParamAlreadySet = false;
            // Instruments with position-based directionality store a directionality type number.
            // It is translated straight into flags, and the later generic flag logic is skipped.
            if (ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DIRECTIONAL_WITH_POSITION_ADJUSTMENT))
            {
                if (adjustments["Directionality"] != null)
                {
                    // In this branch, the stored type maps as follows: 0 is omni, 1 is static and
                    // 3 is dynamic. Type 2 is adaptive only when IsAdaptiveDirectional equals 1
                    // and ADAPTIVE_DIRECTIONAL is supported; otherwise it is dynamic. Any other
                    // value sets no flag.
                    var savedDirType = hia.GetParamValue(memoryType, ParamIdentifier.DirectionalityTypePrototypeB100B200, channelIndex: 0);
                    if (ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ADAPTIVE_DIRECTIONAL_SUPPORTED))
                    {
                        var adaptDirEnable = hia.GetParamValue(memoryType, ParamIdentifier.IsAdaptiveDirectional, channelIndex: 0);
                        switch ((int)savedDirType)
                        {
                            case 0:
                                state.StateOmni = true;
                                break;
                            case 1:
                                state.StateDirectionalStatic = true;
                                break;
                            case 2:
                            {
                                if (adaptDirEnable == 1.0d &&
                                    ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ADAPTIVE_DIRECTIONAL))
                                {
                                    state.StateDirectionalAdaptive = true;
                                }
                                else
                                {
                                    state.StateDirectionalDynamic = true;
                                }
                                break;
                            }
                            case 3:
                                state.StateDirectionalDynamic = true;
                                break;
                        }
                    }
                    else
                    {
                        // Without ADAPTIVE_DIRECTIONAL_SUPPORTED, type 2 always maps to adaptive.
                        switch ((int)savedDirType)
                        {
                            case 0:
                                state.StateOmni = true;
                                break;
                            case 1:
                                state.StateDirectionalStatic = true;
                                break;
                            case 2:
                                state.StateDirectionalAdaptive = true;
                                break;
                            case 3:
                                state.StateDirectionalDynamic = true;
                                break;
                        }
                    }
                    // Set only when the Directionality adjustment exists. Without it, the generic
                    // branch below still runs even on position-adjustment instruments.
                    baseInputParamAlreadySet = true;
                }
            }
            else if (((HIAInstrument)ParentInstrument).Definition.SupportsCircuitFeature(CircuitFeatures.RATE_OF_CHANGE))
            {
                // RATE_OF_CHANGE instruments expose separate directional and auto-directional
                // enables. The weighting factor is read only when defined, otherwise it stays 0.
                state.DirectionalityEnable = hia.GetParamValue(memoryType, ParamIdentifier.Directionality, channelIndex: 0);
                state.AutoDirectionalEnable = hia.GetParamValue(memoryType, ParamIdentifier.IsAutoDirectional, channelIndex: 0);

                if (hia.GetParamDefinition(memoryType, ParamIdentifier.InputSignalWeightingFactor, channelIndex: 0) != null)
                {
                    // B100/B200/CROS:
                    state.InputSignalWeightingFactor = hia.GetParamValue(memoryType, ParamIdentifier.InputSignalWeightingFactor, channelIndex: 0);
                }
            }

            var memory = ((HIAInstrument)ParentInstrument).GetMemory(MemoryIndex);
            // The global MemorySetting value names the memory to switch to when a magnet is
            // detected. TurnTelephoneSwitchParametersOnOrOff writes the same parameter.
            state.MemoryIndexToSwitchToWhenMagnetDetected = hia.GetParamValue(MemoryTypeID.Global_Parameters, ParamIdentifier.MemorySetting);

            // Ensure Beacon special atr always on.
            bool specialTargetATRState = ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BEACON_ENV_TARGET_MATCH) &&
                                         (memory.TargetMemoryEnvironment == MemoryEnvironment.XLOUD ||
                                          memory.TargetMemoryEnvironment == MemoryEnvironment.Television);

            bool specialTargetLoopATRState = memory.TargetMemoryEnvironment == MemoryEnvironment.TelecoilLoop;

            // Values outside the base memory range fall back to 0. For example, with 4 base
            // memories a stored 5 becomes 0.
            if (state.MemoryIndexToSwitchToWhenMagnetDetected >= ParentInstrument.BaseMemories.Count())
            {
                state.MemoryIndexToSwitchToWhenMagnetDetected = 0;
            }

            state.StateCoilOnly = false;
            state.StateCoilWithEnableMT = false;
            bool processBaseInputParams;
            // Coil detection applies only when a TelecoilEnabled or AutocoilEnabled adjustment
            // exists. Then either the coil parameter equal to 1 or a TelecoilLoop target
            // environment counts as coil on.
            if ((adjustments["TelecoilEnabled"] != null || adjustments["AutocoilEnabled"] != null))
            {
                // With coil on, an enabled primary input (value 1) means coil plus microphone
                // (coil with MT); otherwise it is coil only.
                if (state.TelecoilEnable == 1d || specialTargetLoopATRState)
                {
                    if (state.InputEnablePrimary == 1d)
                    {
                        state.StateCoilWithEnableMT = true;
                    }
                    else
                    {
                        state.StateCoilOnly = true;
                    }
                    processBaseInputParams = false; //Because treating coil as case to disable base input processing.
                    state.StateOmni = false;
                }
                else
                {
                    processBaseInputParams = true;
                }
            }
            else
            {
                processBaseInputParams = true;
            }

            // Generic directional flags are derived only when coil is off and the position-based
            // branch has not already set them.
            if (processBaseInputParams &&
                baseInputParamAlreadySet == false)
            {
                if (adjustments["Directionality"] != null)
                {
                    // Precedence here: a fixed-directional instrument is always static. Otherwise
                    // DirectionalityEnable = 1 gives ATR for the Beacon XLOUD/Television targets
                    // and static for any other target; otherwise AutoDirectionalEnable = 1 gives
                    // dynamic; otherwise the memory is omni.
                    if (ParentInstrument.IsFixedDirectional)
                    {
                        state.StateDirectionalStatic = true;
                    }
                    else if (state.DirectionalityEnable == 1d)
                    {
                        if (specialTargetATRState)
                        {
                            state.StateDirectionalATR = true;
                        }
                        else
                        {
                            state.StateDirectionalStatic = true;
                        }
                    }
                    else if (state.AutoDirectionalEnable == 1d)
                    {
                        state.StateDirectionalDynamic = true;
                    }
                    else
                    {
                        state.StateOmni = true;
                    }
                }
                else
                {
                    // Without a Directionality adjustment the memory counts as omni, yet
                    // DirectionalityEnable is set to 1 in the snapshot. That value then differs
                    // from the new state's 0 during updates and can trigger directionality writes.
                    state.StateOmni = true;
                    state.DirectionalityEnable = 1d;
                }
            }
            return state;
        }

        /// <summary>
        /// Builds the canonical parameter values for the mode flags in currentState, starting from
        /// the fixed defaults below. Only MemoryIndexToSwitchToWhenMagnetDetected and, for
        /// non-Gorilla families, InputSelectSecondary1 are carried over from the current values.
        /// </summary>
        private SyncTelecoilAndDirectionalHelper GetTelecoilAndDirectionalAdjustmentNewStateFromCurrentState(SyncTelecoilAndDirectionalHelper currentState)
        {
            // Baseline values: primary and secondary input on, directional and auto-directional
            // off, coil off, weighting 0, and input code names 0, 1, 2 and 3 on the main and three
            // secondary slots.
            SyncTelecoilAndDirectionalHelper newState = new SyncTelecoilAndDirectionalHelper()
            {
                DirectionalityEnable = 0d,
                AutoDirectionalEnable = 0d,
                InputSignalWeightingFactor = 0d,
                TelecoilEnable = 0d,
                InputEnablePrimary = 1d,
                InputEnableSecondary = 1d,
                InputEnableSecondary1 = 0d,
                InputEnableSecondary2 = 1d,
                InputSelectMain = 0d,
                InputSelectSecondary = 1d,
                InputSelectSecondary1 = 2d,
                InputSelectSecondary2 = 3d
            };

            // Gorilla families change only enables and weighting, never code names. Static and
            // dynamic are tested before the coil flags, so a memory flagged both static and coil
            // ends up static.
            if (ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsGorillaProductFamily())
            {
                if (!currentState.StateOmni)
                {
                    if (currentState.StateDirectionalStatic)
                    {
                        newState.DirectionalityEnable = 1d;
                        newState.InputSignalWeightingFactor = 0.999d;
                    }
                    else if (currentState.StateDirectionalDynamic)
                    {
                        newState.AutoDirectionalEnable = 1d;
                    }
                    else if (currentState.StateCoilOnly)
                    {
                        newState.InputEnablePrimary = 0d;
                        newState.TelecoilEnable = 1d;
                    }
                    else if (currentState.StateCoilWithEnableMT)
                    {
                        newState.TelecoilEnable = 1d;
                    }
                }
            }
            else
            {
                // Non-Gorilla families test omni first, then coil only, then coil with MT, then
                // the directional flags, so coil wins over a coexisting directional flag.
                newState.InputEnableSecondary2 = 0; // Lock Down removed the use of the Music Stream EVS, deprecate gradually by ensuring it'll never be turned back on
                // The secondary code name on slot 1 keeps whatever the firmware holds.
                newState.InputSelectSecondary1 = currentState.InputSelectSecondary1;

                // Omni turns the secondary input on only for RATE_OF_CHANGE instruments. Omni and
                // every directional case swap the slot 0 and slot 2 secondary code names to 3 and
                // 2.
                if (currentState.StateOmni)
                {
                    newState.InputEnableSecondary = (ParentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.RATE_OF_CHANGE) ? 1 : 0);
                    newState.InputSelectSecondary = 3d;
                    newState.InputSelectSecondary2 = 2d;
                }
                else if (currentState.StateCoilOnly)
                {
                    // The coil cases select code 2 on the secondary slot and weighting 0.5,
                    // matching what TurnCoilParametersOnOrOff writes when coil is switched on.
                    // Coil only also turns the primary input off.
                    newState.InputEnablePrimary = 0d;
                    newState.InputSelectSecondary = 2d;
                    newState.TelecoilEnable = 1d;
                    newState.InputSignalWeightingFactor = 0.5d;
                }
                else if (currentState.StateCoilWithEnableMT)
                {
                    // Coil with MT keeps the primary input on (baseline 1), so the microphone
                    // stays active alongside the coil.
                    newState.InputEnableSecondary = 1d;
                    newState.InputSelectSecondary = 2d;
                    newState.TelecoilEnable = 1d;
                    newState.InputSignalWeightingFactor = 0.5d;
                }
                else
                {
                    // The directional cases differ only in the enable pair (Directionality,
                    // AutoDirectional): static gives (1, 0), dynamic (0, 1) and adaptive (1, 1).
                    // Any other state, such as ATR, falls through to (1, 0). All of them use
                    // weighting 0.999.
                    if (currentState.StateDirectionalStatic)
                    {
                        newState.InputSelectSecondary = 3d;
                        newState.InputSelectSecondary2 = 2d;
                        newState.DirectionalityEnable = 1d;
                        newState.AutoDirectionalEnable = 0d;
                        newState.InputSignalWeightingFactor = 0.999d;
                    }
                    else if (currentState.StateDirectionalDynamic)
                    {
                        newState.InputSelectSecondary = 3d;
                        newState.InputSelectSecondary2 = 2d;
                        newState.DirectionalityEnable = 0d;
                        newState.AutoDirectionalEnable = 1d;
                        newState.InputSignalWeightingFactor = 0.999d;
                    }
                    else if (currentState.StateDirectionalAdaptive)
                    {
                        newState.InputSelectSecondary = 3d;
                        newState.InputSelectSecondary2 = 2d;
                        newState.DirectionalityEnable = 1d;
                        newState.AutoDirectionalEnable = 1d;
                        newState.InputSignalWeightingFactor = 0.999d;
                    }
                    else
                    {
                        newState.InputSelectSecondary = 3d;
                        newState.InputSelectSecondary2 = 2d;
                        newState.DirectionalityEnable = 1d;
                        newState.AutoDirectionalEnable = 0d;
                        newState.InputSignalWeightingFactor = 0.999d;
                    }
                }
            }

            // The magnet memory index is kept only when an ATREnabled or AutocoilEnabled
            // adjustment exists; otherwise it is reset to 0.
            newState.MemoryIndexToSwitchToWhenMagnetDetected = (Adjustments["ATREnabled"] != null || Adjustments["AutocoilEnabled"] != null) ? currentState.MemoryIndexToSwitchToWhenMagnetDetected : 0d;
            return newState;
        }

        /// <summary>
        /// Writes each parameter of newState that differs from currentState, so unchanged values
        /// cause no writes. In the position-based directionality path it may also switch
        /// currentState to omni, and the caller later reads those flags.
        /// </summary>
        private void UpdateTelecoilAndDirectionalAdjustmentBasedOnStates(SyncTelecoilAndDirectionalHelper currentState, SyncTelecoilAndDirectionalHelper newState)
        {
            HIAInstrument hia = (HIAInstrument)ParentInstrument;
            MemoryTypeID memoryType = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex);

            // Update input and branch params...
            if (currentState.InputEnablePrimary != newState.InputEnablePrimary)
            {
                hia.SetParamValue(memoryType, ParamIdentifier.InputEnable, channelIndex: 0, value: newState.InputEnablePrimary);
            }

            if (currentState.InputEnableSecondary != newState.InputEnableSecondary)
            {
                hia.SetParamValue(memoryType, ParamIdentifier.Input2Enable, channelIndex: 0, value: newState.InputEnableSecondary);
            }

            if (currentState.InputEnableSecondary1 != newState.InputEnableSecondary1)
            {
                hia.SetParamValue(memoryType, ParamIdentifier.Input2Enable, channelIndex: 1, value: newState.InputEnableSecondary1);
            }

            // Channel 2 of Input2Enable is written only when defined, matching the guarded read in
            // the state snapshot.
            if (hia.GetParamDefinition(memoryType, ParamIdentifier.Input2Enable, channelIndex: 2) != null && currentState.InputEnableSecondary2 != newState.InputEnableSecondary2)
            {
                hia.SetParamValue(memoryType, ParamIdentifier.Input2Enable, channelIndex: 2, value: newState.InputEnableSecondary2);
            }


            if (currentState.InputSelectMain != newState.InputSelectMain)
            {
                hia.SetParamValue(memoryType, ParamIdentifier.InputCodeName, channelIndex: 0, value: newState.InputSelectMain);
            }

            if (currentState.InputSelectSecondary != newState.InputSelectSecondary)
            {
                hia.SetParamValue(memoryType, ParamIdentifier.Input2CodeName, channelIndex: 0, value: newState.InputSelectSecondary);
            }

            if (currentState.InputSelectSecondary1 != newState.InputSelectSecondary1)
            {
                hia.SetParamValue(memoryType, ParamIdentifier.Input2CodeName, channelIndex: 1, value: newState.InputSelectSecondary1);
            }

            if (currentState.InputSelectSecondary2 != newState.InputSelectSecondary2)
            {
                hia.SetParamValue(memoryType, ParamIdentifier.Input2CodeName, channelIndex: 2, value: newState.InputSelectSecondary2);
            }

            if (currentState.TelecoilEnable != newState.TelecoilEnable)
            {
                hia.SetParamValue(memoryType, ParamIdentifier.InputBranch2SigmaMuthresholdEnable, channelIndex: 0, value: newState.TelecoilEnable);
            }

            // Update directionality params
            if (currentState.DirectionalityEnable != newState.DirectionalityEnable ||
                currentState.AutoDirectionalEnable != newState.AutoDirectionalEnable ||
                currentState.InputSignalWeightingFactor != newState.InputSignalWeightingFactor)
            {
                // Directionality is rewritten when any of the enable pair or the weighting
                // differs. Position-based instruments translate the enable pair into a single
                // directionality type; the others write each changed parameter that is defined.
                if (ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DIRECTIONAL_WITH_POSITION_ADJUSTMENT))
                {
                    double adaptDirEnableValue = 0;
                    IMemoryAdjustment dirState = ParentInstrument.GetMemory(MemoryIndex).Adjustments["Directionality"];
                    double dirTypeValue;
                    // determine target state
                    if (newState.DirectionalityEnable == 0d && newState.AutoDirectionalEnable == 0d)
                    {
                        // Mapping of (Directionality, AutoDirectional) to a type: (0, 0) gives 0
                        // and (1, 0) gives 1. For example, static produces (1, 0) in the new state
                        // and is written as type 1.
                        dirTypeValue = 0;
                    }
                    else if (newState.DirectionalityEnable == 1d && newState.AutoDirectionalEnable == 0d)
                    {
                        dirTypeValue = 1;
                    }
                    else if (newState.DirectionalityEnable == 0d && newState.AutoDirectionalEnable == 1d)
                    {
                        // (0, 1) becomes omni on SUPPORT_OMNI instruments, and the snapshot flags
                        // switch with it so positions show omni. Otherwise it becomes type 2 when
                        // adaptive directional is supported, or type 3 when it is not.
                        if (ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SUPPORT_OMNI))
                        {
                            dirTypeValue = 0;
                            currentState.StateOmni = true;
                            currentState.StateDirectionalDynamic = false;
                        }
                        else
                        {
                            dirTypeValue = ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature
                                .ADAPTIVE_DIRECTIONAL_SUPPORTED)
                                ? 2
                                : 3;
                        }
                    }
                    else
                    {
                        // (1, 1), and any other pair, becomes omni on SUPPORT_OMNI instruments.
                        // Otherwise it becomes type 2 with the adaptive enable set to 1.
                        if (ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SUPPORT_OMNI))
                        {
                            dirTypeValue = 0;
                            currentState.StateOmni = true;
                            currentState.StateDirectionalAdaptive = false;
                        }
                        else
                        {
                            dirTypeValue = 2;
                            adaptDirEnableValue = 1d;
                        }
                    }

                    // The type parameter is written only when this memory has a Directionality
                    // adjustment, but the adaptive enable below is written either way on
                    // supporting instruments.
                    if (dirState != null)
                    {
                        hia.SetParamValue(memoryType, ParamIdentifier.DirectionalityTypePrototypeB100B200, channelIndex: 0, value: dirTypeValue);
                    }

                    // Written without a channel argument, and written as 0 in every case except
                    // the (1, 1) adaptive path.
                    if (ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ADAPTIVE_DIRECTIONAL_SUPPORTED))
                    {
                        hia.SetParamValue(memoryType, ParamIdentifier.IsAdaptiveDirectional, value: adaptDirEnableValue);
                    }
                }
                else
                {
                    // Non-position instruments write each of the three values only when it changed
                    // and its parameter is defined.
                    if (currentState.DirectionalityEnable != newState.DirectionalityEnable)
                    {
                        if (hia.GetParamDefinition(memoryType, ParamIdentifier.Directionality, channelIndex: 0) != null)
                        {
                            hia.SetParamValue(memoryType, ParamIdentifier.Directionality, channelIndex: 0, value: newState.DirectionalityEnable);
                        }
                    }

                    if (currentState.AutoDirectionalEnable != newState.AutoDirectionalEnable)
                    {
                        if (hia.GetParamDefinition(memoryType, ParamIdentifier.IsAutoDirectional, channelIndex: 0) != null)
                        {
                            hia.SetParamValue(memoryType, ParamIdentifier.IsAutoDirectional, channelIndex: 0, value: newState.AutoDirectionalEnable);
                        }
                    }

                    if (currentState.InputSignalWeightingFactor != newState.InputSignalWeightingFactor)
                    {
                        if (hia.GetParamDefinition(memoryType, ParamIdentifier.InputSignalWeightingFactor, channelIndex: 0) != null)
                        {
                            hia.SetParamValue(memoryType, ParamIdentifier.InputSignalWeightingFactor, channelIndex: 0, value: newState.InputSignalWeightingFactor);
                        }
                    }
                }
            }

            // The magnet memory index is a global parameter, so this write affects every memory's
            // ATR and autocoil position.
            if (currentState.MemoryIndexToSwitchToWhenMagnetDetected != newState.MemoryIndexToSwitchToWhenMagnetDetected)
            {
                hia.SetParamValue(MemoryTypeID.Global_Parameters, ParamIdentifier.MemorySetting, channelIndex: 0, value: newState.MemoryIndexToSwitchToWhenMagnetDetected);
            }
        }

        /// <summary>
        /// Sets adjustment positions from the snapshot flags without touching parameters, then
        /// syncs each adjustment with the trusted flag. Positions therefore follow the snapshot
        /// even in untrusted runs that have just rewritten parameters.
        /// </summary>
        private void SetAdjustmentPositionsFromCurrentState(SyncTelecoilAndDirectionalHelper currentState, bool trusted)
        {
            var directionalityAdj = Adjustments["Directionality"] as HIAAdjustmentBase;
            var dlrfAdj = Adjustments["DirectionalLowFrequencyRollOff"] as HIAAdjustmentBase;
            // Directionality positions: static 1, dynamic 2, ATR or adaptive 3, and anything else
            // 0. The low-frequency roll-off adjustment is enabled only for static and dynamic.
            if (directionalityAdj != null)
            {
                if (currentState.StateDirectionalStatic)
                {
                    directionalityAdj.SetPositionInternallyWithoutParameterChanges(1);
                    HIAMemory.SetAdjustmentEnabledStateOnBehalfOfSubclasses(dlrfAdj, true);
                }
                else if (currentState.StateDirectionalDynamic)
                {
                    directionalityAdj.SetPositionInternallyWithoutParameterChanges(2);
                    HIAMemory.SetAdjustmentEnabledStateOnBehalfOfSubclasses(dlrfAdj, true);
                }
                else if (currentState.StateDirectionalATR)
                {
                    directionalityAdj.SetPositionInternallyWithoutParameterChanges(3);
                    HIAMemory.SetAdjustmentEnabledStateOnBehalfOfSubclasses(dlrfAdj, false);
                }
                else if (currentState.StateDirectionalAdaptive)
                {
                    directionalityAdj.SetPositionInternallyWithoutParameterChanges(3);
                    HIAMemory.SetAdjustmentEnabledStateOnBehalfOfSubclasses(dlrfAdj, false);
                }
                else
                {
                    directionalityAdj.SetPositionInternallyWithoutParameterChanges(0);
                    HIAMemory.SetAdjustmentEnabledStateOnBehalfOfSubclasses(dlrfAdj, false);
                }
                SyncAdjustmentOnBehalfOfSubclasses(directionalityAdj, trusted);
            }


            // EnableMT is 1 only for coil with MT. It is set again after its enabled state changes
            // below.
            var enableMtAdj = Adjustments["EnableMT"] as HIAAdjustmentBase;
            if (enableMtAdj != null)
            {
                enableMtAdj.SetPositionInternallyWithoutParameterChanges(currentState.StateCoilWithEnableMT
                    ? 1
                    : 0);
                SyncAdjustmentOnBehalfOfSubclasses(enableMtAdj, trusted);
            }

            // The phone streaming adjustments are only synced; their positions are not derived
            // from the snapshot.
            var telephoneAdj = Adjustments["E2EPhoneStreamingMode"] as HIAAdjustmentBase;
            if (telephoneAdj != null)
            {
                SyncAdjustmentOnBehalfOfSubclasses(telephoneAdj, trusted);
            }

            var micGainAdj = Adjustments["E2EPhoneStreamingMicGain"] as HIAAdjustmentBase;
            if (micGainAdj != null)
            {
                SyncAdjustmentOnBehalfOfSubclasses(micGainAdj, trusted);
            }

            // ATR is 1 only when coil is off, this is not memory 0, and the magnet index points at
            // this memory. For example, memory 2 with magnet index 2 and no coil gives 1.
            var atrAdj = Adjustments["ATREnabled"] as HIAAdjustmentBase;
            if (atrAdj != null)
            {
                if (currentState.StateCoilOnly || currentState.StateCoilWithEnableMT)
                {
                    atrAdj.SetPositionInternallyWithoutParameterChanges(0);
                }
                else if (MemoryIndex != 0 &&
                         currentState.MemoryIndexToSwitchToWhenMagnetDetected == MemoryIndex)
                {
                    atrAdj.SetPositionInternallyWithoutParameterChanges(1);
                }
                else
                {
                    atrAdj.SetPositionInternallyWithoutParameterChanges(0);
                }
                SyncAdjustmentOnBehalfOfSubclasses(atrAdj, trusted);
            }

            // In coil states, autocoil and telecoil split on the magnet index. If it points at
            // this non-zero memory, autocoil is 1 and telecoil 0; otherwise telecoil is 1 and
            // autocoil 0. For example, memory 2, magnet index 0, coil only gives telecoil 1.
            // Without coil both are 0.
            bool coilOn = false;
            var autocoilAdj = Adjustments["AutocoilEnabled"] as HIAAdjustmentBase;
            var telecoilAdj = Adjustments["TelecoilEnabled"] as HIAAdjustmentBase;
            if (autocoilAdj != null)
            {
                if (currentState.StateCoilOnly || currentState.StateCoilWithEnableMT)
                {
                    if (MemoryIndex != 0 &&
                         currentState.MemoryIndexToSwitchToWhenMagnetDetected == MemoryIndex)
                    {
                        autocoilAdj.SetPositionInternallyWithoutParameterChanges(1);
                        coilOn = true;
                    }
                    else
                    {
                        autocoilAdj.SetPositionInternallyWithoutParameterChanges(0);
                    }
                }
                else
                {
                    autocoilAdj.SetPositionInternallyWithoutParameterChanges(0);
                }
            }
            if (telecoilAdj != null)
            {
                if (currentState.StateCoilOnly || currentState.StateCoilWithEnableMT)
                {
                    if (MemoryIndex != 0 &&
                         currentState.MemoryIndexToSwitchToWhenMagnetDetected == MemoryIndex)
                    {
                        telecoilAdj.SetPositionInternallyWithoutParameterChanges(0);
                    }
                    else
                    {
                        telecoilAdj.SetPositionInternallyWithoutParameterChanges(1);
                        coilOn = true;
                    }
                }
                else
                {
                    telecoilAdj.SetPositionInternallyWithoutParameterChanges(0);
                }
            }
            // Both are synced even when the adjustment lookup returned null.
            SyncAdjustmentOnBehalfOfSubclasses(autocoilAdj, trusted);
            SyncAdjustmentOnBehalfOfSubclasses(telecoilAdj, trusted);
            //Auto coil on is used to hide/show the enableMT control in E&C - matches HI
            HIAMemory.SetAdjustmentEnabledStateOnBehalfOfSubclasses(enableMtAdj, coilOn);
            // Applied after the enabled state, based on coilOn, is set, so the position and sync
            // reflect the final enabled state.
            if (enableMtAdj != null)
            {
                enableMtAdj.SetPositionInternallyWithoutParameterChanges(currentState.StateCoilWithEnableMT
                    ? 1
                    : 0);
                SyncAdjustmentOnBehalfOfSubclasses(enableMtAdj, trusted);
            }
        }

        /// <summary>
        /// Writes coil-related input parameters directly when coil is switched on or off. The
        /// non-Gorilla code names mirror the canonical layout: coil gives secondary codes 2 and 3
        /// on slots 0 and 2, no coil gives 3 and 2.
        /// </summary>
        protected override void TurnCoilParametersOnOrOff(bool turnCoilOn)
        {
            var hia = (HIAInstrument)ParentInstrument;

            MemoryTypeID memoryType = CommonAdjustmentFunctions.GetFirmwareMemory(m_memoryIndex);

            // When switching on, non-Gorilla families select the coil code on secondary slot 0,
            // enable the secondary input, and set weighting 0.5 where that parameter is defined.
            if (turnCoilOn)
            {
                if (!ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsGorillaProductFamily())
                {
                    hia.SetParamValue(memoryType, ParamIdentifier.Input2CodeName, 0, 2d);
                    hia.SetParamValue(memoryType, ParamIdentifier.Input2CodeName, 2, 3d);

                    // note - input enable was SET in a spot where the rate of change was true
                    hia.SetParamValue(memoryType, ParamIdentifier.Input2Enable, 1d);

                    if (hia.GetParamDefinition(memoryType, ParamIdentifier.InputSignalWeightingFactor, channelIndex: 0) != null)
                    {
                        // B100/B200/CROS:
                        hia.SetParamValue(memoryType, ParamIdentifier.InputSignalWeightingFactor, 0.5d);
                    }
                }

                // The primary input follows EnableMT: on only when that adjustment exists and its
                // position is above 0. The coil branch parameter is then set to 1.
                IAdjustment enableMT = base.Adjustments["EnableMT"];
                bool enableMTIsOn = enableMT != null && enableMT.Position > 0;

                // Give precedence to EnableMT always.
                hia.SetParamValue(memoryType, ParamIdentifier.InputEnable, (enableMTIsOn ? 1d : 0d));
                hia.SetParamValue(memoryType, ParamIdentifier.InputBranch2SigmaMuthresholdEnable, 1d);
            }
            else
            {
                // When switching off on a non-Gorilla family, a RATE_OF_CHANGE instrument without
                // position-based directionality gets weighting 0.999 for any non-zero
                // Directionality position and 0 for position 0. Other non-Gorilla instruments get
                // the secondary input turned off and weighting 0 where it is defined.
                if (!ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsGorillaProductFamily())
                {
                    hia.SetParamValue(memoryType, ParamIdentifier.Input2CodeName, 0, 3d);
                    hia.SetParamValue(memoryType, ParamIdentifier.Input2CodeName, 2, 2d);

                    if (m_parentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.RATE_OF_CHANGE))
                    {
                        // note - input enable was SET in a spot where the rate of change was true
                        hia.SetParamValue(memoryType, ParamIdentifier.Input2Enable, 1d);
                        if (!m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DIRECTIONAL_WITH_POSITION_ADJUSTMENT))
                        {
                            if (((IPositionAdjustment)Adjustments["Directionality"]).Position != 0)
                            {
                                hia.SetParamValue(memoryType, ParamIdentifier.InputSignalWeightingFactor, 0.999d);
                            }
                            else
                            {
                                hia.SetParamValue(memoryType, ParamIdentifier.InputSignalWeightingFactor, 0);
                            }
                        }
                    }
                    else
                    {
                        // note - InputEnable was in the else statement
                        hia.SetParamValue(memoryType, ParamIdentifier.Input2Enable, 0d);
                        if (hia.GetParamDefinition(memoryType, ParamIdentifier.InputSignalWeightingFactor, channelIndex: 0) != null)
                        {
                            // B100/B200/CROS:
                            hia.SetParamValue(memoryType, ParamIdentifier.InputSignalWeightingFactor, 0);
                        }
                    }
                }
                else
                {
                    // Gorilla families use a stricter test: weighting 0.999 only when the
                    // Directionality position is exactly 1. For example, position 2 gives 0 here,
                    // but 0.999 on a non-Gorilla family.
                    if (m_parentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.RATE_OF_CHANGE))
                    {
                        if (!m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DIRECTIONAL_WITH_POSITION_ADJUSTMENT))
                        {
                            if (((IPositionAdjustment)Adjustments["Directionality"]).Position == 1)
                            {
                                hia.SetParamValue(memoryType, ParamIdentifier.InputSignalWeightingFactor, 0.999d);
                            }
                            else
                            {
                                hia.SetParamValue(memoryType, ParamIdentifier.InputSignalWeightingFactor, 0);
                            }
                        }
                    }
                    else
                    {
                        if (hia.GetParamDefinition(memoryType, ParamIdentifier.InputSignalWeightingFactor, channelIndex: 0) != null)
                        {
                            // B100/B200/CROS:
                            hia.SetParamValue(memoryType, ParamIdentifier.InputSignalWeightingFactor, 0);
                        }
                    }
                }

                // Not technically safe, but no problems for Tatra - restore normal Primary input/MT states.
                hia.SetParamValue(memoryType, ParamIdentifier.InputBranch2SigmaMuthresholdEnable, 0);
                // Every switch-off ends with the coil branch off and the primary input on,
                // whatever the family.
                hia.SetParamValue(memoryType, ParamIdentifier.InputEnable, 1d);
            }
        }

        /// <summary>
        /// Writes this memory's index to the global MemorySetting when switching on and 0 when
        /// switching off. It is skipped for custom and auto-streaming memories. That parameter is
        /// the magnet memory index that drives the ATR and autocoil positions.
        /// </summary>
        protected override void TurnTelephoneSwitchParametersOnOrOff(bool turnSwitchOn)
        {
            if (IsTelephoneNotSupported) return;

            ((HIAInstrument)ParentInstrument).SetParamValue(MemoryTypeID.Global_Parameters, ParamIdentifier.MemorySetting, turnSwitchOn ? MemoryIndex : 0);
        }

        /// <summary>
        /// True for custom memories and auto-streaming memories, which skip the telephone switch
        /// and beep-tone writes.
        /// </summary>
        protected bool IsTelephoneNotSupported => IsCustomMemory || IsAutoStreamingMemory;

        /// <summary>
        /// Updates the memory-change beep-tone parameters for this memory's telephone switch state,
        /// keeping the telephone tone level unchanged across the update.
        /// </summary>
        protected override void TurnTelephoneBeepToneParametersOnOrOff(bool turnSwitchOn)
        {
            // Beep on/off updates. BEBOP products have a different mechanism so skip if on a product with telephone tones.
            if (IsTelephoneNotSupported ||
                ParentInstrument.Has(AudiologyFeature.TELEPHONE_TONE)) return;
            // The tone level is read before any writes and written back at the end, because the
            // beep-tone memory writes below can change it.
            var hia = (HIAInstrument)ParentInstrument;

            // Save and restore the tone output level attr as the MemoryChangeBeepTonesMemory settings affects it.
            double telephoneToneLevel = hia.GetParamValue(MemoryTypeID.Global_Parameters, ParamIdentifierAcoustic.TelephoneToneLevel, 0);

            if (turnSwitchOn)
            {
                // Switching on writes anything only when the instrument-level
                // TelephoneBeepTonesEnabled adjustment exists and is at position 1. In that case
                // all four beep flags for this memory index become 1.
                if (m_parentInstrument.Adjustments["TelephoneBeepTonesEnabled"] is var tttAdj && tttAdj != null && tttAdj.Position == 1)
                {
                    hia.SetParamValue(MemoryTypeID.Global_Parameters, ParamIdentifier.MemoryChangeBeepTones, MemoryIndex, (double)1);
                    hia.SetParamValue(MemoryTypeID.Global_Parameters, ParamIdentifier.MemoryChangeBeepTonesMemory, MemoryIndex, (double)1);
                    hia.SetParamValue(MemoryTypeID.Global_Parameters, ParamIdentifier.MemoryChangeBeepTonesOverride, MemoryIndex, (double)1);
                    hia.SetParamValue(MemoryTypeID.Global_Parameters, ParamIdentifier.MemoryChangeBeepTonesMemoryOverride, MemoryIndex, (double)1);
                }
            }
            else
            {
                // lower flag only if out of sync.
                if (hia.GetParamValue(MemoryTypeID.Global_Parameters, ParamIdentifier.MemoryChangeBeepTones, 0) == 0)
                {
                    hia.SetParamValue(MemoryTypeID.Global_Parameters, ParamIdentifier.MemoryChangeBeepTones, MemoryIndex, (double)0);
                }
                else
                {
                    // When the global flag at index 0 is set, this memory's tone entry gets its
                    // own index as the tone selector. For example, memory 2 gets 2 and memory 4
                    // gets 9, with the tone override set to 1 and the memory override to 0.
                    int memoryIndexToUse = MemoryIndex;
                    if (base.MemoryIndex == 4)
                    {
                        // Use "program end tone" tone.
                        memoryIndexToUse = 9;
                    }
                    hia.SetParamValue(MemoryTypeID.Global_Parameters, ParamIdentifier.MemoryChangeBeepTonesMemory, MemoryIndex, (double)memoryIndexToUse);
                    hia.SetParamValue(MemoryTypeID.Global_Parameters, ParamIdentifier.MemoryChangeBeepTonesOverride, MemoryIndex, 1);
                    hia.SetParamValue(MemoryTypeID.Global_Parameters, ParamIdentifier.MemoryChangeBeepTonesMemoryOverride, MemoryIndex, 0.0);
                }
            }
            // Restores the tone level saved before the beep-tone writes.
            hia.SetParamValue(MemoryTypeID.Global_Parameters, ParamIdentifierAcoustic.TelephoneToneLevel, 0, telephoneToneLevel);
            // Once parameters are final, the instrument-level beep tone level adjustment re-syncs
            // its position, with updates skipped.
            if (hia.Adjustments["MemoryChangeBeepTonesLevel"] is HIAMemoryChangeBeepTonesLevel memoryChangeBeepTonesLevel)
            {
                // updating the position. Put in skip update because after turning off telephone tone, memoryindex should be 0.
                memoryChangeBeepTonesLevel.SyncPositionWithParametersForToneIndexChanges(false);
            }
        }

        /// <summary>
        /// Overridden as empty, so this memory leaves the enabled flags of the environment items
        /// unchanged.
        /// </summary>
        protected override void SetEnvironmentListEnabledProperty(EnvironmentItem[] envArray)
        {
            // no-op
        }

        /// <summary>
        /// After a memory sync, it tells the sync-memories notification center which memory was the
        /// destination. Nothing happens without a FeatureBuilder or a registered center.
        /// </summary>
        protected override void SyncMemoriesPostProcessing(int destMemoryIndex)
        {
            var tatraInstrument = ParentInstrument as TatraInstrument;
            if (tatraInstrument.FeatureBuilder == null)
            {
                return;
            }

            // Ensure the emit sound message for the AutoStream extended memories to not conflict with AS-streaming memory playback.
            var syncMemoryNotificationCenter = tatraInstrument.FeatureBuilder.GetFeatureNotificationCenter<ISyncMemoriesNotification>();
            syncMemoryNotificationCenter?.BroadcastSyncMemoriesNotification(destMemoryIndex);
        }

        /// <summary>
        /// Returns true at the first memory that is not auto-streaming, has a Simple environment
        /// type, and has no AudioStreamingOverrideEnabled adjustment or has it at position 0. It
        /// returns false when no memory qualifies, including when there are none.
        /// </summary>
        private bool CheckForEnabledAutoStreamerMemories()
        {
            foreach (IMemory mem in ParentInstrument.Memories)
            {
                if (!mem.IsAutoStreamingMemory && mem.MemoryEnvironment.GetMemoryEnvironmentType() == MemoryEnvironmentType.Simple)
                {
                    var ascAdj = mem.Adjustments["AudioStreamingOverrideEnabled"];
                    // A missing override adjustment counts the same as one at position 0.
                    if (ascAdj == null || ascAdj.Position == 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
