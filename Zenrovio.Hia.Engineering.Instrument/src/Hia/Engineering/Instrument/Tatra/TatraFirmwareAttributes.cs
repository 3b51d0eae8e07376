/*
 * Answers firmware attribute queries for the Tatra instrument by turning each attribute identifier
 * into a frequency, count or bandwidth value in hertz. The public GetAttributeValue dispatches to
 * private helpers. The per-channel helpers read the crossover parameter for a memory type from the
 * inherited firmware definition and convert its value to a frequency through a fixed table.
 * Sixteen channels lie between a 100 Hz system floor and an 8000 Hz ceiling, and channel n runs
 * from crossover n-1 up to crossover n. Augmented edges widen a channel by a constant range, while
 * center and bandwidth combine a channel's two unaugmented edges.
 */
using System;
using System.Reflection;

using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TatraFirmwareAttributes : FirmwareAttributesBase
    {
        #region Constructors -------------------------------------------------------------------

        public TatraFirmwareAttributes() {}

        #endregion

        #region Methods ------------------------------------------------------------------------

        /// <summary>
        /// get the firmware attribute value by 'AttributeIdentifier' enum, can return 0 if the attribute is not supported for the firmware
        /// </summary>
        /// <param name="memoryType">the memory type to get firmware attributes for</param>
        /// <param name="attributeID">the 'AttributeIdentifier' to get the value of</param>
        /// <param name="channelIndex">zero based index of the channel</param>
        public override double GetAttributeValue(MemoryTypeID memoryType, AttributeIdentifier attributeID, int channelIndex)
        {
            // Stays 0 for any identifier without a case below, which callers see as an unsupported
            // attribute.
            double returnValue = 0;

            // channelIndex is used only by the per-channel cases, and memoryType is passed on only
            // by the cases that read crossover parameters or counts.
            switch (attributeID)
            {
                case AttributeIdentifier.ChannelMinimumFrequency:
                    returnValue = GetChannelMinimumFrequency(memoryType, channelIndex);
                    break;
                case AttributeIdentifier.ChannelMaximumFrequency:
                    returnValue = GetChannelMaximumFrequency(memoryType, channelIndex);
                    break;
                case AttributeIdentifier.ChannelAugmentedMinimumFrequency:
                    returnValue = GetChannelAugmentedMinimumFrequency(memoryType, channelIndex);
                    break;
                case AttributeIdentifier.ChannelAugmentedMaximumFrequency:
                    returnValue = GetChannelAugmentedMaximumFrequency(memoryType, channelIndex);
                    break;
                case AttributeIdentifier.ChannelGeometricCenterFrequency:
                    returnValue = GetChannelGeometricCenterFrequency(memoryType, channelIndex);
                    break;
                case AttributeIdentifier.ChannelCount:
                    returnValue = GetChannelCount(memoryType);
                    break;
                case AttributeIdentifier.CrossoverCount:
                    returnValue = GetCrossoverCount(memoryType);
                    break;

                case AttributeIdentifier.SystemMinimumFrequency:
                    returnValue = GetSystemMinimumFrequency();
                    break;

                case AttributeIdentifier.SystemMaximumFrequency:
                    returnValue = GetSystemMaximumFrequency();
                    break;

                case AttributeIdentifier.ChannelBandwidth:
                    returnValue = GetChannelBandwidth(memoryType, channelIndex);
                    break;
                // A fixed 500 Hz for every memory type and channel. Both augmented edge helpers
                // read it back through this method, so changing this case changes both of them.
                case AttributeIdentifier.ChannelAugmentedFrequencyRange:
                    returnValue = 500;
                    break;
            }
            return returnValue;
        }


        /// <summary>
        /// Converts a stored crossover parameter value, used as a table index, into its crossover
        /// frequency in Hz. Indices 0 to 15 step by 500 Hz from 250 Hz, so index n gives 250 +
        /// 500n, and index 16 gives the 8000 Hz system maximum.
        /// </summary>
        private double GetFrequencyFromCrossoverIndex(double crossoverIndex)
        {
            double retVal = 0;
            // The cast truncates, so a stored value of 3.7 selects index 3 and gives 1750 Hz.
            switch ((int)crossoverIndex)
            {
                case 0:
                    retVal = 250;
                    break;
                case 1:
                    retVal = 750;
                    break;
                case 2:
                    retVal = 1250;
                    break;
                case 3:
                    retVal = 1750;
                    break;
                case 4:
                    retVal = 2250;
                    break;
                case 5:
                    retVal = 2750;
                    break;
                case 6:
                    retVal = 3250;
                    break;
                case 7:
                    retVal = 3750;
                    break;
                case 8:
                    retVal = 4250;
                    break;
                case 9:
                    retVal = 4750;
                    break;
                case 10:
                    retVal = 5250;
                    break;
                case 11:
                    retVal = 5750;
                    break;
                case 12:
                    retVal = 6250;
                    break;
                case 13:
                    retVal = 6750;
                    break;
                case 14:
                    retVal = 7250;
                    break;
                case 15:
                    retVal = 7750;
                    break;
                case 16:
                    retVal = 8000;
                    break;
                // Any value outside 0 to 16, including negatives, yields -1 instead of throwing,
                // and that -1 passes unchanged into the channel edges, bandwidth and center.
                default:
                    retVal = -1;
                    break;
            }
            return retVal;
        }


        /// <summary>
        /// Gets the channel minimum frequency (Hz).
        /// </summary>
        private double GetChannelMinimumFrequency(MemoryTypeID memoryType, int channelIndex)
        {
            double channelMinimumFrequency;

            // Channel 0 has no crossover below it, so its lower edge is the 100 Hz system minimum.
            if (channelIndex == 0)
            {
                channelMinimumFrequency = GetSystemMinimumFrequency();
            }
            else
            {
                // Channel n starts at crossover n-1; for example, channel 3 reads crossover 2, and
                // a stored value of 4 there gives a lower edge of 2250 Hz.
                int crossoverIndex = channelIndex - 1;
                double crossoverValue = m_FirmwareDefinition.ParameterValues.GetParamValue(memoryType, ParamIdentifier.Crossover, crossoverIndex);
                channelMinimumFrequency = GetFrequencyFromCrossoverIndex(crossoverValue);
            }

            return channelMinimumFrequency;
        }


        /// <summary>
        /// Gets the channel maximum frequency (Hz).
        /// </summary>
        private double GetChannelMaximumFrequency(MemoryTypeID memoryType, int channelIndex)
        {
            double channelMaximumFrequency;

            // Channel n ends at crossover n, the same crossover that starts channel n+1, so
            // adjacent channels share an edge.
            int crossoverIndex = channelIndex;
            // With 16 channels, indices 0 to 14 read crossovers 0 to 14, matching the crossover
            // count of 15; index 15 and above get the system maximum.
            if (channelIndex < GetChannelCount(memoryType) - 1)
            {
                double crossoverValue = m_FirmwareDefinition.ParameterValues.GetParamValue(memoryType, ParamIdentifier.Crossover, crossoverIndex);
                channelMaximumFrequency = GetFrequencyFromCrossoverIndex(crossoverValue);
            }
            else
            {
                channelMaximumFrequency = GetSystemMaximumFrequency();
            }

            return channelMaximumFrequency;
        }

        /// <summary>
        /// Gets the channel augmented minimum frequency (Hz).
        /// </summary>
        private double GetChannelAugmentedMinimumFrequency(MemoryTypeID memoryType, int channelIndex)
        {
            double channelMinimumFrequency = GetChannelMinimumFrequency(memoryType, channelIndex);

            double channelAugmentedMinimumFrequency = 0.0;
            // The first channel keeps its lower edge, so augmentation never moves it below the
            // system minimum.
            if (channelIndex == 0)
            {
                channelAugmentedMinimumFrequency = channelMinimumFrequency;
            }
            else
            {
                double augmentedBandwidth = GetAttributeValue(memoryType, AttributeIdentifier.ChannelAugmentedFrequencyRange, channelIndex);
                // Moves the edge down by the augmented range less 50 Hz; with the 500 Hz range, a
                // 2250 Hz lower edge becomes 2250 + 50 - 500 = 1800 Hz.
                channelAugmentedMinimumFrequency = channelMinimumFrequency + 50 - augmentedBandwidth;
            }
            return channelAugmentedMinimumFrequency;
        }


        /// <summary>
        /// Gets the channel augmented maximum frequency (Hz).
        /// </summary>
        private double GetChannelAugmentedMaximumFrequency(MemoryTypeID memoryType, int channelIndex)
        {
            double channelMaximumFrequency = GetChannelMaximumFrequency(memoryType, channelIndex);

            double channelAugmentedMaximumFrequency = 0.0;
            // The last channel, index 15, keeps its upper edge at the system maximum; every other
            // index is widened.
            if (channelIndex == GetChannelCount(memoryType) - 1)
            {
                channelAugmentedMaximumFrequency = channelMaximumFrequency;
            }
            else
            {
                double augmentedBandwidth = GetAttributeValue(memoryType, AttributeIdentifier.ChannelAugmentedFrequencyRange, channelIndex);
                // Mirrors the lower edge: with the 500 Hz range, a 2750 Hz upper edge becomes 2750
                // - 50 + 500 = 3200 Hz.
                channelAugmentedMaximumFrequency = channelMaximumFrequency - 50 + augmentedBandwidth;
            }
            return channelAugmentedMaximumFrequency;
        }


        /// <summary>
        /// Returns the geometric mean of the two frequencies, not the arithmetic mean; for 100 and
        /// 250 Hz it gives the square root of 25000, about 158.1 Hz rather than 175 Hz.
        /// </summary>
        private double GetCenterOfFrequencies(double firstFrequency, double secondFrequency)
        {
            double geometricCenter = Math.Sqrt(firstFrequency * secondFrequency);
            return geometricCenter;
        }


        /// <summary>
        /// Gets the channel geometric center frequency (Hz).
        /// </summary>
        private double GetChannelGeometricCenterFrequency(MemoryTypeID memoryTypeID, int channelIndex)
        {
            // Uses the unaugmented edges, so channel 0, whose crossover 0 holds the value 0 (250
            // Hz), centers on about 158.1 Hz.
            double channelMinimumFrequency = GetChannelMinimumFrequency(memoryTypeID, channelIndex);
            double channelMaximumFrequency = GetChannelMaximumFrequency(memoryTypeID, channelIndex);
            double channelGeometricCenterFrequency = GetCenterOfFrequencies(channelMinimumFrequency, channelMaximumFrequency);
            return channelGeometricCenterFrequency;
        }


        /// <summary>
        /// Gets the number of channels.
        /// </summary>
        private double GetChannelCount(MemoryTypeID memoryType) { return 16; }


        /// <summary>
        /// Gets the number of crossovers.
        /// </summary>
        private double GetCrossoverCount(MemoryTypeID memoryType) { return 15; }


        /// <summary>
        /// Gets the system minimum frequency (Hz).
        /// </summary>
        private double GetSystemMinimumFrequency() { return 100; }


        /// <summary>
        /// Gets the system maximum frequency (Hz).
        /// </summary>
        private double GetSystemMaximumFrequency() { return 8000; }


        /// <summary>
        /// Gets the channel bandwidth (Hz).
        /// </summary>
        private double GetChannelBandwidth(MemoryTypeID memoryTypeID, int channelIndex)
        {
            double channelMinimumFrequency = GetChannelMinimumFrequency(memoryTypeID, channelIndex);
            double channelMaximumFrequency = GetChannelMaximumFrequency(memoryTypeID, channelIndex);
            // This is the width of the unaugmented channel; a channel running from 1750 to 2250 Hz
            // gives 500 Hz.
            double channelBandwidth = channelMaximumFrequency - channelMinimumFrequency;
            return channelBandwidth;
        }
        #endregion
    }
}
