namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    /// <summary>
    /// Selects which subset GetMemoryAdjustments returns. The phone and receiver-offset values are
    /// exclusive views, so a caller wanting both kinds needs separate queries.
    /// </summary>
    public enum MemoryAdjustmentFilter
    {
        /// <summary>
        /// The get memory adjustments will retrieve the adjustments in their default form.
        /// </summary>
        Standard,

        /// <summary>
        /// Retrieve an adjustment for a phone, but only for one-side
        /// </summary>
        SinglePhoneOffset,

        /// <summary>
        /// Retrieve an adjustment for both phones, so that no receiver offsets are returned
        /// </summary>
        PhoneOffsetsOnly,

        /// <summary>
        /// Retrieve only adjustments that are receiver offsets, with acoustic (tinnitus) being a sounding source
        /// </summary>
        ReceiverOffsetsOnly_AcousticSource,

        /// <summary>
        /// Retrieve only adjustments that are receiver offsets, with no acoustic elements in the audio path.
        /// </summary>
        ReceiverOffsetsOnly_NonAcousticSource,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        AudioStreamingMicAttenPerMemory,
        Cros
    }
}
