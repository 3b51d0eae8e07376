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
    }
}
