/*
 * Supplies the per-memory behaviour of one Roxo family instrument memory on top of HIAMemory. It
 * picks directivity index values by device style, reports the virtual volume reserve gain, and
 * reads expansion thresholds and channel edges. Most of the work reconciles input routing: the
 * sync method reads the memory's current firmware parameters, infers one input mode (omni,
 * directional, low-frequency directional, low-frequency priority, telephone or telecoil), writes
 * corrected parameters unless told the state is trusted, then positions and syncs the matching
 * adjustments. The Turn* methods write the same parameter groups directly. Firmware memories are
 * found by mapping MemoryIndex through CommonAdjustmentFunctions.GetFirmwareMemory.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo
{
    using System;

    using Zenrovio.Hia.Engineering.Instrument;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
    using Zenrovio.Hia.Audiology.InstrumentBase.Roxo.Adjustments;
    using CommonAdjustmentFunctions = Zenrovio.Hia.Audiology.InstrumentBase.Roxo.Adjustments.CommonAdjustmentFunctions;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;

    /// <summary>
    /// Provides memory-specific information for the Roxo Family.
    /// </summary>
    public class Roxo1Memory : HIAMemory
    {
        // data points directivity index (DI) values for various styles (ITE, Half-shell, Low Profile, and BTE).
        // based on KEMAR and free field measurements.
        private readonly double[] m_iteKEMAR_DI = { 0.3, 5.1, 5.2 }; // ITE, dBA
        /// <summary>
        /// KEMAR and free-field tables are read in pairs with the same index, so an index must be
        /// valid in both tables of the chosen style. The half-shell KEMAR table has three entries,
        /// so half-shell styles accept only 0 to 2.
        /// </summary>
        private readonly double[] m_halfsshellKEMAR_DI = { 0.2, 5.4, 5.6 }; //HalfShell, dBA
        private readonly double[] m_lowprofileKEMAR_DI = { 0.3, 5.3, 5.1, 5.2 }; //LowProfile, dBA
        /// <summary>
        /// The BTE KEMAR table has only two entries, so the nine styles mapped to the BTE tables
        /// accept only index 0 or 1, although the BTE free-field table has four.
        /// </summary>
        private readonly double[] m_bteKEMAR_DI = { -1.3, 3.9 }; //BTE, dBA
        /// <summary>
        /// Every free-field table has four entries and holds 0 at index 0.
        /// </summary>
        private readonly double[] m_iteFF_DI = { 0, 5.6, 5.3, 5.5 }; //ITE, dBA
        private readonly double[] m_halfshellFF_DI = { 0, 6, 5.7, 6 }; //HalfShell, dBA
        private readonly double[] m_lowprofileFF_DI = { 0, 5.6, 5.3, 5.5 }; //LowProfile, dBA
        private readonly double[] m_bteFF_DI = { 0, 4.1, 3, 4.7 }; //BTE, dBA


        /// <summary>
        /// This property returns The reverse of the gain applied at the output stage to
        /// modulate the volume of an Instrument.
        /// </summary>
        public override float VirtualVolumeControlReserveGain
        {
            // The result is the first taper entry minus the current adjustment value. For example,
            // a Taper[0] of 12 and a Value of 5 give 7.
            get
            {
                // The adjustment is looked up on each access. A memory without it gets an
                // exception instead of a number.
                if (Adjustments["VirtualVolumeControl"] != null)
                {
                    var gain = Adjustments["VirtualVolumeControl"].Taper[0];
                    return (float)gain - (float)Adjustments["VirtualVolumeControl"].Value;
                }

                // Callers must check for the VirtualVolumeControl adjustment first or catch
                // AudiologyException.
                throw new AudiologyException("This memory has no virtual volume control.");
            }
        }

        /// <summary>
        /// Sets the DI values based on the current style.
        /// </summary>
        /// <param name="index">The index into the DI table for ITE or other values.</param>
        protected override void RecalculateDirectivityIndexes(int index)
        {
            // NaN stays in place for any style not named in the switch, so such styles pass NaN
            // for both values to SetDirectivityIndexValues.
            double kemarDI = double.NaN;
            double freeFieldDI = double.NaN;
            // The style comes from the parent instrument's definition, not from this memory, so
            // every memory of one instrument uses the same tables.
            Style style = m_parentInstrument.Definition.AudiologyInstrumentConfig.Style;

            // Using the set DI values based on style.
            switch (style)
            {
                // These nine styles, including the inline and mini RIE styles and ITE2, all use
                // the BTE tables.
                case Style.BTE:
                case Style.BTEe:
                case Style.BTEp:
                case Style.Speech:
                case Style.Classic:
                case Style.ITE2:
                case Style.Skua1InlineRIE:
                case Style.Antelope2InlineRIE:
                case Style.Antelope2MiniRIE:
                    kemarDI = this.m_bteKEMAR_DI[index];
                    freeFieldDI = this.m_bteFF_DI[index];
                    break;
                // These five styles, including MicroCIC, share the half-shell tables.
                case Style.HS:
                case Style.HS1:
                case Style.HS2:
                case Style.HalfShell:
                case Style.MicroCIC:
                    kemarDI = this.m_halfsshellKEMAR_DI[index];
                    freeFieldDI = this.m_halfshellFF_DI[index];
                    break;
                // Both low-profile tables have four entries, so index 0 to 3 is accepted.
                case Style.LP:
                    kemarDI = this.m_lowprofileKEMAR_DI[index];
                    freeFieldDI = this.m_lowprofileFF_DI[index];
                    break;
                // The ITE KEMAR table has three entries while its free-field table has four, so
                // ITE accepts index 0 to 2.
                case Style.ITE:
                    kemarDI = this.m_iteKEMAR_DI[index];
                    freeFieldDI = this.m_iteFF_DI[index];
                    break;
                // Unlisted styles leave both values as NaN.
                default:
                    break;
            }

            // Both values are passed in one call, so the KEMAR and free-field values always come
            // from the same style branch.
            this.SetDirectivityIndexValues(kemarDI, freeFieldDI);
        }

        #region Properties
        /// <summary>
        /// Gets the maximum number of channel that can be supported
        /// by this memory object.
        /// </summary>
        public override int DSPChannelCount
        {
            // Fixed at eight. GetExpansionThresholds uses this count to size its arrays and bound
            // its loop.
            get { return 8; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sets the value that indicates if the memory is enabled.
        /// </summary>
        /// <param name="newValue">
        /// New value to set.
        /// </param>
        protected override void SetEnabled(bool newValue)
        {
            // The hard cast requires the parent to be an HIAInstrument.
            var instrument = (HIAInstrument)ParentInstrument;
            // The logical memory index is mapped to the firmware memory that holds this memory's
            // parameters.
            var memory = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex);
            // CaptCalibrationFlag mirrors the enabled state as 1 or 0.
            if (newValue)
            {
                instrument.SetParamValue(memory, ParamIdentifier.CaptCalibrationFlag, 1);
            }
            else
            {
                instrument.SetParamValue(memory, ParamIdentifier.CaptCalibrationFlag, 0);
            }

            // The base state changes only after the firmware flag has been written.
            base.SetEnabled(newValue);
        }

        /// <summary>
        /// Fills two arrays of DSPChannelCount length: the expansion threshold per DSP channel and
        /// the low frequency edge per DSP channel.
        /// </summary>
        internal void GetExpansionThresholds(out int[] channelBoundries, out double[] expansionThresholds)
        {
            // The memory type of this memory's firmware memory is used as the key for the
            // per-channel threshold reads.
            var memType = (ParentInstrument as HIAInstrument).GetMemoryType(CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex));
            expansionThresholds = new double[DSPChannelCount];
            channelBoundries = new int[DSPChannelCount];

            for (int i = 0; i < DSPChannelCount; i++)
            {
                // Element i of ExpansionThreshold is read for each of the eight channel indices 0
                // to 7.
                expansionThresholds[i] = (double)(ParentInstrument as HIAInstrument).GetParamValue(memType, ParamIdentifierAcoustic.ExpansionThreshold, i);
            }

            // Each DSP channel's LowFrequency lands at its own ChannelIndex, so channel order in
            // the collections does not matter. Indices that no DSP channel covers stay 0, and
            // every ChannelIndex must be below eight.
            foreach(HIAChannel channel in ParentInstrument.Memories[MemoryIndex].Channels)
            {
                foreach(var channelFreq in channel.DSPChannels)
                {
                    channelBoundries[channelFreq.ChannelIndex] = channelFreq.LowFrequency;
                }
            }
        }

        /// <summary>
        /// Infers exactly one input mode from current parameters and then, unless trusted, writes
        /// the parameter set for that mode. In all cases it moves the Directionality, EnableMT,
        /// ATREnabled, AutocoilEnabled and TelecoilEnabled adjustments to matching positions
        /// without touching parameters, then syncs them.
        /// </summary>
        protected override void SyncTelecoilAndDirectionalAdjustmentsAndSetInputParameters(bool trusted)
        {
            var adjustments = Adjustments;
            var parent = (HIAInstrument)ParentInstrument;
            var thisMem = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex);
            // Snapshot of the current parameters. The comparisons later write only the values that
            // differ from these readings.
            double curModeTSAutoDetectEnabledStateVal = parent.GetParamValue(thisMem, ParamIdentifier.InputOperatingMode, 0);
            double curDir = parent.GetParamValue(thisMem, ParamIdentifier.AudioInputDirectivitySetting, 0);
            double curMicDir = parent.GetParamValue(thisMem, ParamIdentifier.AudioInputSource, 0);
            double curFilterStatus = parent.GetParamValue(thisMem, ParamIdentifier.UseDirFilt, 0);
            double curLowFrqEnable = parent.GetParamValue(thisMem, ParamIdentifier.EnableDirectionalLow, 0);
            double curTeleEnable = parent.GetParamValue(thisMem, ParamIdentifier.EnableTelecoil, 0);
            // InputListeningProgram lives in the device-level DEVICE_ENHANCED memory and holds a
            // memory index, or 0 when it points at no memory.
            double curAtrEnable = parent.GetParamValue(MemoryTypeID.DEVICE_ENHANCED, ParamIdentifier.InputListeningProgram);
            // Low-frequency priority mode is possible only when the definition supports
            // AutomaticTelephoneOverride and this memory targets a Telephone or Telecoil
            // environment.
            bool atoSupported = parent.Definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticTelephoneOverride) &&
                                (this.ParentInstrument.Memories[this.MemoryIndex].TargetMemoryEnvironment == MemoryEnvironment.Telephone ||
                                this.ParentInstrument.Memories[this.MemoryIndex].TargetMemoryEnvironment == MemoryEnvironment.Telecoil);

            // A listening program value at or past the memory count cannot name a memory, so it is
            // treated as 0. For example, with four memories a stored 4 becomes 0.
            if (curAtrEnable >= ParentInstrument.Memories.Count)
            {
                curAtrEnable = 0;
            }

            // Exactly one of these six flags ends up true. Every branch below sets one, and omni
            // is the fallback.
            bool telephoneModeSetting = false;
            bool telecoilModeSetting = false;
            bool omniModeSetting = false;
            bool directionalModeSetting = false;
            bool directionalLfPriorityModeSetting = false;
            bool dirModeSetting = false;

            // 1. Determine the current memory state based upon shared adjustment, if applicable (TS HLIP and Telecoil Advanced).
            bool isInOrWillBeInTriStateMode;
            // Telephone and telecoil modes are recognised only when the telecoil or autocoil
            // adjustment exists. Without either, the memory is always resolved to a directional or
            // omni mode.
            if (adjustments["TelecoilEnabled"] != null || adjustments["AutocoilEnabled"] != null)
            {
                // UseDirFilt at 1 marks an engaged coil. InputOperatingMode then separates
                // telecoil (1) from telephone (anything else).
                if (curFilterStatus == 1)   // Telecoil enabled state
                {
                    if (curModeTSAutoDetectEnabledStateVal == 1)
                    {
                        telecoilModeSetting = true;
                    }
                    else
                    {
                        telephoneModeSetting = true;
                    }

                    isInOrWillBeInTriStateMode = false;
                }
                else   // Telecoil disabled; deal with Dirs or Omni states next...
                {
                    isInOrWillBeInTriStateMode = true;
                }
            }
            else   // No shared adjustment - we will most likey be changing to another mode
            {
                isInOrWillBeInTriStateMode = true;
            }

            // If we haven't identified a state that doesn't need to change (TS HLIP or telecoil advanced), 
            // determine state based on Dir adjustment, if present.  If not, we'll just assume we are 
            // switching back into omni by default.
            if (isInOrWillBeInTriStateMode)
            {
                // The order of checks sets priority: a fixed-directional instrument is always
                // directional, then AudioInputDirectivitySetting 1, then EnableDirectionalLow 1,
                // else omni.
                if (adjustments["Directionality"] != null)
                {
                    if (ParentInstrument.IsFixedDirectional)
                    {
                        directionalModeSetting = true;
                    }
                    else if (curDir == 1)
                    {
                        // With low-frequency priority available, directivity setting 1 is read as
                        // that mode rather than plain directional.
                        if (atoSupported)
                        {
                            directionalLfPriorityModeSetting = true;
                        }
                        else
                        {
                            directionalModeSetting = true;
                        }
                    }
                    else if (curLowFrqEnable == 1)
                    {
                        dirModeSetting = true;
                    }
                    else
                    {
                        omniModeSetting = true;
                    }
                }
                else  // Dir adjustment not present, and we're not in an extended mode (this should never happen, btw)
                {
                    omniModeSetting = true;     // Since no dir adjustment, we will revert to omni mode, then.
                }
            }

            #region Set appropriate Param values
            // On and off values written to the mode parameters below.
            const double GreyModeOn = 1;
            const double GreyModeOff = 0;

            // A trusted state skips all parameter writes. Only the adjustment positions below are
            // updated from what was read.
            if (!trusted)
            {
                double newModeTSAutoDetectEnabledStateVal, newCoilSetting, newAudioInputSourceVal, newEnablePriorityFilterVal, newAudioInputDirectivitySettingVal, newLowFrqEnableVal;

                // Omni writes InputOperatingMode 1, EnableTelecoil 3 and AudioInputSource 1 only
                // when NormalModeAutoPhone is supported (else 0), with every directional and
                // filter parameter at 0.
                if (omniModeSetting)
                {
                    newModeTSAutoDetectEnabledStateVal = GreyModeOn;
                    newCoilSetting = 3;
                    newAudioInputSourceVal = parent.Definition.SupportsCircuitFeature(CircuitFeatures.NormalModeAutoPhone) ? GreyModeOn : GreyModeOff;
                    newEnablePriorityFilterVal = GreyModeOff;
                    newAudioInputDirectivitySettingVal = GreyModeOff;
                    newLowFrqEnableVal = GreyModeOff;
                }
                else if (telephoneModeSetting)
                {
                    // Telephone and telecoil rows differ only in InputOperatingMode: 0 for
                    // telephone, 1 for telecoil. Both write EnableTelecoil 2 and turn on
                    // AudioInputSource and UseDirFilt.
                    newModeTSAutoDetectEnabledStateVal = GreyModeOff;
                    newCoilSetting = 2;
                    newAudioInputSourceVal = GreyModeOn;
                    newEnablePriorityFilterVal = GreyModeOn;
                    newAudioInputDirectivitySettingVal = GreyModeOff;
                    newLowFrqEnableVal = GreyModeOff;
                }
                else if (telecoilModeSetting)
                {
                    newModeTSAutoDetectEnabledStateVal = GreyModeOn;
                    newCoilSetting = 2;
                    newAudioInputSourceVal = GreyModeOn;
                    newEnablePriorityFilterVal = GreyModeOn;
                    newAudioInputDirectivitySettingVal = GreyModeOff;
                    newLowFrqEnableVal = GreyModeOff;
                }
                else if (directionalModeSetting)
                {
                    newModeTSAutoDetectEnabledStateVal = GreyModeOn;
                    newCoilSetting = 3;
                    newAudioInputSourceVal = GreyModeOn;
                    newEnablePriorityFilterVal = GreyModeOff;
                    newAudioInputDirectivitySettingVal = GreyModeOn;
                    newLowFrqEnableVal = GreyModeOff;
                }
                else if (dirModeSetting)
                {
                    // Low-frequency directional mode differs from directional only by moving the
                    // on value from AudioInputDirectivitySetting to EnableDirectionalLow.
                    newModeTSAutoDetectEnabledStateVal = GreyModeOn;
                    newCoilSetting = 3;
                    newAudioInputSourceVal = GreyModeOn;
                    newEnablePriorityFilterVal = GreyModeOff;
                    newAudioInputDirectivitySettingVal = GreyModeOff;
                    newLowFrqEnableVal = GreyModeOn;
                }
                else
                {
                    // This branch is reached only for low-frequency priority mode, and it writes
                    // the same values as plain directional mode.
                    newModeTSAutoDetectEnabledStateVal = GreyModeOn;
                    newCoilSetting = 3;
                    newAudioInputSourceVal = GreyModeOn;
                    newEnablePriorityFilterVal = GreyModeOff;
                    newAudioInputDirectivitySettingVal = GreyModeOn;
                    newLowFrqEnableVal = GreyModeOff;
                }

                double newListeningProgramVal;
                // The listening program keeps its clamped value when the ATR or autocoil
                // adjustment exists. Otherwise it is reset to 0.
                if (adjustments["ATREnabled"] != null || adjustments["AutocoilEnabled"] != null)
                {
                    newListeningProgramVal = curAtrEnable;
                }
                else
                {
                    newListeningProgramVal = 0;
                }

                // Each parameter is written only when it differs from the value read at the start,
                // so a memory already in the target state gets no writes.
                if (curModeTSAutoDetectEnabledStateVal != newModeTSAutoDetectEnabledStateVal)
                {
                    parent.SetParamValue(thisMem, ParamIdentifier.InputOperatingMode, 0, newModeTSAutoDetectEnabledStateVal, false);
                }

                if (curTeleEnable != newCoilSetting)
                {
                    parent.SetParamValue(thisMem, ParamIdentifier.EnableTelecoil, 0, newCoilSetting, false);
                }

                if (curMicDir != newAudioInputSourceVal)
                {
                    parent.SetParamValue(thisMem, ParamIdentifier.AudioInputSource, 0, newAudioInputSourceVal, false);
                }

                if (curFilterStatus != newEnablePriorityFilterVal)
                {
                    parent.SetParamValue(thisMem, ParamIdentifier.UseDirFilt, 0, newEnablePriorityFilterVal, false);
                }

                if (curDir != newAudioInputDirectivitySettingVal)
                {
                    parent.SetParamValue(thisMem, ParamIdentifier.AudioInputDirectivitySetting, 0, newAudioInputDirectivitySettingVal, false);
                }

                if (curLowFrqEnable != newLowFrqEnableVal)
                {
                    parent.SetParamValue(thisMem, ParamIdentifier.EnableDirectionalLow, 0, newLowFrqEnableVal, false);
                }

                if (curAtrEnable != newListeningProgramVal)
                {
                    // Unlike the others, this write goes to the device-level memory and so affects
                    // the listening program shared by all memories.
                    parent.SetParamValue(MemoryTypeID.DEVICE_ENHANCED, ParamIdentifier.InputListeningProgram, 0, newListeningProgramVal, false);
                }
                #endregion
            }
            // Each lookup becomes null when the adjustment is absent or not an HIAAdjustmentBase,
            // and each block below checks for that.
            var atrAdjustment = adjustments["ATREnabled"] as HIAAdjustmentBase;
            var autocoilAdjustment = adjustments["AutocoilEnabled"] as HIAAdjustmentBase;
            var telecoilAdjustment = adjustments["TelecoilEnabled"] as HIAAdjustmentBase;
            var telecoilBeepsTelephonesAdjustment = adjustments["EnableMT"] as HIAAdjustmentBase;
            var directionalityAdjustment = adjustments["Directionality"] as HIAAdjustmentBase;
            var directionalityLowFreqAdjustment = adjustments["DirectionalLowFrequencyRollOff"] as HIAAdjustmentBase;

            #region Calculate and SetAdjustment positions
            // Directionality positions are 1 for directional, 2 for low-frequency directional, 3
            // for low-frequency priority, and 0 for omni, telephone and telecoil. The
            // low-frequency roll-off adjustment is enabled only at positions 1 and 2.
            if (directionalityAdjustment != null)
            {
                if (directionalModeSetting)
                {
                    directionalityAdjustment.SetPositionInternallyWithoutParameterChanges(1);
                    HIAMemory.SetAdjustmentEnabledStateOnBehalfOfSubclasses(directionalityLowFreqAdjustment, true);
                }
                else if (dirModeSetting)
                {
                    directionalityAdjustment.SetPositionInternallyWithoutParameterChanges(2);
                    HIAMemory.SetAdjustmentEnabledStateOnBehalfOfSubclasses(directionalityLowFreqAdjustment, true);
                }
                else if (directionalLfPriorityModeSetting)
                {
                    directionalityAdjustment.SetPositionInternallyWithoutParameterChanges(3);
                    HIAMemory.SetAdjustmentEnabledStateOnBehalfOfSubclasses(directionalityLowFreqAdjustment, false);
                }
                else  // Neither is enabled, so set directionalityAdjustment value, anyway, to 0
                {
                    directionalityAdjustment.SetPositionInternallyWithoutParameterChanges(0);
                    HIAMemory.SetAdjustmentEnabledStateOnBehalfOfSubclasses(directionalityLowFreqAdjustment, false);
                }

                // Positions are set without parameter changes first, then synced so the adjustment
                // reflects them.
                this.SyncAdjustmentOnBehalfOfSubclasses(directionalityAdjustment, trusted);
            }

            // EnableMT is at position 1 only in telecoil mode.
            if (telecoilBeepsTelephonesAdjustment != null)
            {
                if (telecoilModeSetting)
                {
                    telecoilBeepsTelephonesAdjustment.SetPositionInternallyWithoutParameterChanges(1);
                }
                else
                {
                    telecoilBeepsTelephonesAdjustment.SetPositionInternallyWithoutParameterChanges(0);
                }

                this.SyncAdjustmentOnBehalfOfSubclasses(telecoilBeepsTelephonesAdjustment, trusted);
            }

            if (atrAdjustment != null)
            {
                // Outside the coil modes, ATR is at 1 only when this is a non-zero memory that the
                // listening program points at. For example, MemoryIndex 2 with a listening program
                // of 2 in omni mode gives 1. Memory 0 always gives 0.
                if (!(telephoneModeSetting || telecoilModeSetting))
                {
                    if (MemoryIndex != 0 && curAtrEnable == MemoryIndex)
                    {
                        atrAdjustment.SetPositionInternallyWithoutParameterChanges(1);
                    }
                    else
                    {
                        atrAdjustment.SetPositionInternallyWithoutParameterChanges(0);
                    }
                }
                else
                {
                    atrAdjustment.SetPositionInternallyWithoutParameterChanges(0);
                }

                this.SyncAdjustmentOnBehalfOfSubclasses(atrAdjustment, trusted);
            }

            // This becomes true when autocoil or telecoil ends at position 1, and it later decides
            // whether EnableMT is enabled.
            bool onBehalfOfAutocoilEnabledState = false;
            if (autocoilAdjustment != null)
            {
                // In a coil mode, autocoil takes position 1 when the listening program points at
                // this non-zero memory. Telecoil takes 1 in the opposite case, so at most one of
                // the two is at 1.
                if (telephoneModeSetting || telecoilModeSetting)
                {
                    if (MemoryIndex != 0 && curAtrEnable == MemoryIndex)
                    {
                        autocoilAdjustment.SetPositionInternallyWithoutParameterChanges(1);
                        onBehalfOfAutocoilEnabledState = true;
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
                if (telephoneModeSetting || telecoilModeSetting)
                {
                    if (MemoryIndex != 0 && curAtrEnable == MemoryIndex)
                    {
                        telecoilAdjustment.SetPositionInternallyWithoutParameterChanges(0);
                    }
                    else
                    {
                        telecoilAdjustment.SetPositionInternallyWithoutParameterChanges(1);
                        onBehalfOfAutocoilEnabledState = true;
                    }
                }
                else
                {
                    telecoilAdjustment.SetPositionInternallyWithoutParameterChanges(0);
                }
            }

            // Both are synced only after both positions are set, so neither sees a half-updated
            // pair.
            this.SyncAdjustmentOnBehalfOfSubclasses(autocoilAdjustment, trusted);
            this.SyncAdjustmentOnBehalfOfSubclasses(telecoilAdjustment, trusted);

            // EnableMT is enabled only while autocoil or telecoil is at position 1.
            HIAMemory.SetAdjustmentEnabledStateOnBehalfOfSubclasses(telecoilBeepsTelephonesAdjustment, onBehalfOfAutocoilEnabledState);

            // EnableMT is positioned and synced again after its enabled state may have changed.
            // The position rule is the same as before.
            if (telecoilBeepsTelephonesAdjustment != null)
            {
                if (telecoilModeSetting)
                {
                    telecoilBeepsTelephonesAdjustment.SetPositionInternallyWithoutParameterChanges(1);
                }
                else
                {
                    telecoilBeepsTelephonesAdjustment.SetPositionInternallyWithoutParameterChanges(0);
                }

                this.SyncAdjustmentOnBehalfOfSubclasses(telecoilBeepsTelephonesAdjustment, trusted);
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Writes this memory's coil parameter group directly. On matches the telecoil and
        /// telephone rows of the sync table, and off matches the omni row.
        /// </summary>
        protected override void TurnCoilParametersOnOrOff(bool turnCoilOn)
        {
            var instrument = (HIAInstrument)m_parentInstrument;
            var memory = CommonAdjustmentFunctions.GetFirmwareMemory(m_memoryIndex);

            if (turnCoilOn)
            {
                instrument.SetParamValue(memory, ParamIdentifier.EnableTelecoil, 2);
                instrument.SetParamValue(memory, ParamIdentifier.AudioInputSource, 1);
                instrument.SetParamValue(memory, ParamIdentifier.UseDirFilt, 1);

                var telBeepAdjustment = Adjustments["EnableMT"];
                // InputOperatingMode follows EnableMT: position above 0 gives 1 (telecoil), and a
                // missing adjustment or position 0 gives 0 (telephone).
                var telBeepCache = (telBeepAdjustment != null && telBeepAdjustment.Position > 0) ? 1 : 0;
                instrument.SetParamValue(memory, ParamIdentifier.InputOperatingMode, telBeepCache);
            }
            else
            {
                instrument.SetParamValue(memory, ParamIdentifier.EnableTelecoil, 3);
                instrument.SetParamValue(memory, ParamIdentifier.UseDirFilt, 0);
                instrument.SetParamValue(memory, ParamIdentifier.InputOperatingMode, 1);

                // Same rule as the omni row in the sync method: AudioInputSource stays 1 only with
                // NormalModeAutoPhone support.
                if (m_parentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.NormalModeAutoPhone))
                {
                    instrument.SetParamValue(memory, ParamIdentifier.AudioInputSource, 1);
                }
                else
                {
                    instrument.SetParamValue(memory, ParamIdentifier.AudioInputSource, 0);
                }
            }
        }

        /// <summary>
        /// Points the device-level listening program at this memory, or clears it to 0. The sync
        /// method reads this value back and compares it with MemoryIndex.
        /// </summary>
        protected override void TurnTelephoneSwitchParametersOnOrOff(bool turnSwitchOn)
        {
            var instrument = (HIAInstrument)m_parentInstrument;
            if (turnSwitchOn)
            {
                instrument.SetParamValue(MemoryTypeID.DEVICE_ENHANCED, ParamIdentifier.InputListeningProgram, m_memoryIndex);
            }
            else
            {
                instrument.SetParamValue(MemoryTypeID.DEVICE_ENHANCED, ParamIdentifier.InputListeningProgram, 0);
            }
        }

        /// <summary>
        /// Writes this memory's beep-tone setting, either in its own memory or, when that parameter
        /// is absent, in the device-level memory at element m_memoryIndex.
        /// </summary>
        protected override void TurnTelephoneBeepToneParametersOnOrOff(bool turnSwitchOn)
        {
            var instrument = (HIAInstrument)m_parentInstrument;
            var memory = CommonAdjustmentFunctions.GetFirmwareMemory(m_memoryIndex);

            // The mode-change indicator amplitude is cached before the writes and written back
            // afterwards, so it keeps its value across them.
            double cachedGainOutputReference = instrument.GetParamValue(
                                                                        MemoryTypeID.DEVICE_ENHANCED,
                                                                        ParamIdentifierAcoustic.ModeChangeIndicatorAmplitude,
                                                                        0);
            if (turnSwitchOn)
            {
                var memoryChangeBeepTonesAdjustment = m_parentInstrument.Adjustments["TelephoneBeepTonesEnabled"];
                // Turning on writes 5 only when TelephoneBeepTonesEnabled is at position 1.
                // Otherwise nothing is written, but the amplitude restore and level resync below
                // still run.
                if (memoryChangeBeepTonesAdjustment != null && memoryChangeBeepTonesAdjustment.Position == 1)
                {
                    // A missing definition for AttackNoiseConditioningMinimumLevel in this memory
                    // selects the device-level AttackNoiseConditioningBeta element instead.
                    if (instrument.GetParamDefinition(memory, ParamIdentifier.AttackNoiseConditioningMinimumLevel, 0) == null)
                    {
                        instrument.SetParamValue(MemoryTypeID.DEVICE_ENHANCED, ParamIdentifier.AttackNoiseConditioningBeta, m_memoryIndex, 5, false);
                    }
                    else
                    {
                        instrument.SetParamValue(memory, ParamIdentifier.AttackNoiseConditioningMinimumLevel, 5);
                    }
                }
            }
            else
            {
                // Turning off writes this memory's own index in place of 5, through the same
                // fallback.
                if (instrument.GetParamDefinition(memory, ParamIdentifier.AttackNoiseConditioningMinimumLevel, 0) == null)
                {
                    instrument.SetParamValue(MemoryTypeID.DEVICE_ENHANCED, ParamIdentifier.AttackNoiseConditioningBeta, m_memoryIndex, m_memoryIndex, false);
                }
                else
                {
                    instrument.SetParamValue(memory, ParamIdentifier.AttackNoiseConditioningMinimumLevel, m_memoryIndex);
                }
            }

            // Restores the cached amplitude to element 0.
            instrument.SetParamValue(MemoryTypeID.DEVICE_ENHANCED, ParamIdentifierAcoustic.ModeChangeIndicatorAmplitude, 0, cachedGainOutputReference);

            // The level adjustment is resynced only when the instrument has it, because the tone
            // writes above can change what it should show.
            if (instrument.Adjustments["MemoryChangeBeepTonesLevel"] != null)
            {
                var memoryChangeBeepTonesLevel = (HIAMemoryChangeBeepTonesLevel)instrument.Adjustments["MemoryChangeBeepTonesLevel"];
                memoryChangeBeepTonesLevel.SyncPositionWithParametersForToneIndexChanges(false);
            }
        }

        /// <summary>
        /// The override has an empty body, so in this class the environment array is ignored.
        /// </summary>
        protected override void SetEnvironmentListEnabledProperty(EnvironmentItem[] envArray)
        {
        }
    }
}
