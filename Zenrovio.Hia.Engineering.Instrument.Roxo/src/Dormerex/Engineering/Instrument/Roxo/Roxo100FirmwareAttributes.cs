/*
 * Answers attribute queries about the Roxo 100 channel layout for a given memory type: channel
 * edges, augmented edges, geometric centers, bandwidths, channel and crossover counts, and system
 * frequency limits. GetAttributeValue sends each AttributeIdentifier to a private helper and
 * returns the result as a double. Channel edges come from CrossoverFrequency parameter values in
 * m_FirmwareDefinition.ParameterValues, and GetFrequencyFromCrossoverIndex turns those values into
 * Hz. The first and last channels use the fixed 100 and 8000 Hz system limits instead. Augmented
 * edges, centers and bandwidths are all built on the two edge helpers, and every call reads the
 * parameters again without caching.
 */
using System;
using System.Reflection;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument.Roxo
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Roxo100FirmwareAttributes : FirmwareAttributesBase
    {
        #region Constructors

        public Roxo100FirmwareAttributes()
        {
        }

        #endregion Constructors

        #region Overloaded Methods

        /// <summary>
        /// Only the channel cases use channelIndex. The count, system limit and DSP band cases
        /// return the same value for any index, and the counts ignore memoryType as well. For
        /// example, ChannelCount gives 8.0 and SystemMaximumFrequency gives 8000.0 whatever
        /// arguments are passed.
        /// </summary>
        public override double GetAttributeValue(MemoryTypeID memoryType, AttributeIdentifier attributeID,
                                                 int channelIndex)
        {
            double attributeValue = 0;

            // Attributes not handled here fall through to the default branch and return 0.
            switch (attributeID)
            {
                    /*
                     * The Roxo100 natively returned the crossover index, not the frequency,
                     * resulting in some pretty ugly code at upper layers.
                     */
                case AttributeIdentifier.ChannelMinimumFrequency:
                    attributeValue = GetChannelMinimumFrequency(memoryType, channelIndex);
                    break;
                case AttributeIdentifier.ChannelMaximumFrequency:
                    attributeValue = GetChannelMaximumFrequency(memoryType, channelIndex);
                    break;
                // The augmented edges reuse the plain edges and widen them by the
                // DSPBand_Bandwidth value, which is read back through this same method.
                case AttributeIdentifier.ChannelAugmentedMinimumFrequency:
                    attributeValue = GetChannelAugmentedMinimumFrequency(memoryType, channelIndex);
                    break;
                case AttributeIdentifier.ChannelAugmentedMaximumFrequency:
                    attributeValue = GetChannelAugmentedMaximumFrequency(memoryType, channelIndex);
                    break;
                case AttributeIdentifier.ChannelGeometricCenterFrequency:
                    attributeValue = GetChannelGeometricCenterFrequency(memoryType, channelIndex);
                    break;
                case AttributeIdentifier.ChannelCount:
                    attributeValue = GetChannelCount(memoryType);
                    break;
                case AttributeIdentifier.CrossoverCount:
                    attributeValue = GetCrossoverCount(memoryType);
                    break;
                case AttributeIdentifier.SystemMinimumFrequency:
                    attributeValue = GetSystemMinimumFrequency();
                    break;
                case AttributeIdentifier.SystemMaximumFrequency:
                    attributeValue = GetSystemMaximumFrequency();
                    break;
                case AttributeIdentifier.ChannelBandwidth:
                    attributeValue = GetChannelBandwidth(memoryType, channelIndex);
                    break;
                case AttributeIdentifier.DSPBand_Bandwidth:
                    // This matches the 500 Hz DSP band width used by Roxo100ChannelModel.
                    attributeValue = 500;
                    break;
                default:
                    break;
            }

            return attributeValue;
        }

        #endregion Overloaded Methods


        #region Private Methods

        /// <summary>
        /// The table maps crossover indexes 0 to 15 onto the centers of 500 Hz bands (250 + 500 *
        /// index Hz). Index 16 maps to the 8000 Hz system maximum. Any other index returns -1.
        /// </summary>
        private double GetFrequencyFromCrossoverIndex(double crossoverIndex)
        {
            double frequency = 0;

            // The cast truncates, so a fractional parameter value such as 2.7 is treated as index
            // 2.
            switch ((int) crossoverIndex)
            {
                // Each case from 0 to 15 returns 250 + 500 * index. For example, index 3 gives 250
                // + 1500 = 1750 Hz.
                case 0:
                    {
                        frequency = 250;
                        break;
                    }
                case 1:
                    {
                        frequency = 750;
                        break;
                    }
                case 2:
                    {
                        frequency = 1250;
                        break;
                    }
                case 3:
                    {
                        frequency = 1750;
                        break;
                    }
                case 4:
                    {
                        frequency = 2250;
                        break;
                    }
                case 5:
                    {
                        frequency = 2750;
                        break;
                    }
                case 6:
                    {
                        frequency = 3250;
                        break;
                    }
                case 7:
                    {
                        frequency = 3750;
                        break;
                    }
                case 8:
                    {
                        frequency = 4250;
                        break;
                    }
                case 9:
                    {
                        frequency = 4750;
                        break;
                    }
                case 10:
                    {
                        frequency = 5250;
                        break;
                    }
                case 11:
                    {
                        frequency = 5750;
                        break;
                    }
                case 12:
                    {
                        frequency = 6250;
                        break;
                    }
                case 13:
                    {
                        frequency = 6750;
                        break;
                    }
                case 14:
                    {
                        frequency = 7250;
                        break;
                    }
                case 15:
                    {
                        frequency = 7750;
                        break;
                    }
                // Index 16 does not follow the 250 + 500 * index pattern, which would give 8250
                // Hz. It returns the 8000 Hz system maximum instead.
                case 16:
                    {
                        frequency = 8000;
                        break;
                    }
                // A negative index or one above 16 gives -1. The edge helpers pass this on
                // unchanged, so the channel edge becomes -1 Hz. If a geometric center is then
                // taken with one negative edge and one positive edge, Math.Sqrt gets a negative
                // product and returns NaN.
                default:
                    {
                        frequency = -1;
                        break;
                    }
            }
            return frequency;
        }

        /// <summary>
        /// The lower edge of a channel other than 0 is read from crossover channelIndex - 1. For
        /// example, channel 2 reads crossover 1, and a stored value of 1 gives 750 Hz.
        /// </summary>
        private double GetChannelMinimumFrequency(MemoryTypeID memoryType, int channelIndex)
        {
            double frequency;

            if (channelIndex == 0)
            {
                frequency = GetSystemMinimumFrequency();
            }
            else
            {
                // The lower edge of channel n is crossover n - 1, and the parameter holds a
                // crossover index, not a frequency.
                int crossoverIndex = channelIndex - 1;
                double crossoverValue = m_FirmwareDefinition.ParameterValues.GetParamValue(memoryType, ParamIdentifier.CrossoverFrequency, crossoverIndex);
                frequency = GetFrequencyFromCrossoverIndex(crossoverValue);
            }

            return frequency;
        }

        /// <summary>
        /// Channel n ends at crossover n, and channel n + 1 starts at the same crossover, so
        /// neighbouring channels share an edge frequency. Channels 0 to 6 read crossovers 0 to 6.
        /// </summary>
        private double GetChannelMaximumFrequency(MemoryTypeID memoryType, int channelIndex)
        {
            double frequency;

            // The upper edge uses the crossover with the same index as the channel. The lower edge
            // uses the crossover one index below.
            int crossoverIndex = channelIndex;

            // The last channel has no crossover above it, so it ends at the 8000 Hz system
            // maximum.
            if (channelIndex < GetChannelCount(memoryType) - 1)
            {
                // With GetChannelCount fixed at 8, only channel 7 skips this read and uses 8000
                // Hz.
                double crossoverValue = m_FirmwareDefinition.ParameterValues.GetParamValue(memoryType, ParamIdentifier.CrossoverFrequency, crossoverIndex);
                frequency = GetFrequencyFromCrossoverIndex(crossoverValue);
            }
            else
            {
                frequency = GetSystemMaximumFrequency();
            }

            return frequency;
        }

        #region Core calculation based augmented methods

        /// <summary>
        /// For channel 0, both branches give the plain 100 Hz minimum, so its augmented edge is
        /// never moved.
        /// </summary>
        private double GetChannelAugmentedMinimumFrequency(MemoryTypeID memoryType, int channelIndex)
        {
            double chMinFreq = GetChannelMinimumFrequency(memoryType, channelIndex);
            double chAugMinFreq = chMinFreq;
            
            if (channelIndex == 0)
            {
                chAugMinFreq = chMinFreq;
            }
            else
            {
                // This recursive call always hits the DSPBand_Bandwidth case and gives 500. The
                // channelIndex passed in has no effect on that case.
                double bandwidth = GetAttributeValue(memoryType, AttributeIdentifier.DSPBand_Bandwidth, channelIndex);
                // The lower edge moves down by one bandwidth less 50 Hz. For example, with a 1250
                // Hz minimum: 1250 + 50 - 500 = 800 Hz. Channel 0 keeps its 100 Hz edge.
                chAugMinFreq = chMinFreq + 50 - bandwidth;
            }

            return chAugMinFreq;
        }

        /// <summary>
        /// The last channel is found by comparing with GetChannelCount - 1, which is 7. Every lower
        /// channel is widened upward.
        /// </summary>
        private double GetChannelAugmentedMaximumFrequency(MemoryTypeID memoryType, int channelIndex)
        {
            double chMaxFreq = GetChannelMaximumFrequency(memoryType, channelIndex);
            double chAugMaxFreq = chMaxFreq;
            
            if (channelIndex == GetChannelCount(memoryType) - 1)
            {
                chAugMaxFreq = chMaxFreq;
            }
            else
            {
                double bandwidth = GetAttributeValue(memoryType, AttributeIdentifier.DSPBand_Bandwidth, channelIndex);
                // The upper edge moves up by one bandwidth less 50 Hz. For example, with a 1750 Hz
                // maximum: 1750 - 50 + 500 = 2200 Hz. The last channel keeps 8000 Hz.
                chAugMaxFreq = chMaxFreq - 50 + bandwidth;
            }

            return chAugMaxFreq;
        }
        #endregion // Core calculation based augmented methods

        private double GetCenterOfFrequencies(double firstFrequency, double secondFrequency)
        {
            // This is a geometric mean. For example, a channel from 1250 to 1750 Hz has a center
            // of sqrt(1250 * 1750) ≈ 1479 Hz.
            double geometricFrequency = Math.Sqrt(firstFrequency * secondFrequency);
            return geometricFrequency;
        }

        /// <summary>
        /// For channel 0 with crossover index 0, the edges are 100 and 250 Hz, so the center is
        /// sqrt(25000) ≈ 158.1 Hz. For the last channel above a 7250 Hz crossover, the center is
        /// sqrt(7250 * 8000) ≈ 7615.8 Hz. The result is not rounded.
        /// </summary>
        private double GetChannelGeometricCenterFrequency(MemoryTypeID memoryTypeID, int channelIndex)
        {
            double minFreq = GetChannelMinimumFrequency(memoryTypeID, channelIndex);
            double maxFreq = GetChannelMaximumFrequency(memoryTypeID, channelIndex);
            double channelGeometricCenterFrequency = GetCenterOfFrequencies(minFreq, maxFreq);

            return channelGeometricCenterFrequency;
        }

        /// <summary>
        /// The channel count is fixed at 8 whatever the memory type. The crossover count of 7 is
        /// this count minus one.
        /// </summary>
        private double GetChannelCount(MemoryTypeID memoryType)
        {
            const int channelCount = 8;
            return channelCount;
        }

        /// <summary>
        /// The crossover count is its own constant and is not computed from GetChannelCount.
        /// </summary>
        private double GetCrossoverCount(MemoryTypeID memoryType)
        {
            const int crossoverCount = 7;
            return crossoverCount;
        }

        /// <summary>
        /// This is the same 100 Hz that Roxo100ChannelModel uses as the lower edge of channel 0.
        /// </summary>
        private double GetSystemMinimumFrequency()
        {
            const int roxo100SystemMinimumFrequency = 100;

            return roxo100SystemMinimumFrequency;
        }

        /// <summary>
        /// This 8000 Hz is half the 16000 Hz sampling frequency used in Roxo100ChannelModel. That
        /// class stops its top channel at 7750 Hz instead.
        /// </summary>
        private double GetSystemMaximumFrequency()
        {
            const int roxo100SystemMaximumFrequency = 8000;

            return roxo100SystemMaximumFrequency;
        }

        /// <summary>
        /// The edges that set the bandwidth depend on the channel's position. For example, channel
        /// 0 with crossover index 0 gives 250 - 100 = 150 Hz. The last channel above crossover
        /// index 14 gives 8000 - 7250 = 750 Hz.
        /// </summary>
        private double GetChannelBandwidth(MemoryTypeID memoryTypeID, int channelIndex)
        {
            double chanMinimumFrequency = GetChannelMinimumFrequency(memoryTypeID, channelIndex);
            double chanMaximumFrequency = GetChannelMaximumFrequency(memoryTypeID, channelIndex);

            // This is a plain difference of edge frequencies. For example, 1750 - 1250 = 500 Hz.
            double chanBandWidth = chanMaximumFrequency - chanMinimumFrequency;

            return chanBandWidth;
        }

        #endregion Private Methods
    }
}
