/*
 * Derives one fitting channel's compression figures and model center frequency from firmware
 * parameters that the parent instrument holds for the parent memory. Each getter maps the memory
 * index to a firmware memory, casts the parent instrument to HIAInstrument and reads parameters by
 * channel index. The ratio getters read only the first DSP channel, while the threshold averages
 * over all of them. Both derived ratios take a slope between two level/gain points, then convert
 * and clamp it with the same formula.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
    public class TeslaChannel : Tatra100.TatraDualCompressionChannel
    {
        /// <summary>
        /// Runs after the base constructor, so the 0 to 10000 frequency bounds set here replace any
        /// that the base may have set.
        /// </summary>
        protected internal TeslaChannel(AudiologyInstrumentDefinition definition)
            : base(definition)
        {
            this.m_minFrequency = 0;
            this.m_maxFrequency = 10000;
        }

        public override double TransitionCompressionRatio
        {
            get
            {
                MemoryTypeID mem = CommonAdjustmentFunctions.GetFirmwareMemory(this.ParentMemory.MemoryIndex);
                HIAInstrument instr = (HIAInstrument)this.ParentMemory.ParentInstrument;

                double inputLevel = instr.GetParamValue(mem, ParamIdentifierAcoustic.C_WDRC_CENTER_INPUT, this.DSPChannels[0].ChannelIndex);
                double outputLevel = instr.GetParamValue(mem, ParamIdentifierAcoustic.C_WDRC_CENTER_OUTPUT, this.DSPChannels[0].ChannelIndex);
                // Both gains are the channel's maximum gain offset by an adjustment value, so
                // adjustments count relative to MaxChannelGain. The named adjustments must exist
                // in Adjustments and implement IAdjustment, or the lookup or cast fails.
                double gain = this.MaxChannelGain + ((IAdjustment)this.Adjustments["GAverage"]).Value;
                double gsoft = this.MaxChannelGain + ((IAdjustment)this.Adjustments["GSoft"]).Value;

                double cr = CommonAdjustmentFunctions.CalculateSlope(outputLevel, gsoft, inputLevel, gain);
                // Converts the slope to a ratio with 1/(slope+1): a slope of -0.5 gives 2 and a
                // slope of 0 gives 1. A slope of exactly -1 divides by zero and gives infinity,
                // which is rejected below.
                double speechcr = 1 / (cr + 1);
                if (double.IsInfinity(speechcr))
                {
                    throw new AudiologyException("The compression slope results in a speech compression ratio of infinity.");
                }

                // Ratios under 1 are raised to 1: a slope of 1 gives 0.5 and a slope of -2 gives
                // -1, and both are returned as 1.
                if (speechcr < 1)
                {
                    speechcr = 1;
                }

                return speechcr;
            }
        }

        public override double CompressionThreshold
        {
            get
            {
                HIAInstrument instr = (HIAInstrument)this.ParentMemory.ParentInstrument;
                MemoryTypeID mem = CommonAdjustmentFunctions.GetFirmwareMemory(this.ParentMemory.MemoryIndex);
                double cts = 0;
                ParamIdentifierAcoustic paramId = ParamIdentifierAcoustic.C_WDRC_CENTER_OUTPUT;

                // get the values for each of the channels in this chip
                foreach (Hia.HIAChannelFrequency channel in this.DSPChannels)
                {
                    double ct = instr.GetParamValue(mem, paramId, channel.ChannelIndex);
                    cts += ct;
                }

                // find the average and assign it to our value
                double avgct = cts / this.DSPChannels.Length;
                return avgct;
            }
        }

        public override double CompressionRatio
        {
            get
            {
                MemoryTypeID mem = CommonAdjustmentFunctions.GetFirmwareMemory(this.ParentMemory.MemoryIndex);
                HIAInstrument instr = (HIAInstrument)this.ParentMemory.ParentInstrument;

                // The cast requires the parent memory to be a TeslaMemory. Only this memory type
                // derives the ratio, and other memories return the stored parameter.
                if (((TeslaMemory)this.ParentMemory).IsMusicMECOMemory())
                {
                    // speech input level
                    double sil = instr.GetParamValue(mem, ParamIdentifierAcoustic.C_WDRC_SPEECH_INPUT, this.DSPChannels[0].ChannelIndex);

                    double sol = instr.GetParamValue(mem, ParamIdentifierAcoustic.C_WDRC_CENTER_INPUT, this.DSPChannels[0].ChannelIndex);

                    // Uses GLoud instead of GAverage, and the speech input instead of the center
                    // output, then applies the same conversion and clamp as
                    // TransitionCompressionRatio.
                    double gain = this.MaxChannelGain + ((IAdjustment)this.Adjustments["GLoud"]).Value;
                    double gsoft = this.MaxChannelGain + ((IAdjustment)this.Adjustments["GSoft"]).Value;

                    double cr = CommonAdjustmentFunctions.CalculateSlope(sol, gsoft, sil, gain);
                    double speechcr = 1 / (cr + 1);
                    if (double.IsInfinity(speechcr))
                    {
                        throw new AudiologyException("The compression slope results in a compression ratio of infinity.");
                    }

                    if (speechcr < 1)
                    {
                        speechcr = 1;
                    }

                    return speechcr;
                }
                else
                {
                    // Returned without the clamp, so it falls below 1 whenever the stored value
                    // does.
                    return instr.GetParamValue(mem, ParamIdentifier.C_WDRC_N_OF, this.DSPChannels[0].ChannelIndex);
                }
            }
        }

        public override int ModelCenterFrequency
        {
            get
            {
                // Picks the table that matches the definition's channel count and indexes it by
                // ChannelIndex. A count other than 10, 12, 16, 20 or 24 throws
                // NotImplementedException, and an index past the end of the table throws
                // IndexOutOfRangeException. For example, with 10 channels, ChannelIndex 4 returns
                // 1700.
                switch (definition.ChannelCount)
                {
                    case 24:
                        return new int[] { 150, 500, 750, 1100, 1400, 1700, 2000, 2300, 2700, 3000, 3300, 3600, 3900, 4200, 4500, 4800, 5200, 5600, 6300, 6900, 7500, 8100, 8800, 9400 }[ChannelIndex];
                    case 20:
                        return new int[] { 150, 500, 750, 1100, 1400, 1700, 2000, 2300, 2700, 3000, 3300, 3600, 3900, 4200, 4500, 4800, 5200, 6300, 7500, 8800 }[ChannelIndex];
                    case 16:
                        return new int[] { 150, 500, 750, 1100, 1400, 1700, 2000, 2300, 2700, 3000, 3600, 4200, 4800, 6300, 7500, 8800 }[ChannelIndex];
                    case 12:
                        return new int[] { 150, 500, 750, 1100, 1400, 1700, 2000, 2300, 2700, 3900, 4800, 6300 }[ChannelIndex];
                    case 10:
                        return new int[] { 150, 500, 750, 1100, 1700, 2000, 2700, 3900, 4800, 6300 }[ChannelIndex];
                    default:
                        throw new System.NotImplementedException();
                }
            }
        }
    }
}
