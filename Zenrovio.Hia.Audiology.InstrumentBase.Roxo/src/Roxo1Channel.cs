/*
 * Supplies per-channel values for Roxo instruments. The model center frequency comes from fixed
 * tables keyed by the definition's channel count and this channel's index. The compression ratio
 * and maximum digital gain are read from firmware parameters of the parent memory for the first
 * DSP channel. The maximum digital and channel gains are cached in base fields that count as unset
 * while NaN, so only the first read reaches the firmware, and the channel gain is built from the
 * digital gain getter. The compression threshold performance number is chosen by product family
 * and combines a per-channel start value with an offset from the parent memory's threshold
 * adjustments.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo
{
    /// <summary>
    /// Instrument channel for Roxo audiology instrument models.
    /// </summary>
    public class Roxo1Channel : HIAChannel
    {
        /// <summary>
        /// Definition passed at construction; its channel count selects the center-frequency table,
        /// and its configuration drives the product-family and shell-code checks in the threshold
        /// calculations.
        /// </summary>
        private AudiologyInstrumentDefinition definition;

        /// <summary>
        /// Roxo1Channel constructor.
        /// </summary>
        protected internal Roxo1Channel(AudiologyInstrumentDefinition definition)
        {
            // min and max frequency range for all products in the Roxo family
            m_minFrequency = 100.0;
            m_maxFrequency = 8000.0;
            this.definition = definition;
        }

        /// <summary>
        /// Gets model center frequency, the frequency that the cents shift model
        /// is adjusted for.
        /// </summary>
        public sealed override int ModelCenterFrequency
        {
            get
            {
                // Tables exist only for 2, 4 and 8 channels; any other count, or an index outside
                // the matching table, falls through to the exception below. Example: with 4
                // channels, index 2 returns 2600.
                switch (definition.ChannelCount)
                {
                    case 2:
                        switch (m_channelIndex)
                        {
                            case 0:
                                return 400;
                            case 1:
                                return 3700;
                        }
                        // Break rather than return leaves the outer switch, so an unmatched index
                        // reaches the throw instead of returning a value.
                        break;
                    case 4:
                        switch (m_channelIndex)
                        {
                            case 0:
                                return 300;
                            case 1:
                                return 1100;
                            case 2:
                                return 2600;
                            case 3:
                                return 5400;
                        }
                        break;
                    case 8:
                        switch (m_channelIndex)
                        {
                            case 0:
                                return 125;
                            case 1:
                                return 400;
                            case 2:
                                return 1100;
                            case 3:
                                return 2200;
                            case 4:
                                return 3200;
                            case 5:
                                return 4200;
                            case 6:
                                return 5200;
                            case 7:
                                return 6800;
                        }
                        break;
                }

                // Reached for unsupported channel counts or indices; the index is formatted with
                // the current culture.
                throw new AudiologyException(String.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    "ModelCenterFrequncy not available for channel index {0}",
                    m_channelIndex));
            }
        }

        /// <summary>
        /// CompressionRatio property override.  This value is read-only as the channel
        /// level sliders were removed on the Fetch and all Roxo modles from V4 up
        /// support querying the HDF file for the channel compression ratio.
        /// </summary>
        public override double CompressionRatio
        {
            get
            {
                // Maps the parent memory's index to its firmware memory ID so the parameter is
                // read from the matching memory.
                Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID memoryId = Zenrovio.Hia.Audiology.InstrumentBase.Roxo.Adjustments.CommonAdjustmentFunctions.GetFirmwareMemory(this.ParentMemory.MemoryIndex);
                HIAInstrument instrument = (HIAInstrument)this.ParentMemory.ParentInstrument;
                // Reads the WDRC_CP parameter at the first DSP channel's index, so only that DSP
                // channel's value is reported.
                return instrument.GetParamValue(memoryId, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.WDRC_CP, this.DSPChannels[0].ChannelIndex);
            }
        }

        /// <summary>
        /// Maximum digital gain for this channel, read from the firmware parameters on first use.
        /// </summary>
        public override double MaxDigitalGain
        {
            get
            {
                // NaN marks the value as not yet read; once filled it is reused until the setter
                // assigns NaN again.
                if (double.IsNaN(m_maxDigitalGain))
                {
                    Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID memoryId = Zenrovio.Hia.Audiology.InstrumentBase.Roxo.Adjustments.CommonAdjustmentFunctions.GetFirmwareMemory(this.ParentMemory.MemoryIndex);
                    int channelIndex = this.DSPChannels[0].ChannelIndex;
                    m_maxDigitalGain = ((HIAInstrument)this.ParentMemory.ParentInstrument).GetParamValue(memoryId, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.WDRC_MAXGAIN, channelIndex);
                }

                return m_maxDigitalGain;
            }
            set
            {
                // A value set here bypasses the firmware read; MaxChannelGain keeps its own cache,
                // so a change here does not alter a channel gain already computed.
                m_maxDigitalGain = value;
            }
        }

        /// <summary>
        /// Maximum channel gain, the maximum digital gain less the first physical volume control taper value.
        /// </summary>
        public override double MaxChannelGain
        {
            get
            {
                if (double.IsNaN(m_maxChannelGain))
                {
                    // Takes the first entry of the PhysicalVolumeControl taper; the cast requires
                    // the taper lookup to return a List<double>.
                    double volumeControlOffset = ((List<double>)((HIAInstrument)this.ParentMemory.ParentInstrument).TaperLookup.GetAdjustmentTaper("PhysicalVolumeControl"))[0];
                    // Example: a max digital gain of 40 and a first taper value of 10 give a max
                    // channel gain of 30. Reading MaxDigitalGain here triggers its firmware read
                    // if it has not happened yet.
                    m_maxChannelGain = MaxDigitalGain - volumeControlOffset;
                }

                return m_maxChannelGain;
            }
        }

        /// <summary>
        /// Performance number for the compression threshold for this channel.
        /// </summary>
        public override double CompressionThresholdPerformanceNumber
        {
            get
            {
                AudiologyInstrumentConfig config = definition.AudiologyInstrumentConfig;
                // Families not listed fall to the default, which reads the channel's LowThreshold
                // adjustment instead of computing a value.
                switch (config.ProductFamily)
                {
                    // these are the product families we are currently support.
                    case ProductFamily.UD50:
                    case ProductFamily.UD70:
                    case ProductFamily.UD80:
                    case ProductFamily.UD90:
                    case ProductFamily.UD95:
                    case ProductFamily.FetchMXC:
                    case ProductFamily.FetchPRC:
                    case ProductFamily.FetchITC:
                    case ProductFamily.RoxoRITE:
                        return HighEndCompressionThresholdPerformanceNumber();
                    case ProductFamily.UD30:
                    case ProductFamily.UD60:
                    case ProductFamily.UD75:
                    case ProductFamily.UD85:
                    case ProductFamily.UD92:
                    case ProductFamily.RoxoREICIC:
                    case ProductFamily.RoxoRBCIC:
                        return MidEndCompressionThresholdPerformanceNumber();
                    case ProductFamily.UD35:
                        return LowEndCompressionThresholdPerformanceNumber();
                    default:
                        return DefaultCompressionThresholdPerformanceNumber();
                }
            }
        }

        private double DefaultCompressionThresholdPerformanceNumber()
        {
            // Uses this channel's own adjustments, whereas the other three calculations use the
            // parent memory's adjustments.
            IAdjustment lowThresholdAdjustment = Adjustments["LowThreshold"];
            if (lowThresholdAdjustment == null)
            {
                // A missing LowThreshold adjustment yields 0.0 rather than an error.
                return 0.0;
            }
            return lowThresholdAdjustment.Value;
        }

        private double HighEndCompressionThresholdPerformanceNumber()
        {
            int startThreshold;
            // Package ID 214 changes the start values for channels 0 and 1 and, further down, how
            // their spectrum offset is taken.
            int productId = this.ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID;
            // Offsets indexed by spectrum type position 0 to 2, used only for package 214 on
            // channels 0 and 1.
            int[] spanAdjustment = { 0, 5, 20 };

            switch (m_channelIndex)
            {
                case 0:
                    if (productId == 214)
                    {
                        startThreshold = 64;
                    }
                    else
                    {
                        startThreshold = 52;
                    }

                    break;
                case 1:
                    if (productId == 214)
                    {
                        startThreshold = 60;
                    }
                    else
                    {
                        startThreshold = 52;
                    }

                    break;
                case 2:
                    // Channel 2 starts at 46 for J13 shells and at 48 otherwise.
                    if (definition.AudiologyInstrumentConfig.ShellCode == ShellCode.J13)
                    {
                        startThreshold = 46;
                    }
                    else
                    {
                        startThreshold = 48;
                    }

                    break;
                case 3:
                    startThreshold = 38;
                    break;
                case 4:
                    startThreshold = 34;
                    break;
                case 5:
                    startThreshold = 34;
                    break;
                case 6:
                    startThreshold = 30;
                    break;
                case 7:
                    startThreshold = 30;
                    break;
                default:
                    // Only channel indices 0 to 7 have start values.
                    throw new AudiologyException(
                        "CompressionThresholdPerformanceNumber cannot be calculated for channel " + m_channelIndex + ".");
            }

            double change;
            IPositionAdjustment thresholdSpectrumType =
                (IPositionAdjustment)this.ParentMemory.Adjustments["ThresholdSpectrumType"];

            // Without a ThresholdSpectrumType adjustment the whole result is 0, not just the start
            // threshold.
            if (thresholdSpectrumType == null)
            {
                return 0;
            }

            // Position 3 replaces the fixed step per position with the flat threshold adjustment's
            // offset from its default taper value.
            if (thresholdSpectrumType.Position == 3)
            {
                // The high-frequency flat adjustment's first channel splits the channels: those
                // below it use the low-frequency flat adjustment, the rest use the high-frequency
                // one.
                int lowFreqFlatThresholdStartChannel =
                    (this.ParentMemory.Adjustments["ThresholdHighFrequencyFlat"] as
                        Hia.Adjustments.HIAThresholdFrequencyAdjustmentBase).ChannelRange[0];
                Hia.Adjustments.HIAThresholdFrequencyFlatAdjustmentBase thresholdFlatAdjustment;
                if (m_channelIndex < lowFreqFlatThresholdStartChannel)
                {
                    thresholdFlatAdjustment =
                        this.ParentMemory.Adjustments["ThresholdLowFrequencyFlat"] as
                            Hia.Adjustments.HIAThresholdFrequencyFlatAdjustmentBase;
                }
                else
                {
                    thresholdFlatAdjustment =
                        this.ParentMemory.Adjustments["ThresholdHighFrequencyFlat"] as
                            Hia.Adjustments.HIAThresholdFrequencyFlatAdjustmentBase;
                }

                if (thresholdFlatAdjustment == null)
                {
                    return 0;
                }

                // Example: a flat value of 55 with a default of 50 gives a change of 5, so channel
                // 3 returns 38 + 5 = 43.
                change = thresholdFlatAdjustment.Value - thresholdFlatAdjustment.GetDefaultTaperValue();
            }
            else if ((definition.AudiologyInstrumentConfig.CircuitFeaturePackageID == 214) && (m_channelIndex <= 1))
            {
                // Example: package 214, channel 0, position 2 gives 64 + 20 = 84. Position 3 never
                // reaches this branch because it is handled above.
                change = spanAdjustment[thresholdSpectrumType.Position];
            }
            else
            {
                // Example: channel 4 at position 2 gives 34 + 2 × 15 = 64.
                change = thresholdSpectrumType.Position * 15;
            }

            return startThreshold + change;
        }

        /// <summary>
        /// Same start table as the high-end path but without the package and shell variations; the
        /// offset always comes from the flat threshold adjustments, whatever the spectrum type.
        /// </summary>
        private double MidEndCompressionThresholdPerformanceNumber()
        {
            int startThreshold;

            switch (m_channelIndex)
            {
                case 0:
                    startThreshold = 52;
                    break;
                case 1:
                    startThreshold = 52;
                    break;
                case 2:
                    startThreshold = 48;
                    break;
                case 3:
                    startThreshold = 38;
                    break;
                case 4:
                    startThreshold = 34;
                    break;
                case 5:
                    startThreshold = 34;
                    break;
                case 6:
                    startThreshold = 30;
                    break;
                case 7:
                    startThreshold = 30;
                    break;
                default:
                    throw new AudiologyException("CompressionThresholdPerformanceNumber cannot be calculated for channel " + m_channelIndex + ".");
            }

            // Channels below the high-frequency flat adjustment's first channel take the
            // low-frequency flat adjustment.
            int lowFreqFlatThresholdStartChannel = (this.ParentMemory.Adjustments["ThresholdHighFrequencyFlat"] as Hia.Adjustments.HIAThresholdFrequencyAdjustmentBase).ChannelRange[0];
            Hia.Adjustments.HIAThresholdFrequencyFlatAdjustmentBase thresholdFlatAdjustment;
            if (m_channelIndex < lowFreqFlatThresholdStartChannel)
            {
                thresholdFlatAdjustment = this.ParentMemory.Adjustments["ThresholdLowFrequencyFlat"] as Hia.Adjustments.HIAThresholdFrequencyFlatAdjustmentBase;
            }
            else
            {
                thresholdFlatAdjustment = this.ParentMemory.Adjustments["ThresholdHighFrequencyFlat"] as Hia.Adjustments.HIAThresholdFrequencyFlatAdjustmentBase;
            }

            if (thresholdFlatAdjustment == null)
            {
                // A missing flat adjustment makes the result 0.0 instead of the start threshold.
                return 0.0;
            }

            double change = thresholdFlatAdjustment.Value - thresholdFlatAdjustment.GetDefaultTaperValue();
            return startThreshold + change;
        }

        /// <summary>
        /// Four-entry table for indices 0 to 3; the offset is always 15 per spectrum type position,
        /// with no flat-adjustment path.
        /// </summary>
        private double LowEndCompressionThresholdPerformanceNumber()
        {
            int startThreshold;

            switch (m_channelIndex)
            {
                case 0:
                    startThreshold = 52;
                    break;
                case 1:
                    startThreshold = 48;
                    break;
                case 2:
                    startThreshold = 38;
                    break;
                case 3:
                    startThreshold = 30;
                    break;
                default:
                    throw new AudiologyException("CompressionThresholdPerformanceNumber cannot be calculated for channel " + m_channelIndex + ".");
            }

            IPositionAdjustment thresholdSpectrumType = (IPositionAdjustment)this.ParentMemory.Adjustments["ThresholdSpectrumType"];
            if (thresholdSpectrumType == null)
            {
                return 0.0;
            }

            // Example: channel 1 at position 1 gives 48 + 15 = 63.
            double change = thresholdSpectrumType.Position * 15;
            return startThreshold + change;
        }
    }
}
