using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.NonAcoustic;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
    /// <summary>Class to represent a Memory for the HIAInstrument, which manages and aggregates memories</summary>
    public class TeslaMemory : TatraMemory
    {
        private static readonly Zenrovio.Framework.Logging.IBasicLog m_log = Zenrovio.Framework.Logging.BasicLogManager.GetLogger(typeof(TeslaMemory));
        /// <summary>
        /// This field is intended for temporary diagnostic purposes only, and should be set to false as soon as the diagnostic task is complete
        /// </summary>
        public static bool LogCorrectThresholds = false;
        private TeslaGainControlConstraintSuppressor _gainControlConstraintSuppressor;

        /// <summary>
        /// This enum is used to describe the state of the input signal for this memory. Combinations of these values, like static directional plus phone
        /// streaming, or vent feedback filter plus adaptive directional, etc. are also possible, but if there's a value missing that would be useful,
        /// feel free to add a new value to facilitate this requirement. Consolidating similar settings between fitting software and firmware is useful to
        /// minimize complex parameter manipulation.
        /// </summary>
        private enum InputSignalMode
        {
            /// <summary>Unknown</summary>
            Unknown,
            /// <summary>Receive stream with microphone off</summary>
            ReceiveStreamMicOff,
            /// <summary>Only omni microphones are on</summary>
            Omni,
            /// <summary>Static directional mics are running</summary>
            StaticDirectional,
            /// <summary>Dynamic directional mics are running</summary>
            DynamicDirectional,
            /// <summary>Adaptive directional mics are running</summary>
            AdaptiveDirectional,
            /// <summary>Telecoil is on</summary>
            Telecoil,
            /// <summary>Telecoil is on with one omni mic on</summary>
            TelecoilPlusOmni,
            /// <summary>Analog input is on, but microphone is off</summary>
            AnalogInputMute,
        }

        private string getThreadName()
        {
            return Thread.CurrentThread.Name;
        }

        private string getPreamble()
        {
            return getThreadName() + " - ";
        }

        private void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message);
            }
        }

        /// <summary>Gets the number of DSP channels supported by Tesla sku.</summary>
        /// <value>The DSP channel count.</value>
        public override int DSPChannelCount
        {
            get
            {
                return 24;
            }
        }

        ///<summary>
        /// This method updates the threshold parameters (TK1,TK2,TK3) required by the firmware.
        /// These parameters are the gain values corresponding to space specified by (MPO-HFC)/2 and MPO-HFC.
        /// </summary>
        /// <remarks>
        /// Updated for Defiance to account for Defiance non-linearity. In E2 the gain space full MFC was
        /// 23.25dB. In Defiance the full MPO FMC is 29.25dB. The TK2 value is now (MPO_HFC - 5dB)/2 and
        /// the TK3 is MPO_HFC-25, or (MPO_HFC-5) - 20dB (10+ 15 for low levels).
        /// In E2 when the TK3 is clipped down due to saturation threshold value, the TK2 is modified so that
        /// it is only 10 dB below TK3. This gives a 10-30 dB swing for clipped TK's all the way down to the first "half"
        /// stage. Defiance is similar in that it is clipped to 20dB below TK3 when max threshold is reached,
        /// providing the same stages as E2, but requiring some "half" stage corrections near saturation.
        /// If there is a problem with gain space corrections when an MPO is ~> 105 dB that would be where to look.
        /// </remarks>
        /// <seealso cref="Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.TeslaMemory.CorrectThresholds(MemoryEnvironment)"/>
        /// <seealso cref="Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.TeslaMemory.SyncGainAdjustments"/>
        public override void UpdateThresholds(MemoryEnvironment memoryEnvironment)
        {
            // The defaults must be written first, because CorrectThresholds reads TK1 and TK3 back
            // from firmware and adjusts them from there.
            this.SetThresholdsToDefaults(memoryEnvironment);
            this.CorrectThresholds(memoryEnvironment);

            // update adaptation to system gain adjustment for new thresholds
            this.UpdateMusicThresholdAdaptation();

            // 661 family (Tatra) does not have a partial head effect to manage
            AudiologyInstrumentConfig config = ParentInstrument.Definition.AudiologyInstrumentConfig;
            // Tatra-family instruments skip the gain resync; every other family needs it after the
            // thresholds change.
            if (config.ProductFamily != ProductFamily.UnauSoundGearFlagship)
            {
                // work around partial head effect cut point, leading to 0.5 dB "holes" in gain usage
                this.SyncGainAdjustments();
            }
        }

        ///<summary>
        /// Attaches or detaches event handlers, to and from events in the parent instrument, as required due to changes to parent instrument.
        ///</summary>
        /// <param name="newParentInstrument">The new parent instrument.</param>
        /// <param name="oldParentInstrument">The old parent instrument.</param>
        protected override void OnParentSet(IAudiologyInstrument newParentInstrument, IAudiologyInstrument oldParentInstrument)
        {
            base.OnParentSet(newParentInstrument, oldParentInstrument);

            if (oldParentInstrument != null)
            {
                oldParentInstrument.Model.AcousticOptionWithVentItemChanged -= this.OnAcousticOptionWithVentItemChanged;
            }

            if (newParentInstrument != null)
            {
                newParentInstrument.Model.AcousticOptionWithVentItemChanged += this.OnAcousticOptionWithVentItemChanged;
            }
        }

        /// <summary>
        /// Sets the optimized Tesla thresholds.
        /// </summary>
        /// <param name="memoryEnvironment">The memory environment</param>
        private void SetThresholdsToDefaults(MemoryEnvironment memoryEnvironment)
        {
            IAudiologyInstrument baseClassInstrument = ParentInstrument;
            HIAInstrument hiaInstrument = (HIAInstrument)baseClassInstrument;
            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex);
            Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument engineeringInstrument = hiaInstrument.EngineeringInstrument;

            double[] tk3Parameters = CommonAdjustmentFunctions.GetThresholdValues(
                hiaInstrument,
                false,
                baseClassInstrument.Definition.AudiologyInstrumentConfig,
                engineeringInstrument,
                ParamIdentifierAcoustic.TKThr,
                "TK3",
                memoryEnvironment,
                firmwareMemory,
                MemoryIndex);
            // An empty or missing table cannot supply a value for each DSP channel index, so it is
            // treated as a hard error rather than leaving the thresholds unchanged.
            if (tk3Parameters == null || tk3Parameters.Length == 0)
            {
                throw new AudiologyException("No TK3 parameters found for this instrument. Please contact the guys that do parameters!");
            }

            double[] tk2Parameters = CommonAdjustmentFunctions.GetThresholdValues(
                hiaInstrument,
                false,
                baseClassInstrument.Definition.AudiologyInstrumentConfig,
                engineeringInstrument,
                ParamIdentifierAcoustic.TKAprRatio,
                "TK2",
                memoryEnvironment,
                firmwareMemory,
                MemoryIndex);
            if (tk2Parameters == null || tk2Parameters.Length == 0)
            {
                throw new AudiologyException("No TK2 parameters found for this instrument. Please contact the guys that do parameters!");
            }

            double[] tk1Parameters = CommonAdjustmentFunctions.GetThresholdValues(
                hiaInstrument,
                false,
                baseClassInstrument.Definition.AudiologyInstrumentConfig,
                engineeringInstrument,
                ParamIdentifierAcoustic.MPOThr,
                "TK1",
                memoryEnvironment,
                firmwareMemory,
                MemoryIndex);
            if (tk1Parameters == null || tk1Parameters.Length == 0)
            {
                throw new AudiologyException("No TK1 parameters found for this instrument. Please contact the guys that do parameters!");
            }

            // The spatial hearing offset is applied only when the instrument state supports it,
            // the parameter is defined for this firmware memory, and it is set to 1. The
            // definition check comes before reading the value.
            if (CommonAdjustmentFunctions.Tesla.DoesCurrentInstrumentStateSupportSpatialHearing(ParentInstrument, MemoryIndex) &&
                hiaInstrument.GetParamDefinition(firmwareMemory, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.SpatialHearingEnable, 0) != null &&
                hiaInstrument.GetParamValue(firmwareMemory, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.SpatialHearingEnable) == 1)
            {
                Curve localOffsets = new CurveData().GetSpatialHearingOffsets(ParentInstrument.Model.GetAudiologyMetadata(), Constants.DEFAULT_TARGET_FREQUENCIES_TESLA);

                // The offset is sampled once at each model channel's centre frequency. It is then
                // subtracted from all three thresholds of every DSP channel that belongs to that
                // model channel, so the TK gaps stay the same.
                foreach (HIAChannel channel in Channels)
                {
                    double offset = localOffsets.InterpolateToFrequency(channel.ModelCenterFrequency);

                    foreach (HIAChannelFrequency hiaChannelFrequency in channel.DSPChannels)
                    {
                        // The tables are indexed by DSP channel index. Each table must therefore
                        // hold at least as many entries as the highest index used in the loops
                        // below.
                        tk1Parameters[hiaChannelFrequency.ChannelIndex] -= offset;
                        tk2Parameters[hiaChannelFrequency.ChannelIndex] -= offset;
                        tk3Parameters[hiaChannelFrequency.ChannelIndex] -= offset;
                    }
                }
            }

            // Values are written only for DSP channels reachable through Channels; other table
            // entries are ignored.
            foreach (IChannel channel in Channels)
            {
                foreach (HIAChannelFrequency hiaChannelFrequency in ((HIAChannel)channel).DSPChannels)
                {
                    hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.TKThr, hiaChannelFrequency.ChannelIndex, tk3Parameters[hiaChannelFrequency.ChannelIndex]);
                    hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.TKAprRatio, hiaChannelFrequency.ChannelIndex, tk2Parameters[hiaChannelFrequency.ChannelIndex]);
                    hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.MPOThr, hiaChannelFrequency.ChannelIndex, tk1Parameters[hiaChannelFrequency.ChannelIndex]);
                }
            }
        }

        /// <summary>
        /// This method sync's the instrument adjustments with the current parameters in firmware.
        /// It should be overriden by any memory class which need to handle a specific adjustment.
        /// </summary>
        /// <param name="trusted">true if this is an internal call</param>
        protected override void SyncTelecoilAndDirectionalAdjustmentsAndSetInputParameters(bool trusted)
        {
            // These depend on telecoil bits, so SetInputSignalMode() must get called after Telecoil resync.
            InputSignalMode inputSignalMode = this.GetInputSignalMode();
            // Trusted, meaning internal, calls only mirror the mode onto adjustments. Untrusted
            // calls also rewrite the input parameters and may reset the coil memory index.
            if (!trusted)
            {
                // This must be checked before UpdateInputSignalModeParametersBasedOnState, which
                // is the step that may overwrite the coil memory index.
                bool resetTelecoilMemoryIndex = this.TelecoilMemoryIndexNeedsToBeReset();
                this.UpdateInputSignalModeParametersBasedOnState(inputSignalMode, resetTelecoilMemoryIndex);
            }

            this.SetAdjustmentPositionsFromInputSignalMode(inputSignalMode, trusted);
        }

        /// <summary>
        /// Determines the <see cref="InputSignalMode"/> for this memory based on adjustments and parameter values.
        /// </summary>
        /// <returns></returns>
        private InputSignalMode GetInputSignalMode()
        {
            MemoryEnvironment memoryEnvironment = ((IFittingMdaV1)ParentInstrument.FittingMDA).GetMemoryEnvironment(MemoryIndex);
            // Streaming with the mic gain set to Off overrides every mic and telecoil setting. A
            // null mic-gain adjustment never matches Off.
            if ((memoryEnvironment == MemoryEnvironment.E2EPhoneStreaming || memoryEnvironment == MemoryEnvironment.E2ETvStreaming) &&
                this.Adjustments["E2EPhoneStreamingMicGain"]?.Position == (int)Zenrovio.Hia.Audiology.Instrument.OnOff.Off)
            {
                return InputSignalMode.ReceiveStreamMicOff;
            }

            InputSignalMode inputSignalMode = InputSignalMode.Omni;
            HIAInstrument hiaInstrument = Instrument;
            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex);
            bool anyDirectionalAdjustmentsArePresent = Adjustments[AdjustmentNames.Directionality] != null;
            int micType = (int)hiaInstrument.GetParamValue(
                firmwareMemory, (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)ParamIdentifierAcoustic.MicType);
            int leftMicEnableParamValue = (int)hiaInstrument.GetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 0);
            int rightMicEnableParamValue = (int)hiaInstrument.GetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 1);
            // When both mic inputs are off, the result is AnalogInputMute regardless of mic type.
            if (leftMicEnableParamValue == (int)OnOff.Off && rightMicEnableParamValue == (int)OnOff.Off)
            {
                inputSignalMode = InputSignalMode.AnalogInputMute;
            }
            else
            {
                // Mic types other than 0, 1 and 2 leave the mode as Omni.
                switch (micType)
                {
                    case 0: // omni
                        bool telecoilIsPresent = Adjustments["TelecoilEnabled"] != null || Adjustments["AutocoilEnabled"] != null;
                        //telephone coil only enabled when coil is active (memory environment or via telecoil enable)
                        bool telephoneInputSelected = this.MemoryEnvironment == MemoryEnvironment.Telecoil ||
                                                       (int)hiaInstrument.GetParamValue(firmwareMemory, (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)ParamIdentifierAcoustic.TCEnbl) == 1;

                        // Telecoil mode also requires a telecoil or autocoil adjustment to exist;
                        // without one, an active coil bit still gives Omni.
                        if (telecoilIsPresent && telephoneInputSelected)
                        {
                            // Input 0 still being on means one omni mic runs alongside the coil.
                            inputSignalMode = leftMicEnableParamValue == (int)OnOff.On ? InputSignalMode.TelecoilPlusOmni : InputSignalMode.Telecoil;
                        }

                        break;
                    case 1: // static directional
                        // Static directional mic type without a Directionality adjustment is
                        // treated as Omni.
                        if (anyDirectionalAdjustmentsArePresent)
                        {
                            inputSignalMode = InputSignalMode.StaticDirectional;
                        }

                        break;
                    case 2: // dynamic or adaptive directional
                        bool adaptiveDirectionalSupported = ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdaptiveDirectional);
                        bool micDetectionEnabled = hiaInstrument.GetParamValue(firmwareMemory, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.MicDetEnbl, 0) == 1;
                        // Adaptive mode needs both the feature on the instrument and mic detection
                        // enabled in this memory. Otherwise mic type 2 counts as dynamic.
                        inputSignalMode = adaptiveDirectionalSupported && micDetectionEnabled ? InputSignalMode.AdaptiveDirectional : InputSignalMode.DynamicDirectional;
                        break;
                }
            }

            return inputSignalMode;
        }

        /// <summary>Indicates whether the tinnitus is enabled for this memory (e.g. TinnitusE2E)</summary>
        /// <value><c>true</c> if tinnitus is enabled; otherwise, <c>false</c>.</value>
        public override bool IsTinnitusEnabled
        {
            get
            {
                // TeslaInstrument's FeatureBuilder derives from AudiologyFeatureBuilder, which has a GetFeature method
                TatraInstrument tatraInstrument = (TatraInstrument)this.ParentInstrument;
                return tatraInstrument.FeatureBuilder.GetFeature<ITinnitusFeature>().GetMemoryController(this.MemoryIndex).StimulusEnabled;
            }
        }

        /// <summary>
        /// Sets the Telephone beep tone parameters on or off.
        /// </summary>
        /// <param name="turnSwitchOn">if set to turn switch on or off.</param>
        protected override void TurnTelephoneBeepToneParametersOnOrOff(bool turnSwitchOn)
        {
            // If no telephone adjustments, don't do anything     
            if (this.IsTelephoneNotSupported)
            {
                return;
            }

            if (!ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DesideratumBottomUp))
            {
                base.TurnTelephoneBeepToneParametersOnOrOff(turnSwitchOn);
            }
        }

        /// <summary>
        /// Sets the indicator corresponding to this memory to the default for the new environment, only if memory environment is being changed to
        /// something other than what it currently is.
        /// </summary>
        /// <param name="newEnvironment">The memory environment this memory is being changed to.</param>
        /// <param name="oldEnvironment">The memory environment that this memory was previously set to.</param>
        protected override void SetIndicatorOnMemoryEnvironmentChange(MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            if (newEnvironment == oldEnvironment)
            {
                return;
            }

            if (!m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DesideratumBottomUp))
            {
                return;
            }

            if (((IFittingMdaV1)ParentInstrument.FittingMDA).AidInTestMode || ((IFittingMdaV1)ParentInstrument.FittingMDA).UserTestMode)
            {
                return;
            }

            string indicatorAdjustmentName = string.Format(CultureInfo.InvariantCulture, "Memory{0}IndicatorFrequency", this.m_memoryIndex + 1);
            (ParentInstrument.Adjustments[indicatorAdjustmentName] as InformativeMemoryIndicatorFrequencyBase)?.SetDefaultIndicatorForMemory(newEnvironment);
        }

        /// <summary>
        /// Checks if the telecoil memory index parameter needs reset
        /// </summary>
        /// <returns><c>true</c> if the memory index needs reset; otherwise, <c>false</c></returns>
        /// <remarks>This check must happen before we overwrite the (tele)coil MI parameter</remarks>
        private bool TelecoilMemoryIndexNeedsToBeReset()
        {
            // Get the MemoryIndex parameter, stored in the TeleCoil memory.
            var value = Instrument.GetParamValue(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.TelCoil, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.CoilMmryNmbr);
            // An index equal to or greater than the number of base memories points past the last
            // memory, so it must be reset. Example: with 4 memories, a stored value of 4 needs a
            // reset.
            return (int)value >= this.ParentInstrument.BaseMemories.Count();
        }

        /// <summary>
        /// Updates the input signal mode parameters based on the input signal mode determined by the parameter and adjustment states or via direct request.
        /// </summary>
        /// <param name="inputSignalMode">The input signal mode.</param>
        /// <param name="resetTelecoilMemoryIndex">If set to <c>true</c>, the telecoil memory index should be reset</param>
        private void UpdateInputSignalModeParametersBasedOnState(InputSignalMode inputSignalMode, bool resetTelecoilMemoryIndex)
        {
            #region State parameters
            // Set the parameters, then figure out what adjustments need to change to be consistent.
            double innerDynamic = 0;
            double adaptive = 0;
            double pcaFBCAmount = 0;
            double leftEnableState = 1;
            double rightEnableState = 1;
            double leftTCEnableState = 0;
            double rightTCEnableState = 0;
            double msPassiveRate = 0;
            double makeupGainBackAmount = 1;
            double innerDynamicTypeLeft = 3;
            double innerDynamicTypeRight = 4;
            switch (inputSignalMode)
            {
                case InputSignalMode.ReceiveStreamMicOff:
                    leftEnableState = 0;
                    rightEnableState = 0;
                    break;
                case InputSignalMode.StaticDirectional:
                    innerDynamic = 1;
                    break;
                case InputSignalMode.DynamicDirectional:
                    innerDynamic = 2;
                    break;
                case InputSignalMode.AdaptiveDirectional:
                    innerDynamic = 2;
                    adaptive = 1;
                    break;
                case InputSignalMode.Telecoil:
                    // Telecoil turns the coil bit on and mic input 0 off. Input 1 stays on, and
                    // the same parameter element is set to 2 as in TurnCoilParametersOnOrOff.
                    pcaFBCAmount = 1;
                    leftEnableState = 0;
                    makeupGainBackAmount = 2;
                    break;
                case InputSignalMode.TelecoilPlusOmni:
                    pcaFBCAmount = 1;
                    makeupGainBackAmount = 2;
                    break;
                case InputSignalMode.AnalogInputMute:
                    leftEnableState = 0;
                    rightEnableState = 0;
                    break;
            }

            HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument;
            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex);

            hiaInstrument.SetParamValue(firmwareMemory, (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)ParamIdentifierAcoustic.MicType, innerDynamic);
            hiaInstrument.SetParamValue(firmwareMemory, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.MicDetEnbl, adaptive);
            hiaInstrument.SetParamValue(firmwareMemory, (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)ParamIdentifierAcoustic.TCEnbl, pcaFBCAmount);
            hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 0, leftEnableState);
            hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 1, rightEnableState);
            hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 2, leftTCEnableState);
            hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 3, rightTCEnableState);
            hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.HDRMDrivEvl, 0, msPassiveRate);
            hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.HDRMDrivEvl, 1, makeupGainBackAmount);
            hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.HDRMDrivEvl, 2, innerDynamicTypeLeft);
            hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.HDRMDrivEvl, 3, innerDynamicTypeRight);

            // The reset points the coil memory index at memory 0, which the autocoil and telecoil
            // logic treats as "no coil memory".
            if (resetTelecoilMemoryIndex)
            {
                hiaInstrument.SetParamValue(
                    Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.TelCoil,
                    Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.CoilMmryNmbr, 0);
            }
            #endregion
        }

        /// <summary>
        /// Sets the adjustment positions from the input signal mode. 
        /// </summary>
        /// <param name="inputSignalMode">The input signal mode.</param>
        /// <param name="trusted">if set to <c>true</c> the adjustment change is an internal reflection and should not affect the instrument wide last directional mode.</param>
        /// <remarks>Do not invoke this method from methods other than <see cref="SyncTelecoilAndDirectionalAdjustmentsAndSetInputParameters"/>.</remarks>
        private void SetAdjustmentPositionsFromInputSignalMode(InputSignalMode inputSignalMode, bool trusted)
        {
            // The coil memory index is read here, after any reset in the untrusted path, so the
            // adjustments follow the value now stored.
            int memoryIndexValue = (int)this.Instrument.GetParamValue(
                Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.TelCoil, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.CoilMmryNmbr);

            #region Directional and directional low frequency roll off
            HIAAdjustmentBase directionalityAdjustment = this.Adjustments[AdjustmentNames.Directionality] as HIAAdjustmentBase;
            HIAAdjustmentBase directionalLowFreqAdjustment = this.Adjustments[AdjustmentNames.LowFrequencyRollOff] as HIAAdjustmentBase;
            if (directionalityAdjustment != null)
            {
                if (inputSignalMode == InputSignalMode.StaticDirectional)
                {
                    // The directionality positions are 0 = omni, 1 = static, 2 = dynamic, 3 =
                    // adaptive. Low-frequency roll-off is enabled only for static and dynamic.
                    directionalityAdjustment.SetPositionInternallyWithoutParameterChanges(1);
                    SetAdjustmentEnabledStateOnBehalfOfSubclasses(directionalLowFreqAdjustment, true);
                }
                else if (inputSignalMode == InputSignalMode.DynamicDirectional)
                {
                    directionalityAdjustment.SetPositionInternallyWithoutParameterChanges(2);
                    SetAdjustmentEnabledStateOnBehalfOfSubclasses(directionalLowFreqAdjustment, true);
                }
                else if (inputSignalMode == InputSignalMode.AdaptiveDirectional)
                {
                    directionalityAdjustment.SetPositionInternallyWithoutParameterChanges(3);
                    SetAdjustmentEnabledStateOnBehalfOfSubclasses(directionalLowFreqAdjustment, false);
                }
                else
                {
                    directionalityAdjustment.SetPositionInternallyWithoutParameterChanges(0);
                    SetAdjustmentEnabledStateOnBehalfOfSubclasses(directionalLowFreqAdjustment, false);
                }

                // Positions are set without parameter writes, and only then synced, so the
                // parameters written earlier are not rewritten from the adjustment.
                this.SyncAdjustmentOnBehalfOfSubclasses(directionalityAdjustment, trusted);
            }
            #endregion

            #region Quasi-Adaptive telecoil adjustment
            HIAAdjustmentBase telecoilMTAdjustment = this.Adjustments["EnableMT"] as HIAAdjustmentBase;
            if (telecoilMTAdjustment != null)
            {
                telecoilMTAdjustment.SetPositionInternallyWithoutParameterChanges(
                    inputSignalMode == InputSignalMode.TelecoilPlusOmni ? 1 : 0);
                this.SyncAdjustmentOnBehalfOfSubclasses(telecoilMTAdjustment, trusted);
            }
            #endregion

            #region Phone streaming mic gain
            HIAAdjustmentBase e2ePhoneStreamingModeAdjustment = this.Adjustments["E2EPhoneStreamingMode"] as HIAAdjustmentBase;
            if (e2ePhoneStreamingModeAdjustment != null)
            {
                this.SyncAdjustmentOnBehalfOfSubclasses(e2ePhoneStreamingModeAdjustment, trusted);
            }

            HIAAdjustmentBase e2eMicPhoneStreamingGainMicAdjustment = this.Adjustments["E2EPhoneStreamingMicGain"] as HIAAdjustmentBase;
            if (e2eMicPhoneStreamingGainMicAdjustment != null)
            {
                this.SyncAdjustmentOnBehalfOfSubclasses(e2eMicPhoneStreamingGainMicAdjustment, trusted);
            }
            #endregion

            #region Tinnitus mute mic
            HIAAdjustmentBase tinnitusMuteTonalMic = this.Adjustments["TinnitusMuteMicEnabled"] as HIAAdjustmentBase;
            if (tinnitusMuteTonalMic != null)
            {
                int position = inputSignalMode == InputSignalMode.AnalogInputMute ? 1 : 0;
                tinnitusMuteTonalMic.SetPositionInternallyWithoutParameterChanges(position);
                this.SyncAdjustmentOnBehalfOfSubclasses(tinnitusMuteTonalMic, trusted);
                var firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex);

                // The mute-mic adjustment is enabled only while the tonal masking parameter is on,
                // but its position still follows the current mode.
                var tonalMuteActive = Instrument.GetParamValue(firmwareMemory, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.MaskngMcInsrtnSlwcEnblRt) == (double)OnOff.On;
                SetAdjustmentEnabledStateOnBehalfOfSubclasses(tinnitusMuteTonalMic, tonalMuteActive);
            }
            #endregion

            #region Telecoil autocoil
            HIAAdjustmentBase telecoilAdjustment = this.Adjustments["ATREnabled"] as HIAAdjustmentBase;
            if (telecoilAdjustment != null)
            {
                if (inputSignalMode == InputSignalMode.Telecoil || inputSignalMode == InputSignalMode.TelecoilPlusOmni)
                {
                    telecoilAdjustment.SetPositionInternallyWithoutParameterChanges(0);
                }
                else
                {
                    // Outside telecoil modes, autocoil is on only for a non-zero memory that the
                    // stored coil index points at. Memory 0 can never be the autocoil memory.
                    telecoilAdjustment.SetPositionInternallyWithoutParameterChanges(MemoryIndex != 0 && memoryIndexValue == MemoryIndex ? 1 : 0);
                }
                
                this.SyncAdjustmentOnBehalfOfSubclasses(telecoilAdjustment, trusted);
            }
            #endregion

            #region Autocoil and Telecoil enabled
            // Ensure that AutocoilEnabled and TelecoilEnabled adjustments are set correctly
            // based on the telecoil memory index.
            // Defer calls to SyncAdjustmentOnBehalfOfSubclasses until after having set all needed adjustment positions.
            bool tandemTelecoilEnabledActive = false;
            HIAAdjustmentBase autocoilAdjustment = this.Adjustments["AutocoilEnabled"] as HIAAdjustmentBase;
            HIAAdjustmentBase telecoilAdjustmentLeft = this.Adjustments["TelecoilEnabled"] as HIAAdjustmentBase;
            if (autocoilAdjustment != null)
            {
                if (inputSignalMode == InputSignalMode.Telecoil || inputSignalMode == InputSignalMode.TelecoilPlusOmni)
                {
                    // In a telecoil mode, the memory named by the coil index uses autocoil, and
                    // every other memory uses manual telecoil. So exactly one of the two is on.
                    if (MemoryIndex != 0 && memoryIndexValue == MemoryIndex)
                    {
                        autocoilAdjustment.SetPositionInternallyWithoutParameterChanges(1);
                        tandemTelecoilEnabledActive = true;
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

            if (telecoilAdjustmentLeft != null)
            {
                if (inputSignalMode == InputSignalMode.Telecoil || inputSignalMode == InputSignalMode.TelecoilPlusOmni)
                {
                    if (MemoryIndex != 0 && memoryIndexValue == MemoryIndex)
                    {
                        telecoilAdjustmentLeft.SetPositionInternallyWithoutParameterChanges(0);
                    }
                    else
                    {
                        telecoilAdjustmentLeft.SetPositionInternallyWithoutParameterChanges(1);
                        tandemTelecoilEnabledActive = true;
                    }
                }
                else
                {
                    telecoilAdjustmentLeft.SetPositionInternallyWithoutParameterChanges(0);
                }
            }

            // Both syncs are called even when an adjustment is null; this relies on the sync
            // helper accepting null.
            this.SyncAdjustmentOnBehalfOfSubclasses(autocoilAdjustment, trusted);
            this.SyncAdjustmentOnBehalfOfSubclasses(telecoilAdjustmentLeft, trusted);
            #endregion

            // The MT adjustment is enabled only when autocoil or telecoil has just been turned on
            // here. Its position is then set again and resynced, because the enabled state changed
            // after the earlier sync.
            SetAdjustmentEnabledStateOnBehalfOfSubclasses(telecoilMTAdjustment, tandemTelecoilEnabledActive);
            if (telecoilMTAdjustment != null)
            {
                telecoilMTAdjustment.SetPositionInternallyWithoutParameterChanges(inputSignalMode == InputSignalMode.TelecoilPlusOmni ? 1 : 0);

                this.SyncAdjustmentOnBehalfOfSubclasses(telecoilMTAdjustment, trusted);
            }
        }

        ///<summary>
        /// Correct thresholds during firmware memory (re-)initialization in order to align with
        /// target matching.
        ///</summary>
        ///<seealso cref="UpdateThresholds"/>
        public override void CorrectThresholds()
        {
            this.CorrectThresholds(MemoryEnvironment);
        }

        ///<summary>
        /// Does the actual update of firmware parameters TK1, TK2, TK3, using the supplied memory
        /// environment, in order to correct for a number of unwanted effects.
        ///</summary>
        ///<param name="memoryEnvironment"></param>
        ///<seealso cref="UpdateThresholds"/>
        private void CorrectThresholds(MemoryEnvironment memoryEnvironment)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)base.ParentInstrument;

            // for music memories, don't performs this correction because we want the thresholds to be up high
            if (this.IsMusicMECOMemory())
            {
                return;
            }

            #region Determine "isCoilOrLoopEnvironment" flag for turned down headroom
            bool isCoilOrLoopEnvironment = false;
            // From firmware E2 v1.3 onward, Telecoil itself no longer counts here; only Loop,
            // Telephone and non-acoustic receive-stream environments do. Older firmware uses the
            // general coil-or-loop check.
            if (hiaInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Definition.Firmware.E2_v1_3))
            {
                switch (memoryEnvironment)
                {
                    case MemoryEnvironment.TelecoilLoop:
                    case MemoryEnvironment.Telephone:
                        isCoilOrLoopEnvironment = true;
                        break;
                    default:
                        isCoilOrLoopEnvironment = EnumExtensions.IsReceiveStreamFromNonAcousticEnvironment(memoryEnvironment);
                        break;
                }
            }
            else
            {
                isCoilOrLoopEnvironment = memoryEnvironment.IsCoilOrLoopEnvironment() || memoryEnvironment.IsReceiveStreamFromNonAcousticEnvironment();
            }
            #endregion

            // This 5 dB lowers the target TK1–TK3 gap to 25 dB and moves TK2 down in coil, loop
            // and non-acoustic streaming environments.
            double targetMatchingOffset = (isCoilOrLoopEnvironment) ? 5 : 0;

            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID firmwareMemory = hiaInstrument.GetMemoryType(CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex));
            foreach (var ch in base.Channels.Cast<HIAChannel>())
            {
                foreach (HIAChannelFrequency channelFrequency in ch.DSPChannels)
                {
                    double TK1Value = hiaInstrument.GetParamValue(firmwareMemory, ParamIdentifierAcoustic.MPOThr, channelFrequency.ChannelIndex);
                    double TK3 = hiaInstrument.GetParamValue(firmwareMemory, ParamIdentifierAcoustic.TKThr, channelFrequency.ChannelIndex);

                    // without offsets on TK1 and TK3, the diff needs to be nearly 30dB
                    // otherwise we have clipping issues
                    double epsilon = (isCoilOrLoopEnvironment) ? 0.220 : 0.110;
                    double Tesla_Defiance_Correct_FOR_BIG_MPO = 30 - targetMatchingOffset;
                    // The initial direction is captured once, so TK3 only moves one way. If a step
                    // overshoots the target, the loop stops instead of stepping back and forth
                    // forever between two quantized values.
                    bool diffWasLessThan30DB = (TK3 - TK1Value) < Tesla_Defiance_Correct_FOR_BIG_MPO;
                    // Both TK1 and TK3 are read back from firmware, so this loop works on the
                    // quantized values actually stored, not on the requested ones. Example: with
                    // no coil offset the target gap is 30 dB, so TK1 = 70 and TK3 = 95 start 5 dB
                    // short, and TK3 is raised until the gap is within 0.11 dB of 30. In a coil or
                    // loop environment the target gap is 25 dB and the tolerance is 0.22 dB.
                    while (Math.Abs(TK3 - TK1Value - Tesla_Defiance_Correct_FOR_BIG_MPO) > epsilon)
                    {
                        if (LogCorrectThresholds)
                        {
                            LogDebugEntry(String.Format(CultureInfo.InvariantCulture,
                                "TK1 - TK3 NOT 30dB apart for channel {0}, rather {1}",
                                channelFrequency.ChannelIndex, TK3 - TK1Value - Tesla_Defiance_Correct_FOR_BIG_MPO));
                        }
                        if ((TK3 - TK1Value) < Tesla_Defiance_Correct_FOR_BIG_MPO)
                        {
                            TK3 = ModifyValueByStep(hiaInstrument, firmwareMemory, (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)ParamIdentifierAcoustic.TKThr, channelFrequency.ChannelIndex, TK3, 0.4);
                            // TK3 started below the target gap, so it keeps rising until it is
                            // inside the tolerance or has just crossed the target.
                            if (diffWasLessThan30DB)
                            {
                                continue;
                            }

                            // TK3 started above the target gap and has now fallen below it, so
                            // stop rather than turn round.
                            break;
                        }
                        else
                        {
                            // TK3 was raised and has overshot past the tolerance. Going back down
                            // would undo that and start an oscillation, so the loop ends here.
                            if (diffWasLessThan30DB)
                            {
                                break;
                            }
                            // TK3 started above the target gap, so it is lowered step by step.
                            TK3 = ModifyValueByStep(hiaInstrument, firmwareMemory, (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)ParamIdentifierAcoustic.TKThr, channelFrequency.ChannelIndex, TK3, -0.4);
                        }
                    }

                    // COMOP (SD13): TK1 + (TK3 - TK1)/2 = TK1 + 10 dB (Tatra).  TK1 + 15 dB (Tesla) 
                    double TK2 = (TK1Value - targetMatchingOffset + TK3) / 2;
                    if (isCoilOrLoopEnvironment)
                    {
                        // A fixed distance from TK1 is used in coil and loop environments.
                        // Example: TK1 = 70 gives TK2 = 79.75, whatever TK3 is.
                        TK2 = TK1Value + 9.75;  // offset done for CCFT-20854
                    }
                    hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.TKAprRatio, channelFrequency.ChannelIndex, TK2);
                }
            }
        }

        /// <summary>
        /// Steps a parameter value until the firmware accepts a value different from the initial one.
        /// </summary>
        /// <returns>The value actually set.</returns>
        private double ModifyValueByStep(HIAInstrument hiaInst, Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID memType, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier parameter, int channelIndex, double initialValue, double stepInc)
        {
            // The firmware may round a requested value back to the current one, so each pass asks
            // for a larger step from the same starting value: +0.4, then +0.8, then +1.2, and so
            // on. It stops at the first value the firmware reports as different. The return value
            // is the stored value, which can differ from the requested one.
            double newValue = initialValue;
            double stepCount = 1;
            while (newValue == initialValue)
            {
                // The request is always based on initialValue plus a growing multiple of the step,
                // never on the last returned value, so the steps do not build on rounding.
                newValue = hiaInst.SetParamValue(memType, parameter, channelIndex, initialValue + stepCount * stepInc, false);
                stepCount++;
            }

            return newValue;
        }

        ///<summary>
        /// For Tesla, there's a piecewise-linear point at -101 dB input, which can cause a hole in the
        /// "gain space" in all channels that have a 0.5 or 0.25 at the end as an entry in their "Out hearing
        /// range gain  table" (arg, i could not make that any more clunky!). In E2 the channels don't have any
        /// - sorry I can't put a reference to the E2 code here, it gets too long!! - which means they are
        /// well shielded from this effect.
        /// 
        /// We solve this here in the same way we've solved it for Tatra.
        /// 
        /// Update 8 May 2014: A similar if not identical problem in Defiance results in a sawtooth appearance in
        /// the in range gain table, this is now solved in video_enc_init() (in the TK3 case, at least).
        ///</summary>
        ///<seealso cref="UpdateThresholds"/>
        private void SyncGainAdjustments()
        {
            // Gain positions are re-read from parameters, and only then is the adjacent-channel
            // constraint applied, so the constraint works on the resynced positions.
            foreach (HIAChannel channel in Channels.Cast<HIAChannel>().Where(channel => channel != null))
            {
                channel.SyncGainPositionsWithParameters(trusted: false);
            }

            ApplyAdjacentChannelConstraint();
        }

        ///<summary>Updates the adaptation to system gain.</summary>
        ///<remarks>If we need this to run somewhere in addition to the end of memory processing for the memory change, then we may need to make this public</remarks>
        private void UpdateMusicThresholdAdaptation()
        {
            HIAMusicAdaptationAdjustment adjustment = this.Adjustments["MusicAdaptation"] as HIAMusicAdaptationAdjustment;
            if (adjustment == null)
            {
                return;
            }

            foreach (IChannel channel in Channels)
            {
                adjustment.UpdateThresholdAdaptation(channel);
            }
        }

        /// <summary>Event handler for acoustic option with vent item changed.</summary>
        private void OnAcousticOptionWithVentItemChanged(object sender, EventArgs eventArgs)
        {
            //// Mark music memory gain targets as needing an update
            this.DoGainTargetsNeedUpdate = true;
            this.UpdateMusicMECOGainTargets();
        }

        /// <summary>
        /// Updates the memory's gain targets with the current music targets, but only if the memory is a music memory and the music targets have been changed since the last update.
        /// </summary>
        /// <remarks>This is implemented in subclasses only, which in turn don't use this as a pseudo-virtual method (!!!), but rather, as an override.
        /// Use instead of <see cref="Memory.UpdateMusicMECOGainTargets"/>.</remarks>
        public override void UpdateMusicMECOGainTargets()
        {
            // The flag is cleared only after a successful update, so any early return leaves the
            // update pending for the next call.
            if (!this.DoGainTargetsNeedUpdate)
            {
                return;
            }

            if (!this.IsMusicMECOMemory())
            {
                return;
            }

            if (!this.Enabled || this.TargetMemoryEnvironment == MemoryEnvironment.None)
            {
                return;
            }

            HIAInstrument instrument = this.ParentInstrument as HIAInstrument;
            if (instrument == null)
            {
                return;
            }

            HIAMusicMECOEnabledAdjustment adjustment = this.Adjustments["MusicMECOEnabled"] as HIAMusicMECOEnabledAdjustment;
            if (adjustment == null)
            {
                return;
            }

            Target musicTarget = instrument.GetMusicTarget(this.MemoryIndex);
            adjustment.UpdateGainTargets(instrument, this.MemoryIndex, musicTarget);
            this.DoGainTargetsNeedUpdate = false;
        }

        ///<summary>
        /// Returns a reference to an instance of IGainControlConstraintSuppressor.
        ///</summary>
        ///<returns>A reference to an instance of IGainControlConstraintSuppressor.</returns>
        public override IGainControlConstraintSuppressor GetGainControlConstraintSuppressor()
        {
            // The suppressor is created lazily once and reused afterwards.
            return _gainControlConstraintSuppressor ?? (_gainControlConstraintSuppressor = new TeslaGainControlConstraintSuppressor());
        }

        ///<summary>
        /// Applies the adjacent channel constraint to Tesla memory gain adjustments. Will call
        /// <see cref="Memory.ApplyAdjacentChannelConstraint"/> on MemoryBase
        ///</summary>
        public override void ApplyAdjacentChannelConstraint()
        {
            // Channels are visited in ascending index order because each constraint depends on its
            // neighbour. For every channel, the max-output adjustment comes before the band
            // adjustment, and channels with neither are skipped.
            foreach (IAdjacentChannelConstraintEnforcingAdjustment adj in Channels.OrderBy(ch => ch.ChannelIndex).SelectMany(ch => new[] {
                                                                                                                                                 ch.Adjustments[AdjustmentNames.ChannelMaxOutput] as IAdjacentChannelConstraintEnforcingAdjustment,     // enforce gain control constraints, if present
                                                                                                                                                 Bands[ch.ChannelIndex].Adjustment as IAdjacentChannelConstraintEnforcingAdjustment                  // or neck save (nofcv) as appropriate to create baseline stair step constraint
                                                                                                                                             })
                .Where(adj => adj != null))
            {
                adj.ApplyAdjacentChannelConstraint(adj.Position);
            }
        }

        /// <summary>Sets the final actions - mic mode and volume. The final set of actions for this memory based on what environment it's being set to. Needed because several of these environment-related changes may need to be
        /// initiated internally or by the watchdog memory (which doesn't get detected as having an environment-based change, so we need to also call this method from the watchdog memory).
        /// </summary>
        /// <param name="memoryEnvironment">The new memory environment being set to.</param>
        /// <param name="sourceMemoryIndex">The source memory index.</param>
        /// <param name="isTargetMatchInProgress">if set to <c>true</c> [is target match in progress].</param>
        protected override void SetEnviromentFinalActions(MemoryEnvironment memoryEnvironment, int sourceMemoryIndex, bool isTargetMatchInProgress)
        {
            // The base actions run first; the Tesla-specific feature and mic-input settings below
            // then override them.
            base.SetEnviromentFinalActions(memoryEnvironment, sourceMemoryIndex, isTargetMatchInProgress);

            // Do the following actions only if the aid supports spatial hearing feature, else they can be skipped.
            if (ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SpatialHearing))
            {
                // for music memories make sure we don't have any of the special (and currently non-music-friendly) processing adjustments enabled
                HIAMusicAdaptationAdjustment adaptationAdjustment = this.Adjustments["MusicAdaptation"] as HIAMusicAdaptationAdjustment;
                if (adaptationAdjustment != null)
                {
                    switch (memoryEnvironment)
                    {
                        case MemoryEnvironment.MusicNotPatient:
                        case MemoryEnvironment.TelecoilLoop:
                        case MemoryEnvironment.Telephone:
                            // Loop and Telephone only turn adaptation off and leave it enabled.
                            // Only the music environment also disables it.
                            adaptationAdjustment.Position = (int)Zenrovio.Hia.Audiology.Instrument.OnOff.Off;
                            if (memoryEnvironment == MemoryEnvironment.MusicNotPatient)
                            {
                                adaptationAdjustment.SetEnabledToCallInternalMethod(false, memoryEnvironment);
                            }
                            break;
                        default:
                            if (EnumExtensions.IsReceiveStreamFromNonAcousticEnvironment(memoryEnvironment))
                            {
                                adaptationAdjustment.Position = (int)Zenrovio.Hia.Audiology.Instrument.OnOff.Off;
                            }
                            else
                            {
                                adaptationAdjustment.SetEnabledToCallInternalMethod(true, memoryEnvironment);
                            }
                            break;
                    }
                }
                HIASingleMicNoiseReductionAdjustment singleMicNoiseReductionAdjustment = this.Adjustments["SingleMicNoiseReduction"] as HIASingleMicNoiseReductionAdjustment;
                if (singleMicNoiseReductionAdjustment != null)
                {
                    // for music memories make sure we don't have any of the special (and currently non-music-friendly) processing adjustments enabled
                    if (memoryEnvironment == MemoryEnvironment.MusicNotPatient)
                    {
                        singleMicNoiseReductionAdjustment.Position = 0;
                        singleMicNoiseReductionAdjustment.SetEnabledToCallInternalMethod(false);
                    }
                    else
                    {
                        singleMicNoiseReductionAdjustment.SetEnabledToCallInternalMethod(true);
                    }
                }
                if (memoryEnvironment == MemoryEnvironment.MusicNotPatient)
                {
                    // for music memories make sure we don't have any of the special (and currently non-music-friendly) processing adjustments enabled
                    HIAFeedbackCancellationAdjustment feedbackAdjustment = this.Adjustments["FeedbackCancellation"] as HIAFeedbackCancellationAdjustment;
                    if (feedbackAdjustment != null)
                    {
                        feedbackAdjustment.Position = (int)Feedback.On;
                        //// In Fidji and Somali, the .Position value in FBC Sensitivity Adjustment is updated to AIES 150 based on the position index of Feedback cancellation.
                        HIAFBCSensitivityAdjustment fbcSensitivityAdjustment = this.Adjustments["FeedbackCancellationSensitivity"] as HIAFBCSensitivityAdjustment;
                        if (fbcSensitivityAdjustment != null)
                        {
                            fbcSensitivityAdjustment.Position = (int)FBCSensitivity.High;
                        }
                    }
                }
            }

            // Streaming counts as mic-off only when the mic-gain adjustment is at Off. Without
            // that adjustment, any E2E streaming environment counts as mic-off.
            bool is2EPhoneStreamingMode = memoryEnvironment == MemoryEnvironment.E2EPhoneStreaming ||
                memoryEnvironment == MemoryEnvironment.E2ETvStreaming;

            IMemoryAdjustment e2eMicPhoneStreamingGainMicAdjustment = this.Adjustments["E2EPhoneStreamingMicGain"];
            if (e2eMicPhoneStreamingGainMicAdjustment != null)
            {
                is2EPhoneStreamingMode &=
                    e2eMicPhoneStreamingGainMicAdjustment.Position == (int)Zenrovio.Hia.Audiology.Instrument.OnOff.Off;
            }

            // Mic mode is a memory-related, not parameter-based setting on Tesla
            HIAInstrument hiaInstrument = (HIAInstrument)base.ParentInstrument;
            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(base.MemoryIndex);
            bool tinnitusMuteMicEnabled = false;

            IMemoryAdjustment tinnitusEnabledAdj = this.Adjustments[AdjustmentNames.TinnitusEnabled];
            IMemoryAdjustment tinnitusMuteTonalMic = this.Adjustments[AdjustmentNames.TinnitusMuteMicEnabled];
            if (tinnitusEnabledAdj != null && tinnitusMuteTonalMic != null)
            {
                tinnitusMuteMicEnabled = tinnitusEnabledAdj.Position == (int)Zenrovio.Hia.Audiology.Instrument.OnOff.On && tinnitusMuteTonalMic.Position == (int)Zenrovio.Hia.Audiology.Instrument.OnOff.On;
            }

            // In coil and loop environments input 0 is left as the coil setup configured it. Input
            // 1 is always rewritten.
            if (!memoryEnvironment.IsCoilOrLoopEnvironment())
            {
                int leftValue = (is2EPhoneStreamingMode || tinnitusMuteMicEnabled) ? (int)OnOff.Off : (int)OnOff.On;
                hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 0, leftValue);
            }

            int rightValue = (is2EPhoneStreamingMode || tinnitusMuteMicEnabled) ? (int)OnOff.Off : (int)OnOff.On;

            bool isSydneyOrNewer2_4Ghz = ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsSydneyOrNewer2_4GHZ() &&
                                ParentInstrument.Definition.AudiologyInstrumentConfig.Style.ConvertToProductType() == ProductType.ITC;

            // ITC styles in Sydney-or-newer 2.4 GHz families that lack the XCoupler circuit
            // feature turn input 1 off outside coil and loop environments.
            bool hasXCouplerTelecoilMode = isSydneyOrNewer2_4Ghz &&
                                     !ParentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.XCouplerTelecoilMode);

            if (hasXCouplerTelecoilMode && !memoryEnvironment.IsCoilOrLoopEnvironment())
            {
                rightValue = (int)OnOff.Off;
            }

            hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 1, rightValue);
            HIAFeedbackCancellationAdjustment feedbackCancellationAdjustment = this.Adjustments[AdjustmentNames.FeedbackCancellation] as HIAFeedbackCancellationAdjustment;
            if (feedbackCancellationAdjustment != null)
            {
                feedbackCancellationAdjustment.SetEnabledInternal(true);
            }

            // Wind & machine NR only supported for certain memory environments
            // Note: Indicator processing should be done last (GFIT-22237)
            if (memoryEnvironment.GetMemoryEnvironmentType() == MemoryEnvironmentType.Program ||
                memoryEnvironment == MemoryEnvironment.TelecoilLoop ||
                memoryEnvironment == MemoryEnvironment.Telephone)
            {
                // Loop and Telephone are treated like non-acoustic streaming, so wind, machine and
                // single-mic noise reduction are disabled for them.
                bool receiveStreamFromNonAcousticInput = EnumExtensions.IsReceiveStreamFromNonAcousticEnvironment(memoryEnvironment) || memoryEnvironment == MemoryEnvironment.TelecoilLoop || memoryEnvironment == MemoryEnvironment.Telephone;
                HIAMachineNoiseGainReductionAdjustment machineNoiseGainReductionAdjustment = this.Adjustments["MachineNoiseGainReduction"] as HIAMachineNoiseGainReductionAdjustment;
                if (machineNoiseGainReductionAdjustment != null)
                {
                    machineNoiseGainReductionAdjustment.SetEnabledToCallInternalMethod(!receiveStreamFromNonAcousticInput);
                }
                HIAWindNoiseGainReductionAdjustment windNoiseGainReductionAdjustment = this.Adjustments["WindNoiseGainReduction"] as HIAWindNoiseGainReductionAdjustment;
                if (windNoiseGainReductionAdjustment != null)
                {
                    windNoiseGainReductionAdjustment.SetEnabledToCallInternalMethod(!receiveStreamFromNonAcousticInput);
                }
                HIASingleMicNoiseReductionAdjustment singleMicNoiseReductionAdjustment = this.Adjustments["SingleMicNoiseReduction"] as HIASingleMicNoiseReductionAdjustment;
                if (singleMicNoiseReductionAdjustment != null)
                {
                    singleMicNoiseReductionAdjustment.SetEnabledToCallInternalMethod(!receiveStreamFromNonAcousticInput);
                }
                // in 260 receive stream mics, music memory Music Adaptation position is off.
                HIAMusicAdaptationAdjustment musicAdaptationAdjustment = this.Adjustments["MusicAdaptation"] as HIAMusicAdaptationAdjustment;
                if (musicAdaptationAdjustment != null)
                {
                    if (receiveStreamFromNonAcousticInput)
                    {
                        musicAdaptationAdjustment.SetPositionInternally((int)Zenrovio.Hia.Audiology.Instrument.OnOff.Off);
                        musicAdaptationAdjustment.SetEnabledToCallInternalMethod(!receiveStreamFromNonAcousticInput, memoryEnvironment);
                    }
                }
            }

            if (memoryEnvironment == MemoryEnvironment.Telecoil)
            {
                HIASingleMicNoiseReductionAdjustment singleMicNoiseReductionAdjustment = this.Adjustments["SingleMicNoiseReduction"] as HIASingleMicNoiseReductionAdjustment;
                if (singleMicNoiseReductionAdjustment != null)
                {
                    singleMicNoiseReductionAdjustment.SetEnabledToCallInternalMethod(false);
                }
            }

            if (ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RealtimeFrequencyTranslation))
            {
                bool turnOffFrequencyTranslation = memoryEnvironment == MemoryEnvironment.MusicNotPatient;
                HIAFrequencyTranslationEnabledAdjustment frequencyTranslationEnabled = this.Adjustments["FrequencyTranslationEnabled"] as HIAFrequencyTranslationEnabledAdjustment;
                if (frequencyTranslationEnabled != null)
                {
                    frequencyTranslationEnabled.SetEnabledInternal(!turnOffFrequencyTranslation);
                }
            }
            
            // GFIT-24141 - Auto Stream on a Partner Memory for Telephone Mics
            bool updateAutomaticStreamingIfNecessary = (MemoryEnvironment != memoryEnvironment);
            IOtherInstrumentProvider otherInstrumentProvider = ParentInstrument.ExternalServices.GetService<IOtherInstrumentProvider>();
            // Auto streaming is turned off only for a telephone environment on an instrument that
            // has no partner. When the partner service is missing, nothing changes.
            if (updateAutomaticStreamingIfNecessary && otherInstrumentProvider != null && otherInstrumentProvider.GetOtherInstrument(ParentInstrument) == null && EnumExtensions.IsTelephoneMemoryEnvironment(memoryEnvironment))
            {
                IMemoryAdjustment autoStreamingEnable = Adjustments["E2EPhoneStreamingMode"];
                if (e2eMicPhoneStreamingGainMicAdjustment != null)
                {
                    e2eMicPhoneStreamingGainMicAdjustment.Position = (int)Zenrovio.Hia.Audiology.Instrument.OnOff.Off;
                }

                if (autoStreamingEnable != null)
                {
                    autoStreamingEnable.Position = (int)Zenrovio.Hia.Audiology.Instrument.OnOff.Off;
                }
            }

            HIASpatialHearingEnabledAdjustment spatialHearingEnabledAdjustment = this.Adjustments["SpatialHearingEnabled"] as HIASpatialHearingEnabledAdjustment;
            if (spatialHearingEnabledAdjustment != null)
            {
                spatialHearingEnabledAdjustment.DetermineEnabledStateAndPosition(memoryEnvironment);

                //// We want to update the gain settings when:
                //// - the Star Normal memory is partnered with its twin memory,
                //// - only if the Star Normal memory has spatial hearing enabled and all its twin memory doesn't.
                //// - the spatial hearing state has changed due to a memory environment change (isTargetMatchInProgress is false)
                //// - if the memory environment change doesn't cause a switch from having spatial hearing to not having spatial hearing or vice versa.
                //// If targetMatchInProgress is true, the gain settings will be updated once this change completes, when DoTargetMatch is invoked.
                int starNormalMemoryIndex = ParentInstrument.FindStarNormalMemoryIndex();
                IMemoryAdjustment starNormalSHAdjustment = ParentInstrument.GetMemory(starNormalMemoryIndex).Adjustments["SpatialHearingEnabled"];
                // The gain update is skipped during target matching, because DoTargetMatch updates
                // the gains when the change finishes. It is also skipped for the memory the change
                // came from.
                if (starNormalSHAdjustment != null
                    && starNormalSHAdjustment.Position != spatialHearingEnabledAdjustment.Position
                    && MemoryIndex != sourceMemoryIndex
                    && EnumExtensions.IsSpatialHearingSupported(MemoryEnvironment) == EnumExtensions.IsSpatialHearingSupported(memoryEnvironment)
                    && !isTargetMatchInProgress)
                {
                    spatialHearingEnabledAdjustment.UpdateGainSettingsInSHATargetRegion(spatialHearingEnabledAdjustment.Position == (int)OnOff.On);
                }
            }
        }

        /// <summary>
        /// Turns the telecoil related parameters such as telecoil mem index, tele coil mode, smart telecoil filter coefficients on or off.
        /// </summary>
        /// <param name="turnCoilOn">if set to <c>true</c>, then turn the coil parameters on. Otherwise, turn the coil parameters off.</param>
        protected override void TurnCoilParametersOnOrOff(bool turnCoilOn)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)base.ParentInstrument;
            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex);

            // The mode is read before any bits are changed, so when the coil is turned off,
            // mic-off modes keep both inputs at 0.
            InputSignalMode inputSignalMode = GetInputSignalMode();

            if (turnCoilOn)
            {
                if (CommonAdjustmentFunctions.ShouldUseUniqueMECOGainParametersForTelecoilMemory((IAudiologyInstrument)hiaInstrument))
                {
                    hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.ModMECOTargetGain, 0, 3);
                    hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.ModMECOTargetExhaustTime, 0, .1);
                    hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.ModMECOTargetGainDecayTime, 0, 3);
                }

                hiaInstrument.SetParamValue(firmwareMemory, (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)ParamIdentifierAcoustic.TCEnbl, 1);

                // Turning the coil on keeps input 1 on. Input 0 is on only when the MT adjustment
                // is on, which gives coil plus omni.
                hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 1, 1, false);
                hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.HDRMDrivEvl, 1, 2, false);

                IMemoryAdjustment telecoilMTAdjustment = this.Adjustments["EnableMT"];
                bool telecoilMTEnabled = telecoilMTAdjustment != null && telecoilMTAdjustment.Position > 0;
                hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 0, telecoilMTEnabled ? 1 : 0, false);
            }
            else
            {
                if (CommonAdjustmentFunctions.ShouldUseUniqueMECOGainParametersForTelecoilMemory((IAudiologyInstrument)hiaInstrument))
                {
                    // Mandarin parameters use a lower MECO target gain (0.3 instead of 0.5).
                    double modMECOTargetGain = ((IFittingMdaV2)(hiaInstrument.FittingMDA)).MandarinParameters ? 0.3 : 0.5; //50Hz weighted gain
                    hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.ModMECOTargetGain, 0, modMECOTargetGain);
                    hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.ModMECOTargetExhaustTime, 0, .005);
                    hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.ModMECOTargetGainDecayTime, 0, .1);
                }

                int tcon = 0;
                int leftEnabled = 1;
                int rightEnabled = 1;
                int hdrmDriveEval = 1;

                if (inputSignalMode == InputSignalMode.ReceiveStreamMicOff || inputSignalMode == InputSignalMode.AnalogInputMute)
                {
                    leftEnabled = 0;
                    rightEnabled = 0;
                }

                hiaInstrument.SetParamValue(firmwareMemory, (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)ParamIdentifierAcoustic.TCEnbl, tcon);
                hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 0, leftEnabled, false);
                hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 1, rightEnabled, false);
                hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.HDRMDrivEvl, 1, hdrmDriveEval, false);
            }
        }

        ///<summary>Determines whether the enabled state can be changed via <see cref="SetMemoryEnableControl"/>. For details of when and
        /// why enabled states for memories can't be changed, see <see cref="_memoryUpdateProcessor"/>'s documentation of <see cref="UpdateManager"/></summary>
        /// <param name="newValue">A new value accepted (e.g. for first parameter) for <see cref="SetMemoryEnableControl"/></param>
        /// <returns></returns>
        protected override bool IsMemoryEnableControlledByMemory(bool newValue)
        {
            // Memory index 3 loses control of its own enabled state whenever the instrument has
            // the last-memory-rotation adjustment.
            return (MemoryIndex != 3 || this.ParentInstrument.Adjustments["IncludeLastMemoryInRotation"] == null) && base.IsMemoryEnableControlledByMemory(newValue);
        }

        /// <summary>Clears the data cache. Call this any time memory state has changed in a global way.</summary>
        /// <remarks>Use <see cref="MemoryBase.CurrentTargetMatchCalculationId"/> for caching related to target matching for this memory.</remarks>
        public override void ClearDataCache()
        {
            base.ClearDataCache();

            // Force update of MECO music memory target gain
            this.DoGainTargetsNeedUpdate = true;
            this.UpdateMusicMECOGainTargets();
        }

        /// <summary>
        /// Reflect the micMode for this memory based on current state.
        /// </summary>
        /// <remarks>We have to use different logic for reflection vs applying, so we have two methods to perform these two tasks.</remarks>
        /// <returns>The current microphone mode</returns>
        protected override MicMode ReflectMicMode()
        {
            HIAInstrument hiaInstrument = this.Instrument;
            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(this.MemoryIndex);

            double leftInputBits = hiaInstrument.GetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 0);
            double rightInputBits = hiaInstrument.GetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 1);

            MicMode micMode = MicMode.Unknown;
            // Input combinations not matched below, including left on with right off, give
            // MicMode.Unknown.
            if (leftInputBits == (int)OnOff.On && rightInputBits == (int)OnOff.On)
            {
                micMode = MicMode.HiriseHD;
            }
            else if (leftInputBits == (int)OnOff.Off && rightInputBits == (int)OnOff.On)
            {
                micMode = MicMode.ExtendedHiriseHD;
            }
            else if (leftInputBits == (int)OnOff.Off && rightInputBits == (int)OnOff.Off)
            {
                // When both mics are off, the result depends on the receive-stream mic parameter.
                // It is OtherMicsDisabled only when that parameter exists and is Off.
                micMode = IsReceiveStreamSlaveMicOff ? MicMode.OtherMicsDisabled : MicMode.MirageMode;
            }

            return micMode;
        }

        /// <summary>
        /// Indicates whether Tesla is in Slave Off.
        /// </summary>
        private bool IsReceiveStreamSlaveMicOff
        {
            get
            {
                HIAInstrument hiaInstrument = this.Instrument;
                Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(this.MemoryIndex);
                if (hiaInstrument.GetParamDefinition(firmwareMemory, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ReceiveStreamMicsStnr, 0) != null &&
                   hiaInstrument.GetParamValue(firmwareMemory, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ReceiveStreamMicsStnr, 0) == (double)OnOff.Off)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>Executes the actions required for switching MicMode, such as adjustment enabled states and the AdaptiveDirectional adjustment if appropriate.</summary>
        /// <param name="micMode">The mic mode selected (by hardcoded index, as per previous APRM deprecation</param>
        protected override void DoMicModeChanged(MicMode micMode)
        {
            HIAInstrument hiaInstrument = this.Instrument;
            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(this.MemoryIndex);

            switch (micMode)
            {
                case MicMode.HiriseHD:
                    hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 0, (int)OnOff.On, false);
                    hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 1, (int)OnOff.On, false);
                    break;

                case MicMode.ExtendedHiriseHD:
                    hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 0, (int)OnOff.Off, false);
                    hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 1, (int)OnOff.On, false);
                    break;

                case MicMode.MirageMode:
                    hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 0, (int)OnOff.Off, false);
                    hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 1, (int)OnOff.Off, false);
                    break;

                case MicMode.OtherMicsDisabled:
                    // This case writes with the default trusted flag, unlike the other modes,
                    // which pass trusted: false.
                    hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 0, (int)OnOff.Off);
                    hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.InputEnbl, 1, (int)OnOff.Off);
                    break;

                // Unknown is listed after default but has its own case, so it does nothing instead
                // of throwing.
                default:
                    string errorMessage = string.Format(
                        CultureInfo.InvariantCulture,
                        "Value of {0} ({1}) is not handled.",
                        micMode,
                        (int)micMode);

                    throw new ArgumentOutOfRangeException("micMode", errorMessage);
                case MicMode.Unknown:
                    break;
            }
        }

        /// <summary>
        /// Copies the indicator settings of this memory to the indicator of the destination memory.
        /// </summary>
        /// <param name="hiaInstrument">The instrument.</param>
        /// <param name="destMemoryIndex">The destination memory index.</param>
        protected override void UpdateIndicatorsFromCopy(HIAInstrument hiaInstrument, int destMemoryIndex)
        {
            if (!hiaInstrument.Has(AudiologyFeature.DesideratumBottomUp))
            {
                base.UpdateIndicatorsFromCopy(hiaInstrument, destMemoryIndex);
                return;
            }

            // A custom memory copying onto the star normal memory is skipped, because custom
            // memories take their indicator from that memory.
            if (this.IsCustomMemory && destMemoryIndex == ParentInstrument.FindStarNormalMemoryIndex())
            {
                return;
            }

            Dictionary<IndicatorID, IIndicator> indicators = hiaInstrument.IndicatorMgr.Indicators;
            // A custom memory uses the star normal memory's indicator as its source.
            IndicatorID sourceIndicatorId = this.IsCustomMemory
                ? IndicatorIDExtensions.FromMemoryIndex(ParentInstrument.FindStarNormalMemoryIndex())
                : IndicatorIDExtensions.FromMemoryIndex(this.MemoryIndex);
            IndicatorID destIndicatorId = IndicatorIDExtensions.FromMemoryIndex(destMemoryIndex);

            IIndicator sourceIndicator = indicators[sourceIndicatorId];
            IIndicator destIndicator = indicators[destIndicatorId];
            ((IndicatorBase)sourceIndicator).CalculateAvailableStateAndEnabledPosition(((IFittingMdaV1)hiaInstrument.FittingMDA).PediatricGroup);
            ((IndicatorBase)destIndicator).CalculateAvailableStateAndEnabledPosition(((IFittingMdaV1)hiaInstrument.FittingMDA).PediatricGroup);
            ((IMemoryVoicePhraseAdjustment)destIndicator.Frequency).RefreshAvailableIndicators();

            HIABeepTonesFrequencyAdjustmentBase frequencyAdjustment = (HIABeepTonesFrequencyAdjustmentBase)destIndicator.Frequency;
            if (frequencyAdjustment != null)
            {
                frequencyAdjustment.SetPositionInternally(sourceIndicator.Frequency.Position);
            }

            HIABeepTonesLevelAdjustmentBase levelAdjustment = (HIABeepTonesLevelAdjustmentBase)destIndicator.Level;
            if (levelAdjustment != null)
            {
                // Tone levels are calculated from the source indicator before its level position
                // is applied.
                levelAdjustment.CalculateToneLevels(sourceIndicatorId);
                levelAdjustment.SetPositionInternally(sourceIndicator.Level.Position);
            }

            HIABeepTonesAlertAdjustmentBase alertAdjustment = (HIABeepTonesAlertAdjustmentBase)destIndicator.Alert;
            if (alertAdjustment != null)
            {
                alertAdjustment.SetEnabledInternal(sourceIndicator.Alert.Enabled);
                alertAdjustment.SetPositionInternally(sourceIndicator.Alert.Position);
            }
        }

        /// <summary>
        /// Returns the HIAInstrument object
        /// </summary>
        protected HIAInstrument Instrument
        {
            get
            {
                return (HIAInstrument)base.ParentInstrument;
            }
        }
        public override void ConfigureForIndicatorPlayback()
        {
            if (!ParentInstrument.Has(AudiologyFeature.ADMemories) || !this.IsAutoStreamingMemory)
            {
                return;
            }

            // The memory is taken out of the linked set so that the temporary environment change
            // does not reach its linked memories. The finally block puts it back.
            var containsMemory = ParentInstrument.Memories.LinkedMemories.Contains(this);

            if(containsMemory)
                ParentInstrument.Memories.LinkedMemories.Remove(this);

            try
            {
                this.SetMemoryEnvironmentMinimally(MemoryEnvironment.AutoStreamingProcess);
                SpecialTargetMatchProcessor.DoProcessingForSpecialTargetRationales(this, MemoryEnvironment.AutoStreamingProcess, false);

            }
            finally
            {
                // The environment always returns to Unknown afterwards, even when processing
                // throws. That also keeps NeedsToBeConfiguredForIndicatorPlayback true for the
                // next playback.
                this.SetMemoryEnvironmentMinimally(MemoryEnvironment.None);
                if(containsMemory)
                    ParentInstrument.Memories.LinkedMemories.Add(this);
            }
        }

        public override bool NeedsToBeConfiguredForIndicatorPlayback => IsAutoStreamingMemory && 
                                                                        MemoryEnvironment == MemoryEnvironment.None &&
                                                                        ParentInstrument.Has(AudiologyFeature.ADMemories); 
    }
}
