using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using System;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    /// <summary>
    /// Excluded from renaming because of this attribute, so that the class name stays as it is for
    /// lookup by name.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TeslaFirmwareAttributes : FirmwareAttributesBase
    {
        public TeslaFirmwareAttributes() : base() { }
        #region attribute methods
        /// <summary>
        /// Each firmware version needs to implement its own version of
        /// GetAttributeValue and GetProcessingAttributeValue to return
        /// the attribute value back to the device manager.  These methods
        /// are called by the device manager to update the manager's
        /// internal state based on attribute values coming from the firmware.
        /// </summary>
        /// <param name="memoryType"> the memory type to retrieve the attribute for</param>
        /// <param name="attributeID"> the attribute ID to retrieve</param>
        /// <param name="channelIndex"> the zero-based channel index
        ///     of the specified parameter</param>
        public override double GetAttributeValue(
            MemoryTypeID memoryType,
            AttributeIdentifier attributeID,
            int channelIndex)
        {

            // Attribute IDs not listed here return 0.0 rather than throwing. Callers cannot tell
            // that result apart from a real zero.
            switch (attributeID)
            {
                case AttributeIdentifier.ChannelMinimumFrequency:
                    {
                        return GetChannelMinimumFrequency(memoryType, channelIndex);
                    }

                case AttributeIdentifier.ChannelMaximumFrequency:
                    {
                        return GetChannelMaximumFrequency(memoryType, channelIndex);
                    }

                case AttributeIdentifier.ChannelAugmentedMinimumFrequency:
                    {
                        return GetChannelAugmentedMinimumFrequency(memoryType, channelIndex);
                    }

                case AttributeIdentifier.ChannelAugmentedMaximumFrequency:
                    {
                        return GetChannelAugmentedMaximumFrequency(memoryType, channelIndex);
                    }

                case AttributeIdentifier.ChannelGeometricCenterFrequency:
                    {
                        return GetChannelGeometricCenterFrequency(memoryType, channelIndex);
                    }

                case AttributeIdentifier.ChannelCount:
                    {
                        return GetChannelCount(memoryType);
                    }

                case AttributeIdentifier.CrossOverCount:
                    {
                        return GetCrossoverCount(memoryType);
                    }

                case AttributeIdentifier.SystemMinimumFrequency:
                    {
                        return GetSystemMinimumFrequency();
                    }

                case AttributeIdentifier.SystemMaximumFrequency:
                    {
                        return GetSystemMaximumFrequency();
                    }

                case AttributeIdentifier.ChannelBandwidth:
                    {
                        return GetChannelBandwidth(memoryType, channelIndex);
                    }
                case AttributeIdentifier.SubBandWidth:
                    {
                        // Sub-band width is fixed at 500 Hz and ignores the memory type and
                        // channel. This matches the 500 Hz step between crossover frequencies
                        // below.
                        return 500.0;
                    }
                default: return 0.0;
            }
        }
        /// <summary>
        /// This method is retrieve the frequency of respective cross over number.
        /// </summary>
        /// <param name="crossoverIndex">cross over number</param>
        /// <returns>
        /// A frequency of the cross over number.
        /// </returns>
        private double GetFrequencyFromCrossoverIndex(double crossoverIndex)
        {

            double frequency;

            // The cast truncates toward zero. For example, a stored 2.9 selects case 2, which is
            // 1250 Hz.
            switch ((int)crossoverIndex)
            {
                // Indices 0 to 15 map to 250 + 500 * index Hz, from 250 to 7750. Index 16 maps to
                // the system maximum of 8000, and any other index returns -1.
                case 0:
                    frequency = 250;
                    break;
                case 1:
                    frequency = 750;
                    break;
                case 2:
                    frequency = 1250;
                    break;
                case 3:
                    frequency = 1750;
                    break;
                case 4:
                    frequency = 2250;
                    break;
                case 5:
                    frequency = 2750;
                    break;
                case 6:
                    frequency = 3250;
                    break;
                case 7:
                    frequency = 3750;
                    break;
                case 8:
                    frequency = 4250;
                    break;
                case 9:
                    frequency = 4750;
                    break;
                case 10:
                    frequency = 5250;
                    break;
                case 11:
                    frequency = 5750;
                    break;
                case 12:
                    frequency = 6250;
                    break;
                case 13:
                    frequency = 6750;
                    break;
                case 14:
                    frequency = 7250;
                    break;
                case 15:
                    frequency = 7750;
                    break;
                case 16:
                    frequency = 8000;
                    break;
                default:
                    frequency = -1;
                    break;
            }

            return frequency;
        }

        /// <summary>
        /// This method is to get minimum frequency in the channel.
        /// </summary>
        /// <param name="memoryType"> Context of memory location </param>
        /// <param name="channelIndex"> Channel number. </param>
        /// <returns>
        /// A minimum frequency value of that particular channel number.
        /// </returns>
        /// <remarks>
        /// For channel 0, minimum frequency is always a system minimum frequency
        /// For any other channel, it's a frequency associated with
        /// the crossover number obtained by subtracting 1 from the channelNumber
        /// </remarks>
        private double GetChannelMinimumFrequency(MemoryTypeID memoryType,
                                                      int channelIndex)
        {
            double frequency;

            // Channel 0 has no crossover below it, so its lower edge is the system minimum of 100
            // Hz.
            if (channelIndex == 0)
            {
                frequency = GetSystemMinimumFrequency();
            }
            else
            {
                // Channel n starts at crossover n-1. For example, channel 3 with crossover 2
                // stored as index 4 starts at 2250 Hz.
                int actualChannelNumber = channelIndex - 1;

                double crossoverIndex =
                    m_FirmwareDefinition.ParameterValues.GetParamValue(
                       memoryType,
                       ParamIdentifier.Par103_Tesla_Crossovers, actualChannelNumber);

                // A crossover value outside 0 to 16 yields -1 here. That -1 then flows into the
                // augmented, centre and bandwidth results.
                frequency = GetFrequencyFromCrossoverIndex(crossoverIndex);
            }

            return frequency;


        }

        /// <summary>
        /// This method is to get maximum frequency in the channel.
        /// </summary>
        /// <param name="memoryType"> Context of memory location </param> 
        /// <param name="channelIndex"> Channel number </param>
        /// <returns>
        /// A maximum frquency value of that particular channel number.
        /// </returns> 
        /// <remarks> 
        /// For the last channel, maximum frequency is always a system maximum frequency
        /// For any other channel, it's maximum frequency is associated with
        /// Crossover number referring to that channel number
        /// </remarks>
        private double GetChannelMaximumFrequency(MemoryTypeID memoryType,
                                                      int channelIndex)
        {
            double frequency;
            // Channel n ends at crossover n, so crossovers 0 to 14 close channels 0 to 14.
            int actualChannelNumber = channelIndex ;
            // maximum crossover number is less than channel count
            if (channelIndex < GetChannelCount(memoryType) - 1)
            {
                double crossoverIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(
                    memoryType,
                    ParamIdentifier.Par103_Tesla_Crossovers, actualChannelNumber);
                  
                frequency = GetFrequencyFromCrossoverIndex(crossoverIndex);
            }
            else
            {
                frequency = GetSystemMaximumFrequency();
            }

            return frequency;
        }

        /// <summary>
        /// This method will give MinimumFrequency for Probe Tone and
        /// AR recovery pulse effect.
        /// </summary>
        /// <param name="memoryType">Context of memory location.</param>
        /// <param name="channelIndex">Channel number. </param>  
        /// <returns>
        /// A augmented minimum frequency of that respective channel number.
        ///</returns> 
        /// <remarks> 
        /// For channel 0, augmented minimum frequency is always a minimum frequency 
        /// of the respective channel number
        /// For any other channel number, augmented minimum frequency is the difference of
        /// the minimum frequency of that channel number and (sub band width-50)
        /// </remarks>
        private double GetChannelAugmentedMinimumFrequency(MemoryTypeID memoryType,
                                                       int channelIndex)
        {
            double minimumFrequency = GetChannelMinimumFrequency(memoryType,
                                                       channelIndex);
            double augmentedMinimumFrequency = minimumFrequency;

            // Channel 0 keeps its 100 Hz lower edge unwidened.
            if (channelIndex == 0)
            {
                augmentedMinimumFrequency = minimumFrequency;
            }
            else
            {
                // Goes through GetAttributeValue, so this always yields the fixed 500 Hz sub-band
                // width.
                double registry = GetAttributeValue(memoryType, AttributeIdentifier.SubBandWidth, channelIndex);
                // The lower edge moves down by 500 - 50 = 450 Hz. For example, a channel starting
                // at 1250 Hz gets 800 Hz.
                augmentedMinimumFrequency = minimumFrequency + 50.0 - registry;
            }

            return augmentedMinimumFrequency;
        }

        /// <summary>
        /// This method is to get the Augmented Maximum frequency
        /// </summary>
        /// <param name="memoryType"> Context of memory location </param> 
        /// <param name="channelIndex"> Channel number </param>
        /// <returns>
        /// A augmented maximum frequency of that channel number.
        /// </returns> 
        /// <remarks> 
        /// For last channel, augmented maximum frequency is always
        /// the maximum frequency of the last channel number.
        /// For any other channel number, augmented maximum frequency is 
        /// the sum of maximum frequency of that channel number 
        /// and (sub band width-50)
        /// </remarks>

        private double GetChannelAugmentedMaximumFrequency(
                                                           MemoryTypeID memoryType,
                                                       int channelIndex)
        {

            double maximumFrequency = GetChannelMaximumFrequency(
                memoryType,
                channelIndex);

            double augmentedMaximumFrequency = maximumFrequency;

            // Only index 15 is left unwidened. An index above 15 still gets the 8000 Hz maximum
            // plus 450.
            if (channelIndex == GetChannelCount(memoryType) - 1)
            {
                augmentedMaximumFrequency = maximumFrequency;
            }
            else
            {

                double registry = GetAttributeValue(memoryType, AttributeIdentifier.SubBandWidth, channelIndex);
                // The upper edge moves up by 450 Hz. For example, a channel ending at 2250 Hz gets
                // 2700 Hz.
                augmentedMaximumFrequency = maximumFrequency - 50.0 + registry;
            }


            return augmentedMaximumFrequency;
        }



        /// <summary>
        /// This method is to get Geometric center of two frequencies.
        /// </summary>
        /// <param name="firstFrequency"> Lower frequency </param> 
        /// <param name="secondFrequency"> Higher frequency </param>
        /// <returns>
        /// Geometric center of the two frequencies.
        /// </returns> 
        /// <remarks>
        /// Geometric center, F0 = Sqrt(Min.Freq * Max.Freq); 
        /// </remarks>
        private double GetCenterOfFrequencies(double firstFrequency,
                                             double secondFrequency)
        {
                // Geometric mean of the two edges. For example, 100 and 250 Hz give about 158.1
                // Hz. A negative edge, such as the -1 from an unknown crossover, gives NaN.
                double geometricCenterFrequencyDouble =
                                     Math.Sqrt(firstFrequency * secondFrequency);

                return geometricCenterFrequencyDouble;
        }
                                              
        /// <summary>
        /// This method is to get Geometric center of minimum and maximum frequency
        /// of a channel.
        /// </summary>
        /// <param name="memoryTypeID"> Context of memory location </param> 
        /// <param name="channelIndex"> Channel number </param>
        /// <returns>
        /// Geometric center frequency of that particular channel number.
        /// </returns> 
        /// <remarks>
        /// Geometric center, F0 = Sqrt(Min.Freq * Max.Freq); 
        /// </remarks>
        private double GetChannelGeometricCenterFrequency(
                           MemoryTypeID memoryTypeID,
                                                 int channelIndex)
        {
            double channelMinimumFrequency = GetChannelMinimumFrequency(
                memoryTypeID,
                channelIndex);

            double channelMaximumFrequency = GetChannelMaximumFrequency(
                memoryTypeID,
                channelIndex);

            // For the top channel with its lower edge at 7750 Hz, the centre is the square root of
            // 7750 * 8000, which is about 7874 Hz.
            double geometricCenterFrequencyDouble =
                                 GetCenterOfFrequencies(channelMinimumFrequency,channelMaximumFrequency);
            return geometricCenterFrequencyDouble;
        }






        /// <summary>
        /// This method is to get channel count of respective memory type. As of now,
        /// it's a default value.
        /// </summary>
        /// <param name="memoryType"> Context of memory location </param>  
        /// <returns>
        ///a default channel count of the respective memory type. 
        /// </returns> 
        private double GetChannelCount(MemoryTypeID memoryType)
        {
            // Fixed at 16 whatever the memory type. The last-channel tests above depend on this
            // value.
            return 16;  // Default value
        }

        /// <summary>
        /// This method is to get cross over count of respective memory type. As of now,
        /// it's a default value.
        /// </summary>
        /// <param name="memoryType"> Context of memory location </param>  
        /// <returns>
        ///a default cross over count of the respective memory type. 
        /// </returns> 
        private double GetCrossoverCount(MemoryTypeID memoryType)
        {
            // Fixed at 15, which is one fewer than the channel count, as each inner channel
            // boundary is one crossover.
            return 15;  // Default value
        }

        /// <summary>
        /// This method is to get System minimum frequency.
        /// </summary>
        /// <returns>
        ///a system minimum frequency.
        /// </returns> 
        private double GetSystemMinimumFrequency()
        {
            return 100;
        }

        /// <summary>
        /// This method is to get System maximum frequency.
        /// </summary>
        /// <returns>
        ///a system maximum frequency.
        /// </returns> 
        /// <remarks>
        /// System maximum frequency is hardcoded.
        /// </remarks>
        private double GetSystemMaximumFrequency()
        {
            return 8000;
        }



        /// <summary>
        /// This method will give the bandwidth of a channel.
        /// </summary>
        /// <param name="memoryTypeID">Context of memory location.</param>
        /// <param name="channelIndex">Channel number. </param>  
        /// <returns>
        /// A bandwidth of that respective channel number.
        ///</returns> 
        /// <remarks> 
        /// bandwidth is difference between a maximum frequency 
        /// and a minimum frequency of the respective channel number.
        /// </remarks>
       private double GetChannelBandwidth(MemoryTypeID memoryTypeID,
                           int channelIndex)
        {
            double channelMinimumFrequency = GetChannelMinimumFrequency(
                memoryTypeID,
                channelIndex);
            double channelMaximumFrequency = GetChannelMaximumFrequency(
                            memoryTypeID,
                            channelIndex);

            // A plain difference in hertz, using the unwidened edges. For example, 1250 to 1750 Hz
            // gives 500, and channel 0 ending at 250 Hz gives 150.
            double channelBandwidth = channelMaximumFrequency - channelMinimumFrequency;
            return channelBandwidth;
        }

        #endregion attribute methods

    }
}
