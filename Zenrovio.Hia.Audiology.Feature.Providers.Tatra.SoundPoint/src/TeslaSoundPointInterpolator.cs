/*
 * Extends SoundPoint map interpolation for Tesla instruments. After the base interpolation for a
 * map position, each channel's low and high compression slopes are recomputed and written to
 * MDA_Model_MDA. Gains come from MDA_Model_MDA, and thresholds come from the firmware memory that
 * the preset generator gives for the current memory index. As a result, the slope registers follow
 * whatever gains the base step left behind.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using System.Globalization;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
    public class TeslaSoundPointInterpolator : SoundPointInterpolatorBase
    {
        public TeslaSoundPointInterpolator(HIAInstrument inHIAInstrument, IAudiologyProviderFactory providerFactory, ISoundPointProvider soundPointProvider)
            : base(inHIAInstrument, providerFactory, soundPointProvider)
        {
        }

        public override void DoSpaceInterpolation(double xMapPosition, double yMapPosition)
        {
            // The base call runs first, so the reads below see MDA_Model_MDA as that call leaves
            // it.
            base.DoSpaceInterpolation(xMapPosition, yMapPosition);

            //Calculate slope and write to instrument
            var memoryIndex = fittingVariableProvider.CurrentMemoryIndex;

            for (int i = 0; i < SoundPointProvider.MaxChannels; i++)
            {
                var transferLowGain = hiaInstrument.GetParamValue(MemoryTypeID.MDA_Model_MDA, ParamIdentifier.COMPRESSION_CHANNEL_LOW_GAIN, i);
                var transferAverageGain = hiaInstrument.GetParamValue(MemoryTypeID.MDA_Model_MDA, ParamIdentifier.COMPRESSION_CHANNEL_AVERAGE_GAIN, i);
                var transferHighGain = hiaInstrument.GetParamValue(MemoryTypeID.MDA_Model_MDA, ParamIdentifier.COMPRESSION_CHANNEL_HIGH_GAIN, i);
                // All three thresholds come from the same firmware memory, looked up from
                // _presetGenerator for the index captured above.
                var transferLowThreshold = hiaInstrument.GetParamValue(_presetGenerator.GetFirmwareMemory(memoryIndex), (ParamIdentifier)ParamIdentifierAcoustic.SUBJECTIVE_COMPRESSION_LOW_GAIN, i);
                var transferAverageThreshold = hiaInstrument.GetParamValue(_presetGenerator.GetFirmwareMemory(memoryIndex), (ParamIdentifier)ParamIdentifierAcoustic.SUBJECTIVE_COMPRESSION_AVERAGE_GAIN, i);
                var transferHighThreshold = hiaInstrument.GetParamValue(_presetGenerator.GetFirmwareMemory(memoryIndex), (ParamIdentifier)ParamIdentifierAcoustic.SUBJECTIVE_COMPRESSION_HIGH_GAIN, i);

                // lowSlope spans the soft-to-average points and highSlope the average-to-loud
                // points; each point is given as threshold, then gain.
                double lowSlope = CommonAdjustmentFunctions.CalculateSlope(transferLowThreshold, transferLowGain, transferAverageThreshold, transferAverageGain);
                double highSlope = CommonAdjustmentFunctions.CalculateSlope(transferAverageThreshold, transferAverageGain, transferHighThreshold, transferHighGain);

                // Only these two slope registers are written here; COMPRESSION_RATIO is not
                // updated by this method.
                try
                {
                    // The slope is clamped to the parameter definition's range; for example, with
                    // a MinValue of -1, a slope of -1.4 is written as -1. Any failure is rethrown
                    // with the parameter, channel and clamped value attached.
                    var paramDef = hiaInstrument.GetParamDefinition(MemoryTypeID.MDA_Model_MDA, ParamIdentifier.COMPRESSION_RATIO_LOW_GAIN, i);

                    if (lowSlope > paramDef.MaxValue)
                    {
                        lowSlope = paramDef.MaxValue;
                    }
                    else if (lowSlope < paramDef.MinValue)
                    {
                        lowSlope = paramDef.MinValue;
                    }
                    hiaInstrument.SetParamValue(MemoryTypeID.MDA_Model_MDA, ParamIdentifier.COMPRESSION_RATIO_LOW_GAIN, i, lowSlope);
                }

                catch (Exception ex)
                {
                    throw new Exception(String.Format(CultureInfo.InvariantCulture,"Error during SetParamValue update in UpdateSubjectiveSpaceRegisterParameters: ParamID: {0} Channel: {1} ParamTransfer: {2}", ParamIdentifier.COMPRESSION_RATIO_LOW_GAIN, i, lowSlope), ex);
                }
                try
                {
                    // The high-gain slope is clamped and written the same way. An exception ends
                    // the loop, so later channels keep their previous slope values.
                    var paramDef = hiaInstrument.GetParamDefinition(MemoryTypeID.MDA_Model_MDA, ParamIdentifier.COMPRESSION_RATIO_HIGH_GAIN, i);

                    if (highSlope > paramDef.MaxValue)
                    {
                        highSlope = paramDef.MaxValue;
                    }
                    else if (highSlope < paramDef.MinValue)
                    {
                        highSlope = paramDef.MinValue;
                    }
                    hiaInstrument.SetParamValue(MemoryTypeID.MDA_Model_MDA, ParamIdentifier.COMPRESSION_RATIO_HIGH_GAIN, i, highSlope);
                }

                catch (Exception ex)
                {
                    throw new Exception(String.Format(CultureInfo.InvariantCulture,"Error during SetParamValue update in UpdateSubjectiveSpaceRegisterParameters: ParamID: {0} Channel: {1} ParamTransfer: {2}", ParamIdentifier.COMPRESSION_RATIO_HIGH_GAIN, i, highSlope), ex);
                }
            }
        }
    }
}
