using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Specification;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    /// <summary>
    /// Responsible for all the acoustic parameter conversions for Tatra1 devices
    /// </summary>
    public class Tesla1AcousticParameterTranslator : TeslaAcousticParameterTranslator
    {
        /// <summary>
        /// A fixed offset between acoustic and digital speech level. For example, acoustic 65 maps
        /// to digital -35, and digital -35 maps back to 65.
        /// </summary>
        private const double INPUT_REFERRED_BASELINE_LEVEL = 100.00d;

        /// <summary>
        /// A fresh array is allocated on each read, so a caller that changes it does not affect
        /// later reads.
        /// </summary>
        protected override int[] SELF_CHECK_STIMULUS_FREQUENCIES { get { return new[] { 1250, 1875, 2500, 3125, 3750 }; } }

        /// <summary>
        /// The adjustment offset for the record specs
        /// That is, to get the -45dB hits per octave over the low frequency emphaisis,
        /// an additional flat offset of 12dB is required. (+33  = -45+12)
        /// </summary>
        protected override double REC_SPECS_ADJ_OFFSET { get { return 12.00d; } }

        /// <summary>
        /// Converts a value from ideal units to acoustic units. User's of this function should be sure that the
        /// value passed in is in instrument ideal units of the parameter. See m_FirmwareDefinition.ParameterValues to
        /// get the instrument ideal unit values.
        /// </summary>
        /// <param name="memoryTypeId">The Memory Type:(RAM, Static, Target)</param>
        /// <param name="acousticParameterId">The Parameter to be translated.</param>
        /// <param name="digitalValue">The value in the parameters ideal units.</param>
        /// <param name="channelIndex">The channel index</param>
        /// <returns>The value in acoustic units.</returns>
        public override double ConvertDigitalToAcoustic(MemoryTypeID memoryTypeId,
                                                        ParamIdentifierAcoustic acousticParameterId,
                                                        double digitalValue, int channelIndex)
        {
            double ret;
            // These fields are set before dispatch so that an exception raised during conversion
            // can report which parameter and channel were being processed. They are shared
            // instance state, so concurrent calls on one translator overwrite each other's values.
            m_currentAcousticParameterId = acousticParameterId; // for error handling
            m_channelIndex = channelIndex;

            switch (acousticParameterId)
            {
                case ParamIdentifierAcoustic.SpeechLevel:
                    ret = ConvertSpeechLevelFromDigitalToAcoustic(memoryTypeId, acousticParameterId, digitalValue);
                    break;
                case ParamIdentifierAcoustic.CueLevel:
                    // A stored value of exactly 1 selects the calibrated tone table. Any other
                    // value, including 0, selects the plain Tst0 table.
                    var calibratedTones = 1 == m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.Pmem10828_PcbLevelOrDbspl, 0) ? MemoryTypeID.Tst0Calibrated : MemoryTypeID.Tst0;
                    // Despite its name, toneSequenceCount holds the channel offset read from the
                    // table. It is used below as the starting index into the Tst1 tone list.
                    var toneSequenceCount = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(calibratedTones, ParamIdentifier.Pmem10706_TstChannelOffset, 0);
                    // Despite its name, toneSequenceType holds the tone count. A count of 1 means
                    // a single tone, and any other count is treated as a sequence.
                    var toneSequenceType = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(calibratedTones, ParamIdentifier.Pmem10705_TstCount, 0);
                    if (1 == toneSequenceType)
                    {
                        // For a single tone, only the frequency at the offset index is needed.
                        // Tst1 is always read, whichever table was selected above.
                        var frequency = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.Tst1, ParamIdentifier.Pmem10710_TstToneFreq, toneSequenceCount);
                        ret = ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, frequency, calibratedTones == MemoryTypeID.Tst0Calibrated);
                    }
                    else
                    {
                        // Covers sequences. A count of zero or less gives an empty tone list,
                        // which throws ToneSequenceMapDataNotFoundException.
                        ret = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, toneSequenceCount, toneSequenceType);
                    }
                    break;
                case ParamIdentifierAcoustic.ToneLevel:
                    ret = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue);
                    break;
                default:
                    // Any parameter not handled above falls back to the base translator with the
                    // same arguments.
                    ret = base.ConvertDigitalToAcoustic(memoryTypeId, acousticParameterId, digitalValue, channelIndex);
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Converts a value from acoustic units to ideal units. User's of this function should be sure that the
        /// value passed in is in acoustic units of the parameter. See <see cref="IMemoryParameterDescription"/> to determine the type of 
        /// value the parameter is expecting to have passed to it
        /// </summary>
        /// <param name="memoryTypeId">The Memory Type:(RAM, Static, Target)</param>
        /// <param name="acousticParameterId">The Parameter to be translated.</param>
        /// <param name="acousticValue">The acoustic parameter to convert to its ideal unit value</param>
        /// <param name="channelIndex">The channel index</param>
        /// <returns>The value in the ideal units of the parameter</returns>
        public override double ConvertAcousticToDigital(MemoryTypeID memoryTypeId,
                                                        ParamIdentifierAcoustic acousticParameterId,
                                                        double acousticValue, int channelIndex)
        {
            double ret;
            m_currentAcousticParameterId = acousticParameterId; // for error handling
            m_channelIndex = channelIndex;
            switch (acousticParameterId)
            {
                case ParamIdentifierAcoustic.SpeechLevel:
                    ret = ConvertSpeechLevelFromAcousticToDigital(memoryTypeId, acousticParameterId, acousticValue);
                    break;
                case ParamIdentifierAcoustic.CueLevel:

                    // Must use the same table choice as the digital-to-acoustic path, so a value
                    // converts back to where it came from.
                    var calibratedTones = 1 == m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.Pmem10828_PcbLevelOrDbspl, 0) ? MemoryTypeID.Tst0Calibrated : MemoryTypeID.Tst0;
                    var toneSequenceCount = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(calibratedTones, ParamIdentifier.Pmem10706_TstChannelOffset, 0);
                    var toneSequenceType = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(calibratedTones, ParamIdentifier.Pmem10705_TstCount, 0);
                    if (1 == toneSequenceType)
                    {
                        var frequency = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.Tst1, ParamIdentifier.Pmem10710_TstToneFreq, toneSequenceCount);
                        // limits is true here, and calibrated follows the flag. The reverse path passes only
                        // calibrated, so limits apply only in this direction.
                        ret = ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticValue, frequency, true, calibratedTones == MemoryTypeID.Tst0Calibrated);
                    }
                    else
                    {
                        // The offset and count from the chosen table are passed on. Zero tones
                        // throws.
                        ret = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, toneSequenceCount, toneSequenceType);
                    }
                    break;
                case ParamIdentifierAcoustic.ToneLevel:
                    ret = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue);
                    break;
                default:
                    ret = base.ConvertAcousticToDigital(memoryTypeId, acousticParameterId, acousticValue, channelIndex);
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Converts a in acoustic value to its digital units.
        /// </summary>
        /// <param name="memoryTypeId">The memory where the acustic value will be written</param>
        /// <param name="param">The param to be converted</param>
        /// <param name="acousticValue">the acoustic value</param>
        /// <returns>The digital value of the acoustic speech level</returns>
        protected double ConvertSpeechLevelFromAcousticToDigital(MemoryTypeID memoryTypeId, ParamIdentifierAcoustic param, double acousticValue)
        {
            // The baseline is subtracted first and the result then clamped to the parameter's
            // firmware range. A value outside that range does not survive a round trip. For
            // example, if the maximum is -20, acoustic 95 becomes digital -20 and converts back to
            // 80.
            var digitalValue = acousticValue - INPUT_REFERRED_BASELINE_LEVEL;
            var min = m_FirmwareDefinition.GetMinValue(memoryTypeId, (ParamIdentifier)param, 0);
            var max = m_FirmwareDefinition.GetMaxValue(memoryTypeId, (ParamIdentifier)param, 0);
            // Clamps to min first and then to max. If min exceeds max, max wins.
            return Math.Min(max, Math.Max(min, digitalValue));
        }

        /// <summary>
        /// Converts a in digital value to its acoustic units.
        /// </summary>
        /// <param name="memoryTypeId">The memory where the acustic value will be written</param>
        /// <param name="param">The param to be converted</param>
        /// <param name="digitalValue">the digital value</param>
        /// <returns>The acoustic value of the digital speech level value</returns>
        protected double ConvertSpeechLevelFromDigitalToAcoustic(MemoryTypeID memoryTypeId, ParamIdentifierAcoustic param, double digitalValue)
        {
            // No clamping happens in this direction, so any digital value maps linearly.
            var acousticValue = digitalValue + INPUT_REFERRED_BASELINE_LEVEL;
            return acousticValue;
        }

        /// <summary>
        /// Patch to precisely convert a beep level
        /// </summary>
        /// <param name="memoryTypeId">The memory type id</param>
        /// <param name="acousticBeepLevel">the level to be converted 1-99 1 being max</param>
        /// <param name="limits">if true limits will be enforced</param>
        /// <param name="calibrated"> if true levels will be like those of speech levels, in dBspl, otherwise its a 1-99 </param>
        /// <returns>The convert digital value</returns>
        private double ConvertToneLevelFromAcousticToDigital(MemoryTypeID memoryTypeId, double acousticBeepLevel, bool limits, bool calibrated)
        {
            // The offset is read from the memory passed in, but the frequency always comes from
            // Tst1 at that offset.
            var toneChannelIndex = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.Pmem10706_TstChannelOffset, 0);
            var toneFrequency = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.Tst1, ParamIdentifier.Pmem10710_TstToneFreq, toneChannelIndex);
            return ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticBeepLevel, toneFrequency, limits, calibrated);
        }

        /// <summary>
        /// Converts a tone sequence in acoustic units to its digital value
        /// </summary>
        /// <param name="memoryTypeId">The device memory the value will be written to</param>
        /// <param name="acousticToneSequenceLevel">the acoustic value to convert</param>
        /// <returns>The digital value of the given acoustic level expressed in decibels</returns>
        private double ConvertToneSequenceLevelFromAcousticToDigital(MemoryTypeID memoryTypeId, double acousticToneSequenceLevel)
        {
            // The offset and count here come from the given memory, not from the
            // calibrated-or-plain choice made in the dispatcher.
            var toneSequenceIndex = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.Pmem10706_TstChannelOffset, 0);
            var toneSequenceCount = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.Pmem10705_TstCount, 0);
            return ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticToneSequenceLevel, toneSequenceIndex, toneSequenceCount);
        }

        /// <summary>
        /// Converts a tone sequence in acoustic units to its digital value
        /// </summary>
        /// <param name="memoryTypeId">The device memory the value will be written to</param>
        /// <param name="acousticToneSequenceLevel">the acoustic value to convert</param>
        /// <param name="toneChannelIndex">The index into the level adjust list for the channel of tones</param>
        /// <param name="toneCount">The count of tones making up the tone sequence</param>
        /// <returns>The digital value of the given acoustic level expressed in decibels</returns>
        private double ConvertToneSequenceLevelFromAcousticToDigital(MemoryTypeID memoryTypeId, double acousticToneSequenceLevel, int toneChannelIndex, int toneCount)
        {
            var tones = GetToneSequenceTones(toneChannelIndex, toneCount);

            // A null or empty list is rejected before conversion. An empty list arises whenever
            // the count is zero or negative.
            if ((null == tones) || (0 == tones.Count))
            {
                throw new ToneSequenceMapDataNotFoundException(
                    string.Format(CultureInfo.InvariantCulture, "Could not find tone sequence Channel: {0} in TST for in Memory:{1}"
                    , toneChannelIndex, memoryTypeId));
            }
            var digital = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticToneSequenceLevel, tones);

            return digital;
        }

        /// <summary>
        /// Convert a digital beep value in a tone sequence to its acoustic beep level.
        /// </summary>
        /// <param name="memoryTypeId">The memory type id</param>
        /// <param name="digitalBeepLevel">The beep level to convert should be 1-99, but will check memory limits</param>
        /// <param name="calibrated">If true, the level returned will be in calibrated units (dBspl, LinearGain)</param>
        /// <returns>The converted acoustic beep level</returns>
        private double ConvertToneLevelFromDigitalToAcoustic(MemoryTypeID memoryTypeId, double digitalBeepLevel, bool calibrated)
        {
            // Same lookup as the acoustic-to-digital overload, so both directions resolve the same
            // frequency.
            var toneChannelIndex = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.Pmem10706_TstChannelOffset, 0);
            var toneFrequency = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.Tst1, ParamIdentifier.Pmem10710_TstToneFreq, toneChannelIndex);
            return ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalBeepLevel, toneFrequency, calibrated);
        }


        /// <summary>
        /// Converts a tone sequence from its digital value in decibels to its acoustic level expressed in decibel Full On Gain
        /// </summary>
        /// <param name="memoryTypeId">The hearing instrument memory</param>
        /// <param name="digitalToneSequenceLevel">The digital value</param>
        /// <returns>The acoustic conversion of the given digital value</returns>
        private double ConvertToneSequenceLevelFromDigitalToAcoustic(MemoryTypeID memoryTypeId, double digitalToneSequenceLevel)
        {
            // Reads the offset and count from the given memory directly.
            var toneSequenceIndex = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.Pmem10706_TstChannelOffset, 0);
            var toneSequenceCount = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.Pmem10705_TstCount, 0);
            var acoustic = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalToneSequenceLevel, toneSequenceIndex, toneSequenceCount);
            return acoustic;
        }


        /// <summary>
        /// Converts a tone sequence from its digital value in decibels to its acoustic level expressed in decibel Full On Gain
        /// </summary>
        /// <param name="memoryTypeId">The hearing instrument memory</param>
        /// <param name="digitalToneSequenceLevel">The digital value</param>
        /// <param name="toneChannelIndex">The index into the level adjust list for the channel of tones</param>
        /// <param name="toneCount">The count of tones making up the tone sequence</param>
        /// <returns>The acoustic conversion of the given digital value</returns>
        private double ConvertToneSequenceLevelFromDigitalToAcoustic(MemoryTypeID memoryTypeId, double digitalToneSequenceLevel, int toneChannelIndex, int toneCount)
        {
            var tones = GetToneSequenceTones(toneChannelIndex, toneCount);

            // The same guard as the reverse path, so both directions fail the same way on an empty
            // sequence.
            if ((null == tones) || (0 == tones.Count))
            {
                throw new ToneSequenceMapDataNotFoundException(
                    string.Format(CultureInfo.InvariantCulture, "Could not find tone sequence Channel: {0} in TST for in Memory:{1}"
                    , toneChannelIndex, memoryTypeId));
            }
            var acoustic = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalToneSequenceLevel, tones);
            return acoustic;
        }


        /// <summary>
        /// Gets the tones that make up a tone sequence
        /// </summary>
        /// <param name="toneIndexId">The tone sequence index: 0 - 7 or (identifier when using new memory map logic)</param>
        /// <param name="toneCount">The number of tones.</param>
        /// <returns>The list of tones.</returns>
        private System.Collections.Generic.List<Tone> GetToneSequenceTones(int toneIndexId, int toneCount)
        {
            System.Collections.Generic.List<Tone> tones = new System.Collections.Generic.List<Tone>();
            // Reads consecutive Tst1 entries starting at the offset. For example, offset 2 with
            // count 3 reads indices 2, 3 and 4. A count of zero or less produces no iterations.
            for (int i = toneIndexId; i < toneIndexId + toneCount; i++)
            {
                var frequency = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.Tst1, ParamIdentifier.Pmem10710_TstToneFreq, i);
                var relativeLevel = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.Tst1, ParamIdentifier.Pmem10830_TstLevel, i);
                // Duration is always 0 here. Only Frequency and RelativeLevel come from the table.
                tones.Add(new Tone()
                {
                    Frequency = frequency,
                    RelativeLevel = relativeLevel,
                    Duration = 0
                });
            }
            return tones;
        }
    }
}
