/*
 * Rebuilds one channel's GSoft and GLoud positions from the firmware parameters of its memory and,
 * when the data is not trusted, writes gain, kneepoint and ratio parameters back to match those
 * positions. GSoft comes first, by voting over each DSP channel's target gain, and is then lowered
 * by any all-negative compressor offset, which is moved out of the bands. GLoud is then derived
 * from each channel's ratio and threshold, voted on and passed through the base class's slope
 * check. The acoustic GSoft level worked out in the middle feeds every later step.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.Adjustments
{
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using FirmwareParam = Zenrovio.Hia.Engineering.Firmware.ParamIdentifier;

    public class Roxo1GLoudAdjustment : HIAGLoudAdjustment
    {
        protected override double MaxSpeechCompressionSlope
        {
            get
            {
                return -0.6996996996996997;
            }
        }

        /// <summary>
        /// When trusted is true only positions change, apart from the Compressor1Offset shift,
        /// which is written in both cases; TargetGain, WDRCKneepoint and CROS1Offset are written
        /// only when trusted is false.
        /// </summary>
        protected override void OnSyncPositionWithParametersForBothGSoftAndGLoud(bool trusted)
        {
            int channel;
            double compressionRatio;
            HIAChannel parentChannel = base.ParentChannel as HIAChannel;
            HIAInstrument parentInstrument = (HIAInstrument)parentChannel.ParentMemory.ParentInstrument;
            MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(parentChannel.ParentMemory.MemoryIndex);
            HIAGLoudAdjustment gLoud = this;
            HIAGSoftAdjustment hiaGSoft = ((base.ParentChannel as HIAChannel).Adjustments["GSoft"]) as HIAGSoftAdjustment;
            int[] positions = new int[base.Taper.Count];
            int gSoftPosition = -1;
            for (channel = 0; channel < parentChannel.DSPChannels.Length; channel++)
            {
                double paramValue = parentInstrument.GetParamValue(firmwareMemory, FirmwareParam.TargetGain, parentChannel.DSPChannels[channel].ChannelIndex);
                // Target gain is read as an acoustic level, so MaxChannelGain is subtracted to
                // reach the GSoft taper scale before the nearest position is chosen; each DSP
                // channel casts one vote.
                gSoftPosition = hiaGSoft.Taper.FindNearestPositionForValue(paramValue - ((base.ParentChannel as HIAChannel).MaxChannelGain));
                positions[gSoftPosition]++;
            }
            gSoftPosition = CommonAdjustmentFunctions.VoteOnPosition(positions);
            double newputativeLoutLinear = hiaGSoft.Taper[gSoftPosition];
            HIABandAdjustment[] containedBands = parentChannel.GetContainedBands();
            // Starts at double.MinValue so the first band read always replaces it; the loop keeps
            // the largest Compressor1Offset over all firmware bands of the channel's contained
            // bands.
            double maxCompressorOffset = double.MinValue;
            foreach (HIABandAdjustment adjustment in containedBands)
            {
                int[] firmwareBands = adjustment.FirmwareBands.ToArray();
                int index = 0;
                while (index < firmwareBands.Length)
                {
                    int firmwareBand = firmwareBands[index];
                    double compressorOffset = parentInstrument.GetParamValue(firmwareMemory, FirmwareParam.Compressor1Offset, firmwareBand);
                    if (compressorOffset > maxCompressorOffset)
                    {
                        maxCompressorOffset = compressorOffset;
                    }
                    index++;
                }
            }
            // A negative maximum means every band sits below zero, so that shared part moves into
            // GSoft and is subtracted from each band, which leaves the largest offset at zero.
            // Example: offsets -3 and -5 with a GSoft value of 10 give a GSoft target of 7 and
            // offsets of 0 and -2.
            if (maxCompressorOffset < 0.0)
            {
                newputativeLoutLinear += maxCompressorOffset;
                gSoftPosition = hiaGSoft.Taper.FindNearestPositionForValue(newputativeLoutLinear);
                foreach (HIABandAdjustment adjustment2 in containedBands)
                {
                    int[] bandsToShift = adjustment2.FirmwareBands.ToArray();
                    int j = 0;
                    while (j < bandsToShift.Length)
                    {
                        int bandToShift = bandsToShift[j];
                        double currentOffset = parentInstrument.GetParamValue(firmwareMemory, FirmwareParam.Compressor1Offset, bandToShift);
                        parentInstrument.SetParamValue(firmwareMemory, FirmwareParam.Compressor1Offset, bandToShift, currentOffset - maxCompressorOffset, false);
                        j++;
                    }
                }
            }
            if (hiaGSoft.Position != gSoftPosition)
            {
                // Only the position is updated here; the parameters are written below when the
                // data is not trusted.
                hiaGSoft.SetPositionInternallyWithoutParameterChanges(gSoftPosition);
            }
            // Adds MaxChannelGain back, undoing the subtraction used when target gain was read.
            double paramValueAcoustic = hiaGSoft.Taper[gSoftPosition] + parentChannel.MaxChannelGain;
            if (!trusted)
            {
                for (channel = 0; channel < parentChannel.DSPChannels.Length; channel++)
                {
                    parentInstrument.SetParamValue(firmwareMemory, FirmwareParam.TargetGain, parentChannel.DSPChannels[channel].ChannelIndex, paramValueAcoustic, false);
                    // The kneepoint gets the same value as the target gain.
                    parentInstrument.SetParamValue(firmwareMemory, FirmwareParam.WDRCKneepoint, parentChannel.DSPChannels[channel].ChannelIndex, paramValueAcoustic, false);
                }
            }
            positions = new int[base.Taper.Count];
            double slope = -1.0;
            double threshold = -1.0;
            double loudGain = -1.0;
            int gLoudPosition = -1;
            for (channel = 0; channel < parentChannel.DSPChannels.Length; channel++)
            {
                double ratio = parentInstrument.GetParamValue(firmwareMemory, FirmwareParam.CROS1Offset, parentChannel.DSPChannels[channel].ChannelIndex);
                // Converts the ratio to a slope, so a ratio of 2 gives -0.5; a ratio between 0 and
                // 1 would give a positive slope, which is clamped to 0.
                slope = (1.0 / ratio) - 1.0;
                if (slope > 0.0)
                {
                    slope = 0.0;
                }
                threshold = parentInstrument.GetParamValue(firmwareMemory, Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic.CompressionThreshold, parentChannel.DSPChannels[channel].ChannelIndex);
                // Projects the gain at the 90 input point along the slope from the threshold, then
                // moves it to the taper scale. Example: slope -0.5, threshold 50, acoustic GSoft
                // 30 and MaxChannelGain 40 give -0.5 × 40 + 30 - 40 = -30.
                loudGain = ((slope * (90.0 - threshold)) + paramValueAcoustic) - (base.ParentChannel as HIAChannel).MaxChannelGain;
                gLoudPosition = base.Taper.FindNearestPositionForValue(loudGain);
                positions[gLoudPosition]++;
            }
            gLoudPosition = CommonAdjustmentFunctions.VoteOnPosition(positions);
            // Each call starts from the position returned for the previous channel, so the result
            // has passed the slope check against every channel's threshold; slope is updated by
            // reference.
            for (channel = 0; channel < parentChannel.DSPChannels.Length; channel++)
            {
                threshold = parentInstrument.GetParamValue(firmwareMemory, Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic.CompressionThreshold, parentChannel.DSPChannels[channel].ChannelIndex);
                gLoudPosition = base.DecreaseGLoudPositionUntilItHasAValidCompressionSlope(gLoudPosition, threshold, paramValueAcoustic, 90.0, ref slope);
            }
            if (gLoud.Position != gLoudPosition)
            {
                gLoud.SetPositionInternallyWithoutParameterChanges(gLoudPosition);
            }
            if (!trusted)
            {
                // The acoustic GLoud level is the taper value plus MaxChannelGain.
                loudGain = base.Taper[gLoudPosition] + parentChannel.MaxChannelGain;
                for (channel = 0; channel < parentChannel.DSPChannels.Length; channel++)
                {
                    threshold = parentInstrument.GetParamValue(firmwareMemory, Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic.CompressionThreshold, parentChannel.DSPChannels[channel].ChannelIndex);
                    // Slope between the threshold point and the 90 point, found by
                    // CalculateSpeechCompressionSlope.
                    slope = CalculateSpeechCompressionSlope(threshold, paramValueAcoustic, 90.0, loudGain);
                    // Inverse of the slope conversion above: a slope of -0.5 gives a ratio of 2.
                    compressionRatio = 1.0 / (slope + 1.0);
                    parentInstrument.SetParamValue(firmwareMemory, FirmwareParam.CROS1Offset, parentChannel.DSPChannels[channel].ChannelIndex, compressionRatio, false);
                }
            }
        }

        /// <summary>
        /// Left empty, so a GLoud position change does nothing further to other adjustments from
        /// here.
        /// </summary>
        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        /// <summary>
        /// Slope of the line through (TkLO, GLO) and (TkLOUD, GLOUD). Example: threshold 50,
        /// acoustic GSoft 30, the 90 point and a GLoud of 10 give (30 - 10) / (50 - 90) = -0.5.
        /// </summary>
        private static double CalculateSpeechCompressionSlope(double TkLO, double GLO, double TkLOUD, double GLOUD)
        {
            return ((GLO - GLOUD) / (TkLO - TkLOUD));
        }
    }
}
