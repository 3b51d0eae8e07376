/*
 * Works out a memory's input signal mode from its environment, adjustment positions and firmware
 * parameters, then uses that mode to write input-routing parameters and to set related adjustment
 * positions. The mode is a tuple of microphone state, directionality mode and natural-ear flag.
 * SyncTelecoilAndDirectionalAdjustmentsAndSetInputParameters first syncs the quiet-gain and
 * streaming-mic-gain adjustments and computes the mode once. It rewrites parameters only when not
 * trusted, then sets the positions of the directionality, natural-ear, mic-tone, tinnitus-mute,
 * ATR, autocoil and telecoil adjustments. TurnCoilParametersOnOrOff recomputes the mode on its own
 * and writes either a coil-on or a coil-off parameter set. State is shared through the
 * instrument's parameter store, keyed by this memory's firmware memory type, and through the HOM
 * TelecoilMemoryIndex, which is compared against this memory's index.
 */
using System;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
    /// <summary>
    /// Memory type that replaces the base class's telecoil and directional sync, its coil on/off
    /// parameter writes and its final step after an environment change.
    /// </summary>
    public class TeslaGen2Memory : TeslaMemory
    {
        /// <summary>
        /// The order of steps matters. The streaming-mic-gain adjustment is synced before
        /// GetInputSignalMode reads its position. When trusted is true, firmware parameters are
        /// left unchanged and only adjustment positions are derived from them.
        /// </summary>
        protected override void SyncTelecoilAndDirectionalAdjustmentsAndSetInputParameters(bool trusted)
        {
            // BEGIN MOD- Never sync the MNRAdj instead sync the QuietGainAdj
            if (Adjustments.ContainsKey("MonauralNoiseReduction") && Adjustments.ContainsKey("QuietGainReduction"))
            {
                HIAAdjustmentBase quietGainAdjustment = Adjustments["QuietGainReduction"] as HIAAdjustmentBase;
                // If the entry is not an HIAAdjustmentBase, the cast yields null and nothing is
                // synced for it.
                if (quietGainAdjustment != null)
                {
                    SyncAdjustmentOnBehalfOfSubclasses(quietGainAdjustment, trusted);
                }
            }
            // END MOD

            HIAAdjustmentBase ears = Adjustments["E2EPhoneStreamingMicGain"] as HIAAdjustmentBase;
            if (ears != null)
                SyncAdjustmentOnBehalfOfSubclasses(ears, trusted);

            Tuple<MicrophoneState, DirectionalityMode, bool> inputSignalMode = GetInputSignalMode();

            // The reset check runs before the parameter writes. This way,
            // SetAdjustmentPositionsFromInputSignalMode reads a TelecoilMemoryIndex that has
            // already been cleared to 0 when it was out of range.
            if (!trusted)
            {
                bool resetTelecoilMemoryIndex = TelecoilMemoryIndexNeedsToBeReset();
                UpdateInputSignalModeParametersBasedOnState(inputSignalMode, resetTelecoilMemoryIndex);
            }

            SetAdjustmentPositionsFromInputSignalMode(inputSignalMode, trusted);
        }

        /// <summary>
        /// Streaming environments with an E2EPhoneStreamingMicGain position of 4 return early as
        /// ReceiveStreamMicOff, Omni and natural ear false. In every other case the directionality
        /// pair comes from DirectionalityManager, and WideAreaTelecoilMicMode elements 0 and 1
        /// choose the microphone state.
        /// </summary>
        private Tuple<MicrophoneState, DirectionalityMode, bool> GetInputSignalMode()
        {
            MemoryEnvironment environment = ((IFittingMdaV1)ParentInstrument.FittingMDA).GetMemoryEnvironment(MemoryIndex);
            if( ( environment == MemoryEnvironment.E2EReteleholdStreaming ) || ( environment == MemoryEnvironment.PhoneStreaming ) )
            {
                IMemoryAdjustment streamingMicGainAdjustment = Adjustments["E2EPhoneStreamingMicGain"];

                // A null entry is tolerated here, but a non-null adjustment must implement
                // IPositionAdjustment or the cast throws.
                if( streamingMicGainAdjustment != null && ( ((IPositionAdjustment)streamingMicGainAdjustment).Position == 4 ) )
                {
                    return Tuple.Create(MicrophoneState.ReceiveStreamMicOff, DirectionalityMode.Omni, false);
                }
            }

            var instrument = ParentInstrument as HIAInstrument;
            MemoryTypeID memoryTypeId = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex);

            bool directionalAdjAvailable = Adjustments["Directionality"] != null;
            Tuple<DirectionalityMode, bool> directionalAndNaturalEarState = DirectionalityManager.GetDirectionalAndNaturalEarStateFromParameters();
            DirectionalityMode directionalityMode = directionalAndNaturalEarState.Item1;
            bool naturalEarState = directionalAndNaturalEarState.Item2;

            var inputSignalMode = Tuple.Create(MicrophoneState.NormalMicOn, directionalityMode, naturalEarState);

            // Elements 0 and 1 are the values UpdateInputSignalModeParametersBasedOnState writes
            // as front-mic attenuation gain and preamp select, so the state written there can be
            // read back here.
            int wideAreaTelecoilMicMode = (int)instrument.GetParamValue(memoryTypeId, ParamIdentifier.WideAreaTelecoilMicMode, 0);
            int wideAreaTelecoilMicMode2 = (int)instrument.GetParamValue(memoryTypeId, ParamIdentifier.WideAreaTelecoilMicMode, 1);
            bool wideAreaTelecoilMicModeChanged = wideAreaTelecoilMicMode != wideAreaTelecoilMicMode2;

            // Example: elements 0 and 0 give NormalMicOff whatever the directionality. With 0 and
            // 1 the elements differ, and with 1 and 1 element 0 is non-zero, so both of those
            // cases fall through to the directionality checks.
            if (!wideAreaTelecoilMicModeChanged && (wideAreaTelecoilMicMode == 0))
            {
                inputSignalMode = Tuple.Create(MicrophoneState.NormalMicOff, directionalityMode, naturalEarState);
            }
            else if (directionalityMode == DirectionalityMode.Omni)
            {
                bool telecoilAdjAvailable = (Adjustments["TelecoilEnabled"] != null) || (Adjustments["AutocoilEnabled"] != null);
                var telecoilMode = (int)instrument.GetParamValue(memoryTypeId, ParamIdentifier.InputSelect);
                // The Telephone environment counts as telecoil mode even when InputSelect is not
                // 1.
                bool isTelecoilMode = MemoryEnvironment == MemoryEnvironment.Telephone || telecoilMode == 1;

                // Telecoil states are chosen only in Omni mode and only if an autocoil or telecoil
                // adjustment exists; otherwise the NormalMicOn default stays.
                if (telecoilAdjAvailable && isTelecoilMode)
                {
                    // Element 0 equal to 1 gives TelecoilMicOn; any other value gives
                    // TelecoilMicOff.
                    inputSignalMode = Tuple.Create(
                        wideAreaTelecoilMicMode == 1 ? MicrophoneState.TelecoilMicOn : MicrophoneState.TelecoilMicOff,
                        directionalityMode,
                        naturalEarState
                    );
                }
            }
            else if (!directionalAdjAvailable)
            {
                // When no Directionality adjustment exists, a non-Omni directionality read from
                // the parameters is replaced by Omni.
                inputSignalMode = Tuple.Create(MicrophoneState.NormalMicOn, DirectionalityMode.Omni, naturalEarState);
            }

            return inputSignalMode;
        }

        /// <summary>
        /// True when the stored index is not below the base memory count. For example, with 4 base
        /// memories a stored value of 4 or more qualifies, while 0 to 3 does not.
        /// </summary>
        private bool TelecoilMemoryIndexNeedsToBeReset()
        {
            var instrument = ParentInstrument as HIAInstrument;
            return (int)instrument.GetParamValue(
                MemoryTypeID.HOM,
                ParamIdentifier.TelecoilMemoryIndex,
                0
                ) >= ParentInstrument.BaseMemories.Count();
        }

        /// <summary>
        /// Writes the input-routing parameters for this memory from the microphone state alone. The
        /// initial values are what NormalMicOn keeps, since the switch has no case for it.
        /// </summary>
        private void UpdateInputSignalModeParametersBasedOnState(
            Tuple<MicrophoneState, DirectionalityMode, bool> inputSignalMode, 
            bool resetTelecoilMemoryIndex)
        {
            // gainLimitMinusMete needs all three conditions together: the family check, the ITE
            // style and no BifrostBypass feature. It only changes the default preamp select from 1
            // to 0.
            bool gainLimitMinusMete = ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsSydneyOrNewer2_4GHZ()
                                      && ParentInstrument.Definition.AudiologyInstrumentConfig.Style.ConvertToProductType() == ProductType.ITE
                                      && !ParentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.BifrostBypass);

            double teleCoilFrontMicAttenEnable = 0;  // Do not control front mic atten for tele coil.
            double teleCoilFrontMicAttenGain = 1;
            double preampSelect = gainLimitMinusMete ? 0 : 1;
            double lowCorner = 0;
            double highCorner = 0;
            double bandCurvSelect = 0; // NoEnhancement aka Universal

            var satSelect = 1;
            var postSatSelect = 3;
            var overallPreampGain = 4;

            // Resulting attenuation enable, attenuation gain, preamp and sat select:
            // ReceiveStreamMicOff and NormalMicOff give 0, 0, 0, 1; TelecoilMicOff gives 1, 0, 1,
            // 2; TelecoilMicOn gives 1, 1, 1, 2; NormalMicOn gives 0, 1, the family-dependent
            // preamp, 1.
            switch (inputSignalMode.Item1)
            {
                case MicrophoneState.ReceiveStreamMicOff:
                    teleCoilFrontMicAttenGain = 0;
                    preampSelect = 0;
                    break;
                case MicrophoneState.TelecoilMicOff:
                    teleCoilFrontMicAttenEnable = 1;
                    teleCoilFrontMicAttenGain = 0;
                    preampSelect = 1;
                    satSelect = 2;
                    break;
                case MicrophoneState.TelecoilMicOn:
                    preampSelect = 1;
                    teleCoilFrontMicAttenEnable = 1;
                    satSelect = 2;
                    break;
                case MicrophoneState.NormalMicOff:
                    teleCoilFrontMicAttenGain = 0;
                    preampSelect = 0;
                    break;
            }

            var hiaInstrument = (HIAInstrument)ParentInstrument;
            MemoryTypeID memoryTypeId = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex);
            // InputSelect receives the attenuation enable value, so both telecoil states leave
            // InputSelect at 1. GetInputSignalMode then reads this as telecoil mode on the next
            // pass.
            hiaInstrument.SetParamValue(memoryTypeId, ParamIdentifier.InputSelect, teleCoilFrontMicAttenEnable);
            // Elements 0 and 1 round-trip through GetInputSignalMode. NormalMicOff writes 0 and 0,
            // which reads back as NormalMicOff. TelecoilMicOn writes 1 and 1, which reads back,
            // together with InputSelect 1 and Omni, as TelecoilMicOn.
            hiaInstrument.SetParamValue(memoryTypeId, ParamIdentifier.WideAreaTelecoilMicMode, 0, teleCoilFrontMicAttenGain, false);
            hiaInstrument.SetParamValue(memoryTypeId, ParamIdentifier.WideAreaTelecoilMicMode, 1, preampSelect, false);
            hiaInstrument.SetParamValue(memoryTypeId, ParamIdentifier.WideAreaTelecoilMicMode, 2, lowCorner, false);
            hiaInstrument.SetParamValue(memoryTypeId, ParamIdentifier.WideAreaTelecoilMicMode, 3, highCorner, false);
            hiaInstrument.SetParamValue(memoryTypeId, ParamIdentifier.SatSelect, 0, bandCurvSelect, false);
            hiaInstrument.SetParamValue(memoryTypeId, ParamIdentifier.SatSelect, 1, satSelect, false);
            hiaInstrument.SetParamValue(memoryTypeId, ParamIdentifier.SatSelect, 2, postSatSelect, false);
            hiaInstrument.SetParamValue(memoryTypeId, ParamIdentifier.SatSelect, 3, overallPreampGain, false);

            // The out-of-range HOM index is cleared only after all the per-memory writes are done.
            if (resetTelecoilMemoryIndex)
            {
                hiaInstrument.SetParamValue(MemoryTypeID.HOM, ParamIdentifier.TelecoilMemoryIndex, 0);
            }
        }

        /// <summary>
        /// Positions are set without parameter changes and each adjustment is then synced.
        /// currentTelecoilMemory is read once at the start, so every coil decision below uses the
        /// same index.
        /// </summary>
        private void SetAdjustmentPositionsFromInputSignalMode(Tuple<MicrophoneState, DirectionalityMode, bool> inputSignalMode, bool trusted)
        {
            var instrument = ParentInstrument as HIAInstrument;
            int currentTelecoilMemory = (int)instrument.GetParamValue(MemoryTypeID.HOM, ParamIdentifier.TelecoilMemoryIndex, 0);

            var directionAdjustment = Adjustments["Directionality"] as HIAAdjustmentBase;
            var lowFrequencyRollOffAjustment = Adjustments["DirectionalLowFrequencyRollOff"] as HIAAdjustmentBase;
            if (directionAdjustment != null)
            {
                DirectionalityMode directionality = inputSignalMode.Item2;
                directionAdjustment.SetPositionInternallyWithoutParameterChanges((int)directionality);
                SyncAdjustmentOnBehalfOfSubclasses(directionAdjustment, trusted);

                // The low-frequency roll-off adjustment is enabled only for non-Omni modes without
                // null steering, and its state is touched only when a Directionality adjustment
                // exists.
                bool hasNullSteering = directionality != DirectionalityMode.Omni && !directionality.HasNullSteering();
                HIAMemory.SetAdjustmentEnabledStateOnBehalfOfSubclasses(lowFrequencyRollOffAjustment, hasNullSteering);
            }

            var naturalEarAdjustment = Adjustments["NaturalEarEnabled"] as HIAAdjustmentBase;
            if (naturalEarAdjustment != null)
            {
                var position = inputSignalMode.Item3 ? 1 : 0;
                naturalEarAdjustment.SetPositionInternallyWithoutParameterChanges(position);
                SyncAdjustmentOnBehalfOfSubclasses(naturalEarAdjustment, trusted);
            }
            // Directionality and natural-ear positions must be set before DirectionalityManager
            // applies them and refreshes enabled states.
            DirectionalityManager.SetParametersForCurrentAdjustmentPositions();
            DirectionalityManager.RefreshEnabledStates();

            var micToneAdjustment = Adjustments["EnableMT"] as HIAAdjustmentBase;
            if (micToneAdjustment != null)
            {
                // Mic tone is position 1 only for TelecoilMicOn.
                micToneAdjustment.SetPositionInternallyWithoutParameterChanges(inputSignalMode.Item1 == MicrophoneState.TelecoilMicOn ? 1 : 0);
                SyncAdjustmentOnBehalfOfSubclasses(micToneAdjustment, trusted);
            }

            var oneButton2_4Adjustment = Adjustments["E2EPhoneStreamingMode"] as HIAAdjustmentBase;
            if (oneButton2_4Adjustment != null)
                SyncAdjustmentOnBehalfOfSubclasses(oneButton2_4Adjustment, trusted);

            var tinnitusMuteMicAdjustment = Adjustments["TinnitusMuteMicEnabled"] as HIAAdjustmentBase;
            if (tinnitusMuteMicAdjustment != null)
            {
                // Tinnitus mute takes position 1 only for NormalMicOff. It stays enabled only
                // while the TinnitusMaskerOn parameter equals 1.
                var position = inputSignalMode.Item1 == MicrophoneState.NormalMicOff ? 1 : 0;
                tinnitusMuteMicAdjustment.SetPositionInternallyWithoutParameterChanges(position);
                SyncAdjustmentOnBehalfOfSubclasses(tinnitusMuteMicAdjustment, trusted);
                var memoryTypeId = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex);
                var tinnitusMaskerOn = Instrument.GetParamValue(memoryTypeId, ParamIdentifier.TinnitusMaskerOn) == 1;
                HIAMemory.SetAdjustmentEnabledStateOnBehalfOfSubclasses(tinnitusMuteMicAdjustment, tinnitusMaskerOn);
            }

            var atrAdjustment = Adjustments["ATREnabled"] as HIAAdjustmentBase;
            if (atrAdjustment != null)
            {
                // ATR is off in either telecoil state. Otherwise it is on only when this memory is
                // not memory 0 and its index equals TelecoilMemoryIndex. Example: memory 2 with
                // index 2 in NormalMicOn turns ATR on, while memory 0 never does.
                if (inputSignalMode.Item1 == MicrophoneState.TelecoilMicOn || inputSignalMode.Item1 == MicrophoneState.TelecoilMicOff)
                {
                    atrAdjustment.SetPositionInternallyWithoutParameterChanges((int)OnOff.Off);
                }
                else
                {
                    if (m_memoryIndex != 0 && currentTelecoilMemory == m_memoryIndex)
                    {
                        atrAdjustment.SetPositionInternallyWithoutParameterChanges((int)OnOff.On);
                    }
                    else
                    {
                        atrAdjustment.SetPositionInternallyWithoutParameterChanges((int)OnOff.Off);
                    }
                }
                SyncAdjustmentOnBehalfOfSubclasses(atrAdjustment, trusted);
            }

            // enableMT becomes true only when a coil adjustment is set to 1 below. It decides
            // whether mic tone stays enabled.
            bool enableMT = false;
            var autocoilAdjustment = Adjustments["AutocoilEnabled"] as HIAAdjustmentBase;
            var telecoilAdjustment = Adjustments["TelecoilEnabled"] as HIAAdjustmentBase;
            // In a telecoil state, autocoil and telecoil take opposite positions. A non-zero
            // memory matching TelecoilMemoryIndex gets autocoil 1 and telecoil 0; any other memory
            // gets autocoil 0 and telecoil 1. Outside telecoil states both are 0.
            if (autocoilAdjustment != null)
            {
                if (inputSignalMode.Item1 == MicrophoneState.TelecoilMicOn || inputSignalMode.Item1 == MicrophoneState.TelecoilMicOff)
                {
                    if (m_memoryIndex != 0 && currentTelecoilMemory == m_memoryIndex)
                    {
                        autocoilAdjustment.SetPositionInternallyWithoutParameterChanges(1);
                        enableMT = true;
                    }
                    else
                    {
                        autocoilAdjustment.SetPositionInternallyWithoutParameterChanges(0);
                    }
                }
                else
                {
                    autocoilAdjustment.SetPositionInternallyWithoutParameterChanges(0);
                }
            }
            if (telecoilAdjustment != null)
            {
                if (inputSignalMode.Item1 == MicrophoneState.TelecoilMicOn || inputSignalMode.Item1 == MicrophoneState.TelecoilMicOff)
                {
                    if (m_memoryIndex != 0 && currentTelecoilMemory == m_memoryIndex)
                    {
                        telecoilAdjustment.SetPositionInternallyWithoutParameterChanges(0);
                    }
                    else
                    {
                        telecoilAdjustment.SetPositionInternallyWithoutParameterChanges(1);
                        enableMT = true;
                    }
                }
                else
                {
                    telecoilAdjustment.SetPositionInternallyWithoutParameterChanges(0);
                }
            }
            SyncAdjustmentOnBehalfOfSubclasses(autocoilAdjustment, trusted);
            SyncAdjustmentOnBehalfOfSubclasses(telecoilAdjustment, trusted);

            // Mic tone's enabled state follows enableMT; its position is then set and synced again
            // after that state changes.
            HIAMemory.SetAdjustmentEnabledStateOnBehalfOfSubclasses(micToneAdjustment, enableMT);

            if (micToneAdjustment != null)
            {
                micToneAdjustment.SetPositionInternallyWithoutParameterChanges(inputSignalMode.Item1 == MicrophoneState.TelecoilMicOn ? 1 : 0);
                SyncAdjustmentOnBehalfOfSubclasses(micToneAdjustment, trusted);
            }
        }

        /// <summary>
        /// Recomputes the input signal mode from current parameters first, so the coil-off branch
        /// can tell whether the microphone is meant to be off.
        /// </summary>
        protected override void TurnCoilParametersOnOrOff(bool turnCoilOn)
        {
            MemoryTypeID memoryTypeId = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex);
            Tuple<MicrophoneState, DirectionalityMode, bool> inputSignalMode = GetInputSignalMode();

            if (turnCoilOn)
            {
                // Only when CommonAdjustmentFunctions reports unique MECO gains for the telecoil
                // memory are the MECO element 0 values written. Coil on writes 3, .1 and 3; coil
                // off writes 0.3 or 0.5, .005 and .1.
                if (CommonAdjustmentFunctions.ShouldUseUniqueMECOGainParametersForTelecoilMemory(Instrument))
                {
                    Instrument.SetParamValue(memoryTypeId, ParamIdentifier.MECOLog1MaxWDRCGain, 0, 3);
                    Instrument.SetParamValue(memoryTypeId, ParamIdentifier.MECOLog1Kneepoint, 0, .1);
                    Instrument.SetParamValue(memoryTypeId, ParamIdentifier.MECOLog2MaxWDRCGain, 0, 3);
                }

                // Coil on writes InputSelect 1, preamp select 1 and SatSelect element 1 as 2.
                // These match the telecoil values in UpdateInputSignalModeParametersBasedOnState.
                Instrument.SetParamValue(memoryTypeId, ParamIdentifier.InputSelect, 1);

                var satSelect = 2;

                Instrument.SetParamValue(memoryTypeId, ParamIdentifier.WideAreaTelecoilMicMode, 1, 1);
                Instrument.SetParamValue(memoryTypeId, ParamIdentifier.SatSelect, 1, satSelect);

                IMemoryAdjustment micToneAdj = Adjustments["EnableMT"];
                bool turnOnMicTone = micToneAdj != null && (((IPositionAdjustment)micToneAdj).Position > 0);
                // Element 0 follows EnableMT: any position above 0 writes 1, while a missing
                // adjustment or position 0 writes 0.
                Instrument.SetParamValue(memoryTypeId, ParamIdentifier.WideAreaTelecoilMicMode, 0, turnOnMicTone ? 1 : 0);
            }
            else
            {
                if (CommonAdjustmentFunctions.ShouldUseUniqueMECOGainParametersForTelecoilMemory(Instrument))
                {
                    // The log1 maximum gain is 0.3 when the fitting reports MandarinParameters,
                    // otherwise 0.5.
                    var value = ((IFittingMdaV2)((AudiologyInstrumentBase)Instrument).FittingMDA).MandarinParameters ? 0.3 : 0.5;
                    Instrument.SetParamValue(memoryTypeId, ParamIdentifier.MECOLog1MaxWDRCGain, 0, value);
                    Instrument.SetParamValue(memoryTypeId, ParamIdentifier.MECOLog1Kneepoint, 0, .005);
                    Instrument.SetParamValue(memoryTypeId, ParamIdentifier.MECOLog2MaxWDRCGain, 0, .1);
                }

                var telecoilEnable = 0;
                var teleCoilFrontMicAttenEnable = 1;
                var enabled = 1;
                var preampSelect = 1;

                bool gainLimitMinusMete = ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsSydneyOrNewer2_4GHZ()
                                          && ParentInstrument.Definition.AudiologyInstrumentConfig.Style.ConvertToProductType() == ProductType.ITE
                                          && !ParentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.BifrostBypass);

                if (gainLimitMinusMete)
                {
                    preampSelect = 0;  // FS preamp would be stuck weakest for sydneys of 1st gen FS1/logan, so don't do this.
                }
                // Microphone-off states override both the defaults and the family check. Example:
                // NormalMicOn on a family that fails the check writes InputSelect 0, elements 1
                // and 1, and SatSelect element 1 as 1, while NormalMicOff writes elements 0 and 0
                // instead.
                if (inputSignalMode.Item1 == MicrophoneState.ReceiveStreamMicOff || inputSignalMode.Item1 == MicrophoneState.NormalMicOff)
                {
                    teleCoilFrontMicAttenEnable = 0;
                    preampSelect = 0;
                }

                Instrument.SetParamValue(memoryTypeId, ParamIdentifier.InputSelect, telecoilEnable);
                Instrument.SetParamValue(memoryTypeId, ParamIdentifier.WideAreaTelecoilMicMode, 0, teleCoilFrontMicAttenEnable);
                Instrument.SetParamValue(memoryTypeId, ParamIdentifier.WideAreaTelecoilMicMode, 1, preampSelect);
                Instrument.SetParamValue(memoryTypeId, ParamIdentifier.SatSelect, 1, enabled);
            }
        }

        /// <summary>
        /// The base handling runs first. Each environment-dependent adjustment then turns itself
        /// off for the new environment, and is told whether a target match is in progress.
        /// </summary>
        protected override void SetEnviromentFinalActions(MemoryEnvironment memoryEnvironment, int sourceMemoryIndex, bool isTargetMatchInProgress)
        {
            base.SetEnviromentFinalActions(memoryEnvironment, sourceMemoryIndex, isTargetMatchInProgress);

            // Begin MOD- If the memory index changes to another environment, turn off (base on subclass settings)

            foreach (var adj in Adjustments.Values.Where(adj => adj is IMemoryEnvironmentDependentAdjustment))
            {
                var memoryEnvironmentDependentAdjustment = (IMemoryEnvironmentDependentAdjustment)adj;
                if (memoryEnvironmentDependentAdjustment != null)
                {
                    memoryEnvironmentDependentAdjustment.TurnOffBasedOnMemoryEnvironment(memoryEnvironment, isTargetMatchInProgress);
                }
            }
        }

        /// <summary>
        /// Values are only compared in this class, never cast to int, so their order has no effect
        /// here.
        /// </summary>
        private enum MicrophoneState
        {
            NormalMicOn,
            NormalMicOff,
            TelecoilMicOn,
            TelecoilMicOff,
            ReceiveStreamMicOff
        }
    }
}
