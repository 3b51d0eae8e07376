namespace Zenrovio.Hia.Fitting.ExpertAssistant
{
    /// <summary>
    /// Defines the function id constants
    /// </summary>
    public enum Functions
    {
        /// <summary>
        /// Perform an adjustment
        /// </summary>
        AdjustmentOffset = 1,
        /// <summary>
        /// Nested adjustments without forcing a component to be ComponentModified
        /// </summary>
        MultiAdjustmentOffset = 2,
        /// <summary>
        /// Perform an adjustment by calculating the channel's upper cutoff frequency to inputFrequency ratio. 
        /// </summary>
        BandAdjustmentByFrequency = 21,
        /// <summary>
        /// The numbers are function ids that must keep their exact values; gaps between them are
        /// intended, so new members need unused ids and existing ones must not be renumbered.
        /// </summary>
        HighFrequencyChannelAdjustmentOffset = 22,
        LowFrequencyChannelAdjustmentOffset = 23,
        Custom_InitializeFeedbackCancellation = 41,
        Custom_TKLowFrequencyOffset = 62,
        Custom_TKHighFrequencyOffset = 63,
        Custom_TKAllFrequenciesOffset = 64,
        AdjustmentAbsolute = 65,
        Custom_FreqTrans_BestFitCriteria = 66,
        ChannelAdjustmentByFrequency = 67,
        Custom_FeedbackCancellerToStatic = 68
    }
}
