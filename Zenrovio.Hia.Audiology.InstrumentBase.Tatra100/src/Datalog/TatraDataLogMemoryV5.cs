namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Instrument;

    /// <summary>
    /// The version 5 data log memory object for Tatra
    /// </summary>
    public class TatraDataLogMemoryV5 : TatraDataLogMemoryV3
    {
        /// <summary>
        /// Count of the flagship channels
        /// </summary>
        private const int FLAGSHIP_CHANNEL_COUNT = 24;

        /// <summary>
        /// Number of volume control samples logged in music
        /// </summary>
        protected double _volumeControlMusicCount;

        /// <summary>
        /// Backing array for simulated FSMNR gain reduction
        /// </summary>
        protected double[] _simulatedFSMNRGainReduction = new double[] { -6, -5, -5, -7, -7, -2, -2, -3, -3, -4, -4, -5, -5, -5, -5, -8, -8, -7, -6, -5, -4, -2, -3, -2 };

        /// <summary>
        /// Initializes a new instance of the TatraDataLogMemoryV5 class
        /// </summary>
        /// <param name="parentDataLog">data log version V5</param>
        public TatraDataLogMemoryV5(TatraDataLogV5 parentDataLog)
            : base(parentDataLog)
        {
        }

        /// <summary>
        /// Initializes a new instance of the TatraDataLogMemoryV5 class. 
        /// As the amount of channels can varie between device tiers, data log data recorded with different 
        /// devices may require gain adaptation to be adjusted. For example, Flagship has 24 channels, while high power has 16 channels. 
        /// As such, data from flagship-devices must be adjusted (averaged) for HP. 
        /// </summary>
        /// <param name="ai">audiology instrument</param>
        /// <param name="useSampleLogData">flag to use sample data</param>
        /// <param name="memoryType">memory type</param>
        /// <param name="parentDataLog">Parent data log</param>
        public TatraDataLogMemoryV5(IAudiologyInstrument ai, bool useSampleLogData, MemoryType memoryType, TatraDataLogV3 parentDataLog)
            : base(ai, useSampleLogData, memoryType, parentDataLog)
        {
        }

        /// <summary>
        /// Serialize memory data
        /// </summary>
        /// <param name="writer">XmlWriter</param>
        internal void SerializeMemoryDataV5(XmlWriter writer)
        {
            // XmlConvert writes the double culture-invariantly, so DeserializeMemoryDataV5 reads
            // it back regardless of the locale.
            writer.WriteStartElement("TatraDataLogMemoryV5");
            writer.WriteElementString("_volumeControlMusicCount", XmlConvert.ToString(this._volumeControlMusicCount));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Deserialize memory data
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <param name="parentDataLog">parent data log</param>
        internal void DeserializeMemoryDataV5(XmlReader reader, InstrumentDataLogV1 parentDataLog)
        {
            reader.ReadStartElement("TatraDataLogMemoryV5");

            // The loop ends at the first end element, which is the closing TatraDataLogMemoryV5
            // tag once all children are consumed.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                string name = reader.Name;
                switch (name)
                {
                    case "_volumeControlMusicCount":
                        this._volumeControlMusicCount = XmlConvert.ToDouble(reader.ReadElementString());
                        break;

                    // Unknown elements are skipped as start tag, one node and end tag. That layout
                    // fits a simple text element only.
                    default:
                        // Skip unknown elements
                        reader.ReadStartElement();
                        reader.Read();
                        reader.ReadEndElement();
                        break;
                }
            }

            // This consumes the closing TatraDataLogMemoryV5 tag, leaving the reader on the
            // following node.
            reader.ReadEndElement();
        }

        /// <summary>
        /// InitializeCommonGainReductionParams.
        /// </summary>
        protected override void InitializeCommonGainReductionParams()
        {
            this.NoiseMgmtGainParam = ParamIdentifier.HARDWARE_MEMORY_TARGET_NOISE_SENSE_GAIN_REDUC_CHANNEL0;
            this.MachineNoiseGainParam = ParamIdentifier.HARDWARE_MEMORY_TARGET_MACHINE_NOISE_GAIN_REDUC_CHANNEL0;
            this.WindNoiseGainParam = ParamIdentifier.HARDWARE_MEMORY_TARGET_WIND_NOISE_GAIN_REDUC_CHANNEL0;
            this.QuietGainParam = ParamIdentifier.HARDWARE_MEMORY_TARGET_QUIET_GAIN_REDUC_CHANNEL0;

            // Without an instrument, SpeechOtherNoiseGainParam keeps whatever value it already
            // had.
            if (this._instrument != null)
            {
                // The casts assume the instrument is an EngineeringInstrument behind
                // HIAInstrument. Any other type throws InvalidCastException.
                bool is24Channels = ((EngineeringInstrument)(HIAInstrument)this._instrument).FirmwareData.ParamExists(this.DataLogMemoryBlock, ParamIdentifier.HARDWARE_MEMORY_FSMN_DATALOG_GAIN_REDUCTION_CHANNEL0, 0);
                // When the FSMN data log parameter exists, the 24-channel version is read for
                // speech in other noise. Otherwise the older target parameter is read. The choice
                // depends on the firmware, not the tier.
                this.SpeechOtherNoiseGainParam = is24Channels ? ParamIdentifier.HARDWARE_MEMORY_FSMN_DATALOG_GAIN_REDUCTION_CHANNEL0 : ParamIdentifier.HARDWARE_MEMORY_TARGET_SPEECH_OTHER_NOISE_GAIN_RED_CHANNEL0;
            }
        }

        /// <summary>
        /// Copies the given data log memory into this one.
        /// </summary>
        /// <param name="fromTatraDataLogMemoryV3">the memory to copy from</param>
        internal void CopyTatraDataLogMemoryV3(TatraDataLogMemoryV1 fromTatraDataLogMemoryV3)
        {
            fromTatraDataLogMemoryV3.CopyTo(this);
        }

        /// <summary>
        /// Loads the saved environemnt percentages into the dictionary, simulated or real.
        /// </summary>
        protected override void LoadSampleData()
        {
            // The base loader runs first. The arrays below then replace what it built, sized for
            // this tier's channel count.
            base.LoadSampleData();

            this.m_noiseManagementGainReduction = new double[this.m_numberOfChannels];
            this.m_noiseOnlyGainReduction = new double[this.m_numberOfChannels];
            this.m_machineNoiseGainReduction = new double[this.m_numberOfChannels];
            this.m_windNoiseGainReduction = new double[this.m_numberOfChannels];
            this.m_quietGainReduction = new double[this.m_numberOfChannels];

            // Zero out the existing arrays
            for (int i = 0; i < this.m_numberOfChannels; i++)
            {
                this.m_noiseManagementGainReduction[i] = 0;
                this.m_noiseOnlyGainReduction[i] = 0;
                this.m_machineNoiseGainReduction[i] = 0;
                this.m_windNoiseGainReduction[i] = 0;
                this.m_quietGainReduction[i] = 0;
            }

            // MemoryType.None leaves every gain reduction array at zeros of the tier length.
            if (this.m_memoryType != MemoryType.None)
            {
                // Expand 16 channel gain adaptation foundin the TatraDataLogMemoryV3, TatraDataLogMemoryV1 and  BaseDataLogMemoryV1 memory arrays to twenty-four channels.
                // Then assign to return the returned array with the expected channel count. 
                this._simulatedSpeechInNoiseGainReduction[(int)this.m_memoryType] = this.ExpandSixteenChannelGainAdaptationToTwentyFourChannel(this._simulatedSpeechInNoiseGainReduction[(int)this.m_memoryType]);
                this._simulatedNoiseOnlyGainReduction[(int)this.m_memoryType] = this.ExpandSixteenChannelGainAdaptationToTwentyFourChannel(this._simulatedNoiseOnlyGainReduction[(int)this.m_memoryType]);
                this._simulatedMachineNoiseGainReduction[(int)this.m_memoryType] = this.ExpandSixteenChannelGainAdaptationToTwentyFourChannel(this._simulatedMachineNoiseGainReduction[(int)this.m_memoryType]);
                this._simulatedWindNoiseGainReduction[(int)this.m_memoryType] = this.ExpandSixteenChannelGainAdaptationToTwentyFourChannel(this._simulatedWindNoiseGainReduction[(int)this.m_memoryType]);
                this._simulatedQuietGainReduction[(int)this.m_memoryType] = this.ExpandSixteenChannelGainAdaptationToTwentyFourChannel(this._simulatedQuietGainReduction[(int)this.m_memoryType]);

                // For the requested device tier, extract the number of channels which support this tier, averaging as necesssary.
                // Assign to the array with the expected channel count for the current device tier. 
                this.m_noiseManagementGainReduction = this.ReduceTwentyFourChannelGainAdaptationForTier(this._simulatedSpeechInNoiseGainReduction[(int)this.m_memoryType], this.m_numberOfChannels);
                this.m_noiseOnlyGainReduction = this.ReduceTwentyFourChannelGainAdaptationForTier(this._simulatedNoiseOnlyGainReduction[(int)this.m_memoryType], this.m_numberOfChannels);
                this.m_machineNoiseGainReduction = this.ReduceTwentyFourChannelGainAdaptationForTier(this._simulatedMachineNoiseGainReduction[(int)this.m_memoryType], this.m_numberOfChannels);
                this.m_windNoiseGainReduction = this.ReduceTwentyFourChannelGainAdaptationForTier(this._simulatedWindNoiseGainReduction[(int)this.m_memoryType], this.m_numberOfChannels);
                this.m_quietGainReduction = this.ReduceTwentyFourChannelGainAdaptationForTier(this._simulatedQuietGainReduction[(int)this.m_memoryType], this.m_numberOfChannels);
            }

            this._FSMNRNoiseInSpeechInNoiseGainReduction = new double[this.m_numberOfChannels];
            this._FSMNRSpeechInSpeechInNoiseGainReduction = new double[this.m_numberOfChannels];

            // Zero out the existing arrays
            for (int i = 0; i < this.m_numberOfChannels; i++)
            {
                this._FSMNRNoiseInSpeechInNoiseGainReduction[i] = 0;
                this._FSMNRSpeechInSpeechInNoiseGainReduction[i] = 0;
            }

            if (this.m_memoryType != MemoryType.None)
            {
                // Both FSMNR gain reduction arrays are simulated from the same sample values.
                double[] simulatedFSMNRGainReduction = this._simulatedFSMNRGainReduction;

                // We don't need to expand the gain adaptation, because the sample values begin with 24 channels
                this._FSMNRNoiseInSpeechInNoiseGainReduction = this.ReduceTwentyFourChannelGainAdaptationForTier(simulatedFSMNRGainReduction, this.m_numberOfChannels);
                this._FSMNRSpeechInSpeechInNoiseGainReduction = this.ReduceTwentyFourChannelGainAdaptationForTier(simulatedFSMNRGainReduction, this.m_numberOfChannels);
            }

            // The volume control samples load last. The music count set there does not depend on
            // the gain arrays.
            this.LoadSampleData_VolumeControl();
        }

        /// <summary>
        /// Tinnitus stimulus level is held in bits 16 to 23.
        /// </summary>
        /// <param name="paramValue">The parameter value.</param>
        /// <returns>The translated value.</returns>
        protected override double TranslateTinnitusStimulusLevelParameterValue(double paramValue)
        {
            // The cast truncates any fractional part. Only bits 16 to 23 of the result are used
            // below.
            uint parameter = (uint)paramValue;

            // Drop the bits above the stimulus level
            parameter &= 0xFFFFFF;

            // Shift down to the stimulus level and round up
            parameter = (parameter >> 16) + 0x01;

            // The added 1 before this halving makes it round up, not truncate. Dropping either
            // step changes every odd level.
            parameter = parameter >> 1;

            return parameter;
        }

        /// <summary>
        /// Loads the volume control data into the memory and stripped structures
        /// for use in the billing code.
        /// </summary>
        protected override void LoadSampleData_VolumeControl()
        {
            // A music count of 1 makes music volume control valid in IsEnvironmentVCValid,
            // provided the music percentage is above zero.
            this._volumeControlMusicCount = 1;

            switch (this.m_memoryType)
            {
                case MemoryType.Coil1:
                case MemoryType.Coil2:
                case MemoryType.Coil3:
                    // In the sample data, coil memories log an average music volume control
                    // position of 4. Other memories keep the base values.
                    this._averageVCPositionPerSoundClass[EnvironmentType.Music] = 4;
                    break;
                default:
                    break;
            }

            // The base call comes after the music fields are set. It fills the remaining sound
            // classes.
            base.LoadSampleData_VolumeControl();
        }

        /// <summary>
        /// Loads data for the gain reduction arrays.
        /// </summary>
        /// <param name="ai">the audiology instrument</param>
        protected override void LoadData_GainReductionArrays(IAudiologyInstrument ai)
        {
            EngineeringInstrument engineeringInstrument = (EngineeringInstrument)((HIAInstrument)ai);

            this.m_noiseOnlyGainReduction = new double[this.m_numberOfChannels];
            ParamIdentifier paramToUse = this.NoiseMgmtGainParam;
            MapToTierCorrectChannels(engineeringInstrument, ref this.m_noiseOnlyGainReduction, paramToUse, this.m_numberOfChannels);

            this.m_noiseManagementGainReduction = new double[this.m_numberOfChannels];
            paramToUse = this.SpeechOtherNoiseGainParam;
            MapToTierCorrectChannels(engineeringInstrument, ref this.m_noiseManagementGainReduction, paramToUse, this.m_numberOfChannels);

            this.m_machineNoiseGainReduction = new double[this.m_numberOfChannels];
            paramToUse = this.MachineNoiseGainParam;
            MapToTierCorrectChannels(engineeringInstrument, ref this.m_machineNoiseGainReduction, paramToUse, this.m_numberOfChannels);

            this.m_windNoiseGainReduction = new double[this.m_numberOfChannels];
            paramToUse = this.WindNoiseGainParam;
            MapToTierCorrectChannels(engineeringInstrument, ref this.m_windNoiseGainReduction, paramToUse, this.m_numberOfChannels);

            this.m_quietGainReduction = new double[this.m_numberOfChannels];
            paramToUse = this.QuietGainParam;
            MapToTierCorrectChannels(engineeringInstrument, ref this.m_quietGainReduction, paramToUse, this.m_numberOfChannels);

            this._FSMNRNoiseInSpeechInNoiseGainReduction = new double[this.m_numberOfChannels];
            paramToUse = ParamIdentifier.HARDWARE_MEMORY_FSMN_DATALOG_GAIN_REDUCTION_CHANNEL0;
            MapToTierCorrectChannels(engineeringInstrument, ref this._FSMNRNoiseInSpeechInNoiseGainReduction, paramToUse, this.m_numberOfChannels);

            this._FSMNRSpeechInSpeechInNoiseGainReduction = new double[this.m_numberOfChannels];
            paramToUse = ParamIdentifier.HARDWARE_MEMORY_FSMN_NC_DATALOG_GAIN_REDUCTION_SPEECH_IN_NOISE_CH0_VALUE_0;
            MapToTierCorrectChannels(engineeringInstrument, ref this._FSMNRSpeechInSpeechInNoiseGainReduction, paramToUse, this.m_numberOfChannels);
        }

        /// <summary>
        /// Loads the environment percentages.
        /// </summary>
        /// <param name="ai">audiology instrument</param>
        protected override void LoadData_EnvironmentPercentages(IAudiologyInstrument ai)
        {
            EngineeringInstrument engineeringInstrument = (EngineeringInstrument)((HIAInstrument)ai);
            // All percentages are read from the single channel index in _channelIndexToUse.
            int singleDatalogChannelToRead = this._channelIndexToUse;

            double noisePercent = engineeringInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.HARDWARE_MEMORY_NOISE_DATALOG_PERCENT, singleDatalogChannelToRead);
            double quietPercent = engineeringInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.HARDWARE_MEMORY_QUIET_DATALOG_PERCENT, singleDatalogChannelToRead);
            double speechPercent = engineeringInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.HARDWARE_MEMORY_SPEECH_DATALOG_PERCENT, singleDatalogChannelToRead);
            double speechInNoisePercent = engineeringInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.HARDWARE_MEMORY_SPEECH_IN_NOISE_DATALOG_PERCENT, singleDatalogChannelToRead);
            double machineNoisePercent = engineeringInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.HARDWARE_MEMORY_MACHINE_NOISE_DATALOG_PERCENT, singleDatalogChannelToRead);
            double quietPercentCalled = engineeringInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.HARDWARE_MEMORY_QUIET_CALLED_DATALOG_PERCENT, singleDatalogChannelToRead);
            double windPercent = engineeringInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.HARDWARE_MEMORY_WIND_NOISE_DATALOG_PERCENT, singleDatalogChannelToRead);
            double musicPercent = engineeringInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.HARDWARE_MEMORY_MUSIC_DATALOG_PERCENT, singleDatalogChannelToRead);
            // quietPercent is not part of the total. It only feeds the ALL_STAR share below.
            double total = windPercent + machineNoisePercent + speechInNoisePercent + quietPercentCalled + speechPercent + musicPercent + noisePercent;

            // When every logged value is zero, dividing by 1 makes each share 0 instead of NaN.
            if (total == 0)
            {
                total = 1; // avoid DIV/0
            }

            // Example: noise 20, speech 30 and wind 50, with the others 0, give total 100, so
            // NOISE is 0.2 and SPEECH is 0.3.
            this.m_environmentPercentage[EnvironmentType.ENVIRONMENT_GENERAL_ALL_STAR] = (noisePercent + quietPercent) / total;
            this.m_environmentPercentage[EnvironmentType.Noise] = noisePercent / total;
            this.m_environmentPercentage[EnvironmentType.SpeechOnly] = speechPercent / total;
            this.m_environmentPercentage[EnvironmentType.NoiseManagement] = speechInNoisePercent / total;
            this.m_environmentPercentage[EnvironmentType.MachineNoise] = machineNoisePercent / total;
            this.m_environmentPercentage[EnvironmentType.Quiet] = quietPercentCalled / total;
            this.m_environmentPercentage[EnvironmentType.TotalWindNoise] = windPercent / total;
            this.m_environmentPercentage[EnvironmentType.Music] = musicPercent / total;

            // The binaural share is added only when the feature is supported. It shares the same
            // divisor, so it is not part of the 1.0 sum.
            if (this.SupportsBinauralNoiseReduction)
            {
                this.m_environmentPercentage[EnvironmentType.BinauralNoiseReduction] = engineeringInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.HARDWARE_MEMORY_BINAURAL_NOISE_REDUCTION_PERCENTAGE, singleDatalogChannelToRead) / total;
            }
        }

        /// <summary>
        /// Loads the volume control date.
        /// </summary>
        /// <param name="ai">audiology instrument</param>
        protected override void LoadData_VolumeControl(IAudiologyInstrument ai)
        {
            // Without a gain adjustment, nothing is read and the base method is skipped.
            // _volumeControlMusicCount keeps its previous value.
            if (ai.VolumeControlManager.GainAdjustment == null)
            {
                return;
            }

            EngineeringInstrument engineeringInstrument = (EngineeringInstrument)((HIAInstrument)ai);
            HIAPhysicalVolumeControlAdjustment vc = (HIAPhysicalVolumeControlAdjustment)ai.VolumeControlManager.GainAdjustment;
            double averageVCTaperPosition = 0;
            IAdjustment dynamicModulation = ai.Adjustments["DynamicVolumeControl"];
            // A missing DynamicVolumeControl adjustment counts as 0, so the raw taper position is
            // used unchanged.
            double dM = dynamicModulation == null ? 0 : dynamicModulation.Value;

            // On a coil memory the music count is 0, which makes music volume control invalid. The
            // music position is not updated.
            if (this.m_memoryType != MemoryType.None
                && CommonAdjustmentFunctions.IsCoilMemoryEnvironment(ai.GetMemory((int)this.m_memoryType).MemoryEnvironment))
            {
                this._volumeControlMusicCount = 0x0;
            }
            else
            {
                // The dynamic modulation offset is removed before conversion. Example: firmware
                // value 30 with dM 4 converts taper position 26. The cast truncates any fraction.
                averageVCTaperPosition = engineeringInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.HARDWARE_MEMORY_PE_VALUE_DATALOG) - dM;
                this._averageVCPositionPerSoundClass[EnvironmentType.Music] = vc.ConvertFirmwareTaperPositionToVolumeControlPosition((int)averageVCTaperPosition);
                this._volumeControlMusicCount = engineeringInstrument.GetParamValue(this.DataLogMemoryBlock, ParamIdentifier.HARDWARE_MEMORY_MUSIC_DATA_COUNT);
            }

            // We are calling the base class method here, so that we still use the base class vc fields.
            base.LoadData_VolumeControl(ai);
        }

        /// <summary>
        /// Computes the percentage for environment type normal if applicable.
        /// </summary>
        /// <param name="ai">The ai.</param>
        protected override void ComputeNormalPercentageIfApplicable(IAudiologyInstrument ai)
        {
            // The noise management environment is folded into the normal environment.
            if (ai != null)
            {
                // The feature checks are ordered. A definition that supports both features takes
                // only this first branch.
                if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.NOISE_INTERRUPT_TRIGGER_ONLY))
                {
                    // Move all of the noise management time into the normal bucket
                    this.m_environmentPercentage[EnvironmentType.Normal] = this.m_environmentPercentage[EnvironmentType.MachineNoise];
                    this.m_environmentPercentage[EnvironmentType.MachineNoise] = 0.00;
                }
                else if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.NOISE_INTERRUPT_TRIGGER_NOISIFIER_AND_NOISEPHONE))
                {
                    // NORMAL is the remainder after wind, quiet, speech, music, speech in noise
                    // and noise. Noise management, ALL_STAR and binaural are not subtracted.
                    // Example: those six summing to 0.8 leaves 0.2.
                    this.m_environmentPercentage[EnvironmentType.Normal] = 1 - this.m_environmentPercentage[EnvironmentType.TotalWindNoise] - this.m_environmentPercentage[EnvironmentType.Quiet] - this.m_environmentPercentage[EnvironmentType.SpeechOnly] - this.m_environmentPercentage[EnvironmentType.Music] - this.m_environmentPercentage[EnvironmentType.NoiseManagement] - this.m_environmentPercentage[EnvironmentType.Noise];
                    this.m_environmentPercentage[EnvironmentType.MachineNoise] = 0.00;
                }
            }
        }

        /// <summary>
        /// Expands the parameters from any supported channel count to twenty-four channels.
        /// </summary>
        /// <param name="memoryType">memory type</param>
        /// <param name="engineeringInstrument">engineering instrument</param>
        /// <param name="firmwareParam">firmware param</param>
        /// <returns>array optimized for twenty-four channels</returns>
        protected double[] GetTwentyFourChannelRepresentation(MemoryTypeID memoryType, EngineeringInstrument engineeringInstrument, ParamIdentifier firmwareParam)
        {
            // Only the presence of channel 0 is checked. Firmware without the parameter gets an
            // all-zero 24-channel array, not an exception.
            bool is24ChannelVersion = engineeringInstrument.FirmwareData.ParamExists(memoryType, firmwareParam, 0);
            if (!is24ChannelVersion)
            {
                var allZeroChannels = new double[FLAGSHIP_CHANNEL_COUNT];
                for (int otherChannel = 0; otherChannel < allZeroChannels.Length; otherChannel++)
                {
                    allZeroChannels[otherChannel] = 0;
                }

                return allZeroChannels;
            }

            var gainReductionArray = new double[FLAGSHIP_CHANNEL_COUNT];
            // The quiet parameter is held per flagship channel, so all 24 indices are read
            // directly.
            if (firmwareParam == this.QuietGainParam)
            {
                // Quiet gain reduction is read for all twenty-four channels.
                for (int flagshipChannel = 0; flagshipChannel < gainReductionArray.Length; flagshipChannel++)
                {
                    gainReductionArray[flagshipChannel] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, flagshipChannel);
                }
            }
            else
            {
                // Other parameters are read as 16 channels and duplicated with the same pattern as
                // ExpandSixteenChannelGainAdaptationToTwentyFourChannel. Keep the two mappings in
                // step.
                gainReductionArray[0] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 0);
                gainReductionArray[1] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 1);
                gainReductionArray[2] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 1);
                gainReductionArray[3] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 2);
                gainReductionArray[4] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 2);
                gainReductionArray[5] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 3);
                gainReductionArray[6] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 3);
                gainReductionArray[7] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 4);
                gainReductionArray[8] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 4);
                gainReductionArray[9] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 5);
                gainReductionArray[10] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 5);
                gainReductionArray[11] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 6);
                gainReductionArray[12] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 6);
                gainReductionArray[13] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 7);
                gainReductionArray[14] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 7);
                gainReductionArray[15] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 8);
                gainReductionArray[16] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 8);
                gainReductionArray[17] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 9);
                gainReductionArray[18] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 10);
                gainReductionArray[19] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 11);
                gainReductionArray[20] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 12);
                gainReductionArray[21] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 13);
                gainReductionArray[22] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 14);
                gainReductionArray[23] = engineeringInstrument.GetParamValue(memoryType, firmwareParam, 15);
            }

            return gainReductionArray;
        }

        /// <summary>
        /// Maps to tier correct channels.
        /// </summary>
        /// <param name="engineeringInstrument">The engineering instrument.</param>
        /// <param name="gainReductionArray">to be converted</param>
        /// <param name="firmwareParam">the parameter to read from</param>
        /// <param name="newChannelCount">the new channel count</param>
        protected void MapToTierCorrectChannels(EngineeringInstrument engineeringInstrument, ref double[] gainReductionArray, ParamIdentifier firmwareParam, int newChannelCount)
        {
            // Start by expanding to twenty-four channels
            double[] inputGainReductionArray = this.GetTwentyFourChannelRepresentation(this.DataLogMemoryBlock, engineeringInstrument, firmwareParam);

            // Alter as necessary
            gainReductionArray = this.ReduceTwentyFourChannelGainAdaptationForTier(inputGainReductionArray, newChannelCount);
        }

        /// <summary>
        /// Populates the environment percentages.
        /// </summary>
        /// <param name="is2MemAidwithCoilOn2ndMem">if set to <c>True</c> [is2 mem aidwith coil on2nd mem].</param>
        protected override void PopulateEnvironmentPercentages(bool is2MemAidwithCoilOn2ndMem)
        {
            // Clearing first prevents repeated calls from appending duplicate memory entries.
            this._simulatedEnvironmentPercentages.Clear();

            var mem1dict = new Dictionary<EnvironmentType, double>()
            {
                { EnvironmentType.Quiet, 0.02 },
                { EnvironmentType.SpeechOnly, 0.01 },
                { EnvironmentType.NoiseManagement, 0.52 },
                { EnvironmentType.TotalWindNoise, 0.15 },
                { EnvironmentType.Normal, 0 },
                { EnvironmentType.MachineNoise, 0.29 },
                { EnvironmentType.ENVIRONMENT_GENERAL_ALL_STAR, 0.01 },
                { EnvironmentType.Music, 0.01 },
                { EnvironmentType.BinauralNoiseReduction, 0.05 }
            };

            var mem2dict = new Dictionary<EnvironmentType, double>()
            {
                { EnvironmentType.Quiet, 0.01 },
                { EnvironmentType.SpeechOnly, 0.01 },
                { EnvironmentType.NoiseManagement, 0.41 },
                { EnvironmentType.TotalWindNoise, 0.39 },
                { EnvironmentType.Normal, 0 },
                { EnvironmentType.MachineNoise, 0.17 },
                { EnvironmentType.ENVIRONMENT_GENERAL_ALL_STAR, 0.01 },
                { EnvironmentType.Music, 0.01 },
                { EnvironmentType.BinauralNoiseReduction, 0.1 }
            };

            // When the coil is on the second memory of a two-memory aid, that memory reports no
            // environment time.
            if (is2MemAidwithCoilOn2ndMem)
            {
                mem2dict = new Dictionary<EnvironmentType, double>()
                {
                    { EnvironmentType.Quiet, 0 },
                    { EnvironmentType.SpeechOnly, 0 },
                    { EnvironmentType.NoiseManagement, 0 },
                    { EnvironmentType.TotalWindNoise, 0 },
                    { EnvironmentType.Normal, 0 },
                    { EnvironmentType.MachineNoise, 0 },
                    { EnvironmentType.ENVIRONMENT_GENERAL_ALL_STAR, 0 },
                    { EnvironmentType.Music, 0 },
                    { EnvironmentType.BinauralNoiseReduction, 0 }
                };
            }

            var mem3dict = new Dictionary<EnvironmentType, double>()
            {
                { EnvironmentType.Quiet, 0.01 },
                { EnvironmentType.SpeechOnly, 0.02 },
                { EnvironmentType.NoiseManagement, 0.59 },
                { EnvironmentType.TotalWindNoise, 0.21 },
                { EnvironmentType.Normal, 0 },
                { EnvironmentType.MachineNoise, 0.16 },
                { EnvironmentType.ENVIRONMENT_GENERAL_ALL_STAR, 0.01 },
                { EnvironmentType.Music, 0.01 },
                { EnvironmentType.BinauralNoiseReduction, 0.15 }
            };

            var mem4dict = new Dictionary<EnvironmentType, double>()
            {
                { EnvironmentType.Quiet, 0 },
                { EnvironmentType.SpeechOnly, 0 },
                { EnvironmentType.NoiseManagement, 0 },
                { EnvironmentType.TotalWindNoise, 0 },
                { EnvironmentType.Normal, 0 },
                { EnvironmentType.MachineNoise, 0 },
                { EnvironmentType.ENVIRONMENT_GENERAL_ALL_STAR, 0 },
                { EnvironmentType.Music, 0 },
                { EnvironmentType.BinauralNoiseReduction, 0 }
            };

            // The list order is the memory order. Entry 0 is memory 1 through entry 3 for memory
            // 4, so the Add order must stay as it is.
            this._simulatedEnvironmentPercentages.Add(mem1dict);
            this._simulatedEnvironmentPercentages.Add(mem2dict);
            this._simulatedEnvironmentPercentages.Add(mem3dict);
            this._simulatedEnvironmentPercentages.Add(mem4dict);
        }

        /// <summary>
        /// Expand the gain adaptation from the 16 channels HP supports to the 24 channels Flagship supports, averaging or repeating where appropriate.
        /// </summary>
        /// <param name="gainAdaptationArray">The original 16 channel gain adaptation array.</param>
        /// <returns>A new twenty-four channel gain adaption array.</returns>
        protected double[] ExpandSixteenChannelGainAdaptationToTwentyFourChannel(double[] gainAdaptationArray)
        {
            // This early return makes expansion repeatable. Once LoadSampleData has replaced a
            // simulated array with its 24-channel form, a later call passes it back unchanged.
            if (gainAdaptationArray.Length == FLAGSHIP_CHANNEL_COUNT)
            {
                return gainAdaptationArray;
            }

            // Any length other than 16 or 24 yields all zeros rather than a partial mapping.
            if (gainAdaptationArray.Length != 16)
            {
                double[] allZeroChannels = new double[FLAGSHIP_CHANNEL_COUNT];
                for (int flagshipChannel = 0; flagshipChannel < allZeroChannels.Length; flagshipChannel++)
                {
                    allZeroChannels[flagshipChannel] = 0;
                }

                return allZeroChannels;
            }

            double[] expandedChannelArray = new double[FLAGSHIP_CHANNEL_COUNT];

            // Expand the array from sixteen channels to twenty-four channels, repeating values where necessary
            expandedChannelArray[0] = gainAdaptationArray[0];
            expandedChannelArray[1] = gainAdaptationArray[1];
            expandedChannelArray[2] = gainAdaptationArray[1];
            expandedChannelArray[3] = gainAdaptationArray[2];
            expandedChannelArray[4] = gainAdaptationArray[2];
            expandedChannelArray[5] = gainAdaptationArray[3];
            expandedChannelArray[6] = gainAdaptationArray[3];
            expandedChannelArray[7] = gainAdaptationArray[4];
            expandedChannelArray[8] = gainAdaptationArray[4];
            expandedChannelArray[9] = gainAdaptationArray[5];
            expandedChannelArray[10] = gainAdaptationArray[5];
            expandedChannelArray[11] = gainAdaptationArray[6];
            expandedChannelArray[12] = gainAdaptationArray[6];
            expandedChannelArray[13] = gainAdaptationArray[7];
            expandedChannelArray[14] = gainAdaptationArray[7];
            expandedChannelArray[15] = gainAdaptationArray[8];
            expandedChannelArray[16] = gainAdaptationArray[8];
            expandedChannelArray[17] = gainAdaptationArray[9];
            expandedChannelArray[18] = gainAdaptationArray[10];
            expandedChannelArray[19] = gainAdaptationArray[11];
            expandedChannelArray[20] = gainAdaptationArray[12];
            expandedChannelArray[21] = gainAdaptationArray[13];
            expandedChannelArray[22] = gainAdaptationArray[14];
            expandedChannelArray[23] = gainAdaptationArray[15];

            // Values marked NaN would crash anything attempting to manipulate the value.  Setting this to 0 in this case.
            for (int i = 0; i < expandedChannelArray.Length; i++)
            {
                if (double.IsNaN(expandedChannelArray[i]))
                {
                    expandedChannelArray[i] = 0;
                }
            }

            return expandedChannelArray;
        }

        /// <summary>
        /// Reduce the 24 channels  of gain adaptation to the amount of channels supported for the current tier, averaging values, where necessary.
        /// </summary>
        /// <param name="gainAdaptationArray">The original 24 channel gain adaptation array.</param>
        /// <param name="newChannelCount">The number of channels requested/supported by the current tier.</param>
        /// <returns>A new tier supported gain adaptation array.</returns>
        protected double[] ReduceTwentyFourChannelGainAdaptationForTier(double[] gainAdaptationArray, int newChannelCount)
        {
            // An array already at the requested length is returned as is, not copied. Callers
            // therefore share the same array instance.
            if (gainAdaptationArray.Length == newChannelCount)
            {
                return gainAdaptationArray;
            }

            // Input that is neither the requested length nor 24 channels yields all zeros of the
            // requested length.
            if (gainAdaptationArray.Length != FLAGSHIP_CHANNEL_COUNT)
            {
                double[] allZeroChannels = new double[newChannelCount];
                for (int newChannel = 0; newChannel < allZeroChannels.Length; newChannel++)
                {
                    allZeroChannels[newChannel] = 0;
                }

                return allZeroChannels;
            }

            // Channel counts without a case below (for example 8) return this array still all
            // zeros.
            double[] correctChannelArray = new double[newChannelCount];

            switch (newChannelCount)
            {
                // With 20 channels, channels 0 to 16 copy straight across. Channels 17 to 23
                // collapse into three averages.
                case 20:
                    for (int channel = 0; channel < 17; channel++)
                    {
                        correctChannelArray[channel] = gainAdaptationArray[channel];
                    }

                    correctChannelArray[17] = (gainAdaptationArray[17] + gainAdaptationArray[18]) / 2;
                    correctChannelArray[18] = (gainAdaptationArray[19] + gainAdaptationArray[20]) / 2;
                    correctChannelArray[19] = (gainAdaptationArray[21] + gainAdaptationArray[22] + gainAdaptationArray[23]) / 3;
                    break;

                // With 16 channels, the simulated FSMNR values give channel 10 = (-4 - 5 - 5) / 3
                // ≈ -4.67 and channel 15 = (-2 - 3 - 2) / 3 ≈ -2.33.
                case 16:
                    for (int channel = 0; channel < 10; channel++)
                    {
                        correctChannelArray[channel] = gainAdaptationArray[channel];
                    }

                    correctChannelArray[10] = (gainAdaptationArray[10] + gainAdaptationArray[11] + gainAdaptationArray[12]) / 3;
                    correctChannelArray[11] = (gainAdaptationArray[13]);
                    correctChannelArray[12] = (gainAdaptationArray[14] + gainAdaptationArray[15] + gainAdaptationArray[16]) / 3;
                    correctChannelArray[13] = (gainAdaptationArray[17] + gainAdaptationArray[18]) / 2;
                    correctChannelArray[14] = (gainAdaptationArray[19] + gainAdaptationArray[20]) / 2;
                    correctChannelArray[15] = (gainAdaptationArray[21] + gainAdaptationArray[22] + gainAdaptationArray[23]) / 3;
                    break;

                // With 12 channels, channel 11 averages input channels 17 to 20.
                case 12:
                    for (int channel = 0; channel < 8; channel++)
                    {
                        correctChannelArray[channel] = gainAdaptationArray[channel];
                    }

                    correctChannelArray[8] = (gainAdaptationArray[8] + gainAdaptationArray[9]) / 2;
                    correctChannelArray[9] = (gainAdaptationArray[10] + gainAdaptationArray[11] + gainAdaptationArray[12] + gainAdaptationArray[13]) / 4;
                    correctChannelArray[10] = (gainAdaptationArray[14] + gainAdaptationArray[15] + gainAdaptationArray[16]) / 3;
                    correctChannelArray[11] = (gainAdaptationArray[17] + gainAdaptationArray[18] + gainAdaptationArray[19] + gainAdaptationArray[20]) / 4;
                    break;

                // With 10 channels, only channels 0 to 3 copy directly. The rest are averages of
                // two to four flagship channels.
                case 10:
                    for (int channel = 0; channel < 4; channel++)
                    {
                        correctChannelArray[channel] = gainAdaptationArray[channel];
                    }

                    correctChannelArray[4] = (gainAdaptationArray[4] + gainAdaptationArray[5]) / 2;
                    correctChannelArray[5] = (gainAdaptationArray[6] + gainAdaptationArray[7]) / 2;
                    correctChannelArray[6] = (gainAdaptationArray[8] + gainAdaptationArray[9]) / 2;
                    correctChannelArray[7] = (gainAdaptationArray[10] + gainAdaptationArray[11] + gainAdaptationArray[12] + gainAdaptationArray[13]) / 4;
                    correctChannelArray[8] = (gainAdaptationArray[14] + gainAdaptationArray[15] + gainAdaptationArray[16]) / 3;
                    correctChannelArray[9] = (gainAdaptationArray[17] + gainAdaptationArray[18] + gainAdaptationArray[19] + gainAdaptationArray[20]) / 4;
                    break;
            }

            // Values marked NaN would crash anything attempting to manipulate the value.  Setting this to 0 in this case.
            for (int i = 0; i < correctChannelArray.Length; i++)
            {
                if (double.IsNaN(correctChannelArray[i]))
                {
                    correctChannelArray[i] = 0;
                }
            }

            return correctChannelArray;
        }

        /// <summary>
        /// Gets the gain adaptation array with the high frequency compression rules applied.
        /// </summary>
        /// <param name="currentPercentages">the current values</param>
        /// <param name="simulatedGainReduction">the simulated gain reduction</param>
        /// <param name="firmwareParam">the parameter to read from</param>
        /// <returns>the compressed array</returns>
        protected override double[] GetGainAdaptationArrayWithHighFrequencyCompressionRulesApplied(double[] currentPercentages, double[] simulatedGainReduction, ParamIdentifier firmwareParam)
        {
            var engineeringInstrument = (EngineeringInstrument)(HIAInstrument)_instrument;
            // The incoming currentPercentages is always replaced. With simulation it is the
            // simulated array, otherwise a fresh 24-channel firmware read.
            currentPercentages = _fromSimulation ? simulatedGainReduction : GetTwentyFourChannelRepresentation(DataLogMemoryBlock, engineeringInstrument, firmwareParam);

            // A copy is taken so the compression below reads original values from
            // currentPercentages while writing into the result.
            double[] highFrequencyCompressedArray = new double[currentPercentages.Length];
            currentPercentages.CopyTo(highFrequencyCompressedArray, 0);

            switch (m_numberOfChannels)
            {
                // With 24 channels, channels 20 to 23 take channel 19's value. Example: if channel
                // 19 is -5, the top four become -5.
                case 24:
                    {
                        // Channels 20 to 23 take the value of channel 19.
                        highFrequencyCompressedArray[20] = currentPercentages[19];
                        highFrequencyCompressedArray[21] = currentPercentages[19];
                        highFrequencyCompressedArray[22] = currentPercentages[19];
                        highFrequencyCompressedArray[23] = currentPercentages[19];
                    }
                    break;
                case 20:
                    {
                        // With 20 channels, index 19 still reads the 24-channel source, so
                        // channels 18 and 19 take flagship channel 19.
                        highFrequencyCompressedArray[18] = currentPercentages[19];
                        highFrequencyCompressedArray[19] = currentPercentages[19];
                    }

                    break;
                case 16:
                    {
                        // simulatedGainReduction must hold at least 20 entries here, because index
                        // 19 is read.
                        if (_fromSimulation)
                        {
                            highFrequencyCompressedArray[14] = simulatedGainReduction[19];
                            highFrequencyCompressedArray[15] = simulatedGainReduction[19];
                        }
                        else
                        {
                            highFrequencyCompressedArray[14] = currentPercentages[19];
                            highFrequencyCompressedArray[15] = currentPercentages[19];
                        }
                    }

                    break;
                case 12:
                    {
                        // The result averages flagship channels 17 to 19. Example: with -7, -6 and
                        // -5, channel 11 becomes -6.
                        if (_fromSimulation)
                        {
                            // Average channels 17 to 19, and assign to channel 11, which is the top frequency channel for 12 channel adaptation.
                            highFrequencyCompressedArray[11] = (simulatedGainReduction[17] + simulatedGainReduction[18] + simulatedGainReduction[19]) / 3;
                        }
                        else
                        {
                            // Average channels 17 to 19, and assign to channel 11, which is the top frequency channel for 12 channel adaptation.
                            highFrequencyCompressedArray[11] = (currentPercentages[17] + currentPercentages[18] + currentPercentages[19]) / 3;
                        }
                    }

                    break;
                case 10:
                    {
                        if (_fromSimulation)
                        {
                            // Average channels 17 to 19, and assign to channel 9, which is the top frequency channel for 10 channel adaptation.
                            highFrequencyCompressedArray[9] = (simulatedGainReduction[17] + simulatedGainReduction[18] + simulatedGainReduction[19]) / 3;
                        }
                        else
                        {
                            // Average channels 17 to 19, and assign to channel 9, which is the top frequency channel for 10 channel adaptation.
                            highFrequencyCompressedArray[9] = (currentPercentages[17] + currentPercentages[18] + currentPercentages[19]) / 3;
                        }
                    }

                    break;
                default:
                    // Other channel counts need no compression.
                    break;
            }

            return highFrequencyCompressedArray;
        }

        /// <summary>Determines whether [is environment vc valid] [the specified env type].</summary>
        /// <param name="envType">Type of the env.</param>
        /// <returns><c>True</c> if [is environment vc valid] [the specified env type]; else <c>False</c>.</returns>
        public override bool IsEnvironmentVCValid(EnvironmentType envType)
        {
            bool vcValid = false;
            if (envType == EnvironmentType.Music)
            {
                // Music volume control counts only if at least one music sample was logged.
                vcValid = this._volumeControlMusicCount > 0;
            }
            else
            {
                vcValid = base.IsEnvironmentVCValid(envType);
            }

            // Any environment with a zero share is invalid, even if volume control data exists for
            // it.
            vcValid &= (this.EnvironmentPercentage[envType] > 0);
            return vcValid;
        }

        /// <summary>
        /// Gets the supported environment types.
        /// </summary>
        /// <returns>The enironment types</returns>
        protected override IEnumerable<EnvironmentType> GetSupportedEnvironmentTypes()
        {
            var environmentTypes = new List<EnvironmentType>()
                {
                    EnvironmentType.Quiet,
                    EnvironmentType.SpeechOnly,
                    EnvironmentType.NoiseManagement,
                    EnvironmentType.TotalWindNoise,
                    EnvironmentType.Normal,
                    EnvironmentType.MachineNoise,
                    EnvironmentType.ENVIRONMENT_GENERAL_ALL_STAR,
                    EnvironmentType.Music
                };

            // Binaural is listed only when MULTIPLE_SOUNDS is supported. This matches the
            // condition in LoadData_EnvironmentPercentages.
            if (this.SupportsBinauralNoiseReduction)
            {
                environmentTypes.Add(EnvironmentType.BinauralNoiseReduction);
            }

            return environmentTypes;
        }

        /// <summary>Gets a value indicating whether [supports binaural noise reduction].</summary>
        /// <value><c>True</c> if [supports binaural noise reduction]; else <c>False</c>.</value>
        private bool SupportsBinauralNoiseReduction
        {
            get
            {
                // A null instrument reports no support instead of throwing.
                return this._instrument?.Definition.SupportsAudiologyFeature(AudiologyFeature.MULTIPLE_SOUNDS) ?? false;
            }
        }

        /// <summary>
        /// Checks to see if Spatial Hearing is active.
        /// </summary>
        /// <returns>true, if spatial hearing is active, else returns false.</returns>
        protected override bool IsSpatialHearingActive()
        {
            // If the ai is null or the device doesn't support spatial hearing
            // or there is no memory type return false.
            if (this._instrument == null
                || !this._instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.COIL_DELAY_LEVEL_ADJUST)
                || this.m_memoryType == MemoryType.None)
            {
                return false;
            }

            // Spatial hearing counts as active only when the SpatialHearingEnabled position equals
            // exactly 1.
            return ((IPositionAdjustment)this._instrument.GetMemory((int)this.m_memoryType).Adjustments["SpatialHearingEnabled"]).Position == 1;
        }
    }
}
