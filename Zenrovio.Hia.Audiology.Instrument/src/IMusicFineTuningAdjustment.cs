namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// A music fine-tuning adjustment that exposes its gain target and its average response.
    /// </summary>
    public interface IMusicFineTuningAdjustment : IFineTuningAdjustment, IMinMaxMeasurableAdjustment, IPositionAdjustment, IUpDownAdjustment
    {
        #region Properties

        /// <summary>
        /// Gain target from the values
        /// </summary>
        double GainTarget { get; }

        /// <summary>
        /// Average gain response of this channel
        /// </summary>
        /// <remarks>
        /// This is an arithmetic mean of the notched modeled response of all bands in this channel adjustment 40 dB SPL
        /// </remarks>
        double AverageGainResponse { get; }

        #endregion Properties
    }
}
