/*
 * Turns subjective-space gains into compression-ratio register values for the Tesla SoundPoint
 * provider. After the base update has run for the MDA_Model_MDA memory, each channel's soft,
 * average and loud gains are read from that memory. Its three thresholds are read from the
 * firmware memory of the current memory index. Two slopes are derived from these points and turned
 * into low-gain, high-gain and overall compression-ratio values. Each value is clamped to its
 * parameter's definition range and written back inside one adjustment change transaction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
    class TeslaCompressionInterpolatonGenerator : SoundPointCompressionInterpolationGeneratorBase
    {
        public TeslaCompressionInterpolatonGenerator(HIAInstrument hiaInstrument, IAudiologyProviderFactory providerFactory, ISoundPointProvider soundPointProvider)
            : base(hiaInstrument, providerFactory, soundPointProvider)
        {
            // Pairs each gain parameter with a ratio parameter. The providers pass this list to
            // the constraint enforcer's Initialize, so these four pairs are what the enforcer
            // receives.
            HardCodedParameterIdentifiers = new List<RegisterMemoryParameterMap>()
            {
                new RegisterMemoryParameterMap(ParamIdentifier.COMPRESSION_CHANNEL_LOW_GAIN, ParamIdentifier.COMPRESSION_RATIO_LOW_GAIN),
                new RegisterMemoryParameterMap(ParamIdentifier.COMPRESSION_CHANNEL_AVERAGE_GAIN, ParamIdentifier.COMPRESSION_RATIO_AVERAGE_GAIN),
                new RegisterMemoryParameterMap(ParamIdentifier.COMPRESSION_CHANNEL_HIGH_GAIN, ParamIdentifier.COMPRESSION_RATIO_HIGH_GAIN),
                new RegisterMemoryParameterMap(ParamIdentifier.LIMITING_CHANNEL_HIGH_LIMIT, ParamIdentifier.COMPRESSION_RATIO)
            };
        }

        public override void UpdateAudiologyModelsForSubjectiveSpaceInCurrentMemory()
        {
            // Forwards to the base overload with MDA_Model_MDA, the memory this class reports as
            // its register memory.
            UpdateAudiologyModelsForSubjectiveSpaceInCurrentMemory(RegisterMemoryTypeID);
        }

        public override void UpdateSubjectiveSpaceRegisterParametersInCurrentMemory()
        {
            // The base register update runs first, outside the transaction. The slope work below
            // then reads gains from MDA_Model_MDA after it.
            UpdateSubjectiveSpaceRegisterParametersInCurrentMemory(RegisterMemoryTypeID);

            using (_hiaInstrument.BeginAdjustmentChangeTransaction())
            {

                int memoryIndex = FittingVariableProvider.CurrentMemoryIndex;

                for (int i = 0; i < SoundPointProvider.MaxChannels; i++)
                {
                    double transferLowGain = _hiaInstrument.GetParamValue(RegisterMemoryTypeID, ParamIdentifier.COMPRESSION_CHANNEL_LOW_GAIN, i);
                    double transferAverageGain = _hiaInstrument.GetParamValue(RegisterMemoryTypeID, ParamIdentifier.COMPRESSION_CHANNEL_AVERAGE_GAIN, i);
                    double transferHighGain = _hiaInstrument.GetParamValue(RegisterMemoryTypeID, ParamIdentifier.COMPRESSION_CHANNEL_HIGH_GAIN, i);
                    // Thresholds come from the firmware memory, not the register memory. The
                    // acoustic identifiers are cast to ParamIdentifier so they fit GetParamValue.
                    double transferLowThreshold = _hiaInstrument.GetParamValue(GetFirmwareMemory(memoryIndex), (ParamIdentifier)ParamIdentifierAcoustic.SUBJECTIVE_COMPRESSION_LOW_GAIN, i);
                    double transferAverageThreshold = _hiaInstrument.GetParamValue(GetFirmwareMemory(memoryIndex), (ParamIdentifier)ParamIdentifierAcoustic.SUBJECTIVE_COMPRESSION_AVERAGE_GAIN, i);
                    double transferHighThreshold = _hiaInstrument.GetParamValue(GetFirmwareMemory(memoryIndex), (ParamIdentifier)ParamIdentifierAcoustic.SUBJECTIVE_COMPRESSION_HIGH_GAIN, i);

                    // lowSlope covers the soft-to-average segment and highSlope the
                    // average-to-loud segment; each point is given as threshold, then gain.
                    double lowSlope = CommonAdjustmentFunctions.CalculateSlope(transferLowThreshold, transferLowGain, transferAverageThreshold, transferAverageGain);
                    double highSlope = CommonAdjustmentFunctions.CalculateSlope(transferAverageThreshold, transferAverageGain, transferHighThreshold, transferHighGain);

                    //"The Input Attribute of the Compression Ratio five-point adjustment is read only in SoundPoint,
                    //as it is not intended for this adjustment to be directly set by SoundPoint.
                    //This Compression Ratio adjustment should contain the same values as the HighGainSlope adjustment,
                    //converted from an equivalent ratio (as depicted on screen) to an ‘angle’ notation (as per the data to be downloaded to the instrument)"
                    double compressionSlope = 1.0 / (highSlope + 1.0);

                    // A highSlope of exactly -1 makes the divisor zero and the ratio infinite.
                    // This throws before any of this channel's three writes, while earlier
                    // channels are already written. For example, a highSlope of -0.5 gives 1 / 0.5
                    // = 2 and passes.
                    if (Double.IsInfinity(compressionSlope))
                    {
                        throw new AudiologyException("The slope calculation results in a compression ratio of infinity.");
                    }

                    try
                    {
                        // The slope is clamped to the definition's range before writing; for
                        // example, with a MaxValue of 0, a slope of 0.2 is written as 0. A failure
                        // in the lookup or the write is rethrown with the parameter, channel and
                        // clamped value.
                        var paramDef = _hiaInstrument.GetParamDefinition(RegisterMemoryTypeID, ParamIdentifier.COMPRESSION_RATIO_LOW_GAIN, i);

                        if (lowSlope > paramDef.MaxValue)
                        {
                            lowSlope = paramDef.MaxValue;
                        }
                        else if (lowSlope < paramDef.MinValue)
                        {
                            lowSlope = paramDef.MinValue;
                        }
                        _hiaInstrument.SetParamValue(RegisterMemoryTypeID, ParamIdentifier.COMPRESSION_RATIO_LOW_GAIN, i, lowSlope);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(String.Format(CultureInfo.InvariantCulture, "Error during SetParamValue update in UpdateSubjectiveSpaceRegisterParameters: ParamID: {0} Channel: {1} ParamTransfer: {2}", ParamIdentifier.COMPRESSION_RATIO_LOW_GAIN, i, lowSlope), ex);
                    }
                    try
                    {
                        // compressionSlope was computed from highSlope before this clamp, so
                        // clamping highSlope here does not change the ratio written below.
                        var paramDef = _hiaInstrument.GetParamDefinition(RegisterMemoryTypeID, ParamIdentifier.COMPRESSION_RATIO_HIGH_GAIN, i);

                        if (highSlope > paramDef.MaxValue)
                        {
                            highSlope = paramDef.MaxValue;
                        }
                        else if (highSlope < paramDef.MinValue)
                        {
                            highSlope = paramDef.MinValue;
                        }
                        _hiaInstrument.SetParamValue(RegisterMemoryTypeID, ParamIdentifier.COMPRESSION_RATIO_HIGH_GAIN, i, highSlope);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(String.Format(CultureInfo.InvariantCulture, "Error during SetParamValue update in UpdateSubjectiveSpaceRegisterParameters: ParamID: {0} Channel: {1} ParamTransfer: {2}", ParamIdentifier.COMPRESSION_RATIO_HIGH_GAIN, i, highSlope), ex);
                    }
                    try
                    {
                        // The ratio is clamped against COMPRESSION_RATIO's own range. It is the
                        // only one of the three values that is not a slope itself.
                        var paramDef = _hiaInstrument.GetParamDefinition(RegisterMemoryTypeID, ParamIdentifier.COMPRESSION_RATIO, i);

                        if (compressionSlope > paramDef.MaxValue)
                        {
                            compressionSlope = paramDef.MaxValue;
                        }
                        else if (compressionSlope < paramDef.MinValue)
                        {
                            compressionSlope = paramDef.MinValue;
                        }
                        _hiaInstrument.SetParamValue(RegisterMemoryTypeID, ParamIdentifier.COMPRESSION_RATIO, i, compressionSlope);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(String.Format(CultureInfo.InvariantCulture, "Error during SetParamValue update in UpdateSubjectiveSpaceRegisterParameters: ParamID: {0} Channel: {1} ParamTransfer: {2}", ParamIdentifier.COMPRESSION_RATIO, i, compressionSlope), ex);
                    }
                }
            }
        }

        /// <summary>
        /// MDA_Model_MDA is the memory the base updates run against, the memory the gains are read
        /// from, and the memory the ratios are written to.
        /// </summary>
        public override MemoryTypeID RegisterMemoryTypeID
        {
            get
            {
                return MemoryTypeID.MDA_Model_MDA;
            }
        }
    }
}
