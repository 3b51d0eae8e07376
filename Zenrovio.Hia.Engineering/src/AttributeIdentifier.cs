/*
 * Gives each channel and frequency attribute an integer code counted up from 1, then adds second
 * names that reuse those codes, so one number can carry several names.
 */
namespace Zenrovio.Hia.Engineering
{
    /// <summary>
    /// Numbering starts at 1, so zero names no attribute; later members follow in order, and
    /// inserting one shifts every value after it.
    /// </summary>
    public enum AttributeIdentifier
    {
        //Channel
        Channel_Minimum_Frequency = 1,
        Channel_Maximum_Frequency,
        Channel_Augmented_Minimum_Frequency,
        Channel_Augmented_Maximum_Frequency,
        Channel_Expansion_Ratio_Minimum,
        Channel_Expansion_Ration_Maximum,
        Channel_Geometric_Center_Frequency,
        Channel_Count,
        Crossover_Count,
        System_Minimum_Frequency,
        System_Maximum_Frequency,
        Channel_Bandwidth,
        DSPBand_Bandwidth,
        /// <summary>
        /// Each alias here copies a value from the sequence above, so it moves with that member and
        /// adds no new code.
        /// </summary>
        ChannelMinimumFrequency = Channel_Minimum_Frequency,
        ChannelMaximumFrequency = Channel_Maximum_Frequency,
        ChannelAugmentedMinimumFrequency = Channel_Augmented_Minimum_Frequency,
        ChannelAugmentedMaximumFrequency = Channel_Augmented_Maximum_Frequency,
        ChannelGeometricCenterFrequency = Channel_Geometric_Center_Frequency,
        ChannelCount = Channel_Count,
        CrossoverCount = Crossover_Count,
        /// <summary>
        /// CrossoverCount and CrossOverCount both equal 9, as Crossover_Count does, so converting 9
        /// to a name gives only one of them.
        /// </summary>
        CrossOverCount = Crossover_Count,
        SystemMinimumFrequency = System_Minimum_Frequency,
        SystemMaximumFrequency = System_Maximum_Frequency,
        ChannelBandwidth = Channel_Bandwidth,
        SubBandWidth = DSPBand_Bandwidth,
        /// <summary>
        /// Fixed at 14, one past DSPBand_Bandwidth at 13; a member added to the sequence above
        /// would then share 14 with this one.
        /// </summary>
        ChannelAugmentedFrequencyRange = 14,
    }
}
